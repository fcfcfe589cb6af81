/*
 * Builds gain tables and time constants for three dynamics processors: an expander, a compressor
 * with limiter and gate, and an automixer variant. Each builder fills a 1560-slot working curve of
 * gain in dB for inputs from -135 to +21 dB at 0.1 dB resolution. It layers a ratio section, a
 * hard limiter and a low-level expansion, then bridges single-slot gaps. The curve is sampled
 * every 2.9 dB into 54 linear integers, scaled so that 16777216 means 0 dB, and written into the
 * caller's ParVect, which must hold at least 54 entries. Attack, decay and hold come back through
 * the ref parameters.
 */
using System;

namespace OxygenEngine.Model.Controllers
{
    public class CompressorController3000plus
    {
        /// <summary>
        /// Maps a dB value to a table index: the difference is taken in tenths, divided by Step,
        /// truncated, then divided by 10 and truncated again. With Step 0.1, Val -36.5 and Base
        /// -135 give 9850/10 = 985. With Step 2.9, Val -132.1 gives 10/10 = 1. Values below Base
        /// map to 0 and large values are capped at Limit-1, so every caller's write stays inside
        /// its array.
        /// </summary>
        internal static int RangeConv(double Base, double Val, double Step, int Limit)
        {
            if (Val < Base) return 0;
            else
            {
                int TempI = (int)((Val * 10 - Base * 10) / Step) / 10;
                if (TempI > Limit - 1) TempI = Limit - 1;
                return TempI;
            }
        }

