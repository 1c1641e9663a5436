/*
 * Fits a smoothing cubic spline through a response curve's magnitude nodes and evaluates it at
 * requested points. Evaluate gives every node one weight derived from GainDb, and
 * ComputeCoefficients turns nodes, values and weights into per-node value, slope, second- and
 * third-derivative terms in the shared coefficients field. InterpolateSegment, FillHead and
 * FillTail read that field afterwards, so it must be rebuilt first. Smoothness sets the weighted
 * residual the fit aims for: zero passes through every node, larger values let the curve depart
 * further.
 */
using System;
using Lanteno.Dsp2;
using System.Linq;

namespace AudioProcessing
{
    public class SplineCurve:ResponseCurve
    {
        static SplineCurve()
        {
            Lanteno.Security.SignatureVerification.VerifyCaller();
        }

        /// <summary>
        /// Four rows per node (value, first, second and third derivative at that node), rebuilt on
        /// each multi-node Evaluate.
        /// </summary>
        private float[,] coefficients;
        public SplineCurve(PointCollection points)
            : base(points)
        {
        }
        private float smoothness = 0.5f;
        private float gainDb = 3.0f;

        public float Smoothness
        {
            get
            {
                return this.smoothness;
            }
            set
            {
                // Clamped into [0, 1], so 1.7 is stored as 1; OnChanged fires only when the
                // clamped value differs.
                float new_val = Math.Max(0f, Math.Min(value, 1f));
                if (new_val != smoothness)
                {
                    smoothness = new_val;
                    OnChanged();
                }
            }
        }

        public float GainDb
        {
            get
            {
                return this.gainDb;
            }
            set
            {
                // Unlike Smoothness, any value is accepted; OnChanged fires only on an actual
                // change.
                if (value != gainDb)
                {
                    gainDb = value;
                    OnChanged();
                }
            }
        }

        public override float[] Evaluate(float[] points, float level)
        {
            float[] frequencies = Frequencies.ToArray();
            float[] magnitudes = Magnitudes.ToArray();
            return Evaluate(points, frequencies, magnitudes);
        }

        public unsafe float[] Evaluate(float[] points, float[] nodes, float[] values)
        {
            if (nodes.Length > 1)
            {
                int count = nodes.Length;
                float[] equalizationLevel = new float[count];
                coefficients = new float[4,count];
                fixed (float* pt2MSBAP = equalizationLevel)
                {
                    // Every node gets the same weight GainDb * ln 10 / 20, the decibel figure as a
                    // natural-log amplitude ratio; the default 3 dB gives about 0.345.
                    IppLibrary.Set
                        ((float)(GainDb/Math.Log10(Math.E)/20d), pt2MSBAP, count);
                };
                ComputeCoefficients(nodes, values, equalizationLevel, Smoothness, coefficients);
            }
            // With fewer than two nodes coefficients keeps its previous contents; FillHead and
            // FillTail then use the first magnitude when Frequencies has a single entry.
            return Evaluate(points, 0, nodes, values);
        }

        public unsafe override void InterpolateSegment(float[] points, int start, int count, float[] nodes, float[] values, int segment, float[] output)
        {
            for(int endIndex = start + count, i = start; i<endIndex; i++)
            {
                float x = points[i]-nodes[segment-1];
                float result = 0;    
                // Horner form with factorial division: the loop yields c0 + c1 x + c2 x^2/2 + c3
                // x^3/6, x measured from the segment's left node.
                for (int k = 4; k>0; k--)
                {
                    result = (result/k)*(x)+coefficients[k-1, segment-1];
                }
                output[i] = result;
            }
        }

        public override void FillHead(float value, float[] output, int count)
        {
            if (Frequencies.Count() > 1)
            {
                // Before the first node the curve is held at that node's smoothed value, not its
                // raw magnitude.
                SignalBuffer.Fill(coefficients[0, 0], output, count);
            }
            else
            {
                SignalBuffer.Fill(Magnitudes.First(), output, count);
            }
        }

        public override void FillTail(float value, float[] output, int start, int count)
        {
            if (Frequencies.Count() > 1)
            {
                // After the last node the curve is held at the last node's smoothed value.
                SignalBuffer.Fill(coefficients[0, Frequencies.Count()-1], output, start, count);
            }
            else
            {
                SignalBuffer.Fill(Magnitudes.First(), output, start, count);
            }
        }

