/*
 * A colour as hue (degrees, 0 to 360), saturation and luminance (0 to 1).
 */
namespace GalvoRo.Colors
{
    public class HSL
    {
        public double Hue { get; set; }

        public double Saturation { get; set; }

        public double Luminance { get; set; }

        public HSL(double hue, double saturation, double luminance)
        {
            this.Hue = hue;
            this.Saturation = saturation;
            this.Luminance = luminance;
        }
    }
}
