/*
 * Holds the settings for a level meter: orientation, brightness, brick count, a range, a current
 * value, a peak, a threshold and a colour for each. It draws nothing and raises no events. Its
 * setters only store values after checking them. Value, Peak and Threshold are clamped into the
 * range when they are set. Later changes to Minimum or Maximum do not re-clamp values already
 * stored, so setting the range first keeps later values consistent.
 */
using System.Drawing;

namespace OxygenControlsLibrary.Controls
{
    public class Vu
    {
        public SliderOrientation Direction
        {
            get { return direction; }
            set
            {
                if (direction == value) return;
                direction = value;
            }
        }

        public byte Brightness
        {
            get { return brightness; }
            set
            {
                if (brightness == value) return;
                brightness = value;
            }
        }

        /// <summary>
        /// Values below 1 are ignored and the previous count is kept, so there is always at least
        /// one brick.
        /// </summary>
        public int Bricks
        {
            get { return bricks; }
            set
            {
                if (bricks == value) return;
                if (value < 1) return;
                bricks = value;
            }
        }

        /// <summary>
        /// A minimum above the current maximum is stored as the maximum, so Minimum never exceeds
        /// Maximum.
        /// </summary>
        public int Minimum
        {
            get { return min; }
            set
            {
                if (min == value) return;
                if (value > max)
                    min = max;
                else
                    min = value;
            }
        }

        /// <summary>
        /// A maximum below the current minimum is stored as the minimum.
        /// </summary>
        public int Maximum
        {
            get { return max; }
            set
            {
                if (max == value) return;
                if (value < min)
                    max = min;
                else
                    max = value;
            }
        }

        /// <summary>
        /// Clamped into the range at set time: with the default 0..100, setting 150 stores 100 and
        /// setting -5 stores 0.
        /// </summary>
        public int Value
        {
            get { return v; }
            set
            {
                if (value == v) return;
                if (value < min)
                    v = min;
                else if (value > max)
                    v = max;
                else
                    v = value;
            }
        }

        public Color ValueColor
        {
            get { return vColor; }
            set
            {
                if (value == vColor) return;
                vColor = value;
            }
        }

        /// <summary>
        /// Clamped into the range the same way as Value; it is not compared with Value.
        /// </summary>
        public int Peak
        {
            get { return peak; }
            set
            {
                if (peak == value) return;
                if (value < min)
                    peak = min;
                else if (value > max)
                    peak = max;
                else
                    peak = value;
            }
        }

        public Color PeakColor
        {
            get { return pColor; }
            set
            {
                if (value == pColor) return;
                pColor = value;
            }
        }

        /// <summary>
        /// Clamped into the range like Value; the default 0 sits at the bottom of the default
        /// range.
        /// </summary>
        public int Threshold
        {
            get { return threshold; }
            set
            {
                if (threshold == value) return;
                if (value < min)
                    threshold = min;
                else if (value > max)
                    threshold = max;
                else
                    threshold = value;
            }
        }

        public Color ThresholdColor
        {
            get { return tColor; }
            set
            {
                if (value == tColor) return;
                tColor = value;
            }
        }

        public Color BackColor
        {
            get { return backColor; }
            set
            {
                if (value == backColor) return;
                backColor = value;
            }
        }

        /// <summary>
        /// Defaults: vertical, 10 bricks, range 0..100 with value, peak and threshold at 0, and
        /// lime, red and yellow colours on black.
        /// </summary>
        private SliderOrientation direction = SliderOrientation.Vertical;
        private byte brightness = 0;
        private int bricks = 10;
        private int min = 0, max = 100, v = 0;
        private Color vColor = Color.Lime;
        private int peak = 0;
        private Color pColor = Color.Red;
        private int threshold = 0;
        private Color tColor = Color.Yellow;
        private Color backColor = Color.Black;
    }
}
