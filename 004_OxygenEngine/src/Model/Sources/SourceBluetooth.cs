namespace OxygenEngine.Model.Sources
{
  using GalvoRo;
  using OxygenEngine.Model.Settings;
  using OxygenEngine.Plugins;
  using OxygenEngine.Plugins.Engine.TaltavioDSP;
  using OxygenEngine.Plugins.Engine.Interfaces;
  using OxygenProxy.Common;
  using OxygenProxy.Logger;
  using OxygenProxy.Models.Interfaces;
  using OxygenUpdater;
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Text;

  /// <summary>
  /// Source Bluetooth audio
  /// </summary>
  public class SourceBluetooth : SourceTelBt
  {
    #region public

    /// <summary>
    /// Ctor.
    /// </summary>
    /// <param name="name">Name</param>
    public SourceBluetooth(string name) : base(name)
    {
      SubCategory = "BT";
      if (AbstractEngine.Instance != null && AbstractEngine.Instance is TaltavioDSPEngine1000D)
        ConnectionState = SourceConnectionState.online;
      else
        ConnectionState = SourceConnectionState.offline;
    }

    /// <summary>
    /// Refreshes the button colors.
    /// </summary>
    /// <param name="surface">The surface.</param>
    public override void RefreshButtonColors(ISurface surface)
    {
      base.RefreshButtonColors(surface);
      EvaluateState();
    }

    /// <summary>
    /// Copies properties from a source.
    /// </summary>
    /// <param name="source">The source.</param>
    public override void CopyFrom(Source source)
    {
      base.CopyFrom(source);
      SourceBluetooth src = source as SourceBluetooth;
      if (src == null)
        return;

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
      SourceBluetooth src = source as SourceBluetooth;
      if (src == null)
        return false;

      if (F1Mode != src.F1Mode)
        return false;
      if (F2Mode != src.F2Mode)
        return false;

      return true;
    }

    #region Command

    /// <summary>
    /// Presses BT button.
    /// </summary>
    public void BtPress()
    {
      Hook = false;

      if (!Discoverable &&
          !Connected) // Non discoverable => Discoverable
      {
        AbstractEngine.Instance.SetBluetooth(BluetoothCommand.discoverable, this, true);
        Discoverable = true;
      }
      else if (Discoverable &&
               !Connected) // Discoverable => Non discoverable
      {
        AbstractEngine.Instance.SetBluetooth(BluetoothCommand.discoverable, this, false);
        Discoverable = false;
      }
      else if (Connected) // Connected => Dis-connect
      {
        AbstractEngine.Instance.SetBluetooth(BluetoothCommand.discoverable, this, true);
        Connected = false;
      }

      dtLastManualCommand = MonotonicClock.UtcNow;
    }

    /// <summary>
    /// Presses BT button for more than 1 sec.
    /// </summary>
    public void BtLongPress()
    {
      if (Connected)
        AbstractEngine.Instance.SetBluetooth(BluetoothCommand.force_disconnect, this, true);
    }

    /// <summary>
    /// Bluetooth Set Discoverable from MIXER
    /// </summary>
    /// <param name="value">Value.</param>
    public void SetDiscoverableFromMixer(bool value)
    {
      if (SystemHelper.MixerVersion.IsProductCompatible(Product.ProdEvent1000))
      {
        if (MonotonicClock.UtcNow.Subtract(dtLastManualCommand).TotalMilliseconds < 8000)
          return;
      }
      Discoverable = value;
    }

    /// <summary>
    /// Bluetooth Set Connected from MIXER
    /// </summary>
    /// <param name="value">Value.</param>
    public void SetConnectedFromMixer(bool value)
    {
      if (SystemHelper.MixerVersion.IsProductCompatible(Product.ProdEvent1000))
      {
        if (MonotonicClock.UtcNow.Subtract(dtLastManualCommand).TotalMilliseconds < 8000)
          return;
      }
      Connected = value;
    }

    #endregion

    #region Reset times

    /// <summary>
    /// Resets times.
    /// </summary>
    public void ResetTimes()
    {
      dtLastManualCommand = MonotonicClock.UtcNow;
    }

    #endregion

    #endregion

    #region Serialization hidden members

    /// <summary>
    /// Gets or sets the gain value.
    /// </summary>
    /// <value>The gain value.</value>
    /// <exception cref="ArgumentOutOfRangeException">Value outside valid range</exception>
    [Newtonsoft.Json.JsonIgnore]
    public override double GainValue
    {
      get { return base.GainValue; }
      set { base.GainValue = value; }
    }

    #endregion

    #region Public status properties

    /// <summary>
    /// Gets or sets a value indicating whether connectable.
    /// </summary>
    /// <value>
    /// <c>true</c> if connectable; otherwise, <c>false</c>.
    /// </value>
    [Newtonsoft.Json.JsonIgnore]
    [Browsable(false)]
    public bool Connectable
    {
      get
      {
        return connectable;
      }

      set
      {
        if (connectable == value)
          return;

        EngineLogger.AddLog(ENUM_LogType.log_debug, this.Name + " state change: Connectable " + (connectable ? "TRUE" : "FALSE") + "->" + (value ? "TRUE" : "FALSE"));
        connectable = value;

        PrintDebugLog();
        EvaluateState();
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether discoverable.
    /// </summary>
    /// <value>
    /// <c>true</c> if discoverable; otherwise, <c>false</c>.
    /// </value>
    [Newtonsoft.Json.JsonIgnore]
    [Browsable(false)]
    public bool Discoverable
    {
      get
      {
        return discoverable;
      }

      set
      {
        if (discoverable == value)
          return;

        EngineLogger.AddLog(ENUM_LogType.log_debug, this.Name + " state change: Discoverable " + (discoverable ? "TRUE" : "FALSE") + "->" + (value ? "TRUE" : "FALSE"));
        discoverable = value;

        PrintDebugLog();
        EvaluateState();
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether connected.
    /// </summary>
    /// <value>
    /// <c>true</c> if connected; otherwise, <c>false</c>.
    /// </value>
    [Newtonsoft.Json.JsonIgnore]
    [Browsable(false)]
    public bool Connected
    {
      get
      {
        return connected;
      }

      set
      {
        if (connected == value)
          return;

        EngineLogger.AddLog(ENUM_LogType.log_debug, this.Name + " state change: Connected " + (connected ? "TRUE" : "FALSE") + "->" + (value ? "TRUE" : "FALSE"));
        connected = value;

        if (connected)
          hook = false;

        PrintDebugLog();
        EvaluateState();
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether streaming A2DP.
    /// </summary>
    /// <value>
    ///   <c>true</c> if streaming A2DP; otherwise, <c>false</c>.
    /// </value>
    [Newtonsoft.Json.JsonIgnore]
    [Browsable(false)]
    public bool StreamingA2dp
    {
      get
      {
        return streaming;
      }

      set
      {
        if (streaming == value)
          return;

        EngineLogger.AddLog(ENUM_LogType.log_debug, this.Name + " state change: Streaming " + (streaming ? "TRUE" : "FALSE") + "->" + (value ? "TRUE" : "FALSE"));
        hook = false;
        streaming = value;

        PrintDebugLog();
        EvaluateState();
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether [incoming call].
    /// </summary>
    /// <value><c>true</c> if [incoming call]; otherwise, <c>false</c>.</value>
    [Newtonsoft.Json.JsonIgnore]
    [Browsable(false)]
    public bool IncomingCall
    {
      get
      {
        return incomingCall;
      }

      set
      {
        if (incomingCall == value)
          return;

        EngineLogger.AddLog(ENUM_LogType.log_debug, this.Name + " state change: IncomingCall " + (incomingCall ? "TRUE" : "FALSE") + "->" + (value ? "TRUE" : "FALSE"));
        incomingCall = value;

        PrintDebugLog();
        EvaluateState();
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether [ongoing call].
    /// </summary>
    /// <value><c>true</c> if [ongoing call]; otherwise, <c>false</c>.</value>
    [Newtonsoft.Json.JsonIgnore]
    [Browsable(false)]
    public bool OngoingCall
    {
      get
      {
        return ongoingCall;
      }

      set
      {
        if (ongoingCall == value)
          return;

        EngineLogger.AddLog(ENUM_LogType.log_debug, this.Name + " state change: OngoingCall " + (ongoingCall ? "TRUE" : "FALSE") + "->" + (value ? "TRUE" : "FALSE"));
        ongoingCall = value;
        hook = value;

        PrintDebugLog();
        EvaluateState();
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether [hook].
    /// </summary>
    /// <value>
    ///   <c>true</c> if [hook]; otherwise, <c>false</c>.
    /// </value>
    [Newtonsoft.Json.JsonIgnore]
    [Browsable(false)]
    public bool Hook
    {
      get
      {
        return hook;
      }

      set
      {
        if (hook == value)
          return;

        EngineLogger.AddLog(ENUM_LogType.log_debug, this.Name + " state change: Hook " + (hook ? "TRUE" : "FALSE") + "->" + (value ? "TRUE" : "FALSE"));
        hook = value;

        PrintDebugLog();
        EvaluateState();
      }
    }

    #endregion

    #region Public Paremeters

    /// <summary>
    /// Gets and sets the F1 mode of the BT source
    /// </summary>
    [TypeConverter(typeof(EnumDescConverter)), DisplayName("F1 mode"), Category("ADV. SETTINGS")]
    public F1ModesBluetooth F1Mode
    {
      get
      {
        return f1Mode;
      }

      set
      {
        if (f1Mode == value)
          return;
        f1Mode = value;
        f1ModeBase = (int)f1Mode;
        RefreshFButtonStatus(1, f1ModeBase);
      }
    }

    /// <summary>
    /// Gets and sets the F2 mode of the BT source
    /// </summary>
    [TypeConverter(typeof(EnumDescConverter)), DisplayName("F2 mode"), Category("ADV. SETTINGS")]
    public F1ModesBluetooth F2Mode
    {
      get
      {
        return f2Mode;
      }

      set
      {
        if (f2Mode == value)
          return;
        f2Mode = value;
        f2ModeBase = (int)f2Mode;
        RefreshFButtonStatus(2, f2ModeBase);
      }
    }

    #endregion

    #region private

    /// <summary>
    /// True when there is some outside event that connect audio to bluetooth streaming
    /// (A2DP streaming, Incoming or Ongoing call, or manual intervention through Hook)
    /// </summary>
    private bool ConnectedInternalState
    {
      get
      {
        return Connected || StreamingA2dp || IncomingCall || Hook || OngoingCall;
      }
    }

    /// <summary>
    /// Evaluates the state.
    /// </summary>
    private void EvaluateState()
    {
      ButtonLedState btState = ButtonLedState.off;
      if (Discoverable)
        btState = ButtonLedState.blink_fast;
      if (ConnectedInternalState)
        btState = ButtonLedState.on;

      SurfaceManager.Instance.InvokeMethod("SetBluetoothLedState", new object[] { btState });

      RefreshFButtonsStatus();

      if (StreamingA2dp ||
          Hook)
        ConnectionState = SourceConnectionState.online;
      else
        ConnectionState = SourceConnectionState.offline;
    }

    /// <summary>
    /// Refreshes the F button status.
    /// </summary>
    /// <param name="buttonIndex">Index of the button.</param>
    /// <param name="fMode">The f mode.</param>
    protected override void RefreshFButtonStatus(int buttonIndex, int fMode)
    {
      if (fMode == (int)F1ModesBluetooth.pair)
      {
        ButtonLedState btState = ButtonLedState.off;
        if ((IncomingCall ||
             OngoingCall) && 
             !Hook)
          btState = ButtonLedState.blink;
        else if (Hook)
          btState = ButtonLedState.on;
        else if (StreamingA2dp)
          btState = ButtonLedState.blink_fast;
        else if (Connected)
          btState = ButtonLedState.on_dim;
        else if (Discoverable)
          btState = ButtonLedState.blink_dim;

        FireFButtonStatusChange(buttonIndex, btState, FModesButton.bt_pair);
      }
      else
        base.RefreshFButtonStatus(buttonIndex, fMode);
    }

    /// <summary>
    /// Sets the engine enable.
    /// </summary>
    /// <param name="enable">if set to <c>true</c> [enable].</param>
    protected override void SetEngineEnable(bool enable)
    {
      base.SetEngineEnable(enable);

      if (enable &&
          AbstractEngine.Instance is IOxygen3500Engine)
        (AbstractEngine.Instance as IOxygen3500Engine).SetBluetoothMode(this, InputModeBluetooth_Stereo.bluetooth);

      if (!enable)
        SetEngineGain(EngineHelper.MutedBLevel);
    }

    /// <summary>
    /// Prints the debug log.
    /// </summary>
    private void PrintDebugLog()
    {
      List<string> stateOn = new List<string>();
      if (Connectable)
        stateOn.Add("Connectable");
      if (Discoverable)
        stateOn.Add("Discoverable");
      if (Connected)
        stateOn.Add("Connected");
      if (IncomingCall)
        stateOn.Add("IncomingCall");
      if (StreamingA2dp)
        stateOn.Add("StreamingA2dp");
      if (OngoingCall)
        stateOn.Add("OngoingCall");
      if (Hook)
        stateOn.Add("Hook");
      if (stateOn.Count > 0)
      {
        StringBuilder sb = new StringBuilder();
        foreach (string state in stateOn)
        {
          if (sb.Length > 0)
            sb.Append(", ");
          sb.Append(state);
        }
        EngineLogger.AddLog(ENUM_LogType.log_debug, this.Name + " TRUE states: " + sb.ToString());
      }
    }

    /// <summary>
    /// F button press action
    /// </summary>
    /// <param name="fMode">The fmode.</param>
    protected override void FButtonPress(int fMode)
    {
      switch (fMode)
      {
        case (int)F1ModesBluetooth.pair:
          lastFButtonPressDate = MonotonicClock.UtcNow;
          break;

        default:
          base.FButtonPress(fMode);
          break;
      }
    }

    /// <summary>
    /// F button release action
    /// </summary>
    /// <param name="fMode">The fmode.</param>
    protected override void FButtonRelease(int fMode)
    {
      switch (fMode)
      {
        case (int)F1ModesBluetooth.pair:
          if (MonotonicClock.UtcNow.Subtract(lastFButtonPressDate).TotalMilliseconds > 2000)
          {
            BtLongPress();
          }
          else
          {
            if (!ConnectedInternalState)
            {
              BtPress();
            }
            else
            {
              if (StreamingA2dp)
                return;
              else if (!Hook)
              {
                if (IncomingCall)
                  AbstractEngine.Instance.SetBluetooth(BluetoothCommand.accept_call, this, true);

                Hook = true;
              }
              else
              {
                if (!IncomingCall)
                  AbstractEngine.Instance.SetBluetooth(BluetoothCommand.accept_call, this, false);

                Hook = false;
              }
            }
          }
          break;

        default:
          base.FButtonRelease(fMode);
          break;
      }
    }
    #endregion

    #region Private properties

    /// <summary>
    /// Bluetooth connectable status indicator.
    /// </summary>
    private bool connectable = false;
    /// <summary>
    /// Bluetooth discoverable status indicator.
    /// </summary>
    private bool discoverable = false;
    /// <summary>
    /// Bluetooth connected status indicator.
    /// </summary>
    private bool connected = false;
    /// <summary>
    /// Bluetooth streaming status indicator.
    /// </summary>
    private bool streaming = false;
    /// <summary>
    /// Bluetooth incoming call status indicator.
    /// </summary>
    private bool incomingCall = false;
    /// <summary>
    /// Bluetooth ongoing call status indicator.
    /// </summary>
    private bool ongoingCall = false;
    /// <summary>
    /// Bluetooth hook status indicator.
    /// </summary>
    private bool hook = false;

    /// <summary>
    /// Last Date-Time a manual command is given. Starts from MinDateTime if no command is given
    /// </summary>
    private DateTime dtLastManualCommand = DateTime.MinValue;

    /// <summary>
    /// F1 bt mode
    /// </summary>
    private F1ModesBluetooth f1Mode = F1ModesBluetooth.none;
    /// <summary>
    /// F2 bt mode
    /// </summary>
    private F1ModesBluetooth f2Mode = F1ModesBluetooth.none;

    /// <summary>
    /// Date-time to check the BT long press for pair
    /// </summary>
    private DateTime lastFButtonPressDate = DateTime.MinValue;
    #endregion
  }
}
