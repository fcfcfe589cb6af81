/*
 * Holds the mixer's input and output mode selections and keeps control surfaces in step with them.
 * Each property setter ignores an unchanged value, stores the new one, calls
 * FireInputModeChangedEvent and then sends a named Set… call with the value through
 * SurfaceManager. Refresh replays the stored state onto one surface. It sends 36 values when the
 * mixer version is compatible with XONE_3500_Oem and 7 calls otherwise. CopyFrom and CompareTo go
 * through all 44 backing values one by one. CopyFrom writes the fields directly, so it neither
 * raises the notification nor contacts any surface.
 */
using OxygenEngine.Plugins;
using OxygenProxy;
using OxygenUpdater;
using System.ComponentModel;

namespace OxygenEngine.Model.Settings
{
    /// <summary>
    /// One instance carries both the older per-line modes (mic5Mode through line5Mode, plus
    /// danteMode) and the board and Dante modes suffixed _3500. The product checks in Refresh
    /// decide which group reaches a surface; the setters, CopyFrom and CompareTo treat both groups
    /// alike.
    /// </summary>
    public class AudioSettingsInputMode : AbstractMixerEntity
    {
        /// <summary>
        /// Parameterless callback type for InputModeChanged. Subscribers get no sender and no
        /// value, so they must read the properties they need back from this instance.
        /// </summary>
        public delegate void InputModeDelegate();

        #region Fields

        /// <summary>
        /// Mic5 mode. It is sent as SetInputModeMic5 only on the non-3500 branch of Refresh, but it
        /// is copied and compared on every product.
        /// </summary>
        private InputModeMic_Telco mic5Mode;
        private InputModeStereo_2Mono line1Mode;
        private InputModeStereo1_2Mono_2Telco_2Mic line1Mode_1k2k;
        private InputModeStereo2_2Mono line2Mode;
        private InputModeStereo3_2Mono line3Mode;
        /// <summary>
        /// line4Mode and line5Mode share the InputModeStereo_2Telco type. line5Mode is also the
        /// storage behind Dante1Mode, which reads and writes it through an enum cast.
        /// </summary>
        private InputModeStereo_2Telco line4Mode;
        private InputModeStereo_2Telco line5Mode;

        /// <summary>
        /// Start of the values suffixed _3500. Refresh sends them only when the mixer version is
        /// compatible with XONE_3500_Oem, and each input has its own enum type.
        /// </summary>
        private InputMode3500Line1 line1Mode_3500;
        private InputMode3500Line2 line2Mode_3500;
        private InputMode3500Line3 line3Mode_3500;
        private InputMode3500Line4 line4Mode_3500;
        private InputMode3500Usb1 usb1Mode_3500;
        private InputMode3500Tel1 tel1Mode_3500;
        private InputMode3500Line5 line5Mode_3500;
        private InputMode3500Line6 line6Mode_3500;
        private InputMode3500Line7 line7Mode_3500;
        private InputMode3500Line8 line8Mode_3500;
        /// <summary>
        /// Backs the Usb3Mode_3500 property and is sent to surfaces as SetInputModeUsb2. The field,
        /// property and method names differ, so a search by any one name misses the others.
        /// </summary>
        private InputMode3500Usb3 usb2Mode_3500;
        private InputMode3500Tel2 tel2Mode_3500;
        /// <summary>
        /// All eight analog output fields share OutputMode3500OutAnalog, so every analog output
        /// accepts the same set of values.
        /// </summary>
        private OutputMode3500OutAnalog outAnalog1Mode_3500;
        private OutputMode3500OutAnalog outAnalog2Mode_3500;
        private OutputMode3500OutAnalog outAnalog3Mode_3500;
        private OutputMode3500OutAnalog outAnalog4Mode_3500;
        private OutputMode3500OutAnalog outAnalog5Mode_3500;
        private OutputMode3500OutAnalog outAnalog6Mode_3500;
        private OutputMode3500OutAnalog outAnalog7Mode_3500;
        private OutputMode3500OutAnalog outAnalog8Mode_3500;
        /// <summary>
        /// Dante inputs are stored per channel pair: eight fields covering 1/2 through 15/16.
        /// </summary>
        private InputMode3500Dante1_2 danteIn1_2Mode_3500;
        private InputMode3500Dante3_4 danteIn3_4Mode_3500;
        private InputMode3500Dante5_6 danteIn5_6Mode_3500;
        private InputMode3500Dante7_8 danteIn7_8Mode_3500;
        private InputMode3500Dante9_10 danteIn9_10Mode_3500;
        private InputMode3500Dante11_12 danteIn11_12Mode_3500;
        private InputMode3500Dante13_14 danteIn13_14Mode_3500;
        private InputMode3500Dante15_16 danteIn15_16Mode_3500;
        /// <summary>
        /// Dante output pairs reuse the InputMode3500Dante… enum types of the matching input pairs.
        /// An output pair and its input pair therefore have the same value set but separate
        /// storage.
        /// </summary>
        private InputMode3500Dante1_2 danteOut1_2Mode_3500;
        private InputMode3500Dante3_4 danteOut3_4Mode_3500;
        private InputMode3500Dante5_6 danteOut5_6Mode_3500;
        private InputMode3500Dante7_8 danteOut7_8Mode_3500;
        private InputMode3500Dante9_10 danteOut9_10Mode_3500;
        private InputMode3500Dante11_12 danteOut11_12Mode_3500;
        private InputMode3500Dante13_14 danteOut13_14Mode_3500;
        private InputMode3500Dante15_16 danteOut15_16Mode_3500;
        
        /// <summary>
        /// Single on/off Dante switch for the non-3500 branch. Unlike the other fields it is a
        /// bool, and it is pushed as SetInputModeDante.
        /// </summary>
        private bool danteMode;
        #endregion

        /// <summary>
        /// Raised from FireInputModeChangedEvent after the engine has been told of the change and
        /// before RefreshChannels is sent. It is not raised by CopyFrom or Refresh.
        /// </summary>
        public event InputModeDelegate InputModeChanged;

