// Stand-in for WPF's System.Windows.MessageBox and its enums (PresentationFramework). Show hands
// on to the Windows Forms message box; the enum values are WPF's, which equal Windows Forms'.
namespace System.Windows
{
    public enum MessageBoxButton
    {
        OK = 0,
        OKCancel = 1,
        YesNoCancel = 3,
        YesNo = 4,
    }

    public enum MessageBoxImage
    {
        Hand = 16,
        Error = 16,
        Exclamation = 48,
        Asterisk = 64,
    }

    public enum MessageBoxResult
    {
        None = 0,
        OK = 1,
        Cancel = 2,
        Yes = 6,
        No = 7,
    }

    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText)
        {
            return (MessageBoxResult)System.Windows.Forms.MessageBox.Show(messageBoxText);
        }

        public static MessageBoxResult Show(string messageBoxText, string caption)
        {
            return (MessageBoxResult)System.Windows.Forms.MessageBox.Show(messageBoxText, caption);
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult)
        {
            System.Windows.Forms.MessageBoxDefaultButton defaultButton = System.Windows.Forms.MessageBoxDefaultButton.Button1;
            // WPF names the default by result; Windows Forms by position in the button row.
            if ((defaultResult == MessageBoxResult.Cancel && button == MessageBoxButton.OKCancel)
                || (defaultResult == MessageBoxResult.No && (button == MessageBoxButton.YesNo || button == MessageBoxButton.YesNoCancel)))
                defaultButton = System.Windows.Forms.MessageBoxDefaultButton.Button2;
            else if (defaultResult == MessageBoxResult.Cancel && button == MessageBoxButton.YesNoCancel)
                defaultButton = System.Windows.Forms.MessageBoxDefaultButton.Button3;
            return (MessageBoxResult)System.Windows.Forms.MessageBox.Show(messageBoxText, caption,
                (System.Windows.Forms.MessageBoxButtons)button, (System.Windows.Forms.MessageBoxIcon)icon, defaultButton);
        }
    }
}
