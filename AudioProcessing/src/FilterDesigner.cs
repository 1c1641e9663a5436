/*
 * Designs digital Butterworth lowpass or highpass filters by the bilinear transform, either as one
 * transfer function or as a list of first- and second-order sections. Both public methods take the
 * analog factors from ButterworthPolynomials and prewarp the cutoff into g = tan(pi * cutoff /
 * rate). They expand every term into products of (1 + x) and (1 - x) using the private Polynomial
 * helper. They then divide both sides by the constant term of the summed polynomial so that it
 * starts at 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanteno.Dsp2;
using Lanteno.Security;

namespace AudioProcessing
{
    public class FilterDesigner
    {
        private FilterDesigner()
        {
        }

        static FilterDesigner()
        {
            SignatureVerification.VerifyCaller();
        }

        public static IIR DesignFilter(int order, double cutoff, double samplingrate, Polarity type)
        {
            // Negative polarity selects the highpass mapping: it swaps the signs in every (1 +/-
            // x) factor and uses 1/g in place of g. A cutoff of 0 makes g zero and 1/g infinite,
            // and cutoffs near half the rate make g grow without bound.
            bool lp2hp = type == Polarity.Negative;
            double g = System.Math.Tan(cutoff / samplingrate * System.Math.PI);

            // Order 0 yields no factors, so MultiplyAll throws here. A negative order does the
            // same, because ButterworthPolynomials returns an empty list for it.
            Polynomial d = Polynomial.MultiplyAll(ButterworthPolynomials(order));
            List<Polynomial> numfactors = new List<Polynomial>();
            for (int k = 0; k <= d.Degree; ++k)
            {
                // For lowpass, term k is d[k] * g^k times (1 + x)^k (1 - x)^(order - k). This
                // matches the bilinear substitution because each Butterworth factor, and so their
                // product, has coefficients that read the same backwards.
                double f = System.Math.Pow(lp2hp ? 1 / g : g, k) * d[k];

                List<Polynomial> denfactors = new List<Polynomial>();
                for (int j = 0; j < k; ++j) denfactors.Add(new Polynomial(new double[] { 1, lp2hp ? -1 : 1 }));
                for (int j = k; j < order; ++j) denfactors.Add(new Polynomial(new double[] { 1, lp2hp ? 1 : -1 }));

                numfactors.Add(Polynomial.MultiplyAll(denfactors).Scale(f));
            }

            Polynomial num = Polynomial.AddAll(numfactors);

            List<Polynomial> dslfactors = new List<Polynomial>();
            for (int j = 0; j < order; ++j) dslfactors.Add(new Polynomial(new double[] { 1, lp2hp ? 1 : -1 }));
            // After scaling, num[0] is 1 for the second IIR argument. The first argument is scaled
            // by the same factor.
            var gainCorrection = 1.0 / num[0];

            return new IIR(Polynomial.ToCoefficients(Polynomial.MultiplyAll(dslfactors).Scale(gainCorrection)),
                           Polynomial.ToCoefficients(num.Scale(gainCorrection)),
                           (float)samplingrate);
        }

        /// <summary>
        /// Same design as DesignFilter, but per section; the first-order section of an odd order
        /// stays first order (a padded one cancels (1 -/+ z^-1) and gives 0/0 at 0 Hz or fs/2).
        /// </summary>
        public static IEnumerable<IIR> DesignSections(int order, double cutoff, double samplingrate, Polarity type)
        {
            bool lp2hp = type == Polarity.Negative;
            double g = System.Math.Tan(cutoff / samplingrate * System.Math.PI);

            List<IIR> iirs = new List<IIR>();

            // Each factor becomes its own section with its own gain correction, and sections come
            // out in factor order, with the first-order one (if any) first. Worked example, order
            // 1 lowpass at cutoff 12000 and rate 48000: g = 1, the terms are {1, -1} and {1, 1},
            // their sum is {2, 0} and the correction is 0.5. The second argument is then {1, 0}
            // and the first is {0.5, -0.5}.
            foreach (Polynomial p in ButterworthPolynomials(order))
            {
                List<Polynomial> numfactors = new List<Polynomial>();
                for (int k = 0; k <= p.Degree; ++k)
                {
                    List<Polynomial> denfactors = new List<Polynomial>();
                    for (int j = 0; j < k; ++j) denfactors.Add(new Polynomial(new double[] { 1, lp2hp ? -1 : 1 }));
                    for (int j = k; j < p.Degree; ++j) denfactors.Add(new Polynomial(new double[] { 1, lp2hp ? 1 : -1 }));

                    numfactors.Add(Polynomial.MultiplyAll(denfactors).Scale(System.Math.Pow(lp2hp ? 1 / g : g, k) * p[k]));
                }

                Polynomial num = Polynomial.AddAll(numfactors);

                var gainCorrection = 1.0 / num[0];

                // Feedforward (1 +/- z^-1) to the section's order, scaled by the same gain
                // correction as the feedback side.
                iirs.Add(new IIR(Polynomial.ToCoefficients(Polynomial.MultiplyAll(Enumerable.Repeat(new Polynomial(new double[] { 1, lp2hp ? 1 : -1 }), p.Degree)).Scale(gainCorrection)),
                                Polynomial.ToCoefficients(num.Scale(gainCorrection)),
                                (float)samplingrate));           
            }
            return iirs;
        }

        private static IEnumerable<Polynomial> ButterworthPolynomials(int order)
        {
            // Odd orders take one real factor 1 + s, and the remaining even count becomes pairs 1
            // - 2cos(theta) s + s^2. For order 3 this gives 1 + s and, with k = 1, cos(2pi/3) =
            // -0.5, so the pair is 1 + s + s^2.
            int half = order;
            List<Polynomial> polynomials = new List<Polynomial>();
            if (half % 2 == 1)
            {
                polynomials.Add(new Polynomial(new double[] { 1, 1 }));
                half--;
            }
            half /= 2;
            for (int k = 1; k <= half; ++k)
            {
                double cosine = System.Math.Cos((2.0 * k + (order - 1)) / 2.0 / order * System.Math.PI);
                polynomials.Add(new Polynomial(new double[] { 1, -2.0 * cosine, 1 }));
            }
            return polynomials;
        }
        
         /// <summary>
         /// Index k holds the coefficient of x^k. No member changes an instance after construction,
         /// so MultiplyAll and AddAll can return a single input as it is.
         /// </summary>
         private class Polynomial
            {
                private List<double> _coefficients;

                public Polynomial(IEnumerable<double> coefficients)
                {
                    if (coefficients == null)
                        throw new ArgumentNullException();
                    if (coefficients.Count() < 1)
                        throw new ArgumentException();

                    // The input is copied here. An empty sequence is refused above, so Degree is
                    // never below 0.
                    _coefficients = new List<double>(coefficients);
                }

                public Polynomial Multiply(Polynomial other)
                {
                    double[] f = new double[Degree + other.Degree + 1];
                    for (int k0 = 0; k0 <= Degree; ++k0)
                        for (int k1 = 0; k1 <= other.Degree; ++k1)
                            f[k0 + k1] += this[k0] * other[k1];
                    return new Polynomial(f);
                }

                public Polynomial Scale(double factor)
                {
                    int count = _coefficients.Count;
                    double[] result = new double[count];
                    for (int k = 0; k < count; ++k)
                        result[k] = _coefficients[k] * factor;
                    return new Polynomial(result);
                }

                public Polynomial Add(Polynomial other)
                {
                    // The result is sized to the larger degree. The indexer returns zero for
                    // out-of-range indices, which pads the shorter operand.
                    int count = Math.Max(Degree, other.Degree);
                    double[] result = new double[count + 1];
                    for (int k = 0; k <= count; ++k)
                        result[k] = this[k] + other[k];
                    return new Polynomial(result);
                }

                /// <summary>
                /// Trailing zero coefficients are kept, so Degree counts stored entries, not the
                /// highest nonzero power.
                /// </summary>
                public int Degree
                {
                    get { return _coefficients.Count - 1; }
                }

                public double this[int index]
                {
                    get
                    {
                        if (index < _coefficients.Count &&
                            index >= 0)
                            return _coefficients[index];
                        return 0;
                    }
                }

                /// <summary>
                /// Throws on an empty sequence. The sequence is counted and then indexed by
                /// position, so it is enumerated more than once.
                /// </summary>
                public static Polynomial MultiplyAll(IEnumerable<Polynomial> polynomials)
                {
                    if (polynomials == null)
                        throw new ArgumentNullException();

                    int count = polynomials.Count();

                    if (count == 0) throw new Exception(StringResources.GetString(2251));

                    Polynomial result = polynomials.ElementAt(0);
                    for (int k = 1; k < count; ++k)
                        result = result.Multiply(polynomials.ElementAt(k));

                    return result;
                }

                public static Polynomial AddAll(IEnumerable<Polynomial> polynomials)
                {
                    if (polynomials == null)
                        throw new ArgumentNullException();

                    int count = polynomials.Count();

                    if (count == 0) throw new Exception(StringResources.GetString(2251));

                    Polynomial result = polynomials.ElementAt(0);
                    for (int k = 1; k < count; ++k)
                        result = result.Add(polynomials.ElementAt(k));

                    return result;
                }

                public static double[] ToCoefficients(Polynomial polynomial)
                {
                    double[] result = new double[polynomial.Degree + 1];
                    for (int k0 = 0; k0 <= polynomial.Degree; ++k0)
                        result[k0] = polynomial[k0];
                    return result;
                }
            } 
    }
}
