// Stand-in for WPF's System.Windows.Input.Mouse, Cursor and Cursors (PresentationCore).
// The override cursor hands on to Windows Forms: it shows on every form of the program.
namespace System.Windows.Input
{
    public sealed class Cursor
    {
        internal readonly System.Windows.Forms.Cursor FormsCursor;

        internal Cursor(System.Windows.Forms.Cursor formsCursor)
        {
            FormsCursor = formsCursor;
        }
    }

    public static class Cursors
    {
        public static Cursor Wait
        {
            get { return new Cursor(System.Windows.Forms.Cursors.WaitCursor); }
        }
    }

    public static class Mouse
    {
        private static Cursor overrideCursor;

        public static Cursor OverrideCursor
        {
            get { return overrideCursor; }
            set
            {
                overrideCursor = value;
                System.Windows.Forms.Application.UseWaitCursor = value != null && value.FormsCursor == System.Windows.Forms.Cursors.WaitCursor;
                System.Windows.Forms.Cursor.Current = value != null ? value.FormsCursor : System.Windows.Forms.Cursors.Default;
            }
        }
    }
}
