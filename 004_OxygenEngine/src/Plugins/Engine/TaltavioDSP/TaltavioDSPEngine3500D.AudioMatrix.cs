/*
 * Keeps the 3500D routing matrix in step with the device. It can mute every source on every
 * output, set one source-to-output gain and read one back. It also switches which input and output
 * entities are enabled for the chosen line, USB, telephone, analog and Dante modes. The state
 * these methods share is bigMatrix and the gain lists: ResetMatrix sizes its command from
 * outGainData and inGainData, SetAudioMatrixCross writes bigMatrix before sending, and
 * GetAudioMatrixCross reads bigMatrix's cache. AudioInputModeChange only sets Enabled flags on
 * entity fields and sends no matrix command itself.
 */
using OxygenEngine.Model;
using OxygenEngine.Model.Settings;
using OxygenEngine.Plugins.Engine.Interfaces;
using OxygenEngine.Model.Sources;
using System;
using System.Collections.Generic;
using OxygenProxy.Logger;
using GalvoRo;
using OxygenUpdater;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using OxygenProxy.Models;
using OxygenProxy.Models.Interfaces;
using System.Diagnostics;
using System.Timers;

namespace OxygenEngine.Plugins.Engine.TaltavioDSP
{
	public partial class TaltavioDSPEngine3500D : AbstractTaltavioDSPEngine, IOxygen3500Engine
	{
		/// <summary>
		/// Mutes every output for every input by sending one shared list of levels per input index,
		/// then clears the local matrix. Each device command carries a whole row: one source across
		/// all outputs.
		/// </summary>
		public override void ResetMatrix()
        {
			// One entry per output, so the list length always equals outGainData.Count. If there
			// are no outputs, an empty list is sent for each input.
			var outputLevelData = new List<int>();

            for (int i = 0; i < outGainData.Count; i++)
            {
				// The muted level is scaled by 1000 and the cast truncates toward zero. For
				// example, a level of -60.5 becomes -60500 and -60.0004 becomes -60000.
				outputLevelData.Add((int)(1000 * EngineHelper.MutedBLevel));
			}
			// The same outputLevelData instance is reused for every input index, from 0 to
			// inGainData.Count - 1. The index is a short, as SendMainMatrixCommand's source
			// argument takes it.
			for (short i = 0; i < inGainData.Count; i++)
			{
                SendMainMatrixCommand(OxygenProtocolMatrixSubfunction.source_on_outputs, i, outputLevelData);
				// This runs once per input, after that input's command. If inGainData is empty, no
				// command is sent and bigMatrix is not cleared.
				bigMatrix.RemoveAllEntities();
			}
		}

		/// <summary>
		/// Order matters here: both entities are enabled first, then the gain is stored in
		/// bigMatrix, then the source's row is sent. The send takes only the source, not the gain,
		/// so it has to follow the store for the new value to go out.
		/// </summary>
		public override void SetAudioMatrixCross(Source source, IMixerEntity output, double gainValue)
		{
			SetEntityEnabled(source, true);
			SetEntityEnabled(output, true);
			this.bigMatrix.SetSourceOutput(source, output, gainValue);
			this.SendMainMatrixCommandSourceOnOutputs(source);
			// The gain is logged with two decimals, so 0.756 appears as 0.76. The stored value is
			// not rounded.
			OxygenProxy.Logger.EngineLogger.AddLog(ENUM_LogType.Debug, $"Set matrix cross source={source.Guid} output={output.Guid} gain={gainValue:0.00}");
        }

        /// <summary>
        /// Reads only from bigMatrix's cache and does not query the device. The key is the pair
        /// (source as IBusInputEntity, output), so a Source that does not implement IBusInputEntity
        /// makes the cast throw InvalidCastException.
        /// </summary>
        public override double GetAudioMatrixCross(Source source, IMixerEntity output)
        {
			// The lookup needs the exact pair, so a source that was set on one output still misses
			// here for any other output.
			if(!this.bigMatrix.SourceOutputCache.TryGetValue(((IBusInputEntity)source, output), out StereoGainValue value))
            {
				// A pair that is absent from the cache raises a plain Exception rather than
				// returning a default gain, so callers must handle it or read only pairs that have
				// been set.
				throw new Exception("Source not found in matrix cache");
			}
			// Returns a single mono value from the stored stereo gain, so any left/right
			// difference is not visible through this method.
			return value.MonoValue;
		}

