/*
 * Divides sixteen fader channels into four groups of four. Each channel has its own Category
 * attribute, so a property grid shows sections "Channel 1" through "Channel 16". Every group
 * derives from one empty base type, which lets code hold any of them through a single type. The
 * channel properties are plain auto-properties that stay null until something assigns them.
 */
using OxygenProxy.Common;
using System.ComponentModel;

namespace OxygenEngine.Model
{
    /// <summary>
    /// This base type has no members and only gives the four groups a common type.
    /// </summary>
    public class FaderChannelGroup
    {
    }

    /// <summary>
    /// This group holds channels 1 to 4, and each category label matches its property's number.
    /// </summary>
    public class FaderChannelGroup1 : FaderChannelGroup
    {
        [Category("Channel 1")]
        public FaderChannel FaderChannel1
        {
            get;
            set;
        }

        [Category("Channel 2")]
        public FaderChannel FaderChannel2
        {
            get;
            set;
        }

        [Category("Channel 3")]
        public FaderChannel FaderChannel3
        {
            get;
            set;
        }

        [Category("Channel 4")]
        public FaderChannel FaderChannel4
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Numbering continues at 5 instead of restarting, so channel numbers and categories stay
    /// unique across all groups.
    /// </summary>
    public class FaderChannelGroup2 : FaderChannelGroup
    {
        [Category("Channel 5")]
        public FaderChannel FaderChannel5
        {
            get;
            set;
        }

        [Category("Channel 6")]
        public FaderChannel FaderChannel6
        {
            get;
            set;
        }

        [Category("Channel 7")]
        public FaderChannel FaderChannel7
        {
            get;
            set;
        }

        [Category("Channel 8")]
        public FaderChannel FaderChannel8
        {
            get;
            set;
        }
    }

    /// <summary>
    /// This group holds channels 9 to 12.
    /// </summary>
    public class FaderChannelGroup3 : FaderChannelGroup
    {
        [Category("Channel 9")]
        public FaderChannel FaderChannel9
        {
            get;
            set;
        }

        [Category("Channel 10")]
        public FaderChannel FaderChannel10
        {
            get;
            set;
        }

        [Category("Channel 11")]
        public FaderChannel FaderChannel11
        {
            get;
            set;
        }

        [Category("Channel 12")]
        public FaderChannel FaderChannel12
        {
            get;
            set;
        }
    }

    /// <summary>
    /// This last group holds channels 13 to 16, so adding a channel would need a new group type.
    /// </summary>
    public class FaderChannelGroup4 : FaderChannelGroup
    {
        [Category("Channel 13")]
        public FaderChannel FaderChannel13
        {
            get;
            set;
        }

        [Category("Channel 14")]
        public FaderChannel FaderChannel14
        {
            get;
            set;
        }

        [Category("Channel 15")]
        public FaderChannel FaderChannel15
        {
            get;
            set;
        }

        [Category("Channel 16")]
        public FaderChannel FaderChannel16
        {
            get;
            set;
        }
    }
}
