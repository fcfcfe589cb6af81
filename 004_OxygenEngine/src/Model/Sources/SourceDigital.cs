namespace OxygenEngine.Model.Sources
{
  using OxygenEngine.Model.Settings;
  using OxygenEngine.Plugins;
  using OxygenEngine.Plugins.Engine.Interfaces;
  using OxygenProxy;
  using System.ComponentModel;

  /// <summary>
  /// SourceDigital audio Source
  /// </summary>
  [Path("DIGITAL")]
  public class SourceDigital : Source, ISourceStereo
  {
    /// <summary>
    /// Ctor.
    /// </summary>
    /// <param name="name">Name</param>
    public SourceDigital(string name) : base(name)
    {
      SubCategory = "DIGITAL";

      stereoMode = SourceStereoModeValue.stereo;

      colorFaderBar = MixerColor.blue;
      ConnectionState = SourceConnectionState.online;
      f1ModeBase = (int)F1ModesDefault.player;
    }

    #region ISource implementation

    /// <summary>
    /// Copies properties from a source.
    /// </summary>
    /// <param name="source">The source.</param>
    public override void CopyFrom(Source source)
    {
      base.CopyFrom(source);
      SourceDigital src = source as SourceDigital;
      if (src == null)
        return;
      StereoMode = src.StereoMode;

      F1Mode = src.F1Mode;
      F2Mode = src.F2Mode;
    }

    /// <summary>
    /// Compares to other source.
    /// </summary>
    /// <param name="source">The source.</param>
    public override bool CompareTo(Source source)
    {
      if (!base.CompareTo(source))
        return false;
      SourceDigital src = source as SourceDigital;
      if (src == null)
        return false;

      if (StereoMode != src.StereoMode)
        return false;

      if (F1Mode != src.F1Mode)
        return false;

      if (F2Mode != src.F2Mode)
        return false;

      return true;
    }

    /// <summary>
    /// Gets or sets the gain value.
    /// </summary>
    /// <value>The gain value.</value>
    /// <exception cref="ArgumentOutOfRangeException">Value outside valid range</exception>
    public override double GainValue
    {
      get { return base.GainValue; }
      set { base.GainValue = value; }
    }

    #endregion

    #region ISourceStereo implementation

    /// <summary>
    /// Gets or sets the stereo mode.
    /// </summary>
    /// <value>The stereo mode.</value>
    [TypeConverter(typeof(EnumDescConverter)), DisplayName("Mode")]
    public SourceStereoModeValue StereoMode
    {
      get { return stereoMode; }
      set
      {
        if (stereoMode == value &&
            AbstractEngine.InstanceStateLoaded)
          return;

        stereoMode = value;

        if (AbstractEngine.Instance != null)
          AbstractEngine.Instance.SetSourceGain(this, GainValue, true);

        SurfaceManager.Instance.InvokeMethod("SetSourceStereoModeStatus", new object[] { this });
      }
    }

    #endregion

    #region Public Paremeters

    /// <summary>
    /// Gets and sets the F1 mode of the source
    /// </summary>
    [TypeConverter(typeof(EnumDescConverter)), DisplayName("F1 mode"), Category("ADV. SETTINGS")]
    public F1ModesDefault F1Mode
    {
      get
      {
        return (F1ModesDefault)f1ModeBase;
      }

      set
      {
        if (f1ModeBase == (int)value)
          return;
        f1ModeBase = (int)value;
        RefreshFButtonStatus(1, f1ModeBase);
      }
    }

    /// <summary>
    /// Gets and sets the F2 mode of the source
    /// </summary>
    [TypeConverter(typeof(EnumDescConverter)), DisplayName("F2 mode"), Category("ADV. SETTINGS")]
    public F1ModesDefault F2Mode
    {
      get
      {
        return (F1ModesDefault)f2ModeBase;
      }

      set
      {
        if (f2ModeBase == (int)value)
          return;
        f2ModeBase = (int)value;
        RefreshFButtonStatus(2, f2ModeBase);
      }
    }

    #endregion

    #region private

    #region Properties
    /// <summary>
    /// Stereo mode indicator.
    /// </summary>
    private SourceStereoModeValue stereoMode;
    #endregion

    /// <summary>
    /// Sets the engine enable.
    /// </summary>
    /// <param name="enable">if set to <c>true</c> [enable].</param>
    protected override void SetEngineEnable(bool enable)
    {
      base.SetEngineEnable(enable);

      if (enable)
        SetAudioSettingsInputMode();

      if (!enable)
        SetEngineGain(EngineHelper.MutedBLevel);
    }

    /// <summary>
    /// Sets the audio settings input mode.
    /// </summary>
    protected virtual void SetAudioSettingsInputMode()
    {
      if (AbstractEngine.Instance is IOxygen3500Engine)
        (AbstractEngine.Instance as IOxygen3500Engine).SetDigitalMode(this, InputModeDigital_USB.digital);
    }
    #endregion

    /// <summary>
    /// Gets or sets the phase.
    /// </summary>
    /// <value>The phase.</value>
    [Newtonsoft.Json.JsonIgnore]
    [Browsable(false)]
    public override PhaseValue Phase
    {
      get
      {
        return base.Phase;
      }

      set
      {
        base.Phase = value;
      }
    }
  }
}
