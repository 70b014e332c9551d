/*
 * Wraps a page-report rendering extension, loaded by reflection, as one viewer export format. The
 * constructor resolves the extension and its settings object once. It forces a few settings from
 * the isFpl and forceOneFile flags, and leaves the export disabled when loading fails. Filter,
 * Extension and IsOneFileExport are read from those live settings on every call, so edits made
 * through ExportOptions change the reported file type. DoExport copies the settings and renders
 * through the viewer on a task, writing either into the chosen file's stream or a set of files
 * beside the chosen name.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using GrapeCity.QuaveRen.Rendering.IO;

namespace GrapeCity.QuaveRen.Viewer.Win.Internal.Export
{
    /// <summary>
    /// Page-report counterpart of SectionExport: both fill the same Export members, but this one
    /// drives an IRenderingExtension through IExportViewer.Render instead of an IDocumentExportEx.
    /// </summary>
    class PageExport : Export
    {
        #region Constructors

        /// <summary>
        /// Created by CreateRenderingExtension; null when the assembly, type, construction or
        /// settings step failed.
        /// </summary>
        private readonly Extensibility.Rendering.IRenderingExtension _export;
        /// <summary>
        /// Comes from the extension's IConfigurable.GetSupportedSettings and is returned as
        /// ExportOptions, so the caller and the Filter, Extension and IsOneFileExport getters all
        /// see the same live object.
        /// </summary>
        private readonly Extensibility.Rendering.ISettings _settings;
        /// <summary>
        /// Passed to GetSupportedSettings, forced into the image Pagination setting, and used to
        /// decide whether Pagination is listed in FilteredProperties.
        /// </summary>
        private readonly bool _isFpl;
        /// <summary>
        /// When true, HTML output is fixed to a single MHT file: MhtOutput is forced on, display
        /// name, filter and extension switch to Mht, and more properties are filtered.
        /// </summary>
        private readonly bool _forceOneFile;

        /// <summary>
        /// This form leaves forceOneFile false, so HTML exports produce .html output with MhtOutput
        /// forced off.
        /// </summary>
        public PageExport(ExportType exportType, bool isFpl)
            : this(exportType, isFpl, false)
        {
        }

        public PageExport(ExportType exportType, bool isFpl, bool forceOneFile)
            : base(exportType)
        {
            // Both flags must be stored before CreateRenderingExtension runs, because it reads
            // _isFpl and _forceOneFile to request and force settings.
            _forceOneFile = forceOneFile;
            _isFpl = isFpl;

            CreateRenderingExtension(exportType, out _export, out _settings);
            // Enabled is false exactly when no extension object was created.
            Enabled = _export != null;

            // Builds the resource key from the format name, e.g. Pdf gives PagePdfDisplayName,
            // while Html with forceOneFile gives PageMhtDisplayName.
            string displayNameResourceId = string.Format("Page{0}DisplayName",
                exportType == ExportType.Html && _forceOneFile ? "Mht" : exportType.ToString());
            DisplayName = ExportResources.GetResource(displayNameResourceId);
        }

        #endregion

        #region Export abstract member implementation

        /// <summary>
        /// Image export with Pagination on, and HTML export whose MhtOutput parses as false, report
        /// multiple files; every other case reports one file.
        /// </summary>
        public override bool IsOneFileExport
        {
            get
            {
                // The cast assumes the image extension's settings object is the image Settings
                // type.
                if (ExportType == ExportType.Image && ((GrapeCity.QuaveRen.Export.Image.Page.Settings)_settings).Pagination)
                {
                    return false;
                }

                if (ExportType == ExportType.Html)
                {
                    // MhtOutput is read as a string; a missing or unparsable value fails TryParse
                    // and falls through to true, as does an explicit true.
                    string mhtOutputValue = _settings.GetSettings()["MhtOutput"];
                    bool parsedMhtOutputValue;

                    if (Boolean.TryParse(mhtOutputValue, out parsedMhtOutputValue) && !parsedMhtOutputValue)
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Lists the settings properties this export marks as filtered; they match the properties
        /// CreateRenderingExtension forces, plus StyleStream and RenderingEngine for forced MHT,
        /// and null means none.
        /// </summary>
        public override IList<string> FilteredProperties
        {
            get
            {
                switch (ExportType)
                {
                    case ExportType.Image:
                        // Pagination is listed only when _isFpl is true; otherwise null is
                        // returned.
                        return !_isFpl ? null : new[] { "Pagination" };
                    case ExportType.Html:
                        return !_forceOneFile ? new[] { "MhtOutput" } : new[] { "MhtOutput", "StyleStream", "RenderingEngine" };
                    case ExportType.Word:
                        return new[] { "UseMhtOutput" };
                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// The filter resource follows the live settings: the image type for images, FileFormat for
        /// Word and Excel, and forceOneFile for HTML.
        /// </summary>
        public override string Filter
        {
            get 
            {
                switch (ExportType)
                {
                    case ExportType.Image:
                        var imageSettings = (GrapeCity.QuaveRen.Export.Image.Page.Settings)_settings;
                        switch (imageSettings.ImageType)
                        {
                            case GrapeCity.QuaveRen.Export.Image.Page.Renderers.ImageType.Bmp:
                                return ExportResources.GetResource("BmpFilter");
                            case GrapeCity.QuaveRen.Export.Image.Page.Renderers.ImageType.Emf:
                                return ExportResources.GetResource("EmfFilter");
                            case GrapeCity.QuaveRen.Export.Image.Page.Renderers.ImageType.Gif:
                                return ExportResources.GetResource("GifFilter");
                            case GrapeCity.QuaveRen.Export.Image.Page.Renderers.ImageType.Jpeg:
                                return ExportResources.GetResource("JpegFilter");
                            case GrapeCity.QuaveRen.Export.Image.Page.Renderers.ImageType.Png:
                                return ExportResources.GetResource("PngFilter");
                            case GrapeCity.QuaveRen.Export.Image.Page.Renderers.ImageType.Tiff:
                                return ExportResources.GetResource("TiffFilter");
                            case GrapeCity.QuaveRen.Export.Image.Page.Renderers.ImageType.Xml:
                                return ExportResources.GetResource("XmlFilter");
                            default:
                                return ExportResources.GetResource("AllFilesFilter");
                        }
                    case ExportType.Html:
                        return ExportResources.GetResource(_forceOneFile ? "MhtFilter" : "HtmlFilter");
                    case ExportType.Pdf:
                        return ExportResources.GetResource("PdfFilter");
                    case ExportType.Word:
                        // Word picks DocmFilter when FileFormat is ooxml and TOCAutoUpdate is
                        // true, DocxFilter when only ooxml holds, and DocFilter otherwise.
                        return ExportResources.GetResource(IsDocxExport() ? (IsDocmExport() ? "DocmFilter" : "DocxFilter") : "DocFilter");
                    case ExportType.Xml:
                        return ExportResources.GetResource("XmlFilter");
                    case ExportType.Xls:
                        return ExportResources.GetResource(IsXlsxExport() ? "XlsxFilter" : "XlsFilter");
                    default:
                        // Other formats try a key named after the format, e.g. Csv looks up
                        // CsvFilter, and fall back to AllFilesFilter when that lookup yields null.
                        return ExportResources.GetResource(ExportType + "Filter") ?? ExportResources.GetResource("AllFilesFilter");
                }
            }
        }

        /// <summary>
        /// True only when FileFormat equals xlsx ignoring case; a null settings object or a missing
        /// or empty value gives false, so Excel output defaults to .xls.
        /// </summary>
        private bool IsXlsxExport()
        {
            if (_settings == null)
                return false;

            var fileFormat = _settings.GetSettings()["FileFormat"];
            return !string.IsNullOrEmpty(fileFormat) && fileFormat.Equals("xlsx", StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// True when FileFormat equals ooxml ignoring case; any other value, including empty,
        /// selects .doc output.
        /// </summary>
        private bool IsDocxExport()
        {
            if (_settings == null)
                return false;

            var fileFormat = _settings.GetSettings()["FileFormat"];
            return !string.IsNullOrEmpty(fileFormat) && fileFormat.Equals("ooxml", StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Needs a non-empty FileFormat of ooxml and a non-empty TOCAutoUpdate that converts to
        /// true; FileFormat ooxml with TOCAutoUpdate False gives false, so Extension returns .docx.
        /// </summary>
        private bool IsDocmExport()
        {
            if (_settings == null)
                return false;

            var fileFormat = _settings.GetSettings()["FileFormat"];
            var tocAutoUpdate = _settings.GetSettings()["TOCAutoUpdate"];
            if (String.IsNullOrEmpty(fileFormat))
                return false;
            if (String.IsNullOrEmpty(tocAutoUpdate))
                return false;
            return Convert.ToBoolean(tocAutoUpdate) && fileFormat.Equals("ooxml", StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Mirrors Filter case by case so the suggested name and the filter agree; unknown image
        /// types and formats with no mapping here, such as Csv and Json, return an empty string.
        /// </summary>
        public override string Extension
        {
            get
            {
                switch (ExportType)
                {
                    case ExportType.Image:
                        var imageSettings = (GrapeCity.QuaveRen.Export.Image.Page.Settings)_settings;
                        switch (imageSettings.ImageType)
                        {
                            case GrapeCity.QuaveRen.Export.Image.Page.Renderers.ImageType.Bmp:
                                return ".bmp";
                            case GrapeCity.QuaveRen.Export.Image.Page.Renderers.ImageType.Emf:
                                return ".emf";
                            case GrapeCity.QuaveRen.Export.Image.Page.Renderers.ImageType.Gif:
                                return ".gif";
                            case GrapeCity.QuaveRen.Export.Image.Page.Renderers.ImageType.Jpeg:
                                return ".jpeg";
                            case GrapeCity.QuaveRen.Export.Image.Page.Renderers.ImageType.Png:
                                return ".png";
                            case GrapeCity.QuaveRen.Export.Image.Page.Renderers.ImageType.Tiff:
                                return ".tiff";
                            case GrapeCity.QuaveRen.Export.Image.Page.Renderers.ImageType.Xml:
                                return ".xml";
                            default:
                                return string.Empty;
                        }
                    case ExportType.Html:
                        return !_forceOneFile ? ".html" : ".mht";
                    case ExportType.Pdf:
                        return ".pdf";
                    case ExportType.Word:
                        // Non-docx gives .doc, docx without TOC auto-update gives .docx, and docx
                        // with it gives .docm.
                        return !IsDocxExport() ? ".doc" : !IsDocmExport() ?  ".docx" : ".docm";
                    case ExportType.Xml:
                        return ".xml";
                    case ExportType.Xls:
                        return !IsXlsxExport() ? ".xls": ".xlsx";
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// Returns the live settings object, so edits to it affect later Filter, Extension and
        /// IsOneFileExport answers and the values DoExport copies.
        /// </summary>
        public override object ExportOptions
        {
            get { return _settings; }
        }

        /// <summary>
        /// The settings are copied into a new collection on the calling thread before the task
        /// starts, so the render works from that snapshot.
        /// </summary>
        public override void DoExport(IExportViewer viewer, string fileName)
        {   
            var settings = new NameValueCollection(_settings.GetSettings());
            var t = new Task(() =>
            {
                try
                {
                    
                    // Image exports always go through the directory-based provider, even when
                    // IsOneFileExport reports true.
                    if (IsOneFileExport && ExportType != ExportType.Image)
                    {
                        // FileMode.Create replaces any existing file; SingleStreamStreamProvider
                        // hands this same stream to the extension, and it is disposed once Render
                        // returns.
                        using (var stream = new FileStream(fileName, FileMode.Create))
                            viewer.Render(_export, new SingleStreamStreamProvider(stream), settings);
                    }
                    else
                    {
                        // The provider gets the chosen file's folder and its name without
                        // extension, e.g. C:\out\report.html gives folder C:\out and base name
                        // report.
                        viewer.Render(_export, new FileStreamProvider(new DirectoryInfo(Path.GetDirectoryName(fileName)), Path.GetFileNameWithoutExtension(fileName)), settings);
                    }
                    
                }
                catch (Exception ex)
                {
                    // Errors are passed to the viewer instead of propagating, so DoExport returns
                    // normally after a failed render.
                    viewer.HandleError(ex);
                }
            });
            t.Start();
            // Wait blocks the caller until rendering ends, so DoExport is synchronous even though
            // the work runs on a task.
            t.Wait();
            t.Dispose();
        }
        #endregion

        /// <summary>
        /// Minimal rendering extension that saves the report's page document snapshot into a single
        /// JSON stream and takes no settings.
        /// </summary>
        private class JsonRe: GrapeCity.QuaveRen.Extensibility.Rendering.IRenderingExtension
        {
            /// <summary>
            /// Has no properties: GetSettings returns a new empty collection on each call and
            /// ApplySettings ignores its input.
            /// </summary>
            internal class Settings: GrapeCity.QuaveRen.Extensibility.Rendering.ISettings
            {
                public NameValueCollection GetSettings()
                {
                    return new NameValueCollection();
                }

                public void ApplySettings(NameValueCollection settings)
                {
                    
                }
            }

            /// <summary>
            /// Delegates to the three-argument overload with an empty settings collection.
            /// </summary>
            public void Render(GrapeCity.QuaveRen.Extensibility.Rendering.Components.IReport report, GrapeCity.QuaveRen.Extensibility.Rendering.IO.StreamProvider streams)
            {
                Render(report, streams, new NameValueCollection());
            }

            public void Render(GrapeCity.QuaveRen.Extensibility.Rendering.Components.IReport report, GrapeCity.QuaveRen.Extensibility.Rendering.IO.StreamProvider streams, NameValueCollection settings)
            {
                // The page document is fetched through IServiceProvider; when the report supplies
                // none, no stream is created and nothing is written.
                var pd = ((IServiceProvider)report).GetService(typeof(GrapeCity.QuaveRen.Document.PageDocument)) as GrapeCity.QuaveRen.Document.PageDocument;
                if (pd != null)
                {
                    // Requests the primary stream as application/json with extension json, then
                    // saves the snapshot into it with default PersistOptions.
                    var si = streams.CreatePrimaryStream("application/json", "json");
                    using (var outStm = si.OpenStream())
                        pd.SaveSnapshot(outStm, default(PersistOptions));

                }
            }
            
        }

        #region Export members

        /// <summary>
        /// Maps the format to an assembly and type name, then loads, instantiates and configures
        /// the extension; any failure in those steps leaves export null.
        /// </summary>
        private void CreateRenderingExtension(ExportType exportType, out Extensibility.Rendering.IRenderingExtension export, out Extensibility.Rendering.ISettings settings)
        {
            Assembly asm = null;
            string typeName = null;
            switch (exportType)
            {
                case ExportType.Html:
                    asm = LoadAssembly("GrapeCity.QuaveRen.Export.Html.v12");
                    typeName = "GrapeCity.QuaveRen.Export.Html.Page.HtmlRenderingExtension";
                    break;
                case ExportType.Pdf:
                    asm = LoadAssembly("GrapeCity.QuaveRen.Export.Pdf.v12");
                    typeName = "GrapeCity.QuaveRen.Export.Pdf.Page.PdfRenderingExtension";
                    break;
                case ExportType.Word:
                    // Word and Excel are attempted only when LoadExcelMsAssembly returns non-null;
                    // otherwise asm stays null and the export ends disabled.
                    if (LoadExcelMsAssembly() != null)
                    {
                        asm = LoadAssembly("GrapeCity.QuaveRen.Export.Word.v12");
                        typeName = "GrapeCity.QuaveRen.Export.Word.Page.WordRenderingExtension";
                    }
                    break;
                case ExportType.Xls:
                    if (LoadExcelMsAssembly() != null)
                    {
                        asm = LoadAssembly("GrapeCity.QuaveRen.Export.Excel.v12");
                        typeName = "GrapeCity.QuaveRen.Export.Excel.Page.ExcelRenderingExtension";
                    }
                    break;
                case ExportType.Xml:
                    asm = LoadAssembly("GrapeCity.QuaveRen.Export.Xml.v12");
                    typeName = "GrapeCity.QuaveRen.Export.Xml.Page.XmlRenderingExtension";
                    break;
                case ExportType.Image:
                    asm = LoadAssembly("GrapeCity.QuaveRen.Export.Image.v12");
                    typeName = "GrapeCity.QuaveRen.Export.Image.Page.ImageRenderingExtension";
                    break;
                // CSV and JSON extensions are resolved from the same assembly as XML, under the
                // Text namespace.
                case ExportType.Csv:
                    asm = LoadAssembly("GrapeCity.QuaveRen.Export.Xml.v12");
                    typeName = "GrapeCity.QuaveRen.Export.Text.Page.CsvRenderingExtension";
                    break;
                case ExportType.Json:
                    asm = LoadAssembly("GrapeCity.QuaveRen.Export.Xml.v12");
                    typeName = "GrapeCity.QuaveRen.Export.Text.Page.JsonRenderingExtension";
                    break;
            }
            // The outputs are set here so each early return below leaves them null; Rdf, None and
            // unmapped formats arrive with asm still null.
            export = null;
            settings = null;

            Type exportType2;
            try
            {
                // GetType is told not to throw on a missing type and to ignore case; a null result
                // or any exception ends with no extension.
                exportType2 = asm != null ? asm.GetType(typeName, false, true) : null;
            }
            catch (Exception)
            {
                return;
            }
            if (exportType2 == null)
                return;

            try
            {
                // A failure to construct, or a failed cast to IRenderingExtension, is caught and
                // leaves export null.
                export = (Extensibility.Rendering.IRenderingExtension) Activator.CreateInstance(exportType2);
            }
            catch (Exception)
            {
                return;
            }
            try
            {
                // An extension that is not IConfigurable is discarded by resetting export to null,
                // so Enabled ends false; a throwing GetSupportedSettings is handled the same way.
                var configurable = export as Extensibility.Rendering.IConfigurable;
                if (configurable != null)
                    settings = configurable.GetSupportedSettings(_isFpl);
                else
                {
                    export = null;
                    return;
                }
            }
            catch (Exception)
            {
                export = null;
                return;
            }

            // Forces settings that match this export's mode: HTML MhtOutput follows forceOneFile,
            // Word always uses MHT output, and image Pagination follows _isFpl.
            switch (exportType)
            {
                case ExportType.Html:
                    SetPropertyIfAny(settings, "MhtOutput", _forceOneFile);
                    break;
                case ExportType.Word:
                    SetPropertyIfAny(settings, "UseMhtOutput", true);
                    break;
                case ExportType.Image:
                    SetPropertyIfAny(settings, "Pagination", _isFpl);
                    break;
            }
        }

        /// <summary>
        /// Sets a public property by reflection, quietly skipping a null settings object, a missing
        /// property or one without a public setter.
        /// </summary>
        private static void SetPropertyIfAny(Extensibility.Rendering.ISettings settings, string propertyName, object value)
        {
            if (settings == null)
                return;

            var settingsType = settings.GetType();
            var pi = settingsType.GetProperty(propertyName);
            if (pi == null)
                return;

            var setter = pi.GetSetMethod();
            if (setter == null)
                return;

            // The value is passed boxed in an object array, so the property has to accept its
            // type, e.g. a bool for MhtOutput.
            setter.Invoke(settings, new[] {value});
        }

        #endregion
    }
}
