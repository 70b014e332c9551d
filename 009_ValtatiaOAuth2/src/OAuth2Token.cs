/*
 * Holds an access, refresh and identity token with their type and UTC expiry. Converts them to and
 * from JSON through Newtonsoft, under the snake_case names in the JsonProperty attributes. The
 * provider classes' token methods build it, and Serialize and Deserialize let it be kept as a
 * string and rebuilt later.
 */
using System;
using Newtonsoft.Json;

namespace Valtatia.OAuth2.Core
{
    public class OAuth2Token
    {
        private string _AccessToken;
        [JsonProperty("access_token")]
        public string AccessToken
        {
            get { return _AccessToken; }
            set { _AccessToken = value; }
        }

        private string _RefreshToken;
        [JsonProperty("refresh_token")]
        public string RefreshToken
        {
            get { return _RefreshToken; }
            set { _RefreshToken = value; }
        }

        private string _IdentityToken;
        [JsonProperty("id_token")]
        public string IdentityToken
        {
            get { return _IdentityToken; }
            set { _IdentityToken = value; }
        }

        private string _TokenType;
        [JsonProperty("token_type")]
        public string TokenType
        {
            get { return _TokenType; }
            set { _TokenType = value; }
        }

        /// <summary>
        /// Nullable, so JSON without expiry_utc deserializes to no expiry instead of
        /// DateTime.MinValue.
        /// </summary>
        private DateTime? _ExpiryUtc;
        [JsonProperty("expiry_utc")]
        public DateTime? ExpiryUtc
        {
            get { return _ExpiryUtc; }
            set { _ExpiryUtc = value; }
        }

        /// <summary>
        /// Returns null when strJson is the JSON literal null.
        /// </summary>
        public static OAuth2Token Deserialize(string strJson)
        {
            return JsonConvert.DeserializeObject<OAuth2Token>(strJson);
        }

        public string Serialize()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
