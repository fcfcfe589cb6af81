/*
 * Colour interfaces through which Panel pushes its colours into its children: a child that
 * implements IBackColor takes the panel's BackColor, one that implements IAlternativeColor takes
 * its AlternativeColor, and one that implements IParentColor takes the panel's BackColor as the
 * colour painted around its own rounded shape.
 */
using System.Drawing;

namespace OxygenControlsLibrary.Controls
{
    public interface IBackColor
    {
        Color BackColor { get; set; }
    }

    public interface IAlternativeColor
    {
        Color AlternativeColor { get; set; }
    }

    public interface IParentColor
    {
        Color ParentColor { get; set; }
    }
}