        /// <summary>
        /// Coefficient  calculation 
        /// </summary>
        private static void SolveBanded(
            double alpha,
            double[,] V1, // Spline matrix, GetLength(0) = 3, only needed during computations
            double[] H,
            double[,] V2,
            double[,] V3)
        {
            // Each call rebuilds the band rows of V1 as 6(1 - alpha) times V2 plus alpha times the
            // spacing band, so the in-place factorization below can overwrite V1 and the routine
            // can run again with another alpha.
            int nPoints = V1.GetLength(1), lastPointIx = nPoints - 1, nextPointIx = nPoints - 2;
            double f0 = 6.0 * (1.0 - alpha), f1 = 2.0 * alpha;
            for (int i = 1; i < lastPointIx; i++)
            {
                V1[0, i] = f0 * V2[0, i] + f1 * (H[i - 1] + H[i]);
                V1[1, i] = f0 * V2[1, i] + alpha * H[i];
                V1[2, i] = f0 * V2[2, i];               
            };

            double cf;
            // Two nodes have no interior equation and three have exactly one, solved directly.
            if (nPoints < 3)
            {
                V3[2, 0] = 0.0;
                V3[2, 1] = 0.0;
                V3[2, 2] = 0.0;
            }
            else if (nPoints < 4)
            {
                V3[2, 0] = 0.0;
                V3[2, 1] = V3[3, 1] / V1[0, 1];
                V3[2, 2] = 0.0;
            }
            else
            {
                // Band LDL^T factorization: row 0 becomes the pivots, rows 1 and 2 the
                // multipliers; forward and back substitution then solve row 2 of V3 from the
                // right-hand side in row 3, with zeros at both ends.
                for (int i = 1; i < nextPointIx; i++)
                {
                    cf = V1[1, i] / V1[0, i];
                    V1[0, i + 1] -= cf * V1[1, i];
                    V1[1, i + 1] -= cf * V1[2, i];
                    V1[1, i] = cf;
                    cf = V1[2, i] / V1[0, i];
                    V1[0, i + 2] -= cf * V1[2, i];
                    V1[2, i] = cf;
                }
                V3[2, 0] = 0.0;
                V1[2, 0] = 0.0;
                V3[2, 1] = V3[3, 1];
                for (int i = 1; i < nextPointIx; i++)
                {
                    V3[2, i + 1] = V3[3, i + 1] - V1[1, i] * V3[2, i] - V1[2, i - 1] * V3[2, i - 1];
                }
                V3[2, lastPointIx] = 0.0;
                V3[2, nextPointIx] = V3[2, nextPointIx] / V1[0, nextPointIx];
                for (int i = nextPointIx - 1; i > 0; i--)
                {
                    V3[2, i] = V3[2, i] / V1[0, i] - V3[2, i + 1] * V1[1, i] - V3[2, i + 2] * V1[2, i];
                }
            }
            double cbf0 = 0.0;
            // Row 0 becomes differences of consecutive slopes of row 2, last entry negated; for
            // three nodes with slopes d1, d2 it is d1, d2 - d1, -d2.
            for (int i = 1; i < nPoints; i++)
            {
                V3[0, i] = (V3[2, i] - V3[2, i - 1]) / H[i - 1];
                V3[0, i - 1] = V3[0, i] - cbf0;
                cbf0 = V3[0, i];
            };
            V3[0, lastPointIx] = -V3[0, lastPointIx];
        }

        private static void SetUp(float[] x, float[] dy, float[] y,
            double[,] band, double[] dx, double[,] products, double[,] work)
        {
            // x must be strictly increasing so every spacing is positive; a repeated node makes a
            // spacing zero and the double divisions yield infinities or NaN.
            int n = x.Length;
            int n_1 = n - 1, n_2 = n - 2, n_3 = n - 3;
            for (int i = 0; i < n_1; i++)
            {
                dx[i] = x[i + 1] - x[i];
            }
            for (int i = 1; i < n_1; i++)
            {
                // Per interior node, the second-difference weights scaled by the neighbouring node
                // weights dy.
                band[0, i] = dy[i - 1] / dx[i - 1];
                band[1, i] = -dy[i] / dx[i]
                        - dy[i] / dx[i - 1];
                band[2, i] = dy[i + 1] / dx[i];
            };
            for (int i = 1; i < n_1; i++)
            {
                // Diagonal and two off-diagonals of the band times its transpose; SolveBanded
                // rebuilds its matrix from these after band is overwritten.
                products[0, i] = band[0, i] * band[0, i] + band[1, i] * band[1, i]
                                        + band[2, i] * band[2, i];
            };
            for (int i = 1; i < n_2; i++)
            {
                products[1, i] = band[1, i] * band[0, i + 1]
                                     + band[2, i] * band[1, i + 1];
            };
            for (int i = 1; i < n_3; i++)
            {
                products[2, i] = band[2, i] * band[0, i + 2];
            };
            // Divided differences:
            double previousValue = (y[1] - y[0]) / dx[0];
            // Work row 3 gets the slope change across each interior node; y = 0, 1, 1 at x = 0, 1,
            // 2 gives -1 at node 1.
            for (int i = 1; i < n_1; i++)
            {               
                double lowerValue = (y[i + 1] - y[i]) / dx[i];
                work[3,i] = lowerValue - previousValue;
                previousValue = lowerValue;                
            };
        }

