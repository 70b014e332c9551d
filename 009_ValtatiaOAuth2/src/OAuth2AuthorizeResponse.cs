/*
 * Holds the authorization code and state read from a sign-in redirect; the internal constructor
 * sets both once and the properties expose them read-only.
 */
namespace Valtatia.OAuth2.Core
{
    public class OAuth2AuthorizeResponse
    {
        private string _Code;

        public string Code
        {
            get
            {
                return _Code;
            }
        }
        private string _State;

        public string State
        {
            get
            {
                return _State;
            }
        }

        internal OAuth2AuthorizeResponse(string strCode, string strState)
        {
            _Code = strCode;
            _State = strState;
        }
    }
}
