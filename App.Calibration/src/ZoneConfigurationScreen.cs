/*
 * Builds a calibration screen on which each device channel gets a row with its number, a location
 * chooser, and, when the device reports more than one zone, a row of radio buttons that places the
 * channel in one zone. SetDeviceCapabilities builds the rows once, the first time GetMode is
 * called. Every generated control is named from string-table pieces plus its channel and zone
 * numbers, and FindControlRecursive finds it again by that name. OnSelect_ and OnLocation handle
 * user edits: they first ask Context.ConfirmDiscardResults and then either reset
 * FilterSelectionScreen statics or undo the edit. ReadZoneConfiguration and
 * ReadLocationConfiguration turn the controls into the arrays that CanNavigateBack passes to
 * Context.UpdateZoneConfiguration.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;
using Lanteno.MultEQ4;
using System.Linq;

namespace App.Calibration
{
    public class ZoneConfigurationScreen : BaseForm
    {
        private const string PANEL_NAME = "Zone Configuration";
        private Label channelLabel;
        private Panel mLocPanel;

        /// <summary>
        /// Channel count of the last build; 0 before any build. SetDeviceCapabilities compares it
        /// to detect a changed channel count, and OnSelect_ uses it as the highest channel number
        /// it scans.
        /// </summary>
        private int prevChannels = 0;
        /// <summary>
        /// Number of zone names the device reports, or 1 when it reports none; selected_zones is
        /// never raised above it.
        /// </summary>
        private int supportedZones = 0;
        /// <summary>
        /// Number of zone columns in use, starting at 1. OnSelect_ raises it when a button in the
        /// next column is checked and lowers it when the last column empties. Zone columns 1 to
        /// selected_zones + 1 are the ones kept enabled, and ReadZoneConfiguration sizes its result
        /// by it.
        /// </summary>
        private int selected_zones = 1;
        /// <summary>
        /// Per channel, the supported locations in device order, so an entry's position matches the
        /// item index of that channel's combo box.
        /// </summary>
        private ArrayList[] ac_locations = null;
        /// <summary>
        /// Locations in effect after the last accepted change; OnLocation restores the combo boxes
        /// from it when the user declines to discard results.
        /// </summary>
        private ChannelLocation[] mSelectedLocations = null;
        private bool blNameSet = false;  //Make sure items are only added once

        /// <summary>
        /// Width of the location column; the zone panel starts right after it, at 24 + 126 = 150
        /// pixels.
        /// </summary>
        private int cbWidth = 126;

        /// <summary>
        /// Paired with isMixing to handle the two CheckedChanged events a radio click raises when
        /// the user declines the discard prompt; see OnSelect_.
        /// </summary>
        private bool isDownmix = true;
        private bool isMixing = true;

        public ZoneConfigurationScreen(MainForm mainForm, ScreenOptions options)
            : base(mainForm, options)
        {
            InitializeComponent();
            // OnSelect_ reads and changes controls directly, and these checks are left relaxed.
            System.Windows.Forms.Control.CheckForIllegalCrossThreadCalls = false;
        }

        /// <summary>
        /// The title and subtitle are read from the string table by index.
        /// </summary>
        public override string GetTitle()
        {
            return StringTable.GetString(57);
        }

        public override string GetSubtitle()
        {
            return StringTable.GetString(226);
        }

        public override MultEQProScreen GetScreen()
        {
            return MultEQProScreen.ZoneConfiguration;
        }

        /// <summary>
        /// Creates all per-row controls in mLocPanel; the blNameSet guard makes every call after
        /// the first return at once. Each row is 24 pixels high at top = channel index * 24.
        /// </summary>
        private void SetDeviceCapabilities()
        {
            if (blNameSet)
            {
                return;
            }
            blNameSet = true;

            DeviceCapabilities cap = Context.DeviceCapabilities;
            // prevChannels starts at 0, so a first build with any channels, or a device whose
            // channel count changed, resets the pro calibrations.
            if (cap.numChannels != prevChannels)
            {
                Context.ResetProCals();
            }
            ac_locations = new System.Collections.ArrayList[cap.numChannels];
            mLocPanel.Controls.Clear();
            prevChannels = cap.numChannels;
            supportedZones = 1;
            selected_zones = 1;

            if (cap.supportedZoneNames != null)
            {
                supportedZones = cap.supportedZoneNames.Length;
            }

            for (int index = 0; index < cap.numChannels; index++)
            {
                //Channel#
                Label lab = new Label();
                lab.TextAlign = ContentAlignment.MiddleLeft;
                lab.Width = 24;
                lab.Height = 24;
                lab.Left = 0;
                lab.Top = index * 24;
                lab.Text = (index + 1).ToString();
                mLocPanel.Controls.Add(lab);

                ChannelLocation[] loc_array = cap.channelInfos[index].supportedLocations;
                ac_locations[index] = new System.Collections.ArrayList(loc_array);
                // A channel with several supported locations gets a combo box named GetString(94)
                // + channel number, which the read methods look up later; a channel with one
                // location gets a plain label and is read as supportedLocations[0].
                if (loc_array.Length > 1)
                {
                    ChoiceComboBox cBox = new ChoiceComboBox();
                    cBox.Name = StringTable.GetString(94) + (index + 1);
                    cBox.Width = cbWidth;
                    cBox.Height = 24;
                    cBox.Left = 24;
                    cBox.Top = index * 24;
                    cBox.MaxDropDownItems = 10;
                    for (int i = 0; i < loc_array.Length; i++)
                    {
                        int ret = cBox.Items.Add(Context.GetLocationName(loc_array[i]));
                    }
                    // defaultLocationIndex indexes loc_array directly, so the combo box opens on
                    // the device default and ac_locations keeps the same order.
                    cBox.SelectedIndex = cap.channelInfos[index].defaultLocationIndex;
                    cBox.SelectedIndexChanged += OnLocation;

                    mLocPanel.Controls.Add(cBox);
                }
                else
                {
                    Label labBox = new Label();
                    labBox.TextAlign = ContentAlignment.MiddleLeft;
                    labBox.Width = cbWidth;
                    labBox.Height = 24;
                    labBox.Left = 24;
                    labBox.Top = index * 24;
                    labBox.Text = Context.GetLocationName(loc_array[0]);
                    mLocPanel.Controls.Add(labBox);
                }
                //Re-create controls
                Panel zonePanel = new Panel();
                zonePanel.Width = (mLocPanel.Width - 170);
                zonePanel.Height = 24;
                zonePanel.Left = lab.Width + cbWidth;
                zonePanel.Top = index * 24;
                mLocPanel.Controls.Add(zonePanel);

                if (supportedZones > 1)
                {
                    int[] channelZones = cap.channelInfos[index].supportedZones;
                    if (channelZones != null)
                    {
                        // With a per-channel zone list, a button is made only for zones whose
                        // zero-based number is not above the zero-based channel index, so zone z
                        // appears only on channels z and later. The button name carries zone
                        // number + 1.
                        for (int cellIndex = 0; cellIndex < channelZones.Length; cellIndex++)
                        {
                            if (channelZones[cellIndex] <= index)
                            {
                                RadioButton rb = new RadioButton();
                                rb.Checked = (cellIndex == 0);
                                // A channel whose default location is POSITION_UNUSED gets all its
                                // buttons unchecked and disabled. Otherwise the first listed
                                // button is checked, and only the first two cells are enabled,
                                // which matches selected_zones = 1 plus one free column.
                                if (loc_array[cap.channelInfos[index].defaultLocationIndex] != ChannelLocation.POSITION_UNUSED)
                                {
                                    rb.Enabled = (cellIndex < 2);
                                }
                                else
                                {
                                    rb.Checked = false;
                                    rb.Enabled = false;
                                }
                                rb.CheckAlign = ContentAlignment.MiddleCenter;
                                rb.FlatStyle = FlatStyle.Flat;
                                rb.Location = new System.Drawing.Point(cellIndex * 24, 0);
                                rb.Name = StringTable.GetString(111) + (index + 1) + StringTable.GetString(116) + (channelZones[cellIndex] + 1);
                                rb.Size = new System.Drawing.Size(24, 24);
                                rb.CheckedChanged += OnSelect;
                                zonePanel.Controls.Add(rb);
                            }
                        }
                    }
                    else
                    {
                        // Without a per-channel list, channel n gets buttons for zones 1 to
                        // min(zone count, n). For example, channel 3 on a four-zone device gets
                        // zones 1 to 3, with zone 1 checked and zones 1 and 2 enabled.
                        for (int cellIndex = 0; (cellIndex < cap.supportedZoneNames.Length) && (cellIndex < index + 1); cellIndex++)
                        {
                            RadioButton rb = new RadioButton();
                            rb.CheckAlign = ContentAlignment.MiddleCenter;
                            rb.FlatStyle = FlatStyle.Flat;
                            rb.Location = new System.Drawing.Point(cellIndex * 24, 0);
                            rb.Name = StringTable.GetString(111) + (index + 1) + StringTable.GetString(116) + (cellIndex + 1);
                            rb.Size = new System.Drawing.Size(24, 24);

                            if (loc_array[cap.channelInfos[index].defaultLocationIndex] != ChannelLocation.POSITION_UNUSED)
                            {
                                rb.Checked = cellIndex == 0;
                                rb.Enabled = cellIndex < 2;
                            }
                            else
                            {
                                rb.Checked = false;
                                rb.Enabled = false;
                            }
                            rb.CheckedChanged += OnSelect;
                            zonePanel.Controls.Add(rb);
                        }
                    }
                }

                //Zone numbers
                if (cap.supportedZoneNames != null && cap.supportedZoneNames.Length > 1)
                {
                    // Header labels sit below the last row, at top 8 + numChannels * 24, and line
                    // up with the 24-pixel button cells. One label is made per zone, plus a final
                    // wider label with string 125 at index supportedZoneNames.Length.
                    for (int cellIndex = 0; cellIndex <= cap.supportedZoneNames.Length; cellIndex++)
                    {
                        Label zoneHead = new Label();
                        int displayIndex = cellIndex + 1;
                        zoneHead.Width = 10;
                        zoneHead.Height = 15;
                        zoneHead.Text = displayIndex.ToString();
                        zoneHead.Left = 6 + lab.Width + 128 + cellIndex * 24;
                        zoneHead.Top = 8 + cap.numChannels * 24;
                        if (cellIndex == cap.supportedZoneNames.Length)
                        {
                            zoneHead.Text = StringTable.GetString(125);
                            zoneHead.Width = 40;
                        }
                        mLocPanel.Controls.Add(zoneHead);
                    }
                }
            }
            // Records the default locations, which are the baseline OnLocation restores if the
            // first location change is declined.
            mSelectedLocations = ReadLocationConfiguration(cap);
        }

        public override bool IsAutoAdvance
        {
            get
            {
                // When no channel offers a location choice, the session default decides; when at
                // least one does, the screen auto-advances.
                ChannelInfo[] infos = Context.DeviceCapabilities.channelInfos;
                if (!infos.Any(x => x.supportedLocations.Length > 1))
                {
                    return CalibrationSession.DefaultValues.AutoAdvance;
                }
                return true;
            }
        }

        public override ScreenMode GetMode()
        {
            // The controls are built lazily here rather than in the constructor, on the first mode
            // query.
            SetDeviceCapabilities();
            return ScreenMode.Default;
        }

        /// <summary>
        /// Returns, for each zone in use, the zero-based numbers of the channels assigned to it.
        /// With several zones, zone z scans channels z to numChannels, because only those have a
        /// zone-z button. For example, channel 1 checked in zone 1 and channels 2 and 3 in zone 2
        /// give [[0], [1, 2]].
        /// </summary>
        private int[][] ReadZoneConfiguration(DeviceCapabilities aDevCap)
        {
            int[][] indexArray = new int[selected_zones][];
            Control crl = null;

            //Loop through all the Zone #'s and determine which channels exist in those zones.
            if (selected_zones > 1)
            {
                for (int zone = 1; zone <= selected_zones; zone++)
                {
                    List<int> tList = new List<int>();
                    for (int ch = zone; ch <= aDevCap.numChannels; ch++)
                    {
                        string ctlName = StringTable.GetString(111) + ch + StringTable.GetString(116) + zone;
                        FindControlRecursive((Panel)mLocPanel, ref ctlName, ref crl);
                        if (crl != null)
                        {
                            if (((RadioButton)crl).Checked)
                            {
                                tList.Add(ch - 1);
                            }
                        }
                    }
                    indexArray[zone - 1] = tList.ToArray();
                }
            }
            else
            {
                // In single-zone mode, membership comes from location instead: every channel whose
                // chosen location is not POSITION_UNUSED is included. For example, three channels
                // with channel 2 set to unused give [[0, 2]].
                List<int> tList = new List<int>();
                for (int ch = 0; ch < aDevCap.numChannels; ch++)
                {
                    string ctlName = StringTable.GetString(94) + (ch + 1);
                    FindControlRecursive((Panel)mLocPanel, ref ctlName, ref crl);
                    ChannelLocation chloc;
                    if (crl != null)
                    {
                        chloc = aDevCap.channelInfos[ch].supportedLocations[((ChoiceComboBox)crl).SelectedIndex];
                    }
                    else
                    {
                        chloc = aDevCap.channelInfos[ch].supportedLocations[0];
                    }
                    if (chloc != ChannelLocation.POSITION_UNUSED)
                    {
                        tList.Add(ch);
                    }
                }
                indexArray[0] = tList.ToArray();
            }
            return indexArray;
        }

        /// <summary>
        /// Returns each channel's chosen location, taken from its combo box's SelectedIndex into
        /// supportedLocations, or from the only supported location when the row has a label.
        /// </summary>
        private ChannelLocation[] ReadLocationConfiguration(DeviceCapabilities aDevCap)
        {
            ChannelLocation[] locArray = new ChannelLocation[aDevCap.numChannels];
            Control crl = null;

            for (int index = 0; index < aDevCap.numChannels; index++)
            {
                string ctlName = StringTable.GetString(94) + (index + 1);
                FindControlRecursive((Panel)mLocPanel, ref ctlName, ref crl);
                if (crl != null)
                {
                    locArray[index] = aDevCap.channelInfos[index].supportedLocations[((ChoiceComboBox)crl).SelectedIndex];
                }
                else
                {
                    locArray[index] = aDevCap.channelInfos[index].supportedLocations[0];
                }
            }
            return locArray;
        }

        /// <summary>
        /// Rebuilds every combo box from ac_locations and selects the entry equal to selectedLocs
        /// for that channel; if no entry matches, this method sets no SelectedIndex.
        /// </summary>
        private void PopulateLocationLists(ChannelLocation[] selectedLocs, DeviceCapabilities aDevCap)
        {
            Control crl = null;
            for (int index = 0; index < aDevCap.numChannels; index++)
            {
                string ctlName = StringTable.GetString(94) + (index + 1);
                FindControlRecursive((Panel)mLocPanel, ref ctlName, ref crl);
                if (crl != null)
                {
                    ChoiceComboBox cBox = (ChoiceComboBox)crl;
                    //remove location changed handler to stop triggering
                    cBox.SelectedIndexChanged -= OnLocation;
                    cBox.Items.Clear();

                    for (int i = 0; i < (ac_locations[index]).Count; i++)
                    {
                        int ret = cBox.Items.Add(
                            ScreenOptions.GetLocationText(((ChannelLocation)ac_locations[index][i])));
                        if ((ChannelLocation)ac_locations[index][i] == selectedLocs[index])
                        {
                            cBox.SelectedIndex = i;
                        }
                    }
                    cBox.SelectedIndexChanged += OnLocation;
                }
            }
        }

        /// <summary>
        /// Commits the current zone and location choices to Context whenever the user goes back;
        /// navigation itself is never blocked.
        /// </summary>
        public override bool CanNavigateBack()
        {
            DeviceCapabilities devCap = Context.DeviceCapabilities;
            int[][] zoneConfig = ReadZoneConfiguration(devCap);
            mSelectedLocations = ReadLocationConfiguration(devCap);
            Context.UpdateZoneConfiguration(zoneConfig, mSelectedLocations);

            return true;
        }

        /// <summary>
        /// Delegate.Invoke is a direct synchronous call, so OnSelect_ completes before this handler
        /// returns.
        /// </summary>
        private void OnSelect(System.Object sender, System.EventArgs e)
        {
            // The handler runs on the UI thread, so the two events of a click run in order.
            ZoneRadioChangedHandler ZE = new ZoneRadioChangedHandler(OnSelect_);
            ZE.Invoke(sender, e);
        }

        /// <summary>
        /// Handles every zone button change and keeps the zone columns compact: zone columns in use
        /// are 1 to selected_zones, and one more column stays enabled for growth. The lock
        /// serialises concurrent calls on this instance.
        /// </summary>
        private void OnSelect_(System.Object sender, System.EventArgs e)
        {
            lock (this)
            {
                RadioButton rb = (RadioButton)sender;
                Control crl = null;
                int zoneIndex = 0;
                // The zone number is taken from the last character of the button name.
                zoneIndex = int.Parse(rb.Name.Substring((rb.Name.Length - 1), 1));

                // On a declined prompt, the first event toggles the sender back while the
                // channel's handlers are detached, and flips isDownmix to false. The second event
                // of the same click then finds isDownmix false, restores both flags to true, and
                // returns without acting.
                if (isDownmix)
                {
                    isMixing = Context.ConfirmDiscardResults(true, null);
                }
                if (isMixing)
                {
                    FilterSelectionScreen.ResetStatics();
                }
                else
                {
                    if (!isDownmix)
                    {
                        isMixing = true;
                    }
                    isDownmix = !isDownmix;
                    if (isDownmix)
                    {
                        return;
                    }
                    // The channel number is the text between the GetString(111) prefix and the
                    // last GetString(116) separator of the name.
                    int ch = int.Parse(rb.Name.Substring(StringTable.GetString(111).Length, rb.Name.LastIndexOf(StringTable.GetString(116)) - StringTable.GetString(111).Length));
                    int zone = 0;
                    // Detaches OnSelect from this channel's buttons for zones 1 upward, stopping
                    // at the first name not found or after eight zones, so the revert below raises
                    // no nested events. The second loop reattaches the same buttons in reverse.
                    for (; zone < 8; zone++)
                    {
                        string ctlName = StringTable.GetString(111) + ch + StringTable.GetString(116) + (zone + 1);
                        FindControlRecursive((Panel)mLocPanel, ref ctlName, ref crl);
                        if (crl == null)
                        {
                            break;
                        }
                        ((RadioButton)crl).CheckedChanged -= OnSelect;
                    }
                    rb.Checked = !rb.Checked;
                    for (zone = zone - 1; zone >= 0; zone--)
                    {
                        string ctlName = StringTable.GetString(111) + ch + StringTable.GetString(116) + (zone + 1);
                        FindControlRecursive((Panel)mLocPanel, ref ctlName, ref crl);
                        if (crl == null)
                        {
                            break;
                        }
                        ((RadioButton)crl).CheckedChanged += OnSelect;
                    }
                    return;
                }

                if (rb.Checked == true)
                {
                    // Checking a button in the first unused column opens that column. For example,
                    // with selected_zones 1, checking a zone-2 button makes it 2, and on channels
                    // 3 and later the zone-3 button's Enabled is copied from the control named
                    // with string 134.
                    if ((zoneIndex == selected_zones + 1) && (selected_zones < supportedZones))
                    {
                        selected_zones++;
                        for (int ch = selected_zones + 1; ch <= prevChannels; ch++)
                        {
                            string ctlName = StringTable.GetString(111) + ch + StringTable.GetString(116) + (zoneIndex + 1);
                            FindControlRecursive((Panel)mLocPanel, ref ctlName, ref crl);
                            Control alw = null;
                            string tctlName = StringTable.GetString(111) + ch + StringTable.GetString(134);
                            FindControlRecursive((Panel)mLocPanel, ref tctlName, ref alw);
                            if (crl != null)
                            {
                                crl.Enabled = alw.Enabled;
                            }
                        }
                    }
                    return;
                }

                // An unchecked event only matters if its column is now empty; any remaining
                // checked button in that zone, on channels from zoneIndex up, ends the handling.
                for (int ch = zoneIndex; ch <= prevChannels; ch++)
                {
                    string ctlName = StringTable.GetString(111) + ch + StringTable.GetString(116) + zoneIndex;
                    FindControlRecursive((Panel)mLocPanel, ref ctlName, ref crl);
                    if (crl != null)
                    {
                        if (((RadioButton)crl).Checked)
                        {
                            return;
                        }
                    }
                }

                // Shifts every later column left by one, moving each checked button to the zone
                // before it with handlers detached so the moves raise no events. For example,
                // emptying zone 2 with selected_zones 3 moves the zone-3 checks into zone 2, then
                // checks zone 4, and leaves zoneIndex at 4.
                while (zoneIndex <= Math.Min(selected_zones, supportedZones))
                {
                    zoneIndex++;
                    for (int ch = zoneIndex; ch <= prevChannels; ch++)
                    {
                        string ctlName = StringTable.GetString(111) + ch + StringTable.GetString(116) + zoneIndex;
                        FindControlRecursive((Panel)mLocPanel, ref ctlName, ref crl);
                        if (crl != null && ((RadioButton)crl).Checked)
                        {
                            string prevName = StringTable.GetString(111) + ch + StringTable.GetString(116) + (zoneIndex - 1);
                            Control prev = null;
                            FindControlRecursive((Panel)mLocPanel, ref prevName, ref prev);
                            ((RadioButton)prev).CheckedChanged -= OnSelect;
                            ((RadioButton)crl).CheckedChanged -= OnSelect;
                            Thread.Sleep(0);
                            ((RadioButton)crl).Checked = false;
                            ((RadioButton)prev).Checked = true;
                            Thread.Sleep(0);
                            ((RadioButton)prev).CheckedChanged += OnSelect;
                            ((RadioButton)crl).CheckedChanged += OnSelect;
                        }
                    }
                }

                // If the last column in use still holds a checked button after the shift, the
                // column count stays the same.
                for (int ch = selected_zones; ch <= prevChannels; ch++)
                {
                    string ctlName = StringTable.GetString(111) + ch + StringTable.GetString(116) + selected_zones;
                    FindControlRecursive((Panel)mLocPanel, ref ctlName, ref crl);
                    if (((RadioButton)crl).Checked)
                    {
                        return;
                    }
                }

                // Drops one column and disables the column two past the new count. zoneIndex ended
                // at min(selected_zones, supportedZones) + 1 after the shift, so in the example
                // above the zone-4 buttons on channels 4 and later are disabled.
                selected_zones--;
                for (int ch = selected_zones + 2; ch <= prevChannels; ch++)
                {
                    string ctlName = StringTable.GetString(111) + ch + StringTable.GetString(116) + zoneIndex;
                    FindControlRecursive((Panel)mLocPanel, ref ctlName, ref crl);
                    if (crl != null)
                    {
                        crl.Enabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Handles a location change. After the discard prompt, it reads the new configuration,
        /// asks Context.ZoneConfig whether it is allowed, and then updates the channel's zone
        /// buttons. Any exception is caught and discarded, so a failure leaves the controls as they
        /// were at that point.
        /// </summary>
        private void OnLocation(object sender, System.EventArgs e)
        {
            try
            {
                DeviceCapabilities devCap = Context.DeviceCapabilities;
                ComboBox sel = (ComboBox)sender;
                bool isConfirmed = Context.ConfirmDiscardResults(true, null);
                if (!isConfirmed)
                {
                    // A declined prompt puts every combo box back to the locations saved in
                    // mSelectedLocations.
                    PopulateLocationLists(mSelectedLocations, devCap);
                    return;
                }
                FilterSelectionScreen.ResetStatics();
                // The one-based channel number is read as the characters after the first eight of
                // the combo box name.
                int index = int.Parse(sel.Name.Substring(8));
                int[][] zoneConfig = ReadZoneConfiguration(devCap);
                mSelectedLocations = ReadLocationConfiguration(devCap);

                // The channel is passed zero-based; on s_OK the combo boxes are repopulated with
                // the new selections.
                Win32Error canReconfigureResult = Context.ZoneConfig.CheckZoneConfiguration(zoneConfig, ac_locations, mSelectedLocations, null, index - 1);
                bool chgSuccess = canReconfigureResult == Win32Error.s_OK;
                if (chgSuccess)
                {
                    PopulateLocationLists(mSelectedLocations, devCap);
                }

                string tctlName = null;
                Control crl = null;
                // When the chosen item's text equals string 217, all of the channel's zone
                // buttons, zones 1 to its own number, are disabled and unchecked, so the channel
                // leaves every zone.
                if (sel.SelectedItem.ToString().Equals(StringTable.GetString(217)))
                {
                    for (int zone = 1; zone <= index; zone++)
                    {
                        tctlName = StringTable.GetString(111) + index + StringTable.GetString(116) + zone;
                        FindControlRecursive((Panel)mLocPanel, ref tctlName, ref crl);
                        if (crl != null)
                        {
                            crl.Enabled = false;
                            if (((RadioButton)crl).Checked)
                            {
                                ((RadioButton)crl).Checked = false;
                            }
                        }
                    }
                }
                else if (index > 1)
                {
                    // Otherwise, a channel above 1 gets its zone buttons re-enabled up to
                    // min(channel number, selected_zones + 1), stopping at the first button that
                    // is already enabled. Zone 1 is checked when it was re-enabled, so a returning
                    // channel rejoins zone 1.
                    for (int zone = 1; zone <= Math.Min(index, (selected_zones + 1)); zone++)
                    {
                        tctlName = StringTable.GetString(111) + index + StringTable.GetString(116) + zone;
                        FindControlRecursive((Panel)mLocPanel, ref tctlName, ref crl);
                        if (crl != null)
                        {
                            if (crl.Enabled)
                            {
                                break;
                            }
                            crl.Enabled = true;
                        }
                        if (zone == 1)
                        {
                            tctlName = StringTable.GetString(111) + index + StringTable.GetString(116) + zone;
                            FindControlRecursive((Panel)mLocPanel, ref tctlName, ref crl);
                            if (crl != null)
                            {
                                ((RadioButton)crl).Checked = true;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Depth-first search by Name that stores the first match in ctl, or null if none is found.
        /// It descends only into children whose exact type is Panel, because GetType is compared
        /// with typeof(Panel), so subclasses of Panel are not searched.
        /// </summary>
        internal static void FindControlRecursive(Panel cPanel, ref string control, ref Control ctl)
        {
            // Clearing ctl first lets callers reuse one variable across lookups and test it for
            // null after each one.
            ctl = null;
            for (int i = 0; i < cPanel.Controls.Count; i++)
            {
                if (control.Equals(cPanel.Controls[i].Name))
                {
                    ctl = cPanel.Controls[i];
                    break;
                }
                if (cPanel.Controls[i].GetType() == typeof(Panel))
                {
                    FindControlRecursive((Panel)cPanel.Controls[i], ref control, ref ctl);
                    if (ctl != null)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Creates the two fixed controls: mLocPanel, a scrolling panel docked at the bottom that
        /// receives every generated row, and the column label above it at the top of CanvasPanel.
        /// </summary>
        private void InitializeComponent()
        {
            this.mLocPanel = new System.Windows.Forms.Panel();
            this.channelLabel = new System.Windows.Forms.Label();
            this.CanvasPanel.SuspendLayout();
            this.SuspendLayout();

            this.CanvasPanel.Size = new System.Drawing.Size(464, 358);
            this.mLocPanel.AutoScroll = true;
            this.mLocPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.mLocPanel.Location = new System.Drawing.Point(0, 16);
            this.mLocPanel.Name = StringTable.GetString(145);
            this.mLocPanel.Size = new System.Drawing.Size(464, 342);
            this.mLocPanel.TabIndex = 0;
            this.channelLabel.Location = new System.Drawing.Point(24, 0);
            this.channelLabel.Name = StringTable.GetString(166);
            this.channelLabel.Size = new System.Drawing.Size(48, 16);
            this.channelLabel.TabIndex = 1;
            this.channelLabel.Text = StringTable.GetString(179);

            //Locations Child Panels
            this.CanvasPanel.Controls.Add(this.mLocPanel);
            this.CanvasPanel.Controls.Add(this.channelLabel);

            //This Panel
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(464, 358);
            this.Name = StringTable.GetString(194);

            this.CanvasPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #region delegateEvent
        /// <summary>
        /// Same parameters as EventHandler; OnSelect uses it to call OnSelect_.
        /// </summary>
        public delegate void ZoneRadioChangedHandler(object sender, System.EventArgs e);
        #endregion
    }
}
