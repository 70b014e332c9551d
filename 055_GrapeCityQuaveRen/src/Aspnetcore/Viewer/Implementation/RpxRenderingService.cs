/*
 * Handles SectionReport and SectionDocument reports for the viewer. RenderDocument applies
 * parameters and runs the report, Export writes PDF, XLS, RTF or TIFF, and RenderHtmlView produces
 * per-page HTML plus a JSON table of contents. During HTML export, the nested OutputHtml receives
 * each piece the exporter emits: it rewrites anchors, stores pages and images through
 * getOutStreamFn, and records bookmark hrefs from the exporter's TOC markup. After the export
 * returns, RenderHtmlView copies those ids into the bookmark tree taken from the document.
 * GetReportInfo and ParameterValues describe parameters as anonymous objects for the client.
 */
using System;
using System.IO;
using System.Linq;
using GrapeCity.QuaveRen.Export.Excel.Section;
using GrapeCity.QuaveRen.Export.Html.Section;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Aspnetcore.Viewer.Services;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Export.Html;
using GrapeCity.QuaveRen.Export.Html.Page;
using GrapeCity.QuaveRen.Export.Image.Tiff.Section;
using GrapeCity.QuaveRen.Export.Pdf.Section;
using GrapeCity.QuaveRen.Export.Text.Page;
using GrapeCity.QuaveRen.Export.Word.Section;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.SectionReportModel;
using Newtonsoft.Json;

namespace GrapeCity.QuaveRen.Aspnetcore.Viewer.Implementation
{
    internal class RpxRenderingService
    {
        public void RenderHtmlView(
            SectionDocument document,
            Func<StreamSettings, Stream> getOutStreamFn,
            ExportSettings exportSettings,
            Action onPageRendered)
        {
            var output = new OutputHtml(getOutStreamFn)
            {
                OnPageRendered = onPageRendered
            };

            // Galley mode turns multi-page output off; page margins are always included.
            var options = new HtmlExport
            {
                MultiPage = !exportSettings.GalleyMode,
                IncludePageMargins = true
            };
            // The export must complete before the loop below, because IdsToBookmarks is filled
            // only when OutputHtml receives the Toc output.
            options.Export(document, output, "");

            var toc = Aspnet.Viewer.Implementation.Extensions.TocExtensions.ExtractBookmarks(document);
            foreach (var kv in output.IdsToBookmarks)
            {
                // Keys are backslash-separated bookmark paths, and each part must equal a kid's
                // Name exactly. Example: "Region\City" moves to the top-level kid "Region", then
                // to its kid "City".
                var keyParts = kv.Key.Split('\\');
                var node = toc;
                var wasBreak = false;
                foreach (var part in keyParts)
                {
                    var newNode = node.Kids.Where(kid => kid.Name == part).FirstOrDefault();
                    // A path with any unmatched part is skipped, so no node receives an id for it.
                    if (newNode == null)
                    {
                        wasBreak = true;
                        break;
                    }

                    node = newNode;
                }

                if (!wasBreak)
                {
                    var id = kv.Value;
                    // Example: an href of "#b12" becomes "b12", matching the id attribute that
                    // OutputHtmlData adds to page anchors.
                    if (!string.IsNullOrEmpty(id) && id.StartsWith("#"))
                    {
                        id = id.Substring(1);
                    }

                    node.Id = id;
                }
            }
            // The .toc.json stream is requested only when the tree has at least one top-level
            // bookmark.
            if (toc.Kids.Count > 0)
            {
                // Disposal order is JSON writer, stream writer, then stream, so all text is
                // flushed before the stream closes.
                using (var tocStream = getOutStreamFn(new StreamSettings("application/json", ".toc.json")))
                using (var writer = new StreamWriter(tocStream))
                using (var jsonWriter = new JsonTextWriter(writer))
                {
                    JsonSerializer.Create().Serialize(jsonWriter, toc);
                }
            }
        }

