/*
 * Declares an output that implements IOutputFixedBus and IOutputTelBt, and overrides the selected
 * bus guid only to hide it from JSON serialization and property grids.
 */
namespace OxygenEngine.Model.Outputs
{
    using System;
    using System.ComponentModel;
    using System.Text.Json.Serialization;
    using OxygenProxy;

    [Path("TEL/BT")]
    [PathIgnore]
    public class OutputTelBtSimple : Output, IOutputFixedBus, IOutputTelBt
    {
        /// <summary>
        /// CTOR.
        /// </summary>
        /// <param name="name"></param>
        public OutputTelBtSimple(string name) : base(name)
        {

        }

        /// <summary>
        /// Guid of selected bus.
        /// </summary>
        [JsonIgnore]
        [Browsable(false)]
        public override string SelectedBus_guid
        {
            // Both accessors pass straight through to the base property, so the override exists
            // only to carry the attributes above.
            get { return base.SelectedBus_guid; }
            set { base.SelectedBus_guid = value; }
        }
    }
}
