/*
 * Takes press, long-press, release and left/right turn events, each tagged with the index of the
 * knob that produced it.
 */
namespace OxygenEngine.Plugins.Display.DisplayPages
{
    public interface IMenuKnobActionDisplayPage
    {
        void KnobPress(int index);

        void KnobLongPress(int index);

        void KnobRelease(int index);

        void KnobLeft(int index);

        void KnobRight(int index);
    }
}