        public static void ElabExpanderCoeff
        (
            bool Enable,            //Expander enabled
            int ExpansionRatio,     //Expander multiplication factor (value from 0 to 40 -> from 0.0 to 4.0) [ex. 30]
            int ExpansionThr,       //Threshold under which expansion starts [ex. 30]
            int AttackSpeed,        //Attack speed (value from 0 to 10)
            int ReleaseSpeed,       //Release speed (value from 0 to 10)
            int HoldTime,           //Hold time (value from 0 to 10)
            int[] ParVect, ref int ParVectLen, ref int Attack, ref int Decay, ref int Hold) //Vett. di uscita, AttackCost, DecayCost, HoldTime
        {
            // Zoom moves every knee of the curve down by 24.5 dB, so the thresholds below are all
            // offsets from it.
            double Zoom = -24.5;
            double T0dB = 16777216.0;           //16777216 = 0dB
            double Tmax = 21.0;                 // +21dB
            double Tmin = -135.0;                // -135dB
            double Step = 2.9;                   // 2.9dB step
            int LenVett = 54;
            int I = 0;
            int K = 0;
            // N is in tenths of a dB like the other thresholds: 300 puts the limiter knee at -24.5
            // + 30 = +5.5 dB.
            int N = 300;                        //Threshold negativa di vettore (Fissata a 30dB)

            double TempK1;
            double TempK2;
            double TempN1;
            double TempS;                       //STEP in decimi
            double[] TempParVect;                   //Vettore da Tmin a Tmax con Step 0.1dB

            TempK1 = -12.0 + Zoom;
            TempK2 = 0.0 + Zoom;
            TempS = 0.1;
            // (21 - -135) * 10 = 1560 slots, one per 0.1 dB of input.
            int VETTDIM = (int)(Tmax - Tmin) * 10;                  // assign Size of Work Vector = 1560
            TempParVect = new double[VETTDIM];
            // Hold lookup indexed by HoldTime; the 0..10 clamp keeps that index inside these 11
            // entries.
            int[] VecAtt = new int[] { 100, 300, 600, 800, 1000, 2000, 3000, 5000, 8000, 10000, 10000 };

            // Only the enabled path clamps the inputs. The disabled path overwrites them with
            // fixed values, so a curve is still built.
            if (Enable)
            {
                //limito i parametri
                if (ExpansionRatio < 0) ExpansionRatio = 0;
                if (ExpansionRatio > 40) ExpansionRatio = 40;

                if (ExpansionThr < 0) ExpansionThr = 0;
                if (ExpansionThr > 400) ExpansionThr = 400;

                if (AttackSpeed < 0) AttackSpeed = 0;
                if (AttackSpeed > 10) AttackSpeed = 10;

                if (ReleaseSpeed < 0) ReleaseSpeed = 0;
                if (ReleaseSpeed > 10) ReleaseSpeed = 10;

                if (HoldTime < 0) HoldTime = 0;
                if (HoldTime > 10) HoldTime = 10;
            }
            else
            {
                // With ExpansionRatio 0 the expansion loop writes 0 dB, so a disabled expander
                // leaves only the +5.5 dB limiter in the table.
                I = 0;
                ExpansionRatio = 0;
                ExpansionThr = 20;
                N = 300;
                AttackSpeed = 5;
                ReleaseSpeed = 5;
                HoldTime = 3;
            }
            // ReleaseSpeed moves the expansion knee: TempN1 is -76.5 dB plus ReleaseSpeed/2, which
            // gives -74 dB at ReleaseSpeed 5.
            TempN1 = -52.0 + Zoom + ReleaseSpeed / 2.0;

            for (double x = 0.0; TempK1 + K * TempS + x < Tmax; x = x + TempS)
            {
                TempParVect[RangeConv(Tmin, TempK1 + K * TempS + x, TempS, VETTDIM)] = -(x - x / (1.0 + I * TempS));
            }
            // Hard limiter: each 0.1 dB above the knee subtracts the same amount, so the output
            // stays flat at the knee. The amount is added to whatever the ratio loop wrote.
            for (double x = 0.0; TempK2 + N * TempS + x < Tmax; x = x + TempS)
            {
                int p1 = RangeConv(Tmin, TempK2 + N * TempS + x, TempS, VETTDIM);
                TempParVect[p1] = TempParVect[p1] - x;
            }
            // Walks downward from the expansion knee to Tmin and writes -(x - x/f), where f = 1 +
            // ratio*0.1*(1.3 + AttackSpeed/20). Ratio 30 with AttackSpeed 10 gives f = 6.4, so 10
            // dB below the knee gets -8.44 dB. It assigns rather than adds, so it replaces earlier
            // values in that region.
            for (double x = 0.0; TempN1 + ExpansionThr * TempS - x >= Tmin; x = x + TempS)
            {
                TempParVect[RangeConv(Tmin, TempN1 + ExpansionThr * TempS - x, TempS, VETTDIM)] = -(x - x / (1.0 + ExpansionRatio * TempS * (1.3 + AttackSpeed / 20.0)));
            }
            // Truncation in RangeConv can skip a slot. A zero between two non-zero neighbours
            // takes their mean. Because the scan runs upward, a slot just filled can act as the
            // left neighbour of the next one. The last two slots are never checked.
            for (int i = 1; i < VETTDIM - 2; i++)
            {
                if (TempParVect[i] == 0 && TempParVect[i + 1] != 0 && TempParVect[i - 1] != 0) { TempParVect[i] = (TempParVect[i + 1] + TempParVect[i - 1]) / 2; }
            }
            // Samples the fine curve every 2.9 dB and converts dB to linear as T0dB * 10^(g/20): 0
            // dB gives 16777216 and -20 dB gives 1677721. Starting at -135, x stays below +21 for
            // 54 steps, matching LenVett.
            for (double x = Tmin; x < Tmax; x = x + Step)
            {
                ParVect[RangeConv(Tmin, x, Step, LenVett)] = (int)(T0dB * Math.Pow(10, (TempParVect[RangeConv(Tmin, x, TempS, VETTDIM)] / 20.0)));
            }
            ParVectLen = LenVett;

            // Attack and decay scale T0dB by the speed setting: AttackSpeed 5 gives 16777216 *
            // 0.001 * 16 = 268435, and ReleaseSpeed 5 gives 13421. The disabled branch uses the
            // same factor 16 and the hold at index 5, which is 2000.
            if (Enable)
            {
                Attack = (int)(T0dB * 1e-3 * (AttackSpeed * 3.0 + 1));
                Decay = (int)(T0dB * 5e-5 * (ReleaseSpeed * 3.0 + 1));
                Hold = VecAtt[HoldTime];
            }
            else
            {
                Attack = (int)(T0dB * 1e-3 * 16.0);
                Decay = (int)(T0dB * 5e-5 * 16);
                Hold = VecAtt[5];
            }
        }

