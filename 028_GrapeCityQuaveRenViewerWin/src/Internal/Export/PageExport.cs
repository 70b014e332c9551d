/*
 * Wraps one page-report rendering extension as an Export that the viewer can list and run. The
 * extension is picked by export type and loaded by reflection from a separate export assembly. The
 * constructor builds the extension and its settings object once. The one-file flag, the filter
 * text and the file extension then query those settings each time they are read. DoExport copies
 * the settings and passes the extension to the viewer's Render on a worker task, which writes
 * either one stream into the chosen file or a set of files beside it. When the extension can't be
 * loaded or configured, Enabled is false and the settings stay null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.Specialized;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.IO;
using GrapeCity.QuaveRen.Rendering.IO;

namespace GrapeCity.QuaveRen.Viewer.Win.Internal.Export
{
  internal class PageExport : Export
  {
    /// <summary>
    /// Extension instance made by CreateRenderingExtension; null when its assembly, type or
    /// IConfigurable support is missing, which leaves the export disabled.
    /// </summary>
    private readonly IRenderingExtension _export;
    /// <summary>
    /// Settings object taken from the extension and handed out as ExportOptions; it is null
    /// whenever _export is null, and each getter below falls back to a default in that case.
    /// </summary>
    private readonly ISettings _settings;
    /// <summary>
    /// Passed to GetSupportedSettings, presets the Image Pagination setting, and decides whether
    /// Pagination is listed in FilteredProperties.
    /// </summary>
    private readonly bool _isFpl;
    /// <summary>
    /// When true, HTML output is forced into one MHT file: MhtOutput is preset, the filter and
    /// extension switch to MHT, and more HTML properties are listed as filtered.
    /// </summary>
    private readonly bool _forceOneFile;

    /// <summary>
    /// Overload that never forces single-file output.
    /// </summary>
    public PageExport(ExportType exportType, bool isFpl)
      : this(exportType, isFpl, false)
    {
    }

    public PageExport(ExportType exportType, bool isFpl, bool forceOneFile)
      : base(exportType)
    {
      // Both flags must be assigned before CreateRenderingExtension runs, because it reads them to
      // request settings and to preset MhtOutput and Pagination.
      _forceOneFile = forceOneFile;
      _isFpl = isFpl;
      CreateRenderingExtension(exportType, out _export, out _settings);
      Enabled = _export != null;
      // The resource key is built from the type name. For example, Html with forceOneFile gives
      // "PageMhtDisplayName", and Pdf gives "PagePdfDisplayName".
      string name = string.Format("Page{0}DisplayName", exportType == ExportType.Html && _forceOneFile ? "Mht" : exportType.ToString());
      DisplayName = ExportResources.GetResource(name);
    }

    #region overrides

    /// <summary>
    /// True means one output stream. With no settings the answer is true. Image is multi-file when
    /// Pagination parses as true, Xls when FileFormat is CSV in any case, and Html only when
    /// MhtOutput parses as false.
    /// </summary>
    public override bool IsOneFileExport
    {
      get
      {
        if (_settings == null)
          return true;
        switch (ExportType)
        {
          case ExportType.Image:
            bool result;
            return !(bool.TryParse(_settings.GetSettings()["Pagination"], out result) && result);
          case ExportType.Xls:
            string format = _settings.GetSettings()["FileFormat"];
            return !"CSV".Equals(format ?? string.Empty, StringComparison.InvariantCultureIgnoreCase);
          case ExportType.Html:
            bool mht;
            // A missing or unparsable MhtOutput and a true value both break out to return true;
            // only an explicit false reaches the return false below.
            if (bool.TryParse(_settings.GetSettings()["MhtOutput"], out mht))
            {
              if (mht)
                break;
            }
            else
              break;

            return false;
        }

        return true;
      }
    }

    /// <summary>
    /// Names of settings properties listed for filtering. MhtOutput, UseMhtOutput and, for FPL
    /// images, Pagination are the ones CreateRenderingExtension presets. Types without a case
    /// return null.
    /// </summary>
    public override IList<string> FilteredProperties
    {
      get
      {
        switch (ExportType)
        {
          case ExportType.Image:
            return _isFpl ? new[] { "Pagination" } : null;
          case ExportType.Html:
            // A forced MHT export also lists StyleStream, RenderingEngine and EmbedImages
            // alongside MhtOutput.
            return _forceOneFile ? (new[] { "MhtOutput", "StyleStream", "RenderingEngine", "EmbedImages" }) : new[] { "MhtOutput" };
          case ExportType.Word:
            return new[] { "UseMhtOutput" };
        }

        return null;
      }
    }

    /// <summary>
    /// Filter text comes from resources; it is empty when there are no settings.
    /// </summary>
    public override string Filter
    {
      get
      {
        if (_settings == null)
          return string.Empty;
        switch (ExportType)
        {
          case ExportType.Image:
            // ImageType is compared after upper-casing, so "png" and "Png" both select PngFilter;
            // unknown types get AllFilesFilter.
            string imageType = _settings.GetSettings()["ImageType"].ToUpperInvariant();
            switch (imageType)
            {
              case "BMP":
                return ExportResources.GetResource("BmpFilter");
              case "GIF":
                return ExportResources.GetResource("GifFilter");
              case "JPEG":
                return ExportResources.GetResource("JpegFilter");
              case "PNG":
                return ExportResources.GetResource("PngFilter");
              case "TIFF":
                return ExportResources.GetResource("TiffFilter");
              default:
                return ExportResources.GetResource("AllFilesFilter");
            }
          case ExportType.Html:
            return ExportResources.GetResource(_forceOneFile ? "MhtFilter" : "HtmlFilter");
          case ExportType.Pdf:
            return ExportResources.GetResource("PdfFilter");
          case ExportType.Word:
            // Word picks DOCM only when the format is OOXML and TOCAutoUpdate is true. Other OOXML
            // gets DOCX, and anything else gets DOC.
            return ExportResources.GetResource(IsDocxExport() ? IsDocmExport() ? "DocmFilter" : "DocxFilter" : "DocFilter");
          case ExportType.Xml:
            return ExportResources.GetResource("XmlFilter");
          case ExportType.Csv:
            return ExportResources.GetResource("CsvFilter");
          case ExportType.Json:
            return ExportResources.GetResource("JsonFilter");
          case ExportType.Txt:
            return ExportResources.GetResource("TxtFilter");
          case ExportType.Xls:
            return ExportResources.GetResource(IsXlsxExport() ? "XlsxFilter" : "XlsFilter");
          case ExportType.ExcelTD:
            return ExportResources.GetResource(IsCsvExport() ? "CsvFilter" : "XlsxFilter");
        }
        // Types without a case try a resource named after the type plus "Filter", and fall back to
        // AllFilesFilter when that lookup returns null.
        return ExportResources.GetResource(ExportType + "Filter") ?? ExportResources.GetResource("AllFilesFilter");
      }
    }

    /// <summary>
    /// IsXlsxExport, IsCsvExport and IsDocxExport each read FileFormat and compare it
    /// case-insensitively with one format name. Missing settings or an empty format yield false.
    /// </summary>
    private bool IsXlsxExport()
    {
      if (_settings == null)
        return false;

      var format = _settings.GetSettings()["FileFormat"];
      if (!string.IsNullOrEmpty(format))
        return format.Equals("xlsx", StringComparison.InvariantCultureIgnoreCase);

      return false;
    }

    private bool IsCsvExport()
    {
      if (_settings == null)
        return false;

      var format = _settings.GetSettings()["FileFormat"];
      if (!string.IsNullOrEmpty(format))
        return format.Equals("csv", StringComparison.InvariantCultureIgnoreCase);

      return false;
    }

    /// <summary>
    /// "ooxml" is the FileFormat value that selects DOCX or DOCM for Word in Filter and Extension.
    /// </summary>
    private bool IsDocxExport()
    {
      if (_settings == null)
        return false;

      var format = _settings.GetSettings()["FileFormat"];
      if (!string.IsNullOrEmpty(format))
        return format.Equals("ooxml", StringComparison.InvariantCultureIgnoreCase);

      return false;
    }

    /// <summary>
    /// True only when FileFormat is "ooxml" and TOCAutoUpdate converts to true. Convert.ToBoolean
    /// on a string accepts "True" or "False" in any case.
    /// </summary>
    private bool IsDocmExport()
    {
      if (_settings == null)
        return false;
      var format = _settings.GetSettings()["FileFormat"];
      var updateTOCAuto = _settings.GetSettings()["TOCAutoUpdate"];

      if (string.IsNullOrEmpty(format))
        return false;

      if (string.IsNullOrEmpty(updateTOCAuto))
        return false;

      if (Convert.ToBoolean(updateTOCAuto))
        return format.Equals("ooxml", StringComparison.InvariantCultureIgnoreCase);
      
      return false;
    }

    /// <summary>
    /// File extension including the dot. It is empty with no settings, and also for types without a
    /// case here, such as Csv, Json and Txt.
    /// </summary>
    public override string Extension
    {
      get
      {
        if (_settings == null)
          return string.Empty;
        switch (ExportType)
        {
          case ExportType.Image:
            // The extension is the lower-cased ImageType, e.g. "PNG" gives ".png".
            string imageType = _settings.GetSettings()["ImageType"];
            return "." + imageType.ToLowerInvariant();
          case ExportType.Html:
            return _forceOneFile ? ".mht" : ".html";
          case ExportType.Pdf:
            return ".pdf";
          case ExportType.Word:
            return IsDocxExport() ? (IsDocmExport() ? ".docm" : ".docx") : ".doc";
          case ExportType.Xml:
            return ".xml";
          case ExportType.Xls:
            return IsXlsxExport() ? ".xlsx" : ".xls";
          case ExportType.ExcelTD:
            return IsCsvExport() ? ".csv" : ".xlsx";
        }
        return string.Empty;
      }
    }

    /// <summary>
    /// Hands out the same settings instance that the getters above query, or null when the
    /// extension could not be configured.
    /// </summary>
    public override object ExportOptions
    {
      get
      {
        return _settings;
      }
    }

    /// <summary>
    /// Runs the render on a thread-pool task and blocks until it ends.
    /// </summary>
    public override void DoExport(IExportViewer viewer, string fileName)
    {
      // The settings are copied into a fresh collection before the task starts, so the render
      // works from a snapshot; with no settings an empty collection is used.
      var settings = _settings == null ? new NameValueCollection() : new NameValueCollection(_settings.GetSettings());
      var task = Task.Run(() =>
      {
        try
        {
          // Image output always uses the directory provider, even when a single file is expected.
          // Other single-stream exports write straight into fileName, which FileMode.Create
          // creates or overwrites.
          if (IsOneFileExport && ExportType != ExportType.Image)
          {
            using (var fileStream = new FileStream(fileName, FileMode.Create))
              viewer.Render(_export, new SingleStreamStreamProvider(fileStream), settings);
          }
          else
          {
            // Multi-file output goes beside the chosen file and is named from its base name, e.g.
            // out\report.html gives directory "out" and base name "report".
            viewer.Render(_export, new FileStreamProvider(new DirectoryInfo(Path.GetDirectoryName(fileName)),
              Path.GetFileNameWithoutExtension(fileName)), settings);
          }
        }
        catch (Exception ex)
        {
          // Failures in file creation or rendering are reported through the viewer, so task.Wait
          // below returns normally for them.
          viewer.HandleError(ex);
        }
      });
      task.Wait();
      task.Dispose();
    }
    #endregion

    #region assembly resolution

    /// <summary>
    /// Loads the export assembly for the type, creates the named extension by reflection, and asks
    /// it for settings. Each failure returns early; failures up to and including the settings
    /// request leave export null, which disables the export.
    /// </summary>
    private void CreateRenderingExtension(ExportType exportType, out IRenderingExtension export, out ISettings settings)
    {
      Assembly pageAssembly = null;
      string extensionTypeName = null;
      export = null;
      settings = null;

      switch (exportType)
      {
        case ExportType.Html:
          {
            Assembly htmlAssembly = LoadAssembly("GrapeCity.QuaveRen.Export.Html");
            extensionTypeName = "GrapeCity.QuaveRen.Export.Html.Page.HtmlRenderingExtension";
            pageAssembly = htmlAssembly;

          }
          break;
        case ExportType.Pdf:
          {
            Assembly htmlAssembly = LoadAssembly("GrapeCity.QuaveRen.Export.Pdf");
            extensionTypeName = "GrapeCity.QuaveRen.Export.Pdf.Page.PdfRenderingExtension";
            pageAssembly = htmlAssembly;

          }
          break;
        // Word, Xls and ExcelTD are only attempted when LoadExcelMsAssembly returns an assembly;
        // otherwise pageAssembly stays null.
        case ExportType.Word:
          if (LoadExcelMsAssembly() != null)
          {
            Assembly htmlAssembly = LoadAssembly("GrapeCity.QuaveRen.Export.Word");
            extensionTypeName = "GrapeCity.QuaveRen.Export.Word.Page.WordRenderingExtension";
            pageAssembly = htmlAssembly;
          }
          break;
        case ExportType.Xls:
          if (LoadExcelMsAssembly() != null)
          {
            Assembly htmlAssembly = LoadAssembly("GrapeCity.QuaveRen.Export.Excel");
            extensionTypeName = "GrapeCity.QuaveRen.Export.Excel.Page.ExcelRenderingExtension";
            pageAssembly = htmlAssembly;
          }
          break;
        case ExportType.Xml:
          {
            Assembly htmlAssembly = LoadAssembly("GrapeCity.QuaveRen.Export.Xml");
            extensionTypeName = "GrapeCity.QuaveRen.Export.Xml.Page.XmlRenderingExtension";
            pageAssembly = htmlAssembly;
          }
          break;
        case ExportType.Image:
          {
            Assembly htmlAssembly = LoadAssembly("GrapeCity.QuaveRen.Export.Image");
            extensionTypeName = "GrapeCity.QuaveRen.Export.Image.Page.ImageRenderingExtension";
            pageAssembly = htmlAssembly;

          }
          break;
        // The Csv, Json and Txt extensions are looked up in the assembly loaded under the Xml
        // name.
        case ExportType.Csv:
          {
            Assembly htmlAssembly = LoadAssembly("GrapeCity.QuaveRen.Export.Xml");
            extensionTypeName = "GrapeCity.QuaveRen.Export.Text.Page.CsvRenderingExtension";
            pageAssembly = htmlAssembly;
          }
          break;
        case ExportType.Json:
          {
            Assembly htmlAssembly = LoadAssembly("GrapeCity.QuaveRen.Export.Xml");
            extensionTypeName = "GrapeCity.QuaveRen.Export.Text.Page.JsonRenderingExtension";
            pageAssembly = htmlAssembly;
          }        
          break;
        case ExportType.Txt:
          {
            Assembly htmlAssembly = LoadAssembly("GrapeCity.QuaveRen.Export.Xml");
            extensionTypeName = "GrapeCity.QuaveRen.Export.Text.Page.TxtRenderingExtension";
            pageAssembly = htmlAssembly;
          }
          break;
        case ExportType.ExcelTD:
          if (LoadExcelMsAssembly() != null)
          {
            Assembly htmlAssembly = LoadAssembly("GrapeCity.QuaveRen.Export.Excel");
            extensionTypeName = "GrapeCity.QuaveRen.Export.Excel.Page.ExcelTransformationDevice";
            pageAssembly = htmlAssembly;
          }
          break;
      }

      Type type;
      try
      {
        // The type lookup ignores case and does not throw for a missing type. A null pageAssembly
        // gives a null type through the ?. operator.
        type = pageAssembly?.GetType(extensionTypeName, false, true);
      }
      catch (Exception)
      {
        return;
      }
      if (type == null)
        return;

      try
      {
        // Needs a public parameterless constructor. A failed creation, or a type that can't be
        // cast to IRenderingExtension, leaves export null.
        export = (IRenderingExtension)Activator.CreateInstance(type);
      }
      catch (Exception)
      {
        return;
      }
      try
      {
        // An extension without IConfigurable is dropped: export is reset to null so Enabled ends
        // false.
        var configurable = export as IConfigurable;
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

      // Presets from the constructor flags: Image Pagination follows _isFpl, HTML MhtOutput
      // follows _forceOneFile, and Word UseMhtOutput is always true. These are the names
      // FilteredProperties lists.
      switch (exportType)
      {
        case ExportType.Image:
          SetPropertyIfAny(settings, "Pagination", _isFpl);
          break;
        case ExportType.Html:
          SetPropertyIfAny(settings, "MhtOutput", _forceOneFile);
          break;
        case ExportType.Word:
          SetPropertyIfAny(settings, "UseMhtOutput", true);
          break;
      }
    }

    /// <summary>
    /// Sets a public writable property by reflection. It returns quietly when settings is null or
    /// when the property or its public setter is missing. Exceptions from the setter are not
    /// caught.
    /// </summary>
    private static void SetPropertyIfAny(ISettings settings, string propertyName, object value)
    {
      if (settings == null)
        return;
      var property = settings.GetType().GetProperty(propertyName);
      if (property == null)
        return;
      var setter = property.GetSetMethod();
      if (setter == null)
        return;
      setter.Invoke(settings, new[] { value });
    }
    #endregion
    /// <summary>
    /// Small extension that saves the report's PageDocument as a JSON snapshot into the primary
    /// stream.
    /// </summary>
    private class JsonRe : IRenderingExtension
    {
      internal class Settings : ISettings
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
      /// The shorter Render overloads forward with an empty settings collection and
      /// CancellationToken.None.
      /// </summary>
      public void Render(IReport report, StreamProvider streams)
      {
        Render(report, streams, new NameValueCollection(), CancellationToken.None);
      }

      public void Render(IReport report, StreamProvider streams, NameValueCollection settings)
      {
        Render(report, streams, settings, CancellationToken.None);
      }

      public void Render(IReport report, StreamProvider streams, NameValueCollection settings, CancellationToken cancel)
      {
        // When the report offers no PageDocument service, nothing is written and no stream is
        // created.
        var document = report.GetService(typeof(Document.PageDocument)) as Document.PageDocument;
        if (document != null)
        {
          using (var stream = streams.CreatePrimaryStream("application/json", "json").OpenStream())
          {
            document.SaveSnapshot(stream, false);
          }
        }
      }
    }

  }
}
