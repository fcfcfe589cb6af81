/*
 * Runs the custom controls inside a real, shown form and checks what users would see and trigger.
 * Host puts controls on a form, Draw renders a control to a bitmap of its own size, and Raise
 * calls the protected input handlers so tests can feed presses, moves and clicks without a message
 * loop. Each test builds its controls, drives them by property writes or Raise calls, then checks
 * property values, the events it collected, or the colours of sampled pixels. Pixels are compared
 * by RGB through Same, and two renders are compared through Diff, whose box shows where they
 * differ. Every hosted form is disposed by a using block.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using OxygenControlsLibrary.Controls;
using Xunit;
using Button = OxygenControlsLibrary.Controls.Button;
using ComboBox = OxygenControlsLibrary.Controls.ComboBox;
using Label = OxygenControlsLibrary.Controls.Label;
using Panel = OxygenControlsLibrary.Controls.Panel;

namespace Oxygen.Tests.Controls
{
    /// <summary>
    /// The controls of 003 on a form under Mono (xvfb). Windows Forms wants one thread, so the
    /// tests of this class run one after the other.
    /// </summary>
    public class ControlsTests
    {
        #region Helpers

        /// <summary>
        /// Shows the controls on a form, as a window of the program would.
        /// </summary>
        private static Form Host(params Control[] controls)
        {
            // The 400 by 400 size leaves room for the largest hosted controls here, the 60 by 300
            // fader and the 300 by 200 chat.
            var form = new Form { ShowInTaskbar = false, Size = new Size(400, 400) };
            form.Controls.AddRange(controls);
            // Showing the form creates the window handles of the form and its children before any
            // test paints or drives them.
            form.Show();
            return form;
        }

        private static Bitmap Draw(Control c)
        {
            // The bitmap matches the control's size, so GetPixel coordinates are client
            // coordinates; for example (45, 12) is the centre of a 90 by 25 button.
            var bmp = new Bitmap(c.Width, c.Height);
            c.DrawToBitmap(bmp, new Rectangle(0, 0, c.Width, c.Height));
            return bmp;
        }

        /// <summary>
        /// Calls the control's own protected input handler, as the window messages do.
        /// </summary>
        private static void Raise(Control c, string handler, EventArgs e)
        {
            // The lookup matches the exact runtime type of e, so a MouseEventArgs finds
            // OnMouseDown(MouseEventArgs) and EventArgs finds OnClick(EventArgs). Invoking the
            // base method still dispatches virtually to the control's override. A misspelt handler
            // name makes GetMethod return null, and Invoke then throws.
            typeof(Control).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { e.GetType() }, null)
                .Invoke(c, new object[] { e });
        }

        private static MouseEventArgs Left(int x, int y)
        {
            // One click and zero wheel delta, as for an ordinary left press.
            return new MouseEventArgs(MouseButtons.Left, 1, x, y, 0);
        }

        private static bool Same(Color a, Color b)
        {
            // Alpha and colour identity are ignored, because == on Color also compares names, so
            // Color.Red would not equal a pixel read back as plain ARGB.
            return a.R == b.R && a.G == b.G && a.B == b.B;
        }

        /// <summary>
        /// Bounding box of the pixels in which two drawings differ; empty when they are equal.
        /// </summary>
        private static Rectangle Diff(Bitmap a, Bitmap b)
        {
            // The maxima start at -1 so that, when no pixel differs, maxX stays negative and Empty
            // is returned. Both bitmaps must have the same size.
            int minX = int.MaxValue, minY = int.MaxValue, maxX = -1, maxY = -1;
            for (int y = 0; y < a.Height; y++)
                for (int x = 0; x < a.Width; x++)
                    if (a.GetPixel(x, y) != b.GetPixel(x, y))
                    {
                        minX = Math.Min(minX, x); minY = Math.Min(minY, y);
                        maxX = Math.Max(maxX, x); maxY = Math.Max(maxY, y);
                    }
            // FromLTRB treats right and bottom as exclusive, hence the +1. For example, a single
            // differing pixel at (3, 4) gives a 1 by 1 box at (3, 4).
            return maxX < 0 ? Rectangle.Empty : Rectangle.FromLTRB(minX, minY, maxX + 1, maxY + 1);
        }

        #endregion

        [Fact]
        public void EveryControlIsPlacedOnAFormAndDrawn()
        {
            // Chat is kept in its own variable so a message can be added once it is hosted.
            var chat = new Chat { Size = new Size(200, 150) };
            var controls = new Control[]
            {
                new Button { Text = "PGM" }, new CheckButton { Checked = true }, new Label { Text = "STUDIO" },
                new TouchLabel { Text = "touch" }, new Panel(), new ComboBox(), new OxygenControlsLibrary.Controls.ListBox(),
                new Slider { Values = new[] { 10, 60 } }, new SliderFader(), new Scroll(), new Fader { Size = new Size(60, 300) },
                new LinearScale(), new VuMeter { Value = 40 }, new Knob { Value = 30 },
                new DigitalTimeClock { Size = new Size(150, 150) }, new DigitalDateTimeClock { Size = new Size(150, 150) }, chat,
            };
            using (var form = Host(controls))
            {
                // Two lines in one message, so the drawing also covers multi-line text.
                chat.AddMessage("1", "engine", "line one" + Environment.NewLine + "line two", DateTime.UtcNow);
                foreach (var c in controls)
                {
                    // Refresh repaints before drawing. This test is a smoke test: it passes if no
                    // control throws while being hosted, painted and drawn.
                    c.Refresh();
                    using (var bmp = Draw(c))
                        Assert.Equal(c.Width, bmp.Width);
                }
            }
        }

        [Fact]
        public void FaderDragChangesValueRaisesEventAndHoldsOutsideWrites()
        {
            var fader = new Fader { Size = new Size(60, 300), Value = 50 };
            var events = new List<FaderEventArgs>();
            fader.ValueChanged += (s, e) => events.Add(e);
            using (Host(fader))
            {
                // The press is at the middle of the 300-pixel height and the move goes up by 50
                // pixels. The test expects moving up to raise the value.
                Raise(fader, "OnMouseDown", Left(30, 150));
                Raise(fader, "OnMouseMove", Left(30, 100));
                Assert.True(fader.Value > 50);
                // The press and the move together must raise exactly one event, which carries the
                // old value of 50.
                Assert.Single(events);
                Assert.Equal(50, events[0].OldValue);
                Assert.Equal(fader.Value, events[0].NewValue);

                // While the handle is held, the program's own updates do not move it.
                int held = fader.Value;
                fader.Value = 10;
                Assert.Equal(held, fader.Value);

                // A move far above the control clamps the value at 100.
                Raise(fader, "OnMouseMove", Left(30, -5000));
                Assert.Equal(100, fader.Value);
                Raise(fader, "OnMouseUp", Left(30, -5000));

                // After release, program writes apply again and raise an event carrying the new
                // value.
                fader.Value = 10;
                Assert.Equal(10, fader.Value);
                Assert.Equal(10, events[events.Count - 1].NewValue);
            }
        }

        [Fact]
        public void ButtonShowsItsPressedStatePerPressedMode()
        {
            // Back and parent colours are both black, so only the pressed colour stands out. A
            // 2-pixel border puts the row y = 1 inside it.
            var button = new Button { Size = new Size(90, 25), BackColor = Color.Black, ParentColor = Color.Black, Border = 2 };
            using (Host(button))
            {
                // Lit, as BlinkButton lights a button: a PressedColor apart from BackColor.
                button.PressedMode = PressedMode.Back;
                button.PressedColor = Color.Red;
                using (var bmp = Draw(button))
                    Assert.True(Same(Color.Red, bmp.GetPixel(45, 12)));

                // Border mode keeps the back and draws the border in the pressed colour.
                button.PressedMode = PressedMode.Border;
                using (var bmp = Draw(button))
                {
                    Assert.True(Same(Color.Black, bmp.GetPixel(45, 12)));
                    Assert.True(Same(Color.Red, bmp.GetPixel(45, 1)));
                }

                // Released: BlinkButton sets PressedColor back to BackColor.
                button.PressedMode = PressedMode.Back;
                button.PressedColor = button.BackColor;
                using (var bmp = Draw(button))
                    Assert.True(Same(Color.Black, bmp.GetPixel(45, 12)));
            }
        }

        [Fact]
        public void ButtonSwipeScrollsAndSwallowsTheClick()
        {
            // The two moves test a threshold. A 3-pixel move to the left raises no Scroll. A
            // 20-pixel move to the left raises a LargeIncrement. A click raised during the swipe
            // is swallowed, and the next click after release counts.
            var button = new Button();
            var scrolls = new List<ScrollEventArgs>();
            int clicks = 0;
            button.Scroll += (s, e) => scrolls.Add(e);
            button.Click += (s, e) => clicks++;
            using (Host(button))
            {
                Raise(button, "OnMouseDown", Left(50, 10));
                Raise(button, "OnMouseMove", Left(47, 10));
                Assert.Empty(scrolls);
                Raise(button, "OnMouseMove", Left(30, 10));
                Assert.Equal(ScrollEventType.LargeIncrement, scrolls[0].Type);
                Raise(button, "OnClick", EventArgs.Empty);
                Assert.Equal(0, clicks);
                Raise(button, "OnMouseUp", Left(30, 10));
                Raise(button, "OnClick", EventArgs.Empty);
                Assert.Equal(1, clicks);
            }
        }

        [Fact]
        public void CheckButtonPressTogglesCheckedAndItsMark()
        {
            // The check mark is sampled at (11, 11): back colour when unchecked, ForeColor when
            // checked.
            var check = new CheckButton { BackColor = Color.Black, ForeColor = Color.White };
            int changes = 0;
            check.CheckedChanged += (s, e) => changes++;
            using (Host(check))
            {
                using (var bmp = Draw(check))
                    Assert.True(Same(Color.Black, bmp.GetPixel(11, 11)));
                // Each click toggles Checked and raises CheckedChanged.
                Raise(check, "OnClick", EventArgs.Empty);
                Assert.True(check.Checked);
                using (var bmp = Draw(check))
                    Assert.True(Same(Color.White, bmp.GetPixel(11, 11)));
                Raise(check, "OnClick", EventArgs.Empty);
                Assert.False(check.Checked);
                // Setting the same value by code raises nothing.
                check.Checked = false;
                // Two clicks give two events. The write of the value the control already had adds
                // none.
                Assert.Equal(2, changes);
            }
        }

        [Fact]
        public void SliderKeepsValuesWithinMinimumAndMaximum()
        {
            var slider = new Slider { Size = new Size(40, 210) };
            var events = new List<SliderEventArgs>();
            slider.ValueChanged += (s, e) => events.Add(e);
            using (Host(slider))
            {
                // Out-of-range entries are clamped: -20 becomes 0 and 150 becomes 100. The third
                // collected event carries the clamped 100.
                slider.Values = new[] { -20, 50, 150 };
                Assert.Equal(new[] { 0, 50, 100 }, slider.Values);
                Assert.Equal(100, events[2].NewValue);

                slider.Values = new[] { 50 };
                // A press at mid height, then drags far above and far below, pin the single thumb
                // to the maximum and then the minimum.
                Raise(slider, "OnMouseDown", Left(20, 100));
                Raise(slider, "OnMouseMove", Left(20, -5000));
                Assert.Equal(100, slider.Values[0]);
                Raise(slider, "OnMouseMove", Left(20, 5000));
                Assert.Equal(0, slider.Values[0]);
                Raise(slider, "OnMouseUp", Left(20, 5000));

                // A Minimum above the maximum of 100 is held at 100.
                slider.Minimum = 500;
                Assert.Equal(100, slider.Minimum);
            }
        }

        [Fact]
        public void SliderDrawsNoThumbOnceItsValuesAreEmptied()
        {
            var slider = new Slider { Size = new Size(40, 210), Values = new[] { 50 } };
            using (Host(slider))
            {
                // (20, 105) is the centre of the 40 by 210 slider. The thumb is white there while
                // a value exists, and the background shows once Values is empty.
                using (var bmp = Draw(slider))
                    Assert.True(Same(Color.White, bmp.GetPixel(20, 105)));
                slider.Values = new int[0];
                using (var bmp = Draw(slider))
                    Assert.True(Same(Color.Black, bmp.GetPixel(20, 105)));
            }
        }

        [Fact]
        public void ScrollDrawsItsBarAtMinimum()
        {
            // Vertical by default, the bar at Minimum sits at the bottom.
            var scroll = new Scroll { Size = new Size(20, 200) };
            // (10, 190) lies near the bottom of the 200-pixel height, where the bar must be drawn
            // in ForeColor.
            using (Host(scroll))
            using (var bmp = Draw(scroll))
                Assert.True(Same(scroll.ForeColor, bmp.GetPixel(10, 190)));
        }

        [Fact]
        public void ClockFormatsTimeAsClockTimeFormatSays()
        {
            // The seconds colours match the black back, so anything drawn in them cannot show up
            // in Diff; only the text can.
            var clock = new DigitalTimeClock { Size = new Size(200, 200), BackColor = Color.Black, ColorSeconds = Color.Black, ColorFiveSeconds = Color.Black };
            using (Host(clock))
            {
                // The format is set before the time, so each render uses the intended format.
                Bitmap Show(ClockTimeFormat format, TimeSpan time)
                {
                    clock.TimeFormat = format;
                    clock.Time = time;
                    return Draw(clock);
                }

                // Each render's text is traced in the asserts below. 1:05:42 under HHmmss and 1
                // min 5.420 s under mmssff both put 01 and 05 on top and 42 below, so only the
                // separator between them differs.
                using (var hhmmss = Show(ClockTimeFormat.HHmmss, new TimeSpan(1, 5, 42)))
                using (var nextSecond = Show(ClockTimeFormat.HHmmss, new TimeSpan(1, 5, 43)))
                using (var mmssff = Show(ClockTimeFormat.mmssff, new TimeSpan(0, 0, 1, 5, 420)))
                using (var counter = Show(ClockTimeFormat.MinutesSecondsFrames, new TimeSpan(0, 0, 1, 5, 420)))
                using (var hhmmss5 = Show(ClockTimeFormat.HHmmss, new TimeSpan(1, 5, 5)))
                using (var mmssff5 = Show(ClockTimeFormat.mmssff, new TimeSpan(0, 0, 1, 5, 50)))
                {
                    Assert.False(Diff(hhmmss, nextSecond).IsEmpty);
                    // 01:05 over 42 and 01.05 over 42 hundredths differ only in the separator
                    // at the centre.
                    var separator = Diff(hhmmss, mmssff);
                    Assert.False(separator.IsEmpty);
                    // The separator must fall between x = 70 and x = 130 of the 200-pixel width,
                    // around the centre.
                    Assert.True(separator.Left > 70 && separator.Right < 130, separator.ToString());
                    // 50 ms are 05 hundredths.
                    Assert.True(Rectangle.Inflate(separator, 1, 1).Contains(Diff(hhmmss5, mmssff5)));
                    // The Remoter's on-air counter format is minutes, seconds and frames.
                    Assert.True(Diff(mmssff, counter).IsEmpty);
                }
            }
        }

        [Fact]
        public void TimeClockLaysOutByItsOwnRectangleAndKeepsItsFont()
        {
            // Resizing and setting a font on a clock built over a 1 by 1 measuring surface must
            // not throw, including on dispose.
            using (var measure = new Bitmap(1, 1))
            using (var clock = new TimeClock(Graphics.FromImage(measure)))
            {
                clock.Resize(new Size(100, 100));
                clock.Font = new Font(FontFamily.GenericSansSerif, 10f);
            }

            // Paints a clock in a 100 by 100 rectangle whose top is at y, on a black 100 by 200
            // bitmap.
            Bitmap PaintAt(int y)
            {
                var bmp = new Bitmap(100, 200);
                using (var g = Graphics.FromImage(bmp))
                using (var clock = new TimeClock(Graphics.FromImage(bmp)) { Font = new Font(FontFamily.GenericSansSerif, 10f), Time = new TimeSpan(1, 5, 42) })
                {
                    g.Clear(Color.Black);
                    clock.Resize(new Point(0, y), new Size(100, 100));
                    clock.Paint(g);
                    // The font set before painting must still be usable after the paint.
                    Assert.True(clock.Font.GetHeight() > 0);
                }
                return bmp;
            }

            // The top half of the render at y = 0 must match the bottom half of the render at y =
            // 100. That holds only if layout is relative to the clock's own rectangle.
            using (var origin = PaintAt(0))
            using (var shifted = PaintAt(100))
            using (var top = origin.Clone(new Rectangle(0, 0, 100, 100), origin.PixelFormat))
            using (var bottom = shifted.Clone(new Rectangle(0, 100, 100, 100), shifted.PixelFormat))
                Assert.True(Diff(top, bottom).IsEmpty, Diff(top, bottom).ToString());
        }

        [Fact]
        public void DateTimeClockWritesTheTimeByItsPattern()
        {
            // The date pattern shows only the year, which is the same in every render below, so
            // only the time text can differ.
            var clock = new DigitalDateTimeClock { Size = new Size(200, 200), ColorSeconds = Color.Black, ColorFiveSeconds = Color.Black, ShortDatePattern = "yyyy" };
            using (Host(clock))
            {
                Bitmap Show(string pattern, DateTime time)
                {
                    clock.LongTimePattern = pattern;
                    clock.Datetime = time;
                    return Draw(clock);
                }

                using (var hours = Show("HH", new DateTime(2024, 5, 1, 12, 34, 56)))
                using (var hoursLater = Show("HH", new DateTime(2024, 5, 1, 12, 35, 56)))
                using (var minutes = Show("HH:mm", new DateTime(2024, 5, 1, 12, 34, 56)))
                using (var minutesLater = Show("HH:mm", new DateTime(2024, 5, 1, 12, 35, 56)))
                {
                    // 12:34:56 and 12:35:56 share the hour, so the "HH" renders match, while the
                    // "HH:mm" renders show 34 and 35.
                    Assert.True(Diff(hours, hoursLater).IsEmpty);
                    Assert.False(Diff(minutes, minutesLater).IsEmpty);
                }
            }
        }

        [Fact]
        public void VuMeterDrawsValueThresholdAndPeakBricks()
        {
            // The samples read level from bottom to top, roughly 100 minus y. Level 45 (y = 55) is
            // lit lime under the value of 50, and level 55 (y = 45) is dark. Level 85 (y = 15)
            // stays dark until it is reached and then turns yellow above the threshold of 80.
            // Level 95 (y = 5) shows the peak in red.
            var vu = new VuMeter { Size = new Size(10, 100), Threshold = 80, Peak = 95, Value = 50 };
            using (Host(vu))
            {
                using (var bmp = Draw(vu))
                {
                    Assert.True(Same(Color.Lime, bmp.GetPixel(5, 95)));
                    Assert.True(Same(Color.Lime, bmp.GetPixel(5, 55)));
                    Assert.True(Same(Color.Black, bmp.GetPixel(5, 45)));
                    Assert.True(Same(Color.Black, bmp.GetPixel(5, 15)));
                    Assert.True(Same(Color.Red, bmp.GetPixel(5, 5)));
                }
                vu.Value = 85;
                using (var bmp = Draw(vu))
                    Assert.True(Same(Color.Yellow, bmp.GetPixel(5, 15)));
                // The Remoter resets a meter by setting it to its minimum.
                vu.Value = vu.Minimum;
                using (var bmp = Draw(vu))
                    Assert.True(Same(Color.Black, bmp.GetPixel(5, 95)));
            }
        }

        [Fact]
        public void KnobDragChangesValueWithinRangeAndRaisesEvent()
        {
            // A 12-pixel drag up from the centre must raise 50 to 60. A write of 0 while held is
            // ignored. A drag far down gives 0. After release, 250 clamps to 100. That is three
            // events: 50 to 60, 60 to 0 and 0 to 100. The ignored write raises none.
            var knob = new Knob { Size = new Size(60, 60), Value = 50 };
            var events = new List<KnobEventArgs>();
            knob.ValueChanged += (s, e) => events.Add(e);
            using (Host(knob))
            {
                Raise(knob, "OnMouseDown", Left(30, 30));
                Raise(knob, "OnMouseMove", Left(30, 18));
                Assert.Equal(60, knob.Value, 6);
                Assert.Equal(50, events[0].OldValue);
                knob.Value = 0;
                Assert.Equal(60, knob.Value, 6);
                Raise(knob, "OnMouseMove", Left(30, 5000));
                Assert.Equal(0, knob.Value);
                Raise(knob, "OnMouseUp", Left(30, 5000));
                knob.Value = 250;
                Assert.Equal(100, knob.Value);
                Assert.Equal(3, events.Count);
            }
        }

        [Fact]
        public void ComboBoxSelectsFromItsDataSourceAndDropsDown()
        {
            // Binding raises the first SelectedIndexChanged and selecting index 1 raises the
            // second, hence the count of 2.
            var combo = new ComboBox { Size = new Size(140, 23) };
            int changes = 0;
            combo.SelectedIndexChanged += (s, e) => changes++;
            using (Host(combo))
            {
                // Binding selects the first row, as FrmConnection relies on.
                combo.DataSource = new List<string> { "127.0.0.1", "10.0.0.2" };
                Assert.Equal("127.0.0.1", combo.SelectedItem);
                combo.SelectedIndex = 1;
                Assert.Equal("10.0.0.2", combo.SelectedItem);
                Assert.Equal(2, changes);
                // A bound combo keeps a selection.
                combo.SelectedIndex = -1;
                Assert.Equal(1, combo.SelectedIndex);
                combo.IsDroppedDown = true;
                Assert.True(combo.IsDroppedDown);
                combo.IsDroppedDown = false;
                // An empty list leaves nothing selected.
                combo.DataSource = new List<string>();
                Assert.Equal(-1, combo.SelectedIndex);
            }
        }

        [Fact]
        public void PanelPassesItsColoursToItsChildren()
        {
            // The children are added before the colours are set, so the asserts check that later
            // colour changes are pushed down to existing children.
            var panel = new Panel { Size = new Size(200, 200) };
            var vu = new VuMeter();
            var button = new Button();
            var combo = new ComboBox();
            panel.Controls.Add(vu);
            panel.Controls.Add(button);
            panel.Controls.Add(combo);
            using (Host(panel))
            {
                panel.BackColor = Color.Navy;
                panel.AlternativeColor = Color.Olive;
                Assert.Equal(Color.Navy, vu.BackColor);
                Assert.Equal(Color.Navy, button.ParentColor);
                Assert.Equal(Color.Olive, combo.AlternativeColor);
            }
        }

        [Fact]
        public void ChatKeepsNewerMessagesUpToItsLimit()
        {
            // With a limit of 2, adding "c" evicts the oldest message, "a". The chat holds one
            // child control per message, so the count tracks the cache. An empty sender is
            // accepted.
            var chat = new Chat { Size = new Size(300, 200), MessageCacheLimit = 2 };
            var t = new DateTime(2024, 1, 1, 12, 0, 0, DateTimeKind.Utc);
            using (Host(chat))
            {
                chat.AddMessage("a", "mixer", "one", t);
                chat.AddMessage("b", "mixer", "two", t.AddSeconds(1));
                chat.AddMessage("c", "", "three", t.AddSeconds(2));
                Assert.False(chat.ContainsMessage("a"));
                Assert.True(chat.ContainsMessage("c"));
                Assert.Equal(2, chat.Controls.Count);

                // Older than the last one: dropped although its guid is new.
                chat.AddMessage("d", "mixer", "late", t);
                Assert.False(chat.ContainsMessage("d"));
                chat.RemoveMessage("b");
                Assert.Single(chat.Controls);
            }
        }
    }
}
