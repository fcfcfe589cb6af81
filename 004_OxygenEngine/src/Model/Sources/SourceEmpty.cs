namespace OxygenEngine.Model.Sources
{
  using OxygenProxy;
  using System.ComponentModel;

  /// <summary>
  /// Empty Source
  /// </summary>
  [PathIgnore]
  public class SourceEmpty : Source
  {
    /// <summary>
    /// Ctor.
    /// </summary>
    /// <param name="name">Name</param>
    public SourceEmpty(string name) : base(name)
    {
      if (string.IsNullOrEmpty(name))
        this.name = "EMPTY";
      ConnectionState = SourceConnectionState.offline;
      colorFaderBar = MixerColor.off;
    }

    /// <summary>
    /// Gets or sets the gain value.
    /// </summary>
    /// <value>The gain value.</value>
    [Newtonsoft.Json.JsonIgnore]
    public override double GainValue
    {
      get { return 0; }
      set { }
    }

    /// <summary>
    /// Gets or sets the gain instant value.
    /// </summary>
    /// <value>The gain instant value.</value>
    [Newtonsoft.Json.JsonIgnore]
    [Browsable(false)]
    public override double GainInstantValue
    {
      get { return 0; }
      set { }
    }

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

    /// <summary>
    /// Gets or sets the color fader bar.
    /// </summary>
    /// <value>The color fader bar.</value>
    [Newtonsoft.Json.JsonIgnore]
    [Browsable(false)]
    public override MixerColor ColorFaderBar
    {
      get
      {
        return base.ColorFaderBar;
      }

      set
      {
        base.ColorFaderBar = value;
      }
    }
  }
}
