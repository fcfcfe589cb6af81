/*
 * Checks EqBiquadFilter coefficients by evaluating the filter's frequency response at chosen
 * frequencies, and checks SystemHelper.CheckSameSubnet on pairs of addresses and masks.
 */
using System;
using System.Numerics;
using OxygenEngine.Model.Eq;
using OxygenEngine.Plugins;
using Xunit;

namespace Oxygen.Tests.Engine.Model
{
    public class EqBiquadFilterTests
    {
        private const int SampleRate = 48000;

        /// <summary>
        /// Gain in dB of the filter at a frequency, from its coefficients
        /// </summary>
        private static double ResponseDb(EqBiquadFilter f, double frequency)
        {
            // z1 is e^(-jω) with ω = 2π·f/48000, so at 1000 Hz ω ≈ 0.131 rad. The ratio is the
            // biquad transfer function with B1 and B2 added in the denominator, and 20·log10 of
            // its magnitude gives dB.
            Complex z1 = Complex.Exp(new Complex(0, -2 * Math.PI * frequency / SampleRate));
            Complex z2 = z1 * z1;
            Complex h = (f.A0 + f.A1 * z1 + f.A2 * z2) / (1 + f.B1 * z1 + f.B2 * z2);
            return 20 * Math.Log10(h.Magnitude);
        }

        /// <summary>
        /// Every row uses Q 0.7071, at which the low-pass and high-pass response at the cutoff is
        /// -3.01 dB. The shelves are probed far inside their shelf, where the full gain applies. A
        /// 6 dB peak at 1000 Hz is back to 0 dB at 20 Hz.
        /// </summary>
        [Theory]
        [InlineData(BiQuadFilterType.peak, 1000, 6, 1000, 6)]
        [InlineData(BiQuadFilterType.peak, 1000, -9, 1000, -9)]
        [InlineData(BiQuadFilterType.peak, 1000, 6, 20, 0)]
        [InlineData(BiQuadFilterType.lowshelf, 100, 8, 10, 8)]
        [InlineData(BiQuadFilterType.highshelf, 10000, -6, 23000, -6)]
        [InlineData(BiQuadFilterType.lp, 1000, 0, 1000, -3.01)]
        [InlineData(BiQuadFilterType.hp, 80, 0, 80, -3.01)]
        public void CoefficientsGiveTheRequestedResponse(BiQuadFilterType type, double frequency, double gain, double at, double expectedDb)
        {
            var filter = new EqBiquadFilter();
            filter.CalcFilterCoefficients(type, SampleRate, frequency, 0.7071, gain);

            // Precision 1 compares the two values after rounding to one decimal place.
            Assert.Equal(expectedDb, ResponseDb(filter, at), 1);
        }

        /// <summary>
        /// The third row pairs a 16-bit mask with a 24-bit one. The shorter 16-bit mask decides, so
        /// addresses that differ only in the third octet still match. A mask that cannot be parsed
        /// gives false.
        /// </summary>
        [Theory]
        [InlineData("192.168.1.10", "255.255.255.0", "192.168.1.20", "255.255.255.0", true)]
        [InlineData("192.168.1.10", "255.255.255.0", "192.168.2.20", "255.255.255.0", false)]
        [InlineData("10.0.1.10", "255.255.0.0", "10.0.2.20", "255.255.255.0", true)]
        [InlineData("10.0.1.10", "not an address", "10.0.1.20", "255.255.255.0", false)]
        public void AddressesShareASubnetUnderTheShorterMask(string ip1, string mask1, string ip2, string mask2, bool same)
        {
            Assert.Equal(same, SystemHelper.CheckSameSubnet(ip1, mask1, ip2, mask2));
        }
    }
}
