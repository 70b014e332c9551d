// Stand-in for the report server's actor facility (QuaveRen.Server.Implementation): the Akka actor
// system of SelsaLor (170, 171) that the server starts, and where its actors are found.
using System;
using Akka.Actor;

namespace QuaveRen.Server.Implementation
{
    public interface ISelsaLorFacility
    {
        ActorSystem ActorSystem { get; }
        void CancelRender(Guid requestId);
    }
}