		/// <summary>
		/// Each block compares one mode setting with enum values and enables the entities that
		/// match. Entities for the other choices of that setting are disabled, because their
		/// comparisons are false. A mode value not named in a block disables every entity in that
		/// block.
		/// </summary>
		public override void AudioInputModeChange(AudioSettingsInputMode inputMode)
		{
			this.stereo1.Enabled = inputMode.Line1Mode_3500 == InputMode3500Line1.stereo;
			this.mono1.Enabled = inputMode.Line1Mode_3500 == InputMode3500Line1.twoMono;
			this.mono2.Enabled = inputMode.Line1Mode_3500 == InputMode3500Line1.twoMono;
			this.mic4.Enabled = inputMode.Line1Mode_3500 == InputMode3500Line1.twoMic;
			this.mic5.Enabled = inputMode.Line1Mode_3500 == InputMode3500Line1.twoMic;
			this.stereo2.Enabled = inputMode.Line2Mode_3500 == InputMode3500Line2.stereo;
			this.mono3.Enabled = inputMode.Line2Mode_3500 == InputMode3500Line2.twoMono;
			this.mono4.Enabled = inputMode.Line2Mode_3500 == InputMode3500Line2.twoMono;
			this.telco3.Enabled = inputMode.Line2Mode_3500 == InputMode3500Line2.twoTelco;
			this.telco4.Enabled = inputMode.Line2Mode_3500 == InputMode3500Line2.twoTelco;
			this.stereo3.Enabled = inputMode.Line3Mode_3500 == InputMode3500Line3.stereo;
			this.mono5.Enabled = inputMode.Line3Mode_3500 == InputMode3500Line3.twoMono;
			this.mono6.Enabled = inputMode.Line3Mode_3500 == InputMode3500Line3.twoMono;
			this.telco5.Enabled = inputMode.Line3Mode_3500 == InputMode3500Line3.twoTelco;
			this.telco6.Enabled = inputMode.Line3Mode_3500 == InputMode3500Line3.twoTelco;
			bool isStereo = inputMode.Line4Mode_3500 == InputMode3500Line4.stereo;
			if (isStereo)
			{
				this.bluetooth1.Enabled = false;
				this.stereo4.Enabled = true;
			}
			else
			{
				this.stereo4.Enabled = false;
				this.bluetooth1.Enabled = true;
			}
			// USB 1 is also either/or: digital enables digital1, and any other value enables usb1.
			// One of the two is always enabled.
			bool flag4 = inputMode.Usb1Mode_3500 == InputMode3500Usb1.digital;
			if (flag4)
			{
				this.usb1.Enabled = false;
				this.digital1.Enabled = true;
			}
			else
			{
				this.digital1.Enabled = false;
				this.usb1.Enabled = true;
			}
			// A single Tel1 setting drives the input and output entities together. telco1 matches
			// outTelco1 and telephone1 matches outTelephone1, and a value that is neither disables
			// all four.
			this.telco1.Enabled = inputMode.Tel1Mode_3500 == InputMode3500Tel1.telco;
			this.outTelco1.Enabled = inputMode.Tel1Mode_3500 == InputMode3500Tel1.telco;
			this.telephone1.Enabled = inputMode.Tel1Mode_3500 == InputMode3500Tel1.telephone;
			this.outTelephone1.Enabled = inputMode.Tel1Mode_3500 == InputMode3500Tel1.telephone;
			this.stereo5.Enabled = inputMode.Line5Mode_3500 == InputMode3500Line5.stereo;
			this.mono7.Enabled = inputMode.Line5Mode_3500 == InputMode3500Line5.twoMono;
			this.mono8.Enabled = inputMode.Line5Mode_3500 == InputMode3500Line5.twoMono;
			this.mic9.Enabled = inputMode.Line5Mode_3500 == InputMode3500Line5.twoMic;
			this.mic10.Enabled = inputMode.Line5Mode_3500 == InputMode3500Line5.twoMic;
			this.stereo6.Enabled = inputMode.Line6Mode_3500 == InputMode3500Line6.stereo;
			this.mono9.Enabled = inputMode.Line6Mode_3500 == InputMode3500Line6.twoMono;
			this.mono10.Enabled = inputMode.Line6Mode_3500 == InputMode3500Line6.twoMono;
			this.telco7.Enabled = inputMode.Line6Mode_3500 == InputMode3500Line6.twoTelco;
			this.telco8.Enabled = inputMode.Line6Mode_3500 == InputMode3500Line6.twoTelco;
			this.stereo7.Enabled = inputMode.Line7Mode_3500 == InputMode3500Line7.stereo;
			this.mono11.Enabled = inputMode.Line7Mode_3500 == InputMode3500Line7.twoMono;
			this.mono12.Enabled = inputMode.Line7Mode_3500 == InputMode3500Line7.twoMono;
			this.telco9.Enabled = inputMode.Line7Mode_3500 == InputMode3500Line7.twoTelco;
			this.telco10.Enabled = inputMode.Line7Mode_3500 == InputMode3500Line7.twoTelco;
			isStereo = (inputMode.Line8Mode_3500 == InputMode3500Line8.stereo);
			if (isStereo)
			{
				this.bluetooth2.Enabled = false;
				this.stereo8.Enabled = true;
			}
			else
			{
				this.stereo8.Enabled = false;
				this.bluetooth2.Enabled = true;
			}
			// USB 3 follows the USB 1 rule, choosing between digital2 and usb3.
			flag4 = (inputMode.Usb3Mode_3500 == InputMode3500Usb3.digital);
			if (flag4)
			{
				this.usb3.Enabled = false;
				this.digital2.Enabled = true;
			}
			else
			{
				this.digital2.Enabled = false;
				this.usb3.Enabled = true;
			}
			// Tel2 mirrors Tel1, pairing telco2 with outTelco2 and telephone2 with outTelephone2.
			this.telco2.Enabled = inputMode.Tel2Mode_3500 == InputMode3500Tel2.telco;
			this.outTelco2.Enabled = inputMode.Tel2Mode_3500 == InputMode3500Tel2.telco;
			this.telephone2.Enabled = inputMode.Tel2Mode_3500 == InputMode3500Tel2.telephone;
			this.outTelephone2.Enabled = inputMode.Tel2Mode_3500 == InputMode3500Tel2.telephone;
			// These flags are reassigned for each of the eight analog outputs, so they hold no
			// state from one block to the next.
			bool flag1;
			bool flag2;
            bool flag3;
			// Analog 1
			flag1 = (inputMode.OutAnalog1Mode_3500 != OutputMode3500OutAnalog.stereo);
			// Any mode other than stereo splits analog output 1 into separate left and right
			// entities and disables the combined one.
			if (flag1)
			{
				this.outAnalog1.Enabled = false;
				this.outAnalog1Left.Enabled = true;
				this.outAnalog1Right.Enabled = true;
			}
			else
			{
				// In this branch the mode equals stereo, so the inner test always passes. The
				// combined entity is enabled and both halves are disabled, so exactly one form
				// stays active.
				flag2 = (inputMode.OutAnalog1Mode_3500 == OutputMode3500OutAnalog.stereo);
				flag3 = flag2;
				if (flag3)
				{
					this.outAnalog1Left.Enabled = false;
					this.outAnalog1Right.Enabled = false;
					this.outAnalog1.Enabled = true;
				}
			}
			// Analog 2
			flag1 = (inputMode.OutAnalog2Mode_3500 != OutputMode3500OutAnalog.stereo);
			// Analog outputs 2 to 8 repeat the output 1 rule, each reading its own
			// OutAnalogNMode_3500 setting and toggling its own three entities.
			if (flag1)
			{
				this.outAnalog2.Enabled = false;
				this.outAnalog2Left.Enabled = true;
				this.outAnalog2Right.Enabled = true;
			}
			else
			{
				flag2 = (inputMode.OutAnalog2Mode_3500 == OutputMode3500OutAnalog.stereo);
				flag3 = flag2;
				if (flag3)
				{
					this.outAnalog2Left.Enabled = false;
					this.outAnalog2Right.Enabled = false;
					this.outAnalog2.Enabled = true;
				}
			}
			// Analog 3
			flag1 = (inputMode.OutAnalog3Mode_3500 != OutputMode3500OutAnalog.stereo);
			if (flag1)
			{
				this.outAnalog3.Enabled = false;
				this.outAnalog3Left.Enabled = true;
				this.outAnalog3Right.Enabled = true;
			}
			else
			{
				flag2 = (inputMode.OutAnalog3Mode_3500 == OutputMode3500OutAnalog.stereo);
				flag3 = flag2;
				if (flag3)
				{
					this.outAnalog3Left.Enabled = false;
					this.outAnalog3Right.Enabled = false;
					this.outAnalog3.Enabled = true;
				}
			}
			// Analog 4
			flag1 = (inputMode.OutAnalog4Mode_3500 != OutputMode3500OutAnalog.stereo);
			// Output 4: a non-stereo mode enables outAnalog4Left and outAnalog4Right and disables
			// outAnalog4.
			if (flag1)
			{
				this.outAnalog4.Enabled = false;
				this.outAnalog4Left.Enabled = true;
				this.outAnalog4Right.Enabled = true;
			}
			else
			{
				flag2 = (inputMode.OutAnalog4Mode_3500 == OutputMode3500OutAnalog.stereo);
				flag3 = flag2;
				if (flag3)
				{
					this.outAnalog4Left.Enabled = false;
					this.outAnalog4Right.Enabled = false;
					this.outAnalog4.Enabled = true;
				}
			}
			// Analog 5
			flag1 = (inputMode.OutAnalog5Mode_3500 != OutputMode3500OutAnalog.stereo);
			if (flag1)
			{
				this.outAnalog5.Enabled = false;
				this.outAnalog5Left.Enabled = true;
				this.outAnalog5Right.Enabled = true;
			}
			else
			{
				flag2 = (inputMode.OutAnalog5Mode_3500 == OutputMode3500OutAnalog.stereo);
				flag3 = flag2;
				if (flag3)
				{
					this.outAnalog5Left.Enabled = false;
					this.outAnalog5Right.Enabled = false;
					this.outAnalog5.Enabled = true;
				}
			}
			// Analog 6
			flag1 = (inputMode.OutAnalog6Mode_3500 != OutputMode3500OutAnalog.stereo);
			// Output 6 follows the same rule. The three outAnalog6 entities are never all enabled
			// at once.
			if (flag1)
			{
				this.outAnalog6.Enabled = false;
				this.outAnalog6Left.Enabled = true;
				this.outAnalog6Right.Enabled = true;
			}
			else
			{
				flag2 = (inputMode.OutAnalog6Mode_3500 == OutputMode3500OutAnalog.stereo);
				flag3 = flag2;
				if (flag3)
				{
					this.outAnalog6Left.Enabled = false;
					this.outAnalog6Right.Enabled = false;
					this.outAnalog6.Enabled = true;
				}
			}
			// Analog 7
			flag1 = (inputMode.OutAnalog7Mode_3500 != OutputMode3500OutAnalog.stereo);
			if (flag1)
			{
				this.outAnalog7.Enabled = false;
				this.outAnalog7Left.Enabled = true;
				this.outAnalog7Right.Enabled = true;
			}
			else
			{
				flag2 = (inputMode.OutAnalog7Mode_3500 == OutputMode3500OutAnalog.stereo);
				flag3 = flag2;
				if (flag3)
				{
					this.outAnalog7Left.Enabled = false;
					this.outAnalog7Right.Enabled = false;
					this.outAnalog7.Enabled = true;
				}
			}
			// Analog 8
			flag1 = (inputMode.OutAnalog8Mode_3500 != OutputMode3500OutAnalog.stereo);
			// Output 8 is the last analog block. Dante entities are handled only in the product
			// check below.
			if (flag1)
			{
				this.outAnalog8.Enabled = false;
				this.outAnalog8Left.Enabled = true;
				this.outAnalog8Right.Enabled = true;
			}
			else
			{
				flag2 = (inputMode.OutAnalog8Mode_3500 == OutputMode3500OutAnalog.stereo);
				flag3 = flag2;
				if (flag3)
				{
					this.outAnalog8Left.Enabled = false;
					this.outAnalog8Right.Enabled = false;
					this.outAnalog8.Enabled = true;
				}
			}
			// The Dante fields are updated only when the mixer version is compatible with the
			// product checked here. Otherwise every Dante entity keeps whatever Enabled value it
			// already had.
			bool flag5 = SystemHelper.MixerVersion.IsProductCompatible((Product)1408);
			if (flag5)
			{
				// Each Dante channel pair maps to one stereo entity, so for example DanteIn3_4 set
				// to stereo enables dante2.
				this.dante1.Enabled = (inputMode.DanteIn1_2Mode_3500 == InputMode3500Dante1_2.stereo);
				this.dante2.Enabled = (inputMode.DanteIn3_4Mode_3500 == InputMode3500Dante3_4.stereo);
				this.dante3.Enabled = (inputMode.DanteIn5_6Mode_3500 == InputMode3500Dante5_6.stereo);
				this.dante4.Enabled = (inputMode.DanteIn7_8Mode_3500 == InputMode3500Dante7_8.stereo);
				this.dante5.Enabled = (inputMode.DanteIn9_10Mode_3500 == InputMode3500Dante9_10.stereo);
				this.dante6.Enabled = (inputMode.DanteIn11_12Mode_3500 == InputMode3500Dante11_12.stereo);
				this.dante7.Enabled = (inputMode.DanteIn13_14Mode_3500 == InputMode3500Dante13_14.stereo);
				this.dante8.Enabled = (inputMode.DanteIn15_16Mode_3500 == InputMode3500Dante15_16.stereo);
				// Dante outputs read the DanteOut settings but compare them against the same
				// InputMode3500Dante enum types that the inputs use.
				this.outDante1.Enabled = (inputMode.DanteOut1_2Mode_3500 == InputMode3500Dante1_2.stereo);
				this.outDante2.Enabled = (inputMode.DanteOut3_4Mode_3500 == InputMode3500Dante3_4.stereo);
				this.outDante3.Enabled = (inputMode.DanteOut5_6Mode_3500 == InputMode3500Dante5_6.stereo);
				this.outDante4.Enabled = (inputMode.DanteOut7_8Mode_3500 == InputMode3500Dante7_8.stereo);
				this.outDante5.Enabled = (inputMode.DanteOut9_10Mode_3500 == InputMode3500Dante9_10.stereo);
				this.outDante6.Enabled = (inputMode.DanteOut11_12Mode_3500 == InputMode3500Dante11_12.stereo);
				this.outDante7.Enabled = (inputMode.DanteOut13_14Mode_3500 == InputMode3500Dante13_14.stereo);
				this.outDante8.Enabled = (inputMode.DanteOut15_16Mode_3500 == InputMode3500Dante15_16.stereo);
				// In mono mode each channel pair enables two numbered entities, one per channel.
				// DanteIn1_2 drives danteMono1 and danteMono2, and DanteIn15_16 drives danteMono15
				// and danteMono16.
				this.danteMono1.Enabled = (inputMode.DanteIn1_2Mode_3500 == InputMode3500Dante1_2.mono);
				this.danteMono2.Enabled = (inputMode.DanteIn1_2Mode_3500 == InputMode3500Dante1_2.mono);
				this.danteMono3.Enabled = (inputMode.DanteIn3_4Mode_3500 == InputMode3500Dante3_4.mono);
				this.danteMono4.Enabled = (inputMode.DanteIn3_4Mode_3500 == InputMode3500Dante3_4.mono);
				this.danteMono5.Enabled = (inputMode.DanteIn5_6Mode_3500 == InputMode3500Dante5_6.mono);
				this.danteMono6.Enabled = (inputMode.DanteIn5_6Mode_3500 == InputMode3500Dante5_6.mono);
				this.danteMono7.Enabled = (inputMode.DanteIn7_8Mode_3500 == InputMode3500Dante7_8.mono);
				this.danteMono8.Enabled = (inputMode.DanteIn7_8Mode_3500 == InputMode3500Dante7_8.mono);
				this.danteMono9.Enabled = (inputMode.DanteIn9_10Mode_3500 == InputMode3500Dante9_10.mono);
				this.danteMono10.Enabled = (inputMode.DanteIn9_10Mode_3500 == InputMode3500Dante9_10.mono);
				this.danteMono11.Enabled = (inputMode.DanteIn11_12Mode_3500 == InputMode3500Dante11_12.mono);
				this.danteMono12.Enabled = (inputMode.DanteIn11_12Mode_3500 == InputMode3500Dante11_12.mono);
				this.danteMono13.Enabled = (inputMode.DanteIn13_14Mode_3500 == InputMode3500Dante13_14.mono);
				this.danteMono14.Enabled = (inputMode.DanteIn13_14Mode_3500 == InputMode3500Dante13_14.mono);
				this.danteMono15.Enabled = (inputMode.DanteIn15_16Mode_3500 == InputMode3500Dante15_16.mono);
				this.danteMono16.Enabled = (inputMode.DanteIn15_16Mode_3500 == InputMode3500Dante15_16.mono);
				// Output mono entities follow the same numbering, so DanteOut7_8 set to mono
				// enables outDanteMono7 and outDanteMono8.
				this.outDanteMono1.Enabled = (inputMode.DanteOut1_2Mode_3500 == InputMode3500Dante1_2.mono);
				this.outDanteMono2.Enabled = (inputMode.DanteOut1_2Mode_3500 == InputMode3500Dante1_2.mono);
				this.outDanteMono3.Enabled = (inputMode.DanteOut3_4Mode_3500 == InputMode3500Dante3_4.mono);
				this.outDanteMono4.Enabled = (inputMode.DanteOut3_4Mode_3500 == InputMode3500Dante3_4.mono);
				this.outDanteMono5.Enabled = (inputMode.DanteOut5_6Mode_3500 == InputMode3500Dante5_6.mono);
				this.outDanteMono6.Enabled = (inputMode.DanteOut5_6Mode_3500 == InputMode3500Dante5_6.mono);
				this.outDanteMono7.Enabled = (inputMode.DanteOut7_8Mode_3500 == InputMode3500Dante7_8.mono);
				this.outDanteMono8.Enabled = (inputMode.DanteOut7_8Mode_3500 == InputMode3500Dante7_8.mono);
				this.outDanteMono9.Enabled = (inputMode.DanteOut9_10Mode_3500 == InputMode3500Dante9_10.mono);
				this.outDanteMono10.Enabled = (inputMode.DanteOut9_10Mode_3500 == InputMode3500Dante9_10.mono);
				this.outDanteMono11.Enabled = (inputMode.DanteOut11_12Mode_3500 == InputMode3500Dante11_12.mono);
				this.outDanteMono12.Enabled = (inputMode.DanteOut11_12Mode_3500 == InputMode3500Dante11_12.mono);
				this.outDanteMono13.Enabled = (inputMode.DanteOut13_14Mode_3500 == InputMode3500Dante13_14.mono);
				this.outDanteMono14.Enabled = (inputMode.DanteOut13_14Mode_3500 == InputMode3500Dante13_14.mono);
				this.outDanteMono15.Enabled = (inputMode.DanteOut15_16Mode_3500 == InputMode3500Dante15_16.mono);
				this.outDanteMono16.Enabled = (inputMode.DanteOut15_16Mode_3500 == InputMode3500Dante15_16.mono);
				// Telco mode also enables one entity per channel. Because stereo, mono and telco
				// are tested against one setting, a channel pair enables at most one of the three
				// groups.
				this.danteTelco1.Enabled = (inputMode.DanteIn1_2Mode_3500 == InputMode3500Dante1_2.telco);
				this.danteTelco2.Enabled = (inputMode.DanteIn1_2Mode_3500 == InputMode3500Dante1_2.telco);
				this.danteTelco3.Enabled = (inputMode.DanteIn3_4Mode_3500 == InputMode3500Dante3_4.telco);
				this.danteTelco4.Enabled = (inputMode.DanteIn3_4Mode_3500 == InputMode3500Dante3_4.telco);
				this.danteTelco5.Enabled = (inputMode.DanteIn5_6Mode_3500 == InputMode3500Dante5_6.telco);
				this.danteTelco6.Enabled = (inputMode.DanteIn5_6Mode_3500 == InputMode3500Dante5_6.telco);
				this.danteTelco7.Enabled = (inputMode.DanteIn7_8Mode_3500 == InputMode3500Dante7_8.telco);
				this.danteTelco8.Enabled = (inputMode.DanteIn7_8Mode_3500 == InputMode3500Dante7_8.telco);
				this.danteTelco9.Enabled = (inputMode.DanteIn9_10Mode_3500 == InputMode3500Dante9_10.telco);
				this.danteTelco10.Enabled = (inputMode.DanteIn9_10Mode_3500 == InputMode3500Dante9_10.telco);
				this.danteTelco11.Enabled = (inputMode.DanteIn11_12Mode_3500 == InputMode3500Dante11_12.telco);
				this.danteTelco12.Enabled = (inputMode.DanteIn11_12Mode_3500 == InputMode3500Dante11_12.telco);
				this.danteTelco13.Enabled = (inputMode.DanteIn13_14Mode_3500 == InputMode3500Dante13_14.telco);
				this.danteTelco14.Enabled = (inputMode.DanteIn13_14Mode_3500 == InputMode3500Dante13_14.telco);
				this.danteTelco15.Enabled = (inputMode.DanteIn15_16Mode_3500 == InputMode3500Dante15_16.telco);
				this.danteTelco16.Enabled = (inputMode.DanteIn15_16Mode_3500 == InputMode3500Dante15_16.telco);
				// Output telco entities close the Dante mapping. The 16 output channels follow the
				// same pair-to-entity numbering as the inputs.
				this.outDanteTelco1.Enabled = (inputMode.DanteOut1_2Mode_3500 == InputMode3500Dante1_2.telco);
				this.outDanteTelco2.Enabled = (inputMode.DanteOut1_2Mode_3500 == InputMode3500Dante1_2.telco);
				this.outDanteTelco3.Enabled = (inputMode.DanteOut3_4Mode_3500 == InputMode3500Dante3_4.telco);
				this.outDanteTelco4.Enabled = (inputMode.DanteOut3_4Mode_3500 == InputMode3500Dante3_4.telco);
				this.outDanteTelco5.Enabled = (inputMode.DanteOut5_6Mode_3500 == InputMode3500Dante5_6.telco);
				this.outDanteTelco6.Enabled = (inputMode.DanteOut5_6Mode_3500 == InputMode3500Dante5_6.telco);
				this.outDanteTelco7.Enabled = (inputMode.DanteOut7_8Mode_3500 == InputMode3500Dante7_8.telco);
				this.outDanteTelco8.Enabled = (inputMode.DanteOut7_8Mode_3500 == InputMode3500Dante7_8.telco);
				this.outDanteTelco9.Enabled = (inputMode.DanteOut9_10Mode_3500 == InputMode3500Dante9_10.telco);
				this.outDanteTelco10.Enabled = (inputMode.DanteOut9_10Mode_3500 == InputMode3500Dante9_10.telco);
				this.outDanteTelco11.Enabled = (inputMode.DanteOut11_12Mode_3500 == InputMode3500Dante11_12.telco);
				this.outDanteTelco12.Enabled = (inputMode.DanteOut11_12Mode_3500 == InputMode3500Dante11_12.telco);
				this.outDanteTelco13.Enabled = (inputMode.DanteOut13_14Mode_3500 == InputMode3500Dante13_14.telco);
				this.outDanteTelco14.Enabled = (inputMode.DanteOut13_14Mode_3500 == InputMode3500Dante13_14.telco);
				this.outDanteTelco15.Enabled = (inputMode.DanteOut15_16Mode_3500 == InputMode3500Dante15_16.telco);
				this.outDanteTelco16.Enabled = (inputMode.DanteOut15_16Mode_3500 == InputMode3500Dante15_16.telco);
			}
		}
	}
}
