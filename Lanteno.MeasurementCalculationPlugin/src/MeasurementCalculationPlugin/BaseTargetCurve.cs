/*
 * Maps a stored curve-type setting to one of four shared FIR filters and evaluates that filter,
 * wrapped in a CompositeFunction, over a frequency range. Only the selected PositionSlot is
 * serialized. The constructor, the deserialization callback and the property setter each rebuild
 * the filter and its wrapper from that slot, so Evaluate uses a wrapper that matches the current
 * setting. The four filters are static: each is built the first time it is requested and then
 * shared by every instance.
 */
using System;
using System.Runtime.Serialization;
using Lanteno.Dsp2;
using AudioProcessing;
using Lanteno.Internal;
namespace Lanteno.MeasurementCalculationPlugin
{
    [DataContract]
    public class BaseTargetCurve : FrequencyFunctionBase
    {
        /// <summary>
        /// Derived from _baseTargetCurveType and not serialized; it is replaced together with
        /// _filterCombiner whenever the slot changes.
        /// </summary>
        private FirFilter _filter;
        private CompositeFunction _filterCombiner;

        /// <summary>
        /// The only persisted state. The stored name is fixed by DataMember, so renaming the field
        /// does not change serialized data.
        /// </summary>
        [DataMember(Name = "BaseTargetCurveType")]
        private PositionSlot _baseTargetCurveType;
        /// <summary>
        /// Per-slot caches shared across all instances; each stays null until its matching property
        /// is first read.
        /// </summary>
        private static FirFilter _flat;
        private static FirFilter _lowerResFlat;
        private static FirFilter _lowpass22kHz;
        private static FirFilter _lowpass32kHz;

        public BaseTargetCurve()
        {
            // Default maps to the Flat filter in Select.
            _baseTargetCurveType = PositionSlot.Default;
            Initialize();
        }

        /// <summary>
        /// Runs the caller signature check once, before the first instance is created or any static
        /// member is used; an exception thrown here reaches callers as a
        /// TypeInitializationException.
        /// </summary>
        static BaseTargetCurve()
        {
            Lanteno.Security.SignatureVerification.VerifyCaller();
        }

        /// <summary>
        /// DataContract deserialization does not run the instance constructor, so without this
        /// callback _filter and _filterCombiner would stay null and Evaluate would throw a
        /// NullReferenceException.
        /// </summary>
        [OnDeserialized]
        private void OnDeserializedMethod(StreamingContext context)
        {
            Initialize();
        }

        private void Initialize()
        {
            // Select throws for a slot outside its four cases, so deserializing such a value fails
            // here.
            _filter = Select(_baseTargetCurveType);
            _filterCombiner = new CompositeFunction(_filter);
        }

        /// <summary>
        /// Overall Base Target Curve name. Chooses a specific a curve
        /// </summary>
        public PositionSlot BaseTargetCurveType
        {
            get { return _baseTargetCurveType; }
            set
            {
                // The field is assigned before Select runs. If Select throws for an unhandled
                // value, that value stays stored, the old filter and wrapper remain, and OnChanged
                // is not called.
                _baseTargetCurveType = value;
                _filter = Select(value);
                _filterCombiner = new CompositeFunction(_filter);
                // Called only after both the filter and the wrapper have been replaced.
                OnChanged();
            }
        }

        /// <summary>
        /// Passes both arguments unchanged to the wrapper built from the selected filter.
        /// </summary>
        public override float[] Evaluate(float[] normalizedLogFrequencyRange, float deviceAdjustment)
        {
            return _filterCombiner.Evaluate(normalizedLogFrequencyRange, deviceAdjustment);
        }

        #region Filter Selection
        /// <summary>
        /// Returns the cached filter for a slot; for example, First gives LowerResFlat. Any other
        /// enum value throws an Exception carrying the InvalidBaseTargetCurveType resource message.
        /// </summary>
        private static FirFilter Select(PositionSlot name)
        {
            PositionSlot curveType = name;
            switch (curveType)
            {
                case PositionSlot.Default:
                    return Flat;
                case PositionSlot.First:
                    return LowerResFlat;
                case PositionSlot.Second:
                    return Lowpass22kHz;
                case PositionSlot.Third:
                    return Lowpass32kHz;
                default:
                    throw new Exception(Lanteno.MeasurementCalculationPlugin.Resources.InvalidBaseTargetCurveType);
            }
        }
        #endregion

        #region Filter Creatrion
        private static FirFilter Flat
        {
            get
            {
                if (_flat == null)
                {
                    // Built by the library's GetHrirFilter helper with arguments 1 and 48000, not
                    // from an inline coefficient table.
                    _flat = FirFilter.GetHrirFilter(1, 48000);
                }
                return _flat;
            }
        }