        /// <summary>
        /// Receives each output that HtmlExport produces. Page and image counters start at zero for
        /// every RenderHtmlView call, because each call creates a new instance.
        /// </summary>
        private class OutputHtml : IOutputHtml
        {
            private readonly Func<StreamSettings, Stream> _getStream;
            public Action OnPageRendered;

            public OutputHtml(Func<StreamSettings, Stream> getStream)
            {
                _getStream = getStream;
            }

            private int _pagesCount;
            private int _imagesCount;

            /// <summary>
            /// Maps the TOC link text, a backslash-separated bookmark path, to its href. Cleared
            /// and rebuilt whenever Toc output arrives.
            /// </summary>
            public readonly Dictionary<string, string> IdsToBookmarks = new Dictionary<string, string>();

            public string OutputHtmlData(HtmlOutputInfoArgs info)
            {
                if (info.OutputKind == HtmlOutputKind.Document)
                {
                    var str = string.Empty;
                    using (var sr = new StreamReader(info.OutputStream))
                    {
                        str = sr.ReadToEnd();
                    }

                    // Merges an empty named anchor and the following nobr element, and adds an id
                    // equal to the name so fragment ids point at an element. Example: <a name="x">
                    // </a> <nobr>Hi</nobr> becomes <a name="x" id="x"></a><nobr>Hi</nobr>. Because
                    // the pattern uses no Singleline option, matches cannot span line breaks
                    // inside the name or the nobr text.
                    var modifiedHtml = System.Text.RegularExpressions.Regex.Replace(
                        str,
                        "<a name=\"(.*?)\">\\s*</a>\\s*<nobr>(.*?)</nobr>",
                        "<a name=\"$1\" id=\"$1\"></a><nobr>$2</nobr>");

                    var data = System.Text.Encoding.UTF8.GetBytes(modifiedHtml);
                    // Pre-increment numbers pages from one: "_page1.html", "_page2.html", and so
                    // on.
                    using (var outputStream = _getStream(new StreamSettings("text/html",
                        string.Format("_page{0}.html", ++_pagesCount))))
                    {
                        outputStream.Write(data, 0, data.Length);
                    }

                    // Raised after each page stream has been written and disposed.
                    OnPageRendered?.Invoke();
                }
                else if (info.OutputKind == HtmlOutputKind.Jpeg || info.OutputKind == HtmlOutputKind.Png)
                {
                    // Post-increment names images "0", "1" and so on. The same string names the
                    // stream and is returned to the exporter.
                    var id = (_imagesCount++).ToString();

                    var imageMime = info.OutputKind == HtmlOutputKind.Jpeg ? "image/jpeg" : "image/png";
                    var settings = new StreamSettings(imageMime, id);
                    using (var outputStream = _getStream.Invoke(settings))
                    {
                        info.OutputStream.CopyTo(outputStream);
                    }
                    return id;
                }
                else if (info.OutputKind == HtmlOutputKind.Toc)
                {
                    string tocStr = string.Empty;
                    using (var sr = new StreamReader(info.OutputStream))
                    {
                        tocStr = sr.ReadToEnd();
                    }
                    // For each list item, group 1 is the href and group 2 is the link text. A
                    // later entry with the same text overwrites an earlier one.
                    var matches = System.Text.RegularExpressions.Regex.Matches(
                        tocStr,
                        "<li>\\s*<a href=\"(.*?)\">(.*?)</a>\\s*</li>");
                    IdsToBookmarks.Clear();
                    foreach (System.Text.RegularExpressions.Match m in matches)
                    {
                        IdsToBookmarks[m.Groups[2].ToString()] = m.Groups[1].ToString();
                    }
                }
                // Documents and TOC output return an empty string; only images return a name.
                return "";
            }

            public void Finish()
            {
            }
        }

