namespace OxygenEngine.Model
{
    /// <summary>
    /// A range value of a ratio or time setting, copied with RangeValue.Clone&lt;DoubleValue&gt;(); it behaves as its base.
    /// </summary>
    public class DoubleValue : RangeValue
    {
    }
}
