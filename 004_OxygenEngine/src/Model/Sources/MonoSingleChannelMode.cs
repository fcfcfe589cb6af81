namespace OxygenEngine.Model.Sources
{
    /// <summary>
    /// If default mode mono, select the channel mode.
    /// 
    /// both: L+R
    /// 
    /// only_left: L
    /// 
    /// only_right: R
    /// </summary>
    public enum MonoSingleChannelMode
    {
        both=0,
        only_left,
        only_right
    }
}
