namespace OxygenEngine.Plugins.Display.DisplayPages.Interfaces
{
    /// <summary>
    /// Data that a page hands on to the next page that MenuDisplay shows (IDataBundlePage).
    /// </summary>
    public interface IDataBundle
    {
        int SnapshotNumber { get; set; }

        string SnapshotName { get; set; }
    }
}
