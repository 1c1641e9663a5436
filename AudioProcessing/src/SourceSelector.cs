using System;

namespace AudioProcessing
{
    public class SourceSelector<T> : BinaryBufferBase<T, T, T>, ISignal<T>, IBufferDescriptor, IChangeNotifier
    {
        private bool mSelectSource2;

        /// <summary>
        /// Initializes a new instance of the <c>SourceSelector</c> class.
        /// </summary>
        /// <param name="source1">The first source.</param>
        /// <param name="source2">The second source.</param>
        public SourceSelector(ISignal<T> source1, ISignal<T> source2)
            : base(source1, source2)
        {
        }

        static SourceSelector()
        {
            Lanteno.Security.SignatureVerification.VerifyCaller();

        }

        public override bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            // Events from the unselected source are swallowed and reported handled. Only the
            // selected source can invalidate this buffer.
            return
                sender != SelectedSource ||
                base.ReceiveWeakEvent(managerType, sender, e);
        }

        protected override T[] BuildValues(ISignal<T> source1, ISignal<T> source2)
        {
			// Only the selected source is read. The other one is ignored.
			return SelectedSource.GetSamples();
        }

        /// <summary>
        /// Gets or sets a flag indicating whether Source1 (<c>false</c>) or Source2 (<c>true</c>) is selected.
        /// </summary>
        public bool SelectSource2
        {
            get { return mSelectSource2; }
            set
            {
                // Switching raises change notices only on a real change, which rebuilds the output
                // from the other source.
                if (value != mSelectSource2)
                {
                    mSelectSource2 = value;
                    RaisePropertyChanged("SelectSource2");
                    RaiseBufferChanged();
                }
            }
        }

        /// <summary>
        /// Gets the currently selected source.
        /// </summary>
        private ISignal<T> SelectedSource
        {
            get { return (SelectSource2 ? Source2 : Source1); }
        }
    }
}
