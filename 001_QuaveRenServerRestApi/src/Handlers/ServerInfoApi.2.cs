/*
 * Answers GET api/serverinfo with the executing assembly's version string, its product name and a
 * fixed UI culture of "en-us". Responses are serialized with the base JSON settings.
 */
namespace QuaveRen.Server.RestApi.Handlers
{
  using System;
  using System.Linq;
  using System.Reflection;

  using Microsoft.Owin;

  using Newtonsoft.Json;

  using Owin.Routing;

  [RoutePrefix("api/serverinfo")]
  internal class ServerInfoApi : BaseApi
  {
    /// <inheritdoc />
    public ServerInfoApi(IOwinContext owinContext)
        : base(owinContext)
    {
    }

    /// Gets json serializer settings for response
    [ResponseSerializerSettings]
    public static JsonSerializerSettings JsonSettings
    {
      get
      {
        return BaseJsonSettings;
      }
    }

    [Route("/")]
    public object GetServerInfo()
    {
      // GetExecutingAssembly gives the assembly holding this handler, so the version and product
      // describe it and not the host process.
      var assembly = Assembly.GetExecutingAssembly();

      var version = assembly.GetName().Version;
      string versionString = version.ToString();

      var attributes = assembly.GetCustomAttributes(false);
      AssemblyProductAttribute productAttribute = (AssemblyProductAttribute)attributes.FirstOrDefault(x => x is AssemblyProductAttribute);
      // If the assembly has no AssemblyProductAttribute, FirstOrDefault yields null and the
      // product name becomes an empty string.
      string productName = productAttribute != null ? productAttribute.Product : string.Empty;

      string uiCulture = "en-us";
      return new { VersionString = versionString, ProductName = productName, UiCulture = uiCulture };
    }
  }
}
