/*
 * Names the GPIO mode kinds; on_off is 0, so it is the default value.
 */
namespace OxygenEngine.Model.Settings
{
    public enum GPIOModeCategory
    {
        on_off = 0,
        on = 1,
        off = 2,
        tb = 3,
        onair = 4,
        hook = 5
    }
}
