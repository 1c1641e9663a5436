using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Lanteno.Dsp2
{
    /// <summary>
    /// A simple type that produces a function to describe a magnitude frequency response.
    /// </summary>
    /// <remarks>
    /// This class exists primarily to capture common functionality that we would expect most instances to
    /// implement, and to provide a location for "Changed" events to be raised.
    /// </remarks>
    [DataContract] 
    public abstract class FrequencyFunctionBase : AudioProcessing.ICurveFilter
    {
        private EventHandler changedHandler;
        protected bool notificationsSuppressed;

        #region Abstract Methods

        /// <summary>
        /// Transform a set of sample frequencies to a set of semantic magnitudes.
        /// </summary>
        /// <param name="frequencies"></param>
        /// <param name="samplingRate"></param>
        /// <returns></returns>
        public abstract float[] Evaluate(float[] frequencies, float samplingRate);
        #endregion


        #region Properties
        /// <summary>
        /// Lock-free add and remove: each operation retries the compare-exchange until no other
        /// thread has replaced the handler list in the meantime.
        /// </summary>
        public event EventHandler Changed
        {
            add
            {
                EventHandler h = changedHandler;
                EventHandler a;

                do
                {
                    a = h;
                    EventHandler b = (EventHandler)Delegate.Combine(a, value);
                    // CompareExchange returns the handler it found, and the write only happened if
                    // that equals the snapshot a.
                    h = System.Threading.Interlocked.CompareExchange<EventHandler>(ref changedHandler, b, a);
                } while (h != a);
            }
            remove
            {
                EventHandler h = changedHandler;
                EventHandler a;

                do
                {
                    a = h;
                    EventHandler b = (EventHandler)Delegate.Remove(a, value);
                    h = System.Threading.Interlocked.CompareExchange<EventHandler>(ref changedHandler, b, a);
                } while (h != a);
            }
        }
        #endregion


        #region Methods
        protected void OnChanged()
        {
            if (!notificationsSuppressed)
            {
                // Reads the handler into a local once, so a concurrent removal between the null
                // check and the call cannot cause a null invocation.
                EventHandler f = changedHandler;
                if (f != null) f(this, new EventArgs());
            }
        }
        #endregion


        public AudioProcessing.ISignal<float> CreateView(AudioProcessing.ISignal<float> template)
        {
            // Returns a new view on every call; it is tied to this function and the given template
            // signal.
            return new AudioProcessing.SampledFunction(this, template);
        }

        public virtual bool NotificationsSuppressed
        {
            get
            {
                return notificationsSuppressed;
            }
            set
            {
                if (notificationsSuppressed != value)
                {
                    notificationsSuppressed = value;
                    // Turning suppression off always raises Changed once, even if nothing changed
                    // while notifications were suppressed, since no pending changes are tracked.
                    if (notificationsSuppressed == false)
                        OnChanged();
                }
            }
        }
    }
}
