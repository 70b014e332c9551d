/*
 * Reads and writes BandLayoutOptions: a column count and a row count, plus optional CoverFlow,
 * PlayAxis and TabStrip sub-elements. Reading matches each child by local name, parses the counts
 * through wvf with the bounds 0 and int.MaxValue, and passes the three sub-elements to surr by
 * type. Writing always emits both counts and emits each sub-element only when it is non-null.
 */
using System.Xml;
using System.Globalization;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal sealed class BandLayoutOptionsSerializer : ElementSerializer<BandLayoutOptions>
    {
        public BandLayoutOptionsSerializer(SerializationContext manager)
            : base(manager, "BandLayoutOptions")
        {
        }

        protected override void ReadElement(XmlElementReader reader, BandLayoutOptions element)
        {
            this.wvk(reader, element, (o, r, surr) =>
            {
                switch (r.LocalName)
                {
                    case "ColumnCount":
                        // Both counts are read with the same bounds, 0 and int.MaxValue, so no
                        // negative bound is given.
                        o.ColumnCount = wvf(r, 0, int.MaxValue);
                        break;
                    case "RowCount":
                        o.RowCount = wvf(r, 0, int.MaxValue);
                        break;
                    case "CoverFlow":
                        // CoverFlow, PlayAxis and TabStrip each pass the matching element name and
                        // model type to surr.
                        o.CoverFlow = surr.wuv<CoverFlow>("CoverFlow", r);
                        break;
                    case "PlayAxis":
                        o.PlayAxis = surr.wuv<PlayAxis>("PlayAxis", r);
                        break;
                    case "TabStrip":
                        o.TabStrip = surr.wuv<TabStrip>("TabStrip", r);
                        break;
                    default:
                        return false;
                }
                return true;
            }, null);
        }

        protected override void WriteElement(XmlWriter writer, BandLayoutOptions bandLayoutOptions)
        {
            this.wvp(writer, "BandLayoutOptions", bandLayoutOptions, (w, options, surr) =>
            {
                // Invariant culture keeps the digits free of locale formatting, so a count written
                // on one machine reads back the same on any other.
                w.WriteElementString("ColumnCount", options.ColumnCount.ToString(CultureInfo.InvariantCulture));
                w.WriteElementString("RowCount", options.RowCount.ToString(CultureInfo.InvariantCulture));
                // A null sub-element is left out entirely rather than written as an empty element.
                if (options.CoverFlow != null)
                    surr.wuy(options.CoverFlow, "CoverFlow", w);
                if (options.PlayAxis != null)
                    surr.wuy(options.PlayAxis, "PlayAxis", w);
                if (options.TabStrip != null)
                    surr.wuy(options.TabStrip, "TabStrip", w);
            });
        }
    }
}
