using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using OxygenProxy.Models.SmartKeys.Commands;

namespace OxygenRemoter.Controls.MacroPanels
{
    /// <summary>
    /// Edits the details of a smart-key command (delay, REST call, TCP or UDP message...) in a
    /// property grid; the name and the device are edited by the form that hosts it.
    /// </summary>
    public class CommandPropertiesPanel : UserControl, IMacroPanel
    {
        #region Fields

        private readonly PropertyGrid grid = new PropertyGrid();
        private ISmartKeyCommand command = null;

        #endregion Fields

        #region Properties

        public ISmartKeyCommand Command
        {
            get { return command; }
            set
            {
                command = value;
                grid.SelectedObject = value;
            }
        }

        #endregion Properties

        #region Constructors

        public CommandPropertiesPanel()
        {
            grid.Dock = DockStyle.Fill;
            grid.ToolbarVisible = false;
            grid.HelpVisible = false;
            grid.PropertySort = PropertySort.NoSort;
            grid.BrowsableAttributes = new AttributeCollection(new BrowsableAttribute(true));
            grid.ViewBackColor = Color.DimGray;
            this.Controls.Add(grid);
        }

        #endregion Constructors
    }
}
