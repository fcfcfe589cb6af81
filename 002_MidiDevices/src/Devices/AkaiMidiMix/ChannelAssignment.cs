/*
 * Groups the mute and record buttons, the three encoders and the fader of one mixer channel under
 * a channel number, using the button and control codes of this namespace.
 */
namespace MidiDevices.Devices.AkaiMidiMix
{
    class ChannelAssignment
    {
        public int ChannelId { get; set; }
        public MidiMixButton ButtonMute { get; set; }
        public MidiMixButton ButtonRec { get; set; }
        public MidiMixControl EncoderA { get; set; }
        public MidiMixControl EncoderB { get; set; }
        public MidiMixControl EncoderC { get; set; }
        public MidiMixControl Fader { get; set; }
        /// <summary>
        /// Stores each argument unchanged; nothing checks that the codes passed in belong to the
        /// same channel.
        /// </summary>
        public ChannelAssignment(int id, MidiMixButton mute, MidiMixButton rec, MidiMixControl encA, MidiMixControl encB, MidiMixControl encC, MidiMixControl fader)
        {
            ChannelId = id;
            ButtonMute = mute; 
            ButtonRec = rec;
            EncoderA = encA;
            EncoderB = encB;
            EncoderC = encC;
            Fader = fader;
        }
    }
    class ChannelControlAssignment
    {
        public int ChannelId { get; set; }
    }
}
