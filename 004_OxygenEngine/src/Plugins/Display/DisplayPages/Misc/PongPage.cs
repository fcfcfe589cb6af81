/*
 * Runs a two-player Pong game on the display. Knobs 1 and 4 move the left and right bars, and
 * pressing a knob serves when that bar holds the ball. The right bar is steered automatically
 * until knob 4 is turned. Refresh resets the game and starts a background loop that ticks about
 * every 17 ms: it speeds up the ball, moves the AI bar and advances the ball, then checks walls,
 * bars and scoring in that order. Positions go to the display as widget move commands, and
 * LeavePage ends the loop and stops the sound.
 */
using System;
using System.Threading.Tasks;
using System.Drawing;

using OxygenEngine.Model;
using OxygenEngine.Plugins.Surface.Interfaces;
using OxygenEngine.Plugins.Communication;
using OxygenEngine.Plugins.Surface;
using OxygenEngine.Model.Sources;

namespace OxygenEngine.Plugins.Display.DisplayPages.Misc
{
    /// <summary>
    /// Id names the display widget that RefreshObjectPosition moves. PosY is the top edge, since
    /// centres are computed as PosY plus half the height.
    /// </summary>
    class PongObject
    {
        public string Id { get; set; }
        public int PosX { get; set; }
        public int PosY { get; set; }
        public System.Drawing.Size Size { get; set; }
    }

    /// <summary>
    /// The ball travels on a straight line from MovementStart at MovementAngle. Each tick moves X
    /// by PixelPerClock and derives Y from X. InGame is cleared once the ball misses a bar, so it
    /// can pass beyond the bar line.
    /// </summary>
    class Ball : PongObject
    {
        public BallDirection BallDirection { get; set; } = BallDirection.still;
        public Point MovementStart { get; set; }
        public int PixelPerClock { get; set; } = 6;
        public double MovementAngle { get; set; }
        public bool InGame { get; set; } = false;
        /// <summary>
        /// Y changes by the horizontal distance from the start point times the tangent of the
        /// angle, whichever way the ball travels. Example: start (60,250), angle 0.5236 rad (30°)
        /// and x=160 give 250 + (int)(100*0.577) = 307, so a positive angle moves the ball down.
        /// </summary>
        public int GetY(int x)
        {
            var opp = Math.Abs(x - this.MovementStart.X);
            return this.MovementStart.Y + (int)(opp * (Math.Tan(this.MovementAngle)));
        }
    }

    class Bar : PongObject
    {
        private SurfaceHelper helper = new SurfaceHelper();
        public bool HasBall { get; set; } = false;
        public int MinY { get; set; } = 0;
        public int MaxY { get; set; } = 0;
        /// <summary>
        /// Step for one knob detent, computed by SurfaceHelper.CalcStep from 15 and MinY/MaxY,
        /// which Refresh sets to the field's Y limits.
        /// </summary>
        public int MoveStep
        {
            get
            {
                return (int)helper.CalcStep(new decimal(15), this.MinY, this.MaxY);
            }
        }

        /// <summary>
        /// Maps where the ball meets the bar to an angle of up to ±60°, returned in radians.
        /// Example: a bar at 200 with height 90 (centre 245) and a ball at 260 with height 15
        /// (centre 260+7=267) give 22/45 ≈ 0.489, so 29.3° ≈ 0.512 rad. A ball centred below the
        /// bar centre gives a positive, downward angle.
        /// </summary>
        public double GetBallBounceAngle(Ball ball)
        {
            var barCenter = this.PosY + this.Size.Height / 2;
            var ballCenter = ball.PosY + ball.Size.Height / 2;
            var maxBounceAngle = 60;
            var difference = ballCenter - barCenter;
            var percentDifference = difference / (this.Size.Height / 2d);
            var angle = maxBounceAngle * percentDifference;
            // Degrees to radians (π/180).
            var result = angle * 0.017453292519943295;
            return result;
        }
    }

    internal class PongPage : AbstractDisplayPage, IFaderBasicSurface, IMenuKnobActionDisplayPage
    {
        private int barMinY = 130;
        private int barMaxY = 615;
        /// <summary>
        /// Field bounds in display pixels. The ball scores when it leaves fieldMinX or fieldMaxX,
        /// and bars may not reach fieldMinY or fieldMaxY.
        /// </summary>
        private int fieldMinX = 0;
        private int fieldMaxX = 1280;
        private int fieldMinY = 125;
        private int fieldMaxY = 710;
        /// <summary>
        /// Distance from the field edge at which a held ball is placed in front of its bar.
        /// </summary>
        private int ballStartDistanceX = 60;

