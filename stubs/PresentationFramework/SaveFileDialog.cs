// Stand-in for WPF's Microsoft.Win32.SaveFileDialog (PresentationFramework). ShowDialog hands on
// to the Windows Forms save dialog.
namespace Microsoft.Win32
{
    public sealed class SaveFileDialog
    {
        private readonly System.Windows.Forms.SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog();

        public bool AddExtension
        {
            get { return dialog.AddExtension; }
            set { dialog.AddExtension = value; }
        }

        public string DefaultExt
        {
            get { return dialog.DefaultExt; }
            set { dialog.DefaultExt = value; }
        }

        public string FileName
        {
            get { return dialog.FileName; }
            set { dialog.FileName = value; }
        }

        public string Filter
        {
            get { return dialog.Filter; }
            set { dialog.Filter = value; }
        }

        public int FilterIndex
        {
            get { return dialog.FilterIndex; }
            set { dialog.FilterIndex = value; }
        }

        public string InitialDirectory
        {
            get { return dialog.InitialDirectory; }
            set { dialog.InitialDirectory = value; }
        }

        public bool OverwritePrompt
        {
            get { return dialog.OverwritePrompt; }
            set { dialog.OverwritePrompt = value; }
        }

        public bool? ShowDialog()
        {
            System.Windows.Forms.DialogResult result = dialog.ShowDialog();
            return result == System.Windows.Forms.DialogResult.OK;
        }
    }
}
