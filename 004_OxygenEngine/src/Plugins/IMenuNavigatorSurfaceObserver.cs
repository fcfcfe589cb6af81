
/*
 * Receives menu input: home, left, right, escape, set, output and EQ long-press buttons, plus
 * press, long press, release and left or right turns of each indexed knob. MenuOnHdmiOut is a
 * read-write flag.
 */
namespace OxygenEngine.Plugins
{
    public interface IMenuNavigatorSurfaceObserver
    {
        void ButtonMenuHomePress();
        void ButtonMenuLeftPress();
        void ButtonMenuRightPress();
        void ButtonMenuEscPress();
        void KnobPress(int index);
        void KnobLongPress(int index);
        void KnobRelease(int index);
        void KnobLeft(int index);
        void KnobRight(int index);
        void ButtonSetPress(int index);
        void ButtonEqLongPress(int index);
        void ButtonOutputPress();

        bool MenuOnHdmiOut { get; set; }
    }
}
