/*
 * Command that carries a wait length in milliseconds, labelled "Delay" with the field shown as
 * "Duration (msec)".
 */
namespace OxygenProxy.Models.SmartKeys.Commands {
    using System.ComponentModel;

    [DisplayName("Delay")]
    public class DelayCommand : AbstractSmartKeyCommand {
        [DisplayName("Duration (msec)")]
        [Order(2)]
        public long DelayMsec { get; set; }
        public DelayCommand() { }
    }
}
