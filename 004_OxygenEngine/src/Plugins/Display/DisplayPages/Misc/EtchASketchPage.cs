/*
 * Implements a drawing page driven by knobs. Knobs 1 and 4 move a pen point across the etch panel
 * by a fixed pixel step and send a pixel-draw update on each move. Knobs 2 and 3 step the pen
 * color and the pen width. Refresh resets the pen state, pushes the initial properties and
 * background image, and starts a background loop that keeps a drawing melody playing while moves
 * keep arriving. LeavePage ends that loop and drops the player. The move methods share lastPoint
 * and lastDraw with the loop.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Drawing;
using OxygenEngine.Model.Sources;
using OxygenEngine;
using GalvoRo;

namespace OxygenEngine.Plugins.Display.DisplayPages.Misc
{
    public partial class EtchASketchPage: AbstractDisplayPage, IMenuKnobActionDisplayPage
    {
        private ToneGeneratorPlayer player;
        private ToneGeneratorMelody playerDraw;
        private ToneGeneratorMelody playerErase;
        private string panelEtch;
        private string panelColor;
        private string labelWidth;
        private int panelWidth;
        private int panelHeight;
        /// <summary>
        /// Current pen position in panel pixels; Refresh resets it to (0,0), and the move methods
        /// keep it inside the panel bounds.
        /// </summary>
        private Point lastPoint;
        /// <summary>
        /// Run flag for the background sound loop; setting it false ends the loop at its next 50 ms
        /// check.
        /// </summary>
        private bool mainLoop;
        /// <summary>
        /// Time of the most recent pen move; DateTime.MinValue means idle, so the loop leaves the
        /// player alone.
        /// </summary>
        private DateTime lastDraw;
        private List<string> colors;
        /// <summary>
        /// Index into colors, kept between 0 and colors.Count - 1 by the knob handlers.
        /// </summary>
        private int selectedColorIndex;
        /// <summary>
        /// Pen width, kept between 1 and 10 by knob 3.
        /// </summary>
        private int lineWidth;
        private string etchImage;
        private int pixelMovementStep;

        public void KnobLongPress(int index)
        {
        } 

        public void KnobPress(int index)
        {
            // Pressing either drawing knob (1 or 4) clears the etch image and plays the erase
            // melody.
            if(index == 1 || index == 4)
            {
                DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate(panelEtch, "imageClear", 1));
                player.PlayMelody(playerErase);
            }
        }

        public void KnobRelease(int index)
        {
        }

        public void KnobRight(int index)
        {
            // Knob 1 moves the pen horizontally. For knob 4, a right turn increases Y and a left
            // turn decreases it.
            if (index == 1)
                MoveHorizontal(true);
            else if (index == 4)
                MoveVertical(false);
            else if (index == 2)
            {
                // Stops at the last color. The color swatch and the pen get the same value so they
                // stay matched.
                if (selectedColorIndex < colors.Count-1)
                {
                    selectedColorIndex++;
                    DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate(panelColor, "colorBg", colors[selectedColorIndex]));
                    DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate(panelEtch, "imagePenColor", colors[selectedColorIndex]));
                }
            }
            else if (index == 3)
            {
                // Width is capped at 10. The label is updated too so it shows the new width.
                if (lineWidth < 10)
                {
                    lineWidth++;
                    DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate(panelEtch, "imagePenWidth", lineWidth));
                    DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate(labelWidth, "textPrimary", lineWidth.ToString()));
                }
            }
        }

        public void KnobLeft(int index)
        {
            if (index == 1)
                MoveHorizontal(false);
            else if (index == 4)
                MoveVertical(true);
            else if (index == 2)
            {
                // Stops at the first color, mirroring KnobRight.
                if (selectedColorIndex > 0)
                {
                    selectedColorIndex--;
                    DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate(panelColor, "colorBg", colors[selectedColorIndex]));
                    DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate(panelEtch, "imagePenColor", colors[selectedColorIndex]));
                }
            }
            else if (index == 3)
            {
                // Width never goes below 1.
                if (lineWidth > 1)
                {
                    lineWidth--;
                    DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate(panelEtch, "imagePenWidth", lineWidth));
                    DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate(labelWidth, "textPrimary", lineWidth.ToString()));
                }
            }
        }

        public override void LeavePage()
        {
            mainLoop = false;
            if (player != null)
            {
                player.Stop();
                player = null;
            }
        }

        public override void Refresh()
        {
            // The player is reused across refreshes and is only rebuilt after LeavePage has
            // cleared it.
            if(player == null)
                player = new ToneGeneratorPlayer(Mixer);

            playerDraw = new ToneGeneratorMelody("draw");
            // The draw sound is 100 repetitions of a short F4 note, each followed by a very short
            // pause. If it runs out while the user is still drawing, the loop starts it again.
            for (int i = 0; i < 100; i++)
            {
                playerDraw.Notes.Add(new ToneGeneratorNoteElement(ToneGeneratorNotes.F4, 0.05));
                playerDraw.Notes.Add(new ToneGeneratorNoteElement(ToneGeneratorNotes.pause, 0.001));
            }

            playerErase = new ToneGeneratorMelody("erase");
            for (int i = 0; i < 4; i++)
            {
                playerErase.Notes.Add(new ToneGeneratorNoteElement(ToneGeneratorNotes.C4, 0.1));
                playerErase.Notes.Add(new ToneGeneratorNoteElement(ToneGeneratorNotes.D4, 0.1));
            }

            // Each refresh resets the pen to the top-left corner, width 1 and the first color,
            // then pushes these to the display.
            lastPoint = new Point(0,0);
            lineWidth = 1;
            selectedColorIndex = 0;
            DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate(panelColor, "colorBg", colors[selectedColorIndex]));
            DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate(panelEtch, "imagePenColor", colors[selectedColorIndex]));
            DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate(panelEtch, "imagePenWidth", lineWidth));
            // Replaces the background images with etchImage and selects it as image 0.
            DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate("imageBg", "clearImages", 0));
            DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate("imageBg", "addImageBase64", etchImage));
            DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate("imageBg", "value", 0));

            mainLoop = true;
            Task.Run(async () =>
            {
                while (mainLoop)
                {
                    // Takes a local copy because LeavePage may null player on another thread
                    // between the check and the calls.
                    var currentPlayer = player;
                    if (currentPlayer != null && lastDraw != DateTime.MinValue)
                    {
                        var now = MonotonicClock.UtcNow;
                        // Example: last move at t. A poll at t+200 ms starts the melody if it is
                        // silent, while a poll at t+350 ms stops it and marks the page idle.
                        if ((now - lastDraw).TotalMilliseconds > 300)
                        {
                            if (currentPlayer.Playing)
                                currentPlayer.Stop();
                            lastDraw = DateTime.MinValue;
                        }
                        else
                        {
                            if (!currentPlayer.Playing)
                                currentPlayer.PlayMelody(playerDraw);
                        }
                    }
                    await Task.Delay(50);
                }
            });
        }

        private void MoveVertical(bool up)
        {
            if(up)  
            {
                // Moves up only while Y is greater than the step. Unlike MoveHorizontal, a blocked
                // move still redraws the current point and refreshes lastDraw.
                if(lastPoint.Y > pixelMovementStep)
                    lastPoint.Y -= pixelMovementStep;
            }
            else
            {
                // Example with panelHeight 100 and step 5: Y rises 90 to 95, and at 95 the check
                // fails, so Y stays 95.
                if (lastPoint.Y < panelHeight - pixelMovementStep)
                    lastPoint.Y += pixelMovementStep;
            }
            DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate(panelEtch, "drawImagePixel", new int[] { lastPoint.X, lastPoint.Y}));

            lastDraw = MonotonicClock.UtcNow;
        }

        private void MoveHorizontal(bool right)
        {
            if (right)
            {
                // A blocked horizontal move returns early, so nothing is drawn and lastDraw is not
                // refreshed.
                if (lastPoint.X < panelWidth - pixelMovementStep)
                    lastPoint.X += pixelMovementStep;
                else
                    return;
            }
            else
            {
                if (lastPoint.X > pixelMovementStep)
                    lastPoint.X -= pixelMovementStep;
                else
                    return;
            }
            DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate(panelEtch, "drawImagePixel", new int[] { lastPoint.X, lastPoint.Y }));

            // The background loop reads this timestamp to keep the draw sound going.
            lastDraw = MonotonicClock.UtcNow;
        }
    }
}
