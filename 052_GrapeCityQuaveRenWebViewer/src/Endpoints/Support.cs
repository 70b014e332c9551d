/*
 * Supports serving section reports to a web viewer. ReportRenderer2.RenderDocument applies request
 * parameters to a report and runs it into a Document, which RenderHtmlView or Export then
 * consumes. During HTML rendering, HtmlPageWriter receives each page, image and table of contents
 * from the exporter and writes them through caller-supplied streams. The TOC links it collects are
 * matched against the document's bookmark tree after export and written out as JSON.
 * ParameterConverter builds the parameter models and typed default values for the viewer.
 * ReportServiceProvider and ReportInformation answer service lookups made through a component
 * site.
 */
namespace GrapeCity.QuaveRen.Web.Viewer.Endpoints
{
    using Aspnetcore.Viewer.Services;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text.Json;
    using SectionParameter = global::GrapeCity.QuaveRen.SectionReportModel.Parameter;
    using RenderingImage = global::GrapeCity.QuaveRen.Rendering.Image.IImageConverterService;
    using SettingsExtensions = global::GrapeCity.QuaveRen.Rendering.Tools.NameValueCollectionExtensions;
    using Document = global::GrapeCity.QuaveRen.Document.SectionDocument;
    using Section = global::GrapeCity.QuaveRen.Export.Html.Section;
    using Xls = global::GrapeCity.QuaveRen.Export.Excel.Section;
    using Word = global::GrapeCity.QuaveRen.Export.Word.Section;
    using Pdf = global::GrapeCity.QuaveRen.Export.Pdf.Section;
    using Tiff = global::GrapeCity.QuaveRen.Export.Image.Tiff.Section;
    using Text = global::GrapeCity.QuaveRen.Export.Xml.Section;
    using Html = global::GrapeCity.QuaveRen.Export.Html;

    /// <summary>
    /// A component site that answers three service types and returns null for every other request;
    /// it reports no component, no container and design mode off.
    /// </summary>
    internal class ReportServiceProvider : System.ComponentModel.ISite
    {
        private readonly ResourceLocator locator;
        private readonly Extensibility.Rendering.IReportInformationService reportInfo;
        private readonly RenderingImage imageConverter;
        public ReportServiceProvider(ResourceLocator resourceLocator, Extensibility.Rendering.IReportInformationService reportInfo)
        {
            this.locator = resourceLocator;
            this.reportInfo = reportInfo;
            // The image converter is fetched once per provider and reused for every lookup.
            this.imageConverter = ReportServiceFactory.GetImageConverter();
        }

        /// <summary>
        /// Matching is by exact type equality, so a request for a base type or a derived type of
        /// these services returns null.
        /// </summary>
        public object GetService(System.Type serviceType) =>
            serviceType == typeof(ResourceLocator)
                ? locator
                : serviceType == typeof(Extensibility.Rendering.IReportInformationService)
                    ? reportInfo :
                    serviceType == typeof(RenderingImage)
                    ? imageConverter
                    : (object)null;

        public System.ComponentModel.IComponent Component =>
            null;

        public System.ComponentModel.IContainer Container =>
            null;

        public bool DesignMode =>
            false;

        private string name;
        public string Name
        {
            get => this.name;
            set => this.name = value;
        }
    }

    /// <summary>
    /// Only the report name and folder are supplied; userId and language are never assigned, so
    /// UserID and Language return null.
    /// </summary>
    internal class ReportInformation : global::GrapeCity.QuaveRen.Extensibility.Rendering.IReportInformationService
    {
        private readonly string userId;
        private readonly string language;
        private readonly string folder;
        private readonly string name;
        /// <summary>
        /// Defaults to the local time at construction and can be overwritten through ExecutionTime.
        /// </summary>
        private DateTime executionTime = DateTime.Now;

        public ReportInformation(string reportName, string reportFolder)
        {
            this.name = reportName;
            this.folder = reportFolder;
        }

        public DateTime ExecutionTime
        {
            get => this.executionTime;
            set => this.executionTime = value;
        }

        public string UserID => this.userId;

