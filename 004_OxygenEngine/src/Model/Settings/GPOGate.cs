/*
 * Numbers the gates implicitly from gpo1 = 1 up to gpo3_2 = 17; no member is 0, and inserting one
 * shifts every later code.
 */
namespace OxygenEngine.Model.Settings
{
    public enum GPOGate
    {
        gpo1 = 1,
        gpo2,
        studio,
        guest,
        gpo3,
        mic2,
        mic3,
        mic4,
        mic5,
        mic6,
        mic7,
        mic8,
        gpo1_2,
        gpo2_2,
        studio_2,
        guest_2,
        gpo3_2,
    }
}
