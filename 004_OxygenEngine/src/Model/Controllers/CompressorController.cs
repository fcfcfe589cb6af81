/*
 * Builds the gain curves for a dynamics processor, in a compressor/limiter/expander form and an
 * auto-mixer form. Each public method clamps its integer controls and fills a 1560-entry table of
 * gain in dB, one entry per 0.1 dB of input level from -135 to +21 dB. It then samples that table
 * every 2.9 dB into 54 fixed-point linear gains in ParVect, where 16777216 (2^24) is unity.
 * RangeConv turns a level into a table index for both the fine table and the 54-point output.
 * Attack, Decay and Hold come back through ref parameters, and nothing is kept between calls.
 */
using System;
using System.Linq;

namespace OxygenEngine.Model.Controllers
{
	public class CompressorController
	{
		// ranges from 0 to count-1
		static int RangeConv(double Base, double Val, double Step, int Limit)
		{
			// Levels below Base map to index 0, so anything under the table start lands on the
			// first entry.
			if (Val < Base)
				return 0;
			// Computes the truncated (Val - Base) / Step with both levels scaled by ten. For
			// example Base -135, Val -132.1 and Step 2.9 give (-1321 + 1350) / 2.9 = 10, then 10 /
			// 10 = 1. Results past the end are clamped to Limit - 1.
			int vLen = (int)((Val * 10 - Base * 10) / Step) / 10;
			if (vLen > Limit - 1)
				vLen = Limit - 1;
			return vLen;
		}

