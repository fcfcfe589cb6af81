/*
 * Four wheel widget modes; an unset field defaults to singleSelection, the zero value.
 */
namespace OxygenEngine.Plugins.Display.DisplayPages.Controllers
{
    public enum WheelWidgetMode
    {
        singleSelection,
        multiselection,
        stringBuilder,
        singleSelectionInstantOnly
    }
}
