/*
 * Conversions between RGB colours and the HSB and HSL colour spaces.
 */
using System;
using System.Drawing;

namespace GalvoRo.Colors
{
    /// <summary>
    /// Converts System.Drawing colours to HSB, and HSB or HSL back to colours, with components in
    /// 0..1 and hue in degrees. RGBtoHSB takes the largest channel as brightness and the spread
    /// over it as saturation, and GetHue finds the angle. Both reverse conversions clamp their
    /// inputs, work out chroma and a grey offset, and share FromChroma, which returns an opaque
    /// colour.
    /// </summary>
    public static class ColorSpaceHelper
    {
        public static HSB RGBtoHSB(Color color)
        {
            double r = color.R / 255d;
            double g = color.G / 255d;
            double b = color.B / 255d;
            double max = Math.Max(r, Math.Max(g, b));
            double min = Math.Min(r, Math.Min(g, b));
            double delta = max - min;

            // Black (max 0) gets saturation 0 instead of a division by zero.
            return new HSB(GetHue(r, g, b, max, delta), max == 0 ? 0 : delta / max, max);
        }

        public static Color HSBtoColor(HSB hsb)
        {
            double brightness = Clamp(hsb.Brightness);
            double chroma = brightness * Clamp(hsb.Saturation);
            return FromChroma(hsb.Hue, chroma, brightness - chroma, 255);
        }

        public static Color HSLtoColor(HSL hsl)
        {
            double luminance = Clamp(hsl.Luminance);
            double chroma = (1 - Math.Abs(2 * luminance - 1)) * Clamp(hsl.Saturation);
            return FromChroma(hsl.Hue, chroma, luminance - chroma / 2, 255);
        }

        private static double GetHue(double r, double g, double b, double max, double delta)
        {
            // A grey has no hue, so 0 is returned for it.
            if (delta == 0)
                return 0;

            double hue;
            if (max == r)
                hue = ((g - b) / delta) % 6;
            else if (max == g)
                hue = (b - r) / delta + 2;
            else
                hue = (r - g) / delta + 4;

            hue *= 60;
            // Example: r 1, g 0, b 0.5 gives (0 - 0.5) % 6 = -0.5, times 60 is -30, returned as
            // 330.
            return hue < 0 ? hue + 360 : hue;
        }

        private static Color FromChroma(double hue, double chroma, double m, int alpha)
        {
            // Negative hues wrap first: -30 becomes 330, sector 5.5, so the last branch sets red
            // to chroma and blue to half of it.
            double h = ((hue % 360) + 360) % 360 / 60d;
            double x = chroma * (1 - Math.Abs(h % 2 - 1));
            double r = 0, g = 0, b = 0;

            if (h < 1) { r = chroma; g = x; }
            else if (h < 2) { r = x; g = chroma; }
            else if (h < 3) { g = chroma; b = x; }
            else if (h < 4) { g = x; b = chroma; }
            else if (h < 5) { r = x; b = chroma; }
            else { r = chroma; b = x; }

            return Color.FromArgb(alpha, ToByte(r + m), ToByte(g + m), ToByte(b + m));
        }

        private static double Clamp(double value)
        {
            return Math.Max(0, Math.Min(1, value));
        }

        private static int ToByte(double value)
        {
            return (int)Math.Round(Clamp(value) * 255);
        }
    }
}
