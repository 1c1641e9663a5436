using System;
using System.Windows.Forms;
using Calibration;

namespace App.Calibration
{
    internal static class Program
    {
        /// <summary>
        /// Starts the wizard: the engine's message boxes and file dialogs are shown as Windows Forms
        /// dialogs, and the main window runs on this STA thread.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            MessageBoxHelper.SetHandler(MessageBoxHelper.ShowMessageBox);
            FileDialogHelper.SetOpenFileHandler(dialog => dialog.ShowDialog());

            Application.Run(new MainForm());
        }
    }
}
