/*
 * Smooths a float signal by fitting a SplineCurve through its samples and evaluating the curve at
 * the same positions. Each sample becomes a point whose x is its index. The curve is then read
 * back at x = 0, 1, … Length − 1. Changing Smoothness or DefaultDelta clears the cached result and
 * raises a buffer-change notification, so the next read rebuilds it with the new settings.
 */
using System;
using System.Linq;
using Lanteno.Core;

namespace AudioProcessing
{
    public class SmoothedCurve : CachedBufferBase<float, float>, ISignal<float>, IBufferDescriptor, IChangeNotifier
    {
        private float mSmoothness = 0.5f;
        private float mDefaultDelta = 10f;

        public SmoothedCurve(ISignal<float> source)
            : base(source)
        {
        }

        static SmoothedCurve()
        {
            Lanteno.Security.SignatureVerification.VerifyCaller();

        }

        public float Smoothness
        {
            get { return mSmoothness; }
            set
            {
                // Clamps the input to 0..1, so 1.4 becomes 1 and -0.3 becomes 0. A value that
                // clamps to the current one skips cache clearing and notification.
                float newValue = Math.Max(0f, Math.Min(value, 1f));

                if (newValue != mSmoothness)
                {
                    mSmoothness = newValue;
                    ClearCache();
                    RaiseBufferChanged();
                }
            }
        }

        public float DefaultDelta
        {
            get { return mDefaultDelta; }
            set
            {
                if (value != mDefaultDelta)
                {
                    mDefaultDelta = value;
                    ClearCache();
                    RaiseBufferChanged();
                }
            }
        }

        public override bool IsConstant
        {
            // Always reports non-constant, so consumers keep listening for changes instead of
            // reading the result once.
            get { return false; }
        }

        protected unsafe override float[] BuildValues(ISignal<float> source)
        {
            // These x positions, counting up from 0 in steps of 1, match the point indices used to
            // build the curve below. The output therefore has one value per position.
            float[] xVals = new float[Length];
			fixed (float* pOut = xVals)
			{
				IppLibrary.kiss_arange(pOut, Length, 0.0f, 1.0f);
			}

            float[] yVals;
            {
                float[] data = source.GetSamples();
                yVals = data;
            }

            SplineCurve loess = new SplineCurve(
                new Lanteno.Dsp2.PointCollection(
                yVals.Select(delegate(float val, int index)
                { return new Point(index, val); })));

            // DefaultDelta is passed to the curve as its GainDb, and Smoothness is passed through
            // unchanged.
            loess.GainDb = mDefaultDelta;
            loess.Smoothness = mSmoothness;

            return loess.Evaluate(xVals, 0.0f);
        }
    }
}
