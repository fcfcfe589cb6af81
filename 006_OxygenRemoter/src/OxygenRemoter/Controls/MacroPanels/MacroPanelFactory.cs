using System;
using OxygenProxy.Models.SmartKeys.Commands;

namespace OxygenRemoter.Controls.MacroPanels
{
    /// <summary>
    /// Gives the panel that edits a command type: every smart-key command is edited through its
    /// own public properties.
    /// </summary>
    public static class MacroPanelFactory
    {
        public static IMacroPanel GetPanel(Type commandType)
        {
            if (commandType == null || !typeof(ISmartKeyCommand).IsAssignableFrom(commandType)) return null;
            return new CommandPropertiesPanel();
        }
    }
}
