/*
 * Holds a named melody: an ordered list of notes and a tempo in beats per minute, 60 by default,
 * which ToneGeneratorPlayer turns into note lengths.
 */
using System.Collections.Generic;

namespace OxygenEngine.Model.Sources
{
    public class ToneGeneratorMelody
    {
        public int BPM { get; set; } = 60;

        public ToneGeneratorMelody(string name)
        {
            Name = name;
            Notes = new List<ToneGeneratorNoteElement>();
        }

        public string Name { get; set; }

        public List<ToneGeneratorNoteElement> Notes { get; set; }
    }
}
