/*
 * Expander edit surface with Confirmed and Instant setters for expansion threshold and ratio,
 * attack, release and hold, 10 methods. The Exp prefix keeps these apart from the Comp setters, so
 * one class can implement both the compressor and expander surfaces without name clashes.
 */
using OxygenEngine.Model.Compressor;

namespace OxygenEngine.Plugins.Surface.Interfaces.Compressor
{
    public interface ICompressorEditSurface3000plusExpander : ICompressorEnableStateSurface
    {
        void SetExpExpansionThresholdConfirmed(ICompressorSettings settings);
        void SetExpExpansionThresholdInstant(ICompressorSettings settings);
        void SetExpExpansionRatioConfirmed(ICompressorSettings settings);
        void SetExpExpansionRatioInstant(ICompressorSettings settings);
        void SetExpAttackSpeedConfirmed(ICompressorSettings settings);
        void SetExpAttackSpeedInstant(ICompressorSettings settings);
        void SetExpReleaseSpeedConfirmed(ICompressorSettings settings);
        void SetExpReleaseSpeedInstant(ICompressorSettings settings);
        void SetExpHoldTimeConfirmed(ICompressorSettings settings);
        void SetExpHoldTimeInstant(ICompressorSettings settings);
    }
}
