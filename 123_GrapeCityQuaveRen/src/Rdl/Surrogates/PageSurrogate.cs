/*
 * Serializes a Page: its report items, style, visibility, size, margins and a flag about empty
 * placeholders. ReadPageProp accepts the child elements in any order. It appends report items and
 * replaces the other values. WriteElement emits the children in a fixed order and leaves out empty
 * report items, a false flag, and default width and height. Visibility is always written, even
 * when the model has none.
 */
using System.Collections.Generic;
using System.Xml;
using GrapeCity.QuaveRen.Rdl.Persistence;
using R = GrapeCity.QuaveRen.Rdl.ReportStructure;
using PM = GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Rdl.Surrogates
{
    /// <summary>
    /// Handles serialization/deserialization of Pages.
    /// </summary>
    internal sealed class PageSurrogate : SurrogateBase<PM.Page>
    {
        /// <summary>
        /// Surrogate's object constructor.
        /// </summary>
        /// <param name="manager">Manager instance</param>
        public PageSurrogate(Manager manager) : base(manager, R.Element.Page) { }


        /// <summary>
        /// Read page.
        /// </summary>
        /// <param name="reader">Xml reader.</param>
        /// <param name="page">Page.</param>
        protected override void ReadElement(ManagedXmlReader reader, PM.Page page)
        {
            ReadNode(reader, page, ReadPageProp);
        }

        private static bool ReadPageProp(PM.Page page, ManagedXmlReader reader, SurrogateBase<PM.Page> s)
        {
            switch (reader.LocalName)
            {
                case R.Element.ReportItems:
                    // The items are read as a list under the ReportItems name and appended to the
                    // page's existing items.
                    page.ReportItems.AddRange(s.ReadUsingSurrogate<IList<PM.ReportItem>>(R.Element.ReportItems, reader));
                    break;
                case R.Element.Style:
                    page.Style = s.ReadUsingSurrogate<PM.Style>(reader);
                    break;
                case R.DDElement.ThrowIfPlaceHoldersEmpty:
                    // ThrowIfPlaceHoldersEmpty is a DD element holding a plain boolean, not an
                    // expression.
                    page.ThrowIfPlaceHoldersEmpty = reader.ReadBool();
                    break;
                case R.Element.Visibility:
                    page.Visibility = s.ReadUsingSurrogate<PM.Visibility>(reader);
                    break;
                case R.Element.Width:
                    page.Width = ReadLength(reader);
                    break;
                case R.Element.Height:
                    page.Height = ReadLength(reader);
                    break;
                case R.Element.LeftMargin:
                    page.LeftMargin = ReadLength(reader);
                    break;
                case R.Element.TopMargin:
                    page.TopMargin = ReadLength(reader);
                    break;
                case R.Element.RightMargin:
                    page.RightMargin = ReadLength(reader);
                    break;
                case R.Element.BottomMargin:
                    page.BottomMargin = ReadLength(reader);
                    break;
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Writes page.
        /// </summary>
        /// <param name="writer">Xml writer.</param>
        /// <param name="page">Page.</param>
        protected override void WriteElement(XmlWriter writer, PM.Page page)
        {
            WriteNode(writer, ElementName, page, (w, p, surr) =>
            {
                // An empty item collection produces no ReportItems element.
                if (p.ReportItems.Count > 0)
                {
                    surr.WriteUsingSurrogate(p.ReportItems, R.Element.ReportItems, w);
                }
                surr.WriteUsingSurrogate(p.Style, R.Element.Style, w);
                // The flag is written only when true, as "True". A missing element leaves the
                // model's initial value on read.
                if (p.ThrowIfPlaceHoldersEmpty)
                {
                    w.WriteElementString(R.DDElement.ThrowIfPlaceHoldersEmpty, "True");
                }
                // A null Visibility is replaced with a new instance, so a Visibility element is
                // produced for every page.
                surr.WriteUsingSurrogate(p.Visibility ?? new PM.Visibility(), R.Element.Visibility, w);
                // Width and Height pass Condition.SkipDefault; the four margins use
                // WriteLengthIf's own default condition.
                WriteLengthIf(writer, p.Width, R.Element.Width, Condition.SkipDefault);
                WriteLengthIf(writer, p.Height, R.Element.Height, Condition.SkipDefault);
                WriteLengthIf(writer, p.LeftMargin, R.Element.LeftMargin);
                WriteLengthIf(writer, p.TopMargin, R.Element.TopMargin);
                WriteLengthIf(writer, p.RightMargin, R.Element.RightMargin);
                WriteLengthIf(writer, p.BottomMargin, R.Element.BottomMargin);
            });
        }
    }
}
