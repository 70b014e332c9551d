using System;
using PlantControlSystem.Service.DataContracts;
using Valtatia.OAuth2.Core;

namespace Valtatia.PcsServicePlugins.PosXeroSalesUpload.Internal
{
	/// <summary>
	/// The Xero connection PCS Manager stored in the PCS config: the OAuth2 token (JSON, key
	/// "XeroOAuth2Token"), the app's client id and secret, and the addresses of the token endpoint
	/// and of the accounting API (empty: Xero's own).
	/// </summary>
	internal class XeroOAuth2KeyStore
	{
		private const string TOKEN_KEY = "XeroOAuth2Token";

		private readonly IPluginConfigService _config;
		private readonly IPluginLoggerService _logger;

		public XeroOAuth2KeyStore(IPluginConfigService config, IPluginLoggerService logger)
		{
			_config = config;
			_logger = logger;
			string rawToken = config[TOKEN_KEY];
			try
			{
				Token = string.IsNullOrEmpty(rawToken) ? null : OAuth2Token.Deserialize(rawToken);
			}
			catch (Exception x)
			{
				_logger?.LogError("The stored Xero OAuth2 token could not be read.", x);
			}
		}

		public OAuth2Token Token { get; private set; }

		public string ClientID => _config["XeroOAuth2ClientID"];

		public string ClientSecret => _config["XeroOAuth2ClientSecret"];

		public string TokenUrl => _config["XeroOAuth2TokenUrl"];

		public string ApiUrl => string.IsNullOrEmpty(_config["XeroApiUrl"]) ? "https://api.xero.com/api.xro/2.0" : _config["XeroApiUrl"];

		/// <summary>Keeps a renewed token, in memory and in the PCS config.</summary>
		public void SaveToken(OAuth2Token token)
		{
			Token = token;
			_config.set_PcsConfigValue(TOKEN_KEY, token.Serialize());
		}
	}
}
