/*
 * Base state for a smart key that links an on macro and an off macro. Each link is held both as an
 * object reference and as a GUID string, and the two are kept in step. Setting a GUID looks the
 * macro up in the list passed to CopyFrom and assigns the matching reference; setting a reference
 * writes its GUID back. Assigning or clearing the on macro moves KeyState, and every change of
 * KeyState calls the subclass's EvaluateState.
 */
using GalvoRo;
using Newtonsoft.Json;
using OxygenProxy.Logger;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace OxygenProxy.Models.SmartKeys
{
    public abstract class AbstractSmartKeySettings
    {
        protected string macroOnGuid;
        protected string macroOffGuid;
        /// <summary>
        /// Macro list used to resolve GUIDs. It is null until CopyFrom supplies one, and until then
        /// the GUID setters find no macro.
        /// </summary>
        protected List<SmartKeyMacro> macros;

        protected SmartKeyState keyState = SmartKeyState.not_set;
        protected SmartKeyMacro macroOn = null;
        protected SmartKeyMacro macroOff = null;

        public AbstractSmartKeySettings()
        {
            macroOnGuid = string.Empty;
            macroOffGuid = string.Empty;
        }

        /// <summary>
        /// Stores the macro list before copying the GUIDs, because the GUID setters resolve against
        /// it. A null settings leaves both the list and the GUIDs untouched.
        /// </summary>
        public virtual void CopyFrom(AbstractSmartKeySettings settings, List<SmartKeyMacro> macros)
        {
            if (settings == null)
                return;

            this.macros = macros;
                        
            MacroOnGuid = settings.MacroOnGuid;
            MacroOffGuid = settings.MacroOffGuid;
        }

        [JsonIgnore]
        public SmartKeyMacro MacroOn
        {
            get => macroOn;
            // A new macro sets KeyState to off and a null one sets it to not_set, either of which
            // may trigger EvaluateState. Writing the GUID field directly, rather than through
            // MacroOnGuid, skips a second lookup.
            set
            {
                if (macroOn == value)
                    return;

                macroOn = value;

                if (macroOn == null)
                {
                    KeyState = SmartKeyState.not_set;
                    macroOnGuid = string.Empty;
                }
                else
                {
                    KeyState = SmartKeyState.off;
                    macroOnGuid = macroOn.Guid;
                }
            }
        }

        [JsonIgnore]
        public SmartKeyMacro MacroOff
        {
            get => macroOff;
            set
            {
                if (macroOff == value)
                    return;

                macroOff = value;

                if (macroOff == null)
                {
                    macroOffGuid = string.Empty;
                }
                else
                {
                    macroOffGuid = macroOff.Guid;
                }
            }
        }

        [Browsable(false)]
        public string MacroOnGuid
        {
            get => macroOnGuid;
            set
            {
                if (macroOnGuid == value)
                    return;

                macroOnGuid = value;

                SmartKeyMacro macroOn = null;
                // An empty GUID or a missing list gives a null reference. A GUID with no matching
                // macro logs a warning and also gives null.
                if (!string.IsNullOrEmpty(value) && macros != null)
                {
                    macroOn = macros.Where(m => m.Guid.Equals(macroOnGuid)).FirstOrDefault();

                    if (macroOn == null)
                        EngineLogger.AddLog(ENUM_LogType.WARNING, "Smart keys: cannot find macro with guid " + macroOnGuid);
                }

                MacroOn = macroOn;
            }
        }

        [Browsable(false)]
        public string MacroOffGuid
        {
            get => macroOffGuid;
            set
            {
                if (macroOffGuid == value)
                    return;

                macroOffGuid = value;

                SmartKeyMacro macroOff = null;
                if (!string.IsNullOrEmpty(value) && macros != null)
                {
                    macroOff = macros.Where(m => m.Guid.Equals(macroOffGuid)).FirstOrDefault();

                    if (macroOff == null)
                        EngineLogger.AddLog(ENUM_LogType.WARNING, "Smart keys: cannot find macro with guid " + macroOffGuid);
                }

                MacroOff = macroOff;
            }
        }

        /// <summary>
        /// Assigning the same value returns early, so EvaluateState runs only on an actual change.
        /// </summary>
        [Browsable(false)]
        [WcfIgnore]
        public SmartKeyState KeyState
        {
            get => keyState;
            set
            {
                if (keyState == value)
                    return;

                keyState = value;

                EvaluateState();
            }
        }

        protected abstract void EvaluateState();
    }
}
