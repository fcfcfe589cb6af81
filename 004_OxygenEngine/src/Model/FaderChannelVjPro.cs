/*
 * A fader channel variant, hidden from property browsing and marked PathIgnore, that sets IsVjPro
 * when constructed.
 */
using OxygenProxy;
using OxygenProxy.Common;
using System.ComponentModel;

namespace OxygenEngine.Model
{
    [Browsable(false)]
    [PathIgnore]
    public class FaderChannelVjPro : FaderChannel
    {
        public FaderChannelVjPro(int id) : base(id)
        {
            IsVjPro = true;
        }
    }
}
