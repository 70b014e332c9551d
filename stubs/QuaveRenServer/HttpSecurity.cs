// Stand-in for the report server's HttpSecurity (QuaveRen.Server), which reserves the HTTP URL of
// the port for the service account on Windows (netsh http add urlacl). HttpListener needs no such
// reservation here, so there is nothing to do.
using System;

namespace QuaveRen.Server
{
    public static class HttpSecurity
    {
        [Obsolete("The URL reservation is made by the installer.")]
        public static void ElevatePrivileges(int port, bool suppressDeprecationWarning)
        {
        }
    }
}
