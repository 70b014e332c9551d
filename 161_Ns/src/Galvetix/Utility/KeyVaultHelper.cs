/*
 * Reads one secret from the Azure Key Vault named in the constructor. ReadSecret gets a Key Vault
 * access token from CredentialHelper and passes it to ReadSecretWork. ReadSecretWork wraps the
 * token in a credential and fetches the secret with the Azure SecretClient. Every failure ends as
 * (false, empty string) instead of an exception.
 */
using System;
using System.Threading.Tasks;
using Ns.Common;
using Azure.Security.KeyVault.Secrets;
using Azure.Core;

namespace Galvetix.Utility
{
    public class KeyVaultHelper
    {
        private string vaultName = string.Empty;

        public KeyVaultHelper(string valutName)
        {
            this.vaultName = valutName;
        }

        /// <summary>
        /// 指定した名前のシークレットを取得する
        /// </summary>
        public async Task<(bool Success, string Value)> ReadSecret(string secretName)
        {
            try
            {
                var cred = new CredentialHelper();
                // If GetToken returns null, ?? default gives a tuple with a null token, which is
                // then passed on as an empty string.
                var (jwt, _) = await cred.GetToken(CledentialStoreTarget.KeyVault) ?? default;
                return await ReadSecretWork(jwt ?? "", secretName);
            }
            catch (Exception e)
            {
                NsLog.NsLogger.Error(e, "予期せぬエラーが発生しました。");
                return (false, string.Empty);

            }
        }

        private async Task<(bool Success, string Value)> ReadSecretWork(string accessToken, string secretName)
        {
            try
            {
                // The credential reports an expiry ten minutes from now, not one taken from the
                // token itself.
                var falseExpiresOn = DateTimeOffset.UtcNow.AddMinutes(10);
                var credential = new MsalTokenCredential(accessToken, falseExpiresOn);

                var client = new SecretClient(
                    new Uri($"https://{this.vaultName}.vault.azure.net/"),
                    credential
                );
                var secret = await client.GetSecretAsync(secretName);
                var secureString = secret.Value.Value;
                // A secret whose value is null or empty counts as a failure, so Success is true
                // only together with a non-empty value.
                if (string.IsNullOrEmpty(secureString))
                {
                    return (false, string.Empty);
                }
                return (true, secureString);
            }
            catch
            {
                // Errors here are returned as failure without being logged, unlike in ReadSecret.
                return (false, string.Empty);
            }
        }
    }


}
