/*
 * Groups audio settings into input-mode, fader and monitor sub-objects and exposes their values
 * again as flat properties that forward to them. The flat properties are hidden from browsing and
 * carry OxygenIgnore marks that exclude them per product. CopyFrom and CompareTo walk the three
 * sub-objects plus the virtual-channel and Bluetooth flags. The fader sub-object holds the
 * threshold as a bounded range and, when the maximum level changes, updates the engine's dB
 * ceiling and asks the surfaces to refresh their channels.
 */
using Newtonsoft.Json;
using OxygenEngine.Plugins;
using OxygenProxy;
using OxygenUpdater;
using System.ComponentModel;

namespace OxygenEngine.Model.Settings
{
  public class AudioSettings : AbstractMixerEntity
  {
    public AudioSettings()
    {
      VjProMode = new VjProModeSettings();
      // The field is set directly, so no change event is raised during construction.
      bluetoothEnabled = true;
    }

    [Path("INPUT/OUTPUT MODE")]
    public AudioSettingsInputMode InputMode { get; private set; } = new AudioSettingsInputMode();

    [Path("FADER SETTINGS")]
    public AudioSettingsFaderSettings FaderSettings { get; private set; } = new AudioSettingsFaderSettings();

    [Browsable(false)]
    [Path("MONITOR SETTINGS")]
    public AudioSettingsMonitorSettings MonitorSettings { get; private set; } = new AudioSettingsMonitorSettings();

    /// <summary>
    /// Only the input mode is refreshed from the surface; fader and monitor settings are left as
    /// they are.
    /// </summary>
    public void Refresh(ISurface surface)
    {
      InputMode.Refresh(surface);
    }

    #region AudioSetting properties
    [TypeConverter(typeof(EnumDescConverter))]
    [DisplayName("PFL mode")]
    [Browsable(false)]
    public PflModeEnum PflMode { get => MonitorSettings.PflMode; set => MonitorSettings.PflMode = value; }

    [Browsable(false)]
    public bool VirtualChannelsEnabled { get; set; }

    private bool bluetoothEnabled;
    public event SurfaceSettings.SettingEnableEnabledDelegate BluetoothEnableChanged;

    [DisplayName("Enable BT interface")]
    [OxygenIgnore(Product.TX001)]
    [OxygenIgnore(Product.TX007)]
    [OxygenIgnore(Product.TM002)]
    [OxygenIgnore(Product.Sigma)]
    public bool BluetoothEnabled
    {
      get => bluetoothEnabled;
      set
      {
        // The event fires only on a real change and not while settings are deserialized, so
        // loading a saved state stays silent.
        if (bluetoothEnabled == value) return;
        bluetoothEnabled = value;
        if (!AbstractEngine.Deserializing)
          BluetoothEnableChanged?.Invoke(bluetoothEnabled);
      }
    }

    

    #region Fader properties

    [TypeConverter(typeof(FaderThresholdConverter))]
    [DisplayName("Fader threshold")]
    [Browsable(false)]
    public double FaderThresholdValue { get => FaderSettings.FaderThreshold.SavedValue; set => FaderSettings.FaderThreshold.SavedValue = value; }

    [TypeConverter(typeof(EnumDescConverter))]
    [DisplayName("Fader Remote Control Mode")]
    [Browsable(false)]
    public RemoteFaderModeEnum RemoteFaderMode { get => FaderSettings.RemoteFaderMode; set => FaderSettings.RemoteFaderMode = value; }

    [DisplayName("Fader Max Level")]
    [Browsable(false)]
    [TypeConverter(typeof(EnumDescConverter))]
    public FaderMaxLevel FaderMaxLevel { get => FaderSettings.FaderMaxLevel; set => FaderSettings.FaderMaxLevel = value; }
    #endregion


    #region InputModes
    /// <summary>
    /// Each input-mode property below forwards to the same-named member of InputMode; only the
    /// attributes differ.
    /// </summary>
    [Category("INPUT MODE")]
    [TypeConverter(typeof(EnumDescConverter))]
    [OxygenIgnore(Product.TX007)]
    [OxygenIgnore(Product.TM002)]
    [OxygenIgnore(Product.Sigma)]
    [DisplayName("Mic5 mode")]
    [Browsable(false)]
    public InputModeMic_Telco Mic5Mode
    {
      get
      {
        return InputMode.Mic5Mode;
      }
      set
      {
        InputMode.Mic5Mode = value;
      }
    }

