/*
 * Builds a single page of four wheels for the MR light settings of a mono microphone source:
 * device ID, two colors and an effect. The color and effect lists come from the device registered
 * under the current ID in the global settings. Changing the ID writes it to the source and reruns
 * Refresh, so the lists follow the new device. When no device is registered under the ID, the
 * three wheels get no values or setter. Color wheels list and store color Guids, while the effect
 * wheel lists names and maps the chosen name back to the effect's Guid.
 */
using OxygenEngine.Model.Settings.MrLightRgb;
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;
using OxygenEngine.Plugins.Display.DisplayPages.Interfaces;
using System.Linq;

namespace OxygenEngine.Plugins.Display.DisplayPages.SourcesPages
{

	public class SourceMrLightRGBPage : AbstractGraphSourcePage
	{

		#region Constructor
		public SourceMrLightRGBPage()
		{
			PageName = "MR LIGHT RGB";
			ImagePath = EnumHelper.GetDescription(MainMenuImage.button_light);
		}

		#endregion

		#region Public Methods

		public override void Refresh()
		{
			var src = Source;
			var srcMono = src as Model.Sources.SourceMicMono;
			// Non-mono sources get no controllers, and the common refresh steps at the end are
			// skipped.
			if (srcMono == null) return;

			ctrlSlot1 = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection,
				(v) => { srcMono.MrLight.Id = (MrLightRgbIDs)v; Refresh(); }, srcMono.MrLight.Id);
			ctrlSlot1.Description = "MR LIGHT ID";
			(ctrlSlot1 as WheelWidgetController).UpdateValueInternally = true;

			var color1Ctrl = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, string.Empty);
			color1Ctrl.UpdateValueInternally = true;
			color1Ctrl.Description = "COLOR 1";
			ctrlSlot2 = color1Ctrl;
			if (srcMono.MrLight.GlobalSettings.Devices.TryGetValue(srcMono.MrLight.Id, out var device))
			{
				color1Ctrl.WheelValues = device.GetSourceColors().Select(x => x.Guid).ToList();
				// IndexOf returns -1 when the stored Guid is not among the device's colors; the
				// setter below ignores any index outside the list.
				color1Ctrl.UpdateValue(false, color1Ctrl.WheelValues.IndexOf(srcMono.MrLight.Color1));
				color1Ctrl.SetIntValueDelegate = (v) =>
				{
					if (v >= 0 && v < color1Ctrl.WheelValues.Count)
					{
						srcMono.MrLight.Color1 = color1Ctrl.WheelValues[v];

					}
				};
			}

			var color2Ctrl = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, string.Empty);
			color2Ctrl.UpdateValueInternally = true;
			color2Ctrl.Description = "COLOR 2";
			ctrlSlot3 = color2Ctrl;

			if (srcMono.MrLight.GlobalSettings.Devices.TryGetValue(srcMono.MrLight.Id, out var device2))
			{
				color2Ctrl.WheelValues = device2.GetSourceColors().Select(x => x.Guid).ToList();
				color2Ctrl.UpdateValue(false, color2Ctrl.WheelValues.IndexOf(srcMono.MrLight.Color2));
				color2Ctrl.SetIntValueDelegate = (v) =>
				{
					if (v >= 0 && v < color2Ctrl.WheelValues.Count)
						srcMono.MrLight.Color2 = color2Ctrl.WheelValues[v];


				};
			}

			var effectCtrl = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, string.Empty);
			effectCtrl.UpdateValueInternally = true;
			effectCtrl.Description = "EFFECT";
			ctrlSlot4 = effectCtrl;
			if (srcMono.MrLight.GlobalSettings.Devices.TryGetValue(srcMono.MrLight.Id, out var device3))
			{
				var effects = device3.GetSourceEffects();
				effectCtrl.WheelValues = effects.Select(x => x.Name).ToList();
				// Falls back to index 0 when the stored effect Guid matches no effect of the
				// device.
				var index = 0;
				var newEffect = effects.FirstOrDefault(x => x.Guid.Equals(srcMono.MrLight.Effect));
				if (newEffect != null)
					index = effectCtrl.WheelValues.IndexOf(newEffect.Name);
				effectCtrl.UpdateValue(false, index);
				effectCtrl.SetIntValueDelegate = (v) =>
				{
					// The chosen name is looked up again to get its Guid; if two effects share a
					// name, the first one wins.
					var effectName = effectCtrl.WheelValues[v];
					var ff = effects.FirstOrDefault(x => x.Name.Equals(effectName));
					if (ff != null)
						srcMono.MrLight.Effect = ff.Guid;

				};
			}

			base.Refresh();
			controllers.Clear();
			if (ctrlSlot1 != null)
				controllers.Add(1, ctrlSlot1);
			if (ctrlSlot2 != null)
				controllers.Add(2, ctrlSlot2);
			if (ctrlSlot3 != null)
				controllers.Add(3, ctrlSlot3);
			if (ctrlSlot4 != null)
				controllers.Add(4, ctrlSlot4);

			foreach (var crt in controllers.Values)
				crt.Initialize();
			Source.Refresh(this);
		}
		#endregion
	}
}
