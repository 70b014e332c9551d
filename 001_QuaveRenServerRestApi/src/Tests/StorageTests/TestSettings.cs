/*
 * Fixes the test server port and the localhost API URL clients use.
 */
namespace QuaveRen.Server.RestApi.Tests.StorageTests
{
    internal static class TestSettings
    {
        public const int ServerPort = 9904;
        public static readonly string DocsEndpoint = string.Format("http://localhost:{0}/api", ServerPort);
    }
}
