/*
 * Holds the two access codes, whether code entry is required and how long an accepted code keeps
 * the unlock, with copy and compare over the persisted fields.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel;

namespace OxygenEngine.Model.Settings
{
  public class AccessCodeSettings : AbstractMixerEntity
  {
    public AccessCodeSettings()
    {
      Code1 = "0000";
      Code2 = "0000";
      TimeoutMinutes = AccessCodeTimeout.min10;
      LastCodeInsert = DateTime.MinValue;
    }

    private bool enable;
    public bool Enable
    {
      get => enable;
      set
      {
        // Only a real change acts: turning on sets JustEnabled, and either direction resets
        // LastCodeInsert so any unlock expires at once.
        if (enable == value) return;
        enable = value;
        if (enable) JustEnabled = true;
        LastCodeInsert = DateTime.MinValue;
      }
    }
    public string Code1 { get; set; }
    public string Code2 { get; set; }

    [TypeConverter(typeof(EnumDescConverter))]
    [DisplayName("Unlock time")]
    public AccessCodeTimeout TimeoutMinutes { get; set; }

    [JsonIgnore]
    [Browsable(false)]
    public bool JustEnabled { get; set; }

    [JsonIgnore]
    public DateTime LastCodeInsert { get; set; }

    public void CorrectCodeInserted()
    {
      LastCodeInsert = GalvoRo.MonotonicClock.UtcNow;
    }

    public bool IsTimeOutElapsed()
    {
      // The timeout's integer value counts as minutes; with a value of 10 and a code accepted at
      // t, this returns true after t+10 min. After a reset to MinValue it returns true.
      if (LastCodeInsert.AddMinutes((int)TimeoutMinutes) < GalvoRo.MonotonicClock.UtcNow)
        return true;
      return false;
    }
    
    public void CopyFrom(AccessCodeSettings settings)
    {
      if (settings == null) return;
      // Goes through the Enable setter, so its side effects apply; JustEnabled and LastCodeInsert
      // are not copied.
      Enable = settings.Enable;
      Code1 = settings.Code1;
      Code2 = settings.Code2;
      TimeoutMinutes = settings.TimeoutMinutes;
    }

    public virtual bool CompareTo(AccessCodeSettings settings)
    {
      if (settings == null) return false;
      if (Enable != settings.Enable) return false;
      if (Code1 != settings.Code1) return false;
      if (Code2 != settings.Code2) return false;
      if (TimeoutMinutes != settings.TimeoutMinutes) return false;
      return true;
    }
  }

}
