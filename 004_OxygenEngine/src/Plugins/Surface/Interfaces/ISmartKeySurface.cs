/*
 * Surface that sets a smart key LED state by key index or flags an error on it.
 */
using OxygenEngine.Model;
using System;

namespace OxygenEngine.Plugins.Surface.Interfaces
{
    public interface ISmartKeySurface : ISurface, IDisposable, IGainChangerSurface
    {
        void SetSmartKeyLed(int keyIndex, ButtonLedState ledState);
        void SetSmartKeyLedError(int keyIndex);
    }
}