        /// <summary>
        /// Refresh rebuilds the melodies every time but creates the player only when it is null.
        /// </summary>
        private ToneGeneratorPlayer player;
        private ToneGeneratorMelody playerBounce;
        private ToneGeneratorMelody playerStart;
        private ToneGeneratorMelody wallBounce;
        private ToneGeneratorMelody score;

        private int score1 = 0;
        private int score2 = 0;
       

        /// <summary>
        /// Time of the last speed-up; it is reset on each serve and every five seconds during play.
        /// </summary>
        private DateTime dtSpeedIncrease;

        /// <summary>
        /// aiOn lets the loop steer bar2 until knob 4 is turned. mainLoop keeps the background task
        /// alive until LeavePage. aiTargetBarY is the ball-to-bar offset the AI aims for; it is 0
        /// until the first bounce toward bar2.
        /// </summary>
        private bool aiOn = false;
        private int aiTargetBarY;
        private bool mainLoop = false;
        /// <summary>
        /// AI speed in pixels per tick, set to score1 + 3 on each serve, so the AI speeds up as the
        /// left player scores.
        /// </summary>
        private int aiPixelPerClock = 2;

        private Bar bar1;
        private Bar bar2;
        private Ball ball;

        public PongPage()
        {
            this.TemplateName = "pong";
        }

        public void SetFaderlevel(IGainChangerSurface sender, int channelIndex, double value)
        {
        }
        /// <summary>
        /// Divides db by -144 and multiplies by -70 before conversion. For example, -72 dB becomes
        /// 0.5 * -70 = -35. The converted value is then scaled by scaleMax and truncated.
        /// </summary>
        private int GetFaderLinearValueFromdB(double db, double scaleMax)
        {
            var gainMin = -144;
            
            //required percentage to values below reference
            var percentNeeded = db / gainMin*-70;

            var result1 = EngineHelper.GetAVValueFromdB(percentNeeded);

            var result = (int)(result1 * scaleMax);

            return result;
        }
        /// <summary>
        /// A target whose top is at or above fieldMinY, or whose bottom reaches fieldMaxY, is
        /// ignored rather than clamped. For a 90 px bar, only PosY 126 to 619 is accepted.
        /// </summary>
        private void MoveBar(Bar bar, int y)
        {
            if (bar == null) return;

            if (y <= this.fieldMinY) return;

            if (y + bar.Size.Height >= this.fieldMaxY) return;

            bar.PosY = y;

            this.RefreshObjectPosition(bar);

            // A bar holding the ball carries it: the ball sits ballStartDistanceX from that side's
            // edge and 50 px below the bar top. On the right side that is 1280-60-15 = 1205.
            if (bar.HasBall)
            {
                if (bar == this.bar1)
                    this.ball.PosX = this.ballStartDistanceX;
                else
                    this.ball.PosX = this.fieldMaxX - this.ballStartDistanceX - this.ball.Size.Width;

                this.ball.PosY = bar.PosY + 50;
                this.RefreshObjectPosition(this.ball);
            }
        }

        private void RefreshObjectPosition(PongObject obj)
        {
            this.DisplayObserver.PageUpdateRequest(DisplayHelper.GetWidgetMoveCommand(obj.Id, obj.PosX, obj.PosY));
        }

        /// <summary>
        /// Knob 1 drives bar1 and knob 4 drives bar2. Touching knob 4 hands bar2 to a human by
        /// switching the AI off until the next Refresh. Turning left moves the bar up by MoveStep.
        /// </summary>
        public void KnobLeft(int index)
        {
            Bar bar = null;

            if (index == 1)
                bar = this.bar1;
            else if (index == 4)
            {
                bar = this.bar2;
                this.aiOn = false;
            }
            else
                return;

            this.MoveBar(bar, bar.PosY - bar.MoveStep);
        }
        /// <summary>
        /// Same routing as KnobLeft, but the bar moves down.
        /// </summary>
        public void KnobRight(int index)
        {
            Bar bar = null;

            if (index == 1)
                bar = this.bar1;
            else if (index == 4)
            {
                bar = this.bar2;
                this.aiOn = false;
            }
            else
                return;

            this.MoveBar(bar, bar.PosY + bar.MoveStep);
        }
        
