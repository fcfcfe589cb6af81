/*
 * Static helpers that convert levels between decibels, linear amplitude, MIDI 0 to 127 fader and
 * meter values, and LED counts. They also cover EQ biquad setup, sent-packet statistics, an MD5
 * hex digest and colour brightness changes. Fader and LED mappings scale dB over the span from the
 * fixed -144 floor, exposed as MutedBLevel, up to the shared DbMaxValue, which defaults to 0.
 * Packet statistics need SentPacketCounter assigned and PacketSentReset called before
 * LogPacketCounter.
 */
using GalvoRo;
using GalvoRo.Colors;
using OxygenEngine.Model.Eq;
using OxygenEngine.Plugins;
using OxygenProxy.Logger;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace OxygenEngine.Model
{
    public class EngineHelper
    {
        private static double dbMaxValue = 0;
        private static readonly double dbMinValue = -144;
        private static readonly double midiMaxValue = 127;
        private static readonly double midiMinValue = 0;
        public static readonly double MutedBLevel = dbMinValue;
        private static ulong packetCounter = 0;
        private static DateTime packetCounterStart = DateTime.MinValue;

        public static double DbMaxValue
        {
            get { return dbMaxValue; }
            set { dbMaxValue = value; }
        }

        /// <summary>
        /// Example with DbMaxValue 0: MIDI 63.5 gives amplitude 0.5, or -6.02 dB, which is scaled
        /// by 144/44 to about -19.7 dB. MIDI 127 gives 0 dB, and MIDI 0 gives negative infinity.
        /// </summary>
        public static double GetGaindBFromFaderMidiValue(double midiValue)
        {
            var avValue = GetdBValueFromAVValue(midiValue / (midiMaxValue - midiMinValue));
            var editedDbValue = dbMaxValue + avValue * (dbMaxValue - dbMinValue) / 44;
            return editedDbValue;
        }

        /// <summary>
        /// Inverse of the fader mapping, truncated: -19.7 dB gives amplitude 0.5 and MIDI 63, 0 dB
        /// gives 127, and -144 dB gives 0.
        /// </summary>
        public static int GetFaderMidiValueFromdB(double db)
        {
            var dvValue = (db - dbMaxValue) / (dbMaxValue - dbMinValue) * 44;
            var avValue = GetAVValueFromdB(dvValue);
            var midiValue = (int) (avValue * (midiMaxValue - midiMinValue));
            return midiValue;
        }

        public static int GetVumeterMidiValueFromdB(double db)
        {
            // Levels are shifted down 20 dB, clipped at 0 and mapped through a 20 dB curve; with
            // DbMaxValue 0, 20 dB gives 127 and 0 dB gives 92.
            db -= 20;
            if (db > 0) db = 0;
            var dvValue = db / (dbMaxValue - dbMinValue) * 20;
            var avValue = GetAVValueFromdB(dvValue);
            var midiValue = (int) (avValue * (midiMaxValue - midiMinValue));
            return midiValue;
        }

        public static int GetFaderLedValueFromdB(double db, int maxLedValue)
        {
            var dvValue = (db - dbMaxValue) / (dbMaxValue - dbMinValue) * 44;
            var avValue = GetAVValueFromdB(dvValue);
            var ledValue = avValue * maxLedValue;
            // Uses the same curve as the fader, scaled to maxLedValue; values under 0.1 light
            // nothing and others round up. With 10 LEDs, -30 dB gives 3.48, so 4, and -144 dB
            // gives 0.
            if (ledValue < 0.1)
                ledValue = 0;
            else
                ledValue = Math.Ceiling(ledValue);
            return (int) ledValue;
        }

        public static double GetdBValueFromAVValue(double avValue)
        {
            return 20 * Math.Log10(avValue);
        }

        public static double GetAVValueFromdB(double dBValue)
        {
            return Math.Pow(10, dBValue / 20);
        }

        public static float GetBassAVValueFromdB(double value)
        {
            // An exact MutedBLevel returns 0, so mute is true silence rather than about 6.3e-8.
            if (value == MutedBLevel) return 0;
            return Convert.ToSingle(Math.Pow(10, value / 20));
        }

        /// <summary>
        /// Linear in dB and clamped: with the range -80 to 19, -30.5 dB gives 50.
        /// </summary>
        public static double GetGainPercentageFromdB(double dbValue, double minValue, double maxValue)
        {
            if (dbValue <= minValue) return 0;
            if (dbValue >= maxValue) return 100;
            var dbRange = maxValue - minValue;
            var value = dbValue - minValue;
            var percent = value / dbRange * 100;
            return percent;
        }

        /// <summary>
        /// Overload for callers that need only the enable flag; the computed gain, type and
        /// frequency are discarded.
        /// </summary>
        public static void SetEqFilter(bool guiCoefficients, IEqBiQuadSettings band, EqBiquadFilter filter,
            ref bool bandEnable)
        {
            double gain = 0;
            var filterType = BiQuadFilterType.lp;
            double frequency = 0;
            SetEqFilter(guiCoefficients, band, filter, ref gain, ref filterType, ref frequency, ref bandEnable);
        }

        /// <summary>
        /// Both band kinds use a 48000 sample rate and divide the stored frequency by 10; any other
        /// band type leaves the filter untouched but still sets bandEnable.
        /// </summary>
        public static void SetEqFilter(bool guiCoefficients, IEqBiQuadSettings band, EqBiquadFilter filter,
            ref double gain, ref BiQuadFilterType filterType, ref double frequency, ref bool bandEnable)
        {
            if (band is EqCutSettings)
            {
                var rh = band as EqCutSettings;
                frequency = (double)rh.Frequency / 10.0;
                // A cut band whose BandPassMode is neither lowPass nor highPass keeps the incoming
                // filterType; cut filters use Q 0.7 and gain 0.
                if (rh.BandPassMode == EqBandPassMode.lowPass)
                {
                    filterType = BiQuadFilterType.lp;
                }
                else if (rh.BandPassMode == EqBandPassMode.highPass)
                {
                    filterType = BiQuadFilterType.hp;
                }

                filter.CalcFilterCoefficients(filterType, 48000, frequency, 0.7, 0);
            }
            else if (band is EqPeakSettings)
            {
                var rl = band as EqPeakSettings;
                filterType = BiQuadFilterType.peak;
                // Shelving maps highPass to highshelf and lowPass to lowshelf; every other
                // combination stays peak.
                if (rl.Mode == EqBiquadMode.shelving)
                {
                    if (rl.BandPassMode == EqBandPassMode.highPass) filterType = BiQuadFilterType.highshelf;
                    else if (rl.BandPassMode == EqBandPassMode.lowPass) filterType = BiQuadFilterType.lowshelf;
                }

                frequency = (double)rl.Frequency / 10.0;
                gain = rl.Gain.ApplyedValue;
                filter.CalcFilterCoefficients(filterType, 48000, (double)rl.Frequency / 10, rl.Q.SavedValue, gain);
            }

            bandEnable = band.Enabled;
        }

        /// <summary>
        /// Per-category counts filled outside this class; this must be assigned before
        /// PacketSentReset, which clears it.
        /// </summary>
        public static Dictionary<OxygenProtocolCategory, int> SentPacketCounter { get; set; }

        public static void LogPacketCounter()
        {
            if (SentPacketCounter == null) return;
            var s = string.Empty;
            foreach (var item in SentPacketCounter)
                s += Environment.NewLine + $"{item.Key.ToString().PadRight(20, ' ')}\t{item.Value}";
            EngineLogger.AddLog(ENUM_LogType.Info, "SentPacket count:" + s);
            // Speed is the total packet count divided by the seconds since the last reset: 6000
            // packets after 60 seconds logs 100 packets/sec.
            var elapsed = (MonotonicClock.UtcNow - packetCounterStart).TotalSeconds;
            EngineLogger.AddLog(ENUM_LogType.Info, $"SentPacket speed: {(int) (packetCounter / elapsed)} packets/sec");
        }

        public static void PacketSentReset()
        {
            SentPacketCounter.Clear();
            packetCounter = 0;
            packetCounterStart = MonotonicClock.UtcNow;
        }

        public static void PacketSent()
        {
            // Once the counter reaches its maximum it is reset before incrementing, so it restarts
            // at 1 instead of overflowing.
            if (packetCounter >= ulong.MaxValue) packetCounter = 0;
            packetCounter++;
        }

        public static string GetMD5Hash(string input)
        {
            using (var md5Hash = MD5.Create())
            {
                // Digest of the ASCII bytes, written as 32 uppercase hex characters; characters
                // outside ASCII are encoded as '?' first.
                var data = md5Hash.ComputeHash(Encoding.ASCII.GetBytes(input));

                var sBuilder = new StringBuilder();

                for (var i = 0; i < data.Length; i++)
                    sBuilder.Append(data[i].ToString("X2"));

                return sBuilder.ToString();
            }
        }

        public static System.Drawing.Color GetColor(System.Drawing.Color mixerColor, double dimmingFactor)
        {
            var color = mixerColor;

            // A factor of exactly 1 skips the HSB round trip; a factor of 0.5 halves the
            // brightness.
            if (dimmingFactor != 1)
            {
                var hsb = ColorSpaceHelper.RGBtoHSB(color);
                hsb.Brightness *= dimmingFactor;
                color = ColorSpaceHelper.HSBtoColor(hsb);
            }

            return color;
        }

        public static System.Drawing.Color GetColorWeb(System.Drawing.Color mixerColor, double dimmingFactor)
        {
            var color = mixerColor;
            var hsb = ColorSpaceHelper.RGBtoHSB(color);
            // Brightness strictly between 0 and 1 is lifted into the range 0.7 to 1.0, so 0.5
            // becomes 0.85; black and full brightness are kept.
            if (hsb.Brightness > 0 && hsb.Brightness < 1)
            {
                var B = 0.7 + hsb.Brightness * 0.3;
                hsb.Brightness = B;
            }

            return ColorSpaceHelper.HSBtoColor(hsb);
        }
    }
}
