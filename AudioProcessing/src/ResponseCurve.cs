/*
 * Builds a piecewise curve from either an editable point collection or a sampled signal. It keeps
 * x positions in Frequencies and y values in Magnitudes, each optionally in natural-log form.
 * Evaluate maps input frequencies onto that scale, holds the first and last magnitudes outside the
 * breakpoints and interpolates between them through overridable hooks. Weak listeners on the
 * points, the collection or the signal call OnChanged when the data changes, and Detach removes
 * them.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Lanteno.Core;
using Lanteno.Dsp2;
using Point = Lanteno.Core.Point;

namespace AudioProcessing
{
    public abstract partial class ResponseCurve : FrequencyFunctionBase, IWeakEventListener
    {
        /// <summary>
        /// Used in place of the log of zero on both axes, since Math.Log(0) is negative infinity.
        /// </summary>
        public const float MinimumDb = -20.0f;

        /// <summary>
        /// For point-built curves these are deferred LINQ queries over the live collection, so
        /// every enumeration re-sorts and reflects current point values.
        /// </summary>
        protected IEnumerable<float> Frequencies;
        protected IEnumerable<float> Magnitudes;
        protected readonly bool UseLogFrequencies;
        protected readonly bool LogMagnitudes;

        private readonly ISignal<float> _source;
        private readonly PointCollection _points;

        public ResponseCurve(PointCollection points)
            : this(points, true, true)
        {
        }

        public ResponseCurve(PointCollection points, bool logFrequency, bool logValues)
        {
            UseLogFrequencies = logFrequency;
            LogMagnitudes = logValues;
            _points = points;

            foreach (var point in points)
            {
                // An empty property name subscribes to changes of any property on the point.
                PropertyChangedEventManager.AddListener(point, this, string.Empty);
            }

            var sortedPoints = _points.OrderBy(i => i.X);

            if (logFrequency)
            {
                Frequencies = sortedPoints.Select(i => i.X == 0 ? MinimumDb : (float)Math.Log(i.X));
            }
            else
            {
                Frequencies = sortedPoints.Select(i => (float)i.X);
            }

            if (logValues)
            {
                Magnitudes = sortedPoints.Select(i => i.Y == 0 ? MinimumDb : (float)Math.Log(i.Y));
            }
            else
            {
                Magnitudes = sortedPoints.Select(i => (float)i.Y);
            }

            CollectionChangedEventManager.AddListener(_points, this);
        }

        public ResponseCurve(ISignal<float> f)
            : this(f, true, true)
        {
        }

        public ResponseCurve(ISignal<float> f, bool logFrequency, bool logValues)
        {
            UseLogFrequencies = logFrequency;
            LogMagnitudes = logValues;

            ISignal<float> temp;
            if (logValues)
            {
                temp = new ComplexLogFilter(f);
            }
            else
            {
                temp = f;
            }

            Frequencies = GetFrequencyValues(f.Length, f.SamplingRate, logFrequency);
            Magnitudes = temp.GetSamples();

            // Constant signals get no listener and leave _source null, which Detach and the relay
            // branch rely on.
            if (!temp.IsConstant)
            {
                _source = temp;
                WeakEventRelay.AddListener(temp, this);
            }
        }

        private static float[] GetFrequencyValues(int length, float samplingRate, bool useLog)
        {
            var frequncyList = ArrayMath.GetFrequencyList(length, samplingRate);

            var result = ArrayMath.IFromValues(frequncyList);

            if (useLog)
            {
                ComplexLogFilter.ApplyLogInPlace(result);

                // Log of a zero first frequency is overwritten with MinimumDb so the first
                // breakpoint stays finite.
                if (frequncyList[0] == 0)
                    result[0] = MinimumDb;
            }

            return result;
        }

        /// <summary>
        /// Null when the curve was built from a signal.
        /// </summary>
        protected PointCollection Points { get {return _points; } }

        /// <summary>
        /// Unhooks every point and the collection, or the source signal, so edits stop triggering
        /// OnChanged.
        /// </summary>
        public void Detach()
        {
            if (_source != null)
                WeakEventRelay.RemoveListener(_source, this);
            if (_points == null)
                return;
            foreach(var point in _points)
            {
                PropertyChangedEventManager.RemoveListener(point, this, string.Empty);
            }
            CollectionChangedEventManager.RemoveListener(_points, this);
        }

        #region IWeakEventListener Members
        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            if (typeof(CollectionChangedEventManager).Equals(managerType))
            {
                // New points gain a property listener and removed ones lose it before OnChanged
                // fires.
                OnCollectionChanged(sender, e as NotifyCollectionChangedEventArgs);
                return true;
            }
            if (typeof(PropertyChangedEventManager).Equals(managerType))
            {
                OnChanged();
                return true;
            }
            if (typeof(WeakEventRelay).Equals(managerType))
            {
                // _source is the log-filtered signal when logValues was set, so these samples are
                // already in the curve's magnitude scale.
                Magnitudes = _source.GetSamples();
                Frequencies = GetFrequencyValues(_source.Length, _source.SamplingRate, UseLogFrequencies);
                OnChanged();
                return true;
            }

            // False tells the weak event manager this listener did not handle the event.
            return false;
        }
        #endregion

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (Point point in e.NewItems)
                {
                    PropertyChangedEventManager.AddListener(point, this, string.Empty);
                }
            }
            if (e.OldItems != null)
            {
                foreach (Point point in e.OldItems)
                {
                    PropertyChangedEventManager.RemoveListener(point, this, string.Empty);
                }
            }
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                // A Reset event carries no old items, so listeners on the dropped points cannot be
                // removed and the change is refused.
                throw new InvalidOperationException("Cannot support resetting the collection automatically");
            }

            OnChanged();
        }

        /// <summary>
        /// Assumes at least two ascending frequencies. The caller's lower/upper resume the scan,
        /// and a value left of lower restarts it at upper = 1. Example: frequencies [1, 2, 4] and
        /// value 3 scan upper to 2, giving lower = 1.
        /// </summary>
        protected static void FindSegment(float value, float[] frequencies, ref int lower, ref int upper)
        {
            var length = frequencies.Length;
            if (lower >= length || frequencies[lower] > value)
                upper = 1;

            if (value <= frequencies[0])
                upper = 1;
            else if (value >= frequencies[length - 1])
            {
                upper = length - 1;
            }
            else
            {
                while (frequencies[upper] < value)
                    upper++;
            }

            lower = upper - 1;
        }

        public override float[] Evaluate(float[] input, float registeredFrequency)
        {
            // Materialises the deferred queries once so sorting and log mapping are not repeated
            // per segment.
            var xx = Frequencies.ToArray();
            var yy = Magnitudes.ToArray();

            return Evaluate(input, registeredFrequency, xx, yy);
        }

        public float[] Evaluate(float[] input, float registeredFrequency, float[] frequencies, float[] magnitudes)
        {
            if (input.Length == 0)
                return new float[0];

            var result = new float[input.Length];

            // Tests the curve's own Frequencies, not the frequencies argument. A curve with no
            // breakpoints returns all ones.
            if (Frequencies.Count() == 0)
            {
                SignalBuffer.Fill(1, result, result.Length);
                return result;
            }

            float[] values;
            if (UseLogFrequencies == true)
            {
                // Inputs are logged only when breakpoints are, so comparisons against frequencies
                // happen on one scale.
                values = ArrayMath.IFromValues(input);
                ComplexLogFilter.ApplyLogInPlace(values);

                if (input[0] == 0)
                    values[0] = MinimumDb;
            }
            else
            {
                values = input;
            }

            var high = 0;
            var low = 0;

            // Inputs are assumed ascending. This skips those below the first breakpoint, but low
            // never passes the last index.
            while (values[low] < frequencies[0] && low < values.Length - 1)
            {
                low++;
            }

            FillHead(magnitudes[0], result, low);

            // Example: frequencies [2, 5] and values [1, 1.5, 3, 6]. The head fills indices 0 and
            // 1 with magnitudes[0]. Segment 1 interpolates index 2 between (2, m0) and (5, m1),
            // and the tail fills index 3 with m1.
            for (var i = 1; i < frequencies.Length; i++)
            {
                high = low;
                while ((values[low] < frequencies[i]) && low < values.Length - 1)
                {
                    low++;
                }

                InterpolateSegment(values, high, low - high, frequencies, magnitudes, i, result);
            }

            if (input.Length > low)
            {
                FillTail(magnitudes[magnitudes.Length - 1], result, low, input.Length - low);
            }

            // This runs only when magnitudes were logged, so interpolation happened in
            // log-magnitude form.
            if (LogMagnitudes == true)
                FloatSpectrumTransform.TransformInPlace(result);

            return result;
        }

        /// <summary>
        /// Overridable, so subclasses can change how inputs below the first breakpoint are set.
        /// </summary>
        public virtual void FillHead(float value, float[] target, int count)
        {
            SignalBuffer.Fill(value, target, count);
        }

        public virtual void FillTail(float value, float[] target, int start, int count)
        {
            SignalBuffer.Fill(value, target, start, count);
        }

        /// <summary>
        /// Unpacks breakpoint index-1 and index into the pair form, so subclasses can override
        /// either level.
        /// </summary>
        public virtual void InterpolateSegment(float[] values, int start, int count, float[] frequencies, float[] magnitudes, int index, float[] target)
        {
            InterpolateSegment(values, start, count, frequencies[index - 1], frequencies[index], magnitudes[index - 1], magnitudes[index], target);
        }

        /// <summary>
        /// Writes target[start..start+count) from values lying between (x0, y0) and (x1, y1); by
        /// default on the straight line through them.
        /// </summary>
        public virtual void InterpolateSegment(float[] values, int start, int count, float x0, float x1, float y0, float y1, float[] target)
        {
            // With duplicate x positions the divisor is zero, which under float rules yields an
            // infinite or NaN slope. Nothing is written, though, when count is zero.
            var slope = (y1 - y0) / (x1 - x0);
            for (var i = start; i < start + count; i++)
                target[i] = y0 + slope * (values[i] - x0);
        }
    }
}
