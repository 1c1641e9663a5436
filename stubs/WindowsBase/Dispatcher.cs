// Stand-in for WPF's System.Windows.Threading.Dispatcher (WindowsBase). Runs or posts a delegate
// on the thread that owns the dispatcher: directly when called there, else through an open Windows
// Forms form of that thread, else (no form on that thread) directly on the calling thread.
using System.Threading;
using System.Windows.Forms;

namespace System.Windows.Threading
{
    public sealed class Dispatcher
    {
        [ThreadStatic]
        private static Dispatcher current;

        private readonly Thread thread;

        private Dispatcher()
        {
            thread = Thread.CurrentThread;
        }

        public static Dispatcher CurrentDispatcher
        {
            get
            {
                if (current == null) current = new Dispatcher();
                return current;
            }
        }

        public Thread Thread
        {
            get { return thread; }
        }

        public bool CheckAccess()
        {
            return Thread.CurrentThread == thread;
        }

        public object Invoke(Delegate method, params object[] args)
        {
            if (!CheckAccess())
            {
                Form form = FindForm();
                if (form != null) return form.Invoke(method, args);
            }
            return method.DynamicInvoke(args);
        }

        public void BeginInvoke(Delegate method, params object[] args)
        {
            Form form = CheckAccess() ? null : FindForm();
            if (form != null) form.BeginInvoke(method, args);
            else method.DynamicInvoke(args);
        }

        /// <summary>An open form whose handle belongs to the owning thread, if any.</summary>
        private Form FindForm()
        {
            Form[] forms;
            try
            {
                forms = new Form[Application.OpenForms.Count];
                ((System.Collections.ICollection)Application.OpenForms).CopyTo(forms, 0);
            }
            catch (InvalidOperationException)
            {
                return null;
            }
            Func<Thread> owner = () => Thread.CurrentThread;
            foreach (Form form in forms)
            {
                if (form.IsHandleCreated && !form.IsDisposed && (Thread)form.Invoke(owner) == thread) return form;
            }
            return null;
        }
    }
}
