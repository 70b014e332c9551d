/*
 * Serializes a PageBreak: where it falls, whether it is disabled, whether it resets page
 * numbering, and its NewPage mode. Reading maps the known child names onto properties in any
 * order. Writing skips the whole element when there is no break location. It picks a plain or DD
 * start element according to IsRdl2008. Then it leaves out values that are false or None, and
 * normalizes a literal true to "true".
 */
using System;
using System.Globalization;
using System.Xml;
using GrapeCity.QuaveRen.Rdl.Persistence;
using R = GrapeCity.QuaveRen.Rdl.ReportStructure;
using PM = GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Rdl.Surrogates
{
    /// <summary>
    /// Handles serialization/deserialization of PageBreaks.
    /// </summary>
    internal sealed class PageBreakSurrogate : SurrogateBase<PM.PageBreak>
    {
        /// <summary>
        /// Surrogate's object constructor.
        /// </summary>
        /// <param name="manager">Manager instance.</param>
        public PageBreakSurrogate(Manager manager) : base(manager, R.Element.PageBreak) { }

        /// <summary>
        /// Reads PageBreak.
        /// </summary>
        /// <param name="reader">Xml reader.</param>
        /// <param name="pageBreak">PageBreak.</param>
        protected override void ReadElement(ManagedXmlReader reader, PM.PageBreak pageBreak)
        {
            // This lambda works on the captured pageBreak and reader, not on its p and r
            // parameters.
            ReadNode(reader, pageBreak, (p, r, s) =>
            {
                switch (reader.LocalName)
                {
                    case R.Element.BreakLocation:
                        pageBreak.BreakLocation = reader.ReadEnum(pageBreak.BreakLocation);
                        break;
                    // "Disabled" is matched by a string literal, and WriteElement uses the same
                    // literal.
                    case "Disabled":
                        pageBreak.Disabled = ReadBoolExpr(reader);
                        break;
                    case R.Element.ResetPageNumber:
                        pageBreak.ResetPageNumber = ReadBoolExpr(reader);
                        break;
                    case R.DDElement.NewPage:
                        pageBreak.NewPage = reader.ReadEnum(pageBreak.NewPage);
                        break;
                    default:
                        return false;
                }
                return true;
            });
        }

        /// <summary>
        /// Writes PageBreak.
        /// </summary>
        /// <param name="writer">Xml writer.</param>
        /// <param name="pageBreak">Page break.</param>
        protected override void WriteElement(XmlWriter writer, PM.PageBreak pageBreak)
        {
            // With no break location nothing is written, not even an empty PageBreak element.
            if (pageBreak.BreakLocation == PM.BreakLocation.None)
                return;

            // RDL 2008 output uses the plain element name; other output puts PageBreak in the DD
            // form through the Manager.
            if (IsRdl2008)
            {
                writer.WriteStartElement(R.Element.PageBreak);
            }
            else
            {
                writer.WriteDDStartElement(R.Element.PageBreak, Manager);
            }

            // The enum member name is written as the element text.
            writer.WriteElementString(R.Element.BreakLocation, pageBreak.BreakLocation.ToString());

            // NewPage is written only when it is not None.
            if (pageBreak.NewPage != PM.StartNewPage.None)
            {
                writer.WriteDDElementString(R.DDElement.NewPage, pageBreak.NewPage.ToString(), Manager);
            }

            // Disabled is an expression. For example, "False" is omitted, "TRUE" is written as
            // "true", and an expression text is written unchanged.
            var val = pageBreak.Disabled.ToString();
            if (String.Compare(val, Boolean.FalseString, true, CultureInfo.InvariantCulture) != 0)
            {
                if (String.Compare(val, Boolean.TrueString, true, CultureInfo.InvariantCulture) == 0)
                    writer.WriteElementString("Disabled", "true");
                else
                    writer.WriteElementString("Disabled", pageBreak.Disabled);
            }

            // ResetPageNumber follows the same three cases as Disabled.
            val = pageBreak.ResetPageNumber.ToString();
            if (String.Compare(val, Boolean.FalseString, true, CultureInfo.InvariantCulture) != 0)
            {
                if (String.Compare(val, Boolean.TrueString, true, CultureInfo.InvariantCulture) == 0)
                    writer.WriteElementString(R.Element.ResetPageNumber, "true");
                else
                    writer.WriteElementString(R.Element.ResetPageNumber, pageBreak.ResetPageNumber);
            }

            // This closes whichever start element was opened above, plain or DD.
            writer.WriteEndElement();
        }
    }
}
