// Stand-in for WPF's System.Windows.Application (PresentationFramework). The program is Windows
// Forms and creates none, so Current is null; the members are those its callers read.
using System.Collections;
using System.Windows.Threading;

namespace System.Windows
{
    public class Application
    {
        private readonly IDictionary properties = Hashtable.Synchronized(new Hashtable());

        private readonly ResourceDictionary resources = new ResourceDictionary();

        private Application()
        {
        }

        public static Application Current
        {
            get { return null; }
        }

        public Dispatcher Dispatcher
        {
            get { return Dispatcher.CurrentDispatcher; }
        }

        public IDictionary Properties
        {
            get { return properties; }
        }

        public ResourceDictionary Resources
        {
            get { return resources; }
        }
    }
}
