/*
 * Wraps a section-report export filter as one viewer export format. CreateExportFilter builds the
 * filter: directly for TIFF images, and by reflection from a per-format assembly otherwise. A null
 * filter leaves the export disabled. The filter object itself serves as ExportOptions, and for Xls
 * both Filter and Extension read its FileFormat. DoExport hands the filter to the viewer with
 * either an open file stream or a FileInfo, on a task it waits for.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using GrapeCity.QuaveRen.Export;
using GrapeCity.QuaveRen.Export.Image.Tiff.Section;

namespace GrapeCity.QuaveRen.Viewer.Win.Internal.Export
{
  internal class SectionExport : GrapeCity.QuaveRen.Viewer.Win.Internal.Export.Export
  {
    /// <summary>
    /// Created once in the constructor; null when the format has no case or its assembly or type is
    /// missing.
    /// </summary>
    private readonly IDocumentExportEx _export;
    private readonly bool _forceOneFile;

    public SectionExport(GrapeCity.QuaveRen.Viewer.Win.Internal.Export.ExportType exportType)
      : this(exportType, false)
    {
    }

    public SectionExport(
      GrapeCity.QuaveRen.Viewer.Win.Internal.Export.ExportType exportType,
      bool forceOneFile)
      : base(exportType)
    {
      this._forceOneFile = forceOneFile;
      this._export = SectionExport.CreateExportFilter(exportType);
      this.Enabled = this._export != null;
      // Resource key such as "SectionMhtDisplayName" for single-file Html or
      // "SectionPdfDisplayName" for Pdf.
      this.DisplayName = ExportResources.GetResource(string.Format("Section{0}DisplayName", (this.ExportType == GrapeCity.QuaveRen.Viewer.Win.Internal.Export.ExportType.Html && forceOneFile ? (object) "Mht" : (object) this.ExportType.ToString())));
    }

    /// <summary>
    /// Only Html without forceOneFile is exported through a FileInfo instead of one open stream.
    /// </summary>
    public override bool IsOneFileExport => this.ExportType != GrapeCity.QuaveRen.Viewer.Win.Internal.Export.ExportType.Html || this._forceOneFile;

    public override IList<string> FilteredProperties => (IList<string>) null;

    /// <summary>
    /// Here Word maps to RTF and Xml to plain text, so the Xml format offers the text filter and a
    /// .txt extension.
    /// </summary>
    public override string Filter
    {
      get
      {
        switch (this.ExportType)
        {
          case GrapeCity.QuaveRen.Viewer.Win.Internal.Export.ExportType.Image:
            return ExportResources.GetResource("TiffFilter");
          case GrapeCity.QuaveRen.Viewer.Win.Internal.Export.ExportType.Html:
            return ExportResources.GetResource(this._forceOneFile ? "MhtFilter" : "HtmlFilter");
          case GrapeCity.QuaveRen.Viewer.Win.Internal.Export.ExportType.Pdf:
            return ExportResources.GetResource("PdfFilter");
          case GrapeCity.QuaveRen.Viewer.Win.Internal.Export.ExportType.Word:
            return ExportResources.GetResource("RtfFilter");
          case GrapeCity.QuaveRen.Viewer.Win.Internal.Export.ExportType.Xls:
            return ExportResources.GetResource(SectionExport.IsXlsxExport(this._export) ? "XlsxFilter" : "XlsFilter");
          case GrapeCity.QuaveRen.Viewer.Win.Internal.Export.ExportType.Xml:
            return ExportResources.GetResource("TxtFilter");
          default:
            return ExportResources.GetResource("AllFilesFilter");
        }
      }
    }

    public override string Extension
    {
      get
      {
        switch (this.ExportType)
        {
          case GrapeCity.QuaveRen.Viewer.Win.Internal.Export.ExportType.Image:
            return ".tiff";
          case GrapeCity.QuaveRen.Viewer.Win.Internal.Export.ExportType.Html:
            return !this._forceOneFile ? ".html" : ".mht";
          case GrapeCity.QuaveRen.Viewer.Win.Internal.Export.ExportType.Pdf:
            return ".pdf";
          case GrapeCity.QuaveRen.Viewer.Win.Internal.Export.ExportType.Word:
            return ".rtf";
          case GrapeCity.QuaveRen.Viewer.Win.Internal.Export.ExportType.Xls:
            return !SectionExport.IsXlsxExport(this._export) ? ".xls" : ".xlsx";
          case GrapeCity.QuaveRen.Viewer.Win.Internal.Export.ExportType.Xml:
            return ".txt";
          default:
            return string.Empty;
        }
      }
    }

    /// <summary>
    /// Returns the filter object itself, so options the user changes are its own properties and
    /// apply directly to the next DoExport.
    /// </summary>
    public override object ExportOptions => (object) this._export;

    /// <summary>
    /// Runs the export on a Task and blocks until it ends; exceptions go to viewer.HandleError
    /// instead of propagating. One-file exports write to a stream opened with FileMode.Create,
    /// which overwrites any existing file.
    /// </summary>
    public override void DoExport(IExportViewer viewer, string fileName)
    {
      Task task = new Task((Action) (() =>
      {
        try
        {
          if (this.IsOneFileExport)
          {
            using (FileStream fileStream = new FileStream(fileName, FileMode.Create))
              viewer.Export(this._export, (Stream) fileStream);
          }
          else
            viewer.Export(this._export, new FileInfo(fileName));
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
    /// Reads a public FileFormat property by reflection and tests whether its value converts to the
    /// integer 2. A null filter, a missing property or getter, or a null value gives false. Only
    /// InvalidCastException is caught, so other errors from Convert.ToInt32 propagate.
    /// </summary>
    internal static bool IsXlsxExport(IDocumentExport excelExport)
    {
      if (excelExport == null)
        return false;
      PropertyInfo property = excelExport.GetType().GetProperty("FileFormat");
      if (property == (PropertyInfo) null)
        return false;
      MethodInfo getMethod = property.GetGetMethod();
      if (getMethod == (MethodInfo) null)
        return false;
      object o = getMethod.Invoke((object) excelExport, new object[0]);
      if (o == null)
        return false;
      try
      {
        return Convert.ToInt32(o) == 2;
      }
      catch (InvalidCastException)
      {
        return false;
      }
    }

    internal static IDocumentExportEx CreateExportFilter(
      GrapeCity.QuaveRen.Viewer.Win.Internal.Export.ExportType exportType)
    {
      // Image returns a TiffExport built directly, without loading a separate assembly.
      if (exportType == GrapeCity.QuaveRen.Viewer.Win.Internal.Export.ExportType.Image)
        return (IDocumentExportEx) new TiffExport();
      Assembly assemblyHolder = (Assembly) null;
      string s = (string) null;
      switch (exportType)
      {
        case GrapeCity.QuaveRen.Viewer.Win.Internal.Export.ExportType.Html:
          assemblyHolder = GrapeCity.QuaveRen.Viewer.Win.Internal.Export.Export.LoadAssembly("GrapeCity.QuaveRen.Export.Html");
          s = "GrapeCity.QuaveRen.Export.Html.Section.HtmlExport";
          break;
        case GrapeCity.QuaveRen.Viewer.Win.Internal.Export.ExportType.Pdf:
          assemblyHolder = GrapeCity.QuaveRen.Viewer.Win.Internal.Export.Export.LoadAssembly("GrapeCity.QuaveRen.Export.Pdf");
          s = "GrapeCity.QuaveRen.Export.Pdf.Section.PdfExport";
          break;
        case GrapeCity.QuaveRen.Viewer.Win.Internal.Export.ExportType.Word:
          // Word and Xls are attempted only when LoadExcelMsAssembly finds its assembly; otherwise
          // the filter stays null.
          if (GrapeCity.QuaveRen.Viewer.Win.Internal.Export.Export.LoadExcelMsAssembly() != (Assembly) null)
          {
            assemblyHolder = GrapeCity.QuaveRen.Viewer.Win.Internal.Export.Export.LoadAssembly("GrapeCity.QuaveRen.Export.Word");
            s = "GrapeCity.QuaveRen.Export.Word.Section.RtfExport";
            break;
          }
          break;
        case GrapeCity.QuaveRen.Viewer.Win.Internal.Export.ExportType.Xls:
          if (GrapeCity.QuaveRen.Viewer.Win.Internal.Export.Export.LoadExcelMsAssembly() != (Assembly) null)
          {
            assemblyHolder = GrapeCity.QuaveRen.Viewer.Win.Internal.Export.Export.LoadAssembly("GrapeCity.QuaveRen.Export.Excel");
            s = "GrapeCity.QuaveRen.Export.Excel.Section.XlsExport";
            break;
          }
          break;
        case GrapeCity.QuaveRen.Viewer.Win.Internal.Export.ExportType.Xml:
          assemblyHolder = GrapeCity.QuaveRen.Viewer.Win.Internal.Export.Export.LoadAssembly("GrapeCity.QuaveRen.Export.Xml");
          s = "GrapeCity.QuaveRen.Export.Xml.Section.TextExport";
          break;
      }
      // The type lookup ignores case and returns null rather than throwing when the type is
      // missing; formats without a case also yield null.
      Type type = assemblyHolder != (Assembly) null ? assemblyHolder.GetType(s, false, true) : (Type) null;
      IDocumentExportEx documentExportEx = (IDocumentExportEx) (type != (Type) null ? Activator.CreateInstance(type) : (object) null);
      // The Xml text filter gets its Encoding set to UTF-8 through the property's public setter.
      if (type != (Type) null && exportType == GrapeCity.QuaveRen.Viewer.Win.Internal.Export.ExportType.Xml)
        type.GetProperty("Encoding").GetSetMethod().Invoke((object) documentExportEx, new object[1]
        {
          (object) Encoding.UTF8
        });
      return documentExportEx;
    }
  }
}
