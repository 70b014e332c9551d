/*
 * Uploads and downloads files for one Azure Blob Storage container named by the current
 * environment, authenticating with a token from CredentialHelper wrapped in AccessTokenCredential.
 * Each public method builds a fresh credential and client per call, logs the outcome and reports
 * success as a bool. Any failure, including a missing token or a rejected container check,
 * therefore becomes false rather than an exception.
 */
using Azure;
using Azure.Core;
using Azure.Storage.Blobs;
using Azure.Storage.Blobs.Models;
using Ns.Common;
using System.IO;

namespace Ns.Utility;
public class BlobAccessHelper
{
    private readonly string _strageAccountName;
    private readonly string _containerName;
    private readonly string _blobEndPointUri;
    public BlobAccessHelper()
    {
        _strageAccountName = EnvironmentManager.Current.StorageName;
        _containerName = EnvironmentManager.Current.ContainerName;
        // The endpoint is fixed at construction, so later changes to EnvironmentManager.Current do
        // not affect this instance.
        _blobEndPointUri = "https://" + _strageAccountName + ".blob.core.windows.net";
    }
    public async Task<bool> DownloadFileToBlobAsync(string blobName, string downloadPath)
    {
        try
        {
            // Endpoint, container and blob name are joined by slashes; the download goes straight
            // to this blob with no container check.
            string blobUri = $"{_blobEndPointUri}/{_containerName}/{blobName}";
            var credential = await GetTokenCredential();

            BlobClient blobClient = new BlobClient(
                new Uri(blobUri),
                credential: credential,
                options: null);

            await blobClient.DownloadToAsync(downloadPath);
            NsLog.NsLogger.Info("ダウンロードに成功しました: " +
                "blobName=" + blobName +
                ": downloadPath=" + downloadPath);
            return true;
        }
        catch (Exception ex)
        {
            NsLog.NsLogger.Error(ex, "ダウンロードに失敗しました: " +
                "blobName=" + blobName +
                ": downloadPath=" + downloadPath);
            return false;
        }
    }

    public async Task<bool> UploadFileToBlobAsync(string filePath, string blobName, ContainerExistenceBehavior behavior)
    {
        try
        {
            var credential = await GetTokenCredential();
            BlobServiceClient blobServiceClient = new(new Uri(_blobEndPointUri), credential);
            BlobContainerClient container = blobServiceClient.GetBlobContainerClient(_containerName);

            // For these two behaviors the container is created first, and the switch below has no
            // case for them, so they never throw there.
            if (behavior == ContainerExistenceBehavior.CreateIfNotExists || behavior == ContainerExistenceBehavior.OverwriteIfExists)
            {
                // コンテナがない場合は作成（PublicAccess.None）
                await container.CreateIfNotExistsAsync(PublicAccessType.None);
            }

            try
            {
                // The result decides the two Error behaviors; a 400 from the service becomes an
                // InvalidOperationException naming account and container, which the outer catch
                // logs before returning false.
                bool exists = await container.ExistsAsync();

                switch (behavior)
                {
                    case ContainerExistenceBehavior.ErrorIfExists:
                        if (exists)
                            throw new InvalidOperationException("コンテナは既に存在します");
                        break;

                    case ContainerExistenceBehavior.ErrorIfNotExists:
                        if (!exists)
                            throw new InvalidOperationException("コンテナが存在しません");
                        break;
                }
            }
            catch (RequestFailedException ex) when (ex.Status == 400)
            {
                throw new InvalidOperationException(
                    $"リクエストが不正です: _strageAccountName={_strageAccountName}: _containerName={_containerName}");
            }

            BlobClient blob = container.GetBlobClient(blobName);
            using var stream = File.OpenRead(filePath);
            // overwrite: true replaces an existing blob of the same name whatever the behavior,
            // since the behavior only concerns the container.
            await blob.UploadAsync(stream, overwrite: true);


            NsLog.NsLogger.Info("アップロードに成功しました: " +
                "filePath=" + filePath +
                ": blobName=" + blobName);
            return true;
        }
        catch (Exception ex)
        {
            NsLog.NsLogger.Error(ex, "アップロードに失敗しました: " +
                "filePath=" + filePath +
                ": blobName=" + blobName);
            return false;
        }
    }

    /// <summary>
    /// Throws when no token is available; the callers' catch blocks then turn that into false after
    /// it has been logged here as well.
    /// </summary>
    private async Task<TokenCredential> GetTokenCredential()
    {
        try
        {
            var helper = new CredentialHelper();
            // A null result from GetToken (no account, re-login needed, or error) becomes an empty
            // string and is rejected below.
            var token = (await helper.GetToken(CledentialStoreTarget.Blob))?.Token ?? "";

            if (string.IsNullOrEmpty(token))
                throw new InvalidOperationException("アクセストークンがnullまたは空白です");

            return new AccessTokenCredential(token);
        }
        catch (Exception ex)
        {
            NsLog.NsLogger.Error(ex, "TokenCredentialへのラップ中にエラーが発生しました");
            throw;
        }
    }

    public enum ContainerExistenceBehavior
    {
        /// <summary>
        /// コンテナが存在していたらエラー
        /// </summary>
        ErrorIfExists,
        /// <summary>
        /// 上書き（MS推奨）
        /// </summary>
        OverwriteIfExists,
        /// <summary>
        /// コンテナが存在していなかったらエラー
        /// </summary>
        ErrorIfNotExists,
        /// <summary>
        /// 存在しなかったらコンテナを作る
        /// </summary>
        CreateIfNotExists
    }

}
