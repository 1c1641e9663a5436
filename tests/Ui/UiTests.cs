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
    /// The wizard (013) as the program joins it: the main window, its screens and the screens'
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
            Assert.Equal(Win32Error.s_OK, options.SendIPData(device, null));
            options.SelectMicrophone(string.Empty, 0);
            return options;
        }

        private static void SelectDevice(DeviceSelectionPage page, Type deviceType)
        {
            ListBox list = FindControls<ListBox>(page.GetCanvasPanel()).Single();
            object item = list.Items.Cast<object>().First(i => deviceType.IsInstanceOfType(i.GetType().GetProperty("Device").GetValue(i, null)));
            list.SelectedItem = item;
        }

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
            using (MainForm form = new MainForm())
            {
                Assert.IsType<LoginScreen>(form.CurrentScreen);

                Assert.True(form.GoNext());

                DeviceSelectionPage page = Assert.IsType<DeviceSelectionPage>(form.CurrentScreen);
                SelectDevice(page, typeof(StandInProcessorDevice));
                string customerText = null, techName = null;
                form.Options.Controller.GetCustomerInfo(ref customerText, ref techName);
                Assert.Equal(string.Empty, customerText);
            }
        }

        [Fact]
        public void DeviceSelection_RefusedLicence_ShowsTheErrorAndKeepsThePage()
        {
            List<string> shown = new List<string>();
            MessageBoxHelper.SetHandler((owner, text, caption, button, image, result, code) => { shown.Add(text); return MessageBoxResult.OK; });
            // The licence prompt is answered with OK and the text typed into it (none).
            Timer answer = new Timer { Interval = 50 };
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
                    answer.Start();

                    Assert.False(form.GoNext());

                    Assert.IsType<DeviceSelectionPage>(form.CurrentScreen);
                    Assert.Single(shown);
                    Assert.False(form.Options.Controller.IsLicensed);
                }
            }
            finally
            {
                answer.Dispose();
                MessageBoxHelper.SetHandler(null);
            }
        }

        [Fact]
        public void ZoneSelection_ChosenZoneReachesTheController()
        {
            ScreenOptions options = Connected(new StandInProcessorDevice());
            int[][] zones = options.ZoneChannelMap;
            ZoneConfigurationScreen screen = new ZoneConfigurationScreen(null, options);
            screen.GetMode();

            Assert.True(screen.CanNavigateBack());

            Assert.Equal(zones[0].OrderBy(c => c), options.Controller.ZoneChannelMap.SelectMany(z => z).OrderBy(c => c));
        }

        [Fact]
        public void SpeakerDelay_AfterMeasuring_ShowsTheMeasuredDistances()
        {
            StandInProcessorDevice device = new StandInProcessorDevice();
            ScreenOptions options = Connected(device);
            options.Measure();
            SpeakerDelayScreen screen = new SpeakerDelayScreen(null, options);

            screen.GetMode();

            // The table shows each channel's distance as the engine works it out from the stand-in's
            // room, in metres or feet as the region has it.
            float metres = options.GetDisplayDelay(0, 0, DelayUnit.METERS);
            Assert.True(metres > 0f);
            string[] shown = { Math.Round(metres, 2).ToString(), Math.Round(options.GetDisplayDelay(0, 0, DelayUnit.FEET), 2).ToString() };
            Assert.Contains(FindControls<Label>(screen.GetCanvasPanel()), label => shown.Contains(label.Text));
        }

        /// <summary>The curve window, with its export started as its button starts it.</summary>
        private class CurveWindow : EqCurveForm
        {
            public CurveWindow(ScreenOptions options) : base(options, true)
            {
            }

            public void Export(string path)
            {
                FolderDialog.SelectedPath = path;
                InvokeOnClick(ExportDataButton, EventArgs.Empty);
            }
        }

        [Fact]
        public void CurveWindow_ExportData_WritesTheCurvesAsCsv()
        {
            ScreenOptions options = Connected(new StandInProcessorDevice());
            options.Measure();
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
                    Assert.Equal(options.Settings.ExportPointCount + 1, lines.Length);
                    Assert.StartsWith(options.Settings.MinFrequency.ToString(), lines[1]);
                }
            }
            finally
            {
                answer.Dispose();
                Directory.Delete(folder, true);
            }
        }
    }
}
