namespace OxygenProxy.Models
{
    /// <summary>
    /// A user action on a web surface control.
    /// </summary>
    public enum WebSurfaceEventType
    {
        Press,
        Release,
        LongPress,
        Left,
        Right,
        ValueChange
    }
}
