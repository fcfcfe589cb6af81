/*
 * Pairs a note with its length in beats; the player plays 0.5 as half a beat and treats zero or
 * negative as one beat.
 */
namespace OxygenEngine.Model.Sources
{
    public class ToneGeneratorNoteElement
    {
        public ToneGeneratorNoteElement(ToneGeneratorNotes note, double beatFraction)
        {
            Note = note;
            BeatFraction = beatFraction;
        }
        public ToneGeneratorNotes Note { get; set; }
        public double BeatFraction { get; set; } = 1.0;
    }
}
