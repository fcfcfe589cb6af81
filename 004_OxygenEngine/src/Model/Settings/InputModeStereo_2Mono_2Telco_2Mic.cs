/*
 * Input pairing modes numbered 0 to 3, each with a Description label for display.
 */
using System.ComponentModel;

namespace OxygenEngine.Model.Settings
{
  public enum InputModeStereo_2Mono_2Telco_2Mic : long
  {
    [Description("STEREO")]
    stereo = 0L,
    [Description("2 MONO")]
    twoMono,
    [Description("2 TELCO")]
    twoTelco,
    [Description("2 MIC")]
    twoMic,
  }
}
