/*
 * Bundles license, auditing and security services as public fields, left null by the constructor,
 * so callers assign the ones they need.
 */
using QuaveRen.Server.Auditing;
using QuaveRen.Server.Licensing;
using QuaveRen.Server.Security;

namespace QuaveRen.Server.RestApi.Tests.StorageTests
{
  /// <summary>
  /// Top level services of QuaveRen Server
  /// </summary>
  internal sealed class ArsServices
  {
    public ILicenseManager LicenseManager;
    public IAuditingService AuditingService;
    public ISecurityProvider SecurityProvider;

    public ArsServices()
    {
    }
  }

}