        public string Language => this.language;

        public string ReportFolder => this.folder;

        public string ReportName => this.name;
    }

    internal static class ParameterConverter
    {
        /// <summary>
        /// Returns an empty array when DefaultValue is null or empty, and otherwise a one-element
        /// array holding the typed value; for example a Boolean parameter with default "1" yields
        /// [true].
        /// </summary>
        public static object[] GetDefaultValue(SectionParameter parameter)
        {
            if (!String.IsNullOrEmpty(parameter.DefaultValue))
            {
                var value = ConvertValue(parameter.Type, parameter.DefaultValue);

                return new object[] { value };
            }

            return new object[0];
        }

        /// <summary>
        /// Formats the value as an invariant string, then converts it by parameter type. Date and
        /// Boolean values that fail to parse fall back to that string, and every other type stays a
        /// string.
        /// </summary>
        private static object ConvertValue(SectionParameter.DataType type, object paramValue)
        {
            if (paramValue == null)
                return null;

            var value = String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}", paramValue);

            try
            {
                switch (type)
                {
                    case SectionParameter.DataType.Date:
                        return Convert.ToDateTime(value, System.Globalization.CultureInfo.InvariantCulture);
                    case SectionParameter.DataType.Boolean:
                        {
                            // Integers are tried first because Convert.ToBoolean(string) accepts
                            // only "True"/"False"; with this step "0" gives false and any other
                            // integer, such as "5", gives true.
                            if (Int32.TryParse(value, out int i))
                                return Convert.ToBoolean(i, System.Globalization.CultureInfo.InvariantCulture);
                            return Convert.ToBoolean(value, System.Globalization.CultureInfo.InvariantCulture);
                        }
                    default:
                        return value;
                }
            }
            catch (FormatException)
            {
                return value;
            }
        }

