using System;

namespace OxygenProxy.Attributes
{
    /// <summary>
    /// Names the member whose value is the menu text of the tagged class's objects.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class PathDisplayMemberAttribute : Attribute
    {
        public PathDisplayMemberAttribute(string member)
        {
            this.Member = member;
        }

        public string Member { get; private set; }
    }
}