        /// <summary>
        /// Replays the stored modes onto the given surface through the InvokeMethod overload that
        /// takes a surface. It does not check for changes and does not raise InputModeChanged. The
        /// product checks run at call time, so the same instance sends different sets depending on
        /// SystemHelper.MixerVersion.
        /// </summary>
        public void Refresh(ISurface surface)
        {
            // XONE_3500_Oem compatibility is tested first. When it holds, none of the older fields
            // (mic5Mode, line1Mode, danteMode and the rest) are sent, and the Luce check below is
            // never reached.
            if (SystemHelper.MixerVersion.IsProductCompatible(Product.XONE_3500_Oem))
            {
                SurfaceManager.Instance.InvokeMethod(surface, "SetInputModeLine1", line1Mode_3500);
                SurfaceManager.Instance.InvokeMethod(surface, "SetInputModeLine2", line2Mode_3500);
                SurfaceManager.Instance.InvokeMethod(surface, "SetInputModeLine3", line3Mode_3500);
                SurfaceManager.Instance.InvokeMethod(surface, "SetInputModeLine4", line4Mode_3500);
                SurfaceManager.Instance.InvokeMethod(surface, "SetInputModeTel1", tel1Mode_3500);
                SurfaceManager.Instance.InvokeMethod(surface, "SetInputModeUsb1", usb1Mode_3500);
                SurfaceManager.Instance.InvokeMethod(surface, "SetInputModeLine5", line5Mode_3500);
                SurfaceManager.Instance.InvokeMethod(surface, "SetInputModeLine6", line6Mode_3500);
                SurfaceManager.Instance.InvokeMethod(surface, "SetInputModeLine7", line7Mode_3500);
                SurfaceManager.Instance.InvokeMethod(surface, "SetInputModeLine8", line8Mode_3500);
                SurfaceManager.Instance.InvokeMethod(surface, "SetInputModeTel2", tel2Mode_3500);
                // Usb2 on the surface side is filled from usb2Mode_3500, the field behind the
                // Usb3Mode_3500 property.
                SurfaceManager.Instance.InvokeMethod(surface, "SetInputModeUsb2", usb2Mode_3500);
                SurfaceManager.Instance.InvokeMethod(surface, "SetOutputModeAnalog1", outAnalog1Mode_3500);
                SurfaceManager.Instance.InvokeMethod(surface, "SetOutputModeAnalog2", outAnalog2Mode_3500);
                SurfaceManager.Instance.InvokeMethod(surface, "SetOutputModeAnalog3", outAnalog3Mode_3500);
                SurfaceManager.Instance.InvokeMethod(surface, "SetOutputModeAnalog4", outAnalog4Mode_3500);
                SurfaceManager.Instance.InvokeMethod(surface, "SetOutputModeAnalog5", outAnalog5Mode_3500);
                SurfaceManager.Instance.InvokeMethod(surface, "SetOutputModeAnalog6", outAnalog6Mode_3500);
                SurfaceManager.Instance.InvokeMethod(surface, "SetOutputModeAnalog7", outAnalog7Mode_3500);
                SurfaceManager.Instance.InvokeMethod(surface, "SetOutputModeAnalog8", outAnalog8Mode_3500);
                // Each Dante pair value goes out under the pair's first channel number: DanteIn1
                // carries the 1/2 value, DanteIn3 the 3/4 value, and so on up to DanteIn15 for
                // 15/16.
                SurfaceManager.Instance.InvokeMethod(surface, "SetInputModeDanteIn1", danteIn1_2Mode_3500);
                SurfaceManager.Instance.InvokeMethod(surface, "SetInputModeDanteIn3", danteIn3_4Mode_3500);
                SurfaceManager.Instance.InvokeMethod(surface, "SetInputModeDanteIn5", danteIn5_6Mode_3500);
                SurfaceManager.Instance.InvokeMethod(surface, "SetInputModeDanteIn7", danteIn7_8Mode_3500);
                SurfaceManager.Instance.InvokeMethod(surface, "SetInputModeDanteIn9", danteIn9_10Mode_3500);
                SurfaceManager.Instance.InvokeMethod(surface, "SetInputModeDanteIn11", danteIn11_12Mode_3500);
                SurfaceManager.Instance.InvokeMethod(surface, "SetInputModeDanteIn13", danteIn13_14Mode_3500);
                SurfaceManager.Instance.InvokeMethod(surface, "SetInputModeDanteIn15", danteIn15_16Mode_3500);
                // Output pairs follow the same odd-number naming with a DanteOut prefix, still
                // under SetInputMode… method names.
                SurfaceManager.Instance.InvokeMethod(surface, "SetInputModeDanteOut1", danteOut1_2Mode_3500);
                SurfaceManager.Instance.InvokeMethod(surface, "SetInputModeDanteOut3", danteOut3_4Mode_3500);
                SurfaceManager.Instance.InvokeMethod(surface, "SetInputModeDanteOut5", danteOut5_6Mode_3500);
                SurfaceManager.Instance.InvokeMethod(surface, "SetInputModeDanteOut7", danteOut7_8Mode_3500);
                SurfaceManager.Instance.InvokeMethod(surface, "SetInputModeDanteOut9", danteOut9_10Mode_3500);
                SurfaceManager.Instance.InvokeMethod(surface, "SetInputModeDanteOut11", danteOut11_12Mode_3500);
                SurfaceManager.Instance.InvokeMethod(surface, "SetInputModeDanteOut13", danteOut13_14Mode_3500);
                SurfaceManager.Instance.InvokeMethod(surface, "SetInputModeDanteOut15", danteOut15_16Mode_3500);
            }
            else
            {
                // Non-3500 branch: seven calls, in the order Mic5, Line1, Line2 to Line5, Dante.
                SurfaceManager.Instance.InvokeMethod(surface, "SetInputModeMic5", mic5Mode);
                if (SystemHelper.MixerVersion.IsProductCompatible(Product.Luce))
                    SurfaceManager.Instance.InvokeMethod(surface, "SetInputModeLine1", line1Mode);
                else
                    SurfaceManager.Instance.InvokeMethod(surface, "SetInputModeLine1", line1Mode_1k2k);
                SurfaceManager.Instance.InvokeMethod(surface, "SetInputModeLine2", line2Mode);
                SurfaceManager.Instance.InvokeMethod(surface, "SetInputModeLine3", line3Mode);
                SurfaceManager.Instance.InvokeMethod(surface, "SetInputModeLine4", line4Mode);
                SurfaceManager.Instance.InvokeMethod(surface, "SetInputModeLine5", line5Mode);
                // danteMode is sent as a bool rather than an enum like the rest.
                SurfaceManager.Instance.InvokeMethod(surface, "SetInputModeDante", danteMode);
            }
        }
        #region Methods

        /// <summary>
        /// Makes this instance hold the same 44 mode values as settings; a null argument leaves
        /// every field unchanged. Values are read through the source's getters and written straight
        /// into this instance's fields, so no setter runs. There is no change check, no
        /// InputModeChanged, no engine notification and no surface call. In the shown code, Refresh
        /// is the separate step that sends the copied values to a surface.
        /// </summary>
        public void CopyFrom(AudioSettingsInputMode settings)
        {
            if (settings == null)
                return;

            // The older per-line modes and the Dante switch are copied whatever the mixer's
            // product.
            mic5Mode = settings.Mic5Mode;
            line1Mode = settings.Line1Mode;
            line1Mode_1k2k = settings.Line1Mode_1k2k;
            line2Mode = settings.Line2Mode;
            line3Mode = settings.Line3Mode;
            line4Mode = settings.Line4Mode;
            line5Mode = settings.Line5Mode;
            danteMode = settings.DanteMode;

            // The _3500 values are also copied on every product, whether or not Refresh would ever
            // send them.
            line1Mode_3500 = settings.Line1Mode_3500;
            line2Mode_3500 = settings.Line2Mode_3500;
            line3Mode_3500 = settings.Line3Mode_3500;
            line4Mode_3500 = settings.Line4Mode_3500;
            usb1Mode_3500 = settings.Usb1Mode_3500;
            tel1Mode_3500 = settings.Tel1Mode_3500;
            line5Mode_3500 = settings.Line5Mode_3500;
            line6Mode_3500 = settings.Line6Mode_3500;
            line7Mode_3500 = settings.Line7Mode_3500;
            line8Mode_3500 = settings.Line8Mode_3500;
            // Usb3Mode_3500 returns the source's usb2Mode_3500, so this copies that field to the
            // matching field.
            usb2Mode_3500 = settings.Usb3Mode_3500;
            tel2Mode_3500 = settings.Tel2Mode_3500;
            outAnalog1Mode_3500 = settings.OutAnalog1Mode_3500;
            outAnalog2Mode_3500 = settings.OutAnalog2Mode_3500;
            outAnalog3Mode_3500 = settings.OutAnalog3Mode_3500;
            outAnalog4Mode_3500 = settings.OutAnalog4Mode_3500;
            outAnalog5Mode_3500 = settings.OutAnalog5Mode_3500;
            outAnalog6Mode_3500 = settings.OutAnalog6Mode_3500;
            outAnalog7Mode_3500 = settings.OutAnalog7Mode_3500;
            outAnalog8Mode_3500 = settings.OutAnalog8Mode_3500;
            danteIn1_2Mode_3500 = settings.DanteIn1_2Mode_3500;
            danteIn3_4Mode_3500 = settings.DanteIn3_4Mode_3500;
            danteIn5_6Mode_3500 = settings.DanteIn5_6Mode_3500;
            danteIn7_8Mode_3500 = settings.DanteIn7_8Mode_3500;
            danteIn9_10Mode_3500 = settings.DanteIn9_10Mode_3500;
            danteIn11_12Mode_3500 = settings.DanteIn11_12Mode_3500;
            danteIn13_14Mode_3500 = settings.DanteIn13_14Mode_3500;
            danteIn15_16Mode_3500 = settings.DanteIn15_16Mode_3500;
            danteOut1_2Mode_3500 = settings.DanteOut1_2Mode_3500;
            danteOut3_4Mode_3500 = settings.DanteOut3_4Mode_3500;
            danteOut5_6Mode_3500 = settings.DanteOut5_6Mode_3500;
            danteOut7_8Mode_3500 = settings.DanteOut7_8Mode_3500;
            danteOut9_10Mode_3500 = settings.DanteOut9_10Mode_3500;
            danteOut11_12Mode_3500 = settings.DanteOut11_12Mode_3500;
            danteOut13_14Mode_3500 = settings.DanteOut13_14Mode_3500;
            danteOut15_16Mode_3500 = settings.DanteOut15_16Mode_3500;
        }

