/*
 * Holds one tick of the scale: its value, two short line segments at opposite edges of the
 * control, and the anchor point for its label. LinearScale creates one per tick and calls SetPoint
 * whenever size or orientation changes, then reads the stored points and ToString when painting.
 */
using OxygenControlsLibrary.Designers;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;

namespace OxygenControlsLibrary.Controls {
    [Serializable]
    [Designer(typeof(LinearScaleDesigner))]
    [ToolboxBitmap(typeof(HScrollBar))]
    [DefaultProperty("Name")]
    public partial class LinearScale : UserControl {

        private class ScaleLines {
            public double Value { get; set; }
            public List<Point> Line1 { get; set; }
            public List<Point> Line2 { get; set; }
            public Point Text { get; set; }

            public ScaleLines(double value) {
                Value = value;

                Line1 = new List<Point>() { Point.Empty, Point.Empty };
                Line2 = new List<Point>() { Point.Empty, Point.Empty };
                Text = Point.Empty;
            }

            /// <summary>
            /// In horizontal layout pnt is the top of the tick: with Height 40, part is 10, so the
            /// lines run from y 0 to 10 and from 30 to 40, and the label anchors at the bottom. In
            /// vertical layout the lines are mirrored into the outer fifths of the width (Width 50
            /// gives x 0 to 10 and 40 to 50).
            /// </summary>
            public void SetPoint(Point pnt, Size bound, SliderOrientation direction) {
                if (direction == SliderOrientation.Horizontal) {
                    var part = bound.Height / 4;

                    Line1[0] = pnt; Line1[1] = new Point(pnt.X, pnt.Y + part);

                    Line2[0] = new Point(pnt.X, pnt.Y + part * 3); Line2[1] = new Point(pnt.X, pnt.Y + part * 4);
                    Text = Line2[1];
                }
                else {
                    var part = bound.Width / 5;

                    Line1[0] = pnt; Line1[1] = new Point(pnt.X + part, pnt.Y);

                    Line2[0] = new Point(bound.Width - (pnt.X + part), pnt.Y); Line2[1] = new Point(bound.Width - pnt.X, pnt.Y);
                    Text = new Point(bound.Width / 2, Line2[1].Y + 12);
                }
            }

            public override string ToString() {
                // The value is cast to int before formatting, so labels never show decimals.
                return ((int)Value).ToString();
            }
        }
    }
}
