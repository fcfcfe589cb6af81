/*
 * Subtype of BusSingleSelection with no members of its own; all its behaviour is inherited.
 */
namespace OxygenEngine.Model
{
    public class BusSingleSelectionDirectOut : BusSingleSelection
    {
        public BusSingleSelectionDirectOut(string name) : base(name)
        {
        }
    }
}
