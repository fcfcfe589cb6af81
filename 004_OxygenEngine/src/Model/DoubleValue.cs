/*
 * A range whose value is shown as a plain number.
 */
namespace OxygenEngine.Model
{
    public class DoubleValue : RangeValue
    {
    }
}
