/*
 * Builds frequency responses from curve filters and turns them into sample buffers.
 * CompositeFunction wraps each source in an AdaptedFrequencyFunction proxy and multiplies the
 * proxies' responses point by point. SampledFunction evaluates one filter over a frequency axis
 * made from a length and sampling rate. IirImpulseBuffer writes an IIR filter's impulse response
 * into a buffer. Each of the three registers weak listeners on what it wraps, so that a change
 * there is passed on as its own Changed or SamplesChanged notification. InterpolatedCurve keeps a
 * serializable point set and rebuilds the interpolator that evaluates it whenever the
 * interpolation method changes or the object is deserialized.
 */
namespace AudioProcessing
{
    using App;
    using Lanteno.Core;
    using Lanteno.Dsp2;
    using Lanteno.Security;
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;

    /// <summary>
    /// Multiplies the responses of any number of filters, so an empty set evaluates to 1 at every
    /// frequency.
    /// </summary>
    public class CompositeFunction : FrequencyFunctionBase, IWeakEventListener
    {
        /// <summary>
        /// The collection passed in by the caller; when it raises collection changes, the proxies
        /// follow it.
        /// </summary>
        private IEnumerable<object> sources;
        /// <summary>
        /// One proxy per source, in the same order. This is either a live projection or a fixed
        /// array, and Evaluate iterates it.
        /// </summary>
        private IEnumerable<AdaptedFrequencyFunction> proxies;

        public CompositeFunction(IEnumerable<object> functions)
        {
            this.sources = functions;
            if (functions is INotifyCollectionChanged)
            {
                // The projection keeps proxies in step with the source collection, and this
                // listener hears its changes, not the source's directly. ReceiveWeakEvent matches
                // on this same instance.
                TrackedCollectionBase<AdaptedFrequencyFunction> observableProxies = ObservableExtensions.ProjectObservable<object, AdaptedFrequencyFunction>(this.sources, item => new AdaptedFrequencyFunction(AdaptedFrequencyFunction.ResolveAdapter(item)));
                this.proxies = observableProxies;
                CollectionChangedEventManager.AddListener((INotifyCollectionChanged) observableProxies, this);
            }
            else
            {
                // A plain sequence is copied to an array once, so later changes to it are not
                // seen.
                this.proxies = this.sources.Select<object, AdaptedFrequencyFunction>(item => new AdaptedFrequencyFunction(AdaptedFrequencyFunction.ResolveAdapter(item))).ToArray<AdaptedFrequencyFunction>();
            }
            // Every proxy present at construction is watched for changes; proxies added later are
            // hooked in OnSourceCollectionChanged.
            foreach (ICurveFilter proxy in this.proxies)
            {
                WeakListenerManager.AddListener(proxy, this);
            }
        }

        public CompositeFunction(params ICurveFilter[] functions)
        {
            // The arguments are copied into a new array, so later writes to the caller's array do
            // not change the composition.
            ICurveFilter[] sourceArray = new ICurveFilter[functions.Length];
            this.sources = sourceArray;
            AdaptedFrequencyFunction[] proxyArray = new AdaptedFrequencyFunction[functions.Length];
            this.proxies = proxyArray;
            for (int i = 0; i < functions.Length; i++)
            {
                sourceArray[i] = functions[i];
                proxyArray[i] = new AdaptedFrequencyFunction(functions[i]);
                WeakListenerManager.AddListener(proxyArray[i], this);
            }
        }

        static CompositeFunction()
        {
            SignatureVerification.VerifyCaller();
        }

        /// <summary>
        /// The first response is copied into the result and each further one is multiplied in. For
        /// example, responses [2, 0.5] and [3, 4] give [6, 2]. Each proxy's Evaluate must return at
        /// least frequencies.Length values, since that many are read.
        /// </summary>
        public override unsafe float[] Evaluate(float[] frequencies, float parameter)
        {
            int length = frequencies.Length;
            float[] destination = new float[length];
            fixed (float* destinationPtr = destination)
            {
                IEnumerator<ICurveFilter> enumerator = this.proxies.GetEnumerator();
                if (enumerator.MoveNext())
                {
                    float[] values = enumerator.Current.Evaluate(frequencies, parameter);
                    fixed (float* valuesPtr = values)
                    {
                        ErrorCode copyStatus = IppLibrary.Copy(valuesPtr, destinationPtr, length);
                    }
                    while (enumerator.MoveNext())
                    {
                        values = enumerator.Current.Evaluate(frequencies, parameter);
                        fixed (float* valuesPtr = values)
                        {
                            ErrorCode multiplyStatus = IppLibrary.Multiply(valuesPtr, destinationPtr, length);
                        }
                    }
                }
                else
                {
                    // With no proxies the product is empty, so every value is set to 1.
                    ErrorCode setStatus = IppLibrary.Set(1f, destinationPtr, length);
                }
            }
            return destination;
        }