        /// <summary>
        /// Only the bar holding the ball can serve; bar1 serves to the right and bar2 to the left.
        /// </summary>
        public void KnobPress(int index)
        {
            if (index == 1 && this.bar1.HasBall)
            {
                ThrowBall(bar1, BallDirection.right);
            }
            else if(index == 4 && this.bar2.HasBall)
            {
                    ThrowBall(bar2, BallDirection.left);
            }
        }

        /// <summary>
        /// Starts a rally. The ball's current spot becomes the line start, and the angle comes from
        /// where the ball sits on the bar. Speed resets to 6 px per tick and the speed-up timer
        /// restarts.
        /// </summary>
        private void ThrowBall(Bar bar, BallDirection direction)
        {
            bar.HasBall = false;
            this.ball.MovementStart = new Point(this.ball.PosX, this.ball.PosY);
            this.ball.MovementAngle = bar.GetBallBounceAngle(this.ball);
            this.ball.BallDirection = direction;
            this.ball.InGame = true;
            this.dtSpeedIncrease = GalvoRo.MonotonicClock.UtcNow;
            this.ball.PixelPerClock = 6;
            // For example, with score1 at 2 the AI moves 5 px per tick.
            this.aiPixelPerClock = this.score1 + 3;
            this.player.PlayMelody(this.playerStart);
        }
                