    [Category("INPUT MODE")]
    [TypeConverter(typeof(EnumDescConverter))]
    [OxygenIgnore(Product.TX007)]
    [OxygenIgnore(Product.TM002)]
    [OxygenIgnore(Product.Sigma)]
    [DisplayName("Line1 mode")]
    [Browsable(false)]
    
    public InputModeStereo_2Mono Line1Mode
    {
      get
      {
        return InputMode.Line1Mode;
      }
      set
      {
        InputMode.Line1Mode = value;
      }
    }

    /// <summary>
    /// Shares the display name of Line1Mode but is excluded for a different set of products.
    /// </summary>
    [Category("INPUT MODE")]
    [TypeConverter(typeof(EnumDescConverter))]
    [OxygenIgnore(Product.TM001)]
    [OxygenIgnore(Product.Sigma)]
    [DisplayName("Line1 mode")]
    [Browsable(false)]
    
    public InputModeStereo1_2Mono_2Telco_2Mic Line1Mode_1k2k
    {
      get
      {
        return InputMode.Line1Mode_1k2k;
      }
      set
      {
        InputMode.Line1Mode_1k2k = value;
      }
    }

    [Category("INPUT MODE")]
    [TypeConverter(typeof(EnumDescConverter))]
    [OxygenIgnore(Product.Sigma)]
    [DisplayName("Line2 mode")]
    [Browsable(false)]
    
    public InputModeStereo2_2Mono Line2Mode
    {
      get
      {
        return InputMode.Line2Mode;
      }
      set
      {
        InputMode.Line2Mode = value;
      }
    }

    [Category("INPUT MODE")]
    [TypeConverter(typeof(EnumDescConverter))]
    [OxygenIgnore(Product.Sigma)]
    [DisplayName("Line3 mode")]
    [Browsable(false)]
    
    public InputModeStereo3_2Mono Line3Mode
    {
      get
      {
        return InputMode.Line3Mode;
      }
      set
      {
        InputMode.Line3Mode = value;
      }
    }

    [Category("INPUT MODE")]
    [TypeConverter(typeof(EnumDescConverter))]
    [OxygenIgnore(Product.TX007)]
    [OxygenIgnore(Product.TM002)]
    [OxygenIgnore(Product.Sigma)]
    [DisplayName("Line4 mode")]
    [Browsable(false)]
    
    public InputModeStereo_2Telco Line4Mode
    {
      get
      {
        return InputMode.Line4Mode;
      }
      set
      {
        InputMode.Line4Mode = value;
      }
    }

    [Category("INPUT MODE")]
    [TypeConverter(typeof(EnumDescConverter))]
    [OxygenIgnore(Product.TX007)]
    [OxygenIgnore(Product.TM002)]
    [OxygenIgnore(Product.Sigma)]
    [DisplayName("Line5 mode")]
    [Browsable(false)]
    
    public InputModeStereo_2Telco Line5Mode
    {
      get
      {
        return InputMode.Line5Mode;
      }
      set
      {
        InputMode.Line5Mode = value;
      }
    }

    [Category("INPUT MODE")]
    [TypeConverter(typeof(EnumDescConverter))]
    [OxygenIgnore(Product.TM003)]
    [OxygenIgnore(Product.TM004)]
    [OxygenIgnore(Product.TM001)]
    [OxygenIgnore(Product.Sigma)]
    [DisplayName("Dante 1 mode")]
    [Browsable(false)]
    
    public InputModeDante_2Telco Dante1Mode
    {
      get
      {
        return InputMode.Dante1Mode;
      }
      set
      {
        InputMode.Dante1Mode = value;
      }
    }

    [Category("INPUT MODE")]
    [DisplayName("Dante mode")]
    [OxygenIgnore(Product.TX007)]
    [OxygenIgnore(Product.TM002)]
    [OxygenIgnore(Product.Sigma)]
    [Browsable(false)]
    
