namespace OxygenEngine.Model.Sources
{
  using OxygenEngine.Model.Settings;
  using OxygenEngine.Plugins;
  using OxygenEngine.Plugins.Engine.Interfaces;
  using OxygenProxy;
  using OxygenProxy.Common;

  /// <summary>
  /// Source Dante 
  /// </summary>
  [Path("DANTE")]
  public class SourceDante : SourceDigital
  {
    /// <summary>
    /// Ctor.
    /// </summary>
    /// <param name="name">Name</param>
    public SourceDante(string name) : base(name)
    {
      SubCategory = "DANTE STEREO";
    }

    /// <summary>
    /// Copies properties from a source.
    /// </summary>
    /// <param name="source">The source.</param>
    public override void CopyFrom(Source source)
    {
      base.CopyFrom(source);
      enabled = true;
    }

    /// <summary>
    /// Compares to other source.
    /// </summary>
    /// <param name="source">The source.</param>
    public override bool CompareTo(Source source)
    {
      if (source == null)
        return false;
      if (!base.CompareTo(source))
        return false;

      return true;
    }
  }

  /// <summary>
  /// Dante Audio Source Mono class
  /// </summary>
  [Path("DANTE")]
  public class SourceDanteMono : SourceMicMono, ISourceAutoMixInput, global::OxygenProxy.Models.Interfaces.IMixerEntity
  {
    #region public

    /// <summary>
    /// Ctor.
    /// </summary>
    /// <param name="name">Name</param>
    public SourceDanteMono(string name) : base(name)
    {
      SubCategory = "DANTE MONO";

      colorFaderBar = MixerColor.blue;
      ConnectionState = SourceConnectionState.online;
      f1ModeBase = (int)F1ModesDefault.player;
    }

    #endregion

    #region ISource implementation

    /// <summary>
    /// Copies properties from a source.
    /// </summary>
    /// <param name="source">The source.</param>
    public override void CopyFrom(Source source)
    {
      base.CopyFrom(source);
      SourceDanteMono src = source as SourceDanteMono;
      if (src == null)
        return;
    }

    /// <summary>
    /// Compares to other source.
    /// </summary>
    /// <param name="source">The source.</param>
    public override bool CompareTo(Source source)
    {
      if (!base.CompareTo(source))
        return false;
      SourceDanteMono src = source as SourceDanteMono;
      if (src == null)
        return false;

      return true;
    }
    #endregion

    #region ISourceAutoMixInput implementarion 

    [System.Text.Json.Serialization.JsonIgnore]
    [WcfIgnore]
    [System.ComponentModel.Browsable(false)]
    public bool AutoMixEnabled
    {
      get
      {
        return autoMixEnabled;
      }

      set
      {
        if (autoMixEnabled == value)
          return;
        autoMixEnabled = value;

        SurfaceManager.Instance.InvokeMethod("SetAutoMixEnabled", new object[] { this, autoMixEnabled });
      }
    }

    #region private
    /// <summary>
    /// Auto mix indicator
    /// </summary>
    private bool autoMixEnabled = false;
    #endregion

    #endregion
  }

  /// <summary>
  /// Dante Audio Source Telco class
  /// </summary>
  [Path("DANTE")]
  public class SourceDanteTelco : SourceTelco
  {
    /// <summary>
    /// Ctor.
    /// </summary>
    /// <param name="name">Name</param>
    public SourceDanteTelco(string name) : base(name)
    {
      SubCategory = "DANTE TELCO";

      colorFaderBar = MixerColor.blue;
      ConnectionState = SourceConnectionState.online;
      f1ModeBase = (int)F1ModesDefault.player;
    }
  }
}
