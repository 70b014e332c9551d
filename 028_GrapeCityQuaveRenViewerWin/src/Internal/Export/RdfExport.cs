/*
 * Base for exports that save a SectionDocument as one .rdf file. It fixes the export type to Rdf
 * and is always enabled. It exposes an options object whose RdfFormat and SaveOptions derived
 * classes pass to the save call.
 */
using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.QuaveRen.Document.Section;

namespace GrapeCity.QuaveRen.Viewer.Win.Internal.Export
{
  internal abstract class RdfExport : Export
  {
    /// <summary>
    /// Options instance supplied by the derived class and returned unchanged as ExportOptions.
    /// </summary>
    private readonly RdfOptions _options;

    protected RdfExport(RdfOptions options) : base(ExportType.Rdf)
    {
      Enabled = true;
      DisplayName = ExportResources.GetResource("SectionArDisplayName");
      _options = options;
    }

    public override bool IsOneFileExport
    {
      get
      {
        return true;
      }
    }

    public override IList<string> FilteredProperties
    {
      get
      {
        return null;
      }
    }

    public override string Filter
    {
      get
      {
        return ExportResources.GetResource("RdfFilter");
      }
    }

    public override string Extension
    {
      get
      {
        return ".rdf";
      }
    }

    public override object ExportOptions
    {
      get
      {
        return _options;
      }
    } 
    
    /// <summary>
    /// Read at export time, so a format chosen on the options object after construction is used.
    /// </summary>
    protected RdfFormat RdfFormat
    {
      get { return _options.RdfFormat; }
    }

    protected SaveOptions SaveOptions
    {
      get { return _options.SaveOptions; }
    }

    /// <summary>
    /// The object shown to the user as ExportOptions; its RdfFormat defaults to QuaveRen3Xml,
    /// matching the DefaultValue attribute.
    /// </summary>
    protected class RdfOptions
    {
      public RdfOptions()
      {
        RdfFormat = RdfFormat.QuaveRen3Xml;
      }

      [ExportDescriptionRes("RdfFormat_Desc")]
      [DefaultValue(RdfFormat.QuaveRen3Xml)]
      public RdfFormat RdfFormat { get; set; }

      /// <summary>
      /// DefaultValue only describes the default; the constructor doesn't set this property, so it
      /// starts at the enum's zero value.
      /// </summary>
      [DefaultValue(SaveOptions.Default)]
      public SaveOptions SaveOptions { get; set; }
    }
  }
}
