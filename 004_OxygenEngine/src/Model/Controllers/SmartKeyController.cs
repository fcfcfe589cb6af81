/*
 * Connects a SmartKeysManager's add, remove and execute requests to handlers that edit its
 * KeySettings dictionary and run key or trigger macros. To execute a key or trigger, the code
 * looks up its settings and skips it when Off. Otherwise it changes KeyState on a pool thread and
 * sends each macro command through the first sender whose CommandType matches the command's
 * runtime type. KeyState drives the LEDs through SurfaceManager, either per key on its refresh
 * event or through a full Refresh pass for a given surface. Refresh, ExecuteTriggerMacro and
 * Dispose do nothing when the manager is null.
 */
using GalvoRo;
using OxygenEngine.Plugins;
using OxygenProxy.Logger;
using OxygenProxy.Models.SmartKeys;
using OxygenProxy.Models.SmartKeys.Commands;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OxygenEngine.Model.Controllers
{
    public class SmartKeyController : IDisposable
    {
        /// <summary>
        /// Shared manager that holds KeySettings keyed by the decimal string of each key's Index,
        /// TriggerSettings keyed by source Guid, and the Senders list used to dispatch commands.
        /// </summary>
        private SmartKeysManager settings;

        /// <summary>
        /// Subscribes only when a manager is given, and Dispose removes these same three handlers.
        /// </summary>
        public SmartKeyController(SmartKeysManager smartKeysSettings)
        {
            this.settings = smartKeysSettings;

            if (this.settings != null)
            {
                this.settings.SmartKeyExecuteRequest += SmartKeysSettings_SmartKeyExecuteRequest;
                this.settings.SmartKeyAddRequest += Settings_SmartKeyAddRequest;
                this.settings.SmartKeyRemoveRequest += Settings_SmartKeyRemoveDelegate;
            }
        }

        /// <summary>
        /// The new index is one above the current maximum: indices 1, 2 and 5 give 6, and an empty
        /// dictionary gives 1. Gaps left by removed keys are not reused. The method returns true
        /// whenever it completes.
        /// </summary>
        public bool AddSmartKey(bool isErasable)
        {
            int maxIndex = 0;
            foreach (SmartKeySettings keySettings in this.settings.KeySettings.Values)
                if (keySettings.Index > maxIndex) maxIndex = keySettings.Index;

            SmartKeySettings settings = new SmartKeySettings(isErasable);
            settings.Index = maxIndex + 1;

            // Uses the same decimal string form, such as "6", that RemoveSmartKey and
            // ExecuteKeyMacro look up by.
            this.settings.KeySettings.Add(settings.Index.ToString(), settings);

            // Links this key's state changes to its LED through S_SmartKeyRefreshRequest.
            settings.SmartKeyRefreshRequest += S_SmartKeyRefreshRequest;

            return true;
        }

        /// <summary>
        /// Returns false for an unknown key or one that is not erasable. It unsubscribes before
        /// removing, so the removed key no longer drives an LED.
        /// </summary>
        public bool RemoveSmartKey(string index)
        {
            if (!this.settings.KeySettings.ContainsKey(index)) return false;

            SmartKeySettings skSettings = this.settings.KeySettings[index];
            if (!skSettings.IsErasable) return false;

            skSettings.SmartKeyRefreshRequest -= S_SmartKeyRefreshRequest;

            this.settings.KeySettings.Remove(index);

            return true;
        }

        public void ExecuteKeyMacro(string keyIndex)
        {
            if (!this.settings.KeySettings.ContainsKey(keyIndex)) return;

            SmartKeySettings skSettings = this.settings.KeySettings[keyIndex];
            if (skSettings.KeyState == SmartKeyState.Off) return;

            // Fire-and-forget: the caller returns at once and never observes the macro's outcome.
            Task.Run(() => { this.ExecuteKeyMacro(skSettings); }).ConfigureAwait(false);
        }

        /// <summary>
        /// Triggers are matched by the source's Guid, and those in state Off are ignored.
        /// </summary>
        public void ExecuteTriggerMacro(OxygenEngine.Model.Sources.Source sender)
        {
            if (this.settings == null) return;
            if (sender == null) return;
            if (!this.settings.TriggerSettings.ContainsKey(sender.Guid)) return;

            TriggerSettings settings = this.settings.TriggerSettings[sender.Guid];
            if (settings.KeyState == SmartKeyState.Off) return;

            // sender.OnAir is read inside the lambda, so its value is taken when the task runs
            // rather than when this method is called.
            Task.Run(() => { this.ExecuteTriggerMacro(settings, sender.OnAir); }).ConfigureAwait(false);
        }

        /// <summary>
        /// Sets the LED of every key on the given surface: Error uses the error call,
        /// ActiveContinuous maps to on, ActivePulse to on_dim and Off to off. Any other state sends
        /// nothing.
        /// </summary>
        public void Refresh(ISurface surface)
        {
            if (this.settings == null) return;

            foreach (string key in this.settings.KeySettings.Keys)
            {
                SmartKeySettings skSettings = this.settings.KeySettings[key];

                if (skSettings.KeyState == SmartKeyState.Error)
                    SurfaceManager.Instance.InvokeMethod(surface, "SetSmartKeyLedError", skSettings.Index);
                else if (skSettings.KeyState == SmartKeyState.ActiveContinuous)
                    SurfaceManager.Instance.InvokeMethod(surface, "SetSmartKeyLed", skSettings.Index, ButtonLedState.on);
                else if (skSettings.KeyState == SmartKeyState.ActivePulse)
                    SurfaceManager.Instance.InvokeMethod(surface, "SetSmartKeyLed", skSettings.Index, ButtonLedState.on_dim);
                else if (skSettings.KeyState == SmartKeyState.Off)
                    SurfaceManager.Instance.InvokeMethod(surface, "SetSmartKeyLed", skSettings.Index, ButtonLedState.off);
            }
        }

        public void Dispose()
        {
            if (this.settings != null)
            {
                // Only keys still present in KeySettings are unsubscribed, which covers keys added
                // through AddSmartKey that were not removed.
                foreach (SmartKeySettings settings in this.settings.KeySettings.Values)
                    settings.SmartKeyRefreshRequest -= S_SmartKeyRefreshRequest;

                this.settings.SmartKeyExecuteRequest -= SmartKeysSettings_SmartKeyExecuteRequest;
                this.settings.SmartKeyAddRequest -= Settings_SmartKeyAddRequest;
                this.settings.SmartKeyRemoveRequest -= Settings_SmartKeyRemoveDelegate;
            }
        }

        #region Event Handlers

        private void SmartKeysSettings_SmartKeyExecuteRequest(string keyIndex)
        {
            this.ExecuteKeyMacro(keyIndex);
        }
        private void Settings_SmartKeyRemoveDelegate(string keyIndex)
        {
            this.RemoveSmartKey(keyIndex);
        }
        /// <summary>
        /// Keys added on the manager's request are always erasable.
        /// </summary>
        private void Settings_SmartKeyAddRequest()
        {
            this.AddSmartKey(true);
        }

        #endregion

        #region Private methods

        #region Macro Execution
        /// <summary>
        /// In Wave mode the key always runs MacroOn and, on success, drops to ActivePulse after
        /// 500. In any other mode it toggles: ActiveContinuous switches to ActivePulse with
        /// MacroOff, and any other state switches to ActiveContinuous with MacroOn. For example, a
        /// toggle key in ActivePulse moves to ActiveContinuous and sends MacroOn.
        /// </summary>
        private async Task ExecuteKeyMacro(SmartKeySettings settings)
        {
            if (settings == null) return;

            SmartKeyMacro execMacro = null;

            if (settings != null && settings.Mode == SmarKeyMode.Wave)
            {
                execMacro = settings.MacroOn;
                settings.KeyState = SmartKeyState.ActiveContinuous;
            }
            else
            {
                if (settings.KeyState == SmartKeyState.ActiveContinuous)
                {
                    settings.KeyState = SmartKeyState.ActivePulse;
                    execMacro = settings.MacroOff;
                }
                else
                {
                    settings.KeyState = SmartKeyState.ActiveContinuous;
                    execMacro = settings.MacroOn;
                }
            }

            // Success stays true when there is no macro, and a command with no matching sender is
            // skipped rather than counted as a failure.
            bool success = true;

            if (execMacro != null)
            {
                foreach (ISmartKeyCommand cmd in execMacro.Commands)
                {
                    // The match is on the exact runtime type, so a sender registered for a base
                    // type will not pick up a derived command.
                    ICommandSender sender = this.settings.Senders.Where(s => s.CommandType.Equals(cmd.GetType())).FirstOrDefault();
                    if (sender == null) continue;

                    // Each send is awaited before the next starts, so commands go out in macro
                    // order.
                    await Task.Run(() =>
                    {
                        if (!this.SendCommand(sender, cmd)) success = false;
                    });
                }
            }

            if (success)
            {
                if (settings != null && settings.Mode == SmarKeyMode.Wave)
                {
                    // Holds ActiveContinuous for 500 by blocking this thread, then dims the LED
                    // directly and settles the key in ActivePulse.
                    SystemHelper.Sleep(500);
                    SurfaceManager.Instance.InvokeMethod("SetSmartKeyLed", settings.Index, ButtonLedState.on_dim);

                    settings.KeyState = SmartKeyState.ActivePulse;
                }
            }
            else
            {
                // A failure shows Error for 2000, then returns the key to ActivePulse rather than
                // to its previous state.
                settings.KeyState = SmartKeyState.Error;

                SystemHelper.Sleep(2000);

                settings.KeyState = SmartKeyState.ActivePulse;
            }
        }
        /// <summary>
        /// The source's on-air flag picks the macro: on gives ActiveContinuous with MacroOn, and
        /// off gives ActivePulse with MacroOff. Failure is handled as for keys, but there is no
        /// Wave-style dimming.
        /// </summary>
        private async Task ExecuteTriggerMacro(TriggerSettings settings, bool on)
        {
            if (settings == null) return;

            SmartKeyMacro execMacro = null;

            if (!on)
            {
                settings.KeyState = SmartKeyState.ActivePulse;
                execMacro = settings.MacroOff;
            }
            else
            {
                settings.KeyState = SmartKeyState.ActiveContinuous;
                execMacro = settings.MacroOn;
            }


            bool success = true;

            if (execMacro != null)
            {
                foreach (ISmartKeyCommand cmd in execMacro.Commands)
                {
                    ICommandSender sender = this.settings.Senders.Where(s => s.CommandType.Equals(cmd.GetType())).FirstOrDefault();
                    if (sender == null) continue;

                    await Task.Run(() =>
                    {
                        if (!this.SendCommand(sender, cmd)) success = false;
                    });
                }
            }

            if (!success)
            {
                settings.KeyState = SmartKeyState.Error;

                SystemHelper.Sleep(2000);

                settings.KeyState = SmartKeyState.ActivePulse;
            }
        }

        /// <summary>
        /// Any exception from the sender becomes a false result, and the Trace log entry is written
        /// only after a send that did not throw.
        /// </summary>
        private bool SendCommand(ICommandSender sender, ISmartKeyCommand command)
        {
            try
            {
                sender.SendCommand(command);

                EngineLogger.AddLog(ENUM_LogType.Trace, $"Sent command {command.ToString()}");

                return true;
            }
            catch
            {
                return false;
            }
        }

        #endregion

        #region Others

        /// <summary>
        /// Uses the same state-to-LED mapping as Refresh, but without a target surface.
        /// </summary>
        private void S_SmartKeyRefreshRequest(SmartKeySettings sender)
        {
            if (sender == null) return;

            if (sender.KeyState == SmartKeyState.Error)
                SurfaceManager.Instance.InvokeMethod("SetSmartKeyLedError", sender.Index);
            else if (sender.KeyState == SmartKeyState.ActiveContinuous)
                SurfaceManager.Instance.InvokeMethod("SetSmartKeyLed", sender.Index, ButtonLedState.on);
            else if (sender.KeyState == SmartKeyState.ActivePulse)
                SurfaceManager.Instance.InvokeMethod("SetSmartKeyLed", sender.Index, ButtonLedState.on_dim);
            else if (sender.KeyState == SmartKeyState.Off)
                SurfaceManager.Instance.InvokeMethod("SetSmartKeyLed", sender.Index, ButtonLedState.off);
        }

        #endregion

        #endregion
    }
}
