/*
 * Display contract that combines IDisplay, several surface interfaces and IDisposable with
 * navigation commands. It declares left, right, back and home moves, and knob events by index with
 * the same signatures as IMenuKnobActionDisplayPage. It also declares jumps to a channel set,
 * outputs, monitoring, and a channel's EQ, compressor or noise gate page.
 */
using System;
using OxygenEngine.Model.Sources;
using OxygenEngine.Plugins.Surface.Interfaces;

namespace OxygenEngine.Plugins.Display
{
    public interface INavigableDisplay : IDisplay, ISurface, IDisposable, IGainChangerSurface, IDisplaySurface
    {
        void NavigateRight();

        void NavigateLeft();

        void NavigateBack();

        void NavigateHome();

        void NavigateHome(bool forceLock);

        void KnobPress(int index);

        void KnobLongPress(int index);

        void KnobRelease(int index);

        void KnobLeft(int index);

        void KnobRight(int index);

        void NavigateChannelSet(int index);

        void NavigateOutput();

        void NavigateMonitoring(StudioControlRoomValue stcrm, OxygenProtocolOutputFunction hdpspk);

        void NavigateChannelEq(int index);

        void NavigateChannelCompressor(int index);

        void NavigateChannelNoiseGate(int index);
    }
}
