/*
 * Three states numbered by position: off 0, which is the default, blinking 1 and on 2.
 */
namespace OxygenEngine.Model.Sources
{
    public enum GpioState
    {
        off,blinking,on
    }
}
