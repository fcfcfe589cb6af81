namespace OxygenEngine.Model.Monitoring
{
    public enum MonitoringMode
    {
        /// <summary>
        /// One Select
        /// </summary>
        one_sel = 1,
        /// <summary>
        /// Two Select
        /// </summary>
        two_sel = 2,
    }
}
