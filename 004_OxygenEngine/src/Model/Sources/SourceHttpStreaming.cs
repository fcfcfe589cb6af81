namespace OxygenEngine.Model.Sources
{
  using OxygenEngine.Plugins;
  using OxygenEngine.Plugins.Engine.Interfaces;

  /// <summary>
  /// HTTP streaming source
  /// </summary>
  public class SourceHttpStreaming : Source
  {
    #region public

    /// <summary>
    /// Ctor.
    /// </summary>
    /// <param name="name">Name</param>
    public SourceHttpStreaming(string name) : base(name)
    {
      SubCategory = "HTTP STREAMING";

      this.url = string.Empty;
    }

    #endregion

    #region private members

    /// <summary>
    /// The URL of the HTTP streaming resource
    /// </summary>
    private string url;

    /// <summary>
    /// HTTP streaming engine stream index.
    /// </summary>
    /// <value>The index.</value>

    [System.Text.Json.Serialization.JsonIgnore]
    [System.ComponentModel.Browsable(false)]
    public int Index { get; set; }

    /// <summary>
    /// The URL of the HTTP streaming resource
    /// </summary>
    public string Url
    {
      get
      {
        return url;
      }

      set
      {
        if (url == value &&
            AbstractEngine.InstanceStateLoaded)
          return;

        url = value;

        ReconnectStreaming();
      }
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
      SourceHttpStreaming src = source as SourceHttpStreaming;
      if (src == null)
        return;

      url = src.Url;

      ReconnectStreaming();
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

      SourceHttpStreaming src = source as SourceHttpStreaming;
      if (src == null || Url != src.Url)
        return false;

      return true;
    }

    #region private
    /// <summary>
    /// Reconnects the streaming.
    /// </summary>
    private void ReconnectStreaming()
    {
      if (AbstractEngine.Instance is IStreamingEngine)
        (AbstractEngine.Instance as IStreamingEngine).ReconnectStreamingSource(this);
    }
    #endregion
    #endregion
  }
}
