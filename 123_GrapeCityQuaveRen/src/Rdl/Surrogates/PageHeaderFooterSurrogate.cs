/*
 * Serializes a page header or footer: its height, print-on-first/last-page flags, report items and
 * style. Reading maps the child elements in any order. Writing can take its root element name from
 * the Manager's context stack, so one surrogate can serve elements with different names. A string
 * pushed there by the caller is popped, which consumes it for this one write.
 */
using GrapeCity.QuaveRen.Rdl.Persistence;
using System.Xml;
using System.Collections.Generic;
using R = GrapeCity.QuaveRen.Rdl.ReportStructure;
using PM = GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Rdl.Surrogates
{
    /// <summary>
    /// Handles serialization/deserialization of PageHeaderFooters.
    /// </summary>
    internal sealed class PageHeaderFooterSurrogate : SurrogateBase<PM.PageHeaderFooter>
    {
        /// <summary>
        /// Surrogate's object constructor.
        /// </summary>
        /// <param name="manager">Manager instance</param>
        public PageHeaderFooterSurrogate(Manager manager) : base(manager, R.Element.PageHeaderFooter) { }

        /// <summary>
        /// Reads pageHeaderFooter.
        /// </summary>
        /// <param name="reader">Xml reader.</param>
        /// <param name="element">PageHeaderFooter.</param>
        protected override void ReadElement(ManagedXmlReader reader, PM.PageHeaderFooter element)
        {
            ReadNode(reader, element, ReadElementProp);
        }

        private static bool ReadElementProp(PM.PageHeaderFooter pageHeaderFooter, ManagedXmlReader reader, SurrogateBase<PM.PageHeaderFooter> surr)
        {
            switch (reader.LocalName)
            {
                case R.Element.PrintOnFirstPage:
                    pageHeaderFooter.PrintOnFirstPage = reader.Read(pageHeaderFooter.PrintOnFirstPage);
                    break;
                case R.Element.PrintOnLastPage:
                    pageHeaderFooter.PrintOnLastPage = reader.Read(pageHeaderFooter.PrintOnLastPage);
                    break;
                case R.Element.Style:
                    // Style is replaced outright.
                    pageHeaderFooter.Style = surr.ReadUsingSurrogate<PM.Style>(reader);
                    break;
                case R.Element.ReportItems:
                    // ReportItems are appended to the existing collection rather than replacing
                    // it.
                    pageHeaderFooter.ReportItems.AddRange(surr.ReadUsingSurrogate<ICollection<PM.ReportItem>>(reader.LocalName, reader));
                    break;
                case R.Element.Height:
                    pageHeaderFooter.Height = ReadLength(reader);
                    break;
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Writes pageHeaderFooter.
        /// </summary>
        /// <param name="writer">Xml writer.</param>
        /// <param name="pageHeaderFooter">PageHeaderFooter.</param>
        protected override void WriteElement(XmlWriter writer, PM.PageHeaderFooter pageHeaderFooter)
        {
            // The root name comes from Manager.Context only when its top entry is a string.
            // Popping it means a later Write without a fresh push falls back to ElementName.
            string rootElementName = string.Empty;
            // A non-string entry on top of the stack is left in place and ignored.
            if (Manager.Context.Count > 0 && Manager.Context.Peek() is string)
                rootElementName = (string)Manager.Context.Pop();
            else
                rootElementName = ElementName;
            writer.WriteStartElement(rootElementName);
                // Height is always written, converted to text through its explicit string cast.
                writer.WriteElementString(R.Element.Height, (string)pageHeaderFooter.Height);
                // The print flags are written only when they differ from the Manager.Defaults
                // values, so the defaults decide what a reader sees when the element is missing.
                WriteIf(writer, R.Element.PrintOnFirstPage, pageHeaderFooter.PrintOnFirstPage, IsNotDefault(Manager.Defaults.PrintOnFirstPageDefault));
                WriteIf(writer, R.Element.PrintOnLastPage, pageHeaderFooter.PrintOnLastPage, IsNotDefault(Manager.Defaults.PrintOnLastPageDefault));
                // ReportItems are written before Style, with no emptiness check here.
                WriteUsingSurrogate(pageHeaderFooter.ReportItems, R.Element.ReportItems, writer);
                WriteUsingSurrogate(pageHeaderFooter.Style, R.Element.Style, writer);
            writer.WriteEndElement();
        }
    }
}
