/*
 * Reads and writes general-purpose output gate states on a SurfaceObserver's GPIO controller for
 * commands of the form GPO entity index [subIndex]. Parsing and range checks match the GPI
 * command: index 1..8, optional subIndex 1..4, and subIndex left at -1 when absent. Get queries
 * one gate or a sweep of gates and encodes each state as "1" or "0". Set pushes Value to the
 * controller as a boolean, and Clone parses new parameters again while copying Action and Value.
 */
namespace OxygenEngine.Plugins.Communication
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;

    using GalvoRo.Protocols.Easy;

    using OxygenEngine.Model;

    using OxygenProxy.Logger;

    /// <summary>
    /// The GPO command.
    /// </summary>
    [Description("GPO [MIC | EXT | OUT | TELCO | STUDIO | GUEST] [1..8] [1..4] [? | ={value [0..1]}]")]
    public class GPOCommand : IEasyMixerCommand
    {
        /// <inheritdoc />
        public string Name => "GPO";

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
            // index and subIndex appear as -1 when they were not supplied.
            return string.Format("{0} {1} {2} > return the GPO gate values of the device.", this.Name, this.index, this.subIndex);
        }

        /// <summary>
        /// The entity.
        /// </summary>
        private string entity = string.Empty;

        /// <summary>
        /// The index.
        /// </summary>
        private int index = -1;

        /// <summary>
        /// The sub index.
        /// </summary>
        private int subIndex = -1;

        /// <summary>
        /// Initializes a new instance of the <see cref="GPOCommand"/> class.
        /// </summary>
        /// <param name="parms">
        /// The parms.
        /// </param>
        [ExcludeFromCodeCoverage]
        public GPOCommand(params string[] parms)
        {
            this.Keys = new List<string>();

            this.index = -1;
            // subIndex keeps -1 when there is no third parameter; Get reads that as the all-gates
            // form.
            this.subIndex = -1;

            // At least an entity and an index are required.
            if (parms == null || parms.Length <= 1)
            {
                this.IsInvalid = true;
                return;
            }

            // The entity is only trimmed and upper-cased; the controller decides whether it
            // accepts the name.
            this.entity = parms[0].Trim().ToUpper();

            if (string.IsNullOrEmpty(this.entity))
            {
                this.IsInvalid = true;
                return;
            }

            // On a failed parse TryParse leaves index at 0 before the command is marked invalid.
            if (!int.TryParse(parms[1].Trim(), out this.index))
            {
                this.IsInvalid = true;
                return;
            }

            // The index must be 1..8; both bounds are evaluated by the non-short-circuit |.
            if (this.index < 1 | this.index > 8)
            {
                this.IsInvalid = true;
                return;
            }

            if (parms.Length > 2)
            {
                // A non-numeric third parameter invalidates the command.
                if (!int.TryParse(parms[2].Trim(), out this.subIndex))
                {
                    this.IsInvalid = true;
                    return;
                }
            }

            if (this.subIndex != -1)
            {
                // A supplied subIndex must lie in 1..4.
                if (this.subIndex < 1 | this.subIndex > 4)
                {
                    this.IsInvalid = true;
                    return;
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GPOCommand"/> class.
        /// </summary>
        public GPOCommand()
            : this(null)
        {
        }

        /// <inheritdoc />
        public bool TryFormatValue(string name, object value, out KeyValuePair<string, string> result)
        {
            result = new KeyValuePair<string, string>();
            // Returns false because there are no model keys to translate.
            return false;
        }

        /// <inheritdoc />
        public bool Get(SurfaceObserver s, out Dictionary<string, string> reply)
        {
            reply = new Dictionary<string, string>();
            bool retValue = false;

            if (s == null || s.Mixer == null || s.Mixer.GPIOController == null)
            {
                return retValue;
            }

            bool gate = false;

            // A negative subIndex means no third parameter was given.
            if (this.subIndex < 0)
            {
                // All gates
                for (int i = 1; i <= 8; i++)
                {
                    // Gates the controller does not report are skipped, so the reply can be empty
                    // while Get still returns true.
                    if (!s.Mixer.GPIOController.GetEngineGpoValue(this.entity, this.index, i, out gate)) continue;
                    reply.Add(i.ToString(), gate ? "1" : "0");
                }
            }
            else
            {
                // Single gate
                if (!s.Mixer.GPIOController.GetEngineGpoValue(this.entity, this.index, this.subIndex, out gate))
                {
                    return retValue;
                }

                // A single-gate reply uses an empty key.
                reply.Add(string.Empty, gate ? "1" : "0");
            }

            retValue = true;

            return retValue;
        }

        /// <inheritdoc />
        public bool Set(SurfaceObserver s)
        {
            bool retValue = false;
            // A null observer, a missing mixer or a missing controller ends the call with false
            // before any write.
            if (s == null || s.Mixer == null || s.Mixer.GPIOController == null) return retValue;

            try
            {
                // Only the exact text "1" sets the gate; any other Value, including null, clears
                // it. subIndex is passed as parsed, which is -1 when the command had no third
                // parameter.
                s.Mixer.GPIOController.SetEngineGpoValue(this.entity, this.index, this.subIndex, this.Value == "1" ? true : false);
                retValue = true;
            }
            catch (Exception e)
            {
                // A controller exception is logged, and the method returns false.
                EngineLogger.AddLog(
                    GalvoRo.ENUM_LogType.Error,
                    "OxygenEasyCommunication set GPO gate command error: " + e.Message);
            }

            return retValue;
        }

        /// <inheritdoc />
        public IEasyCommand Clone(params string[] parms)
        {
            // Runs the constructor again so the new parameters are validated; Action and Value are
            // then copied from this instance.
            GPOCommand ret = new GPOCommand(parms);
            ret.Action = this.Action;
            ret.Value = this.Value;

            return ret;
        }
    }
}