		/// <summary>
		/// ParVect needs at least 54 entries. When EnableCompressor is false the controls are
		/// replaced by fixed values, so the curve still holds an expansion stage and a limiter.
		/// </summary>
		public static void ElabCompressorCoeff(
			bool EnableCompressor,
			Int32 CompressionRatio,
			Int32 CompressionThr,
			Int32 LimitingThr,
			Int32 ExpansionRatio,
			Int32 ExpansionThr,
			Int32 AttackSpeed,
			Int32 ReleaseSpeed,
			Int32 HoldTime,
			Int32[] ParVect,
			ref Int32 ParVectLen,
			ref Int32 Attack,
			ref Int32 Decay,
			ref Int32 Hold)
		{
			double OffsetDbVolume = -24.5;
			double Multiplier = 16777216.0; //1 << 24
			double prfxVolMaxdbVolume = 21;
			double outAMaxdbAIn = -135;
			// Spacing of the output points: 156 dB / 2.9 dB = 53.8, so indices 0..53 are written.
			double vRatio = 2.9;
			int vcLen = 54; // lenght (items) of Compressor function
			double OffCL = -12 + OffsetDbVolume; // OFFSET to position CL in 0dBFS (max)
			double OffTH = 0 + OffsetDbVolume; // OFFSET to position zero point verus 0dBFS -24,5
			double OffEX = -52 + OffsetDbVolume; // OFFSET to position CL in 0dBFS (max)
			double vStep = 0.1;
			// 0.1 dB steps across 156 dB gives 156 * 10 = 1560 fine-table entries.
			int vFRNumIn = (int)(prfxVolMaxdbVolume - outAMaxdbAIn) * 10;
			double[] vRatioIn = new double[vFRNumIn]; // law to apply
			// Indexed by HoldTime 0..10; the last value appears twice so that index 10 is valid.
			int[] holdVect = { 30, 50, 100, 200, 300, 500, 800, 1000, 2000, 5000, 5000 };

			if (EnableCompressor == true)
			{
				if (CompressionRatio < 0) CompressionRatio = 0;
				if (CompressionRatio > 80) CompressionRatio = 80;
				if (CompressionThr < 0) CompressionThr = 0;
				if (CompressionThr > 180) CompressionThr = 180;
				if (ExpansionRatio < 0) ExpansionRatio = 0;
				if (ExpansionRatio > 40) ExpansionRatio = 40;
				// Small expansion ratios become 6 when the threshold is below 100, and a zero
				// ratio becomes 3 when it is above 100. Both tests read ExpansionThr before its
				// own clamp on the next lines, and a threshold of exactly 100 takes neither
				// branch.
				if (ExpansionRatio < 5 && ExpansionThr < 100) ExpansionRatio = 6;
				if (ExpansionRatio == 0 && ExpansionThr > 100) ExpansionRatio = 3;
				if (ExpansionThr < 0) ExpansionThr = 0;
				if (ExpansionThr > 400) ExpansionThr = 400;
				if(LimitingThr < 0) LimitingThr = 0;
				if (LimitingThr > 180) LimitingThr = 180;
				// After the clamp the limiter control is 10..190, which puts the limit level at
				// OffTH + 1.0 to 19.0 dB, i.e. -23.5 to -5.5 dB.
				LimitingThr = LimitingThr + 10;
				if (AttackSpeed < 0) AttackSpeed = 0;
				if (AttackSpeed > 10) AttackSpeed = 10;
				if (ReleaseSpeed < 0) ReleaseSpeed = 0;
				if (ReleaseSpeed > 10) ReleaseSpeed = 10;
				if (HoldTime < 0) HoldTime = 0;
				if (HoldTime > 10) HoldTime = 10;
			}
			else
			{
				// Bypass values: ratio 0 makes the compressor loop write 0 dB, the limiter moves
				// to +5.5 dB input (-24.5 + 30), and a gentle expansion starts at -72 dB.
				CompressionRatio = 0;
				ExpansionRatio = 3;
				ExpansionThr = 20;
				LimitingThr = 300;
				AttackSpeed = 5;
				ReleaseSpeed = 5;
				HoldTime = 3;
			}
			// Release speed 0..10 raises the expansion start by 0 to 5 dB. The compressor loop
			// below writes from the threshold OffCL + CompressionThr/10 (-36.5 dB plus 0..18 dB)
			// up to +21 dB. For x dB over the threshold it writes x - x/(1 + ratio/10): ratio 10
			// halves the slope, so 10 dB over gives -5 dB.
			OffEX += (double)ReleaseSpeed / 2;

			// #region Compressor
			for (double idx = 0; (OffCL + (CompressionThr * vStep)) + idx < prfxVolMaxdbVolume; idx += vStep)
			{
				// ratio compress
				vRatioIn[
				RangeConv(outAMaxdbAIn,
					(OffCL + (CompressionThr * vStep)) + idx,
					vStep, vFRNumIn)
				] = -(idx - (idx / (1 + CompressionRatio * vStep)));
			}
			// #endregion Compressor

			// #region Limiting
			for (double inIdx = 0; (OffTH + (LimitingThr * vStep)) + inIdx < prfxVolMaxdbVolume; inIdx += vStep)
			{
				// The limiter starts at OffTH + LimitingThr/10. With control 60 (70 after the
				// offset) that is -17.5 dB, and each 0.1 dB above it adds 0.1 dB of reduction.
				int tLen = RangeConv(outAMaxdbAIn,
					(OffTH + (LimitingThr * vStep)) + inIdx,
					vStep, vFRNumIn);
				// Keeps the larger reduction: a compressor value already below -inIdx stays, so
				// the limiter can only deepen the curve.
				if (vRatioIn[tLen] > (-inIdx))
					vRatioIn[tLen] = -inIdx;
			}
			// #endregion Limiting

			// #region Expanding
			for (double exIdx = 0; (OffEX + (ExpansionThr * vStep)) - exIdx >= outAMaxdbAIn; exIdx += vStep)
			{		
				// The expander walks down from OffEX + ExpansionThr/10 to -135 dB, overwriting
				// earlier entries. For x dB below the start the gain is -(x - x/(1 + ratio/10 *
				// (1.3 + AttackSpeed/20))). With ratio 5 and attack 5 the divisor is 1.775, so 10
				// dB below gives about -4.37 dB.
				vRatioIn[
				RangeConv(outAMaxdbAIn,
					(OffEX + (ExpansionThr * vStep)) - exIdx, 
					vStep, vFRNumIn)
				] = -(exIdx - (exIdx / (1 + (ExpansionRatio * vStep * (1.3 + AttackSpeed / 20.0)))));
			}
			// #endregion Expanding

			for (int idx = 1; idx < vFRNumIn - 2; idx++)
			{
				// Entries that no loop wrote stay 0, i.e. unity gain. A single 0 between two
				// non-zero neighbours is replaced by their average, which fills one-index holes
				// left by the stepped loops; a genuine 0 dB entry in that spot is averaged too.
				if ((vRatioIn[idx]==0) && (vRatioIn[idx+1]!=0) && (vRatioIn[idx - 1]!=0))
					vRatioIn[idx] = (vRatioIn[idx + 1] + vRatioIn[idx - 1]) / 2;
			}

			// Samples the fine table every 2.9 dB from -135 dB and converts dB to linear fixed
			// point as 2^24 * 10^(g/20), so 0 dB gives 16777216 and -6.02 dB about 8388608.
			for (double inIdx = outAMaxdbAIn; inIdx < prfxVolMaxdbVolume; inIdx += vRatio)
			{
				ParVect[RangeConv(outAMaxdbAIn, inIdx, vRatio, vcLen)] =
				(int)(Multiplier * Math.Pow(10, vRatioIn[RangeConv(outAMaxdbAIn, inIdx, vStep, vFRNumIn)] / 20));
			}

			// The reported length is the fixed 54-point size, whatever the inputs.
			ParVectLen = (int)vcLen;

			if (EnableCompressor == true)
			{
				// Fixed-point time constants grow linearly with speed: attack 5 gives 2^24 *
				// 0.0001 * 16 = 26843, and release 5 gives 2684.
				Attack = (int)(Multiplier * 0.0001 * (AttackSpeed * 3 + 1));
				Decay = (int)(Multiplier * 0.00001 * (ReleaseSpeed * 3 + 1));
				if (HoldTime >= holdVect.Length)
					Hold = holdVect[holdVect.Length - 1];
				else
					Hold = holdVect[HoldTime];
			}
			else
			{
				// Bypass uses the same factor 16 as speed 5, and hold entry 5 (500).
				Attack = (int)(Multiplier * 0.0001 * 16);
				Decay = (int)(Multiplier * 0.00001 * 16);
				Hold = holdVect[5];
			}
		}

