/*
 * Pairs a float position with a colour, for example one stop of a gradient.
 */
using System.Drawing;

namespace OxygenControlsLibrary.Controls
{
    public class PointColor
    {
        public float Point { get; set; }
        public Color Color { get; set; }
        public PointColor(float pnt, Color c)
        {
            Point = pnt;
            Color = c;
        }
    }
}
