/*
 * SignalR hub through which clients ask for worker information. It sends a request to the agent
 * watcher actor in the facility's actor system and returns the reply to the calling client.
 */
using System;
using System.Threading.Tasks;
using QuaveRen.Server.Implementation;
using QuaveRen.Server.Servicing;
using Akka.Actor;
using Microsoft.AspNet.SignalR;
using SelsaLor.Facade.Messages;

namespace QuaveRen.Server.RestApi
{
    public class MonitorHub: Hub
    {
        readonly ISelsaLorFacility _selsaLor;

        public MonitorHub(ISelsaLorFacility selsaLor)
        {
            if (selsaLor == null)
            {
                throw new ArgumentNullException(nameof(selsaLor));
            }

            _selsaLor = selsaLor;
        }

        public async Task<object> RequestWorkers()
        {
            var sel = ArsActors.SelectAgentWatcher(_selsaLor.ActorSystem);

            // Ask waits up to five seconds; with no reply, the task faults and the error reaches
            // the client's call.
            return await sel.Ask(new WorkersInfoRequest(), TimeSpan.FromSeconds(5));
        }
    }
}
