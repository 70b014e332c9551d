/*
 * Wraps a page-report rendering extension as one viewer export format, loading it by reflection
 * from a per-format export assembly. The constructor calls CreateRenderingExtension, which fills
 * the extension and its settings object and presets a few settings. If either part cannot be
 * created, the export stays disabled. Filter, Extension and IsOneFileExport read the live settings
 * (FileFormat, TOCAutoUpdate, MhtOutput, the image type and Pagination), so they change as the
 * user edits ExportOptions. DoExport copies the settings and renders through the viewer into
 * either one file stream or a folder of files.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.IO;
using GrapeCity.QuaveRen.Rendering.IO;

namespace GrapeCity.QuaveRen.Viewer.Win.Internal.Export
{
  internal class PageExport : GrapeCity.QuaveRen.Viewer.Win.Internal.Export.Export
  {
    /// <summary>
    /// Rendering extension created by reflection. It is null when the format's assembly or type is
    /// unavailable, which also makes Enabled false.
    /// </summary>
    private readonly IRenderingExtension _export;
    /// <summary>
    /// Settings object returned by the extension's GetSupportedSettings. The same instance is
    /// handed out as ExportOptions, and every format-dependent property below reads it at call
    /// time.
    /// </summary>
    private readonly ISettings _settings;
    /// <summary>
    /// Passed to GetSupportedSettings, and decides both the image Pagination setting and whether
    /// Pagination appears in FilteredProperties.
    /// </summary>
    private readonly bool _isFpl;
    /// <summary>
    /// For Html, selects the single-file variant: it drives MhtOutput, the .mht extension, the Mht
    /// filter and the Mht display name.
    /// </summary>
    private readonly bool _forceOneFile;

    /// <summary>
    /// Rendering extension that writes the report's PageDocument service as a JSON snapshot into
    /// the primary stream; when the report offers no PageDocument, nothing is written. Its nested
    /// Settings has nothing to configure: GetSettings returns an empty collection and ApplySettings
    /// ignores its input.
    /// </summary>
    private class JsonRe : IRenderingExtension
    {
      internal class Settings : ISettings
      {
        public NameValueCollection GetSettings() => new NameValueCollection();

        public void ApplySettings(NameValueCollection settings)
        {
        }
      }

      /// <summary>
      /// Delegates with an empty collection; the three-argument overload does not read its settings
      /// argument.
      /// </summary>
      public void Render(IReport report, GrapeCity.QuaveRen.Extensibility.Rendering.IO.StreamProvider streams) =>
        this.Render(report, streams, new NameValueCollection());

      public void Render(IReport report, GrapeCity.QuaveRen.Extensibility.Rendering.IO.StreamProvider streams, NameValueCollection settings)
      {
        PageDocument service = report.GetService(typeof (PageDocument)) as PageDocument;
        if (service == null)
          return;
        // The stream is disposed after saving; with SingleStreamStreamProvider that only flushes,
        // so the caller's file stays open.
        using (Stream stream = streams.CreatePrimaryStream("application/json", "json").OpenStream())
          service.SaveSnapshot(stream, PersistOptions.None);
      }
    }

    /// <summary>
    /// Defaults forceOneFile to false, so an Html export produces .html rather than .mht.
    /// </summary>
    public PageExport(GrapeCity.QuaveRen.Viewer.Win.Internal.Export.ExportType exportType, bool isFpl)
      : this(exportType, isFpl, false)
    {
    }

    public PageExport(
      GrapeCity.QuaveRen.Viewer.Win.Internal.Export.ExportType exportType,
      bool isFpl,
      bool forceOneFile)
      : base(exportType)
    {
      this._forceOneFile = forceOneFile;
      this._isFpl = isFpl;
      // Fills _export and _settings, so it must run before Enabled is computed; it reads _isFpl
      // and _forceOneFile, so those fields are assigned first.
      this.CreateRenderingExtension(exportType, out this._export, out this._settings);
      this.Enabled = this._export != null;
      // Builds the resource key from the format: Html with forceOneFile gives
      // "PageMhtDisplayName", and Pdf gives "PagePdfDisplayName".
      this.DisplayName = ExportResources.GetResource(string.Format("Page{0}DisplayName", (this.ExportType == GrapeCity.QuaveRen.Viewer.Win.Internal.Export.ExportType.Html && forceOneFile ? (object) "Mht" : (object) this.ExportType.ToString())));
    }

    /// <summary>
    /// A paginated image export returns false. Html follows the MhtOutput setting, treating a
    /// missing or non-boolean value as true. Every other format returns true. For example, Html
    /// with MhtOutput "False" gives false, and Html with MhtOutput absent gives true.
    /// </summary>
    public override bool IsOneFileExport
    {
      get
      {
        // The cast assumes the image extension's settings object is the image Settings type.
        if (this.ExportType == GrapeCity.QuaveRen.Viewer.Win.Internal.Export.ExportType.Image && ((GrapeCity.QuaveRen.Export.Image.Page.Settings) this._settings).Pagination)
          return false;
        bool mhtOutput;
        return this.ExportType != GrapeCity.QuaveRen.Viewer.Win.Internal.Export.ExportType.Html || !bool.TryParse(this._settings.GetSettings()["MhtOutput"], out mhtOutput) || mhtOutput;
      }
    }

    /// <summary>
    /// Names of the settings that CreateRenderingExtension fixes itself (Pagination, MhtOutput,
    /// UseMhtOutput). The single-file Html variant adds StyleStream, RenderingEngine and
    /// EmbedImages, and null means no names for that format.
    /// </summary>
    public override IList<string> FilteredProperties
    {
      get
      {
        switch (this.ExportType)
        {
          case GrapeCity.QuaveRen.Viewer.Win.Internal.Export.ExportType.Image:
            // Pagination is listed only for FPL reports, the case in which it was set from _isFpl.
            if (!this._isFpl)
              return null;
            return new string[] { "Pagination" };
          case GrapeCity.QuaveRen.Viewer.Win.Internal.Export.ExportType.Html:
            if (!this._forceOneFile)
              return new string[] { "MhtOutput" };
            return new string[]
            {
              "MhtOutput",
              "StyleStream",
              "RenderingEngine",
              "EmbedImages"
            };
          case GrapeCity.QuaveRen.Viewer.Win.Internal.Export.ExportType.Word:
            return new string[] { "UseMhtOutput" };
          default:
            return null;
        }
      }
    }

    /// <summary>
    /// File-dialog filter text from resources, chosen by format and, for Image, Word and Xls, by
    /// the current settings.
    /// </summary>
    public override string Filter
    {
      get
      {
        switch (this.ExportType)
        {
          case GrapeCity.QuaveRen.Viewer.Win.Internal.Export.ExportType.Image:
            switch (((GrapeCity.QuaveRen.Export.Image.Page.Settings) this._settings).ImageType)
            {
              case GrapeCity.QuaveRen.Export.Image.Page.Renderers.ImageType.BMP:
                return ExportResources.GetResource("BmpFilter");
              case GrapeCity.QuaveRen.Export.Image.Page.Renderers.ImageType.GIF:
                return ExportResources.GetResource("GifFilter");
              case GrapeCity.QuaveRen.Export.Image.Page.Renderers.ImageType.JPEG:
                return ExportResources.GetResource("JpegFilter");
              case GrapeCity.QuaveRen.Export.Image.Page.Renderers.ImageType.PNG:
                return ExportResources.GetResource("PngFilter");
              case GrapeCity.QuaveRen.Export.Image.Page.Renderers.ImageType.TIFF:
                return ExportResources.GetResource("TiffFilter");
              default:
                return ExportResources.GetResource("AllFilesFilter");
            }
          case GrapeCity.QuaveRen.Viewer.Win.Internal.Export.ExportType.Html:
            return ExportResources.GetResource(this._forceOneFile ? "MhtFilter" : "HtmlFilter");
          case GrapeCity.QuaveRen.Viewer.Win.Internal.Export.ExportType.Pdf:
            return ExportResources.GetResource("PdfFilter");
          case GrapeCity.QuaveRen.Viewer.Win.Internal.Export.ExportType.Word:
            // FileFormat "ooxml" gives Docx, or Docm when TOCAutoUpdate is also true; any other
            // FileFormat gives Doc.
            return ExportResources.GetResource(this.IsDocxExport() ? (this.IsDocmExport() ? "DocmFilter" : "DocxFilter") : "DocFilter");
          case GrapeCity.QuaveRen.Viewer.Win.Internal.Export.ExportType.Xml:
            return ExportResources.GetResource("XmlFilter");
          case GrapeCity.QuaveRen.Viewer.Win.Internal.Export.ExportType.Xls:
            return ExportResources.GetResource(this.IsXlsxExport() ? "XlsxFilter" : "XlsFilter");
          default:
            // Other formats try a resource named after the format, so Csv looks up "CsvFilter",
            // and fall back to "AllFilesFilter" when that lookup returns null.
            return ExportResources.GetResource(this.ExportType.ToString() + "Filter") ?? ExportResources.GetResource("AllFilesFilter");
        }
      }
    }

    /// <summary>
    /// Compares FileFormat case-insensitively with "xlsx"; a null settings object or a missing or
    /// empty value gives false.
    /// </summary>
    private bool IsXlsxExport()
    {
      if (this._settings == null)
        return false;
      string settings = this._settings.GetSettings()["FileFormat"];
      return !string.IsNullOrEmpty(settings) && settings.Equals("xlsx", StringComparison.InvariantCultureIgnoreCase);
    }

    /// <summary>
    /// Compares FileFormat case-insensitively with "ooxml"; a null settings object or a missing or
    /// empty value gives false.
    /// </summary>
    private bool IsDocxExport()
    {
      if (this._settings == null)
        return false;
      string settings = this._settings.GetSettings()["FileFormat"];
      return !string.IsNullOrEmpty(settings) && settings.Equals("ooxml", StringComparison.InvariantCultureIgnoreCase);
    }

    /// <summary>
    /// True only when FileFormat is "ooxml" and TOCAutoUpdate converts to true. A non-empty
    /// TOCAutoUpdate that is not a boolean string makes Convert.ToBoolean throw a FormatException.
    /// </summary>
    private bool IsDocmExport()
    {
      if (this._settings == null)
        return false;
      string settings = this._settings.GetSettings()["FileFormat"];
      string s = this._settings.GetSettings()["TOCAutoUpdate"];
      return !string.IsNullOrEmpty(settings) && !string.IsNullOrEmpty(s) && Convert.ToBoolean(s) && settings.Equals("ooxml", StringComparison.InvariantCultureIgnoreCase);
    }

    /// <summary>
    /// Mirrors Filter. For example, Word with FileFormat "OOXML" and TOCAutoUpdate "True" yields
    /// .docm, with TOCAutoUpdate "False" yields .docx, and with no FileFormat yields .doc. An
    /// unknown image type or format gives an empty string.
    /// </summary>
    public override string Extension
    {
      get
      {
        switch (this.ExportType)
        {
          case GrapeCity.QuaveRen.Viewer.Win.Internal.Export.ExportType.Image:
            switch (((GrapeCity.QuaveRen.Export.Image.Page.Settings) this._settings).ImageType)
            {
              case GrapeCity.QuaveRen.Export.Image.Page.Renderers.ImageType.BMP:
                return ".bmp";
              case GrapeCity.QuaveRen.Export.Image.Page.Renderers.ImageType.GIF:
                return ".gif";
              case GrapeCity.QuaveRen.Export.Image.Page.Renderers.ImageType.JPEG:
                return ".jpeg";
              case GrapeCity.QuaveRen.Export.Image.Page.Renderers.ImageType.PNG:
                return ".png";
              case GrapeCity.QuaveRen.Export.Image.Page.Renderers.ImageType.TIFF:
                return ".tiff";
              default:
                return string.Empty;
            }
          case GrapeCity.QuaveRen.Viewer.Win.Internal.Export.ExportType.Html:
            return !this._forceOneFile ? ".html" : ".mht";
          case GrapeCity.QuaveRen.Viewer.Win.Internal.Export.ExportType.Pdf:
            return ".pdf";
          case GrapeCity.QuaveRen.Viewer.Win.Internal.Export.ExportType.Word:
            return !this.IsDocxExport() ? ".doc" : (!this.IsDocmExport() ? ".docx" : ".docm");
          case GrapeCity.QuaveRen.Viewer.Win.Internal.Export.ExportType.Xml:
            return ".xml";
          case GrapeCity.QuaveRen.Viewer.Win.Internal.Export.ExportType.Xls:
            return !this.IsXlsxExport() ? ".xls" : ".xlsx";
          default:
            return string.Empty;
        }
      }
    }

    /// <summary>
    /// Hands out the live settings object, so user edits affect Filter, Extension and
    /// IsOneFileExport as well as the next DoExport.
    /// </summary>
    public override object ExportOptions => (object) this._settings;

    /// <summary>
    /// Renders on a separate Task but waits for it, so the call returns only after the export
    /// finishes or fails. Exceptions go to viewer.HandleError inside the task, so Wait does not
    /// rethrow them.
    /// </summary>
    public override void DoExport(IExportViewer viewer, string fileName)
    {
      // Copies the settings before the task starts, so rendering uses the values as they were at
      // call time.
      NameValueCollection settings = new NameValueCollection(this._settings.GetSettings());
      Task task = new Task((Action) (() =>
      {
        try
        {
          // Image always takes the folder branch, even when IsOneFileExport is true. That branch
          // gives FileStreamProvider the folder of fileName and its name without extension as a
          // base, so C:\out\report.png gives folder C:\out and base report.
          if (this.IsOneFileExport && this.ExportType != GrapeCity.QuaveRen.Viewer.Win.Internal.Export.ExportType.Image)
          {
            // FileMode.Create overwrites any existing file. This using block closes the file,
            // because the streams handed to the renderer only flush on close.
            using (FileStream fileStream = new FileStream(fileName, FileMode.Create))
              viewer.Render(this._export, (GrapeCity.QuaveRen.Extensibility.Rendering.IO.StreamProvider) new SingleStreamStreamProvider((Stream) fileStream), settings);
          }
          else
            viewer.Render(this._export, (GrapeCity.QuaveRen.Extensibility.Rendering.IO.StreamProvider) new FileStreamProvider(new DirectoryInfo(Path.GetDirectoryName(fileName)), Path.GetFileNameWithoutExtension(fileName)), settings);
        }
        catch (Exception ex)
        {
          viewer.HandleError(ex);
        }
      }));
      task.Start();
      task.Wait();
      task.Dispose();
    }

    /// <summary>
    /// Maps the format to an export assembly and an extension type name, creates the extension and
    /// asks it for settings; any failure leaves export and settings null. Word and Xls load only
    /// when LoadExcelMsAssembly returns an assembly, formats without a case get no assembly, and
    /// Csv and Json are looked up in the Xml assembly.
    /// </summary>
    private void CreateRenderingExtension(
      GrapeCity.QuaveRen.Viewer.Win.Internal.Export.ExportType exportType,
      out IRenderingExtension export,
      out ISettings settings)
    {
      Assembly assemblyHolder = (Assembly) null;
      string s = (string) null;
      switch (exportType)
      {
        case GrapeCity.QuaveRen.Viewer.Win.Internal.Export.ExportType.Html:
          assemblyHolder = GrapeCity.QuaveRen.Viewer.Win.Internal.Export.Export.LoadAssembly("GrapeCity.QuaveRen.Export.Html");
          s = "GrapeCity.QuaveRen.Export.Html.Page.HtmlRenderingExtension";
          break;
        case GrapeCity.QuaveRen.Viewer.Win.Internal.Export.ExportType.Pdf:
          assemblyHolder = GrapeCity.QuaveRen.Viewer.Win.Internal.Export.Export.LoadAssembly("GrapeCity.QuaveRen.Export.Pdf");
          s = "GrapeCity.QuaveRen.Export.Pdf.Page.PdfRenderingExtension";
          break;
        case GrapeCity.QuaveRen.Viewer.Win.Internal.Export.ExportType.Word:
          if (GrapeCity.QuaveRen.Viewer.Win.Internal.Export.Export.LoadExcelMsAssembly() != (Assembly) null)
          {
            assemblyHolder = GrapeCity.QuaveRen.Viewer.Win.Internal.Export.Export.LoadAssembly("GrapeCity.QuaveRen.Export.Word");
            s = "GrapeCity.QuaveRen.Export.Word.Page.WordRenderingExtension";
            break;
          }
          break;
        case GrapeCity.QuaveRen.Viewer.Win.Internal.Export.ExportType.Xls:
          if (GrapeCity.QuaveRen.Viewer.Win.Internal.Export.Export.LoadExcelMsAssembly() != (Assembly) null)
          {
            assemblyHolder = GrapeCity.QuaveRen.Viewer.Win.Internal.Export.Export.LoadAssembly("GrapeCity.QuaveRen.Export.Excel");
            s = "GrapeCity.QuaveRen.Export.Excel.Page.ExcelRenderingExtension";
            break;
          }
          break;
        case GrapeCity.QuaveRen.Viewer.Win.Internal.Export.ExportType.Xml:
          assemblyHolder = GrapeCity.QuaveRen.Viewer.Win.Internal.Export.Export.LoadAssembly("GrapeCity.QuaveRen.Export.Xml");
          s = "GrapeCity.QuaveRen.Export.Xml.Page.XmlRenderingExtension";
          break;
        case GrapeCity.QuaveRen.Viewer.Win.Internal.Export.ExportType.Image:
          assemblyHolder = GrapeCity.QuaveRen.Viewer.Win.Internal.Export.Export.LoadAssembly("GrapeCity.QuaveRen.Export.Image");
          s = "GrapeCity.QuaveRen.Export.Image.Page.ImageRenderingExtension";
          break;
        case GrapeCity.QuaveRen.Viewer.Win.Internal.Export.ExportType.Csv:
          assemblyHolder = GrapeCity.QuaveRen.Viewer.Win.Internal.Export.Export.LoadAssembly("GrapeCity.QuaveRen.Export.Xml");
          s = "GrapeCity.QuaveRen.Export.Text.Page.CsvRenderingExtension";
          break;
        case GrapeCity.QuaveRen.Viewer.Win.Internal.Export.ExportType.Json:
          assemblyHolder = GrapeCity.QuaveRen.Viewer.Win.Internal.Export.Export.LoadAssembly("GrapeCity.QuaveRen.Export.Xml");
          s = "GrapeCity.QuaveRen.Export.Text.Page.JsonRenderingExtension";
          break;
      }
      export = (IRenderingExtension) null;
      settings = (ISettings) null;
      Type type;
      try
      {
        // GetType is called with throwOnError false and ignoreCase true, so a missing type gives
        // null; other lookup errors are caught and also abandon creation.
        type = assemblyHolder != (Assembly) null ? assemblyHolder.GetType(s, false, true) : (Type) null;
      }
      catch (Exception)
      {
        return;
      }
      if (type == (Type) null)
        return;
      try
      {
        export = (IRenderingExtension) Activator.CreateInstance(type);
      }
      catch (Exception)
      {
        return;
      }
      try
      {
        // An extension that is not IConfigurable has no settings to offer, so it is dropped and
        // the export stays disabled.
        IConfigurable configurable = export as IConfigurable;
        if (configurable != null)
        {
          settings = configurable.GetSupportedSettings(this._isFpl);
        }
        else
        {
          export = (IRenderingExtension) null;
          return;
        }
      }
      catch (Exception)
      {
        export = (IRenderingExtension) null;
        return;
      }
      // Presets format-specific settings once the settings object exists: Html's MhtOutput follows
      // forceOneFile, Word's UseMhtOutput is forced true, and Image's Pagination follows isFpl.
      switch (exportType)
      {
        case GrapeCity.QuaveRen.Viewer.Win.Internal.Export.ExportType.Html:
          PageExport.SetPropertyIfAny(settings, "MhtOutput", (object) this._forceOneFile);
          break;
        case GrapeCity.QuaveRen.Viewer.Win.Internal.Export.ExportType.Pdf:
          break;
        case GrapeCity.QuaveRen.Viewer.Win.Internal.Export.ExportType.Word:
          PageExport.SetPropertyIfAny(settings, "UseMhtOutput", (object) true);
          break;
        case GrapeCity.QuaveRen.Viewer.Win.Internal.Export.ExportType.Image:
          PageExport.SetPropertyIfAny(settings, "Pagination", (object) this._isFpl);
          break;
      }
    }

    /// <summary>
    /// Sets a public writable property by name through reflection. It does nothing when settings is
    /// null, the property is absent or it has no public setter, so settings types without that
    /// property are tolerated.
    /// </summary>
    private static void SetPropertyIfAny(
      ISettings settings,
      string propertyName,
      object value)
    {
      if (settings == null)
        return;
      PropertyInfo property = settings.GetType().GetProperty(propertyName);
      if (property == (PropertyInfo) null)
        return;
      MethodInfo setMethod = property.GetSetMethod();
      if (setMethod == (MethodInfo) null)
        return;
      setMethod.Invoke((object) settings, new object[1]
      {
        value
      });
    }
  }
}
