/*
 * Reads and writes a BandLayoutOptions element holding a column count, a row count and optional
 * CoverFlow, PlayAxis and TabStrip children. The three children are delegated to their own
 * surrogates. Reading loops until the BandLayoutOptions end tag, validates both counts as integers
 * from 0 to int.MaxValue, and warns about and skips unknown elements. Writing always emits both
 * counts using invariant culture and only those child objects that are not null.
 */
using System;
using System.Globalization;
using System.Xml;
using GrapeCity.QuaveRen.ReportObjectModel.Rdl.Persistence;
using GrapeCity.QuaveRen.ReportObjectModel.Rdl.Surrogates;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.ReportsCore.ReportObjectModel.Rdl.Surrogates
{
  internal sealed class BandLayoutOptionsSurrogate : SurrogateBase
  {
    public BandLayoutOptionsSurrogate(Manager manager)
      : base(manager)
    {}

    public override string ElementName
    {
      get
      {
        return "BandLayoutOptions";
      }
    }

    public override Type ObjectType
    {
      get
      {
        return typeof( BandLayoutOptions );
      }
    }

    int _lineNumber;
    int _linePosition;

    protected override object OnRead(ManagedXmlReader reader)
    {
      Manager.RegisterVerbose("Begin BandLayoutOptions surrogate OnRead");
      BandLayoutOptions options = new BandLayoutOptions();

      while (reader.Read())
      {
        switch (reader.NodeType)
        {
          case XmlNodeType.Element:
            // Captured before ReadString advances the reader, so validation messages point at the
            // element being read.
            _lineNumber = reader.LineNumber;
            _linePosition = reader.LinePosition;
            switch (reader.LocalName)
            {
              case "ColumnCount":
                // Checked against the range 0 to int.MaxValue, so a negative count is not accepted
                // as written.
                options.ColumnCount = SurrogateCommon.ValidateInteger(reader.ReadString(), "ColumnCount", 0, int.MaxValue, _lineNumber, _linePosition);
                break;
              case "RowCount":
                options.RowCount = SurrogateCommon.ValidateInteger(reader.ReadString(), "RowCount", 0, int.MaxValue, _lineNumber, _linePosition);
                break;
              case "CoverFlow":
                options.CoverFlow = ReadUsingSurrogate<CoverFlow>("CoverFlow", reader);
                break;
              case "PlayAxis":
                options.PlayAxis = ReadUsingSurrogate<PlayAxis>("PlayAxis", reader);
                break;
              case "TabStrip":
                options.TabStrip = ReadUsingSurrogate<TabStrip>("TabStrip", reader);
                break;
              default:
                Manager.RegisterWarning("Unexpected node for BandLayoutOptions: {0},", reader.LocalName);
                reader.Skip();
                break;
            }
            break;
          case XmlNodeType.EndElement:
            // The goto leaves the loop; a break here would only exit the switch.
            if (reader.LocalName == ElementName)
              goto EndLoop;
            break;
        }
      }
    EndLoop:
      Manager.RegisterVerbose("End BandLayoutOptions surrogate OnRead");
      return options;
    }

    protected override void OnWrite(Object bandLayoutOptionsObject, XmlWriter writer)
    {
      Manager.RegisterVerbose("Begin BandLayoutOptions surrogate OnWrite");
      BandLayoutOptions options = bandLayoutOptionsObject as BandLayoutOptions;
      if (options == null)
      {
        Manager.RegisterVerbose("BandLayoutOptions object passing in is null.");
        return;
      }
      writer.WriteStartElement("BandLayoutOptions");
      // Both counts are written even when zero; invariant culture makes 1000 come out as "1000"
      // under any thread culture.
      writer.WriteElementString("ColumnCount", options.ColumnCount.ToString(CultureInfo.InvariantCulture));
      writer.WriteElementString("RowCount", options.RowCount.ToString(CultureInfo.InvariantCulture));
      if (options.CoverFlow != null)
        WriteUsingSurrogate(options.CoverFlow, "CoverFlow", writer);
      if (options.PlayAxis != null)
        WriteUsingSurrogate(options.PlayAxis, "PlayAxis", writer);
      if (options.TabStrip != null)
        WriteUsingSurrogate(options.TabStrip, "TabStrip", writer);
      writer.WriteEndElement();
      Manager.RegisterVerbose("End BandLayoutOptions surrogate OnWrite");
    }
  }
}
