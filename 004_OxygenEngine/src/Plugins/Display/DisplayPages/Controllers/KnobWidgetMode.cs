/*
 * Chooses between the instantValue and confirmedValue knob modes; an unset field defaults to
 * instantValue (zero).
 */
namespace OxygenEngine.Plugins.Display.DisplayPages.Controllers
{
    public enum KnobWidgetMode
    {
        instantValue,
        confirmedValue
    }
}
