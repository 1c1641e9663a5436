using System.Windows.Forms;

namespace Calibration
{
public static class FileDialogHelper
{
    private static OpenFileHandler openFileHandler;
    /// <summary>
    /// Fails until SetOpenFileHandler has supplied a handler; nothing is preset.
    /// </summary>
    public static DialogResult ShowOpenFileDialog(OpenFileDialog dialog)
    {
        return openFileHandler(dialog);
    }

    public static void SetOpenFileHandler(OpenFileHandler handler)
    {
        // Null is accepted here and only fails at the next dialog.
        openFileHandler = handler;
    }

    public delegate DialogResult OpenFileHandler(OpenFileDialog ofd);
}
}
