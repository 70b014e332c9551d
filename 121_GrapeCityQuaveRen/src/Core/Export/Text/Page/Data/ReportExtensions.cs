/*
 * Prepares a report model for text export. Clone makes an independent copy of a report by writing
 * it to XML in memory and loading it back. RemoveSpacing then changes the given report in place:
 * it sets text-box padding and growth for a fixed character grid and sets every table, matrix and
 * tablix row to one character height. Descendants walks the component tree so that RemoveSpacing
 * reaches nested items.
 */
using GrapeCity.QuaveRen.Export.Text.Page;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Persistence;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Core.Export.Text.Page.Data
{
    internal static class ReportExtensions
    {
        /// <summary>
        /// One point equals 20 twips.
        /// </summary>
        private const int TwipsPerPoint = 20;

        /// <summary>
        /// Writing and reading back through persistence gives a copy that shares no model objects
        /// with the source. The same resource locator is used for saving and loading.
        /// </summary>
        public static PageReportModel.Report Clone(this PageReportModel.Report report, ResourceLocator resourceLocator)
        {
            var memStream = new MemoryStream();
            using (XmlWriter writer = new XmlTextWriter(memStream, Encoding.UTF8))
            {
                new PersistenceFilter(ReportComponentFactory.Instance, report, resourceLocator, null, false).SerializeRoot(report, writer);
            }

            // The writer has been disposed, and so flushed, by this point, so ToArray holds the
            // complete document.
            return PersistenceFilter.Load(new StreamReader(new MemoryStream(memStream.ToArray())), resourceLocator, true);
        }

        /// <summary>
        /// Changes the given report and returns the same instance. Row height is the character
        /// height in points: CharHeightInTwips 240 gives "12pt".
        /// </summary>
        public static PageReportModel.Report RemoveSpacing(this PageReportModel.Report report, TxtSettings settings)
        {
            var newReport = report;
            string rowHeight = (settings.CharHeightInTwips / (float)TwipsPerPoint).ToString(CultureInfo.InvariantCulture) + "pt";
            foreach (IReportComponent component in report.Descendants())
            {
                if (component is TextBox textbox)
                {
                    textbox.CanGrow = true;

                    // Table, Matrix and Tablix providing their own vertical padding, so we need to remove it on the TextBox
                    var style = textbox.Style;
                    style.PaddingBottom = "0pt";
                    style.PaddingTop = "0pt";
                    style.ShrinkToFit = "false";
                    style.MinCondenseRate = "100";

                    // Other PaddingsType values leave the horizontal padding unchanged.
                    switch (settings.HorizontalPaddings)
                    {
                        case PaddingsType.Remove:
                            style.PaddingLeft = "0pt";
                            style.PaddingRight = "0pt";
                            break;
                        case PaddingsType.Use:
                            style.PaddingLeft = DPad(style.PaddingLeft, settings.CharWidthInTwips);
                            style.PaddingRight = DPad(style.PaddingRight, settings.CharWidthInTwips);
                            break;
                    }
                }
                else if (component is Tablix tablix)
                {
                    foreach (var row in tablix.TablixBody.TablixRows)
                    {
                        row.Height = rowHeight;
                    }
                }
                else if (component is Table table)
                {
                    foreach (var row in table.Rows())
                    {
                        row.Height = rowHeight;
                    }
                }
                else if (component is Matrix matrix)
                {
                    foreach (var row in matrix.MatrixRows)
                    {
                        row.Height = rowHeight;
                    }
                }
            }

            return newReport;
        }

        /// <summary>
        /// Expressions that are not constants are returned unchanged. A constant padding is rounded
        /// down to a whole number of characters, and integer division drops any fraction of a
        /// point. For example, "8pt" is 160 twips; with a character width of 120 this gives 1 * 120
        /// / 20, so "6pt". "5pt" is 100 twips and gives "0pt".
        /// </summary>
        private static ExpressionInfo DPad(this ExpressionInfo el, int charWidth)
        {
            if (!el.IsConstant)
            {
                return el;
            }

            var length = new Length((string)el);
            return ((int)(length.ToTwips() / charWidth) * charWidth / TwipsPerPoint).ToString(CultureInfo.InvariantCulture) + "pt";
        }

        /// <summary>
        /// Yields header, detail and footer rows, then each group's header and footer rows. Any
        /// missing section counts as empty, because the null-tolerant Concat below is found before
        /// Enumerable.Concat.
        /// </summary>
        private static IEnumerable<TableRow> Rows(this Table t)
        {
            var headerRows = t.Header?.TableRows;
            var detailRows = t.Details?.TableRows;
            var footerRows = t.Footer?.TableRows;
            var groupRows = t.TableGroups?.SelectMany(tg => (tg.Header?.TableRows).Concat(tg.Footer?.TableRows));

            return headerRows.Concat(detailRows).Concat(footerRows).Concat(groupRows);
        }

        private static IEnumerable<T0> Concat<T0>(this IEnumerable<T0> source, IEnumerable<T0> second)
        {
            return Enumerable.Concat(source ?? Enumerable.Empty<T0>(), second ?? Enumerable.Empty<T0>());
        }

        /// <summary>
        /// Post-order walk: a container yields all of its children's descendants and then itself,
        /// and a leaf yields only itself.
        /// </summary>
        private static IEnumerable<IReportComponent> Descendants(this IReportComponent rc)
        {
            return rc is IReportComponentContainer container
                ? container.Components.SelectMany(c => c.Descendants()).Append(container)
                :
                Enumerable.Repeat(rc, 1);
        }

        /// <summary>
        /// Rejects a null collection and returns the sequence with one item added at the end.
        /// </summary>
        public static IEnumerable<T> Append<T>(this IEnumerable<T> collection, T item)
        {
            if (collection == null)
                throw new System.ArgumentNullException("Collection should not be null");

            return collection.Concat(Enumerable.Repeat(item, 1));
        }
    }
}
