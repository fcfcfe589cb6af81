/*
 * Melodies of the jukebox page (public domain tunes and a scale) and the picture shown for each:
 * no pictures are shipped, so each melody shows a blank placeholder.
 */
using OxygenEngine.Model.Sources;

namespace OxygenEngine.Plugins.Display.DisplayPages.Misc
{
	internal partial class JukeboxPage
	{
		/// <summary>
		/// Blank 1x1 transparent PNG, stretched by the renderer over the picture area
		/// </summary>
		private const string BlankImage = "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR42mNgAAIAAAUAAen63NgAAAAASUVORK5CYII=";

		private void FillMelodies()
		{
			melodies.Clear();
			images.Clear();

			melodies.Add(CreateMelody("SCALE", 120,
				ToneGeneratorNotes.C4, 1, ToneGeneratorNotes.D4, 1, ToneGeneratorNotes.E4, 1, ToneGeneratorNotes.F4, 1,
				ToneGeneratorNotes.G4, 1, ToneGeneratorNotes.A4, 1, ToneGeneratorNotes.B4, 1, ToneGeneratorNotes.C5, 2));

			melodies.Add(CreateMelody("TWINKLE TWINKLE", 100,
				ToneGeneratorNotes.C4, 1, ToneGeneratorNotes.C4, 1, ToneGeneratorNotes.G4, 1, ToneGeneratorNotes.G4, 1,
				ToneGeneratorNotes.A4, 1, ToneGeneratorNotes.A4, 1, ToneGeneratorNotes.G4, 2,
				ToneGeneratorNotes.F4, 1, ToneGeneratorNotes.F4, 1, ToneGeneratorNotes.E4, 1, ToneGeneratorNotes.E4, 1,
				ToneGeneratorNotes.D4, 1, ToneGeneratorNotes.D4, 1, ToneGeneratorNotes.C4, 2));

			melodies.Add(CreateMelody("ODE TO JOY", 110,
				ToneGeneratorNotes.E4, 1, ToneGeneratorNotes.E4, 1, ToneGeneratorNotes.F4, 1, ToneGeneratorNotes.G4, 1,
				ToneGeneratorNotes.G4, 1, ToneGeneratorNotes.F4, 1, ToneGeneratorNotes.E4, 1, ToneGeneratorNotes.D4, 1,
				ToneGeneratorNotes.C4, 1, ToneGeneratorNotes.C4, 1, ToneGeneratorNotes.D4, 1, ToneGeneratorNotes.E4, 1,
				ToneGeneratorNotes.E4, 1.5, ToneGeneratorNotes.D4, 0.5, ToneGeneratorNotes.D4, 2));

			foreach (ToneGeneratorMelody melody in melodies)
				images.Add(BlankImage);
		}

		/// <summary>
		/// Melody from pairs of note and length in beats; notes are parted by a short pause
		/// </summary>
		private static ToneGeneratorMelody CreateMelody(string name, int bpm, params object[] notes)
		{
			ToneGeneratorMelody melody = new ToneGeneratorMelody(name) { BPM = bpm };
			for (int i = 0; i + 1 < notes.Length; i += 2)
			{
				double beats = System.Convert.ToDouble(notes[i + 1]);
				melody.Notes.Add(new ToneGeneratorNoteElement((ToneGeneratorNotes)notes[i], beats * 0.9));
				melody.Notes.Add(new ToneGeneratorNoteElement(ToneGeneratorNotes.pause, beats * 0.1));
			}
			return melody;
		}
	}
}
