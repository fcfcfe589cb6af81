/*
 * Display energy-saving timeouts, from never to four hours, numbered 0 to 4 and labelled through
 * Description attributes.
 */
using System.ComponentModel;

namespace OxygenEngine.Model.Settings
{
  public enum DisplayEnergySavingValue : long
  {
    [Description("NEVER")]
    never = 0L,
    [Description("1h")]
    _1h,
    [Description("2h")]
    _2h,
    [Description("3h")]
    _3h,
    [Description("4h")]
    _4h,
  }
}
