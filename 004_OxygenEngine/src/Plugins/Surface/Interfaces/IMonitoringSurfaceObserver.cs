/*
 * Observer for monitoring controls in two groups, Crm and St. Each group has press callbacks for
 * Pgm, Sub, Aux1, Aux2, Ext, Ext1, Ext2 and Spk buttons and, for both its Hdp and Spk gain knobs,
 * left and right turns, a press and a direct integer value; talkback buttons report press and
 * release by index.
 */
namespace OxygenEngine.Plugins.Surface.Interfaces
{
    public interface IMonitoringSurfaceObserver
    {
        void ButtonMonitoringCrmPgmPress();
        void ButtonMonitoringCrmSubPress();
        void ButtonMonitoringCrmAux1Press();
        void ButtonMonitoringCrmAux2Press();
        void ButtonMonitoringCrmExtPress();
        void ButtonMonitoringCrmExt1Press();
        void ButtonMonitoringCrmExt2Press();
        void ButtonMonitoringCrmSpkPress();
        void ButtonMonitoringStPgmPress();
        void ButtonMonitoringStSubPress();
        void ButtonMonitoringStAux1Press();
        void ButtonMonitoringStAux2Press();
        void ButtonMonitoringStExtPress();
        void ButtonMonitoringStExt1Press();
        void ButtonMonitoringStExt2Press();
        void ButtonMonitoringStSpkPress();
        void ButtonMonitoringTbPress(int tbIndex);
        void ButtonMonitoringTbRelease(int tbIndex);
        void KnobMonitoringCrmHdpGainLeft();
        void KnobMonitoringCrmHdpGainRight();
        /// <summary>
        /// The longPress default of false is taken from the type the call is made through, so a
        /// caller using this interface gets false even if an implementing class declares another
        /// default.
        /// </summary>
        void KnobMonitoringCrmHdpGainPress(bool longPress = false);
        void KnobMonitoringCrmHdpGainSet(int value);
        void KnobMonitoringCrmSpkGainLeft();
        void KnobMonitoringCrmSpkGainRight();
        void KnobMonitoringCrmSpkGainPress(bool longPress = false);
        void KnobMonitoringCrmSpkGainSet(int value);
        void KnobMonitoringStHdpGainLeft();
        void KnobMonitoringStHdpGainRight();
        void KnobMonitoringStHdpGainPress(bool longPress = false);
        void KnobMonitoringStHdpGainSet(int value);
        void KnobMonitoringStSpkGainLeft();
        void KnobMonitoringStSpkGainRight();
        void KnobMonitoringStSpkGainPress(bool longPress = false);
        void KnobMonitoringStSpkGainSet(int value);
    }
}
