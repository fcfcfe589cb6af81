/*
 * Turns a control surface into a small piano. On refresh the page switches surfaces into debug
 * mode and creates a tone player on the mixer. It maps PFL buttons to natural notes and on/start
 * buttons to sharps, then paints every mapped LED dim. Button packets reach CommandReceived, which
 * finds the key, lights it and plays its note. A release dims the key and replays the most
 * recently pressed key still held, or plays a pause. LeavePage stops and drops the player, and the
 * STOP knob turns debug mode off.
 */
using GalvoRo;
using OxygenEngine;
using OxygenEngine.Model;
using OxygenEngine.Model.Sources;
using OxygenEngine.Plugins.Communication;
using OxygenEngine.Plugins.Display;
using OxygenEngine.Plugins.Surface;
using OxygenEngine.Plugins.Surface.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace OxygenEngine.Plugins.Display.DisplayPages.Misc
{
    /// <summary>
    /// Links one surface button, identified by channel function and channel index, to the note it
    /// plays; CommandReceived matches packets on both fields.
    /// </summary>
    class PianoKey
    {
        public OxygenProtocolChannelFunction Function { get; set; }
        public int Index { get; set; }
        public ToneGeneratorNotes Note { get; set; }
    }

    public class PianoPage : AbstractDynamicFourSlottedMenuPage, IDebugModeCommandReceiverSurface
    {
        /// <summary>
        /// Created lazily in Refresh and stopped and cleared in LeavePage, so each visit to the
        /// page gets a fresh player.
        /// </summary>
        private ToneGeneratorPlayer player;
        /// <summary>
        /// Colour for a held key. The idle colour below is a dark grey, also sent with
        /// ButtonLedState.on, so mapped keys stay lit faintly.
        /// </summary>
        private System.Drawing.Color colorOn = System.Drawing.Color.White;
        private System.Drawing.Color colorOff = System.Drawing.Color.FromArgb(50,50,50);
        /// <summary>
        /// Rebuilt from scratch by FillNotes on every Refresh.
        /// </summary>
        private List<PianoKey> availableKeys = new List<PianoKey>();
        /// <summary>
        /// Keys currently held, in press order; the last entry is replayed when another held key is
        /// released.
        /// </summary>
        private List<PianoKey> pressedKeys = new List<PianoKey>();
        
        public PianoPage() : base()
        {
            this.PageName = "PIANO";
            this.ImageSlot2 = OxygenEngine.EnumHelper.GetDescription(MainMenuImage.start_surface_test);
            this.LabelSlot2 = "STOP";
            
            // The page reuses the menu-shutdown template, and Refresh hides two of that template's
            // elements.
            this.TemplateName = "menu-shutdown";
        }

        #region MenuPage
        public override void Refresh()
        {
            if (this.DisplayObserver != null)
            {
                // Hides the template's taltavioLabel_4 and lblMessage elements before the base
                // page draws its slots.
                this.DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate("taltavioLabel_4", "visible", false));
                this.DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate("lblMessage", "visible", false));
            }

            base.Refresh();

            // Debug mode is switched on by method name on every refresh; only knob 2 switches it
            // off again.
            SurfaceManager.Instance.InvokeMethod("SetDebugMode", new object[] { true });
            // The null check keeps one player across repeated refreshes; LeavePage clears it so
            // the next visit creates a new one.
            if (this.player == null) this.player = new ToneGeneratorPlayer(this.Mixer);

            // FillNotes clears the list first, so repeated refreshes do not duplicate keys.
            this.FillNotes();

            // Only surfaces deriving from AbstractOxygenSurface get LED colours. Keys whose index
            // is not below the surface's ChannelCount are skipped, so an 8-channel surface only
            // paints indexes 1 to 7.
            SurfaceManager.Instance.Surfaces.ForEach((ISurface s) =>
            {
                if (s is AbstractOxygenSurface surface)
                {
                    foreach (var note in this.availableKeys)
                    {
                        if (note.Index < surface.ChannelCount)
                            surface.SendSurfaceComponentColor(OxygenProtocolCategory.surface_channel, (byte)note.Function, note.Index, this.colorOff, ButtonLedState.on, OxygenProtocolType.rgb_led, true);
                    }
                }
            });
        }
        public override void LeavePage()
        {
            // Stops playback and drops the player; debug mode is left as it is.
            if (this.player != null)
            {
                this.player.Stop();
                this.player = null;
            }
        }

        public override void KnobPress(int index)
        {
            // Knob 2, labelled STOP, only leaves debug mode; it neither navigates away nor stops
            // the player. Other knobs get the base menu handling.
            if (index == 2)
            {
                SurfaceManager.Instance.InvokeMethod("SetDebugMode", new object[] { false });
            }
            else
            {
                base.KnobPress(index);
            }
        }

        #endregion

        #region Surface interface

        public void ResetLeds()
        {
        }

        #endregion
        /// <summary>
        /// PFL buttons 1–16 hold the natural notes from C4 to D6, and on/start buttons hold the
        /// sharps. There is no sharp between E–F or B–C, so on/start indexes 3, 7, 10 and 14 have
        /// no key.
        /// </summary>
        private void FillNotes()
        {
            this.availableKeys.Clear();

            // Natural keys: PFL index n plays the nth natural note counting up from C4, e.g. index
            // 8 is C5, one octave above index 1.
            this.availableKeys.Add(new PianoKey() { Function = OxygenProtocolChannelFunction.button_pfl, Index = 1, Note = ToneGeneratorNotes.C4 });
            this.availableKeys.Add(new PianoKey() { Function = OxygenProtocolChannelFunction.button_pfl, Index = 2, Note = ToneGeneratorNotes.D4 });
            this.availableKeys.Add(new PianoKey() { Function = OxygenProtocolChannelFunction.button_pfl, Index = 3, Note = ToneGeneratorNotes.E4 });
            this.availableKeys.Add(new PianoKey() { Function = OxygenProtocolChannelFunction.button_pfl, Index = 4, Note = ToneGeneratorNotes.F4 });
            this.availableKeys.Add(new PianoKey() { Function = OxygenProtocolChannelFunction.button_pfl, Index = 5, Note = ToneGeneratorNotes.G4 });
            this.availableKeys.Add(new PianoKey() { Function = OxygenProtocolChannelFunction.button_pfl, Index = 6, Note = ToneGeneratorNotes.A4 });
            this.availableKeys.Add(new PianoKey() { Function = OxygenProtocolChannelFunction.button_pfl, Index = 7, Note = ToneGeneratorNotes.B4 });
            this.availableKeys.Add(new PianoKey() { Function = OxygenProtocolChannelFunction.button_pfl, Index = 8, Note = ToneGeneratorNotes.C5 });
            this.availableKeys.Add(new PianoKey() { Function = OxygenProtocolChannelFunction.button_pfl, Index = 9, Note = ToneGeneratorNotes.D5 });
            this.availableKeys.Add(new PianoKey() { Function = OxygenProtocolChannelFunction.button_pfl, Index = 10, Note = ToneGeneratorNotes.E5 });
            this.availableKeys.Add(new PianoKey() { Function = OxygenProtocolChannelFunction.button_pfl, Index = 11, Note = ToneGeneratorNotes.F5 });
            this.availableKeys.Add(new PianoKey() { Function = OxygenProtocolChannelFunction.button_pfl, Index = 12, Note = ToneGeneratorNotes.G5 });
            this.availableKeys.Add(new PianoKey() { Function = OxygenProtocolChannelFunction.button_pfl, Index = 13, Note = ToneGeneratorNotes.A5 });
            this.availableKeys.Add(new PianoKey() { Function = OxygenProtocolChannelFunction.button_pfl, Index = 14, Note = ToneGeneratorNotes.B5 });
            this.availableKeys.Add(new PianoKey() { Function = OxygenProtocolChannelFunction.button_pfl, Index = 15, Note = ToneGeneratorNotes.C6 });
            this.availableKeys.Add(new PianoKey() { Function = OxygenProtocolChannelFunction.button_pfl, Index = 16, Note = ToneGeneratorNotes.D6 });

            // Sharp keys: an on/start button carries the sharp of the natural note on the PFL
            // button with the same index. For example, index 1 (C4) gets C#4 and index 4 (F4) gets
            // F#4.
            this.availableKeys.Add(new PianoKey() { Function = OxygenProtocolChannelFunction.button_onstart, Index = 1, Note = ToneGeneratorNotes.Cs4_Db4 });
            this.availableKeys.Add(new PianoKey() { Function = OxygenProtocolChannelFunction.button_onstart, Index = 2, Note = ToneGeneratorNotes.Ds4_Eb4 });
            this.availableKeys.Add(new PianoKey() { Function = OxygenProtocolChannelFunction.button_onstart, Index = 4, Note = ToneGeneratorNotes.Fs4_Gb4 });
            this.availableKeys.Add(new PianoKey() { Function = OxygenProtocolChannelFunction.button_onstart, Index = 5, Note = ToneGeneratorNotes.Gs4_Ab4 });
            this.availableKeys.Add(new PianoKey() { Function = OxygenProtocolChannelFunction.button_onstart, Index = 6, Note = ToneGeneratorNotes.As4_Bb4 });
            this.availableKeys.Add(new PianoKey() { Function = OxygenProtocolChannelFunction.button_onstart, Index = 8, Note = ToneGeneratorNotes.Cs5_Db5 });
            this.availableKeys.Add(new PianoKey() { Function = OxygenProtocolChannelFunction.button_onstart, Index = 9, Note = ToneGeneratorNotes.Ds5_Eb5 });
            this.availableKeys.Add(new PianoKey() { Function = OxygenProtocolChannelFunction.button_onstart, Index =11, Note = ToneGeneratorNotes.Fs5_Gb5 });
            this.availableKeys.Add(new PianoKey() { Function = OxygenProtocolChannelFunction.button_onstart, Index =12, Note = ToneGeneratorNotes.Gs5_Ab5 });
            this.availableKeys.Add(new PianoKey() { Function = OxygenProtocolChannelFunction.button_onstart, Index =13, Note = ToneGeneratorNotes.As5_Bb5 });
            this.availableKeys.Add(new PianoKey() { Function = OxygenProtocolChannelFunction.button_onstart, Index =15, Note = ToneGeneratorNotes.Cs6_Db6 });
            this.availableKeys.Add(new PianoKey() { Function = OxygenProtocolChannelFunction.button_onstart, Index =16, Note = ToneGeneratorNotes.Ds6_Eb6 });
        }

        /// <summary>
        /// Only Set commands in the surface_channel category with button packets for a mapped key
        /// have any effect; every other packet returns without action.
        /// </summary>
        public void CommandReceived(AbstractOxygenSurface sender, OxygenPacket packet)
        {
            if (packet.Command != OxygenProtocolCommand.Set) return;

            var data = 0;

            // The first data byte carries the button event; an empty payload is read as 0 and cast
            // like any other value.
            if (packet.Data.Count > 0) data = packet.Data[0];

            if (packet.Category == OxygenProtocolCategory.surface_channel)
            {
                var function = (OxygenProtocolChannelFunction)packet.Function;

                if (packet.PacketType == OxygenProtocolType.button)
                {
                    OxygenProtocolButtonEvent e = (OxygenProtocolButtonEvent)data;

                    // Both function and index are compared because PFL and on/start buttons share
                    // channel indexes.
                    var pianoKey = this.availableKeys.FirstOrDefault(k => k.Function == function && k.Index == packet.Index);

                    if (pianoKey == null) return;

                    switch (e)
                    {
                        case OxygenProtocolButtonEvent.press:
                            // Pressing the same key again without a release adds it a second time.
                            // It must then be released as many times before it leaves pressedKeys.
                            this.pressedKeys.Add(pianoKey);
                            this.PlaySound(pianoKey.Note);

                            // The LED is lit only on the surface that sent the packet.
                            sender.SendSurfaceComponentColor(OxygenProtocolCategory.surface_channel, (byte)pianoKey.Function, pianoKey.Index, this.colorOn, ButtonLedState.on, OxygenProtocolType.rgb_led, true);;
                            break;

                        case OxygenProtocolButtonEvent.release:
                        // All three release variants are handled the same way.
                        case OxygenProtocolButtonEvent.release_very_long:
                        case OxygenProtocolButtonEvent.release_after_very_long:
                            // The LED is dimmed even for a key not in pressedKeys, but the sound
                            // only changes for a tracked key.
                            sender.SendSurfaceComponentColor(OxygenProtocolCategory.surface_channel, (byte)pianoKey.Function, pianoKey.Index, this.colorOff, ButtonLedState.on, OxygenProtocolType.rgb_led, true);

                            if (this.pressedKeys.Contains(pianoKey))
                            {
                                this.pressedKeys.Remove(pianoKey);

                                // With no key held the player gets the pause note; otherwise the
                                // last held key sounds again. Example: hold C4, press E4, release
                                // E4, and C4 plays again.
                                if (this.pressedKeys.Count == 0)
                                    this.PlaySound(ToneGeneratorNotes.pause);
                                else
                                    this.PlaySound(this.pressedKeys.Last().Note);
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// A false result from PlayNote is reported with a hint to assign the tone generator to a
        /// channel; the note is not retried.
        /// </summary>
        private void PlaySound(ToneGeneratorNotes note)
        {
            if (!this.player.PlayNote(note))
            {
                OxygenProxy.Logger.EngineLogger.ShowMessageAndAddLog(MessageBoxType.i, "Assign the Tone generator to a channel to hear sound");
            }
        }
    }
}
