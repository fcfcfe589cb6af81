/*
 * Biquad coefficient calculator (bilinear transform). A0..A2 are the feed-forward coefficients,
 * B1 and B2 the feedback ones, all normalized so that the feedback coefficient of order 0 (B0) is
 * 1: y[n] = A0 x[n] + A1 x[n-1] + A2 x[n-2] - B1 y[n-1] - B2 y[n-2].
 */
using System;

namespace OxygenEngine.Model.Eq
{
    /// <summary>
    /// Holds the coefficients of the last CalcFilterCoefficients call; B0 stays 1, so the other
    /// five are the whole filter.
    /// </summary>
    public class EqBiquadFilter
    {
        public EqBiquadFilter()
        {
            // A1, A2, B1 and B2 start at 0, so before any calculation the filter passes its input
            // unchanged (y = x).
            this.A0 = 1;
            this.B0 = 1;
        }

        public double A0 { get; private set; }

        public double A1 { get; private set; }

        public double A2 { get; private set; }

        public double B0 { get; private set; }

        public double B1 { get; private set; }

        public double B2 { get; private set; }

        /// <summary>
        /// Compute the coefficients of a filter
        /// </summary>
        /// <param name="type">Filter type</param>
        /// <param name="sampleRate">Sample rate (Hz)</param>
        /// <param name="frequency">Corner / center frequency (Hz)</param>
        /// <param name="q">Quality factor</param>
        /// <param name="gain">Gain of peak and shelving filters (dB)</param>
        public void CalcFilterCoefficients(BiQuadFilterType type, int sampleRate, double frequency, double q, double gain)
        {
            // Prewarped frequency: 1000 Hz at 48000 Hz gives k = tan(0.06545) ≈ 0.0655 and kk ≈
            // 0.0043.
            double k = Math.Tan(Math.PI * frequency / sampleRate);
            double kk = k * k;
            // Linear amplitude of the absolute gain: +6 and -6 dB both give v ≈ 1.995; the sign of
            // gain picks the boost or cut branch.
            double v = Math.Pow(10, Math.Abs(gain) / 20.0);
            double sqrt2 = Math.Sqrt(2.0);
            double sqrt2v = Math.Sqrt(2.0 * v);
            double norm;

            // A zero or negative q is replaced by about 1/√2 (Butterworth), which also keeps k / q
            // from dividing by zero.
            if (q <= 0)
                q = 0.7071;

            this.B0 = 1;
            // A type with no case leaves the previous A and B values in place.
            switch (type)
            {
                case BiQuadFilterType.lp:
                    // Example at 1000 Hz, 48000 Hz, q 0.7071: norm ≈ 1 / 1.097 ≈ 0.912, A0 ≈ A2 ≈
                    // 0.0039, A1 ≈ 0.0078, B1 ≈ -1.815, B2 ≈ 0.831, and DC gain (A0 + A1 + A2) /
                    // (1 + B1 + B2) comes to about 1.
                    norm = 1 / (1 + k / q + kk);
                    this.Set(kk * norm, 2 * kk * norm, kk * norm, 2 * (kk - 1) * norm, (1 - k / q + kk) * norm);
                    break;

                case BiQuadFilterType.hp:
                    norm = 1 / (1 + k / q + kk);
                    this.Set(norm, -2 * norm, norm, 2 * (kk - 1) * norm, (1 - k / q + kk) * norm);
                    break;

                case BiQuadFilterType.bp_0db:
                    norm = 1 / (1 + k / q + kk);
                    // Band-pass whose peak is 0 dB at the center frequency for any q.
                    this.Set(k / q * norm, 0, -k / q * norm, 2 * (kk - 1) * norm, (1 - k / q + kk) * norm);
                    break;

                case BiQuadFilterType.bp_peak:
                    norm = 1 / (1 + k / q + kk);
                    // Band-pass whose numerator uses k instead of k / q, so its gain at the center
                    // frequency equals q.
                    this.Set(k * norm, 0, -k * norm, 2 * (kk - 1) * norm, (1 - k / q + kk) * norm);
                    break;

                case BiQuadFilterType.notch:
                    norm = 1 / (1 + k / q + kk);
                    // Numerator zeros lie on the unit circle, giving zero output at the center
                    // frequency.
                    this.Set((1 + kk) * norm, 2 * (kk - 1) * norm, (1 + kk) * norm, 2 * (kk - 1) * norm, (1 - k / q + kk) * norm);
                    break;

                case BiQuadFilterType.allpass1:
                    // First-order all-pass: only A0, A1 and B1 are used and q is ignored; the
                    // result is (c + z^-1) / (1 + c z^-1).
                    double c = (k - 1) / (k + 1);
                    this.Set(c, 1, 0, c, 0);
                    break;

                case BiQuadFilterType.allpass2:
                    norm = 1 / (1 + k / q + kk);
                    // A2 is written as 1 because (1 + k / q + kk) * norm equals 1.
                    this.Set((1 - k / q + kk) * norm, 2 * (kk - 1) * norm, 1, 2 * (kk - 1) * norm, (1 - k / q + kk) * norm);
                    break;

                case BiQuadFilterType.peak:
                    // A boost puts v into the numerator and a cut into the denominator, so +6 and
                    // -6 dB give exactly inverse responses; at 0 dB v is 1 and numerator equals
                    // denominator.
                    if (gain >= 0)
                    {
                        norm = 1 / (1 + k / q + kk);
                        this.Set((1 + v / q * k + kk) * norm, 2 * (kk - 1) * norm, (1 - v / q * k + kk) * norm, 2 * (kk - 1) * norm, (1 - k / q + kk) * norm);
                    }
                    else
                    {
                        norm = 1 / (1 + v / q * k + kk);
                        this.Set((1 + k / q + kk) * norm, 2 * (kk - 1) * norm, (1 - k / q + kk) * norm, 2 * (kk - 1) * norm, (1 - v / q * k + kk) * norm);
                    }
                    break;

                case BiQuadFilterType.lowshelf:
                    // Shelves use a fixed √2 term and ignore q; at 0 dB, v = 1 and sqrt2v = √2, so
                    // the filter is unity. The low shelf keeps its gain v at DC.
                    if (gain >= 0)
                    {
                        norm = 1 / (1 + sqrt2 * k + kk);
                        this.Set((1 + sqrt2v * k + v * kk) * norm, 2 * (v * kk - 1) * norm, (1 - sqrt2v * k + v * kk) * norm, 2 * (kk - 1) * norm, (1 - sqrt2 * k + kk) * norm);
                    }
                    else
                    {
                        norm = 1 / (1 + sqrt2v * k + v * kk);
                        this.Set((1 + sqrt2 * k + kk) * norm, 2 * (kk - 1) * norm, (1 - sqrt2 * k + kk) * norm, 2 * (v * kk - 1) * norm, (1 - sqrt2v * k + v * kk) * norm);
                    }
                    break;

                case BiQuadFilterType.highshelf:
                    // The high shelf's gain v applies toward the top of the band while DC stays at
                    // unity; a cut swaps numerator and denominator as in the low shelf.
                    if (gain >= 0)
                    {
                        norm = 1 / (1 + sqrt2 * k + kk);
                        this.Set((v + sqrt2v * k + kk) * norm, 2 * (kk - v) * norm, (v - sqrt2v * k + kk) * norm, 2 * (kk - 1) * norm, (1 - sqrt2 * k + kk) * norm);
                    }
                    else
                    {
                        norm = 1 / (v + sqrt2v * k + kk);
                        this.Set((1 + sqrt2 * k + kk) * norm, 2 * (kk - 1) * norm, (1 - sqrt2 * k + kk) * norm, 2 * (kk - v) * norm, (v - sqrt2v * k + kk) * norm);
                    }
                    break;
            }
        }

        /// <summary>
        /// Writes the five computed coefficients; B0 is set separately and stays 1.
        /// </summary>
        private void Set(double a0, double a1, double a2, double b1, double b2)
        {
            this.A0 = a0;
            this.A1 = a1;
            this.A2 = a2;
            this.B1 = b1;
            this.B2 = b2;
        }
    }
}
