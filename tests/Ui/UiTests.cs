/*
 * Drives the calibration wizard's screens on one STA thread and checks that what a user does on
 * each screen reaches the controller, the device or the screen itself. Most tests build
 * ScreenOptions through Connected, open one screen, set its controls (found by type, name or
 * position), leave with CanNavigateBack and then read what was stored. Modal dialogs are answered
 * by WinForms timers that set DialogResult on open forms, and message boxes go to a handler set
 * through MessageBoxHelper and cleared in finally. Private fields of the controller, device and
 * forms are read through reflection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using App.Calibration;
using Calibration;
using Lanteno.MultEQ4;
using StandInProcessor;
using Xunit;

namespace Lanteno.Tests
{
    /// <summary>
    /// The wizard (App.Calibration) as the program joins it: the main window, its screens and the screens'
    /// context over the engine, with the stand-in processor. Where a job lies behind the licence,
    /// the test's own call turns the stand-in's licensing off.
    /// </summary>
    [Collection("ui")]
    public class UiTests
    {
        private static ScreenOptions Connected(StandInProcessorDevice device)
        {
            device.RequiresLicensing = false;
            ScreenOptions options = new ScreenOptions();
            // A failed connection stops the test here, so later failures point at the screen under
            // test and not at the link.
            Assert.Equal(Win32Error.s_OK, options.SendIPData(device, null));
            // Selects a microphone by an empty name and index 0 before any screen reads the
            // choice.
            options.SelectMicrophone(string.Empty, 0);
            // As the zone screen does on entry: measurements of an earlier session are dropped.
            options.ResetProCals();
            return options;
        }

        private static void SelectDevice(DeviceSelectionPage page, Type deviceType)
        {
            // Single throws unless the page holds exactly one list box; the matching item is found
            // by reading its Device property through reflection.
            ListBox list = FindControls<ListBox>(page.GetCanvasPanel()).Single();
            object item = list.Items.Cast<object>().First(i => deviceType.IsInstanceOfType(i.GetType().GetProperty("Device").GetValue(i, null)));
            list.SelectedItem = item;
        }

        /// <summary>What the controller has stored for the session's calibration file.</summary>
        private static CalibrationData Stored(ScreenOptions options)
        {
            // calibrationData is private to CalibrationController, so it is read through
            // reflection; the cast fails if the field's type differs.
            return (CalibrationData)typeof(CalibrationController).GetField("calibrationData", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(options.Controller);
        }

        /// <summary>
        /// Depth-first walk over the whole control tree, each parent before its children, yielding
        /// every descendant of type T but not parent itself.
        /// </summary>
        private static IEnumerable<T> FindControls<T>(Control parent) where T : Control
        {
            foreach (Control child in parent.Controls)
            {
                if (child is T)
                    yield return (T)child;
                foreach (T found in FindControls<T>(child))
                    yield return found;
            }
        }

        [Fact]
        public void MainForm_NextFromJobInformation_ReachesDeviceSelectionWithTheStandIn()
        {
            // Every test body goes through UiThread.Run, so all windows live on the one STA thread
            // and an exception thrown there is rethrown on the xUnit thread.
            UiThread.Run(MainForm_NextFromJobInformation_ReachesDeviceSelectionWithTheStandInOnUiThread);
        }

        private static void MainForm_NextFromJobInformation_ReachesDeviceSelectionWithTheStandInOnUiThread()
        {
            using (MainForm form = new MainForm())
            {
                Assert.IsType<LoginScreen>(form.CurrentScreen);

                // From a fresh MainForm on the login screen, one GoNext reaches device selection.
                Assert.True(form.GoNext());

                DeviceSelectionPage page = Assert.IsType<DeviceSelectionPage>(form.CurrentScreen);
                SelectDevice(page, typeof(StandInProcessorDevice));
                string customerText = null, techName = null;
                // With nothing typed on the login screen, the customer text comes back empty
                // rather than null.
                form.Options.Controller.GetCustomerInfo(ref customerText, ref techName);
                Assert.Equal(string.Empty, customerText);
            }
        }

        [Fact]
        public void DeviceSelection_RefusedLicence_ShowsTheErrorAndKeepsThePage()
        {
            UiThread.Run(DeviceSelection_RefusedLicence_ShowsTheErrorAndKeepsThePageOnUiThread);
        }

        private static void DeviceSelection_RefusedLicence_ShowsTheErrorAndKeepsThePageOnUiThread()
        {
            List<string> shown = new List<string>();
            // Each message box text is recorded and answered OK, so no modal box blocks the thread
            // and the test can count the errors.
            MessageBoxHelper.SetHandler((owner, text, caption, button, image, result, code) => { shown.Add(text); return MessageBoxResult.OK; });
            // The licence prompt is answered with OK and the text typed into it (none).
            Timer answer = new Timer { Interval = 50 };
            // The ticks run on this thread while the modal prompt pumps messages, which is how OK
            // reaches the InputDialog opened inside GoNext.
            answer.Tick += (sender, e) =>
            {
                foreach (Form open in System.Windows.Forms.Application.OpenForms.Cast<Form>().ToArray())
                    if (open is InputDialog)
                        open.DialogResult = DialogResult.OK;
            };
            try
            {
                using (MainForm form = new MainForm())
                {
                    form.GoNext();
                    SelectDevice((DeviceSelectionPage)form.CurrentScreen, typeof(StandInProcessorDevice));
                    // Started only now, so the prompt it answers is the one opened by the
                    // following GoNext.
                    answer.Start();

                    Assert.False(form.GoNext());

                    Assert.IsType<DeviceSelectionPage>(form.CurrentScreen);
                    // Exactly one message box appears: the licence error.
                    Assert.Single(shown);
                    Assert.False(form.Options.Controller.IsLicensed);
                }
            }
            finally
            {
                // Disposing stops the timer, and the handler is reset so no later test inherits
                // this one's.
                answer.Dispose();
                MessageBoxHelper.SetHandler(null);
            }
        }

        [Fact]
        public void ZoneSelection_ChosenZoneReachesTheController()
        {
            UiThread.Run(ZoneSelection_ChosenZoneReachesTheControllerOnUiThread);
        }

        private static void ZoneSelection_ChosenZoneReachesTheControllerOnUiThread()
        {
            ScreenOptions options = Connected(new StandInProcessorDevice());
            // Read before the screen opens, so it records the starting map.
            int[][] zones = options.ZoneChannelMap;
            using (ZoneConfigurationScreen screen = new ZoneConfigurationScreen(null, options))
            {
                screen.GetMode();

                Assert.True(screen.CanNavigateBack());
            }

            // The controller's zones, flattened and sorted, hold exactly zone 0's channels:
            // leaving without changes neither moves nor adds a channel.
            Assert.Equal(zones[0].OrderBy(c => c), options.Controller.ZoneChannelMap.SelectMany(z => z).OrderBy(c => c));
        }

        [Fact]
        public void ZoneSelection_ZoneAfterAnEmptyOne_IsTheOneStored()
        {
            UiThread.Run(ZoneSelection_ZoneAfterAnEmptyOne_IsTheOneStoredOnUiThread);
        }

        private static void ZoneSelection_ZoneAfterAnEmptyOne_IsTheOneStoredOnUiThread()
        {
            ScreenOptions options = Connected(new StandInProcessorDevice());
            // Takes the first two channels of zone 0; the test needs at least two.
            int[] channels = options.ZoneChannelMap[0];
            // Three zones holding two channels: the second zone is empty.
            options.UpdateZoneConfiguration(new[] { new[] { channels[0] }, new int[0], new[] { channels[1] } }, options.Controller.ChannelLocations);
            using (ZoneSelectionScreen screen = new ZoneSelectionScreen(null, options))
            {
                Assert.Equal(BaseForm.ScreenMode.Default, screen.GetMode());
                // The lowest radio button stands for the third zone, index 2, and not for the
                // second of the two non-empty zones.
                FindControls<RadioButton>(screen.GetCanvasPanel()).OrderBy(b => b.Top).Last().Checked = true;

                Assert.True(screen.CanNavigateBack());
            }

            // Index 2 counts the empty zone at index 1.
            Assert.Equal(2, options.SelectedZone);
        }

        /// <summary>The stand-in offering two zones.</summary>
        private class TwoZoneDevice : StandInProcessorDevice, IMultEQDevice
        {
            /// <summary>
            /// Declared with new, so it only hides the base method; because the class lists
            /// IMultEQDevice again, calls through that interface reach this version.
            /// </summary>
            public new DeviceCapabilities GetDeviceCapabilities()
            {
                DeviceCapabilities capabilities = base.GetDeviceCapabilities();
                // Two zone names give the configuration screen a second zone column.
                capabilities.supportedZoneNames = new[] { "Zone 1", "Zone 2" };
                return capabilities;
            }
        }

        [Fact]
        public void ZoneConfiguration_ChannelMovedBackFromTheLastZone_ClosesThatZone()
        {
            UiThread.Run(ZoneConfiguration_ChannelMovedBackFromTheLastZone_ClosesThatZoneOnUiThread);
        }

        private static void ZoneConfiguration_ChannelMovedBackFromTheLastZone_ClosesThatZoneOnUiThread()
        {
            ScreenOptions options = Connected(new TwoZoneDevice());
            int[][] zones = options.ZoneChannelMap;
            using (ZoneConfigurationScreen screen = new ZoneConfigurationScreen(null, options))
            {
                screen.GetMode();
                // Each channel's zone buttons stand in a row of their own, one column per zone.
                RadioButton[] channel2 = FindControls<RadioButton>(screen.GetCanvasPanel()).Where(b => b.Parent.Top == 24).OrderBy(b => b.Left).ToArray();
                // Channel 2 opens zone 2, using both zones, and goes back to zone 1.
                channel2[1].Checked = true;
                // Checking zone 1 again leaves zone 2 without a channel.
                channel2[0].Checked = true;

                Assert.True(screen.CanNavigateBack());
            }

            // Only one zone is left in the controller, so the emptied last zone is dropped rather
            // than kept empty.
            Assert.Single(options.Controller.ZoneChannelMap);
            // That zone holds the same channels as at the start.
            Assert.Equal(zones[0].OrderBy(c => c), options.Controller.ZoneChannelMap[0].OrderBy(c => c));
        }

        [Fact]
        public void SpeakerDelay_AfterMeasuring_ShowsTheMeasuredDistances()
        {
            UiThread.Run(SpeakerDelay_AfterMeasuring_ShowsTheMeasuredDistancesOnUiThread);
        }

        private static void SpeakerDelay_AfterMeasuring_ShowsTheMeasuredDistancesOnUiThread()
        {
            StandInProcessorDevice device = new StandInProcessorDevice();
            ScreenOptions options = Connected(device);
            // Measure fills the session's measurements from the device's room before the delay
            // screen reads them.
            options.Measure();
            using (SpeakerDelayScreen screen = new SpeakerDelayScreen(null, options))
            {
                screen.GetMode();

                // The table shows each channel's distance as the engine works it out from the
                // stand-in's room, in metres or feet as the region has it.
                float metres = options.GetDisplayDelay(0, 0, DelayUnit.METERS);
                // A positive distance shows that the measurement reached the engine.
                Assert.True(metres > 0f);
                // Both units rounded to two places and formatted with the current culture; a label
                // showing either one passes.
                string[] shown = { Math.Round(metres, 2).ToString(), Math.Round(options.GetDisplayDelay(0, 0, DelayUnit.FEET), 2).ToString() };
                Assert.Contains(FindControls<Label>(screen.GetCanvasPanel()), label => shown.Contains(label.Text));
            }
        }

        [Fact]
        public void Calibration_StatusFromTheEnginesWorker_ReachesTheScreenOnItsThread()
        {
            UiThread.Run(Calibration_StatusFromTheEnginesWorker_ReachesTheScreenOnItsThreadOnUiThread);
        }

        private static void Calibration_StatusFromTheEnginesWorker_ReachesTheScreenOnItsThreadOnUiThread()
        {
            ScreenOptions options = Connected(new StandInProcessorDevice());
            using (CalibrationForm screen = new CalibrationForm(null, options))
            {
                // Reading Handle creates the panel's window handle, which marshalling onto this
                // thread needs before the worker reports.
                Assert.NotEqual(IntPtr.Zero, screen.GetCanvasPanel().Handle);
                // The screen registers itself as the status receiver before the private
                // statusService field is read back.
                options.SetStatusService(screen);
                // The engine's measurement thread reports to what the screen registered.
                StatusService status = (StatusService)typeof(CalibrationController).GetField("statusService", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(options.Controller);
                System.Threading.Thread changedOn = null;
                foreach (Label label in FindControls<Label>(screen.GetCanvasPanel()))
                    label.TextChanged += (s, e) => changedOn = System.Threading.Thread.CurrentThread;
                // A separate thread sets the status, as the engine's worker would.
                System.Threading.Thread worker = new System.Threading.Thread(() => status.SetStatusText("x"));
                worker.Start();
                // Messages are pumped while the worker runs; a blocking Join would never let a
                // synchronous Invoke from the worker complete.
                while (worker.IsAlive)
                    System.Windows.Forms.Application.DoEvents();
                // The label changed on the UI thread, not on the worker; if no label changed,
                // changedOn stays null and this fails.
                Assert.Same(System.Threading.Thread.CurrentThread, changedOn);
            }
        }

        /// <summary>The stand-in whose link fails once Lost is set: every setting read throws.</summary>
        private class LinkLostDevice : StandInProcessorDevice, IMultEQDevice
        {
            /// <summary>
            /// Set after Connected, so the connection itself still succeeds.
            /// </summary>
            public bool Lost;

            /// <summary>
            /// Hidden with new and reached through the interface listed again on the class, as in
            /// TwoZoneDevice.
            /// </summary>
            public new object GetConfigValue(string name)
            {
                if (Lost)
                    throw new IOException("link lost");
                return base.GetConfigValue(name);
            }
        }

        [Fact]
        public void MicCalibration_DeviceFailsDuringTheLevelCheck_StopTurnsOff()
        {
            UiThread.Run(MicCalibration_DeviceFailsDuringTheLevelCheck_StopTurnsOffOnUiThread);
        }

        private static void MicCalibration_DeviceFailsDuringTheLevelCheck_StopTurnsOffOnUiThread()
        {
            LinkLostDevice device = new LinkLostDevice();
            ScreenOptions options = Connected(device);
            List<string> shown = new List<string>();
            MessageBoxHelper.SetHandler((owner, text, caption, button, image, result, code) => { shown.Add(text); return MessageBoxResult.OK; });
            try
            {
                using (MicCalibrationStep step = new MicCalibrationStep(null, options))
                {
                    step.GetMode();
                    // PerformClick does nothing on a button that cannot be selected, so the step
                    // is shown first.
                    step.Show();
                    System.Reflection.BindingFlags hidden = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
                    // Both buttons are private fields, read through reflection.
                    Button start = (Button)typeof(MicCalibrationStep).GetField("startButton", hidden).GetValue(step);
                    Button stop = (Button)typeof(MicCalibrationStep).GetField("stopButton", hidden).GetValue(step);
                    // The link is cut just before Start, so settings reads during the level check
                    // throw IOException.
                    device.Lost = true;
                    start.PerformClick();
                    // The worker reports the failure and ends; Back and Next would wait for it
                    // while Stop stays on.
                    DateTime until = DateTime.Now.AddSeconds(30);
                    // Pumps messages until the error box has appeared and Start is enabled again,
                    // or until 30 s pass; the assertions below then show which part did not
                    // happen.
                    while ((shown.Count == 0 || !start.Enabled) && DateTime.Now < until)
                        System.Windows.Forms.Application.DoEvents();
                    Assert.Single(shown);
                    // Stop is off once the failed run has ended.
                    Assert.False(stop.Enabled);
                }
            }
            finally
            {
                MessageBoxHelper.SetHandler(null);
            }
        }

        [Fact]
        public void Calibration_RunEndsOnTheEnginesThread_ScreenUpdatesOnItsOwnThread()
        {
            UiThread.Run(Calibration_RunEndsOnTheEnginesThread_ScreenUpdatesOnItsOwnThreadOnUiThread);
        }

        private static void Calibration_RunEndsOnTheEnginesThread_ScreenUpdatesOnItsOwnThreadOnUiThread()
        {
            ScreenOptions options = Connected(new StandInProcessorDevice());
            // The screen gets a host MainForm built on the same options.
            using (MainForm host = new MainForm(options))
            using (CalibrationForm screen = new CalibrationForm(host, options))
            {
                // Creating the handle lets the completion callback marshal onto this thread.
                Assert.NotEqual(IntPtr.Zero, screen.Handle);
                // As Start leaves it while the run goes on: Cancel is on until the run ends.
                Button cancel = FindControls<Button>(screen).Single(button => button.Name == "cancelButton");
                cancel.Enabled = true;
                System.Threading.Thread changedOn = null;
                cancel.EnabledChanged += (s, e) => changedOn = System.Threading.Thread.CurrentThread;
                // An empty run: BeginInvoke executes it on a thread-pool thread and then calls
                // OnCalibrationCompleted there, passing run as the async state.
                CalibrationForm.CalibrationDelegate run = () => { };
                run.BeginInvoke(screen.OnCalibrationCompleted, run);
                DateTime until = DateTime.Now.AddSeconds(30);
                // Pumps messages until Cancel's Enabled changes, for up to 30 s.
                while (changedOn == null && DateTime.Now < until)
                    System.Windows.Forms.Application.DoEvents();
                // The change happened on the UI thread, so the completion handler marshalled back,
                // and Cancel ended disabled.
                Assert.Same(System.Threading.Thread.CurrentThread, changedOn);
                Assert.False(cancel.Enabled);
            }
        }

        [Fact]
        public void RoomSize_LeavingThePage_StoresTheRoomSizeInFeet()
        {
            UiThread.Run(RoomSize_LeavingThePage_StoresTheRoomSizeInFeetOnUiThread);
        }

        private static void RoomSize_LeavingThePage_StoresTheRoomSizeInFeetOnUiThread()
        {
            ScreenOptions options = Connected(new StandInProcessorDevice());
            using (RoomSizePage page = new RoomSizePage(null, options))
            {
                // Index 0 of the page's only combo box; the expected numbers below are the typed
                // ones, unconverted.
                FindControls<ComboBox>(page.GetCanvasPanel()).Single().SelectedIndex = 0;
                // Keyed by control name; ToDictionary throws if two boxes share a name.
                Dictionary<string, NumericUpDown> boxes = FindControls<NumericUpDown>(page.GetCanvasPanel()).ToDictionary(b => b.Name);
                boxes["lengthUpDown"].Value = 20;
                boxes["widthUpDown"].Value = 15;
                boxes["heightUpDown"].Value = 9;

                Assert.True(page.CanNavigateBack());
            }

            // Area is length × width, 20 × 15 = 300; the height is stored as typed, 9.
            Assert.Equal(300, Stored(options).roomInfo.area);
            Assert.Equal(9, Stored(options).roomInfo.height);
        }

        [Fact]
        public void CalibrationInput_LeavingTheScreen_StoresTheEquipmentInformation()
        {
            UiThread.Run(CalibrationInput_LeavingTheScreen_StoresTheEquipmentInformationOnUiThread);
        }

        private static void CalibrationInput_LeavingTheScreen_StoresTheEquipmentInformationOnUiThread()
        {
            ScreenOptions options = Connected(new StandInProcessorDevice());
            using (CalibrationInputScreen screen = new CalibrationInputScreen(null, options))
            {
                // The boxes top to bottom: source first, wide speakers last.
                TextBox[] boxes = FindControls<TextBox>(screen.GetCanvasPanel()).OrderBy(b => b.Top).ToArray();
                // Boxes get box1, box2 and so on in screen order, so each stored field can be
                // matched to its position.
                for (int i = 0; i < boxes.Length; i++)
                    boxes[i].Text = "box" + (i + 1);

                Assert.True(screen.CanNavigateBack());
            }

            EquipmentInfo stored = Stored(options).equipmentInfo;
            // box1 is the source, box8 the back speakers and box10 the wide speakers.
            Assert.Equal("box1", stored.source);
            Assert.Equal("box8", stored.backSpeakersText);
            Assert.Equal("box10", stored.wideSpeakers);
        }

        [Fact]
        public void MicrophoneSelection_ListsTheLibraryAndTheChoiceReachesTheDevice()
        {
            UiThread.Run(MicrophoneSelection_ListsTheLibraryAndTheChoiceReachesTheDeviceOnUiThread);
        }

        private static void MicrophoneSelection_ListsTheLibraryAndTheChoiceReachesTheDeviceOnUiThread()
        {
            StandInProcessorDevice device = new StandInProcessorDevice();
            ScreenOptions options = Connected(device);
            using (MicrophoneSelectionPage page = new MicrophoneSelectionPage(null, options))
            {
                Assert.Equal(BaseForm.ScreenMode.Default, page.GetMode());
                ListBox list = FindControls<ListBox>(page.GetCanvasPanel()).Single();
                // The list shows the library's file names in the library's order.
                Assert.Equal(MicrophoneStorage.MicrophoneLibrary.Microphones.Select(m => m.FileName), list.Items.Cast<string>());
                // Chooses the last entry.
                list.SelectedIndex = list.Items.Count - 1;

                Assert.True(page.CanNavigateBack());
            }

            // The device's private selectedMic index equals the chosen position, and the
            // controller returns the same LantenoMic object that the library holds.
            Assert.Equal(MicrophoneStorage.MicrophoneLibrary.Microphones.Count - 1, typeof(StandInProcessorDevice).GetField("selectedMic", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(device));
            Assert.Same(MicrophoneStorage.MicrophoneLibrary.Microphones.Last(), options.Controller.GetSelectedMicrophone());
        }

        [Fact]
        public void FilterSelection_ChosenTargetCurveReachesTheController()
        {
            UiThread.Run(FilterSelection_ChosenTargetCurveReachesTheControllerOnUiThread);
        }

        private static void FilterSelection_ChosenTargetCurveReachesTheControllerOnUiThread()
        {
            ScreenOptions options = Connected(new StandInProcessorDevice());
            // The note shown when no reference level is set is answered with OK.
            Timer answer = new Timer { Interval = 50 };
            answer.Tick += (sender, e) =>
            {
                foreach (Form open in System.Windows.Forms.Application.OpenForms.Cast<Form>().ToArray())
                    if (open is MessageDialog)
                        open.DialogResult = DialogResult.OK;
            };
            try
            {
                using (FilterSelectionScreen screen = new FilterSelectionScreen(null, options))
                {
                    screen.GetMode();
                    // One radio button per target curve name.
                    RadioButton[] choices = FindControls<RadioButton>(screen.GetCanvasPanel()).ToArray();
                    Assert.Equal(options.GetTargetCurveNames().Length, choices.Length);
                    // The last choice, index names.Length − 1, should reach the controller's
                    // private targetCurve field.
                    choices.Last().Checked = true;
                    // Started just before leaving, which is when the note can open.
                    answer.Start();

                    Assert.True(screen.CanNavigateBack());
                }
            }
            finally
            {
                answer.Dispose();
            }

            Assert.Equal(options.GetTargetCurveNames().Length - 1, typeof(CalibrationController).GetField("targetCurve", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(options.Controller));
        }

        [Fact]
        public void DeviceInfo_ShowsTheDevicesDetails()
        {
            UiThread.Run(DeviceInfo_ShowsTheDevicesDetailsOnUiThread);
        }

        private static void DeviceInfo_ShowsTheDevicesDetailsOnUiThread()
        {
            ScreenOptions options = Connected(new StandInProcessorDevice());
            IMultEQDevice device = options.Device;
            // "1.2.3" is passed as the program version; each device detail must appear as the full
            // text of some label.
            using (DeviceInfoForm form = new DeviceInfoForm("1.2.3", device))
            {
                string[] shown = FindControls<Label>(form).Select(label => label.Text).ToArray();

                Assert.Contains("1.2.3", shown);
                Assert.Contains(device.GetName(), shown);
                Assert.Contains(device.GetSerialNumber(), shown);
                Assert.Contains(device.GetHardwareVersion(), shown);
                Assert.Contains(device.GetDSPFirmwareVersion(), shown);
                Assert.Contains(device.GetMicroFirmwareVersion(), shown);
                // The device class's own assembly version is shown too.
                Assert.Contains(device.GetType().Assembly.GetName().Version.ToString(), shown);
            }
        }

        [Fact]
        public void CoordinateWindow_ClickShowsThePointsFrequencyAndLevel()
        {
            UiThread.Run(CoordinateWindow_ClickShowsThePointsFrequencyAndLevelOnUiThread);
        }

        private static void CoordinateWindow_ClickShowsThePointsFrequencyAndLevelOnUiThread()
        {
            using (CoordinateForm form = new CoordinateForm())
            {
                form.Show();
                // The mouse moves over the chart and clicks there, as the user does.
                System.Reflection.BindingFlags hidden = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
                // OnMouseMove and OnClick are protected, so they are invoked through reflection on
                // Control with the plot as target; (300, 100) is a pixel of the plot.
                typeof(Control).GetMethod("OnMouseMove", hidden).Invoke(form.Plot, new object[] { new MouseEventArgs(MouseButtons.None, 0, 300, 100, 0) });
                typeof(Control).GetMethod("OnClick", hidden).Invoke(form.Plot, new object[] { EventArgs.Empty });

                System.Drawing.PointF point = new System.Drawing.PointF(300, 100);
                // The same pixel converted to frequency and level gives what the tip text should
                // show.
                form.Plot.PixelToLog(ref point);
                // The clicked point maps inside the plot's frequency range.
                Assert.True(point.X > form.Plot.MinFrequency && point.X < form.Plot.MaxFrequency);
                string shown = (string)typeof(CoordinateForm).GetField("tipText", hidden).GetValue(form);
                // The tip starts with the frequency and ends with the level, both in the default
                // float format.
                Assert.StartsWith(point.X.ToString(), shown);
                Assert.EndsWith(point.Y.ToString(), shown);
            }
        }

        /// <summary>The channel's designed filter (dB) at 8 points of the target band.</summary>
        private static float[] FilterCurve(ScreenOptions options, int channel)
        {
            float[] room = new float[8], corrected = new float[8], filter = new float[8];
            int sampleRate = 0;
            // Room and corrected curves are requested too, but only the filter curve is returned;
            // sampleRate comes back through ref and is not used.
            options.GetResponseCurves(room, corrected, null, null, filter, channel, 32, ref sampleRate, 0.33333334f, true, true, false);
            return filter;
        }

        [Fact]
        public void PeqEditor_PointMovedOnTheSurroundCurveChangesOnlyTheSurroundsFilters()
        {
            UiThread.Run(PeqEditor_PointMovedOnTheSurroundCurveChangesOnlyTheSurroundsFiltersOnUiThread);
        }

        private static void PeqEditor_PointMovedOnTheSurroundCurveChangesOnlyTheSurroundsFiltersOnUiThread()
        {
            StandInProcessorDevice device = new StandInProcessorDevice();
            ScreenOptions options = Connected(device);
            options.Measure();
            // Writes target curves with no filter options, so every channel has a designed filter
            // to compare against.
            options.WriteTargetCurvesAndFilterOptions(new FilterOptions[0], null, null, 0, null);
            // Filter curves of every active channel before the edit.
            float[][] before = options.ActiveChannels.Select(channel => FilterCurve(options, channel)).ToArray();
            // The screen keeps state in statics, and clearing them keeps an earlier test's choices
            // out of this one.
            FilterSelectionScreen.ResetStatics();
            // Tracks the script: 0 until the PEQ dialog is handled, 1 once the editor has been
            // opened, 2 after the edit.
            int step = 0;
            // As the user does: the PEQ dialog's second limit (the surrounds' high shelf) is opened
            // with the edit button; in the editor a press at 4 kHz, 0 dB adds a point, which is
            // dragged up to +5 dB; Save closes the editor, OK the dialog, OK the reference note.
            Timer answer = new Timer { Interval = 50 };
            answer.Tick += (sender, e) =>
            {
                Form[] open = System.Windows.Forms.Application.OpenForms.Cast<Form>().ToArray();
                // Only visible forms count, so a closed form still listed in OpenForms is skipped.
                CurveEditorForm editor = open.OfType<CurveEditorForm>().FirstOrDefault(form => form.Visible);
                PeqForm dialog = open.OfType<PeqForm>().FirstOrDefault(form => form.Visible);
                if (editor != null && step == 1)
                {
                    // Both points are given in frequency and dB and converted to editor pixels.
                    System.Drawing.PointF at = new System.Drawing.PointF(4000, 0), to = new System.Drawing.PointF(4000, 5);
                    editor.Graph.LogToPixel(ref at);
                    editor.Graph.LogToPixel(ref to);
                    // A press at 4 kHz and 0 dB adds a point, and the move and release at +5 dB
                    // drag it up.
                    foreach (string press in new[] { "OnMouseDown", "OnMouseMove", "OnMouseUp" })
                    {
                        System.Drawing.PointF point = press == "OnMouseDown" ? at : to;
                        typeof(Control).GetMethod(press, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                            .Invoke(editor.Graph, new object[] { new MouseEventArgs(MouseButtons.Left, 1, (int)point.X, (int)point.Y, 0) });
                    }
                    ((Button)editor.Controls.Find("btCancel", false).Single()).PerformClick();
                    // Tick 2 onward then only closes the dialog and any notes.
                    step = 2;
                }
                else if (dialog != null && editor == null && step == 0)
                {
                    FindControls<ListBox>(dialog).Single().SelectedIndex = 1;
                    // The click opens the editor modally, so it is posted with BeginInvoke; a
                    // direct call would keep this tick from returning until the editor closed.
                    dialog.BeginInvoke((Action)FindControls<Button>(dialog).Single(button => button.DialogResult == DialogResult.None).PerformClick);
                    step = 1;
                }
                else if (dialog != null && editor == null && step == 2)
                    dialog.DialogResult = DialogResult.OK;
                // Any message dialog is answered OK on every tick.
                foreach (MessageDialog note in open.OfType<MessageDialog>())
                    note.DialogResult = DialogResult.OK;
            };
            try
            {
                using (FilterSelectionScreen screen = new FilterSelectionScreen(null, options))
                {
                    screen.GetMode();
                    screen.Show();
                    // The PEQ button found by name; it must be visible, or PerformClick does
                    // nothing.
                    Button peq = FindControls<Button>(screen).Single(button => button.Name == "TargetCurveBoth");
                    Assert.True(peq.Visible);
                    answer.Start();

                    // The dialog is modal, so this returns only after the whole timer script has
                    // run.
                    peq.PerformClick();
                    Assert.True(screen.CanNavigateBack());
                }
            }
            finally
            {
                answer.Dispose();
            }

            // The script reached its last step.
            Assert.Equal(2, step);
            for (int i = 0; i < before.Length; i++)
            {
                float[] after = FilterCurve(options, options.ActiveChannels[i]);
                // A channel counts as surround when its location has the SURROUND flag.
                bool surround = (device.Room.Channels[options.ActiveChannels[i]].Location & ChannelLocation.SURROUND) != 0;
                // Largest change in dB over the eight points.
                float change = after.Select((value, n) => Math.Abs(value - before[i][n])).Max();
                // Surrounds must move by more than 2 dB under a +5 dB point, and every other
                // channel must not change at all; the message gives the channel index and the
                // change.
                Assert.True(surround ? change > 2f : change == 0f, i + ": " + change);
            }
        }

        /// <summary>The curve window, with its export started as its button starts it.</summary>
        private class CurveWindow : EqCurveForm
        {
            /// <summary>
            /// The base form is built with its second argument true.
            /// </summary>
            public CurveWindow(ScreenOptions options) : base(options, true)
            {
            }

            public void Export(string path)
            {
                // The path is set before the click, so the folder dialog opens with it and OK
                // keeps it.
                FolderDialog.SelectedPath = path;
                // InvokeOnClick is protected, so this subclass is needed to call it.
                InvokeOnClick(ExportDataButton, EventArgs.Empty);
            }
        }

        [Fact]
        public void CurveWindow_ExportData_WritesTheCurvesAsCsv()
        {
            UiThread.Run(CurveWindow_ExportData_WritesTheCurvesAsCsvOnUiThread);
        }

        private static void CurveWindow_ExportData_WritesTheCurvesAsCsvOnUiThread()
        {
            ScreenOptions options = Connected(new StandInProcessorDevice());
            // Speaker detection runs first, so there are curves to export.
            options.Controller.RunSpeakerDetection();
            string folder = Path.Combine(Path.GetTempPath(), "ui-export-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // The folder dialog is answered with OK, keeping the path set before it opened.
            Timer answer = new Timer { Interval = 50 };
            answer.Tick += (sender, e) =>
            {
                foreach (Form open in System.Windows.Forms.Application.OpenForms.Cast<Form>().ToArray())
                    if (!(open is EqCurveForm))
                        open.DialogResult = DialogResult.OK;
            };
            try
            {
                using (CurveWindow window = new CurveWindow(options))
                {
                    answer.Start();
                    // The channel names and the file name parts are hidden texts (blank), so every
                    // channel's file is the path itself; the last one written stays.
                    string path = Path.Combine(folder, "curves");
                    window.Export(path);

                    string[] lines = File.ReadAllLines(path);
                    // A header line plus one line per export point.
                    Assert.Equal(options.Settings.ExportPointCount + 1, lines.Length);
                    // The first data line starts with the lowest frequency, in the default number
                    // format.
                    Assert.StartsWith(options.Settings.MinFrequency.ToString(), lines[1]);
                }
            }
            finally
            {
                answer.Dispose();
                // The folder and the file inside it are removed even when an assert fails.
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void SignalIndicator_ToggleAfterStop_BlinksAgainAndReportsOnItsOwnThread()
        {
            UiThread.Run(SignalIndicator_ToggleAfterStop_BlinksAgainAndReportsOnItsOwnThreadOnUiThread);
        }

        private static void SignalIndicator_ToggleAfterStop_BlinksAgainAndReportsOnItsOwnThreadOnUiThread()
        {
            using (Form form = new Form())
            using (App.Ui.SignalIndicator indicator = new App.Ui.SignalIndicator())
            using (App.Ui.SignalIndicator linked = new App.Ui.SignalIndicator())
            {
                // Linked while its form is not yet shown: the down arrow keeps its designed place
                // below the CheckBox.
                form.Controls.Add(indicator);
                // downArrowBox is private and read through reflection; its Top before linking is
                // the designed place.
                Control downArrow = (Control)typeof(App.Ui.SignalIndicator).GetField("downArrowBox", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(indicator);
                int designedTop = downArrow.Top;
                indicator.LinkedIndicator = linked;
                Assert.Equal(designedTop, downArrow.Top);

                // Reading Handle creates the window, so InvokeRequired gives a real answer from
                // other threads.
                IntPtr handle = indicator.Handle;
                // Under Mono this thread's Windows Forms context does not deliver the worker's
                // completion in a full test run, and Toggle would wait for it for ever; the worker
                // reports through a plain context instead.
                System.Threading.SynchronizationContext previous = System.Threading.SynchronizationContext.Current;
                System.Threading.SynchronizationContext.SetSynchronizationContext(new System.Threading.SynchronizationContext());
                try
                {
                    List<bool> offThread = new List<bool>();
                    int finished = 0;
                    // Each handler records whether it ran off the control's thread.
                    indicator.Started += (sender, e) => offThread.Add(indicator.InvokeRequired);
                    indicator.Finished += (sender, e) => { offThread.Add(indicator.InvokeRequired); finished++; };
                    indicator.Toggle();
                    // The first run is stopped at once, before it finishes blinking.
                    indicator.Stop();
                    WaitFor(() => finished == 1);
                    System.Diagnostics.Stopwatch blink = System.Diagnostics.Stopwatch.StartNew();
                    // The second run starts after the stop and is timed.
                    indicator.Toggle();
                    WaitFor(() => finished == 2);

                    // The second run blinks its full seven steps of 300 ms.
                    Assert.True(blink.ElapsedMilliseconds > 1500, blink.ElapsedMilliseconds + " ms");
                    // Started and Finished of both runs, four events, all raised on this thread.
                    Assert.Equal(new[] { false, false, false, false }, offThread);
                }
                finally
                {
                    // Restores the earlier context even when an assert fails.
                    System.Threading.SynchronizationContext.SetSynchronizationContext(previous);
                }
            }
        }

        /// <summary>
        /// Pumps messages every 10 ms until the condition holds or 10 s pass, then asserts it, so a
        /// timeout fails the test instead of hanging.
        /// </summary>
        private static void WaitFor(Func<bool> condition)
        {
            System.Diagnostics.Stopwatch waited = System.Diagnostics.Stopwatch.StartNew();
            while (!condition() && waited.ElapsedMilliseconds < 10000)
            {
                System.Windows.Forms.Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
            Assert.True(condition());
        }
    }

    /// <summary>
    /// Windows Forms keeps its windows on the thread that made them; as in the program, every UI
    /// test runs on one such thread, one after another.
    /// </summary>
    internal static class UiThread
    {
        /// <summary>
        /// Queue of test bodies for the UI thread; the thread waits on it until one arrives.
        /// </summary>
        private static readonly System.Collections.Concurrent.BlockingCollection<Action> work = new System.Collections.Concurrent.BlockingCollection<Action>();

        static UiThread()
        {
            System.Threading.Thread thread = new System.Threading.Thread(() =>
            {
                // Runs every queued action in turn for the life of the process.
                foreach (Action action in work.GetConsumingEnumerable())
                    action();
            });
            // A background thread, so the endless loop does not keep the test process alive.
            thread.IsBackground = true;
            // STA, as Windows Forms and its dialogs need.
            thread.SetApartmentState(System.Threading.ApartmentState.STA);
            thread.Start();
        }

        internal static void Run(Action test)
        {
            // The previous test's DSP objects are finalized before this one starts its threads.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            // Carries an exception from the UI thread back to the caller.
            Exception failure = null;
            using (System.Threading.ManualResetEventSlim done = new System.Threading.ManualResetEventSlim())
            {
                // The body is wrapped so its exception is caught on the UI thread, which then
                // stays alive for the next test, and done is set in every case.
                work.Add(() =>
                {
                    try { test(); }
                    catch (Exception e) { failure = e; }
                    finally { done.Set(); }
                });
                // Blocks the xUnit thread until the body has finished.
                done.Wait();
            }
            if (failure != null)
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(failure).Throw();
        }
    }

    /// <summary>
    /// The engine keeps the session's measurements in static state, so the UI tests run alone,
    /// after the tests that run in parallel.
    /// </summary>
    [CollectionDefinition("ui", DisableParallelization = true)]
    public class UiCollection
    {
    }
}
