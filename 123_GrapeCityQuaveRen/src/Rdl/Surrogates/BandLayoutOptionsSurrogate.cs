/*
 * Reads and writes BandLayoutOptions as XML. Reading dispatches each child on its local name:
 * ColumnCount and RowCount are parsed as bounded integers, while CoverFlow, PlayAxis and TabStrip
 * are handed to their own surrogates through ReadUsingSurrogate. Writing emits both counts with
 * the invariant culture and writes each of the three nested parts only when it is set.
 */
using System.Globalization;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Persistence;

namespace GrapeCity.QuaveRen.Rdl.Surrogates
{
    /// <summary>
    /// Surrogate class for the <see cref="BandLayoutOptions"/> class.
    /// </summary>
    internal sealed class BandLayoutOptionsSurrogate : SurrogateBase<BandLayoutOptions>
    {
        public BandLayoutOptionsSurrogate(Manager manager)
            : base(manager, "BandLayoutOptions")
        { }

        protected override void ReadElement(ManagedXmlReader reader, BandLayoutOptions element)
        {
            // ReadElementProp is a static method group, so it reaches the nested surrogates
            // through its surr parameter rather than this instance.
            ReadNode(reader, element, ReadElementProp);
        }

        private static bool ReadElementProp(BandLayoutOptions options, ManagedXmlReader reader, SurrogateBase<BandLayoutOptions> surr)
        {
            switch (reader.LocalName)
            {
                case "ColumnCount":
                    // Both counts are read with bounds 0 and int.MaxValue passed to ReadInt.
                    options.ColumnCount = ReadInt(reader, 0, int.MaxValue);
                    break;
                case "RowCount":
                    options.RowCount = ReadInt(reader, 0, int.MaxValue);
                    break;
                case "CoverFlow":
                    options.CoverFlow = surr.ReadUsingSurrogate<CoverFlow>("CoverFlow", reader);
                    break;
                case "PlayAxis":
                    options.PlayAxis = surr.ReadUsingSurrogate<PlayAxis>("PlayAxis", reader);
                    break;
                case "TabStrip":
                    options.TabStrip = surr.ReadUsingSurrogate<TabStrip>("TabStrip", reader);
                    break;
                default:
                    return false;
            }

            return true;
        }

        protected override void WriteElement(System.Xml.XmlWriter writer, BandLayoutOptions bandLayoutOptions)
        {
            WriteNode(writer, "BandLayoutOptions", bandLayoutOptions,
                (w, options, surr) =>
                {
                    // Counts are always written, even when zero, and use the invariant culture so
                    // the digits do not depend on the current locale.
                    w.WriteElementString("ColumnCount", options.ColumnCount.ToString(CultureInfo.InvariantCulture));
                    w.WriteElementString("RowCount", options.RowCount.ToString(CultureInfo.InvariantCulture));

                    // Null nested options are skipped, so reading the output back leaves those
                    // properties unassigned.
                    if (options.CoverFlow != null)
                        surr.WriteUsingSurrogate(options.CoverFlow, "CoverFlow", w);
                    if (options.PlayAxis != null)
                        surr.WriteUsingSurrogate(options.PlayAxis, "PlayAxis", w);
                    if (options.TabStrip != null)
                        surr.WriteUsingSurrogate(options.TabStrip, "TabStrip", w);
                });
        }
    }
}
