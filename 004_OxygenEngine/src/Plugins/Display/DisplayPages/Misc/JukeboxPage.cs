/*
 * A jukebox menu page that lets the user choose a tone-generator melody on a wheel in slot 1, play
 * it with knob 2 and stop it with knob 3. Refresh loads the melody and image lists, resets the
 * upper image widget, creates the player if none exists and rebuilds the wheel, whose selection
 * changes the shown image. LeavePage stops and drops the player, so the next Refresh creates a new
 * one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OxygenEngine.Model;
using OxygenEngine.Model.Sources;
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;
using GalvoRo;

namespace OxygenEngine.Plugins.Display.DisplayPages.Misc
{
	internal partial class JukeboxPage : AbstractDynamicFourSlottedMenuPage
	{
		#region Private fields

		private List<ToneGeneratorMelody> melodies = new List<ToneGeneratorMelody>();
		private ToneGeneratorPlayer player;
		private List<string> images = new List<string>();

		private WheelWidgetController wheelMelodies;

		#endregion

		public JukeboxPage()
		{
			PageName = "JUKEBOX";
			TemplateName = "menu-shutdown";

			LabelSlot2 = "PLAY";
			LabelSlot3 = "STOP";

			ImageSlot2 = EnumHelper.GetDescription(MainMenuImage.matitone);
			ImageSlot3 = EnumHelper.GetDescription(MainMenuImage.matitone);
		}

		public override void KnobPress(int index)
		{
			if (index == 2)
			{
				if (wheelMelodies != null &&
					player != null)
				{
					// Keeps the wheel index inside the melody list; with an empty list Count is 0
					// and nothing plays.
					if (wheelMelodies.SavedValue < melodies.Count)
					{
						bool okPlaying = player.PlayMelody(melodies[wheelMelodies.SavedValue]);

						//if nothing assigned, show message
						if (!okPlaying) OxygenProxy.Logger.EngineLogger.ShowMessageAndAddLog(MessageBoxType.Informational, "Assign the Tone generator to a channel to hear sound");
					}
				}
			}
			else if (index == 3)
			{
				if (player != null)
				{
					player.Stop();
				}
			}
		}

		public override void LeavePage()
		{
			if (player != null)
			{
				player.Stop();
				// Clearing the reference makes the next Refresh construct a player on the current
				// Mixer.
				player = null;
			}
		}

		public override void Refresh()
		{
			FillMelodies();

			if (DisplayObserver != null)
			{
				this.DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate("taltavioLabel_4", "visible", false));
				this.DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate("lblMessage", "visible", false));
				this.DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate("imgUpper", "visible", true));
				//reimposta la lista di immagini
				this.DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate("imgUpper", "clearImages", 0));
				foreach (string b in images) this.DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate("imgUpper", "addImageBase64", b));
			}

			// A player that survived an earlier refresh is reused rather than replaced.
			if (player == null) player = new ToneGeneratorPlayer(Mixer);

			// The wheel is rebuilt on every refresh from the current melody names.
			wheelMelodies = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelectionInstantOnly, String.Empty);
			wheelMelodies.WheelValues = new List<string>();
			wheelMelodies.WheelValues.AddRange(melodies.Select(x => x.Name).ToList());
			wheelMelodies.SetIntValueDelegate = (value) =>
			{
				// An index past the image list falls back to the first image; with 3 images, value
				// 5 shows image 0.
				if (value >= images.Count) value = 0;
				if (DisplayObserver != null) DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate("imgUpper", "value", value));
			};
			wheelMelodies.UpdateValueInternally = true;



			this.ctrlSlot1 = this.wheelMelodies;

			base.Refresh();
			// Discards whatever the controller map held after base.Refresh, so the wheel under key
			// 1 is the only controller initialized.
			this.controllers.Clear();
			this.controllers.Add(1, this.wheelMelodies);
			foreach (var ctrl in this.controllers.Values) ctrl.Initialize();


			//poi aggiorna la prima immagine
			if (images.Count > 0 &&
				DisplayObserver != null) DisplayObserver.PageUpdateRequest(DisplayHelper.GetPropertyUpdate("imgUpper", "value", 0));
		}
	}
}
