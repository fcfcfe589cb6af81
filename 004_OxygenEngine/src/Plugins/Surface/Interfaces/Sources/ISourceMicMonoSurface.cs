/*
 * Declares the calls a surface plugin receives to show a SourceMicMono's settings: enable state,
 * preamp, phase, +48, speaker cut, on-air light, private mic, talkback mode and auto-mix.
 * Implementers must also satisfy the inherited source-config and gain-changer members.
 */
using OxygenEngine.Model;
using OxygenEngine.Model.Sources;

namespace OxygenEngine.Plugins.Surface.Interfaces.Sources
{
    public interface ISourceMicMonoSurface : ISourceConfigSurface, IGainChangerSurface
    {
        void SetSourceEnabled(SourceMicMono source, bool enabled);
        /// <summary>
        /// Preamp has Confirmed and Instant variants, and an implementer must handle both.
        /// </summary>
        void SetSourceConfigPreampConfirmed(SourceMicMono source, double value);
        void SetSourceConfigPreampInstant(SourceMicMono source, double value);
        void SetSourceConfigPhase(SourceMicMono source, PhaseValue value);
        void SetSourceConfigPlus48Enable(SourceMicMono source, bool value);
        void SetSourceConfigSpkCut(SourceMicMono source, StudioControlRoomValue value);
        void SetSourceConfigOnairLight(SourceMicMono source, StudioControlRoomValue value);
        void SetSourceConfigPrivateMic(SourceMicMono source, bool value);
        void SetSourceConfigMicTbMode(SourceMicMono source, MicTBModeValue value);
        void SetAutoMixEnabled(SourceMicMono source, bool value);
    }
}
