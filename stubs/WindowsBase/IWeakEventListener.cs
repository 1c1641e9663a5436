// Stand-in for WPF's System.Windows.IWeakEventListener (WindowsBase).
using System;

namespace System.Windows
{
    public interface IWeakEventListener
    {
        bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e);
    }
}
