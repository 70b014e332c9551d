/*
 * Reads and writes a report section's page settings. ReadElement passes each child element to
 * ReadReportSectionPageProp through ReadNode, and the callback returns true when it handled the
 * name. The callback reads sizes and margins as bounded lengths, Columns as a bounded integer, and
 * the header and footer through the PageHeaderFooter surrogate. WriteElement emits a Page element
 * with the header and footer first, then Columns, ColumnSpacing and the lengths, leaving out
 * values equal to their defaults.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Persistence;
using System.Xml;

namespace GrapeCity.QuaveRen.Rdl.Surrogates
{
    internal class ReportSectionPageSurrogate : SurrogateBase<ReportSectionPage>
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ReportSectionPageSurrogate"/> class
        /// </summary>
        /// <param name="manager">The <see cref="Manager"/></param>
        public ReportSectionPageSurrogate(Manager manager) : base(manager, "ReportSectionPage")
        {
        }

        #endregion

        protected override void ReadElement(ManagedXmlReader reader, ReportSectionPage page) => ReadNode(reader, page, ReadReportSectionPageProp);
        /// <summary>
        /// Returns false for any other name. The bounds are 0 to 160 for width, margins and column
        /// spacing, 0 to 1000 for PageHeight, and 1 to 1000 for Columns.
        /// </summary>
        static bool ReadReportSectionPageProp(ReportSectionPage page, ManagedXmlReader reader, SurrogateBase<ReportSectionPage> s)
                {
            switch (reader.LocalName)
            {
                case "PageWidth": page.PageWidth = ReadLength(reader, 0, 160); return true;
                case "PageHeight": page.PageHeight = ReadLength(reader, 0, 1000); return true;
                case "LeftMargin": page.LeftMargin = ReadLength(reader, 0, 160); return true;
                case "TopMargin": page.TopMargin = ReadLength(reader, 0, 160); return true;
                case "RightMargin": page.RightMargin = ReadLength(reader, 0, 160); return true;
                case "BottomMargin": page.BottomMargin = ReadLength(reader, 0, 160); return true;
                case "Columns": page.Columns = ReadInt(reader, 1, 1000); return true;
                case "ColumnSpacing": page.ColumnSpacing = ReadLength(reader, 0, 160); return true;
                case "PageHeader": page.PageHeader = s.ReadUsingSurrogate<PageHeaderFooter>(reader); return true;
                case "PageFooter": page.PageFooter = s.ReadUsingSurrogate<PageHeaderFooter>(reader); return true;
            }
            return false;
        }

        protected override void WriteElement(XmlWriter writer, ReportSectionPage page)
                {
            writer.WriteStartElement("Page");
            if (page.PageHeader != null)
                {
                // The same PageHeaderFooter surrogate writes both header and footer, and the name
                // pushed onto Manager.Context just before each call is the only thing that differs
                // between the two calls.
                Manager.Context.Push("PageHeader");
                WriteUsingSurrogate(page.PageHeader, "PageHeaderFooter", writer);
                }
            if (page.PageFooter != null)
                {
                Manager.Context.Push("PageFooter");
                WriteUsingSurrogate(page.PageFooter, "PageHeaderFooter", writer);
            }

            // Columns is written only when it differs from Manager.Defaults.ColumnDefault.
            if (page.Columns != Manager.Defaults.ColumnDefault)
            {
                    writer.WriteElementString("Columns", XmlConvert.ToString(page.Columns));
                }
            // ColumnSpacing is left out when undefined or equal to COLUMN_SPACING_LENGTH, 0.5in.
            if (!page.ColumnSpacing.IsUndefined && page.ColumnSpacing != COLUMN_SPACING_LENGTH)
                {
                writer.WriteElementString("ColumnSpacing", (string)page.ColumnSpacing);
            }
            // PageHeight and PageWidth pass Condition.SkipDefault, while the four margins use the
            // WriteLengthIf overload without a condition.
            WriteLengthIf(writer, page.PageHeight, "PageHeight", Condition.SkipDefault);
            WriteLengthIf(writer, page.PageWidth, "PageWidth", Condition.SkipDefault); 
            WriteLengthIf(writer, page.TopMargin, "TopMargin"); 
            WriteLengthIf(writer, page.BottomMargin, "BottomMargin");
            WriteLengthIf(writer, page.LeftMargin, "LeftMargin");
            WriteLengthIf(writer, page.RightMargin, "RightMargin");
            writer.WriteEndElement();
            }

        private static readonly Length COLUMN_SPACING_LENGTH = new Length("0.5in");
        }
    }
