// Stand-in for WPF's System.Windows.Application (PresentationFramework). The program is Windows
// Forms and creates none, so Current stays null unless one is made.
using System.Collections;
using System.Windows.Threading;

namespace System.Windows
{
    public class Application
    {
        private static Application current;

        private readonly Dispatcher dispatcher;

        private readonly IDictionary properties = Hashtable.Synchronized(new Hashtable());

        private ResourceDictionary resources = new ResourceDictionary();

        public Application()
        {
            dispatcher = Dispatcher.CurrentDispatcher;
            current = this;
        }

        public static Application Current
        {
            get { return current; }
        }

        public Dispatcher Dispatcher
        {
            get { return dispatcher; }
        }

        public IDictionary Properties
        {
            get { return properties; }
        }

        public ResourceDictionary Resources
        {
            get { return resources; }
            set { resources = value; }
        }
    }
}
