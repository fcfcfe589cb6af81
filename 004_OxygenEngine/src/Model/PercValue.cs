<<<<<<< HEAD
namespace OxygenEngine.Model
{
    /// <summary>
    /// A range value of a threshold setting, copied with RangeValue.Clone&lt;PercValue&gt;(); it behaves as its base.
    /// </summary>
=======
/*
 * A range whose value is shown as a percentage of the range.
 */
namespace OxygenEngine.Model
{
>>>>>>> engine-model
    public class PercValue : RangeValue
    {
    }
}
