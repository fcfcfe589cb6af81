/*
 * Internal vertical movement states with values 0 to 4; still is zero.
 */
namespace OxygenEngine.Plugins.Display.DisplayPages.Misc
{
    internal enum MovementEnumY
    {
        still = 0,
        forward = 1,
        backwards = 2,
        fast_forward = 3,
        fast_backwards = 4
    }
}
