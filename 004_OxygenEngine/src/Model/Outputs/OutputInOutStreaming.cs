namespace OxygenEngine.Model.Outputs
{
    using OxygenProxy.Common;

    /// <pdtype>
    ///  <name>OutputInOutStreaming</name>
    ///  <category>OUTPUT</category>
    /// </pdtype>
    public class OutputInOutStreaming : Output
    {
        /// <summary>
        /// CTOR.
        /// </summary>
        /// <param name="name"></param>
        public OutputInOutStreaming(string name) : base(name)
        {
            this.SubCategory = "STREAMING";
        }

        ///<summary>
        /// Url for remote.
        ///</summary>
        public string RemoteURL
        {
            get;
            set;
        }

        ///<summary>
        /// Port for remote.
        ///</summary>
        public int RemotePort
        {
            get;
            set;
        }
    }
}