        public static void ElabCompressorCoeff
        (
            bool Enable,            //Compressor enabled
            int CompressionRatio,     //Compressor multiplication factor (value from 0 to 50 -> from 0.0 to 5.0) [ex. 30]
            int CompressionThr,       //Threshold above which compression starts [ex. 30]
            int LimitingThr,       //Threshold above which limiting starts [ex. 30]
            int AttackSpeed,        //Attack speed (value from 0 to 10)
            int ReleaseSpeed,       //Release speed (value from 0 to 10)
            int HoldTime,           //Hold time (value from 0 to 10)
            int MicGain,            //MicGain value in dB
            int[] ParVect, ref int ParVectLen, ref int Attack, ref int Decay, ref int Hold) //Vett. di uscita, AttackCost, DecayCost, HoldTime
        {
            double Zoom = -24.5;
            double T0dB = 16777216.0;           // 16777216.0 = 0dB
            double Tmax = 21.0;                 // +21dB
            double Tmin = -135.0;                // -135dB
            double Step = 2.9;                   // 2.9dB step
            int LenVett = 54;
            // Fixed ratio for the low-level gate section; only MicGain and ReleaseSpeed move that
            // section's knee.
            int I = 5;
            int Kg = 0;
            double TempK1;
            double TempK2;
            double TempN1;
            double TempS;                       // STEP in decimi

            double[] TempParVect;               //Vettore da Tmin a Tmax con Step 0.1dB

            TempK1 = -12.0 + Zoom;
            TempK2 = 0.0 + Zoom;
            TempS = 0.1;
            int VETTDIM = (int)(Tmax - Tmin) * 10;
            TempParVect = new double[VETTDIM];
            int[] VecAtt = new int[] { 30, 50, 100, 200, 300, 500, 800, 1000, 2000, 5000, 5000 };

            if (MicGain > 60) MicGain = 60;
            if (MicGain < 0) MicGain = 0;
            // Kg shifts the gate knee in tenths of a dB. Gains up to 30 give 20, and above that
            // each dB adds 7, so MicGain 40 gives 90 and MicGain 60 gives 230. With ReleaseSpeed 5
            // and Kg 20 the knee is -76.5 + 2.5 + 2 = -72 dB.
            if (MicGain < 30) Kg = 20; else Kg = 20 + (MicGain - 30) * 7;

            if (Enable)
            {
                if (CompressionRatio < 0) CompressionRatio = 0;
                if (CompressionRatio > 50) CompressionRatio = 50;
                if (CompressionThr < 0) CompressionThr = 0;
                if (CompressionThr > 180) CompressionThr = 180;
                if (LimitingThr < 0) LimitingThr = 0;
                if (LimitingThr > 180) LimitingThr = 180;
                // The limiter knee is -24.5 + LimitingThr/10, so after this offset the enabled
                // range runs from -16.5 to +1.5 dB.
                LimitingThr = LimitingThr + 80;                  // +8.0dB per offset limiter
                if (AttackSpeed < 0) AttackSpeed = 0;
                if (AttackSpeed > 10) AttackSpeed = 10;
                if (ReleaseSpeed < 0) ReleaseSpeed = 0;
                if (ReleaseSpeed > 10) ReleaseSpeed = 10;
                if (HoldTime < 0) HoldTime = 0;
                if (HoldTime > 10) HoldTime = 10;
            }
            else
            {
                // Only the ratio and the limiter are neutralised. Ratio 0 makes the compression
                // loop write 0 dB and LimitingThr 300 puts the limiter at +5.5 dB, but the gate
                // loop still runs with its fixed ratio. CompressionThr is not clamped on this
                // path; RangeConv keeps the writes in range.
                CompressionRatio = 0;
                AttackSpeed = 5;
                ReleaseSpeed = 5;
                HoldTime = 4;
                LimitingThr = 300;                              //30.0dB limiter
            }
            TempN1 = -52.0 + Zoom + ReleaseSpeed / 2.0;

            // Compression above -36.5 + CompressionThr/10 dB. Ratio 30 with threshold 100 starts
            // at -26.5 dB, and 10 dB above that the gain is -(10 - 10/4) = -7.5 dB.
            for (double x = 0.0; TempK1 + CompressionThr * TempS + x < Tmax; x = x + TempS)
            {
                TempParVect[RangeConv(Tmin, TempK1 + CompressionThr * TempS + x, TempS, VETTDIM)] = -(x - x / (1 + CompressionRatio * TempS));
            }
            for (double x = 0.0; TempK2 + LimitingThr * TempS + x < Tmax; x = x + TempS)
            {
                int p2 = RangeConv(Tmin, TempK2 + LimitingThr * TempS + x, TempS, VETTDIM);
                TempParVect[p2] -= x;
            }
            // Gate below the Kg knee, with f = 1 + 0.5*(1.3 + AttackSpeed/20). AttackSpeed 10
            // gives f = 1.9, so 10 dB under the knee gets -4.74 dB.
            for (double x = 0.0; TempN1 + Kg * TempS - x >= Tmin; x = x + TempS)
            {
                TempParVect[RangeConv(Tmin, TempN1 + Kg * TempS - x, TempS, VETTDIM)] = -(x - x / (1 + I * TempS * (1.3 + AttackSpeed / 20.0)));
            }
            for (int i = 1; i < VETTDIM - 2; i++)
            {
                if (TempParVect[i] == 0 && TempParVect[i + 1] != 0 && TempParVect[i - 1] != 0) { TempParVect[i] = (TempParVect[i + 1] + TempParVect[i - 1]) / 2; }
            }
            for (double x = Tmin; x < Tmax; x = x + Step)
            {
                ParVect[RangeConv(Tmin, x, Step, LenVett)] = (int)(T0dB * Math.Pow(10, (TempParVect[RangeConv(Tmin, x, TempS, VETTDIM)] / 20.0)));
            }
            ParVectLen = LenVett;
            // These constants are ten times smaller for attack and five times smaller for decay
            // than the expander's; AttackSpeed 5 gives 26843. The disabled hold is a fixed 1000
            // rather than a VecAtt lookup.
            if (Enable)
            {
                Attack = (int)(T0dB * 1e-4 * (AttackSpeed * 3.0 + 1));
                Decay = (int)(T0dB * 1e-5 * (ReleaseSpeed * 3.0 + 1));
                Hold = VecAtt[HoldTime];
            }
            else
            {
                Attack = (int)(T0dB * 1e-4 * 16.0);
                Decay = (int)(T0dB * 1e-5 * 16.0);
                Hold = 1000;
            }
        }

