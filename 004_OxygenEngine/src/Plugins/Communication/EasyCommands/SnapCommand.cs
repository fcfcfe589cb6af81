/*
 * Handles the Easy-protocol SNAP command, which loads a snapshot numbered 1 to 10 through the
 * surface observer. The constructor parses and checks the index from the first parameter. Clone
 * builds a new command from fresh parameters and keeps Action and Value. Get runs the load and
 * reports OK, while Set does nothing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using GalvoRo.Protocols.Easy;
using OxygenEngine.Plugins.Surface.Interfaces;
using OxygenProxy;

namespace OxygenEngine.Plugins.Communication.EasyCommands {
    [Description("SNAP [1..10]")]
    public class SnapCommand : IEasyMixerCommand, IGainChangerSurface {

        public string Name { get { return "SNAP"; } }

        public string Command { get; set; }

        public EasyAction Action { get; set; }

        public List<string> Keys { get; }

        public bool IsInvalid { get; private set; }

        public string Value { get; set; }

        public SnapCommand() : this(new string[] { }) { }

        /// <summary>
        /// Holds the parsed index. A failed parse sets it to 0 through TryParse's out value.
        /// </summary>
        int snapshotIndex = -1;

        public SnapCommand(params string[] parms) {
            Keys = new List<string>();
            // Null or empty parameters mark the command invalid, so the parameterless constructor
            // always yields an invalid command. Example: " 3 " is trimmed and valid, while "11"
            // parses but fails the 1..10 check.
            if (parms == null || parms.Length == 0) IsInvalid = true;
            else if (!Int32.TryParse(parms[0].Trim(), out snapshotIndex)) IsInvalid = true;
            else if (snapshotIndex <= 0 || snapshotIndex > 10) IsInvalid = true;
        }

        public IEasyCommand Clone(params string[] parms) {
            SnapCommand result = new SnapCommand(parms);
            result.Action = Action;
            result.Value = Value;
            return result;
        }

        /// <summary>
        /// Returns a single entry with an empty key and the value "OK", loads snapshotIndex with
        /// true and this command, and returns true.
        /// </summary>
        public bool Get(SurfaceObserver s, out Dictionary<string, string> result) {
            result = new Dictionary<string, string>();
            result.Add(string.Empty, "OK");
            s.SnapshotLoad(snapshotIndex, true, this);
            return true;
        }

        /// <summary>
        /// Always returns false.
        /// </summary>
        public bool Set(SurfaceObserver s) {
            return false;
        }

        /// <summary>
        /// Returns an empty pair and reports success.
        /// </summary>
        public bool TryFormatValue(string name, object value, out KeyValuePair<string, string> result) {
            result = new KeyValuePair<string, string>();
            return true;
        }
    }
}
