/*
 * A range whose value is shown as a percentage of the range.
 */
namespace OxygenEngine.Model
{
    public class PercValue : RangeValue
    {
    }
}
