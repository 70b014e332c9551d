using GrapeCity.QuaveRen.PageReportModel;
using System.Linq;
using System.Xml;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    /// <summary>
    /// Maps the RDL Body element to and from the Body model: columns, column spacing, height, style
    /// and report items.
    /// </summary>
    internal class BodySerializer : ReportElementSerializer<GrapeCity.QuaveRen.PageReportModel.Body>
	{
        public BodySerializer(SerializationContext manager) : base(manager, "Body") { }

        protected override void ReadItemContent2(NamespaceMappingXmlReader a, GrapeCity.QuaveRen.PageReportModel.Body b)
            => ReadAttributesAndChildren(a, b, (o1, o2, o3) => {
                switch (o2.LocalName)
                {
                    case "Columns":
                        // Column count must fall between 1 and 1000.
                        o1.Columns = ReadZIndex(o2, 1, 1000);
                        return true;
                    case "ColumnSpacing":
                        o1.ColumnSpacing = ReadLength(o2, 0, 160);
                        return true;
                    case "Style":
                        o1.Style = o3.ReadSurrogate<GrapeCity.QuaveRen.PageReportModel.Style>(o2);
                        return true;
                    case "Height":
                        // Height must fall between 0 and 340, in the units ReadLength uses.
                        o1.Height = ReadLength(o2, 0, 340);
                        return true;
                    case "ReportItems":
                        // A missing or empty ReportItems element adds nothing, so the existing
                        // collection stays as it is.
                        o1.ReportItems.AddRange(o3.ReadSurrogateNamed<ReportItemCollection>("ReportItems", o2) ?? Enumerable.Empty<ReportItem>());
                        return true;
                    default:
                        return false;
                }
            }, null);

        /// <summary>
        /// Column spacing equal to this 0.5in default is left out on write.
        /// </summary>
        private static readonly Length COLUMN_SPACING_LENGTH = new Length("0.5in");

        protected override void WriteItemContent2(System.Xml.XmlWriter a, GrapeCity.QuaveRen.PageReportModel.Body b)
            => WriteNode(a, ElementName, b, (a1, b1, c1) =>
            {
                // Columns is written only when it differs from the context's default column count.
                if (b1.Columns != Manager2.Defaults.ColumnDefault)
                    a.WriteElementString(nameof(b1.Columns), XmlConvert.ToString(b1.Columns));
                if (!b1.ColumnSpacing.IsUndefined && b1.ColumnSpacing != COLUMN_SPACING_LENGTH)
                    a.WriteElementString(nameof(b1.ColumnSpacing), (string)b1.ColumnSpacing);
                // Height is always written, even when it holds a default value.
                a.WriteElementString(nameof(b1.Height), (string)b1.Height);
                // An empty item collection writes no ReportItems element.
                if (b1.ReportItems.Count > 0)
                    c1.WriteSurrogateNamed(b1.ReportItems, "ReportItems", a1);
                c1.WriteSurrogateNamed(b1.Style, nameof(b1.Style), a1);
            });
    }
}
