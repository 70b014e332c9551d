/*
 * Sets two installer properties to net.tcp addresses on port 4040 built from this machine's short
 * host name. The data string names which properties receive the storage address and the controller
 * address.
 */
using System;
using Microsoft.Deployment.WindowsInstaller;

namespace Custom
{
    public class BaseAddresses : Custom
    {
        private const string DefaultStorageBaseAddress = "net.tcp://{0}:4040/StorageService";
        private const string DefaultControllerBaseAddress = "net.tcp://{0}:4040/ControllerService";

        [CustomAction]
        public static ActionResult InitializeBaseAddresses(Session session)
        {
            return Execute(session, "InitializeBaseAddresses", DoInitializeBaseAddresses);
        }

        private static void DoInitializeBaseAddresses(Session session, string data)
        {
            var ps = data.Split(';');
            var storagePropertyName = ps[0];
            var controllerPropertyName = ps[1];
            var hostEntry = System.Net.Dns.GetHostEntry(System.Net.Dns.GetHostName());
            var hostName = DomainHelper.CutDomainName(hostEntry.HostName);
            session[storagePropertyName] = string.Format(DefaultStorageBaseAddress, hostName);
            session[controllerPropertyName] = string.Format(DefaultControllerBaseAddress, hostName);
        }
    }
}