        public override void Refresh()
        {
            if(this.player == null) this.player = new ToneGeneratorPlayer(this.Mixer);

            this.playerBounce = new ToneGeneratorMelody("player bounce");
            this.playerBounce.Notes.Add(new ToneGeneratorNoteElement(ToneGeneratorNotes.F4, 0.2));
            this.wallBounce = new ToneGeneratorMelody("wall bounce");
            this.wallBounce.Notes.Add(new ToneGeneratorNoteElement(ToneGeneratorNotes.D4, 0.2));
            this.score = new ToneGeneratorMelody("score") { BPM = 90 };
            this.score.Notes.Add(new ToneGeneratorNoteElement(ToneGeneratorNotes.C5, 0.25));
            this.score.Notes.Add(new ToneGeneratorNoteElement(ToneGeneratorNotes.D5, 0.25));
            this.score.Notes.Add(new ToneGeneratorNoteElement(ToneGeneratorNotes.E5, 0.25));
            this.score.Notes.Add(new ToneGeneratorNoteElement(ToneGeneratorNotes.F5, 1.0));
            this.playerStart = new ToneGeneratorMelody("start") { BPM = 90 };
            this.playerStart.Notes.Add(new ToneGeneratorNoteElement(ToneGeneratorNotes.C2, 0.25));
            this.playerStart.Notes.Add(new ToneGeneratorNoteElement(ToneGeneratorNotes.C3, 0.25));
            this.playerStart.Notes.Add(new ToneGeneratorNoteElement(ToneGeneratorNotes.C5, 0.25));
            
            this.aiOn = true;
            this.mainLoop = true;

            // bar1 starts holding the ball, so play waits for knob 1; the ball's x of 60 matches
            // ballStartDistanceX.
            this.bar1 = new Bar() { Id = "bar1", PosY = 200, PosX = 40, Size = new Size(15, 90), MinY = this.fieldMinY, MaxY = this.fieldMaxY, HasBall = true };
            this.bar2 = new Bar() { Id = "bar2", PosY = 200, PosX = 1225, Size = new Size(15, 90), MinY = this.fieldMinY, MaxY = this.fieldMaxY };
            this.ball = new Ball() { Id = "ball", PosY = 250, PosX = 60, Size = new Size(15, 15) };

            this.score1 = 0;
            this.score2 = 0;
           
            // The loop runs on a thread-pool task and shares the ball, bars and scores with the
            // knob handlers. It idles in 100 ms steps while the ball is still.
            System.Threading.Tasks.Task.Run(() =>
            {
                while (this.mainLoop)
                {
                    if (this.ball.BallDirection == BallDirection.still)
                    {
                        SystemHelper.Sleep(100);
                        continue;
                    }

                    //speed increase
                    if ((GalvoRo.MonotonicClock.UtcNow - this.dtSpeedIncrease).TotalSeconds > 5d)
                    {
                        // Adds 1 px per tick every five seconds: 6 at the serve, 8 after about ten
                        // seconds.
                        this.dtSpeedIncrease = GalvoRo.MonotonicClock.UtcNow;
                        this.ball.PixelPerClock++;

                    }

                    //ai movements
                    if (this.aiOn)
                    {
                        // The AI tries to keep ball.PosY - bar2.PosY equal to aiTargetBarY. It
                        // moves at most aiPixelPerClock per tick and snaps to the exact offset
                        // instead of overshooting. Example: ball 400, bar 300, target 40, step 3
                        // gives 303. With the bar at 359, the step would give 362, so it snaps to
                        // 360.
                        int i = this.bar2.PosY; ;
                        var ballBarDiff = this.ball.PosY - i;
                        if (ballBarDiff > this.aiTargetBarY)
                        {
                            i += this.aiPixelPerClock;
                            ballBarDiff = this.ball.PosY - i;
                            if (ballBarDiff < this.aiTargetBarY)
                                i = this.ball.PosY - this.aiTargetBarY;
                            this.MoveBar(this.bar2, i);
                        }
                        else if (ballBarDiff < this.aiTargetBarY)
                        {
                            i -= this.aiPixelPerClock;
                            ballBarDiff = this.ball.PosY - i;
                            if (ballBarDiff > this.aiTargetBarY)
                                i = this.ball.PosY - this.aiTargetBarY;
                            this.MoveBar(this.bar2, i);
                        }
                    }

                    //ball movement, calculated by strait line in one specified angle

                    var x = this.ball.PosX;
                    //calc new position
                    if (this.ball.BallDirection == BallDirection.right)
                        x += this.ball.PixelPerClock;
                    else
                        x -= this.ball.PixelPerClock;

                    // While in play, X is clamped between bar1's left edge and bar2's right edge.
                    // After a miss clears InGame, the ball can go past and reach the scoring
                    // edges.
                    if (this.ball.InGame)
                    {
                        if (x > this.bar2.PosX + this.bar2.Size.Width)
                            x = this.bar2.PosX + this.bar2.Size.Width;
                        else if (x < this.bar1.PosX)
                            x = this.bar1.PosX;
                    }
                    this.ball.PosX = x;
                    // Y always comes from the straight line through MovementStart, not from the
                    // previous Y.
                    this.ball.PosY = this.ball.GetY(x);
                    this.RefreshObjectPosition(this.ball);

                    // Walls are checked before bars, and each bar is tested only while the ball
                    // travels toward it.
                    this.CheckWallCollision();

                    if (this.ball.BallDirection == BallDirection.left && this.CheckBarCollision(this.bar1)) this.BounceBall(this.bar1, BallDirection.right);
                    else if (this.ball.BallDirection == BallDirection.right && this.CheckBarCollision(this.bar2)) this.BounceBall(this.bar2, BallDirection.left);

                    // Scoring is checked last, after any bounce has already reversed the
                    // direction.
                    this.CheckScore();
                    // About 17 ms per tick, plus the time spent in the tick's work.
                    SystemHelper.Sleep(17);
                }
            });
        }

