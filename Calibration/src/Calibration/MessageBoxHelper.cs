/*
 * Routes every message box through one replaceable handler. Each Show overload fills in defaults
 * and calls the current handler, which starts as ShowMessageBox and can be swapped with
 * SetHandler. ShowMessageBox translates the WPF-style button, image and result enums into their
 * Windows Forms counterparts, shows the box, and maps the answer back.
 */
using System.Windows;
using System.Windows.Forms;
using Lanteno.MultEQ4;

namespace Calibration
{
internal static class MessageBoxHelper
{
    // Gui can register a better implementation with SetHandler
    private static MessageBoxHandler handler = ShowMessageBox;
    public static void SetHandler(MessageBoxHandler newHandler)
    {
        // Passing null restores the built-in ShowMessageBox, so the handler field never holds
        // null.
        if (newHandler != null)
        {
            handler = newHandler;
        }
        else
        {
            handler = ShowMessageBox;
        }
    }

    public delegate MessageBoxResult MessageBoxHandler(Form owner, string text, string caption, MessageBoxButton buttons, MessageBoxImage icon, MessageBoxResult defaultButtons, Win32Error errorCode);

    // default implementation if not registered
    public static MessageBoxResult ShowMessageBox(Form owner, string text, string caption, MessageBoxButton button, MessageBoxImage image, MessageBoxResult defaultResult, Win32Error errorCode)
    {
        MessageBoxButtons buttons;
        // OK, and any button value not listed here, become a single OK button.
        switch (button)
        {
            case MessageBoxButton.OKCancel:
                buttons = MessageBoxButtons.OKCancel;
                break;
            case MessageBoxButton.YesNo:
                buttons = MessageBoxButtons.YesNo;
                break;
            case MessageBoxButton.YesNoCancel:
                buttons = MessageBoxButtons.YesNoCancel;
                break;
            default:
                buttons = MessageBoxButtons.OK;
                break;
        }

        MessageBoxIcon icon;
        // Only Hand and Exclamation are carried over; any other image, including Question, shows
        // the Asterisk icon.
        switch (image)
        {
            case MessageBoxImage.Hand:
                icon = MessageBoxIcon.Hand;
                break;
            case MessageBoxImage.Exclamation:
                icon = MessageBoxIcon.Exclamation;
                break;
            default:
                icon = MessageBoxIcon.Asterisk;
                break;
        }


        MessageBoxDefaultButton defaultButton;
        // A Cancel default selects whichever position holds Cancel: the third button in
        // YesNoCancel and the second in OKCancel. Every other default focuses the first button.
        // The Show overloads here always pass OK, so this branch only runs when a caller invokes
        // ShowMessageBox directly with Cancel.
        if (defaultResult == MessageBoxResult.Cancel)
        {
            defaultButton = button == MessageBoxButton.YesNoCancel
                ? MessageBoxDefaultButton.Button3
                : MessageBoxDefaultButton.Button2;
        }
        else
        {
            defaultButton = MessageBoxDefaultButton.Button1;
        }

        // The errorCode argument is not used by this default implementation.
        DialogResult result = System.Windows.Forms.MessageBox.Show(
            owner, text,
            caption, buttons, icon, defaultButton);
        // Abort, Retry, Ignore and None all map to MessageBoxResult.None.
        switch (result)
        {
            case DialogResult.Cancel:
                return MessageBoxResult.Cancel;
            case DialogResult.No:
                return MessageBoxResult.No;
            case DialogResult.Yes:
                return MessageBoxResult.Yes;
            case DialogResult.OK:
                return MessageBoxResult.OK;
            default:
                return MessageBoxResult.None;
        }
    }

    /// <summary>
    /// The shorter overloads chain down to the two Form overloads. They use a null owner, the
    /// Asterisk image, the OK button and, without an error code, Win32Error.s_OK.
    /// </summary>
    public static MessageBoxResult Show(string text)
    {
        return Show(text, null, MessageBoxButton.OK, MessageBoxImage.Asterisk);
    }

    public static MessageBoxResult Show(string text, string caption)
    {
        return Show(text, caption, MessageBoxButton.OK, MessageBoxImage.Asterisk);
    }

    public static MessageBoxResult Show(string text, string caption, Win32Error errorCode)
    {
        return Show(null, text, caption, MessageBoxButton.OK, MessageBoxImage.Asterisk, errorCode);
    }

    public static MessageBoxResult Show(string text, string caption, MessageBoxButton button)
    {
        return Show(text, caption, button, MessageBoxImage.Asterisk);
    }

    public static MessageBoxResult Show(string text, string caption, MessageBoxButton button, MessageBoxImage image)
    {
        return Show(null, text, caption, button, image);
    }

    public static MessageBoxResult Show(string text, string caption, MessageBoxButton button, MessageBoxImage image, Win32Error errorCode)
    {
        return Show(null, text, caption, button, image, errorCode);
    }

    public static MessageBoxResult Show(Form owner, string text, string caption, MessageBoxButton button, MessageBoxImage image)
    {
        return handler(owner, text, caption, button, image, MessageBoxResult.OK, Win32Error.s_OK);
    }

    public static MessageBoxResult Show(Form owner, string text, string caption, MessageBoxButton button, MessageBoxImage image, Win32Error errorCode)
    {
        return handler(owner, text, caption, button, image, MessageBoxResult.OK, errorCode);
    }

}
}