		/// <summary>
		/// Same pipeline as ElabCompressorCoeff but with no limiter stage; the expander's reduction
		/// is floored at a level set by mic count and attenuation. The clamps apply in both states,
		/// and a disabled call writes unity (16777216) to every output point.
		/// </summary>
		public static void ElabAutoMixerCompressorCoeff(
			bool Enable,
			Int32 CompressionRatio,
			Int32 CompressionThr,
			Int32 LimitingThr,
			Int32 MicAttenuation,
			Int32 MicNumber,
			Int32 AttackSpeed,
			Int32 ReleaseSpeed,
			Int32 HoldTime,
			Int32[] ParVect,
			ref Int32 ParVectLen,
			ref Int32 Attack,
			ref Int32 Decay,
			ref Int32 Hold)
		{
			double OffsetDbVolume = -24.5;
			double Multiplier = 16777216.0; //1 << 24
			double prfxVolMaxdbVolume = 21;
			double outAMaxdbAIn = -135;
			double vRatio = 2.9;
			int vcLen = 54; // lenght (items) of Compressor function
			// MicNumber and MicAttenuation are only capped from above, at 5 and 12.
			if (MicNumber > 5)
				MicNumber = 5;
			if (MicAttenuation > 12)
				MicAttenuation = 12;
			// Worked example with 5 dB attenuation and 3 mics: AddScale is 385, PlusHRatio is 150
			// / 30 = 5 (integer division), and MicAtt is -(5 + 1.5) = -6.5 dB.
			int AddScale = 400 - MicNumber * 5;
			int PlusHRatio = (MicAttenuation * MicNumber * 10) / 30;
			double MicAtt = - ((double)MicAttenuation + (double)MicNumber * 0.5);
			double OffCL = -12 + OffsetDbVolume; // OFFSET to position CL in 0dBFS (max)
			double OffTH = 0 + OffsetDbVolume; // OFFSET to position zero point verus 0dBFS -24,5
			double OffEX = -52 + OffsetDbVolume; // OFFSET to position CL in 0dBFS (max)
			double vStep = 0.1;
			int vFRNumIn = (int)(prfxVolMaxdbVolume - outAMaxdbAIn) * 10;
			double[] vRatioIn = new double[vFRNumIn]; // law to apply
			int[] holdVect = { 30, 50, 100, 200, 300, 500, 800, 1000, 2000, 5000, 5000 };

			if (CompressionRatio < 0) CompressionRatio = 0;
			if (CompressionRatio > 50) CompressionRatio = 50;
			if (CompressionThr < 0) CompressionThr = 0;
			if (CompressionThr > 180) CompressionThr = 180;
			if (PlusHRatio < 0) PlusHRatio = 0;
			if (PlusHRatio > 40) PlusHRatio = 40;
			if (AddScale < 0) AddScale = 0;
			if (AddScale > 400) AddScale = 400;
			if (LimitingThr < 0) LimitingThr = 0;
			if (LimitingThr > 180) LimitingThr = 180;
			if (AttackSpeed < 0) AttackSpeed = 0;
			if (AttackSpeed > 10) AttackSpeed = 10;
			if (ReleaseSpeed < 0) ReleaseSpeed = 0;
			if (ReleaseSpeed > 10) ReleaseSpeed = 10;
			if (HoldTime < 0) HoldTime = 0;
			if (HoldTime > 10) HoldTime = 10;
			OffEX += (double)ReleaseSpeed / 2;

			if (Enable == true)
			{
				// #region Compressor
				for (double idx = 0; (OffCL + CompressionThr * vStep) + idx < prfxVolMaxdbVolume; idx += vStep)
				{
					// ratio compress
					vRatioIn[
						RangeConv(outAMaxdbAIn, 
							(OffCL + CompressionThr * vStep) + idx, 
							vStep, vFRNumIn)] = 
								-(idx - (idx / (1 + CompressionRatio * vStep)));
				}

				// #region Expanding and Att
				for (double exIdx = 0; (OffEX + (AddScale * vStep)) - exIdx >= outAMaxdbAIn; exIdx += vStep)
				{
					// Expansion starts at OffEX + AddScale/10; with 385 and release 5 that is
					// -76.5 + 2.5 + 38.5 = -35.5 dB. Each value is limited to MicAtt, so in the
					// example the gain never drops below -6.5 dB.
					double dummy = -(exIdx - (exIdx / (1 + PlusHRatio * vStep * (1.3 + AttackSpeed / 20.0))));
					vRatioIn[
						RangeConv(
							outAMaxdbAIn,
							(OffEX + (AddScale * vStep)) - exIdx, 
							vStep, vFRNumIn)] = (dummy > MicAtt) ? dummy : MicAtt;
				}


				// Same single-hole smoothing as in ElabCompressorCoeff.
				for (int idx = 1; idx < vFRNumIn - 2; idx++)
				{
					if ((vRatioIn[idx] == 0) && (vRatioIn[idx + 1] != 0) && (vRatioIn[idx - 1] != 0))
						vRatioIn[idx] = (vRatioIn[idx + 1] + vRatioIn[idx - 1]) / 2;
				}
			}

			for (double inIdx = outAMaxdbAIn; inIdx < prfxVolMaxdbVolume; inIdx += vRatio)
			{
				// When disabled, vRatioIn is never filled and each point is written as unity
				// directly.
				if (Enable)
					ParVect[RangeConv(outAMaxdbAIn, inIdx, vRatio, vcLen)] = (Int32)(Multiplier * Math.Pow(10, vRatioIn[RangeConv(outAMaxdbAIn, inIdx, vStep, vFRNumIn)] / 20));
				else
					ParVect[RangeConv(outAMaxdbAIn, inIdx, vRatio, vcLen)] = (Int32)(Multiplier);
			}

			ParVectLen = vcLen;

			if (Enable == true)
			{
				// Same time-constant and hold formulas as ElabCompressorCoeff.
				Attack = (Int32)(Multiplier * 0.0001 * (AttackSpeed * 3 + 1));
				Decay = (Int32)(Multiplier * 0.00001 * (ReleaseSpeed * 3 + 1));
				if (HoldTime >= holdVect.Length)
					Hold = holdVect[holdVect.Length - 1];
				else
					Hold = holdVect[HoldTime];
			}
			else
			{
				Attack = (Int32)(Multiplier * 0.0001 * 16);
				Decay = (Int32)(Multiplier * 0.00001 * 16);
				Hold = holdVect[5];
			}
		}


		/// <summary>
		/// Runs both generators with sample controls into one 54-entry buffer; the second call
		/// overwrites the outputs of the first.
		/// </summary>
		static void MainTest(string[] args)
		{
			Int32[] ParVect = new Int32[54];
			Int32 ParVectLen = 0;
			Int32 Attack = 0;
			Int32 Decay = 0;
			Int32 Hold = 0;


			ElabCompressorCoeff(
			true, 10, 60, 60, 5, 200, 5, 5, 1, ParVect,
				ref ParVectLen,
				ref Attack,
				ref Decay,
				ref Hold);

			ElabAutoMixerCompressorCoeff(
			true, 10, 60, 60, 5, 3, 5, 5, 1, ParVect,
				ref ParVectLen,
				ref Attack,
				ref Decay,
				ref Hold);
		}
	}
}
