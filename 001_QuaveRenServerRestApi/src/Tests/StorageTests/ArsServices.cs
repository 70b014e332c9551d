/*
 * Bundles license, auditing and security services that tests hand to Tools.CreateDb and
 * Tools.StartHttpServer.
 */
using QuaveRen.Server.Auditing;
using QuaveRen.Server.Licensing;
using QuaveRen.Server.Security;
using QuaveRen.Server.Servicing;
using Moq;

namespace QuaveRen.Server.RestApi.Tests.StorageTests
{
    internal sealed class ArsServices
    {
        public ILicenseManager LicenseManager;
        public IAuditingService AuditingService;
        public ISecurityProvider SecurityProvider;
    }
}
