/*
 * Observer told when a jingle is selected by index and file path, played by index, or its play
 * mode changes.
 */
using OxygenEngine.Model.Sources;
using System;

namespace OxygenEngine.Plugins.Surface.Interfaces
{
    public interface IJingleMachineSurfaceObserver : ISurfaceObserver, IDisposable
    {
        void JingleSelected(int index, string path);
        void JinglePlayPress(int index);
        void JinglePlayModeChange(JingleMachinePlayMode mode);
    }
}
