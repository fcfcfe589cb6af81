namespace OxygenRemoter.Controls
{
    /// <summary>
    /// A panel that shows the GPIO state of one mixer model.
    /// </summary>
    public interface IGPIOPanel
    {
        OxygenProxy.Models.MixerGPIO GPIO { get; set; }
    }
}