    public bool DanteMode
    {
      get
      {
        return InputMode.DanteMode;
      }
      set
      {
        InputMode.DanteMode = value;
      }
    }
    #endregion

    /// <summary>
    /// Not part of CopyFrom or CompareTo.
    /// </summary>
    [Path("VJ PRO MODE")]
    public VjProModeSettings VjProMode { get; set; }

    #endregion

    public void CopyFrom(AudioSettings settings)
    {
      if (settings == null) return;
      // Sub-objects are copied first and the input-mode change event is fired explicitly at the
      // end. BluetoothEnabled goes through its setter, so a differing value raises its change
      // event outside deserialization.
      InputMode.CopyFrom(settings.InputMode);
      FaderSettings.CopyFrom(settings.FaderSettings);
      MonitorSettings.CopyFrom(settings.MonitorSettings);
      VirtualChannelsEnabled = settings.VirtualChannelsEnabled;
      BluetoothEnabled = settings.BluetoothEnabled;
      InputMode.FireInputModeChangedEvent();
    }

    public virtual bool CompareTo(AudioSettings settings)
    {
      if (settings == null) return false;
      // Returns false at the first difference; a null argument counts as different.
      if (!InputMode.CompareTo(settings.InputMode)) return false;
      if (!FaderSettings.CompareTo(settings.FaderSettings)) return false;
      if (!MonitorSettings.CompareTo(settings.MonitorSettings)) return false;      
      if (VirtualChannelsEnabled != settings.VirtualChannelsEnabled) return false;
      if (BluetoothEnabled != settings.BluetoothEnabled) return false;
      return true;
    }
  }

  public class AudioSettingsFaderSettings : AbstractMixerEntity
  {
    /// <summary>
    /// Copies through the public setters, so a changed FaderMaxLevel refreshes channels here too.
    /// </summary>
    public void CopyFrom(AudioSettingsFaderSettings faderSettings)
    {
      if (faderSettings == null) return;
      FaderThresholdValue = faderSettings.FaderThresholdValue;
      RemoteFaderMode = faderSettings.RemoteFaderMode;
      FaderMaxLevel = faderSettings.FaderMaxLevel;
    }
    public virtual bool CompareTo(AudioSettingsFaderSettings faderSettings)
    {
      if (faderSettings == null) return false;
      if (FaderThresholdValue != faderSettings.FaderThresholdValue) return false;
      if (RemoteFaderMode != faderSettings.RemoteFaderMode) return false;
      if (FaderMaxLevel != faderSettings.FaderMaxLevel) return false;
      return true;
    }

    #region Fader properties
    [TypeConverter(typeof(FaderThresholdConverter))]
    [DisplayName("Fader threshold")]
    public double FaderThresholdValue 
    { 
      get => FaderThreshold.SavedValue; 
      set
      {
        // An equal value is skipped only once instance state is loaded; before that every write
        // goes through.
        if(value == FaderThreshold.SavedValue && AbstractEngine.InstanceStateLoaded) return;
        FaderThreshold.SavedValue = value;
      }
    }

    [JsonIgnore]
    [WcfIgnore]
    public RangeValue FaderThreshold { get; set; } = new RangeValue { MinValue = -71, MaxValue = -10, Step = 1, SavedValue = -50 };

    [TypeConverter(typeof(EnumDescConverter))]
    [DisplayName("Fader Remote Control Mode")]
    public RemoteFaderModeEnum RemoteFaderMode { get; set; } = RemoteFaderModeEnum.linked;

    /// <summary>
    /// Starts at zero, so assigning zero first causes no refresh.
    /// </summary>
    private FaderMaxLevel faderMaxLevel = FaderMaxLevel.zero;
    [DisplayName("Fader Max Level")]
    [TypeConverter(typeof(EnumDescConverter))]
    public FaderMaxLevel FaderMaxLevel
    {
      get => faderMaxLevel;
      set
      {
        if (faderMaxLevel == value) return;
        faderMaxLevel = value;
        // The enum's integer value becomes the engine's dB maximum, then channels are refreshed by
        // method name through SurfaceManager with argument 0.
        EngineHelper.DbMaxValue = (int)faderMaxLevel;
        SurfaceManager.Instance.InvokeMethod("RefreshChannels", 0);
      }
    }
    #endregion


  }
}
