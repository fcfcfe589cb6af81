/*
 * Surface that redraws equalizer, compressor and noise gate graphs for an equalizable entity;
 * compressor and noise gate both take ICompressorSettings, so only the method called tells them
 * apart.
 */
using OxygenEngine.Model;
using OxygenEngine.Model.Compressor;
using OxygenEngine.Model.Eq;
using System;

namespace OxygenEngine.Plugins.Surface.Interfaces
{
    public interface IGraphDisplaySurface : ISurface, IDisposable, IGainChangerSurface
    {
        void RefreshEqGraph(EqSettings eq, IEqualizableMixerEntity parent);
        void RefreshCompressorGraph(ICompressorSettings comp, IEqualizableMixerEntity parent);
        void RefreshNoiseGateGraph(ICompressorSettings comp, IEqualizableMixerEntity parent);
    }
}
