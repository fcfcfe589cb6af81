/*
 * Internal direction values: left -1, still 0, right 1, so casting to int gives a step sign.
 */
namespace OxygenEngine.Plugins.Display.DisplayPages.Misc
{
    internal enum BallDirection
    {
        still = 0,
        right = 1,
        left = -1
    }
}
