/*
 * Four independent, settable label strings, one for each slot from 1 to 4.
 */
namespace OxygenEngine.Plugins.Display.DisplayPages
{
    public interface IFourSlottedDisplayPage
    {
        string LabelSlot1 { get; set; }

        string LabelSlot2 { get; set; }

        string LabelSlot3 { get; set; }

        string LabelSlot4 { get; set; }
    }
}
