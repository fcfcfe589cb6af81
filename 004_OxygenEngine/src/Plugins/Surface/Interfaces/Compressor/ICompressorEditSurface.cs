/*
 * Input surface for editing every compressor parameter: compression ratio and threshold, limiting
 * threshold, expansion threshold and ratio, attack, release and hold. Each parameter has a
 * Confirmed and an Instant setter, 16 methods in all, and each receives the whole
 * ICompressorSettings, so the implementer reads the one field the method is named for. The enable
 * state setter comes from ICompressorEnableStateSurface.
 */
using OxygenEngine.Model.Compressor;

namespace OxygenEngine.Plugins.Surface.Interfaces.Compressor
{
    public interface ICompressorEditSurface : ICompressorEnableStateSurface
    {
        void SetCompCompressionRatioConfirmed(ICompressorSettings settings);
        void SetCompCompressionRatioInstant(ICompressorSettings settings);
        void SetCompCompressionThresholdConfirmed(ICompressorSettings settings);
        void SetCompCompressionThresholdInstant(ICompressorSettings settings);
        void SetCompLimitingThresholdConfirmed(ICompressorSettings settings);
        void SetCompLimitingThresholdInstant(ICompressorSettings settings);
        void SetCompExpansionThresholdConfirmed(ICompressorSettings settings);
        void SetCompExpansionThresholdInstant(ICompressorSettings settings);
        void SetCompExpansionRatioConfirmed(ICompressorSettings settings);
        void SetCompExpansionRatioInstant(ICompressorSettings settings);
        void SetCompAttackSpeedConfirmed(ICompressorSettings settings);
        void SetCompAttackSpeedInstant(ICompressorSettings settings);
        void SetCompReleaseSpeedConfirmed(ICompressorSettings settings);
        void SetCompReleaseSpeedInstant(ICompressorSettings settings);
        void SetCompHoldTimeConfirmed(ICompressorSettings settings);
        void SetCompHoldTimeInstant(ICompressorSettings settings);
    }
}
