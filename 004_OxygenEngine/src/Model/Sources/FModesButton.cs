/*
 * Unlabeled and numbered by position from 0 to 12, so inserting a member renumbers every member
 * after it.
 */
namespace OxygenEngine.Model.Sources
{
    public enum FModesButton
    {
        none,tb,comp,ducking,eq,hook,hold, bt_pair, tb1,tb2,tb1_2,tb3,tb4
    }
}
