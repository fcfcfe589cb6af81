<<<<<<< HEAD
namespace OxygenEngine.Model
{
    /// <summary>
    /// A range value of a ratio or time setting, copied with RangeValue.Clone&lt;DoubleValue&gt;(); it behaves as its base.
    /// </summary>
=======
/*
 * A range whose value is shown as a plain number.
 */
namespace OxygenEngine.Model
{
>>>>>>> engine-model
    public class DoubleValue : RangeValue
    {
    }
}
