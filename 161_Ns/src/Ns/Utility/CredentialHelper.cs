/*
 * Fetches access tokens silently from an MSAL public client application for one of several
 * resource targets, returning null instead of throwing when no cached account or token is
 * available so callers decide how to react.
 */
using Microsoft.Identity.Client;
using Ns.Common;

namespace Ns.Utility;

public class CredentialHelper
{
    /// <summary>
    /// Shared by all instances; SetApp must run before GetToken, otherwise the dereference below
    /// fails and the last catch returns null.
    /// </summary>
    private static IPublicClientApplication? _app;

    public static void SetApp(IPublicClientApplication app)
    {
        _app = app ?? throw new ArgumentNullException(nameof(app));
    }

    public async Task<(string Token, DateTimeOffset Expires)?> GetToken(CledentialStoreTarget target = CledentialStoreTarget.Database)
    {
        // An unknown target throws here, outside the try, so it reaches the caller.
        string[] scopes = target switch
        {
            CledentialStoreTarget.Database => ["https://database.windows.net/.default"],
            CledentialStoreTarget.Graph => ["user.read", "User.ReadBasic.All", "Directory.Read.All", "offline_access"],
            CledentialStoreTarget.Blob => ["https://storage.azure.com/.default"],
            CledentialStoreTarget.KeyVault => ["https://vault.azure.net/.default"],
            _ => throw new ArgumentOutOfRangeException(nameof(target))
        };

        try
        {
            var accounts = await _app!.GetAccountsAsync();
            // Only the first cached account is used.
            var account = accounts.FirstOrDefault();
            if (account == null)
            {
                NsLog.NsLogger.Warn("MSALキャッシュにアカウントが存在しません。");
                return null;
            }

            var result = await _app!
                .AcquireTokenSilent(scopes, account)
                .ExecuteAsync();

            return (result.AccessToken, result.ExpiresOn);
        }
        catch (MsalUiRequiredException)
        {
            NsLog.NsLogger.Warn($"{target} トークンはキャッシュに存在しません。再ログインが必要です。");
            return null;
        }
        catch (Exception ex)
        {
            NsLog.NsLogger.Error(ex, "GetStoredToken で予期せぬエラー");
            return null;
        }
    }
}
