/*
 * A colour as hue (degrees, 0 to 360), saturation and brightness (0 to 1).
 */
namespace GalvoRo.Colors
{
    public class HSB
    {
        public double Hue { get; set; }

        public double Saturation { get; set; }

        public double Brightness { get; set; }

        public HSB(double hue, double saturation, double brightness)
        {
            this.Hue = hue;
            this.Saturation = saturation;
            this.Brightness = brightness;
        }
    }
}