        public void Export(
            string exportType,
            SectionDocument document,
            Func<StreamSettings, Stream> getOutStreamFn,
            ExportSettings exportSettings)
        {
            // The default name is the document name, or "report" when it has none, plus ext. A
            // FileName, when given, is used as is.
            Stream GetNamedExportStream(string mime, string ext) => getOutStreamFn(
                new StreamSettings(mime, exportSettings.FileName ?? (document.Name ?? "report") + ext));

            // Case-insensitive, so the capitalized names listed by GetReportInfo match these
            // cases.
            switch (exportType.ToLowerInvariant())
            {
                case "pdf":
                    using (var stream = GetNamedExportStream("application/pdf", ".pdf")
                        .UseMemoryBuffer())
                    {
                        new PdfExport().Export(document, stream);
                    }
                    break;
                case "xls":
                    using (var stream = GetNamedExportStream("application/vnd.ms-excel", ".xls").UseMemoryBuffer())
                    {
                        new XlsExport().Export(document, stream);
                    }
                    break;
                case "rtf":
                    using (var stream = GetNamedExportStream("application/msword", ".rtf").UseMemoryBuffer())
                    {
                        new RtfExport().Export(document, stream);
                    }
                    break;
                case "tiff":
                    // TIFF output is written directly to the stream, without UseMemoryBuffer.
                    using (var stream = GetNamedExportStream("image/tiff", ".tiff"))
                    {
                        new TiffExport().Export(document, stream);
                    }
                    break;
                default:
                    throw new InvalidOperationException("Unsupported export type: " + exportType);
            }
        }

        public SectionDocument RenderDocument(SectionReport sectionReport, RenderSettings renderSettings)
        {
            // Prompting is disabled; parameter values come only from renderSettings.
            sectionReport.ShowParameterUI = false;

            foreach (var p in renderSettings.Parameters)
            {
                // Multi-value input is reduced to its first element, stored as a string.
                sectionReport.Parameters[p.Key].Value = p.Value[0].ToString();
            }

            sectionReport.Run();

            // Strips the extension: "Invoice.rpx" gives the document name "Invoice", and a name
            // without an extension is kept whole.
            if (!string.IsNullOrEmpty(sectionReport.Name))
                sectionReport.Document.Name =
                    sectionReport.Name.Substring(0, sectionReport.Name.Length - System.IO.Path.GetExtension(sectionReport.Name).Length);

            return sectionReport.Document;
        }

        public ReportInfo GetReportInfo(SectionReport report)
        {
            report.Parameters.SetParameterQueryAsCustom();
            var parameters = ConvertParameters(report).ToArray();

            // Galley mode is reported as unavailable, and the listed exports match the Export
            // cases once lowercased.
            var reportInfo = new ReportInfo()
            {
                Name = report.Name,
                GalleyModeAllowed = false,
                Exports = new[] { "Pdf", "Xls", "Rtf", "Tiff" },
                Parameters = parameters
            };
            return reportInfo;
        }

        private static IEnumerable<object> ConvertParameters(SectionReport report)
        {
            // DateTime and Boolean keep their type names, and every other type is reported as
            // String. nullable is the inverse of PromptUser, value lists are empty, and the single
            // default value is DefaultValue.
            return report.Parameters.Cast<Parameter>().Select(
                (descriptor) => new
                {
                    name = descriptor.Key,
                    prompt = descriptor.Prompt,
                    type = descriptor.Type == Parameter.DataType.DateTime ? "DateTime" : descriptor.Type == Parameter.DataType.Boolean ? "Boolean" : "String",
                    nullable = !descriptor.PromptUser,
                    multivalue = false,
                    values = new object[] { },
                    valuesLabels = new { values = new object[] { } },
                    defaultValues = new { values = new string[] { descriptor.DefaultValue } },
                    visible = true
                });
        }

        public object ParameterValues(SectionReport report, string[] parameters, Dictionary<string, object[]> parametersValues)
        {
            // Returns one entry per requested name, holding the supplied values (or an empty
            // array) and no labels. A name listed twice makes ToDictionary throw.
            return parameters.ToDictionary(x => x, (x) =>
            {
                var param = report.Parameters[x];
                var values = parametersValues.ContainsKey(param.Key) ? parametersValues[param.Key] : new object[] { };
                return new
                {
                    value = values,
                    label = new object[] { }
                };
            });
        }
    }
}
