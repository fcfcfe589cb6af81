/*
 * Subclass of SourceStreamInO3kPlus that only passes its name to the base constructor.
 */
using OxygenProxy;

namespace OxygenEngine.Model.Sources
{
    public class SourceStreamIn : SourceStreamInO3kPlus
    {
        public SourceStreamIn(string name) : base(name)
        {
        }
    }
}