        private static void ComputeCoefficients(float[] x, float[] y, float[] dy,
            float smoothness, float[,] coefficients)
        {
            int n = x.Length;
            double[,] band = new double[3, n];
            double[] dx = new double[n];
            double[,] products = new double[3, n];
            // At least three columns, since SolveBanded writes column 2 even for two nodes.
            double[,] work = new double[4, Math.Max(3, n)];

            SetUp(x, dy, y, band, dx, products, work);
            // Zero smoothness solves with alpha 1 for pure interpolation; otherwise alpha 0 gives
            // the residual at p = 0, which decides whether iteration is needed.
            SolveBanded(smoothness == 0.0f ? 1.0 : 0.0, band, dx, products, work);
            double p = 0;
            
            if (smoothness == 0.0f)
            {
                p = 1.0;
            }
            else
            {
                double residual = 0;
                for (int i = 0; i < n; i++)
                {
                    residual += work[0, i] * dy[i] * (work[0, i] * dy[i]);
                }
                residual *= 36.0;
                // If even the p = 0 fit keeps the weighted residual within smoothness, p stays 0
                // and no iteration runs.
                if (residual <= smoothness)
                {
                    p = 0.0;
                }
                else
                {
                    double derivative = 0.0;
                    for (int i = 1; i < n; i++)
                    {
                        derivative += dx[i-1] * (work[2,i-1] * (work[2,i-1] + work[2,i]) + work[2,i] * work[2,i]);
                    }
                    float targetW = (float)(1.0 / Math.Sqrt((double)smoothness));
                    // Newton iteration f(t)/f'(t):
                    double previousT = -residual / (6.0 * derivative);
                    float previousW = 0;
                    double t = 0.0;
                    double step;
                    // Secant iteration on t, with p = t/(1+t), driving 1/sqrt(residual) toward
                    // 1/sqrt(smoothness) from consecutive (t, w) pairs until the residual is
                    // within 1% of smoothness.
                    do
                    {
                        // w(n+1):
                        float w = (float) (1.0 / Math.Sqrt(residual));    
                        // -Df(t)/Df'(t):       
                        step = (t - previousT) / (previousW - w) * (w - targetW);
                        // Old t value:
                        previousT = t;
                        // t(n+1) = t(n) - Df(t)/Df'(t):
                        t -= step;
                        // Old w value:
                        previousW = w;
                        // f'(t), use t value:
                        SolveBanded(t / (1.0 + t), band, dx, products, work);
                        // f(t):
                        residual = 0.0;

                        for (int i = 0; i < n; ++i)
                        {
                            residual += work[0, i] * dy[i] * (work[0, i] * dy[i]);
                        }
                        residual *= 36.0 / ((t + 1.0) * (t + 1.0));
                    }
                    while (Math.Abs(residual - smoothness) > 0.01f * smoothness);
                    p = t / (1.0 + t);
                }
            }
            // f'(t), use found t value:
            SolveBanded(p, band, dx, products, work);
            // With p = 1 this factor is 0, so row 0 keeps y exactly and the curve passes through
            // every node; smaller p pulls values toward the fit in proportion to the squared node
            // weights.
            double factor = 6.0 * (1.0 - p);
            for (int i = 0; i < n; i++)
            {
                work[0, i] = (double)y[i] - factor * (dy[i] * dy[i]) * work[0, i];
            };
            // Scaled by 6p, row 2 becomes the second derivative at each node.
            double scale = 6.0 * p;
            for (int i = 0; i < n; i++)
            {
                work[2, i] = work[2, i] * scale;
            }
            float n_1 = n -1;
            // Row 3 becomes each segment's third derivative and row 1 the slope at its left node;
            // the last node's rows 1 and 3 stay zero from allocation.
            for (int i = 0; i < n_1; i++)
            {
                work[3, i] = (work[2, i + 1] - work[2, i]) / dx[i];
                work[1, i] = (work[0, i + 1] - work[0, i]) / dx[i] - (work[2, i] + work[3, i] / 3.0 * dx[i]) / 2.0 * dx[i];
            }
            for (int i = 0; i < n; i++)
            {
                // Narrowed to float into the shared coefficients array read by the evaluation
                // overrides.
                for (int k = 0; k < 4; k++)
                {
                    coefficients[k, i] = (float)work[k, i];
                };
            };
        }
    }
}
