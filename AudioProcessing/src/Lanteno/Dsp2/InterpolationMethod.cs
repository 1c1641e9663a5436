/*
 * Defines the interpolation choices, serialized through data contracts by their
 * underscore-separated names.
 */
namespace Lanteno.Dsp2
{
    using System.Runtime.Serialization;

    [DataContract]
    public enum InterpolationMethod
    {
        /// <summary>
        /// Serialized text comes from each Value, so renaming a member keeps stored data readable.
        /// </summary>
        [EnumMember(Value = "Quadratic_Bezier")] QuadraticBezier,
        [EnumMember(Value = "Cubic_Bezier")] CubicBezier,
        [EnumMember(Value = "Linear")] Linear,
    }
}
