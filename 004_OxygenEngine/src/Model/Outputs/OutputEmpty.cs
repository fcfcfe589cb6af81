namespace OxygenEngine.Model.Outputs
{
    using System.ComponentModel;
    using OxygenProxy;

    /// <pdtype>
    ///  <name>OutputEmpty</name>
    ///  <category>OUTPUT</category>
    /// </pdtype>
    [Browsable(false)]
    [PathIgnore]
    public class OutputEmpty : Output
    {
        /// <summary>
        /// CTOR.
        /// </summary>
        /// <param name="name"></param>
        public OutputEmpty(string name) : base(name)
        {

        }
    }
}
