/*
 * Exports a page report to RDF in two stages. First, the RDF rendering extension, loaded by
 * reflection, renders into memory. Then that output is loaded into a SectionDocument and saved
 * with the format and save options kept by the base class. A Pagination option, hidden from
 * property browsing, is sent to the extension as a setting.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Extensibility.Rendering;

namespace GrapeCity.QuaveRen.Viewer.Win.Internal.Export
{
  internal class PageToRdfExport : RdfExport
  {
    private readonly IRenderingExtension _export;

    public PageToRdfExport() : base(new PageRdfOptions())
    {
      try
      {
        // A partial-name load is tried first, then the full name. Any load, type or creation
        // failure is caught and disables the export.
        Assembly assembly = Assembly.LoadWithPartialName("GrapeCity.QuaveRen.Export.Rdf");
        if (assembly == null)
        {
          assembly = Assembly.Load(AssemblyNames2.GetAssemblyFullName("GrapeCity.QuaveRen.Export.Rdf"));
        }

        Type extensionType = assembly.GetType("GrapeCity.QuaveRen.Export.Rdf.RdfRenderingExtension", true, true);
        _export = (IRenderingExtension)Activator.CreateInstance(extensionType);

        Enabled = _export != null;
      }
      catch
      {
        Enabled = false;
      }
    }

    public override void DoExport(IExportViewer viewer, string fileName)
    {
      var memStream = new MemoryStream();
      var settings = new System.Collections.Specialized.NameValueCollection();
      // The cast holds because the constructor passes a PageRdfOptions to the base.
      settings.Add("Pagination", ((PageRdfOptions)ExportOptions).Pagination.ToString());
      viewer.Render(_export, new SingleStreamStreamProvider(memStream), settings);
      using (var rdfDocument = new SectionDocument())
      {
        // Rewinds the buffer before loading, since rendering has moved its position past the
        // written data.
        memStream.Position = 0;
        rdfDocument.Load(memStream);
        rdfDocument.Save(fileName, RdfFormat, SaveOptions);
      }
    }

    private class PageRdfOptions : RdfOptions
    {
      public PageRdfOptions()
      {
        // Pagination starts true, matching its DefaultValue attribute.
        Pagination = true;
      }

      [DefaultValue(true)]
      [Browsable(false)]
      public bool Pagination { get; set; }
    }
  }
}