        /// <summary>
        /// Returns true only when every one of the 44 stored values equals the matching value in
        /// settings, and false for null. It is an equality test, not an ordering, and it stops at
        /// the first difference. All fields are compared whatever the current product, so two
        /// instances that differ only in values a given mixer never sends still compare as
        /// different. Because the method is virtual, a derived class can change what counts as
        /// equal.
        /// </summary>
        public virtual bool CompareTo(AudioSettingsInputMode settings)
        {
            if (settings == null)
                return false;

            // The order matches CopyFrom: eight older values first, then the 36 _3500 values.
            // Because both methods cover the same fields, a.CopyFrom(b) followed by a.CompareTo(b)
            // returns true as long as b has not changed in between.
            if (mic5Mode != settings.Mic5Mode)
                return false;

            if (line1Mode != settings.Line1Mode)
                return false;

            if (line1Mode_1k2k != settings.Line1Mode_1k2k)
                return false;

            if (line2Mode != settings.Line2Mode)
                return false;

            if (line3Mode != settings.Line3Mode)
                return false;

            if (line4Mode != settings.Line4Mode)
                return false;

            if (line5Mode != settings.Line5Mode)
                return false;

            // danteMode is compared as a bool.
            if (danteMode != settings.DanteMode)
                return false;

            // The _3500 group starts here, compared field by field in declaration order.
            if (line1Mode_3500 != settings.Line1Mode_3500)
                return false;
            if (line2Mode_3500 != settings.Line2Mode_3500)
                return false;
            if (line3Mode_3500 != settings.Line3Mode_3500)
                return false;
            if (line4Mode_3500 != settings.Line4Mode_3500)
                return false;
            if (usb1Mode_3500 != settings.Usb1Mode_3500)
                return false;
            if (tel1Mode_3500 != settings.Tel1Mode_3500)
                return false;
            if (line5Mode_3500 != settings.Line5Mode_3500)
                return false;
            if (line6Mode_3500 != settings.Line6Mode_3500)
                return false;
            if (line7Mode_3500 != settings.Line7Mode_3500)
                return false;
            if (line8Mode_3500 != settings.Line8Mode_3500)
                return false;
            // Compares usb2Mode_3500 with the source's Usb3Mode_3500, which returns that source's
            // usb2Mode_3500.
            if (usb2Mode_3500 != settings.Usb3Mode_3500)
                return false;
            if (tel2Mode_3500 != settings.Tel2Mode_3500)
                return false;
            if (outAnalog1Mode_3500 != settings.OutAnalog1Mode_3500)
                return false;
            if (outAnalog2Mode_3500 != settings.OutAnalog2Mode_3500)
                return false;
            if (outAnalog3Mode_3500 != settings.OutAnalog3Mode_3500)
                return false;
            if (outAnalog4Mode_3500 != settings.OutAnalog4Mode_3500)
                return false;
            if (outAnalog5Mode_3500 != settings.OutAnalog5Mode_3500)
                return false;
            if (outAnalog6Mode_3500 != settings.OutAnalog6Mode_3500)
                return false;
            if (outAnalog7Mode_3500 != settings.OutAnalog7Mode_3500)
                return false;
            if (outAnalog8Mode_3500 != settings.OutAnalog8Mode_3500)
                return false;
            if (danteIn1_2Mode_3500 != settings.DanteIn1_2Mode_3500)
                return false;
            if (danteIn3_4Mode_3500 != settings.DanteIn3_4Mode_3500)
                return false;
            if (danteIn5_6Mode_3500 != settings.DanteIn5_6Mode_3500)
                return false;
            if (danteIn7_8Mode_3500 != settings.DanteIn7_8Mode_3500)
                return false;
            if (danteIn9_10Mode_3500 != settings.DanteIn9_10Mode_3500)
                return false;
            if (danteIn11_12Mode_3500 != settings.DanteIn11_12Mode_3500)
                return false;
            if (danteIn13_14Mode_3500 != settings.DanteIn13_14Mode_3500)
                return false;
            if (danteIn15_16Mode_3500 != settings.DanteIn15_16Mode_3500)
                return false;
            if (danteOut1_2Mode_3500 != settings.DanteOut1_2Mode_3500)
                return false;
            if (danteOut3_4Mode_3500 != settings.DanteOut3_4Mode_3500)
                return false;
            if (danteOut5_6Mode_3500 != settings.DanteOut5_6Mode_3500)
                return false;
            if (danteOut7_8Mode_3500 != settings.DanteOut7_8Mode_3500)
                return false;
            if (danteOut9_10Mode_3500 != settings.DanteOut9_10Mode_3500)
                return false;
            if (danteOut11_12Mode_3500 != settings.DanteOut11_12Mode_3500)
                return false;
            if (danteOut13_14Mode_3500 != settings.DanteOut13_14Mode_3500)
                return false;
            if (danteOut15_16Mode_3500 != settings.DanteOut15_16Mode_3500)
                return false;

            // Reached only when all 44 comparisons match, which includes the case where settings
            // is this same instance.
            return true;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The System.ComponentModel attributes set how a property grid shows the value.
        /// DisplayName is the label, Category (where present) is the group, and TypeConverter hands
        /// conversion of the enum to EnumDescConverter. Each OxygenIgnore names one product the
        /// property is marked for; here they are XONE_92_Oem, XONE_93_Oem and XONE_3500_Oem.
        /// </summary>
        [TypeConverter(typeof(EnumDescConverter))]
        [DisplayName("Mic5 mode")]
        [OxygenIgnore(Product.XONE_92_Oem)]
        [OxygenIgnore(Product.XONE_93_Oem)]
        [OxygenIgnore(Product.XONE_3500_Oem)]
        public InputModeMic_Telco Mic5Mode
        {
            get { return mic5Mode; }
            // Every setter below follows the same pattern: return early if the value is unchanged,
            // store it, call FireInputModeChangedEvent, then send it to surfaces. Example: setting
            // Mic5Mode to the same value twice produces one event and one surface call, because
            // the second set returns at the equality check.
            set
            {
                if (mic5Mode == value) return;

                mic5Mode = value;
                // The field is assigned before the event fires, so AudioInputModeChange and
                // InputModeChanged handlers that read Mic5Mode see the new value.
                FireInputModeChangedEvent();
                // Uses the InvokeMethod overload without a surface argument, unlike Refresh. This
                // call is made after FireInputModeChangedEvent has already sent RefreshChannels.
                SurfaceManager.Instance.InvokeMethod("SetInputModeMic5", mic5Mode);
            }
        }

        /// <summary>
        /// Has the same display label, "Line1 mode", as Line1Mode_1k2k; the two differ only in
        /// their types and OxygenIgnore lists.
        /// </summary>
        [TypeConverter(typeof(EnumDescConverter))]
        [DisplayName("Line1 mode")]
        [OxygenIgnore(Product.XONE_92_Oem)]
        [OxygenIgnore(Product.XONE_93_Oem)]
        [OxygenIgnore(Product.XONE_3500_Oem)]
        public InputModeStereo_2Mono Line1Mode
        {
            get { return line1Mode; }
            set
            {
                if (line1Mode == value)
                    return;

                line1Mode = value;
                FireInputModeChangedEvent();
                SurfaceManager.Instance.InvokeMethod("SetInputModeLine1", line1Mode);
            }
        }

        [TypeConverter(typeof(EnumDescConverter))]
        [DisplayName("Line1 mode")]
        [OxygenIgnore(Product.Luce)]
        [OxygenIgnore(Product.XONE_3500_Oem)]
        public InputModeStereo1_2Mono_2Telco_2Mic Line1Mode_1k2k
        {
            get { return line1Mode_1k2k; }
            set
            {
                if (line1Mode_1k2k == value) return;
                line1Mode_1k2k = value;
                FireInputModeChangedEvent();
                // Same surface method as Line1Mode and Line1Mode_3500, carrying this property's
                // own enum type.
                SurfaceManager.Instance.InvokeMethod("SetInputModeLine1", line1Mode_1k2k);
            }
        }

        /// <summary>
        /// Line2Mode and Line3Mode carry only the XONE_3500_Oem OxygenIgnore, a shorter list than
        /// Line1Mode, Line4Mode and Line5Mode.
        /// </summary>
        [TypeConverter(typeof(EnumDescConverter))]
        [DisplayName("Line2 mode")]
        [OxygenIgnore(Product.XONE_3500_Oem)]
        public InputModeStereo2_2Mono Line2Mode
        {
            get { return line2Mode; }
            set
            {
                if (line2Mode == value) return;

                line2Mode = value;
                FireInputModeChangedEvent();
                SurfaceManager.Instance.InvokeMethod("SetInputModeLine2", line2Mode);
            }
        }

        [TypeConverter(typeof(EnumDescConverter))]
        [DisplayName("Line3 mode")]
        [OxygenIgnore(Product.XONE_3500_Oem)]
        public InputModeStereo3_2Mono Line3Mode
        {
            get { return line3Mode; }
            set
            {
                if (line3Mode == value) return;

                line3Mode = value;
                FireInputModeChangedEvent();
                SurfaceManager.Instance.InvokeMethod("SetInputModeLine3", line3Mode);
            }
        }

        /// <summary>
        /// Line4Mode and Line5Mode share both their type and their OxygenIgnore list.
        /// </summary>
        [TypeConverter(typeof(EnumDescConverter))]
        [DisplayName("Line4 mode")]
        [OxygenIgnore(Product.XONE_92_Oem)]
        [OxygenIgnore(Product.XONE_93_Oem)]
        [OxygenIgnore(Product.XONE_3500_Oem)]
        public InputModeStereo_2Telco Line4Mode
        {
            get { return line4Mode; }
            set
            {
                if (line4Mode == value) return;

                line4Mode = value;
                FireInputModeChangedEvent();
                SurfaceManager.Instance.InvokeMethod("SetInputModeLine4", line4Mode);
            }
        }

        /// <summary>
        /// Dante1Mode's setter also writes through this setter, so a Dante1Mode change goes out as
        /// SetInputModeLine5.
        /// </summary>
        [TypeConverter(typeof(EnumDescConverter))]
        [DisplayName("Line5 mode")]
        [OxygenIgnore(Product.XONE_92_Oem)]
        [OxygenIgnore(Product.XONE_93_Oem)]
        [OxygenIgnore(Product.XONE_3500_Oem)]
        public InputModeStereo_2Telco Line5Mode
        {
            get { return line5Mode; }
            set
            {
                if (line5Mode == value) return;

                line5Mode = value;
                FireInputModeChangedEvent();
                SurfaceManager.Instance.InvokeMethod("SetInputModeLine5", line5Mode);
            }
        }
        
        /// <summary>
        /// A view of line5Mode under a different enum type, with its own OxygenIgnore list and no
        /// storage of its own. A C# cast between enum types keeps the underlying number. For
        /// example, a line5Mode whose underlying value is 1 reads back as the InputModeDante_2Telco
        /// member whose value is 1.
        /// </summary>
        [TypeConverter(typeof(EnumDescConverter))]
        [DisplayName("Dante 1 mode")]
        [OxygenIgnore(Product.Luce_XL_Oem)]
        [OxygenIgnore(Product.XONE_96_Oem)]
        [OxygenIgnore(Product.Luce)]
        [OxygenIgnore(Product.XONE_3500_Oem)]
        public InputModeDante_2Telco Dante1Mode
        {
            get { return (InputModeDante_2Telco)line5Mode; }
            // Goes through the Line5Mode setter rather than the field, so the equality check,
            // FireInputModeChangedEvent and SetInputModeLine5 all happen. CopyFrom and CompareTo
            // cover this value through line5Mode.
            set { Line5Mode = (InputModeStereo_2Telco)value; }
        }
        
        /// <summary>
        /// Has no TypeConverter attribute, since the value is a bool rather than an enum.
        /// </summary>
        [DisplayName("Dante mode")]
        [OxygenIgnore(Product.XONE_92_Oem)]
        [OxygenIgnore(Product.XONE_93_Oem)]
        [OxygenIgnore(Product.XONE_3500_Oem)]
        public bool DanteMode
        {
            get { return danteMode; }
            set
            {
                if (danteMode == value) return;

                danteMode = value;
                FireInputModeChangedEvent();
                SurfaceManager.Instance.InvokeMethod("SetInputModeDante", danteMode);
            }
        }
        
        /// <summary>
        /// First of the _3500 properties. Category groups them under AUDIO BOARD 1/2 INPUTS or
        /// OUTPUTS and DANTE INPUTS or OUTPUTS, and each is marked for XONE_92_Oem, XONE_93_Oem and
        /// Luce.
        /// </summary>
        [Category("AUDIO BOARD 1 INPUTS")]
        [TypeConverter(typeof(EnumDescConverter))]
        [DisplayName("Line 1 mode")]
        [OxygenIgnore(Product.XONE_92_Oem)]
        [OxygenIgnore(Product.XONE_93_Oem)]
        [OxygenIgnore(Product.Luce)]
        public InputMode3500Line1 Line1Mode_3500
        {
            get { return line1Mode_3500; }
            set
            {
                if (line1Mode_3500 == value) return;

                line1Mode_3500 = value;
                FireInputModeChangedEvent();
                SurfaceManager.Instance.InvokeMethod("SetInputModeLine1", line1Mode_3500);
            }
        }

        [Category("AUDIO BOARD 1 INPUTS")]
        [TypeConverter(typeof(EnumDescConverter))]
        [DisplayName("Line 2 mode")]
        [OxygenIgnore(Product.XONE_92_Oem)]
        [OxygenIgnore(Product.XONE_93_Oem)]
        [OxygenIgnore(Product.Luce)]
        public InputMode3500Line2 Line2Mode_3500
        {
            get { return line2Mode_3500; }
            set
            {
                if (line2Mode_3500 == value) return;

                line2Mode_3500 = value;
                FireInputModeChangedEvent();
                // Shares SetInputModeLine2 with Line2Mode; only Refresh's product branch separates
                // the two.
                SurfaceManager.Instance.InvokeMethod("SetInputModeLine2", line2Mode_3500);
            }
        }

        [Category("AUDIO BOARD 1 INPUTS")]
        [TypeConverter(typeof(EnumDescConverter))]
        [DisplayName("Line 3 mode")]
        [OxygenIgnore(Product.XONE_92_Oem)]
        [OxygenIgnore(Product.XONE_93_Oem)]
        [OxygenIgnore(Product.Luce)]
        public InputMode3500Line3 Line3Mode_3500
        {
            get { return line3Mode_3500; }
            set
            {
                if (line3Mode_3500 == value) return;

                line3Mode_3500 = value;
                FireInputModeChangedEvent();
                // Shares SetInputModeLine3 with Line3Mode on the same terms.
                SurfaceManager.Instance.InvokeMethod("SetInputModeLine3", line3Mode_3500);
            }
        }

        /// <summary>
        /// Labelled Line4/BT1, but the surface method is still SetInputModeLine4.
        /// </summary>
        [Category("AUDIO BOARD 1 INPUTS")]
        [TypeConverter(typeof(EnumDescConverter))]
        [DisplayName("Line4/BT1 mode")]
        [OxygenIgnore(Product.XONE_92_Oem)]
        [OxygenIgnore(Product.XONE_93_Oem)]
        [OxygenIgnore(Product.Luce)]
        public InputMode3500Line4 Line4Mode_3500
        {
            get { return line4Mode_3500; }
            set
            {
                if (line4Mode_3500 == value) return;

                line4Mode_3500 = value;
                FireInputModeChangedEvent();
                SurfaceManager.Instance.InvokeMethod("SetInputModeLine4", line4Mode_3500);
            }
        }

        /// <summary>
        /// Labelled USB 1 / DIGITAL 1 and sent as SetInputModeUsb1.
        /// </summary>
        [Category("AUDIO BOARD 1 INPUTS")]
        [TypeConverter(typeof(EnumDescConverter))]
        [DisplayName("USB 1 / DIGITAL 1 mode")]
        [OxygenIgnore(Product.XONE_92_Oem)]
        [OxygenIgnore(Product.XONE_93_Oem)]
        [OxygenIgnore(Product.Luce)]
        public InputMode3500Usb1 Usb1Mode_3500
        {
            get { return usb1Mode_3500; }
            set
            {
                if (usb1Mode_3500 == value) return;

                usb1Mode_3500 = value;
                FireInputModeChangedEvent();
                SurfaceManager.Instance.InvokeMethod("SetInputModeUsb1", usb1Mode_3500);
            }
        }

        /// <summary>
        /// Labelled TELEPHONE 1 / TELCO 1 and sent as SetInputModeTel1.
        /// </summary>
        [Category("AUDIO BOARD 1 INPUTS")]
        [TypeConverter(typeof(EnumDescConverter))]
        [DisplayName("TELEPHONE 1 / TELCO 1 mode")]
        [OxygenIgnore(Product.XONE_92_Oem)]
        [OxygenIgnore(Product.XONE_93_Oem)]
        [OxygenIgnore(Product.Luce)]
        public InputMode3500Tel1 Tel1Mode_3500
        {
            get { return tel1Mode_3500; }
            set
            {
                if (tel1Mode_3500 == value) return;

                tel1Mode_3500 = value;
                FireInputModeChangedEvent();
                SurfaceManager.Instance.InvokeMethod("SetInputModeTel1", tel1Mode_3500);
            }
        }

        /// <summary>
        /// Board 2 inputs add an XONE_96 OxygenIgnore to the board 1 list. XONE_96 is a different
        /// member from the XONE_96_Oem used on Dante1Mode.
        /// </summary>
        [Category("AUDIO BOARD 2 INPUTS")]
        [TypeConverter(typeof(EnumDescConverter))]
        [DisplayName("Line 5 mode")]
        [OxygenIgnore(Product.XONE_92_Oem)]
        [OxygenIgnore(Product.XONE_93_Oem)]
        [OxygenIgnore(Product.Luce)]
        [OxygenIgnore(Product.XONE_96)]
        public InputMode3500Line5 Line5Mode_3500
        {
            get { return line5Mode_3500; }
            set
            {
                if (line5Mode_3500 == value) return;

                line5Mode_3500 = value;
                FireInputModeChangedEvent();
                // Sends SetInputModeLine5, the same name that Line5Mode and Dante1Mode use.
                SurfaceManager.Instance.InvokeMethod("SetInputModeLine5", line5Mode_3500);
            }
        }

        [Category("AUDIO BOARD 2 INPUTS")]
        [TypeConverter(typeof(EnumDescConverter))]
        [DisplayName("Line 6 mode")]
        [OxygenIgnore(Product.XONE_92_Oem)]
        [OxygenIgnore(Product.XONE_93_Oem)]
        [OxygenIgnore(Product.Luce)]
        [OxygenIgnore(Product.XONE_96)]
        public InputMode3500Line6 Line6Mode_3500
        {
            get { return line6Mode_3500; }
            set
            {
                if (line6Mode_3500 == value) return;

                line6Mode_3500 = value;
                FireInputModeChangedEvent();
                SurfaceManager.Instance.InvokeMethod("SetInputModeLine6", line6Mode_3500);
            }
        }

        [Category("AUDIO BOARD 2 INPUTS")]
        [TypeConverter(typeof(EnumDescConverter))]
        [DisplayName("Line 7 mode")]
        [OxygenIgnore(Product.XONE_92_Oem)]
        [OxygenIgnore(Product.XONE_93_Oem)]
        [OxygenIgnore(Product.Luce)]
        [OxygenIgnore(Product.XONE_96)]
        public InputMode3500Line7 Line7Mode_3500
        {
            get { return line7Mode_3500; }
            set
            {
                if (line7Mode_3500 == value) return;

                line7Mode_3500 = value;
                FireInputModeChangedEvent();
                SurfaceManager.Instance.InvokeMethod("SetInputModeLine7", line7Mode_3500);
            }
        }

        /// <summary>
        /// Labelled Line8/BT2 and sent as SetInputModeLine8.
        /// </summary>
        [Category("AUDIO BOARD 2 INPUTS")]
        [TypeConverter(typeof(EnumDescConverter))]
        [DisplayName("Line8/BT2 mode")]
        [OxygenIgnore(Product.XONE_92_Oem)]
        [OxygenIgnore(Product.XONE_93_Oem)]
        [OxygenIgnore(Product.Luce)]
        [OxygenIgnore(Product.XONE_96)]
        public InputMode3500Line8 Line8Mode_3500
        {
            get { return line8Mode_3500; }
            set
            {
                if (line8Mode_3500 == value) return;

                line8Mode_3500 = value;
                FireInputModeChangedEvent();
                SurfaceManager.Instance.InvokeMethod("SetInputModeLine8", line8Mode_3500);
            }
        }

        /// <summary>
        /// The property is named Usb3 and labelled USB 3 / DIGITAL 2, but it is stored in
        /// usb2Mode_3500 and sent as SetInputModeUsb2.
        /// </summary>
        [Category("AUDIO BOARD 2 INPUTS")]
        [TypeConverter(typeof(EnumDescConverter))]
        [DisplayName("USB 3 / DIGITAL 2 mode")]
        [OxygenIgnore(Product.XONE_92_Oem)]
        [OxygenIgnore(Product.XONE_93_Oem)]
        [OxygenIgnore(Product.Luce)]
        [OxygenIgnore(Product.XONE_96)]
        public InputMode3500Usb3 Usb3Mode_3500
        {
            get { return usb2Mode_3500; }
            set
            {
                if (usb2Mode_3500 == value) return;

                usb2Mode_3500 = value;
                FireInputModeChangedEvent();
                // Refresh sends the same field under the same SetInputModeUsb2 name, so the live
                // path and the replay path agree.
                SurfaceManager.Instance.InvokeMethod("SetInputModeUsb2", usb2Mode_3500);
            }
        }

        /// <summary>
        /// Labelled TELEPHONE 2 / TELCO 2 and sent as SetInputModeTel2.
        /// </summary>
        [Category("AUDIO BOARD 2 INPUTS")]
        [TypeConverter(typeof(EnumDescConverter))]
        [DisplayName("TELEPHONE 2 / TELCO 2 mode")]
        [OxygenIgnore(Product.XONE_92_Oem)]
        [OxygenIgnore(Product.XONE_93_Oem)]
        [OxygenIgnore(Product.Luce)]
        [OxygenIgnore(Product.XONE_96)]
        public InputMode3500Tel2 Tel2Mode_3500
        {
            get { return tel2Mode_3500; }
            set
            {
                if (tel2Mode_3500 == value) return;

                tel2Mode_3500 = value;
                FireInputModeChangedEvent();
                SurfaceManager.Instance.InvokeMethod("SetInputModeTel2", tel2Mode_3500);
            }
        }

        /// <summary>
        /// Outputs raise the same FireInputModeChangedEvent and InputModeChanged as inputs; the
        /// event name does not separate them.
        /// </summary>
        [Category("AUDIO BOARD 1 OUTPUTS")]
        [TypeConverter(typeof(EnumDescConverter))]
        [DisplayName("Analog 1 mode")]
        [OxygenIgnore(Product.XONE_92_Oem)]
        [OxygenIgnore(Product.XONE_93_Oem)]
        [OxygenIgnore(Product.Luce)]
        public OutputMode3500OutAnalog OutAnalog1Mode_3500
        {
            get { return outAnalog1Mode_3500; }
            set
            {
                if (outAnalog1Mode_3500 == value) return;

                outAnalog1Mode_3500 = value;
                FireInputModeChangedEvent();
                // Output methods are named SetOutputModeAnalog1 to SetOutputModeAnalog8, unlike
                // the SetInputMode… names used everywhere else.
                SurfaceManager.Instance.InvokeMethod("SetOutputModeAnalog1", outAnalog1Mode_3500);
            }
        }

        [Category("AUDIO BOARD 1 OUTPUTS")]
        [TypeConverter(typeof(EnumDescConverter))]
        [DisplayName("Analog 2 mode")]
        [OxygenIgnore(Product.XONE_92_Oem)]
        [OxygenIgnore(Product.XONE_93_Oem)]
        [OxygenIgnore(Product.Luce)]
        public OutputMode3500OutAnalog OutAnalog2Mode_3500
        {
            get { return outAnalog2Mode_3500; }
            set
            {
                if (outAnalog2Mode_3500 == value) return;

                outAnalog2Mode_3500 = value;
                FireInputModeChangedEvent();
                SurfaceManager.Instance.InvokeMethod("SetOutputModeAnalog2", outAnalog2Mode_3500);
            }
        }

        [Category("AUDIO BOARD 1 OUTPUTS")]
        [TypeConverter(typeof(EnumDescConverter))]
        [DisplayName("Analog 3 mode")]
        [OxygenIgnore(Product.XONE_92_Oem)]
        [OxygenIgnore(Product.XONE_93_Oem)]
        [OxygenIgnore(Product.Luce)]
        public OutputMode3500OutAnalog OutAnalog3Mode_3500
        {
            get { return outAnalog3Mode_3500; }
            set
            {
                if (outAnalog3Mode_3500 == value) return;

                outAnalog3Mode_3500 = value;
                FireInputModeChangedEvent();
                SurfaceManager.Instance.InvokeMethod("SetOutputModeAnalog3", outAnalog3Mode_3500);
            }
        }

        [Category("AUDIO BOARD 1 OUTPUTS")]
        [TypeConverter(typeof(EnumDescConverter))]
        [DisplayName("Analog 4 mode")]
        [OxygenIgnore(Product.XONE_92_Oem)]
        [OxygenIgnore(Product.XONE_93_Oem)]
        [OxygenIgnore(Product.Luce)]
        public OutputMode3500OutAnalog OutAnalog4Mode_3500
        {
            get { return outAnalog4Mode_3500; }
            set
            {
                if (outAnalog4Mode_3500 == value) return;

                outAnalog4Mode_3500 = value;
                FireInputModeChangedEvent();
                SurfaceManager.Instance.InvokeMethod("SetOutputModeAnalog4", outAnalog4Mode_3500);
            }
        }

        /// <summary>
        /// Analog 5 to 8 sit under AUDIO BOARD 2 OUTPUTS and add the XONE_96 mark, as the board 2
        /// inputs do.
        /// </summary>
        [Category("AUDIO BOARD 2 OUTPUTS")]
        [TypeConverter(typeof(EnumDescConverter))]
        [DisplayName("Analog 5 mode")]
        [OxygenIgnore(Product.XONE_92_Oem)]
        [OxygenIgnore(Product.XONE_93_Oem)]
        [OxygenIgnore(Product.Luce)]
        [OxygenIgnore(Product.XONE_96)]
        public OutputMode3500OutAnalog OutAnalog5Mode_3500
        {
            get { return outAnalog5Mode_3500; }
            set
            {
                if (outAnalog5Mode_3500 == value) return;

                outAnalog5Mode_3500 = value;
                FireInputModeChangedEvent();
                SurfaceManager.Instance.InvokeMethod("SetOutputModeAnalog5", outAnalog5Mode_3500);
            }
        }

        [Category("AUDIO BOARD 2 OUTPUTS")]
        [TypeConverter(typeof(EnumDescConverter))]
        [DisplayName("Analog 6 mode")]
        [OxygenIgnore(Product.XONE_92_Oem)]
        [OxygenIgnore(Product.XONE_93_Oem)]
        [OxygenIgnore(Product.Luce)]
        [OxygenIgnore(Product.XONE_96)]
        public OutputMode3500OutAnalog OutAnalog6Mode_3500
        {
            get { return outAnalog6Mode_3500; }
            set
            {
                if (outAnalog6Mode_3500 == value) return;

                outAnalog6Mode_3500 = value;
                FireInputModeChangedEvent();
                SurfaceManager.Instance.InvokeMethod("SetOutputModeAnalog6", outAnalog6Mode_3500);
            }
        }

        [Category("AUDIO BOARD 2 OUTPUTS")]
        [TypeConverter(typeof(EnumDescConverter))]
        [DisplayName("Analog 7 mode")]
        [OxygenIgnore(Product.XONE_92_Oem)]
        [OxygenIgnore(Product.XONE_93_Oem)]
        [OxygenIgnore(Product.Luce)]
        [OxygenIgnore(Product.XONE_96)]
        public OutputMode3500OutAnalog OutAnalog7Mode_3500
        {
            get { return outAnalog7Mode_3500; }
            set
            {
                if (outAnalog7Mode_3500 == value) return;

                outAnalog7Mode_3500 = value;
                FireInputModeChangedEvent();
                SurfaceManager.Instance.InvokeMethod("SetOutputModeAnalog7", outAnalog7Mode_3500);
            }
        }

        [Category("AUDIO BOARD 2 OUTPUTS")]
        [TypeConverter(typeof(EnumDescConverter))]
        [DisplayName("Analog 8 mode")]
        [OxygenIgnore(Product.XONE_92_Oem)]
        [OxygenIgnore(Product.XONE_93_Oem)]
        [OxygenIgnore(Product.Luce)]
        [OxygenIgnore(Product.XONE_96)]
        public OutputMode3500OutAnalog OutAnalog8Mode_3500
        {
            get { return outAnalog8Mode_3500; }
            set
            {
                if (outAnalog8Mode_3500 == value) return;

                outAnalog8Mode_3500 = value;
                FireInputModeChangedEvent();
                SurfaceManager.Instance.InvokeMethod("SetOutputModeAnalog8", outAnalog8Mode_3500);
            }
        }

        /// <summary>
        /// Dante properties are marked for Luce_XL instead of XONE_96, alongside XONE_92_Oem,
        /// XONE_93_Oem and Luce.
        /// </summary>
        [Category("DANTE INPUTS")]
        [TypeConverter(typeof(EnumDescConverter))]
        [DisplayName("DANTE IN 1/2 mode")]
        [OxygenIgnore(Product.XONE_92_Oem)]
        [OxygenIgnore(Product.XONE_93_Oem)]
        [OxygenIgnore(Product.Luce)]
        [OxygenIgnore(Product.Luce_XL)]
        public InputMode3500Dante1_2 DanteIn1_2Mode_3500
        {
            get { return danteIn1_2Mode_3500; }
            set
            {
                if (danteIn1_2Mode_3500 == value) return;

                danteIn1_2Mode_3500 = value;
                FireInputModeChangedEvent();
                // Pair 1/2 is sent under the name DanteIn1, the pair's first channel.
                SurfaceManager.Instance.InvokeMethod("SetInputModeDanteIn1", danteIn1_2Mode_3500);
            }
        }

        [Category("DANTE INPUTS")]
        [TypeConverter(typeof(EnumDescConverter))]
        [DisplayName("DANTE IN 3/4 mode")]
        [OxygenIgnore(Product.XONE_92_Oem)]
        [OxygenIgnore(Product.XONE_93_Oem)]
        [OxygenIgnore(Product.Luce)]
        [OxygenIgnore(Product.Luce_XL)]
        public InputMode3500Dante3_4 DanteIn3_4Mode_3500
        {
            get { return danteIn3_4Mode_3500; }
            set
            {
                if (danteIn3_4Mode_3500 == value) return;

                danteIn3_4Mode_3500 = value;
                FireInputModeChangedEvent();
                // Pair 3/4 goes out as DanteIn3, following the first-channel naming.
                SurfaceManager.Instance.InvokeMethod("SetInputModeDanteIn3", danteIn3_4Mode_3500);
            }
        }

        [Category("DANTE INPUTS")]
        [TypeConverter(typeof(EnumDescConverter))]
        [DisplayName("DANTE IN 5/6 mode")]
        [OxygenIgnore(Product.XONE_92_Oem)]
        [OxygenIgnore(Product.XONE_93_Oem)]
        [OxygenIgnore(Product.Luce)]
        [OxygenIgnore(Product.Luce_XL)]
        public InputMode3500Dante5_6 DanteIn5_6Mode_3500
        {
            get { return danteIn5_6Mode_3500; }
            set
            {
                if (danteIn5_6Mode_3500 == value) return;

                danteIn5_6Mode_3500 = value;
                FireInputModeChangedEvent();
                SurfaceManager.Instance.InvokeMethod("SetInputModeDanteIn5", danteIn5_6Mode_3500);
            }
        }

        [Category("DANTE INPUTS")]
        [TypeConverter(typeof(EnumDescConverter))]
        [DisplayName("DANTE IN 7/8 mode")]
        [OxygenIgnore(Product.XONE_92_Oem)]
        [OxygenIgnore(Product.XONE_93_Oem)]
        [OxygenIgnore(Product.Luce)]
        [OxygenIgnore(Product.Luce_XL)]
        public InputMode3500Dante7_8 DanteIn7_8Mode_3500
        {
            get { return danteIn7_8Mode_3500; }
            set
            {
                if (danteIn7_8Mode_3500 == value) return;

                danteIn7_8Mode_3500 = value;
                FireInputModeChangedEvent();
                SurfaceManager.Instance.InvokeMethod("SetInputModeDanteIn7", danteIn7_8Mode_3500);
            }
        }

        [Category("DANTE INPUTS")]
        [TypeConverter(typeof(EnumDescConverter))]
        [DisplayName("DANTE IN 9/10 mode")]
        [OxygenIgnore(Product.XONE_92_Oem)]
        [OxygenIgnore(Product.XONE_93_Oem)]
        [OxygenIgnore(Product.Luce)]
        [OxygenIgnore(Product.Luce_XL)]
        public InputMode3500Dante9_10 DanteIn9_10Mode_3500
        {
            get { return danteIn9_10Mode_3500; }
            set
            {
                if (danteIn9_10Mode_3500 == value) return;

                danteIn9_10Mode_3500 = value;
                FireInputModeChangedEvent();
                SurfaceManager.Instance.InvokeMethod("SetInputModeDanteIn9", danteIn9_10Mode_3500);
            }
        }

        [Category("DANTE INPUTS")]
        [TypeConverter(typeof(EnumDescConverter))]
        [DisplayName("DANTE IN 11/12 mode")]
        [OxygenIgnore(Product.XONE_92_Oem)]
        [OxygenIgnore(Product.XONE_93_Oem)]
        [OxygenIgnore(Product.Luce)]
        [OxygenIgnore(Product.Luce_XL)]
        public InputMode3500Dante11_12 DanteIn11_12Mode_3500
        {
            get { return danteIn11_12Mode_3500; }
            set
            {
                if (danteIn11_12Mode_3500 == value) return;

                danteIn11_12Mode_3500 = value;
                FireInputModeChangedEvent();
                SurfaceManager.Instance.InvokeMethod("SetInputModeDanteIn11", danteIn11_12Mode_3500);
            }
        }

        [Category("DANTE INPUTS")]
        [TypeConverter(typeof(EnumDescConverter))]
        [DisplayName("DANTE IN 13/14 mode")]
        [OxygenIgnore(Product.XONE_92_Oem)]
        [OxygenIgnore(Product.XONE_93_Oem)]
        [OxygenIgnore(Product.Luce)]
        [OxygenIgnore(Product.Luce_XL)]
        public InputMode3500Dante13_14 DanteIn13_14Mode_3500
        {
            get { return danteIn13_14Mode_3500; }
            set
            {
                if (danteIn13_14Mode_3500 == value) return;

                danteIn13_14Mode_3500 = value;
                FireInputModeChangedEvent();
                SurfaceManager.Instance.InvokeMethod("SetInputModeDanteIn13", danteIn13_14Mode_3500);
            }
        }

        [Category("DANTE INPUTS")]
        [TypeConverter(typeof(EnumDescConverter))]
        [DisplayName("DANTE IN 15/16 mode")]
        [OxygenIgnore(Product.XONE_92_Oem)]
        [OxygenIgnore(Product.XONE_93_Oem)]
        [OxygenIgnore(Product.Luce)]
        [OxygenIgnore(Product.Luce_XL)]
        public InputMode3500Dante15_16 DanteIn15_16Mode_3500
        {
            get { return danteIn15_16Mode_3500; }
            set
            {
                if (danteIn15_16Mode_3500 == value) return;

                danteIn15_16Mode_3500 = value;
                FireInputModeChangedEvent();
                // The last input pair, 15/16, goes out as DanteIn15.
                SurfaceManager.Instance.InvokeMethod("SetInputModeDanteIn15", danteIn15_16Mode_3500);
            }
        }

        /// <summary>
        /// Dante outputs use the same enum types as the inputs and keep SetInputMode… in the method
        /// name, with DanteOut in place of DanteIn.
        /// </summary>
        [Category("DANTE OUTPUTS")]
        [TypeConverter(typeof(EnumDescConverter))]
        [DisplayName("DANTE OUT 1/2 mode")]
        [OxygenIgnore(Product.XONE_92_Oem)]
        [OxygenIgnore(Product.XONE_93_Oem)]
        [OxygenIgnore(Product.Luce)]
        [OxygenIgnore(Product.Luce_XL)]
        public InputMode3500Dante1_2 DanteOut1_2Mode_3500
        {
            get { return danteOut1_2Mode_3500; }
            set
            {
                if (danteOut1_2Mode_3500 == value) return;

                danteOut1_2Mode_3500 = value;
                FireInputModeChangedEvent();
                // Pair 1/2 on the output side is sent as DanteOut1, mirroring DanteIn1.
                SurfaceManager.Instance.InvokeMethod("SetInputModeDanteOut1", danteOut1_2Mode_3500);
            }
        }

        [Category("DANTE OUTPUTS")]
        [TypeConverter(typeof(EnumDescConverter))]
        [DisplayName("DANTE OUT 3/4 mode")]
        [OxygenIgnore(Product.XONE_92_Oem)]
        [OxygenIgnore(Product.XONE_93_Oem)]
        [OxygenIgnore(Product.Luce)]
        [OxygenIgnore(Product.Luce_XL)]
        public InputMode3500Dante3_4 DanteOut3_4Mode_3500
        {
            get { return danteOut3_4Mode_3500; }
            set
            {
                if (danteOut3_4Mode_3500 == value) return;

                danteOut3_4Mode_3500 = value;
                FireInputModeChangedEvent();
                SurfaceManager.Instance.InvokeMethod("SetInputModeDanteOut3", danteOut3_4Mode_3500);
            }
        }

        [Category("DANTE OUTPUTS")]
        [TypeConverter(typeof(EnumDescConverter))]
        [DisplayName("DANTE OUT 5/6 mode")]
        [OxygenIgnore(Product.XONE_92_Oem)]
        [OxygenIgnore(Product.XONE_93_Oem)]
        [OxygenIgnore(Product.Luce)]
        [OxygenIgnore(Product.Luce_XL)]
        public InputMode3500Dante5_6 DanteOut5_6Mode_3500
        {
            get { return danteOut5_6Mode_3500; }
            set
            {
                if (danteOut5_6Mode_3500 == value) return;

                danteOut5_6Mode_3500 = value;
                FireInputModeChangedEvent();
                SurfaceManager.Instance.InvokeMethod("SetInputModeDanteOut5", danteOut5_6Mode_3500);
            }
        }

        [Category("DANTE OUTPUTS")]
        [TypeConverter(typeof(EnumDescConverter))]
        [DisplayName("DANTE OUT 7/8 mode")]
        [OxygenIgnore(Product.XONE_92_Oem)]
        [OxygenIgnore(Product.XONE_93_Oem)]
        [OxygenIgnore(Product.Luce)]
        [OxygenIgnore(Product.Luce_XL)]
        public InputMode3500Dante7_8 DanteOut7_8Mode_3500
        {
            get { return danteOut7_8Mode_3500; }
            set
            {
                if (danteOut7_8Mode_3500 == value) return;

                danteOut7_8Mode_3500 = value;
                FireInputModeChangedEvent();
                SurfaceManager.Instance.InvokeMethod("SetInputModeDanteOut7", danteOut7_8Mode_3500);
            }
        }

        [Category("DANTE OUTPUTS")]
        [TypeConverter(typeof(EnumDescConverter))]
        [DisplayName("DANTE OUT 9/10 mode")]
        [OxygenIgnore(Product.XONE_92_Oem)]
        [OxygenIgnore(Product.XONE_93_Oem)]
        [OxygenIgnore(Product.Luce)]
        [OxygenIgnore(Product.Luce_XL)]
        public InputMode3500Dante9_10 DanteOut9_10Mode_3500
        {
            get { return danteOut9_10Mode_3500; }
            set
            {
                if (danteOut9_10Mode_3500 == value) return;

                danteOut9_10Mode_3500 = value;
                FireInputModeChangedEvent();
                SurfaceManager.Instance.InvokeMethod("SetInputModeDanteOut9", danteOut9_10Mode_3500);
            }
        }

        [Category("DANTE OUTPUTS")]
        [TypeConverter(typeof(EnumDescConverter))]
        [DisplayName("DANTE OUT 11/12 mode")]
        [OxygenIgnore(Product.XONE_92_Oem)]
        [OxygenIgnore(Product.XONE_93_Oem)]
        [OxygenIgnore(Product.Luce)]
        [OxygenIgnore(Product.Luce_XL)]
        public InputMode3500Dante11_12 DanteOut11_12Mode_3500
        {
            get { return danteOut11_12Mode_3500; }
            set
            {
                if (danteOut11_12Mode_3500 == value) return;

                danteOut11_12Mode_3500 = value;
                FireInputModeChangedEvent();
                SurfaceManager.Instance.InvokeMethod("SetInputModeDanteOut11", danteOut11_12Mode_3500);
            }
        }

        [Category("DANTE OUTPUTS")]
        [TypeConverter(typeof(EnumDescConverter))]
        [DisplayName("DANTE OUT 13/14 mode")]
        [OxygenIgnore(Product.XONE_92_Oem)]
        [OxygenIgnore(Product.XONE_93_Oem)]
        [OxygenIgnore(Product.Luce)]
        [OxygenIgnore(Product.Luce_XL)]
        public InputMode3500Dante13_14 DanteOut13_14Mode_3500
        {
            get { return danteOut13_14Mode_3500; }
            set
            {
                if (danteOut13_14Mode_3500 == value) return;

                danteOut13_14Mode_3500 = value;
                FireInputModeChangedEvent();
                SurfaceManager.Instance.InvokeMethod("SetInputModeDanteOut13", danteOut13_14Mode_3500);
            }
        }

        [Category("DANTE OUTPUTS")]
        [TypeConverter(typeof(EnumDescConverter))]
        [DisplayName("DANTE OUT 15/16 mode")]
        [OxygenIgnore(Product.XONE_92_Oem)]
        [OxygenIgnore(Product.XONE_93_Oem)]
        [OxygenIgnore(Product.Luce)]
        [OxygenIgnore(Product.Luce_XL)]
        public InputMode3500Dante15_16 DanteOut15_16Mode_3500
        {
            get { return danteOut15_16Mode_3500; }
            set
            {
                if (danteOut15_16Mode_3500 == value) return;

                danteOut15_16Mode_3500 = value;
                FireInputModeChangedEvent();
                // Last of the 36 _3500 setters. Refresh, CopyFrom and CompareTo each list every
                // field by hand, so a new mode needs a line in each of them.
                SurfaceManager.Instance.InvokeMethod("SetInputModeDanteOut15", danteOut15_16Mode_3500);
            }
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Internal, so other code in the assembly can also trigger the notification. The order is
        /// engine first, then InputModeChanged subscribers, then RefreshChannels to surfaces. Every
        /// setter calls this after storing its value and before sending its own Set… call.
        /// </summary>
        internal void FireInputModeChangedEvent()
        {
            // The engine singleton may be absent; in that case only subscribers and surfaces are
            // notified. When it is present, AudioInputModeChange receives this instance.
            if (AbstractEngine.Instance != null)
                AbstractEngine.Instance.AudioInputModeChange(this);
            // A null event means no subscribers; skipping the call avoids a
            // NullReferenceException.
            if (InputModeChanged != null)
                InputModeChanged();
            // Sent on every change with the argument 0, through the overload without a surface
            // argument.
            SurfaceManager.Instance.InvokeMethod("RefreshChannels", 0);
        }

        #endregion
    }
}
