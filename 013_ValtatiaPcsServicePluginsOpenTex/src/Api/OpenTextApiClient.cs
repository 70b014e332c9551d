using FluentResults;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Valtatia.PcsServicePlugins.OpenText.Config;
using Valtatia.PcsServicePlugins.OpenText.DataStructures;
using Valtatia.PcsServicePlugins.OpenText.Dto;
using Valtatia.PcsServicePlugins.OpenText.Services;

namespace Valtatia.PcsServicePlugins.OpenText.Api
{
    /// <summary>
    /// The trading-grid calls: list the mailbox, download each document, upload a response.
    /// </summary>
    public interface IOpenTextApiClient
    {
        Task<(List<EdiMessage>, List<IError>)> RetrieveEdiMessages(DownloadConfig downloadConfig);

        Task<Result> SendEdiAsync(IEdiResponse ediResponse, UploadConfig uploadConfig);
    }

    /// <summary>
    /// Every call is a POST to BaseUri whose action is set by the task's header parameters (the
    /// login headers are on the client). A document is downloaded by its ID in the "docid"
    /// header, at most MaxThreadsPerBatch at a time; a failed download or an unknown sender
    /// becomes an error and the others go on.
    /// </summary>
    public class OpenTextApiClient : IOpenTextApiClient
    {
        private const string MEDIA_TYPE = "application/HTTPstream";

        private readonly HttpClient _httpClient;
        private readonly IXmlDocumentsService _xmlDocumentsService;
        private readonly OpenTextConfig _openTextConfig;
        private readonly EdiMetaData _ediMetaData;

        public OpenTextApiClient(HttpClient httpClient, IXmlDocumentsService xmlDocumentsService, OpenTextConfig openTextConfig, EdiMetaData ediMetaData)
        {
            _httpClient = httpClient;
            _xmlDocumentsService = xmlDocumentsService;
            _openTextConfig = openTextConfig;
            _ediMetaData = ediMetaData;
        }

        public async Task<(List<EdiMessage>, List<IError>)> RetrieveEdiMessages(DownloadConfig downloadConfig)
        {
            var documentIds = await _xmlDocumentsService.GetDocumentIdsForDownload(downloadConfig, _openTextConfig, _httpClient);
            if (documentIds.IsFailed)
                return (new List<EdiMessage>(), documentIds.Errors.ToList());

            using var throttle = new SemaphoreSlim(Math.Max(1, downloadConfig.MaxThreadsPerBatch));
            var downloads = documentIds.Value.Select(async documentId =>
            {
                await throttle.WaitAsync();
                try
                {
                    var headers = new Dictionary<string, string>(downloadConfig.DownloadHeaders) { ["docid"] = documentId };
                    var (content, error) = await PostAsync(string.Empty, headers);
                    if (error != null)
                        return Result.Fail<EdiMessage>($"Failed to download OpenText document {documentId}: {error}");
                    return Result.Ok(new EdiMessage(content, _ediMetaData.CompaniesByEdiAddress, documentId));
                }
                catch (Exception ex)
                {
                    return Result.Fail<EdiMessage>(new ExceptionalError($"Failed to download OpenText document {documentId}", ex));
                }
                finally
                {
                    throttle.Release();
                }
            }).ToList();

            var results = await Task.WhenAll(downloads);
            return (results.Where(x => x.IsSuccess).Select(x => x.Value).ToList(), results.SelectMany(x => x.Errors).ToList());
        }

        public async Task<Result> SendEdiAsync(IEdiResponse ediResponse, UploadConfig uploadConfig)
        {
            try
            {
                var (_, error) = await PostAsync(ediResponse.ToString(), uploadConfig.UploadHeaders);
                return error == null ? Result.Ok() : Result.Fail($"Failed to upload EDI message {ediResponse.MessageNumber}: {error}");
            }
            catch (Exception ex)
            {
                return Result.Fail(new ExceptionalError($"Failed to upload EDI message {ediResponse.MessageNumber}", ex));
            }
        }

        private async Task<(string content, string error)> PostAsync(string body, Dictionary<string, string> headers)
        {
            using var request = new HttpRequestMessage(HttpMethod.Post, _openTextConfig.BaseUri)
            {
                Content = new StringContent(body, new UTF8Encoding(), MEDIA_TYPE)
            };
            foreach (var header in headers)
                request.Headers.Add(header.Key, header.Value);

            using var response = await _httpClient.SendAsync(request);
            var content = await response.Content.ReadAsStringAsync();
            return response.IsSuccessStatusCode
                ? (content, null)
                : (content, $"{content} Response Code: {response.StatusCode} ReasonPhrase: {response.ReasonPhrase}");
        }
    }
}
