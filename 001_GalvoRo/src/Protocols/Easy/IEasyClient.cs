/*
 * One disposable Easy client connection, with an identifier, owning server, subscriptions, async
 * command processing and a periodic Timer hook.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GalvoRo.Protocols.Easy
{
    public interface IEasyClient : IDisposable
    {
        string Guid { get; set; }
        bool ClosePending { get; }
        IEasyServer Parent { get; set; }
        IEnumerable<IEasyCommand> Subscribed { get; }
        Task Process(List<IEasyCommand> cmds);
        void Timer();
    }
}
