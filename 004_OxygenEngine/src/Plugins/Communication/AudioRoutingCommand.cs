/*
 * Parses a ROUTING text command into a source name and an output name, then reads or writes that
 * pair's cross gain in a SurfaceObserver's audio matrix. The constructor picks the mode: no
 * parameters selects reset, two or three select one source/output pair, and anything else marks
 * the command invalid. Get and Set both act on that mode, and Clone builds a new instance from
 * fresh parameters while carrying over Action and Value.
 */
namespace OxygenEngine.Plugins.Communication
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;

    using GalvoRo.Protocols.Easy;

    using OxygenProxy.Logger;

    /// <summary>
    /// The audio routing command.
    /// </summary>
    [Description("ROUTING [SRC] [OUT] [? | ={gain value}]")]
    public class AudioRoutingCommand : IEasyMixerCommand
    {
        /// <inheritdoc />
        public string Name => "ROUTING";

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
            return string.Format($"{this.Name} > sets a source/output audio matrix cross gain value");
        }
        /// <summary>
        /// The src.
        /// </summary>
        private string src = string.Empty;

        /// <summary>
        /// The output.
        /// </summary>
        private string output = string.Empty;

        /// <summary>
        /// The reset.
        /// </summary>
        private bool reset = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="AudioRoutingCommand"/> class.
        /// </summary>
        /// <param name="parms">
        /// The parms.
        /// </param>
        [ExcludeFromCodeCoverage]
        public AudioRoutingCommand(params string[] parms)
        {
            // Keys stays empty for this command, since nothing in the class adds to it.
            this.Keys = new List<string>();

            this.src = string.Empty;
            this.output = string.Empty;

            // A null array, as passed by the parameterless constructor, marks the instance invalid
            // and leaves src and output empty.
            if (parms == null)
            {
                this.IsInvalid = true;
            }
            else
            {
                // An empty array is the reset form; returning here skips the length check, so
                // reset is not flagged invalid.
                if (parms.Length == 0)
                {
                    this.reset = true;
                    return;
                }

                // Two or three parameters are accepted, but only the first two are read, so
                // "ROUTING MIC1 PGM" and "ROUTING MIC1 PGM X" address the same pair.
                if ((parms.Length < 2) || (parms.Length > 3))
                {
                    this.IsInvalid = true;
                    return;
                }

                // Trimming and upper-casing make " mic1 " and "MIC1" name the same source.
                this.src = parms[0].Trim().ToUpper();
                this.output = parms[1].Trim().ToUpper();
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AudioRoutingCommand"/> class.
        /// </summary>
        public AudioRoutingCommand()
            : this(null)
        {
        }

        /// <inheritdoc />
        public bool TryFormatValue(string name, object value, out KeyValuePair<string, string> result)
        {
            // Always succeeds with an empty pair, because this command has no model keys to
            // translate.
            result = new KeyValuePair<string, string>();
            return true;
        }

        /// <inheritdoc />
        public bool Get(SurfaceObserver s, out Dictionary<string, string> reply)
        {
            reply = new Dictionary<string, string>();
            bool retValue = false;

            if (s == null) return retValue;

            // In reset mode Get does not query the matrix; it replies with the fixed text "reset"
            // under an empty key.
            if (this.reset)
            {
                reply = new Dictionary<string, string> { { string.Empty, "reset" } };
                return true;
            }

            try
            {
                // If the lookup throws, the exception is logged below, the reply stays empty and
                // the result is false.
                double d = s.GetAudioMatrixCross(this.src, this.output);
                reply.Add(string.Empty, d.ToString(CultureInfo.InvariantCulture));
                retValue = true;
            }
            catch (Exception e)
            {
                EngineLogger.AddLog(
                    GalvoRo.ENUM_LogType.Error,
                    "OxygenEasyCommunication get audio matrix cross gain command error: " + e.Message);
            }

            return retValue;
        }

        /// <inheritdoc />
        public bool Set(SurfaceObserver s)
        {
            bool retValue = false;

            if (s == null) return retValue;

            try
            {
                double value = double.NaN;

                if (this.reset)
                {
                    // Reset uses the overload without arguments, so no value parsing happens on
                    // this path.
                    s.SetAudioMatrixCross();
                }
                else
                {
                    // Value is parsed with the invariant culture; text that does not parse returns
                    // false before the matrix is touched.
                    if (!double.TryParse(this.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out value)) return false;
                    s.SetAudioMatrixCross(this.src, this.output, value);
                }

                retValue = true;
            }
            catch (Exception e)
            {
                EngineLogger.AddLog(
                    GalvoRo.ENUM_LogType.Error,
                    "OxygenEasyCommunication set channel command error: " + e.Message);
            }

            return retValue;
        }

        /// <inheritdoc />
        public IEasyCommand Clone(params string[] parms)
        {
            // Going through the constructor validates the new parameters again instead of copying
            // src and output.
            AudioRoutingCommand ret = new AudioRoutingCommand(parms);
            ret.Action = this.Action;
            ret.Value = this.Value;

            return ret;
        }
    }
}
