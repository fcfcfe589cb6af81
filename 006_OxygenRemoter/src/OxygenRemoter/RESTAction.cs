namespace OxygenRemoter
{
    /// <summary>
    /// What an editor does with the item it is opened on: nothing yet, add a new one, edit or
    /// delete the given one.
    /// </summary>
    public enum RESTAction
    {
        None,
        Add,
        Edit,
        Delete
    }
}
