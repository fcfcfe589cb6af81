/*
 * Display page that edits a tone generator source through a gain knob, a frequency wheel and a
 * stereo-mode wheel. Source must be set before Refresh, because Refresh reads ToneGenerator to
 * build the controllers, place them in slots, register, initialize and sync them. The gain surface
 * callbacks only reach the knob after Refresh has created it.
 */
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;
using OxygenEngine.Model;
using OxygenEngine.Model.Sources;
using OxygenEngine.Plugins.Display.DisplayPages.Interfaces;
using OxygenEngine.Plugins.Surface.Interfaces;
using OxygenEngine.Plugins.Surface.Interfaces.Sources;

namespace OxygenEngine.Plugins.Display.DisplayPages.OutputsPages
{
  public class ToneGenPage : AbstractChannelsStatusPage, ISourceConfigSurface
  {
    KnobWidgetController gainController;
    WheelWidgetController freqController, modeController;
    public SourceToneGenerator ToneGenerator;

    public ToneGenPage() : base()
    {
      TemplateName = "menu-main";
    }

    public Source Source {
      get { return ToneGenerator; }
      set {
        // Setting the same instance or a non-tone-generator source leaves the page unchanged.
        if (ToneGenerator == value)
          return;
        if (!(value is SourceToneGenerator))
          return;
        ToneGenerator = value as SourceToneGenerator;
      }
    }

    /// <summary>
    /// Each call builds new controllers; the knob starts from a clone of Gain, with confirmed and
    /// instant changes routed to separate source properties.
    /// </summary>
    public override void Refresh ()
    {
      // gain controller
      gainController = new KnobWidgetController(DisplayObserver, KnobWidgetMode.instantValue, ToneGenerator.Gain.Clone(), (v) => { ToneGenerator.GainValue = v; }, (v) => { ToneGenerator.GainInstantValue = v; }, "knobGain");
      gainController.Description = "GAIN";

      // frequency value
      freqController = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, (v) =>
      {
        // The selection is written to the source, then echoed to the wheel from the value the
        // source now holds.
        ToneGenerator.Frequency = (ToneGeneratorFrequency)v;
        freqController.UpdateEnumValue(false, (int)ToneGenerator.Frequency);
      }, ToneGenerator.Frequency, "wheelFreq");
      freqController.UpdateValueInternally = true;
      freqController.Description = "FREQUENCY";

      // mode value
      modeController = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, (v) =>
      {
        ToneGenerator.StereoMode = (ToneStereoModeValue)v;
        modeController.UpdateEnumValue(false, (int)ToneGenerator.StereoMode);
      }, ToneGenerator.StereoMode, "wheelStereoMode");
      modeController.UpdateValueInternally = true;
      modeController.Description = "MODE";

      ctrlSlot1 = gainController;
      ctrlSlot2 = freqController;
      ctrlSlot3 = modeController;
      ctrlSlot4 = null;

      base.Refresh();

      // Clearing first keeps a repeated Refresh from adding keys 1 to 3 twice.
      controllers.Clear();

      // setup channels group controllers
      controllers.Add(1, gainController);
      controllers.Add(2, freqController);
      controllers.Add(3, modeController);

      // manage initializations
      foreach (var ctl in controllers.Values)
        ctl.Initialize();

      // Run after Initialize so the shown selections match the source.
      freqController.UpdateEnumValue(false, (int)ToneGenerator.Frequency);
      modeController.UpdateEnumValue(false, (int)ToneGenerator.StereoMode);

      // refresh the source itself
      ToneGenerator.Refresh(this);
    }

    public void SetSourceConfigGainConfirmed (Source source, double value)
    {
      // The knob is null until Refresh runs, so earlier gain updates are dropped.
      if (gainController != null)
        gainController.UpdateValue(false, value);
    }

    public void SetSourceConfigGainInstant (Source source, double value)
    {
      // The true flag marks an instant update; the confirmed variant passes false.
      if (gainController != null)
        gainController.UpdateValue(true, value);
    }

    /// <summary>
    /// The page has no balance or pan control, so these calls do nothing.
    /// </summary>
    public void SetSourceConfigBalPanConfirmed (Source source, double value)
    {
    }

    public void SetSourceConfigBalPanInstant (Source source, double value)
    {
    }
  }
}
