using System.Windows;
using System.Windows.Threading;
namespace Support {
    /// <summary>
    /// Provides the logic for supporting a weak event handling discipline.
    /// </summary>
    public sealed class BlockEventListener : WeakEventManagerBase
    {
        public BlockEventListener()
        {
        }

        /// <summary>
        /// Adds a listener for the data changed event.
        /// </summary>
        public static void AddListener(IDataChangeNotifier source, IWeakEventListener listener)
        {
            // All listeners go through the single BlockEventListener manager returned by
            // GetManager, which holds them weakly.
            WeakEventManagerBase.GetCurrentManager<BlockEventListener>().ProtectedAddListener(source, listener);
        }

        /// <summary>
        /// Removes a listener for the data changed event.
        /// </summary>
        public static void RemoveListener(IDataChangeNotifier source, IWeakEventListener listener)
        {
            WeakEventManagerBase.GetCurrentManager<BlockEventListener>().ProtectedRemoveListener(source, listener);
        }

        /// <summary>
        /// Attaches the to event of the object.
        /// </summary>
        /// <remarks>
        /// <para>Derived classes do not need to call the base implementation.
        /// Simply choose the correct event subscription mechanism based upon the expected
        /// behavior in all certainty that you will not need to revert to a strong coupling later.</para>
        /// </remarks>
        protected override void StartListening(object source)
        {
            // Sources that are not IDataChangeNotifier are ignored here and in StopListening, so
            // they never deliver events.
            var instance = source as IDataChangeNotifier;
            if (instance != null)
            {
                // The source holds a reference to the manager only, not to the listeners, so a
                // listener can be garbage collected while the source lives on.
                instance.DataChanged += this.DeliverEvent;
            }
        }

        /// <summary>
        /// Detaches from event of the object.
        /// </summary>
        /// <remarks>
        /// <para>Derived classes do not need to call the base implementation.
        /// Simply choose the correct event subscription mechanism based upon the expected
        /// behavior in all certainty that you will not need to revert to a strong coupling later.</para>
        /// </remarks>
        protected override void StopListening(object source)
        {
            var instance = source as IDataChangeNotifier;
            if (instance != null)
            {
                // Must match StartListening exactly; otherwise the source keeps delivering events
                // to the manager.
                instance.DataChanged -= this.DeliverEvent;
            }
        }
    } // sealed class BlockEventListener
} // namespace Support
