namespace OxygenEngine.Model
{
    /// <summary>
    /// A range value of a threshold setting, copied with RangeValue.Clone&lt;PercValue&gt;(); it behaves as its base.
    /// </summary>
    public class PercValue : RangeValue
    {
    }
}
