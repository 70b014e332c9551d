namespace QuaveRen.Server.RestApi.Tests.StorageTests
{
  /// <summary>
  /// Used in test methods
  /// </summary>
  internal static class TestSettings
  {
    /// <summary>HTTP port for HTTP Server</summary>
    public const int ServerPort = 9904;

    /// <summary>HTTP URL for HTTP Server</summary>
    public static readonly string DocsEndpoint = string.Format("http://localhost:{0}/api", ServerPort);
  }
}
