/*
 * Carries a connection's server address and user name to event handlers; only code in this
 * assembly can construct it.
 */
using System;

namespace GrapeCity.QuaveRen.ArsClient
{
    public sealed class ArsConnectedEventArgs : EventArgs
    {
        public string Url { get; private set; }

        public string UserName { get; private set; }

        internal ArsConnectedEventArgs(string uri, string userName)
        {
            Url = uri;
            UserName = userName;
        }
    }
}
