using System;
using System.Threading.Tasks;
using Valtatia.OAuth2.Core;
using Xero.NetStandard.OAuth2.Api;

namespace Valtatia.PcsServicePlugins.PosXeroSalesUpload.Internal
{
	/// <summary>
	/// The accounting API for one organisation (tenant), called with the stored OAuth2 token, which is
	/// renewed with its refresh token when it has run out.
	/// </summary>
	internal class XeroApi
	{
		private readonly XeroOAuth2KeyStore _keyStore;

		public XeroApi(string tenantId, XeroOAuth2KeyStore keyStore)
		{
			TenantID = tenantId;
			_keyStore = keyStore;
			AccountingApi = new AccountingApi(keyStore.ApiUrl);
		}

		public string TenantID { get; }

		public string AccessToken => _keyStore.Token?.AccessToken;

		public AccountingApi AccountingApi { get; }

		/// <summary>False when there is no usable token.</summary>
		public async Task<bool> ConnectToXero()
		{
			try
			{
				return await CheckAndRenewTokenAsync();
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Renews the token when it has run out, or runs out within a minute; false when no token
		/// comes back.
		/// </summary>
		public async Task<bool> CheckAndRenewTokenAsync()
		{
			OAuth2Token token = _keyStore.Token;
			if (token == null)
				return false;
			if (token.ExpiryUtc.HasValue && token.ExpiryUtc.Value > DateTime.UtcNow.AddMinutes(1))
				return true;

			OAuth2Xero oauth = new OAuth2Xero { ClientID = _keyStore.ClientID, ClientSecret = _keyStore.ClientSecret };
			if (!string.IsNullOrEmpty(_keyStore.TokenUrl))
				oauth.TokenUri = new Uri(_keyStore.TokenUrl);
			OAuth2Token renewed = await oauth.RefreshTokenAsync(token.RefreshToken);
			if (string.IsNullOrEmpty(renewed?.AccessToken))
				return false;
			renewed.RefreshToken = renewed.RefreshToken ?? token.RefreshToken;
			_keyStore.SaveToken(renewed);
			return true;
		}

		/// <summary>Makes one API call.</summary>
		public Task<T> Run<T>(Func<Task<T>> call) => call();
	}
}
