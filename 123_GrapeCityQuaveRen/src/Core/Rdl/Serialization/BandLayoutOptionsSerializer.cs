/*
 * Reads and writes BandLayoutOptions: a column count, a row count, and optional CoverFlow,
 * PlayAxis and TabStrip parts. The optional parts are not handled here. They are read and written
 * through the serialization context's named surrogate methods, each under its own element name. On
 * writing, both counts are always emitted and any part that is null is skipped.
 */
using System.Globalization;
using System.Xml;
using System.Xml.Linq;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal sealed class BandLayoutOptionsSerializer : ReportElementSerializer<BandLayoutOptions>
    {
        public BandLayoutOptionsSerializer(SerializationContext manager) : base(manager, "BandLayoutOptions")
        {
        }

        protected override void ReadItemContent2(NamespaceMappingXmlReader a, BandLayoutOptions b)
        {
            ReadAttributesAndChildren(a, b,
                 (d, c, g) =>
                 {
                     switch (c.LocalName)
                     {
                         // Both counts are read with bounds 0 and int.MaxValue. Each count has its
                         // own switch and returns as soon as it matches.
                         case "ColumnCount": d.ColumnCount = ReadZIndex(c, 0, int.MaxValue); return true;
                     }
                     switch (c.LocalName)
                     {
                         case "RowCount": d.RowCount = ReadZIndex(c, 0, int.MaxValue); return true;
                     }
                     switch (c.LocalName)
                     {
                         // The context passed as g reads the part by its element name. That name
                         // must match the one given to WriteSurrogateNamed so a written file reads
                         // back.
                         case "CoverFlow": d.CoverFlow = g.ReadSurrogateNamed<CoverFlow>("CoverFlow", c); return true;
                         case "PlayAxis": d.PlayAxis = g.ReadSurrogateNamed<PlayAxis>("PlayAxis", c); return true;
                         case "TabStrip": d.TabStrip = g.ReadSurrogateNamed<TabStrip>("TabStrip", c); return true;
                         default: return false;
                     }
                 }, null);
        }

        protected override void WriteItemContent2(XmlWriter a, BandLayoutOptions b)
        {
            WriteNode(a, XName.Get("BandLayoutOptions"), b,
                 (F, E, G) =>
                 {
                     // The counts are written with the invariant culture so the text is the same
                     // whatever the current culture is. They appear even when zero.
                     F.WriteElementString("ColumnCount", E.ColumnCount.ToString(CultureInfo.InvariantCulture));
                     F.WriteElementString("RowCount", E.RowCount.ToString(CultureInfo.InvariantCulture));
                     if (E.CoverFlow != null)
                     {
                         G.WriteSurrogateNamed(E.CoverFlow, "CoverFlow", F);
                     }
                     if (E.PlayAxis != null)
                     {
                         G.WriteSurrogateNamed(E.PlayAxis, "PlayAxis", F);
                     }
                     if (E.TabStrip != null)
                     {
                         G.WriteSurrogateNamed(E.TabStrip, "TabStrip", F);
                     }
                 });
        }
    }
}