        /// <summary>
        /// Collection events are accepted only when they come from the proxy collection itself, and
        /// any change notice from a proxy counts as a change of the product. Returning false marks
        /// an event as not handled.
        /// </summary>
        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            if (managerType.Equals(typeof(CollectionChangedEventManager)) && (sender == ((object) this.proxies)))
            {
                this.OnSourceCollectionChanged(sender, e as NotifyCollectionChangedEventArgs);
                return true;
            }
            if (managerType.Equals(typeof(WeakListenerManager)))
            {
                this.OnChanged();
                return true;
            }
            return false;
        }

        /// <summary>
        /// The items in the arguments are proxies from the projected collection, so listeners are
        /// added to or removed from those proxies. A Replace action carries both lists and so goes
        /// through both loops.
        /// </summary>
        private void OnSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            if (args.NewItems != null)
            {
                foreach (ICurveFilter function in args.NewItems)
                {
                    WeakListenerManager.AddListener(function, this);
                }
            }
            if (args.OldItems != null)
            {
                foreach (ICurveFilter function in args.OldItems)
                {
                    WeakListenerManager.RemoveListener(function, this);
                }
            }
            // A Reset carries no item lists, so the listeners cannot be matched up, and Reset is
            // rejected after any listener updates.
            if (args.Action == NotifyCollectionChangedAction.Reset)
            {
                throw new NotSupportedException();
            }
            this.OnChanged();
        }
    }

    /// <summary>
    /// Exposes one filter's response as a buffer of samples. Any change notice from the filter is
    /// passed on as both Changed and SamplesChanged.
    /// </summary>
    public class SampledFunction : FrequencyFunctionBase, ISignal<float>, IBufferDescriptor, IChangeNotifier, IWeakEventListener
    {
        private readonly ICurveFilter function;
        private readonly int length;
        private float samplingRate;

        public SampledFunction(ICurveFilter function, ISignal<float> signal) : this(function, signal.Length, signal.SamplingRate)
        {
        }

        public SampledFunction(ICurveFilter function, int length, float samplingRate)
        {
            if (function == null)
            {
                throw new ArgumentNullException(StringResources.GetString(3168));
            }
            this.function = function;
            this.length = length;
            // Must run after the filter is stored, because the listener below can call back into
            // the object.
            this.SamplingRate = samplingRate;
            WeakListenerManager.AddListener(function, this);
        }

        static SampledFunction()
        {
            SignatureVerification.VerifyCaller();
        }

        /// <summary>
        /// Every incoming event is treated as a change to the filter, whatever manager sent it.
        /// </summary>
        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            this.OnChanged();
            this.RaiseBufferChanged();
            return true;
        }

        /// <summary>
        /// Defers directly to the wrapped filter, so there is no caching and each call evaluates
        /// again.
        /// </summary>
        public override float[] Evaluate(float[] frequencies, float parameter) => 
            this.function.Evaluate(frequencies, parameter);

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            NotifyPropertyChangedBase.RaisePropertyChanged(this.PropertyChanged, propertyName, this);
        }

        public int Length =>
            this.length;

        /// <summary>
        /// Reported as true whatever the length is.
        /// </summary>
        public bool IsEven =>
            true;

        public float SamplingRate
        {
            get =>
                this.samplingRate;
            private set =>
                this.samplingRate = value;
        }

        public bool IsConstant =>
            false;

        public BufferKind BufferType =>
            BufferKind.Dynamic;

        /// <summary>
        /// Uses the stored length, whereas CopySamplesTo uses the length of the buffer it is given.
        /// </summary>
        public float[] GetSamples() => 
            Render(this.function, this.length, this.SamplingRate);

        public void CopySamplesTo(float[] buffer)
        {
            // The buffer's own length sets how many frequency points are rendered, so any buffer
            // size is filled completely.
            float[] numArray = Render(this.function, buffer.Length, this.SamplingRate);
            numArray.CopyTo(buffer, 0);
        }

        /// <summary>
        /// Builds a frequency axis of the given length from the sampling rate and evaluates the
        /// filter along it, with the parameter fixed at 0.
        /// </summary>
        public static float[] Render(ICurveFilter function, int length, float samplingRate)
        {
            float[] frequencies = ArrayMath.CreateFrequencyAxis(length, samplingRate);
            return function.Evaluate(frequencies, 0f);
        }

        public event EventHandler SamplesChanged;

        /// <summary>
        /// SamplesChanged is held back while notifications are suppressed.
        /// </summary>
        private void RaiseBufferChanged()
        {
            if (!this.notificationsSuppressed)
            {
                EventHandler handler = this.SamplesChanged;
                if (handler != null)
                {
                    handler(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Clearing suppression always raises SamplesChanged once, even if nothing changed
        /// meanwhile, so that listeners catch up on anything they missed.
        /// </summary>
        public override bool NotificationsSuppressed
        {
            set
            {
                base.NotificationsSuppressed = value;
                if (!this.notificationsSuppressed)
                {
                    this.RaiseBufferChanged();
                }
            }
        }
    }

    /// <summary>
    /// Produces an IIR filter's impulse response as a buffer of a chosen length. A property change
    /// on the filter marks the buffer as changed.
    /// </summary>
    public class IirImpulseBuffer : BufferChangedBase, ISignal<float>, IBufferDescriptor, IChangeNotifier, IWeakEventListener
    {
        private Lanteno.Dsp2.IIR filter;
        private int length;

        public IirImpulseBuffer(Lanteno.Dsp2.IIR filter, int length)
        {
            if (filter == null)
            {
                throw new ArgumentException(StringResources.GetString(3314));
            }
            this.filter = filter;
            this.length = length;
            // Only property changes with the given name on the filter reach ReceiveWeakEvent.
            PropertyChangedEventManager.AddListener(filter, this, StringResources.GetString(1));
        }

        static IirImpulseBuffer()
        {
            SignatureVerification.VerifyCaller();
        }

        public float SamplingRate =>
            this.filter.SamplingRate;

        public bool IsConstant =>
            false;

        public BufferKind BufferType =>
            BufferKind.Static;

        /// <summary>
        /// Setting the same length raises nothing; a different length raises SamplesChanged,
        /// because the sample count changes.
        /// </summary>
        public int Length
        {
            get =>
                this.length;
            set
            {
                if (this.length != value)
                {
                    this.length = value;
                    this.RaiseBufferChanged();
                }
            }
        }

        /// <summary>
        /// For example, a length of 1024 is even and 1023 is not.
        /// </summary>
        public bool IsEven =>
            (this.length % 2) == 0;

        public float[] GetSamples()
        {
            float[] buffer = new float[this.length];
            this.CopySamplesTo(buffer);
            return buffer;
        }

        /// <summary>
        /// Zeroes the buffer and puts 1 at index 0 to form a unit impulse, then filters it in
        /// place, so the buffer ends up holding the impulse response. The buffer must be non-empty
        /// because element 0 is written.
        /// </summary>
        public unsafe void CopySamplesTo(float[] buffer)
        {
            fixed (float* bufferPtr = buffer)
            {
                ErrorCode zeroStatus = IppLibrary.Zero(bufferPtr, buffer.Length);
            }
            buffer[0] = 1f;
            ApplyFilter(this.filter, buffer);
        }

        public static unsafe void ApplyFilter(Lanteno.Dsp2.IIR filter, float[] samples)
        {
            // Both coefficient lists are packed into one tap array of twice the longer list's
            // size, numerator first and denominator second, with the shorter list padded by zeros.
            // For example, 3 numerator and 2 denominator coefficients give length 3 and taps [b0
            // b1 b2 a0 a1 0], passed as order 2.
            int length = Math.Max(filter.Coefficients.Numerator.Count, filter.Coefficients.Denominator.Count);
            double[] destination = new double[2 * length];
            filter.Coefficients.Numerator.CopyTo(destination, 0);
            filter.Coefficients.Denominator.CopyTo(destination, length);
            fixed (float* samplesPtr = samples)
            {
                fixed (double* tapsPtr = destination)
                {
                    BiquadState* state;
                    // The filter state is allocated from the taps, used for one in-place pass and
                    // freed right away, so no state carries over between calls.
                    ErrorCode initStatus = IppLibrary.IirInitAlloc(&state, tapsPtr, length - 1, null);
                    ErrorCode filterStatus = IppLibrary.IirFilterInPlace(samplesPtr, samples.Length, state);
                    IppLibrary.IirFree(state);
                }
            }
        }

        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            this.RaiseBufferChanged();
            return true;
        }
    }
}

namespace Lanteno.Dsp2
{
    using Lanteno.Core;
    using Lanteno.Security;
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// A point curve that can be serialized. Evaluation is handed to an interpolator object that is
    /// built from the points and the selected method.
    /// </summary>
    [DataContract]
    public class InterpolatedCurve : NotifyPropertyChangedBase, AudioProcessing.ICurveFilter
    {
        [DataMember(Name="DefaultX")]
        private double? _defaultX;
        [DataMember(Name="DefaultY")]
        private double? _defaultY;
        [DataMember(Name="XMin")]
        private double? _xMin;
        [DataMember(Name="XMax")]
        private double? _xMax;
        [DataMember(Name="YMin")]
        private double? _yMin;
        [DataMember(Name="YMax")]
        private double? _yMax;
        [DataMember(Name="PointCollection")]
        private readonly PointCollection _pointCollection;
        /// <summary>
        /// Not serialized: it is rebuilt from the points and the method, both in the constructor
        /// and after deserialization.
        /// </summary>
        private AudioProcessing.ResponseCurve _interpolator;
        [DataMember(Name="InterpolationMethod")]
        private InterpolationMethod _interpolationMethod;

        public InterpolatedCurve(double defaultX, double defaultY) : this(new PointCollection(), defaultX, defaultY)
        {
        }

        /// <summary>
        /// Setting any of the four limits makes AddPoint create limited points from then on.
        /// </summary>
        public InterpolatedCurve(double defaultX, double defaultY, double xMin, double xMax, double yMin, double yMax) : this(defaultX, defaultY)
        {
            this._xMin = new double?(xMin);
            this._xMax = new double?(xMax);
            this._yMin = new double?(yMin);
            this._yMax = new double?(yMax);
        }

        public InterpolatedCurve(PointCollection points, double defaultX, double defaultY)
        {
            this._pointCollection = points;
            this._defaultX = new double?(defaultX);
            this._defaultY = new double?(defaultY);
            this.CreateInterpolator();
        }

        static InterpolatedCurve()
        {
            SignatureVerification.VerifyCaller();
        }

        /// <summary>
        /// The data contract serializer does not run constructors, so the interpolator is rebuilt
        /// here. Missing defaults from older data get 1000 and 1.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            this.CreateInterpolator();
            if (!this._defaultX.HasValue)
            {
                this._defaultX = new double?(1000.0);
            }
            if (!this._defaultY.HasValue)
            {
                this._defaultY = new double?(1.0);
            }
        }

        /// <summary>
        /// If at least one limit is set, a LimitedPoint is added, with NaN for each limit that is
        /// absent. Otherwise a plain Point is added.
        /// </summary>
        public void AddPoint(double x, double y)
        {
            if (((this._xMin.HasValue || this._xMax.HasValue) || this._yMin.HasValue) || this._yMax.HasValue)
            {
                this.PointCollection.Add(new LimitedPoint(x, y, this._xMin.HasValue ? this._xMin.Value : double.NaN, this._xMax.HasValue ? this._xMax.Value : double.NaN, this._yMin.HasValue ? this._yMin.Value : double.NaN, this._yMax.HasValue ? this._yMax.Value : double.NaN));
            }
            else
            {
                this.PointCollection.Add(new Point(x, y));
            }
        }

        public void AddDefaultPoint()
        {
            // The defaults must be set, which both the constructors and OnDeserialized ensure.
            this.AddPoint(this._defaultX.Value, this._defaultY.Value);
        }

        private void OnInterpolatorChanged(object sender, EventArgs e)
        {
            this.OnChanged();
        }

        public PointCollection PointCollection =>
            this._pointCollection;

        public InterpolationMethod InterpolationMethod
        {
            get => 
                this._interpolationMethod;
            set
            {
                if (this._interpolationMethod != value)
                {
                    this._interpolationMethod = value;
                    this.CreateInterpolator();
                }
            }
        }

        /// <summary>
        /// The old interpolator is detached and unsubscribed first, so that it stops raising events
        /// into this curve. Only QuadraticBezier and Linear are handled; CubicBezier and any other
        /// value throw.
        /// </summary>
        private void CreateInterpolator()
        {
            if (this._interpolator != null)
            {
                this._interpolator.Detach();
                this._interpolator.Changed -= new EventHandler(this.OnInterpolatorChanged);
            }
            switch (this._interpolationMethod)
            {
                case InterpolationMethod.QuadraticBezier:
                    this._interpolator = new AudioProcessing.InterpolatingFunction(this._pointCollection);
                    break;

                case InterpolationMethod.Linear:
                    this._interpolator = new AudioProcessing.SegmentProcessor(this._pointCollection);
                    break;

                case InterpolationMethod.CubicBezier:
                default:
                    throw new Exception(AudioProcessing.StringResources.GetString(3321));
            }
            this._interpolator.Changed += new EventHandler(this.OnInterpolatorChanged);
        }

        /// <summary>
        /// Relies on CreateInterpolator having set the interpolator, which the constructors and
        /// deserialization do.
        /// </summary>
        public float[] Evaluate(float[] frequencies, float parameter) => 
            this._interpolator.Evaluate(frequencies, parameter);

        public event EventHandler Changed;

        protected void OnChanged()
        {
            EventHandler handler = this.Changed;
            if (handler != null)
            {
                handler(this, new EventArgs());
            }
        }
    }
}