        public static void ElabAutoMixerCompressorCoeff
        (
            bool Enable,            //Compressor enabled
            int CompressionRatio,     //Compressor multiplication factor (value from 0 to 50 -> from 0.0 to 5.0) [ex. 30]
            int CompressionThr,       //Threshold above which compression starts [ex. 30]
            int LimitingThr,       //Threshold above which limiting starts [ex. 30]
            int MicAttenuation,    //-(MicAttenuation + MicNumber*0.5);
            int MicNumber,
            int AttackSpeed,        //Attack speed (value from 0 to 10)
            int ReleaseSpeed,       //Release speed (value from 0 to 10)
            int HoldTime,           //Hold time (value from 0 to 10)
            int[] ParVect, ref int ParVectLen, ref int Attack, ref int Decay, ref int Hold) //Vett. di uscita, AttackCost, DecayCost, HoldTime
        {
            double Zoom = -24.5;
            double T0dB = 16777216.0;           //16777216 = 0dB
            double Tmax = 21.0;                 // +21dB
            double Tmin = -135.0;                // -135dB
            double Step = 2.9;                   // 2.9dB step
            int LenVett = 54;

            if (MicNumber > 5) MicNumber = 5;
            if (MicAttenuation > 12) MicAttenuation = 12;
            // Each microphone lowers the gate knee by 0.5 dB and raises the gate ratio. MicNumber
            // 4 with MicAttenuation 12 gives L = 380, I = 480/20 = 24 (integer division) and IMax
            // = -14 dB.
            int L = 400 - MicNumber * 5;
            int I = MicAttenuation * MicNumber * 10 / 20;
            double IMax = -(MicAttenuation + MicNumber * 0.5);
            double TempK1;
            double TempK2;
            double TempN1;
            double TempS;                       //STEP in decimi

            double[] TempParVect;                   //Vettore da Tmin a Tmax con Step 0.1dB

            TempK1 = -12.0 + Zoom;
            TempK2 = 0.0 + Zoom;
            TempS = 0.1;
            int VETTDIM = (int)(Tmax - Tmin) * 10;
            TempParVect = new double[VETTDIM];  //assign Size of Work Vector = 1560
            int[] VecAtt = new int[] { 30, 50, 100, 200, 300, 500, 800, 1000, 2000, 5000, 5000 };

            // Unlike the other builders, this clamping runs whether or not Enable is set.
            // LimitingThr gets no +8 dB offset here, so the limiter knee spans -24.5 to -6.5 dB.
            if (CompressionRatio < 0) CompressionRatio = 0;
            if (CompressionRatio > 50) CompressionRatio = 50;
            if (CompressionThr < 0) CompressionThr = 0;
            if (CompressionThr > 180) CompressionThr = 180;
            if (I < 0) I = 0;      //Rapporto solo a 0dB mantenendo il rapporto totale
            if (I > 40) I = 40;
            if (L < 0) L = 0;
            if (L > 400) L = 400;
            if (LimitingThr < 0) LimitingThr = 0;
            if (LimitingThr > 180) LimitingThr = 180;
            if (AttackSpeed < 0) AttackSpeed = 0;
            if (AttackSpeed > 10) AttackSpeed = 10;
            if (ReleaseSpeed < 0) ReleaseSpeed = 0;
            if (ReleaseSpeed > 10) ReleaseSpeed = 10;
            if (HoldTime < 0) HoldTime = 0;
            if (HoldTime > 10) HoldTime = 10;
            TempN1 = -52.0 + Zoom + ReleaseSpeed / 2.0;

            // When disabled, TempParVect stays all zero and the output loop writes a flat T0dB
            // into every entry.
            if (Enable)
            {
                for (double x = 0.0; TempK1 + CompressionThr * TempS + x < Tmax; x = x + TempS)
                {
                    TempParVect[RangeConv(Tmin, TempK1 + CompressionThr * TempS + x, TempS, VETTDIM)] = -(x - x / (1 + CompressionRatio * TempS));
                }
                for (double x = 0.0; TempK2 + LimitingThr * TempS + x < Tmax; x = x + TempS)
                {
                    int p2 = RangeConv(Tmin, TempK2 + LimitingThr * TempS + x, TempS, VETTDIM);
                    TempParVect[p2] -= x;
                }
                // The knee sits at TempN1 + L/10; ReleaseSpeed 5 with L 380 gives -36 dB.
                for (double x = 0.0; TempN1 + L * TempS - x >= Tmin; x = x + TempS)
                {
                    //limitazione attenuazione max mixer (MicNumber e MicAttenuation)
                    double Temp = -(x - x / (1 + I * TempS * (1.3 + AttackSpeed / 20.0)));
                    // Attenuation is floored at IMax. With I 24 and AttackSpeed 10, f = 5.32, so
                    // 20 dB below the knee computes -16.24 dB but stores -14 dB.
                    TempParVect[RangeConv(Tmin, TempN1 + L * TempS - x, TempS, VETTDIM)] = Temp > IMax ? Temp : IMax;
                }
                //correct empty spaces
                for (int i = 1; i < VETTDIM - 2; i++)
                {
                    if (TempParVect[i] == 0 && TempParVect[i + 1] != 0 && TempParVect[i - 1] != 0) TempParVect[i] = (TempParVect[i + 1] + TempParVect[i - 1]) / 2;
                }
            }
            for (double x = Tmin; x < Tmax; x = x + Step)
            {
                if (Enable) ParVect[RangeConv(Tmin, x, Step, LenVett)] = (int)(T0dB * Math.Pow(10, (TempParVect[RangeConv(Tmin, x, TempS, VETTDIM)] / 20.0)));
                else ParVect[RangeConv(Tmin, x, Step, LenVett)] = (int)T0dB;
            }
            ParVectLen = LenVett;

            if (Enable)
            {
                Attack = (int)(T0dB * 1e-3 * (AttackSpeed * 3.0 + 1));
                Decay = (int)(T0dB * 5e-5 * (ReleaseSpeed * 3.0 + 1));
                Hold = VecAtt[HoldTime];
            }
            else
            {
                // Disabled constants are 8388 for attack and 1677 for decay, with hold 1000.
                Attack = (int)(T0dB * 5E-4);
                Decay = (int)(T0dB * 1E-4);
                Hold = 1000;
            }
        }
    }
}
