/*
 * Source of keyboard-press events, exposed through OnKeyboardPressed.
 */
namespace GalvoRo.resourceManager.interfaces
{
    public interface IHooker
    {
        event OnKeyboardPressedHandler OnKeyboardPressed;
    }
}
