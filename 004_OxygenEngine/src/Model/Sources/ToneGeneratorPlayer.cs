/*
 * Plays melodies and single notes on the mixer's tone generator by setting its frequency and
 * switching the fader channel that carries it on and off. A melody runs either on the caller's
 * thread or on a task, with Playing as the stop signal checked between notes and every millisecond
 * within a note. Stop clears that flag and waits up to one second for the loop to end. When a
 * melody ends or is stopped, the tone is switched off and the frequency read at construction is
 * restored.
 */
using OxygenEngine.Plugins;
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

namespace OxygenEngine.Model.Sources
{
    public class ToneGeneratorPlayer
    {
        private Mixer mixerObj;
        private SourceToneGenerator toneGenerator;
        private FaderChannel channelTone;
        private Bus pflBus;
        private ToneGeneratorFrequency startingFrequency;
        /// <summary>
        /// True only while the melody loop runs; Stop polls it.
        /// </summary>
        private bool threadRunning = false;

        private Action playAction;

        public ToneGeneratorPlayer(Mixer mixerObj)
        {
            this.mixerObj = mixerObj;
            toneGenerator = mixerObj.Sources.FirstOrDefault(x => x is SourceToneGenerator) as SourceToneGenerator;
            pflBus = mixerObj.Buses.FirstOrDefault(x => x.Key.Equals("PFL")).Value;

            Playing = false;

            if (toneGenerator != null)
            {
                startingFrequency = toneGenerator.Frequency;
            }
        }
        public bool Playing { get; private set; }

        public bool PlayMelody(ToneGeneratorMelody melody)
        {
            return PlayMelody(melody, false);
        }

        public bool PlayMelody(ToneGeneratorMelody melody, bool waitForEnd)
        {
            if (Playing)
            {
                Stop();
            }

            // Looked up again on each call, taking the first channel whose active source is a tone
            // generator.
            channelTone = mixerObj.FaderChannels.Values.FirstOrDefault(x => x.ActiveSource is SourceToneGenerator);

            if (toneGenerator == null) return false;

            if (channelTone == null) return false;

            Playing = true;

            playAction = new Action(() =>
            {
                threadRunning = true;
                int BPS = 1000;
                // Milliseconds per beat: 120 BPM gives 500 ms, and zero or negative BPM falls back
                // to 1000 ms.
                if (melody.BPM > 0) BPS = 60000 / melody.BPM;
                
                SetTone(false);
                foreach(ToneGeneratorNoteElement note in melody.Notes)
                {
                    if (!Playing) break;

                    if (note.Note == ToneGeneratorNotes.pause)
                    {
                        SetTone(false);
                    }
                    else
                    {
                        // Note values are cast directly to frequencies, so the two enums must
                        // share their numeric values.
                        toneGenerator.Frequency = (ToneGeneratorFrequency)note.Note;
                        SetTone(true);
                    }

                    // For example, 500 ms per beat with a BeatFraction of 0.25 gives 125 ms; a
                    // zero or negative fraction counts as one beat.
                    int noteMSec = (int)(BPS * (note.BeatFraction > 0 ? note.BeatFraction : 1));
                    Stopwatch stopw = new Stopwatch();
                    stopw.Start();
                    // Waits in 1 ms sleeps so that Stop cuts a note short almost at once.
                    while (stopw.ElapsedMilliseconds < noteMSec)
                    {
                        if (!Playing) break;
                        SystemHelper.Sleep(1);
                    }
                }
                SetTone(false);
                // Restores the frequency read at construction, not the one in use when this melody
                // started.
                toneGenerator.Frequency = startingFrequency;
                Playing = false;
                threadRunning = false;
            });

            // With waitForEnd the whole melody plays before returning; otherwise it starts on a
            // task and true is returned at once.
            if (waitForEnd) playAction.Invoke();
            else Task.Run(playAction).ConfigureAwait(false);

            return true;
        }

        private void SetTone(bool on)
        {
            if (channelTone == null) return;

            channelTone.Start = on;
        }

        public void Stop()
        {
            Playing = false;

            Stopwatch stopw = new Stopwatch();
            stopw.Start();
            // Gives up after one second, so a loop may still be finishing when Stop returns.
            while (threadRunning && stopw.ElapsedMilliseconds < 1000)
            {
                SystemHelper.Sleep(33);
            }
        }

        public bool PlayNote(ToneGeneratorNotes note)
        {
            // Resolves the generator and channel on first use and keeps them; Playing is not
            // touched, so a note stays on until another note or a pause replaces it.
            if (toneGenerator == null) toneGenerator = mixerObj.Sources.FirstOrDefault(x => x is SourceToneGenerator) as SourceToneGenerator;

            if (channelTone == null) channelTone = mixerObj.FaderChannels.Values.FirstOrDefault(x => x.ActiveSource is SourceToneGenerator);

            if (channelTone == null) return false;

            if (note == ToneGeneratorNotes.pause)
                SetTone(false);
            else
            {
                toneGenerator.Frequency = (ToneGeneratorFrequency)note;
                SetTone(true);
            }

            return true;
        }
    }
}
