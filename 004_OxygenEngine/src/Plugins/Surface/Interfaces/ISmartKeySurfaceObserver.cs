/*
 * Observer told which smart key index was pressed.
 */
using System;

namespace OxygenEngine.Plugins.Surface.Interfaces
{
    public interface ISmartKeySurfaceObserver : ISurfaceObserver, IDisposable
    {
        void SmartKeyPress(int keyIndex);
    }
}