        /// <summary>
        /// Lazily maps every parameter whose trimmed key does not begin with "param:" to an
        /// anonymous viewer model. The default value is passed through as the raw string, without
        /// the typing done by GetDefaultValue, and the enumeration runs only when the result is
        /// enumerated.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<object> ConvertParameters(SectionReport report)
        {
            return report.Parameters
                .Cast<SectionParameter>()
                .Where(p => p.Key.Trim().IndexOf("param:") != 0)
                .Select(
                    descriptor =>
                    {
                        // Only Date and Boolean get their own type names; every other data type is
                        // presented as "String".
                        var type =
                            descriptor.Type == SectionParameter.DataType.Date
                                ? "DateTime"
                                : descriptor.Type == SectionParameter.DataType.Boolean
                                    ? "Boolean"
                                    : "String";

                        // The prompt falls back to the key when empty, hidden is the inverse of
                        // PromptUser, and valid values and dependencies are always empty lists.
                        var itemModel = new
                        {
                            paramName = descriptor.Key,
                            promptText = string.IsNullOrEmpty(descriptor.Prompt) ? descriptor.Key : descriptor.Prompt,
                            type = type,
                            hidden = !descriptor.PromptUser,
                            nullable = false,
                            dependentParameters = new object[0],
                            validValues = new { values = new object[0] },
                            defaultValue = new { values = new[] { descriptor.DefaultValue } },
                            allowBlank = true
                        };

                        return itemModel;
                    }
                );
        }
    }

    /// <summary>
    /// Stateless apart from the export list. It runs reports, describes them, renders HTML views
    /// and exports to file formats.
    /// </summary>
    internal class ReportRenderer2
    {
        /// <summary>
        /// Advertised in every RenderingInfo; each entry matches a case in Export after
        /// upper-casing.
        /// </summary>
        private static readonly string[] exports = { "Xls", "Xlsx", "Rtf", "Pdf", "Tiff", "Txt", "Mht" };
        /// <summary>
        /// Performs section report rendering.
        /// </summary>
        /// <param name="document">A document.</param>
        /// <param name="getOutStreamFn">A function that provides an output stream for each part of the document.</param>
        /// <param name="exportSettings">Export settings.</param>
        /// <param name="onPageRendered">An action to call when each page is partially rendered.</param>
        public void RenderHtmlView(Document document, Func<global::GrapeCity.QuaveRen.Core.Export.Html.Page.HtmlStreamInfo, global::GrapeCity.QuaveRen.Core.Export.Html.Page.HtmlStream> getOutStreamFn, ExportRequest exportSettings, Action onPageRendered)
        {
            // Only the presence of the "RawHtml" setting matters; any value, even an empty one,
            // selects raw mode. Raw mode gives single-page output, no per-page callback and no
            // bookmark JSON.
            var rawHtml = exportSettings.Settings.Get("RawHtml");
            var output = new HtmlPageWriter(getOutStreamFn)
            {
                OnPageRendered = rawHtml == null ? onPageRendered : null,
            };

            // Pages are split only when the request is neither raw nor galley mode.
            Section.HtmlExport exporter = new Section.HtmlExport
            {
                MultiPage = rawHtml == null && !exportSettings.GalleyMode,
                IncludePageMargins = true,
            };

            // Export has to finish first, because the writer fills IdsToBookmarks while the
            // exporter hands it the TOC.
            exporter.Export(document, output, "");
            if (rawHtml == null)
            {
                // Each key is a backslash-separated path of bookmark names, and the walk follows
                // the first child with a matching name at each step. For example, key
                // "Region\\North" with value "#b3" sets the North node's Id to "b3". Any path
                // segment with no matching child leaves the whole entry unapplied.
                var bookmarks = BookmarkExtensions.ExtractBookmarks(document);
                foreach (var bookmark in output.IdsToBookmarks)
                {
                    var parts = bookmark.Key.Split(new[] {'\\' });
                    var node = bookmarks;
                    var missing = false;
                    foreach (var part in parts)
                    {
                        var kid = node.Kids.Where(item => item.Name == part).FirstOrDefault();
                        if (kid == null)
                        {
                            missing = true;
                            break;
                        }

                        node = kid;
                    }

                    if (!missing)
                    {
                        var id = bookmark.Value;
                        if (!string.IsNullOrEmpty(id) && id.StartsWith("#"))
                            id = id.Substring(1);
                        node.Id = id;
                    }
                }

                // The JSON is written only when the tree has at least one top-level bookmark. The
                // inner using disposes the JSON writer, flushing it into the stream, before the
                // stream itself is disposed.
                if (bookmarks.Kids.Count > 0)
                {
                    using (var outputStream = getOutStreamFn(new global::GrapeCity.QuaveRen.Core.Export.Html.Page.HtmlStreamInfo(".toc.json", "application/json")).Stream)
                    using (var writer = new Utf8JsonWriter(outputStream))
                    {
                        JsonSerializer.Serialize(writer, bookmarks);
                    }
                }
            }
        }

        /// <summary>
        /// Receives each piece the HTML exporter produces and names it in order. Pages are numbered
        /// from 1 as _pageN.html, and images take a shared counter starting at 0.
        /// </summary>
        class HtmlPageWriter : Html.IOutputHtml
        {
            private readonly Func<global::GrapeCity.QuaveRen.Core.Export.Html.Page.HtmlStreamInfo, global::GrapeCity.QuaveRen.Core.Export.Html.Page.HtmlStream> getStream;
            /// <summary>
            /// Left null in raw mode, so no per-page notification is made.
            /// </summary>
            public Action OnPageRendered = null;
            private int documentsWritten = 0;
            private int imagesWritten = 0;
            /// <summary>
            /// Maps TOC link text to its href; if two entries share the same text, the later one
            /// wins.
            /// </summary>
            public readonly Dictionary<string, string> IdsToBookmarks = new Dictionary<string, string>();

            public HtmlPageWriter(Func<global::GrapeCity.QuaveRen.Core.Export.Html.Page.HtmlStreamInfo, global::GrapeCity.QuaveRen.Core.Export.Html.Page.HtmlStream> getStream)
            {
                this.getStream = getStream;
            }

            public string OutputHtmlData(Html.HtmlOutputInfoArgs info)
            {
                switch (info.OutputKind)
                {
                    case GrapeCity.QuaveRen.Export.Html.HtmlOutputKind.Html:
                        {
                            string str = string.Empty;
                            // Disposing the reader also disposes the exporter's page stream.
                            using (var reader = new StreamReader(info.OutputStream))
                            {
                                str = reader.ReadToEnd();
                            }

                            // Rewrites an empty named anchor followed by a nobr element so the
                            // anchor also carries an id and the whitespace is dropped. For
                            // example, <a name="b3"> </a> <nobr>X</nobr> becomes <a name="b3"
                            // id="b3"></a><nobr>X</nobr>, so the ids stored from TOC hrefs point
                            // at real elements. Without RegexOptions.Singleline, matches do not
                            // span line breaks.
                            var fixHref = System.Text.RegularExpressions.Regex.Replace(str,
                                "<a name=\"(.*?)\">\\s*</a>\\s*<nobr>(.*?)</nobr>",
                                "<a name=\"$1\" id=\"$1\"></a><nobr>$2</nobr>");

                            str = fixHref;

                            var bytes = System.Text.Encoding.UTF8.GetBytes(str);
                            // The pre-increment makes the first page _page1.html. The stream is
                            // closed before OnPageRendered runs, so the page is complete when the
                            // callback fires.
                            using (var stream = getStream(new global::GrapeCity.QuaveRen.Core.Export.Html.Page.HtmlStreamInfo(string.Format("_page{0}.html", ++documentsWritten), "text/html")).Stream)
                            {
                                stream.Write(bytes, 0, (int)bytes.Length);
                            }
                            OnPageRendered?.Invoke();
                            break;

                        }
                    case GrapeCity.QuaveRen.Export.Html.HtmlOutputKind.Image:
                    case GrapeCity.QuaveRen.Export.Html.HtmlOutputKind.SvgImage:
                        {
                            // Image outputs are named with .jpeg and SvgImage outputs with .png,
                            // e.g. "0.jpeg" then "1.png". The returned name is what the exporter
                            // uses to reference the image, while all other kinds return "".
                            var fileName = (this.imagesWritten++).ToString() + (info.OutputKind == GrapeCity.QuaveRen.Export.Html.HtmlOutputKind.Image ? ".jpeg" : ".png");
                            var contentType = info.OutputKind == GrapeCity.QuaveRen.Export.Html.HtmlOutputKind.Image ? "image/jpeg" : "image/png";
                            var streamInfo = new global::GrapeCity.QuaveRen.Core.Export.Html.Page.HtmlStreamInfo(fileName, contentType);
                            using (var stream = getStream(streamInfo).Stream)
                            {
                                info.OutputStream.CopyTo(stream);
                            }

                            return fileName;
                        }
                    case GrapeCity.QuaveRen.Export.Html.HtmlOutputKind.Toc:
                        var tocContent = string.Empty;
                        using (var reader = new StreamReader(info.OutputStream))
                        {
                            tocContent = reader.ReadToEnd();
                        }

                        // Group 1 is the href and group 2 the link text. The map is cleared first
                        // so it reflects only the latest TOC received.
                        var matches = System.Text.RegularExpressions.Regex.Matches(tocContent, "<li>\\s*<a href=\"(.*?)\">(.*?)</a>\\s*</li>");
                        this.IdsToBookmarks.Clear();
                        foreach(System.Text.RegularExpressions.Match match in matches)
                        {
                            this.IdsToBookmarks[match.Groups[2].ToString()] = match.Groups[1].ToString();
                        }
                        break;
                }

                return "";
            }

            /// <summary>
            /// Nothing to do here, since each stream is closed as soon as its piece is written.
            /// </summary>
            public void Finish()
            {
            }
        }

        /// <summary>
        /// Collects every exported piece as a part of a multi-part document. Nothing reaches the
        /// target stream until Finish writes the assembled whole.
        /// </summary>
        class MhtOutputWriter : Html.IOutputHtml
        {
            private readonly Stream outputStream;
            private readonly Rendering.IO.Mht.MhtStreamProvider streamProvider;

            public MhtOutputWriter(Stream targetStream, string multiPartDocumentSubject)
            {
                if (targetStream == null)
                    throw new ArgumentNullException("targetStream");
                if (multiPartDocumentSubject == null)
                    throw new ArgumentNullException("multiPartDocumentSubject");

                outputStream = targetStream;
                streamProvider = new Rendering.IO.Mht.MhtStreamProvider(multiPartDocumentSubject);
            }

            public string OutputHtmlData(Html.HtmlOutputInfoArgs info)
            {
                // The first Html or SvgPage output becomes the primary part. Later pages and all
                // images become secondary parts with no relative name.
                var isPrimaryCreated = false;
                string type;
                string ext;
                switch (info.OutputKind)
                {
                    case GrapeCity.QuaveRen.Export.Html.HtmlOutputKind.Html:
                    case GrapeCity.QuaveRen.Export.Html.HtmlOutputKind.SvgPage:
                        isPrimaryCreated = true;
                        type = "text/html";
                        ext = ".html";
                        break;

                    case GrapeCity.QuaveRen.Export.Html.HtmlOutputKind.Image:
                        type = "image/jpeg";
                        ext = ".jpeg";
                        break;

                    case GrapeCity.QuaveRen.Export.Html.HtmlOutputKind.SvgImage:
                        type = "image/png";
                        ext = ".png";
                        break;

                    default:
                        type = "text/html";
                        ext = ".html";
                        break;
                }

                var streamInfo = !isPrimaryCreated || streamProvider.GetPrimaryStream() != null
                    ? streamProvider.CreateSecondaryStream(relativeName: null, mimeType: type, suggestedFileExtension: ext)
                    : streamProvider.CreatePrimaryStream(mimeType: type, suggestedFileExtension: ext);

                using (var stream = streamInfo.OpenStream())
                {
                    // Uses the source's Length as the copy buffer size, so the exporter's stream
                    // must report a length.
                    info.OutputStream.CopyTo(stream, (int)info.OutputStream.Length);
                }

                // The part's URI is returned so the exporter can link to it from the HTML.
                return streamInfo.Uri.OriginalString;
            }

            public void Finish()
            {
                // The full message is written out, flushed and closed only here, after all parts
                // have been collected.
                var writer = this.streamProvider.WriteTo(this.outputStream);
                writer.Flush();
                writer.Close();
            }
        }

        /// <summary>
        /// Mutates the given report by turning off its parameter UI and overwriting parameter
        /// values before running it. Each supplied entry must hold at least one value, and only the
        /// first is used, converted to a string.
        /// </summary>
        public Document RenderDocument(SectionReport sectionReport, Aspnetcore.Viewer.Services.RenderSettings renderSettings)
        {
            SectionReport r = sectionReport;
            r.ShowParameterUI = false;

            if (renderSettings.Parameters != null)
            {
                foreach (var parameter in renderSettings.Parameters)
                {
                    sectionReport.Parameters[parameter.Key].Value = parameter.Value[0].ToString();
                }
            }

            sectionReport.Run();

            // Strips the file extension from the report name, e.g. "Sales.rpx" becomes "Sales"; a
            // name with no extension is kept as is.
            if (!string.IsNullOrEmpty(sectionReport.Name))
                sectionReport.Document.Name = sectionReport.Name.Substring(0, sectionReport.Name.Length - Path.GetExtension(sectionReport.Name).Length);

            return sectionReport.Document;
        }

        public RenderingInfo GetReportInfo(SectionReport report)
        {
            report.Parameters.SetParameterQueryAsCustom();
            
            var parameters = ParameterConverter.ConvertParameters(report).ToArray();

            // Galley mode is always reported as unavailable.
            var result = new RenderingInfo
            {
                Name = report.Name,
                GalleyModeAllowed = false,
                Exports = exports,
                Parameters = parameters,
                Type = ReportKind.Section,
            };

            return result;
        }

        /// <summary>
        /// A prebuilt document carries no parameter list, so Parameters is left unset.
        /// </summary>
        public RenderingInfo GetReportInfo(Document sectionDocument)
        {
            var result = new RenderingInfo
            {
                Name = sectionDocument.Name,
                GalleyModeAllowed = false,
                Exports = exports,
                Type = ReportKind.Section,
            };

            return result;
        }

        /// <summary>
        /// For each requested name, returns the caller's values if supplied, otherwise the typed
        /// default. A name repeated in the parameters array makes ToDictionary throw
        /// ArgumentException.
        /// </summary>
        public object ParameterValues(SectionReport report, string[] parameters, Dictionary<string, object[]> parametersValues)
        {
            return parameters.ToDictionary(x => x, x =>
            {
                var parameter = report.Parameters[x];
                var value =
                    parametersValues.ContainsKey(parameter.Key)
                        ? parametersValues[parameter.Key]
                        : ParameterConverter.GetDefaultValue(parameter);
                return new { valueList = value, labelList = new object[0] };
            });
        }

        /// <summary>
        /// The export type is matched case-insensitively. Unknown types throw
        /// InvalidOperationException.
        /// </summary>
        public OutputFormat Export(string exportType, Document document, Stream originalStream, ExportRequest exportSettings)
        {
            switch (exportType.ToUpperInvariant())
            {
                case "XLS":
                    {
                        // The exporter writes into memory, and disposing the buffer at the end of
                        // the using copies the bytes to originalStream and disposes it.
                        using (var outputStream = originalStream.UseMemoryBuffer())
                        {
                            SettingsExtensions.ApplyTo(exportSettings.Settings, new Xls.XlsExport(), true, false).Export(document, outputStream);
                        }
                        return new OutputFormat("application/vnd.ms-excel", ".xls");
                    }
                case "XLSX":
                    {
                        using (var outputStream = originalStream.UseMemoryBuffer())
                        {
                            // The format is set after the settings, which reset it to its default (Xls).
                            var xlsxExport = SettingsExtensions.ApplyTo(exportSettings.Settings, new Xls.XlsExport(), true, false);
                            xlsxExport.FileFormat = global::GrapeCity.SpreadBuilder.FileFormat.Xlsx;
                            xlsxExport.Export(document, outputStream);
                        }
                        return new OutputFormat("application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", ".xlsx");
                    }
                case "RTF":
                    {
                        using (var outputStream = originalStream.UseMemoryBuffer())
                        {
                            SettingsExtensions.ApplyTo(exportSettings.Settings, new Word.RtfExport(), false, false).Export(document, outputStream);
                        }
                        return new OutputFormat("application/msword", ".rtf");
                    }
                case "PDF":
                    {
                        using (var outputStream = originalStream.UseMemoryBuffer())
                        {
                            SettingsExtensions.ApplyTo(exportSettings.Settings, new Pdf.PdfExport(), true, false).Export(document, outputStream);
                        }
                        return new OutputFormat("application/pdf", ".pdf");
                    }
                case "TIFF":
                    {
                        using (var outputStream = originalStream.UseMemoryBuffer())
                        {
                            SettingsExtensions.ApplyTo(exportSettings.Settings, new Tiff.TiffExport(), false, false).Export(document, outputStream);
                        }
                        return new OutputFormat("image/tiff", ".tiff");
                    }
                case "TXT":
                    {
                        // TXT writes straight to the original stream, which the using then
                        // disposes.
                        using (var outputStream = originalStream)
                        {
                            SettingsExtensions.ApplyTo(exportSettings.Settings, new Text.TextExport(), false, false).Export(document, outputStream);
                        }
                        return new OutputFormat("text/plain", ".txt");
                    }
                case "MHT":
                    {
                        using (var outputStream = originalStream)
                        {
                            // The document name becomes the MHT subject, so a null Name makes the
                            // writer throw ArgumentNullException.
                            SettingsExtensions.ApplyTo(exportSettings.Settings, new Html.Section.HtmlExport(), false, false)
                                .Export(document, new MhtOutputWriter(outputStream, document.Name), "");
                        }
                        return new OutputFormat("message/rfc822", ".mht");
                    }
                default:
                    throw new InvalidOperationException("Unsupported export type: " + exportType);
            }
        }
    }
}
