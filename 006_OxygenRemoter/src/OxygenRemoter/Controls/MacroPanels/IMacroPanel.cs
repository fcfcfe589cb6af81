using OxygenProxy.Models.SmartKeys.Commands;

namespace OxygenRemoter.Controls.MacroPanels
{
    /// <summary>
    /// A control that edits the details of one smart-key command.
    /// </summary>
    public interface IMacroPanel
    {
        ISmartKeyCommand Command { get; set; }
    }
}
