/*
 * Base for exports that save the viewer's document as an RDF file: always enabled, always a single
 * .rdf file with the RDF filter. Its RdfOptions instance is exposed as ExportOptions, and
 * subclasses read the chosen format and save options back through the protected RdfFormat and
 * SaveOptions properties.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Export;

namespace GrapeCity.QuaveRen.Viewer.Win.Internal.Export
{
  internal abstract class RdfExport : GrapeCity.QuaveRen.Viewer.Win.Internal.Export.Export
  {
    private readonly RdfExport.RdfOptions _options;

    protected RdfExport(RdfExport.RdfOptions options)
      : base(GrapeCity.QuaveRen.Viewer.Win.Internal.Export.ExportType.Rdf)
    {
      this.Enabled = true;
      this.DisplayName = ExportResources.GetResource("SectionArDisplayName");
      this._options = options;
    }

    public override bool IsOneFileExport => true;

    public override IList<string> FilteredProperties => (IList<string>) null;

    public override string Filter => ExportResources.GetResource("RdfFilter");

    public override string Extension => ".rdf";

    public override object ExportOptions => (object) this._options;

    protected RdfFormat RdfFormat => this._options.RdfFormat;

    protected SaveOptions SaveOptions => this._options.SaveOptions;

    /// <summary>
    /// Options the user edits. The constructor sets RdfFormat to ARNet so the starting value
    /// matches its DefaultValue.
    /// </summary>
    [Obfuscation(Feature = "renaming", Exclude = true)]
    protected class RdfOptions
    {
      public RdfOptions() => this.RdfFormat = RdfFormat.ARNet;

      [DefaultValue(RdfFormat.ARNet)]
      [ExportDescriptionRes("RdfFormat_Desc")]
      public RdfFormat RdfFormat { get; set; }

      [DefaultValue(SaveOptions.Normal)]
      public SaveOptions SaveOptions { get; set; }
    }
  }
}
