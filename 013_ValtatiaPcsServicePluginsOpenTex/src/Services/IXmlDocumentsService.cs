using Valtatia.PcsServicePlugins.OpenText.Config;
using FluentResults;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace Valtatia.PcsServicePlugins.OpenText.Services;

/// <summary>
/// Reads the IDs of the documents waiting in the trading-grid mailbox.
/// </summary>
public interface IXmlDocumentsService
{
    Task<Result<List<string>>> GetDocumentIdsForDownload(DownloadConfig downloadConfig, OpenTextConfig openTextConfig, HttpClient httpClient);
}