        /// <summary>
        /// A ball fully past the left edge scores for player 2 and gives the serve to bar1; past
        /// the right edge scores for player 1 and gives it to bar2. MoveBar at the bar's own PosY
        /// re-places the ball in front of the serving bar.
        /// </summary>
        private void CheckScore()
        {
            if (this.ball.BallDirection == BallDirection.still) return;
            if (this.ball.PosX < this.fieldMinX)
            {
                this.score2++;
                this.ball.BallDirection = BallDirection.still;
                this.bar1.HasBall = true;
                this.MoveBar(this.bar1, this.bar1.PosY);
                this.DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate("lblScore2", "textPrimary", this.score2.ToString()));
                this.player?.PlayMelody(this.score);
            }
            else if (this.ball.PosX + this.ball.Size.Width > this.fieldMaxX)
            {
                this.score1++;
                this.ball.BallDirection = BallDirection.still;
                this.bar2.HasBall = true;

                this.MoveBar(this.bar2, this.bar2.PosY);
                this.DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate("lblScore1", "textPrimary", this.score1.ToString()));
                this.player?.PlayMelody(this.score);
            }
        }

        /// <summary>
        /// Restarts the line at the contact point with a new angle from the hit position. On a
        /// bounce toward bar2, the AI picks a random offset from 0 to 88 for a 90 px bar.
        /// </summary>
        private void BounceBall(Bar bar, BallDirection direction)
        {
            this.ball.BallDirection = direction;
            this.ball.MovementStart = new Point(this.ball.PosX, this.ball.PosY);
            this.ball.MovementAngle = bar.GetBallBounceAngle(this.ball);
            
            if(direction == BallDirection.right)
                this.aiTargetBarY = new Random().Next(this.bar2.Size.Height - 1);
            this.player?.PlayMelody(this.playerBounce);
        }

        //check if the ball has a collision with the bars <returns> true if a collision occurs
        private bool CheckBarCollision(Bar bar)
        {
            // Returns false until the ball reaches the bar's X. After that, vertical overlap
            // counts as a hit, and a miss clears InGame so the ball is no longer clamped and runs
            // on to score.
            if (this.ball.BallDirection == BallDirection.still) return false;

            if (!this.ball.InGame) return false;

            if (this.ball.BallDirection == BallDirection.left)
            {
                if (this.ball.PosX > bar.PosX + bar.Size.Width)
                    return false;

                if (this.ball.PosY < (bar.PosY + bar.Size.Height))
                {
                    // Overlap needs the ball's top above the bar's bottom and the ball's bottom
                    // below the bar's top; edges that only touch count as a miss.
                    if ((this.ball.PosY + this.ball.Size.Height) <= bar.PosY)
                    {
                        //no collision
                        this.ball.InGame = false;
                        return false;
                    }
                }
                else
                {
                    //no collision
                    this.ball.InGame = false;
                    return false;
                }
            }
            else if (this.ball.BallDirection == BallDirection.right)
            {
                // Mirrors the left case, using the ball's right edge against bar2's left edge.
                if (this.ball.PosX + this.ball.Size.Width < bar.PosX)
                    return false;

                if (this.ball.PosY < (bar.PosY + bar.Size.Height))
                {
                    if ((this.ball.PosY + this.ball.Size.Height) <= bar.PosY)
                    {
                        //no collision
                        this.ball.InGame = false;
                        return false;
                    }
                }
                else
                {
                    //no collision
                    this.ball.InGame = false;
                    return false;
                }
            }
            return true;
        }

        //check if the ball has a collision with the top or bottom wall
        private void CheckWallCollision()
        {
            // Only the wall in the direction of travel is tested: the bottom for a positive angle,
            // the top for a negative one. This stops the ball from bouncing again while it is
            // still past the wall after the angle is negated.
            var col = false;
            if (this.ball.MovementAngle > 0 && this.ball.PosY + this.ball.Size.Height > this.fieldMaxY)
                col = true;
            else if (this.ball.MovementAngle < 0 && this.ball.PosY < this.fieldMinY)
                col = true;

            if (!col) return;

            // The line restarts at the current point with the mirrored angle, so later GetY calls
            // bend from here.
            this.ball.MovementStart = new Point(this.ball.PosX, this.ball.PosY);
            this.ball.MovementAngle = -this.ball.MovementAngle;
            this.player?.PlayMelody(this.wallBounce);
        }

        /// <summary>
        /// Stops the sound and ends the loop; the task exits when it next checks mainLoop, after
        /// its current sleep.
        /// </summary>
        public override void LeavePage()
        {
            if (this.player != null)
            {
                this.player.Stop();
                this.player = null;
            }
            this.mainLoop = false;
        }

        /// <summary>
        /// These members satisfy the surface and knob interfaces; this page ignores fader and LED
        /// calls and long presses.
        /// </summary>
        public void Dispose()
        {
        }

        public void Initialize(ISurfaceObserver observer)
        {
        }

        public void KnobLongPress(int index)
        {
        }

        public void KnobRelease(int index)
        {
        }

        public void ResetLeds()
        {
        }

        public void SetFaderLed(int channelIndex, Source src, FaderChannelState value)
        {
        }

        public void SetFaderLedColor(int channelIndex, Color color)
        {
        }

        public void SetOnStartButtonLed(int channelIndex, Color color, ButtonLedState value)
        {
        }

        public void SetOnStartLed(int channelIndex, Source src, FaderChannelState value, FaderChannelState onByFaderValue)
        {
        }

        public void SetPflLed(int channelIndex, FaderChannelState value)
        {
        }
    }


}
