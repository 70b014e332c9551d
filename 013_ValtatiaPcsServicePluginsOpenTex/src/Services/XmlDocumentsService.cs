/*
 * Asks the OpenText endpoint which documents are available for download and returns their IDs as
 * strings. It posts an empty body with the content type "application/HTTPstream" to BaseUri,
 * adding every header from the download config. A non-success status returns a failed Result that
 * carries the response body, status code and reason phrase. On success the XML is parsed and the
 * text of each DocID element under a Docs element is collected.
 */
using Valtatia.PcsServicePlugins.OpenText.Config;
using FluentResults;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;

namespace Valtatia.PcsServicePlugins.OpenText.Services;

public class XmlDocumentsService : IXmlDocumentsService
{
    public async Task<Result<List<string>>> GetDocumentIdsForDownload(
        DownloadConfig downloadConfig, 
        OpenTextConfig openTextConfig,
        HttpClient httpClient )
    {
        try
        {
            var content = new StringContent("", new UTF8Encoding(), "application/HTTPstream");

            var request = new HttpRequestMessage(HttpMethod.Post, openTextConfig.BaseUri)
            {
                Content = content
            };

            // HttpRequestHeaders.Add throws for invalid headers or for content headers such as
            // Content-Type; that exception is caught below and becomes a failed Result.
            foreach (var header in downloadConfig.XmlHeaders)
            {
                request.Headers.Add(header.Key, header.Value);
            }
    
            var response = await httpClient.SendAsync(request);

            if (!response.IsSuccessStatusCode)
            {
                string errorContent = await response.Content.ReadAsStringAsync();
                return Result.Fail($"Failed to get documents XML: {errorContent} Response Code: {response.StatusCode} ReasonPhrase: {response.ReasonPhrase}");
            }

            using var streamResult = await response.Content.ReadAsStreamAsync();
            using var moRead = XmlReader.Create(streamResult);
            var mobDoc = XElement.Load(moRead);
            // The pattern "//Docs/DocID" matches at any depth. For example,
            // <R><Docs><DocID>A1</DocID><DocID>B2</DocID></Docs></R> yields ["A1","B2"], and a
            // response with no matches yields an empty list that is still Ok.
            var documentElements = mobDoc.XPathSelectElements("//Docs/DocID").ToList();
            var edis = new List<string>();
            foreach (var documentElement in documentElements)
            {
                edis.Add(documentElement.Value);
            }
            return Result.Ok(edis);
        }
        catch(Exception ex)
        {
            // Any exception from sending, reading or parsing XML is returned as a failed Result
            // instead of being thrown.
            return Result.Fail(new ExceptionalError($" for interchange {{interchangeReference}}", ex));
        }

    }
}
