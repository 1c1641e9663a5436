/*
 * Lets a registered delegate stand in for showing file dialogs, for example so tests can answer
 * without a window. Open and save are handled separately, each with its own handler and delegate
 * type.
 */
using System.Windows.Forms;

namespace Calibration
{
public static class FileDialogHelper
{
    private static OpenFileHandler openFileHandler;
    private static SaveFileHandler saveFileHandler;
    public static DialogResult ShowOpenFileDialog(OpenFileDialog dialog)
    {
        // There is no fallback on this path, so SetOpenFileHandler must be called before the first
        // use, or invoking the null delegate throws.
        return openFileHandler(dialog);
    }

    public static void SetOpenFileHandler(OpenFileHandler handler)
    {
        openFileHandler = handler;
    }

    /// <summary>
    /// Without a handler the dialog itself is shown.
    /// </summary>
    public static bool? ShowSaveFileDialog(Microsoft.Win32.SaveFileDialog dialog)
    {
        return saveFileHandler != null ? saveFileHandler(dialog) : dialog.ShowDialog();
    }

    public static void SetSaveFileHandler(SaveFileHandler handler)
    {
        saveFileHandler = handler;
    }

    public delegate DialogResult OpenFileHandler(OpenFileDialog ofd);

    public delegate bool? SaveFileHandler(Microsoft.Win32.SaveFileDialog sfd);
}
}
