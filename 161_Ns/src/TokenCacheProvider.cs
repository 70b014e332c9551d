/*
 * Persists the MSAL token cache to a per-user file under local application data so silent sign-in
 * can survive restarts. EnableSerialization binds a cache to that file once per process, and
 * DeleteCache removes the same file to force a fresh login.
 */
using Microsoft.Identity.Client;
using Microsoft.Identity.Client.Extensions.Msal;
using Ns.Common;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public static class TokenCacheProvider
{
    private static MsalCacheHelper? _cacheHelper;

    public static void EnableSerialization(ITokenCache tokenCache)
    {
        // Only the first call registers a cache; later calls, even with a different ITokenCache,
        // return without registering it.
        if (_cacheHelper != null) return;

        string userHash = GetUserHash(); // ユーザー識別用ハッシュ
        string cachePath = GetCachePath(); // キャッシュ保存先

        Directory.CreateDirectory(cachePath);
        var storageProps = new StorageCreationPropertiesBuilder(
            $"msal_cache_{userHash}.dat",
            cachePath
        ).Build();

        // .Result blocks the calling thread until the helper has been created.
        _cacheHelper = MsalCacheHelper.CreateAsync(storageProps).Result;
        _cacheHelper.RegisterCache(tokenCache);
    }

    private static string GetUserHash()
    {
        // Hashing keeps the user name out of the file name; without an RDP user name the fixed
        // fallback is hashed, so all such sessions share one file.
        string user = NsSystem.GetRdpUserName() ?? "|NsNext";
        using var sha = SHA256.Create();
        return BitConverter.ToString(
            sha.ComputeHash(Encoding.UTF8.GetBytes(user))
        ).Replace("-", "").ToLower();
    }

    private static string GetCachePath()
    {
        return Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            "Shalf",
            "MsalCache"
        );
    }

    public static void DeleteCache()
    {
        // Built the same way as in EnableSerialization so it targets the file that helper writes.
        string filePath = Path.Combine(
            GetCachePath(),
            $"msal_cache_{GetUserHash()}.dat"
        );

        if (File.Exists(filePath))
        {
            File.Delete(filePath);
        }
        NsLog.NsLogger.Info("MSALキャッシュを削除しました（強制ログイン用）");
    }
}
