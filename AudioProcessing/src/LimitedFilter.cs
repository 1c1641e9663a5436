namespace AudioProcessing
{
    /// <summary>
    /// A function whose value is clipped to some range.
    /// </summary>
    public class LimitedFilter : CachedBufferBase<float, float>, ISignal<float>, IBufferDescriptor, IChangeNotifier
    {
        /// <summary>
        /// Null means no upper bound, and BuildValues then skips clipping from above.
        /// </summary>
        private ISignal<float> upperLimit = null;
        private ISignal<float> lowerLimit = null;
        /// <summary>
        /// The default of false lets the lower limit win wherever the two limits cross.
        /// </summary>
        private bool prioritizeUpperLimit = false;

        /// <summary>
        /// Initializes a new instance of the 
        /// <see cref="LimitedFilter"/> class.
        /// </summary>
        /// <param name="source">
        /// The function to which the limit is applied.
        /// </param>
        /// <param name="upperLimit">
        /// The upper limit of the clipped function.
        /// </param>
        public LimitedFilter(
            ISignal<float> source, 
            ISignal<float> upperLimit)
            : this(source, upperLimit, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the 
        /// <see cref="LimitedFilter"/> class.
        /// </summary>
        /// <param name="source">
        /// The function to which the limit is applied.
        /// </param>
        /// <param name="upperLimit">
        /// The curve providing the upper limit, sampled like the source.
        /// </param>
        public LimitedFilter(
            ISignal<float> source,
            ICurveFilter upperLimit)
            : this(source, (ISignal<float>)new SampledFunction(upperLimit, source))
        {
        }

        /// <summary>
        /// Initializes a new instance of the 
        /// <see cref="LimitedFilter"/> class.
        /// </summary>
        /// <param name="source">
        /// The function that will be clipped from above or below.
        /// </param>
        /// <param name="upperLimit">
        /// The upper limit of the clipped function (or null if not needed).
        /// </param>
        /// <param name="lowerLimit">
        /// The lower limit of the clipped function (or null if not needed).
        /// </param>
        public LimitedFilter(
            ISignal<float> source,
            ISignal<float> upperLimit,
            ISignal<float> lowerLimit)
            : base(source)
        {
            // A limit is subscribed only when it is given, so a null limit never needs a matching
            // RemoveListener.
            if (upperLimit != null)
            {
                this.upperLimit = upperLimit;
                // The limit's change notifications are relayed to this filter through the weak
                // event relay.
                WeakEventRelay.AddListener(upperLimit, this);
            }

            if (lowerLimit != null)
            {
                this.lowerLimit = lowerLimit;
                WeakEventRelay.AddListener(lowerLimit, this);
            }
        }

        static LimitedFilter()
        {
            Lanteno.Security.SignatureVerification.VerifyCaller();
        }

        /// <summary>
        /// Gets or sets the function providing the upper limit of the 
        /// clipped function.
        /// </summary>
        public ISignal<float> UpperLimit
        {
            [System.Diagnostics.DebuggerNonUserCode]
            get
            {
                return this.upperLimit;
            }

            set
            {
                // The equality check stops a reassignment of the same limit from clearing the
                // cache and raising notifications.
                if (this.upperLimit != value)
                {
                    // The old limit is unsubscribed before it is replaced, otherwise it would keep
                    // relaying changes to this filter.
                    if (this.upperLimit != null)
                    {
                        WeakEventRelay.RemoveListener(this.upperLimit, this);
                    }

                    this.upperLimit = value;

                    if (this.upperLimit != null)
                    {
                        WeakEventRelay.AddListener(this.upperLimit, this);
                    }

                    // Cached values were clipped with the old limit, so they are discarded before
                    // listeners are told.
                    this.RefreshLimits();
                    this.RaisePropertyChanged(StringResources.GetString(1611));
                }
            }
        }

        /// <summary>
        /// Gets or sets the function providing the lower limit of the 
        /// clipped function.
        /// </summary>
        public ISignal<float> LowerLimit
        {
            [System.Diagnostics.DebuggerNonUserCode]
            get
            {
                return this.lowerLimit;
            }

            set
            {
                // The same equality check applies here, so assigning the current lower limit has
                // no effect.
                if (this.lowerLimit != value)
                {
                    if (this.lowerLimit != null)
                    {
                        WeakEventRelay.RemoveListener(this.lowerLimit, this);
                    }

                    this.lowerLimit = value;

                    if (this.lowerLimit != null)
                    {
                        WeakEventRelay.AddListener(this.lowerLimit, this);
                    }

                    this.RefreshLimits();
                    this.RaisePropertyChanged(StringResources.GetString(1632));
                }
            }
        }

        /// <summary>
        /// Gets or sets a flag indicating whether the upper limit is
        /// to be applied after the lower (thereby giving higher priority
        /// to the upper limit).
        /// </summary>
        public bool PrioritizeUpperLimit
        {
            [System.Diagnostics.DebuggerNonUserCode]
            get
            {
                return this.prioritizeUpperLimit;
            }

            set
            {
                if (this.prioritizeUpperLimit != value)
                {
                    this.prioritizeUpperLimit = value;
                    // Switching the priority changes the result only where the limits cross, but
                    // the whole cache is still rebuilt.
                    this.RefreshLimits();
                    this.RaisePropertyChanged(StringResources.GetString(1653));
                }
            }
        }

        /// <summary>
        /// Clears the cached values and notifies listeners of the change.
        /// </summary>
        protected void RefreshLimits()
        {
            // The cache is cleared before the event, so a listener that reads the values straight
            // away gets them rebuilt with the current limits.
            this.ClearCache();
            this.RaiseBufferChanged();
        }

        /// <summary>
        /// Gets the values of the function across the frequency range.
        /// </summary>
        /// <returns>An array of floats representing the function over 
        /// the frequencies.</returns>
        protected override float[] BuildValues(
            ISignal<float> function)
        {
            // The samples are clipped in place, and this same array becomes the cached result.
            var values = function.GetSamples();

            ApplyLimits(
                values, 
                this.upperLimit == null ? null : this.upperLimit.GetSamples(),
                this.lowerLimit == null ? null : this.lowerLimit.GetSamples(),
                this.prioritizeUpperLimit);

            return values;
        }

        /// <summary>
        /// Clip a function after its values have been computed.
        /// </summary>
        /// <param name="values">The function to be clipped.</param>
        /// <param name="upperLimit">The upper limit, or null if not needed
        /// .</param>
        /// <param name="lowerLimit">The lower limit, or null if not 
        /// needed.</param>
        public static void ApplyLimits(
            float[] values,
            float[] upperLimit,
            float[] lowerLimit)
        {
            ApplyLimits(values, upperLimit, lowerLimit, false);
        }

        /// <summary>
        /// Clip a function after its values have been computed.
        /// </summary>
        /// <param name="values">The function to be clipped.</param>
        /// <param name="upperLimit">The upper limit, or NaN if not needed
        /// .</param>
        /// <param name="lowerLimit">The lower limit, or NaN if not 
        /// needed.</param>
        public static unsafe void ApplyLimits(
            float[] values,
            float upperLimit,
            float lowerLimit)
        {
            // NaN switches a bound off. Any other value, infinity included, is passed to the
            // thresholding call.
            fixed (float* valuesPtr = values)
            {
                if (!float.IsNaN(upperLimit))
                {
                    IppLibrary.Threshold(
                        valuesPtr,
                        values.Length,
                        upperLimit,
                        IppCmpOp.ippCmpGreater);
                }

                if (!float.IsNaN(lowerLimit))
                {
                    IppLibrary.Threshold(
                        valuesPtr,
                        values.Length,
                        lowerLimit,
                        IppCmpOp.ippCmpLess);
                }
            }
        }

        /// <summary>
        /// Clip a function after its values have been computed.
        /// </summary>
        /// <param name="values">The function to be clipped.</param>
        /// <param name="upperLimit">The upper limit, or null if not needed
        /// .</param>
        /// <param name="lowerLimit">The lower limit, or null if not 
        /// needed.</param>
        /// <param name="prioritizeUpperLimit">Pass true to prioritize the 
        /// upper limit, false to prioritize the lower limit.</param>
        public static unsafe void ApplyLimits(
            float[] values,
            float[] upperLimit,
            float[] lowerLimit,
            bool prioritizeUpperLimit)
        {
            // Whichever limit is applied last wins where the lower limit is above the upper.
            // Example: value 5, lower 3, upper 2 gives 2 when the upper limit has priority and 3
            // otherwise.
            fixed (float* valuesPtr = values)
            {
                if (lowerLimit != null)
                {
                    // With upper priority the lower limit goes first, so the upper limit applied
                    // after it has the last word.
                    if (prioritizeUpperLimit)
                    {
                        fixed (float* lowerLimitPtr = lowerLimit)
                        {
                            // Both limit arrays must hold at least values.Length elements, because
                            // only that length is passed.
                            IppLibrary.MaxVV(
                                lowerLimitPtr,
                                valuesPtr,
                                values.Length);
                        }
                    }
                }

                if (upperLimit != null)
                {
                    fixed (float* upperLimitPtr = upperLimit)
                    {
                        IppLibrary.MinVV(
                            upperLimitPtr,
                            valuesPtr,
                            values.Length);
                    }
                }

                // Without upper priority the lower limit runs after the upper one and so overrides
                // it.
                if (lowerLimit != null && !prioritizeUpperLimit)
                {
                    fixed (float* lowerLimitPtr = lowerLimit)
                    {
                        IppLibrary.MaxVV(
                            lowerLimitPtr,
                            valuesPtr,
                            values.Length);
                    }
                }
            }
        }
    }
}
