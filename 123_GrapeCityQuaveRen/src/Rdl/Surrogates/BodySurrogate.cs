/*
 * Maps a report body between its XML element and the Body model. Reading passes each child element
 * to ReadBodyProp through ReadNode, which fills the report items, column layout, style and height.
 * Writing emits those values back under the base's element name and leaves out values that match
 * their defaults.
 */
using System.Linq;
using System.Text.Json;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Persistence;

namespace GrapeCity.QuaveRen.Rdl.Surrogates
{
    using Body = GrapeCity.QuaveRen.PageReportModel.Body;

    internal class BodySurrogate : SurrogateBase<Body>
    {
        /// <summary>
        /// This spacing counts as the default, so a body whose spacing equals it gets no
        /// ColumnSpacing element.
        /// </summary>
        private static readonly Length COLUMN_SPACING_LENGTH = new Length("0.5in");

		public BodySurrogate(Manager manager) : base(manager, "Body")
		{
		}

		protected override void ReadElement(ManagedXmlReader reader, Body body)
		{
            ReadNode<Body>(reader, body, ReadBodyProp);
		}

        /// <summary>
        /// Returns true for each element it consumes and false for any other name.
        /// </summary>
        private static bool ReadBodyProp(Body body, ManagedXmlReader reader, SurrogateBase<Body> s)
        {
            switch (reader.LocalName)
            {
                case "ReportItems":
                    // A null collection from the surrogate is replaced by an empty sequence, so
                    // AddRange never receives null.
                    body.ReportItems.AddRange(s.ReadUsingSurrogate<ReportItemCollection>("ReportItems", reader) ?? Enumerable.Empty<ReportItem>());
                    return true;

                case "Columns":
                    // The column count is read within the bounds given here, 1 to 1000.
                    body.Columns = ReadInt(reader, 1, 1000);
                    return true;

                case "ColumnSpacing":
                    body.ColumnSpacing = ReadLength(reader, 0, 160);
                    return true;

                case "Style":
                    body.Style = s.ReadUsingSurrogate<Style>(reader);
                    return true;
                case "Height":
                    body.Height = ReadLength(reader, 0, 340);
                    return true;
                default:
                    return false;
            }
        }

        protected override void WriteElement(XmlWriter writer, Body section)
		{
			WriteNode<Body>(writer, ElementName, section, (w, b, surr) =>
			{
                // A column count equal to the manager's default is not written.
                if (b.Columns != Manager.Defaults.ColumnDefault)
				{ 
					writer.WriteElementString("Columns", XmlConvert.ToString(b.Columns));
				}
 
                    if (!b.ColumnSpacing.IsUndefined && b.ColumnSpacing != COLUMN_SPACING_LENGTH)
                    {
                        writer.WriteElementString("ColumnSpacing", (string)b.ColumnSpacing);
                    }

                    // Height is written every time, unlike the optional elements around it.
                    writer.WriteElementString("Height", (string)b.Height);
                    if (b.ReportItems.Count > 0)
                    {
                        surr.WriteUsingSurrogate(b.ReportItems, "ReportItems", w);
                    }
			
				// Style is passed to the surrogate on every write, with no check here.
				surr.WriteUsingSurrogate(b.Style, "Style", w);

			});
		}
	}
}