        private static FirFilter LowerResFlat
        {
            get
            {
                if (_lowerResFlat == null)
                {
                    // Built from a fixed coefficient table at 48000 with both trailing constructor
                    // flags false; the next two filters are built the same way.
                    _lowerResFlat = new FirFilter(new float[]{-2.8443437E-06f, -1.1423112E-05f, -1.6373233E-05f, -1.2153784E-05f, -6.2051924E-07f, 2.464213E-05f, -1.0694578E-05f, 3.3498993E-05f, 2.983975E-07f, 8.543536E-05f, -4.9768903E-05f, 0.00010241373f, -2.7503915E-05f, -0.00014413884f, -0.00022890118f, -0.00018731615f, -2.3061075E-05f, 0.00035291046f, -0.00017770556f, 0.0005202475f, 9.947878E-07f, 0.0010309772f, -0.0005942409f, 0.001424504f, -0.00032346413f, -0.0022328626f, -0.004205864f, -0.004386496f, -0.001055199f, 0.014960755f, -0.016082894f, 0.14731047f, 0.7278229f, 0.14731047f, -0.016082894f, 0.014960755f, -0.001055199f, -0.004386496f, -0.004205864f, -0.0022328626f, -0.00032346413f, 0.001424504f, -0.0005942409f, 0.0010309772f, 9.947878E-07f, 0.0005202475f, -0.00017770556f, 0.00035291046f, -2.3061075E-05f, -0.00018731615f, -0.00022890118f, -0.00014413884f, -2.7503915E-05f, 0.00010241373f, -4.9768903E-05f, 8.543536E-05f, 2.983975E-07f, 3.3498993E-05f, -1.0694578E-05f, 2.464213E-05f, -6.2051924E-07f, -1.2153784E-05f, -1.6373233E-05f, -1.1423112E-05f, -2.8443437E-06f}, 48000, false, false);
                }
                return _lowerResFlat;
            }
        }

        private static FirFilter Lowpass22kHz
        {
            get
            {
                if (_lowpass22kHz == null)
                {
                    _lowpass22kHz = new FirFilter(new float[]{6.524458E-07f, 2.2271812E-05f, -3.1236388E-05f, -1.527258E-05f, -6.406631E-05f, -8.524004E-06f, -9.207388E-06f, 5.941562E-05f, 6.9401016E-05f, 0.0001369899f, 4.319766E-05f, 9.2390015E-05f, -0.00025686465f, 4.0100036E-05f, -0.000363703f, 0.00021896328f, -0.000522158f, -0.00015372326f, -0.0005661215f, 0.0005163972f, 0.001063305f, 0.0021393956f, 0.0008667448f, 0.0015969757f, -0.003423816f, -0.0007096472f, -0.011633094f, -0.0012134755f, -0.011248368f, 0.025245065f, 0.019994881f, 0.13811268f, 0.6799705f, 0.13811268f, 0.019994881f, 0.025245065f, -0.011248368f, -0.0012134755f, -0.011633094f, -0.0007096472f, -0.003423816f, 0.0015969757f, 0.0008667448f, 0.0021393956f, 0.001063305f, 0.0005163972f, -0.0005661215f, -0.00015372326f, -0.000522158f, 0.00021896328f, -0.000363703f, 4.0100036E-05f, -0.00025686465f, 9.2390015E-05f, 4.319766E-05f, 0.0001369899f, 6.9401016E-05f, 5.941562E-05f, -9.207388E-06f, -8.524004E-06f, -6.406631E-05f, -1.527258E-05f, -3.1236388E-05f, 2.2271812E-05f, 6.524458E-07f}, 48000, false, false);
                }
                return _lowpass22kHz;
            }
        }

        private static FirFilter Lowpass32kHz
        {
            get
            {
                if (_lowpass32kHz == null)
                {
                    // Because this instance is cached and shared, editing the table changes the
                    // result for every instance set to Third.
                    _lowpass32kHz = new FirFilter(new float[]{2.4627598E-06f, 1.6785549E-05f, 1.4110273E-05f, 4.189489E-05f, 3.888652E-05f, 5.0715655E-05f, 3.3311113E-05f, 4.15716E-05f, 2.0271293E-06f, 0.000107127074f, 0.00013623963f, 0.0002596847f, 0.00027665053f, 0.00035021116f, 0.00010880997f, 0.00019094234f, -0.00026074256f, -0.0006372704f, -0.0015465482f, -0.0021806152f, -0.0035779772f, -0.003034565f, -0.0031948816f, -0.0015973861f, -0.00058024336f, 0.0029031856f, 0.002993506f, 0.0127596585f, 0.017390015f, 0.034414493f, 0.04591012f, 0.17934635f, 0.43851236f, 0.17934635f, 0.04591012f, 0.034414493f, 0.017390015f, 0.0127596585f, 0.002993506f, 0.0029031856f, -0.00058024336f, -0.0015973861f, -0.0031948816f, -0.003034565f, -0.0035779772f, -0.0021806152f, -0.0015465482f, -0.0006372704f, -0.00026074256f, 0.00019094234f, 0.00010880997f, 0.00035021116f, 0.00027665053f, 0.0002596847f, 0.00013623963f, 0.000107127074f, 2.0271293E-06f, 4.15716E-05f, 3.3311113E-05f, 5.0715655E-05f, 3.888652E-05f, 4.189489E-05f, 1.4110273E-05f, 1.6785549E-05f, 2.4627598E-06f}, 48000, false, false);
                }
                return _lowpass32kHz;
            }
        }
        #endregion
    }
}
