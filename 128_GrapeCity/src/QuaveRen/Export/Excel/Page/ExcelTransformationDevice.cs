/*
 * Exports a report's data either to one xlsx workbook or to a set of CSV files, chosen by the
 * FileFormat setting. Every Render overload funnels into the four-argument version. That version
 * validates its arguments, builds a font and text-metrics pipeline, and passes the report to
 * DataExcelExport. Settings parses a NameValueCollection into xlsx options, CSV options and the
 * format choice, and a fresh Settings object is also what GetSupportedSettings returns. If
 * anything fails after argument checking, the stream provider is told to clean up and the
 * exception is rethrown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading;
using GrapeCity.QuaveRen.Configuration;
using GrapeCity.QuaveRen.Export.Excel.Internal;
using GrapeCity.QuaveRen.Export.Excel.Page.AssemblyResources;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.IO;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.QuaveRen.ReportsCore.Tools;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.SpreadBuilder;

namespace GrapeCity.QuaveRen.Export.Excel.Page
{
    public class ExcelTransformationDevice : IRenderingExtension, IConfigurable
    {
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [System.Obsolete("This field can be removed in future.")]
        public Stream TemplateStream { get; set; }

        /// <summary>
        /// Renders the report to Excel format and saves the result document into the specified primary stream.
        /// </summary>
        /// <param name="report">Report document to render.</param>
        /// <param name="streamProvider">Stream provider interface instance used to create streams.</param>
        /// <exception cref="ArgumentNullException"><paramref name="report" /> or <paramref name="streamProvider"/> is <c>null</c>.</exception>
        public void Render(IReport report, StreamProvider streamProvider) => Render(report, streamProvider, new System.Collections.Specialized.NameValueCollection(), CancellationToken.None);

        /// <summary>
        /// Renders the report to Excel format and saves the result document into the specified primary stream.
        /// </summary>
        /// <param name="report">Report document to render.</param>
        /// <param name="streamProvider">Stream provider interface instance used to create streams.</param>
        /// <exception cref="ArgumentNullException"><paramref name="report" /> or <paramref name="streamProvider"/> is <c>null</c>.</exception>
        public void Render(IReport report, StreamProvider streamProvider, CancellationToken cancel) => Render(report, streamProvider, new System.Collections.Specialized.NameValueCollection(), cancel);

        /// <summary>
        /// Passes CancellationToken.None, so this overload cannot be cancelled.
        /// </summary>
        public void Render(IReport report, StreamProvider streamProvider, System.Collections.Specialized.NameValueCollection settings) => Render(report, streamProvider, settings, CancellationToken.None);
        public void Render(IReport report, StreamProvider streamProvider, System.Collections.Specialized.NameValueCollection settings, CancellationToken cancel)
        {
            // These checks run before the try block, so a null argument throws without calling
            // CleanUpOnError.
            if (report == null)
                throw new ArgumentNullException(nameof(report));
            if (streamProvider == null)
                throw new ArgumentNullException(nameof(streamProvider));
            if (settings == null)
                throw new ArgumentNullException(nameof(settings));
            try
            {
                // Uses the report's own font factory when the report supplies one as a service;
                // otherwise it creates a new FontsFactory.
                var fontsFactory = (report as IServiceProvider).GetService(typeof(IFontsFactory)) as IFontsFactory ?? new FontsFactory(true, null, null, true);
                ITextMetricsProvider textProvider = new TextMetricsProvider(fontsFactory);
                var docRenderersFactory = new GdiRenderersFactory(null);
                // One exporter instance serves both branches, built from the text metrics, the
                // renderers factory and EncryptedOpenXmlTools.Export.
                DataExcelExport dataExcelExport = new DataExcelExport(textProvider, docRenderersFactory, EncryptedOpenXmlTools.Export);

                // Parsed from the same collection, but only FileFormat and Csv.Encoding are read
                // from it here; the format-specific option objects below are filled directly from
                // the raw collection.
                var set = new Settings(settings);
                if (set.FileFormat == ExcelDataFileFormat.Xlsx)
                {
                    var xlsx = new DataXlsxSettings{ TooManyRowsMessage = ExcelTdResources.TooManyRowsMessage };
                    settings.ApplyTo(xlsx, false, true);
                    // Reuses the provider's primary stream when one exists and creates an
                    // xlsx-typed one otherwise; the using block disposes the opened stream even if
                    // the export throws.
                    using (var stream = (streamProvider.GetPrimaryStream() ?? streamProvider.CreatePrimaryStream("application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", ".xlsx")).OpenStream())
                    {
                        dataExcelExport.ExportToXlsx(report, stream, xlsx, cancel);
                    }
                }
                else
                {
                    // In the CSV branch the exporter calls back once per table name, and each call
                    // opens its own secondary .csv stream.
                    var csv = new DataCsvSettings();
                    settings.ApplyTo(csv, false, true);
                    var streams = new List<Stream>();
                    try
                    {
                        dataExcelExport.ExportToCsv(report, (tableName) =>
                        {
                            var stream = streamProvider.CreateSecondaryStream(tableName, "text/csv", ".csv").OpenStream();
                            // Each stream is recorded as soon as it is opened, so the finally
                            // block disposes every one of them, including those opened before a
                            // failure.
                            streams.Add(stream);
                            // The writer's encoding comes from the parsed CSV settings, not from
                            // the DataCsvSettings object.
                            return new StreamWriter(stream, set.Csv.Encoding);
                        }, csv, cancel);
                    }
                    finally
                    {
                        foreach (var stream in streams)
                        {
                            stream.Dispose();
                        }
                    }
                }
            }
            catch
            {
                // The provider removes what it produced before the original exception is rethrown;
                // a bare throw keeps the original stack trace.
                streamProvider.CleanUpOnError();
                throw;
            }
        }

        public ISettings GetSupportedSettings()
        {
            return GetSupportedSettings(false);
        }
        /// <summary>
        /// The flag does not change the result: both overloads return a new Settings with defaults
        /// applied.
        /// </summary>
        public ISettings GetSupportedSettings(bool fpl)
        {
            return new Settings();
        }
    }

    public sealed class Settings : ISettings
    {
        /// <summary>
        /// These static members return the property names through nameof, so renaming a property
        /// keeps the string in step.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [System.Obsolete("This field can be removed in future.")]
        public static string TemplatePropertyName => nameof(Template);

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [System.Obsolete("This field can be removed in future.")]
        public static string ReadOnlyRecommendedPropertyName => nameof(ReadOnlyRecommended);

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [System.Obsolete("This field can be removed in future.")]
        public static string UseDefaultPalettePropertyName => nameof(UseDefaultPalette);

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [System.Obsolete("This field can be removed in future.")]
        public static string ProtectWorkbookPasswordPropertyName => nameof(ProtectWorkbookPassword);

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [System.Obsolete("This field can be removed in future.")]
        public string Template { get; set; }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [System.Obsolete("This field can be removed in future.")]
        public bool ReadOnlyRecommended { get; set; }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [System.Obsolete("This field can be removed in future.")]
        public bool UseDefaultPalette { get; set; }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [System.Obsolete("This field can be removed in future.")]
        public string ProtectWorkbookPassword { get; set; }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [System.Obsolete("This field can be removed in future.")]
        public string PaperWidth { get; set; }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [System.Obsolete("This field can be removed in future.")]
        public string PaperHeight { get; set; }

        /// <summary>
        /// The nested option objects are created before ApplyDefaults runs, and their setters are
        /// private, so they are never replaced afterwards.
        /// </summary>
        public Settings()
        {
            Xlsx = new XlsxSettings();
            Csv = new CsvSettings();
            this.ApplyDefaults();
        }

        /// <summary>
        /// Chains to the parameterless constructor so that keys missing from the collection keep
        /// their defaults.
        /// </summary>
        public Settings(System.Collections.Specialized.NameValueCollection settings) : this()
        {
            ((ISettings)this).ApplySettings(settings);
        }

        [DefaultValue(ExcelDataFileFormat.Xlsx)]
        [ExcelTdResourceDescription("Desc_FileFormat")]
        [ExcelTdResourceDisplayName("FileFormatName")]
        public ExcelDataFileFormat FileFormat { get; set; }

        [TypeConverter(typeof(ExpandableObjectConverter))]
        [ExcelTdResourceDescription("Desc_Xlsx")]
        [ExcelTdResourceDisplayName("XlsxName")]
        public XlsxSettings Xlsx { get; private set; }

        [TypeConverter(typeof(ExpandableObjectConverter))]
        [ExcelTdResourceDescription("Desc_Csv")]
        [ExcelTdResourceDisplayName("CsvName")]
        public CsvSettings Csv { get; private set; }

        public void ApplySettings(System.Collections.Specialized.NameValueCollection settings)
        {
            // A null collection is treated as empty, which leaves the defaults in place and
            // selects Xlsx.
            settings = settings ?? new System.Collections.Specialized.NameValueCollection();
            settings.ApplyTo(Xlsx, true, true);
            settings.ApplyTo(Csv, false, true);
            // The match is case-insensitive and exact. For example, "csv" or "CSV" selects Csv,
            // while "xls", "Xlsx", an empty value or a missing key all select Xlsx.
            FileFormat = "CSV".Equals(settings["FileFormat"] ?? string.Empty, StringComparison.InvariantCultureIgnoreCase)
                             ? ExcelDataFileFormat.Csv
                             : ExcelDataFileFormat.Xlsx;
        }

        public override string ToString()
        {
            return @"ExcelTransformationDevice Settings";
        }

        /// <summary>
        /// The Xlsx, Xlsx.Security and Csv objects all write into one collection, and then
        /// FileFormat is written as the enum name. For example, Csv becomes "Csv", which
        /// ApplySettings reads back case-insensitively, so a round trip keeps the format.
        /// </summary>
        public System.Collections.Specialized.NameValueCollection GetSettings()
        {
            var col = new System.Collections.Specialized.NameValueCollection();
            col.UpdateSettings(Xlsx);
            col.UpdateSettings(Xlsx.Security);
            col.UpdateSettings(Csv);
            col["FileFormat"] = FileFormat.ToString();
            return col;
        }

        /// <summary>
        /// Delegates to GetSettings, so converting a null reference throws NullReferenceException.
        /// </summary>
        public static implicit operator System.Collections.Specialized.NameValueCollection(Settings settings)
        {
            return settings.GetSettings();
        }
    }
}
