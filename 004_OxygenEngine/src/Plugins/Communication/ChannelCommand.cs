/*
 * Turns a CH text command into reads and writes on one fader channel of a SurfaceObserver's mixer.
 * The constructor validates the channel number and the optional property name, then fills Keys
 * with the dotted model paths the command covers: one path when a property is named, eleven for
 * the bare "CH n" form. Get reads values straight from FaderChannels[index], and Set sends most
 * changes through the observer's fader and button handlers. TryFormatValue maps a changed model
 * path back to the reply key, using the same key naming and "1"/"0" encoding as Get. Clone runs
 * the constructor again on new parameters and copies Action and Value.
 */
namespace OxygenEngine.Plugins.Communication
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;

    using GalvoRo.Protocols.Easy;

    using OxygenEngine.Model;

    using OxygenProxy.Logger;

    /// <summary>
    /// The channel command.
    /// </summary>
    [Description("CH [1..n] [GAIN | ON | SRC_A | SRC_B | PGM | PFL | AUX1 | AUX2 | SUB | CHB | F1 ] [? | + | - | ={value}]")]
    public class ChannelCommand : IEasyMixerCommand
    {
        /// <inheritdoc />
        public string Name => "CH";

        /// <inheritdoc />
        public string Command { get; set; }

        /// <inheritdoc />
        public EasyAction Action { get; set; }

        /// <inheritdoc />
        public List<string> Keys { get; }

        /// <inheritdoc />
        public bool IsInvalid { get; private set; }

        /// <inheritdoc />
        public string Value { get; set; }

        /// <inheritdoc />
        public override string ToString()
        {
            // The index shown is -1 when no parameters were given, and 0 when the first parameter
            // was not a number, because TryParse writes 0 on failure.
            return string.Format("{0} {1} > return the channel {1} of the device.", this.Name, this.index);
        }
        /// <summary>
        /// The index.
        /// </summary>
        private int index = -1;

        /// <summary>
        /// The prop.
        /// </summary>
        private string prop = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="ChannelCommand"/> class.
        /// </summary>
        /// <param name="parms">
        /// The parms.
        /// </param>
        [ExcludeFromCodeCoverage]
        public ChannelCommand(params string[] parms)
        {
            // Keys is created before any validation, so callers can read it even on an invalid
            // command.
            this.Keys = new List<string>();

            this.prop = string.Empty;

            // Without parameters there is no channel number, so null or empty input is invalid.
            if ((parms == null) || (parms.Length == 0))
            {
                this.IsInvalid = true;
                return;
            }

            // TryParse writes directly into the field; on failure it leaves index at 0.
            if (!int.TryParse(parms[0].Trim(), out this.index))
            {
                this.IsInvalid = true;
                return;
            }

            // Channel numbers start at 1, so zero and negatives are rejected; Get and Set also
            // require index to be below FaderChannels.Count.
            if (this.index <= 0)
            {
                this.IsInvalid = true;
                return;
            }

            // Exactly two parameters mean that a single property is named after the channel
            // number.
            if (parms.Length == 2)
            {
                // Upper-casing lets "gain" and "Gain" match the ordinal comparisons that follow.
                this.prop = parms[1].Trim().ToUpper();
                // The non-short-circuit & evaluates every comparison; IsInvalid is true only when
                // the name matches none of the eleven listed properties.
                this.IsInvalid = (String.Compare(this.prop, "GAIN", StringComparison.Ordinal) != 0)
                                 & (String.Compare(this.prop, "ON", StringComparison.Ordinal) != 0)
                                 & (String.Compare(this.prop, "SRC_A", StringComparison.Ordinal) != 0)
                                 & (String.Compare(this.prop, "SRC_B", StringComparison.Ordinal) != 0)
                                 & (String.Compare(this.prop, "PGM", StringComparison.Ordinal) != 0)
                                 & (String.Compare(this.prop, "AUX1", StringComparison.Ordinal) != 0)
                                 & (String.Compare(this.prop, "AUX2", StringComparison.Ordinal) != 0)
                                 & (String.Compare(this.prop, "SUB", StringComparison.Ordinal) != 0)
                                 & (String.Compare(this.prop, "PFL", StringComparison.Ordinal) != 0)
                                 & (String.Compare(this.prop, "CHB", StringComparison.Ordinal) != 0)
                                 & (String.Compare(this.prop, "F1", StringComparison.Ordinal) != 0);


                // Each accepted name adds exactly one model path, so "CH 3 PFL" yields Keys =
                // [".FaderChannels.3.Pfl"]. An unknown name adds nothing and leaves Keys empty.
                if (String.Compare(this.prop, "GAIN", StringComparison.Ordinal) == 0)
                    this.Keys.Add(String.Format(".FaderChannels.{0}.Gain", this.index));
                else if (String.Compare(this.prop, "ON", StringComparison.Ordinal) == 0)
                    this.Keys.Add(String.Format(".FaderChannels.{0}.Start", this.index));
                else if (String.Compare(this.prop, "SRC_A", StringComparison.Ordinal) == 0)
                    this.Keys.Add(String.Format(".FaderChannels.{0}.SelectedSourceA_guid", this.index));
                else if (String.Compare(this.prop, "SRC_B", StringComparison.Ordinal) == 0)
                    this.Keys.Add(String.Format(".FaderChannels.{0}.SelectedSourceB_guid", this.index));
                else if (String.Compare(this.prop, "PFL", StringComparison.Ordinal) == 0)
                    this.Keys.Add(String.Format(".FaderChannels.{0}.Pfl", this.index));
                else if (String.Compare(this.prop, "PGM", StringComparison.Ordinal) == 0)
                    this.Keys.Add(String.Format(".FaderChannels.{0}.Pgm", this.index));
                else if (String.Compare(this.prop, "AUX1", StringComparison.Ordinal) == 0)
                    this.Keys.Add(String.Format(".FaderChannels.{0}.Aux1", this.index));
                else if (String.Compare(this.prop, "AUX2", StringComparison.Ordinal) == 0)
                    this.Keys.Add(String.Format(".FaderChannels.{0}.Aux2", this.index));
                else if (String.Compare(this.prop, "SUB", StringComparison.Ordinal) == 0)
                    this.Keys.Add(String.Format(".FaderChannels.{0}.Sub", this.index));
                else if (String.Compare(this.prop, "CHB", StringComparison.Ordinal) == 0)
                    this.Keys.Add(String.Format(".FaderChannels.{0}.ChB", this.index));
                else if (String.Compare(this.prop, "F1", StringComparison.Ordinal) == 0)
                    this.Keys.Add(String.Format(".FaderChannels.{0}.ActiveSourceF1", this.index));
            }
            else if (parms.Length > 2)
            {
                // More than two parameters is rejected, and Keys stays empty.
                this.IsInvalid = true;
                return;
            }
            else
            {
                // The bare form covers all eleven paths. Set later refuses this form because Keys
                // then holds more than one entry.
                this.Keys.Add(String.Format(".FaderChannels.{0}.Gain", this.index));
                this.Keys.Add(String.Format(".FaderChannels.{0}.Start", this.index));
                this.Keys.Add(String.Format(".FaderChannels.{0}.SelectedSourceA_guid", this.index));
                this.Keys.Add(String.Format(".FaderChannels.{0}.SelectedSourceB_guid", this.index));
                this.Keys.Add(String.Format(".FaderChannels.{0}.Pgm", this.index));
                this.Keys.Add(String.Format(".FaderChannels.{0}.Pfl", this.index));
                this.Keys.Add(String.Format(".FaderChannels.{0}.Aux1", this.index));
                this.Keys.Add(String.Format(".FaderChannels.{0}.Aux2", this.index));
                this.Keys.Add(String.Format(".FaderChannels.{0}.Sub", this.index));
                this.Keys.Add(String.Format(".FaderChannels.{0}.ChB", this.index));
                this.Keys.Add(String.Format(".FaderChannels.{0}.ActiveSourceF1", this.index));
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChannelCommand"/> class.
        /// </summary>
        public ChannelCommand()
            : this(null)
        {
        }

        /// <inheritdoc />
        public bool TryFormatValue(string name, object value, out KeyValuePair<string, string> result)
        {
            // result starts as an empty pair, so every false return still leaves a defined out
            // value.
            result = new KeyValuePair<string, string>();

            // A null value or an empty name cannot be formatted.
            if (value == null) return false;
            if (string.IsNullOrEmpty(name)) return false;

            // When a property was named, propName stays empty and the pair key is string.Empty,
            // matching Get's single-value reply. In the bare form it becomes the command label,
            // such as "GAIN", matching Get's multi-key reply.
            string propName = string.Empty;
            // name is compared with paths built from this instance's index, so a change on another
            // channel falls through to false.
            if (String.Compare(String.Format(".FaderChannels.{0}.Gain", this.index), name) == 0)
            {
                if (string.IsNullOrEmpty(this.prop)) propName = "GAIN";
                // Gain must arrive boxed as a double and is written with the invariant culture, so
                // -12.5 becomes "-12.5".
                result = new KeyValuePair<string, string>(propName, ((double)value).ToString(CultureInfo.InvariantCulture));
            }
            else if (String.Compare(String.Format(".FaderChannels.{0}.Start", this.index), name) == 0)
            {
                if (string.IsNullOrEmpty(this.prop)) propName = "ON";
                // Boolean properties are encoded as "1" or "0", the same encoding Get produces and
                // Set reads.
                result = new KeyValuePair<string, string>(propName, (bool)value ? "1" : "0");
            }
            else if (String.Compare(String.Format(".FaderChannels.{0}.SelectedSourceA_guid", this.index), name) == 0)
            {
                if (string.IsNullOrEmpty(this.prop)) propName = "SRC_A";
                // Source selections are passed through as text via ToString.
                result = new KeyValuePair<string, string>(propName, value.ToString());
            }
            else if (String.Compare(String.Format(".FaderChannels.{0}.SelectedSourceB_guid", this.index), name) == 0)
            {
                if (string.IsNullOrEmpty(this.prop)) propName = "SRC_B";
                result = new KeyValuePair<string, string>(propName, value.ToString());
            }
            else if (String.Compare(String.Format(".FaderChannels.{0}.Pgm", this.index), name) == 0)
            {
                if (string.IsNullOrEmpty(this.prop)) propName = "PGM";
                result = new KeyValuePair<string, string>(propName, (bool)value ? "1" : "0");
            }
            else if (String.Compare(String.Format(".FaderChannels.{0}.Pfl", this.index), name) == 0)
            {
                if (string.IsNullOrEmpty(this.prop)) propName = "PFL";
                result = new KeyValuePair<string, string>(propName, (bool)value ? "1" : "0");
            }
            else if (String.Compare(String.Format(".FaderChannels.{0}.Aux1", this.index), name) == 0)
            {
                if (string.IsNullOrEmpty(this.prop)) propName = "AUX1";
                result = new KeyValuePair<string, string>(propName, (bool)value ? "1" : "0");
            }
            else if (String.Compare(String.Format(".FaderChannels.{0}.Aux2", this.index), name) == 0)
            {
                if (string.IsNullOrEmpty(this.prop)) propName = "AUX2";
                result = new KeyValuePair<string, string>(propName, (bool)value ? "1" : "0");
            }
            else if (String.Compare(String.Format(".FaderChannels.{0}.Sub", this.index), name) == 0)
            {
                if (string.IsNullOrEmpty(this.prop)) propName = "SUB";
                result = new KeyValuePair<string, string>(propName, (bool)value ? "1" : "0");
            }
            else if (String.Compare(String.Format(".FaderChannels.{0}.ChB", this.index), name) == 0)
            {
                if (string.IsNullOrEmpty(this.prop)) propName = "CHB";
                result = new KeyValuePair<string, string>(propName, (bool)value ? "1" : "0");
            }
            else if (String.Compare(String.Format(".FaderChannels.{0}.ActiveSourceF1", this.index), name) == 0)
            {
                if (string.IsNullOrEmpty(this.prop)) propName = "F1";
                result = new KeyValuePair<string, string>(propName, (bool)value ? "1" : "0");
            }
            else return false;

            // Reached only when one of the eleven paths matched.
            return true;
        }

        /// <inheritdoc />
        public bool Get(SurfaceObserver s, out Dictionary<string, string> reply)
        {
            // reply is assigned before any guard, so it is never null on return, even on failure.
            reply = new Dictionary<string, string>();
            bool retValue = false;

            if (s == null)
            {
                return retValue;
            }

            // Each missing link in the chain s.Mixer.FaderChannels ends the call with false and an
            // empty reply.
            if (s.Mixer == null)
            {
                return retValue;
            }

            if (s.Mixer.FaderChannels == null)
            {
                return retValue;
            }

            // Valid indices run from 1 to Count - 1; with Count = 8, "CH 8" returns false here.
            // The non-short-circuit | evaluates both conditions.
            if (s.Mixer.FaderChannels.Count <= this.index | this.index <= 0)
            {
                return retValue;
            }

            // A named property produces one entry under an empty key; the final else branch
            // handles the bare form, where prop is empty.
            if (String.Compare(this.prop, "GAIN", StringComparison.Ordinal) == 0)
            {
                reply.Add(string.Empty, s.Mixer.FaderChannels[this.index].Gain.ToString(CultureInfo.InvariantCulture));
            }
            else if (String.Compare(this.prop, "ON", StringComparison.Ordinal) == 0)
            {
                reply.Add(string.Empty, s.Mixer.FaderChannels[this.index].Start ? "1" : "0");
            }
            else if (String.Compare(this.prop, "SRC_A", StringComparison.Ordinal) == 0)
            {
                reply.Add(
                    string.Empty,
                    s.Mixer.FaderChannels[this.index].SelectedSourceA_guid);
            }
            else if (String.Compare(this.prop, "SRC_B", StringComparison.Ordinal) == 0)
            {
                reply.Add(
                    string.Empty,
                    s.Mixer.FaderChannels[this.index].SelectedSourceB_guid);
            }
            else if (String.Compare(this.prop, "PGM", StringComparison.Ordinal) == 0)
            {
                // PGM, AUX1, AUX2 and SUB are read as bus assignments through IsBusEnable, while
                // PFL, CHB and F1 are read from channel fields.
                reply.Add(string.Empty, s.Mixer.FaderChannels[this.index].IsBusEnable("PGM") ? "1" : "0");
            }
            else if (String.Compare(this.prop, "AUX1", StringComparison.Ordinal) == 0)
            {
                reply.Add(
                    string.Empty,
                    s.Mixer.FaderChannels[this.index].IsBusEnable("AUX1") ? "1" : "0");
            }
            else if (String.Compare(this.prop, "AUX2", StringComparison.Ordinal) == 0)
            {
                reply.Add(
                    string.Empty,
                    s.Mixer.FaderChannels[this.index].IsBusEnable("AUX2") ? "1" : "0");
            }
            else if (String.Compare(this.prop, "SUB", StringComparison.Ordinal) == 0)
            {
                reply.Add(string.Empty, s.Mixer.FaderChannels[this.index].IsBusEnable("SUB") ? "1" : "0");
            }
            else if (String.Compare(this.prop, "PFL", StringComparison.Ordinal) == 0)
            {
                reply.Add(string.Empty, s.Mixer.FaderChannels[this.index].Pfl ? "1" : "0");
            }
            else if (String.Compare(this.prop, "CHB", StringComparison.Ordinal) == 0)
            {
                reply.Add(string.Empty, s.Mixer.FaderChannels[this.index].ChB ? "1" : "0");
            }
            else if (String.Compare(this.prop, "F1", StringComparison.Ordinal) == 0)
            {
                reply.Add(string.Empty, s.Mixer.FaderChannels[this.index].ActiveSourceF1 ? "1" : "0");
            }
            else
            {
                // In the bare form the reply holds one entry per property, keyed by the command
                // names in the same order as Keys.
                reply.Add("GAIN", s.Mixer.FaderChannels[this.index].Gain.ToString(CultureInfo.InvariantCulture));
                reply.Add("ON", s.Mixer.FaderChannels[this.index].Start ? "1" : "0");
                reply.Add(
                    "SRC_A",
                    s.Mixer.FaderChannels[this.index].SelectedSourceA_guid);
                reply.Add(
                    "SRC_B",
                    s.Mixer.FaderChannels[this.index].SelectedSourceB_guid);
                reply.Add("PGM", s.Mixer.FaderChannels[this.index].IsBusEnable("PGM") ? "1" : "0");
                reply.Add("PFL", s.Mixer.FaderChannels[this.index].Pfl ? "1" : "0");
                reply.Add(
                    "AUX1",
                    s.Mixer.FaderChannels[this.index].IsBusEnable("AUX1") ? "1" : "0");
                reply.Add(
                    "AUX2",
                    s.Mixer.FaderChannels[this.index].IsBusEnable("AUX2") ? "1" : "0");
                reply.Add("SUB", s.Mixer.FaderChannels[this.index].IsBusEnable("SUB") ? "1" : "0");
                reply.Add("CHB", s.Mixer.FaderChannels[this.index].ChB ? "1" : "0");
                reply.Add("F1", s.Mixer.FaderChannels[this.index].ActiveSourceF1 ? "1" : "0");
            }

            // There is no try/catch in Get, so exceptions raised while reading the channel reach
            // the caller.
            retValue = true;

            return retValue;
        }

        /// <inheritdoc />
        public bool Set(SurfaceObserver s)
        {
            bool retValue = false;

            // Same guard chain and index range as Get.
            if (s == null) return retValue;
            if (s.Mixer == null) return retValue;
            if (s.Mixer.FaderChannels == null) return retValue;

            if (s.Mixer.FaderChannels.Count <= this.index | this.index <= 0) return retValue;
            // A write needs exactly one target, so the bare form with eleven keys returns false
            // here.
            if (this.Keys == null || this.Keys.Count > 1) return retValue;

            try
            {
                if (String.Compare(this.prop, "GAIN", StringComparison.Ordinal) == 0)
                {
                    // An unparsable gain returns false and leaves the fader unchanged; parsing
                    // uses the invariant culture.
                    double value = double.NaN;
                    if (!double.TryParse(this.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out value)) return retValue;
                    // Gain goes through the observer's fader handler rather than a direct write to
                    // the channel field.
                    s.FaderLevelChange(this.index, value);
                }
                else if (String.Compare(this.prop, "ON", StringComparison.Ordinal) == 0)
                {
                    // Toggles treat only the exact text "1" as true; "0", "true" or null all mean
                    // false.
                    s.ButtonOnStartPress(this.index, this.Value == "1");
                }
                else if (String.Compare(this.prop, "SRC_A", StringComparison.Ordinal) == 0)
                {
                    // Source selections are written directly onto the channel model, bypassing the
                    // observer's handlers.
                    s.Mixer.FaderChannels[this.index].SelectedSourceA_guid = this.Value;
                }
                else if (String.Compare(this.prop, "SRC_B", StringComparison.Ordinal) == 0)
                {
                    s.Mixer.FaderChannels[this.index].SelectedSourceB_guid = this.Value;
                }
                else if (String.Compare(this.prop, "PGM", StringComparison.Ordinal) == 0)
                {
                    // The PGM and SUB handlers take a leading argument, passed as null here.
                    s.ButtonPgmPress(null, this.index, this.Value == "1");
                }
                else if (String.Compare(this.prop, "PFL", StringComparison.Ordinal) == 0)
                {
                    s.ButtonPflPress(this.index, this.Value == "1");
                }
                else if (String.Compare(this.prop, "AUX1", StringComparison.Ordinal) == 0)
                {
                    // AUX1 and AUX2 share one handler and are told apart by the bus name passed to
                    // it.
                    s.ButtonAuxPress(this.index, "AUX1", this.Value == "1");
                }
                else if (String.Compare(this.prop, "AUX2", StringComparison.Ordinal) == 0)
                {
                    s.ButtonAuxPress(this.index, "AUX2", this.Value == "1");
                }
                else if (String.Compare(this.prop, "SUB", StringComparison.Ordinal) == 0)
                {
                    s.ButtonSubPress(null, this.index, this.Value == "1");
                }
                else if (String.Compare(this.prop, "CHB", StringComparison.Ordinal) == 0)
                {
                    s.ButtonChBPress(this.index, this.Value == "1");
                }
                else if (String.Compare(this.prop, "F1", StringComparison.Ordinal) == 0)
                {
                    // F1 expects an integer Value; non-numeric text returns false before the
                    // handler is called.
                    int bt = 0;
                    if (!int.TryParse(this.Value, out bt)) return retValue;
                    s.ButtonFPress(null, this.index, bt);
                }

                // Reached once the selected branch has returned without throwing.
                retValue = true;
            }
            catch (Exception e)
            {
                // Any exception from the observer or the channel is logged, and the method returns
                // false.
                EngineLogger.AddLog(
                    GalvoRo.ENUM_LogType.Error,
                    "OxygenEasyCommunication set channel command error: " + e.Message);
            }

            return retValue;
        }

        /// <inheritdoc />
        public IEasyCommand Clone(params string[] parms)
        {
            // The constructor parses the parameters again, so index, prop and Keys are rebuilt for
            // the new channel.
            ChannelCommand ret = new ChannelCommand(parms);
            ret.Action = this.Action;
            ret.Value = this.Value;

            return ret;
        }
    }
}
