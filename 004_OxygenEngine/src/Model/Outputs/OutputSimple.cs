namespace OxygenEngine.Model.Outputs
{
    using OxygenProxy.Common;

    /// <pdtype>
    ///  <name>OutputSimple</name>
    ///  <category>OUTPUT</category>
    /// </pdtype>
    public class OutputSimple : Output
    {
        /// <summary>
        /// CTOR.
        /// </summary>
        /// <param name="name"></param>
        public OutputSimple(string name) : base(name)
        {

        }
    }
}
