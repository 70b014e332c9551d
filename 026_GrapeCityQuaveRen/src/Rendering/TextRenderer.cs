/*
 * Writes the plain text of a text report item, or of the part of one covered by a layout area,
 * into a StringWriter. Both interface entry points lead to one shared method. Given an item, it
 * writes the whole content value. Given an area, it uses the range's owner and, when the range is
 * a text range, only that range's text. Table-of-contents entries that display page numbers get a
 * trailing "???" replaced by the page resolved through the bookmark service. Items that are not
 * text items are only traced as errors and write nothing.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.ToC;


namespace GrapeCity.QuaveRen.Rendering
{
    /// <summary>
    /// Renders the text content of report items.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class TextRenderer : ITextRenderer
    {
        /// <summary>
        /// Singleton instance.
        /// </summary>
        public static readonly ITextRenderer Instance = new TextRenderer();

        /// <summary>
        /// The private constructor keeps Instance as the only object of this class.
        /// </summary>
        private TextRenderer() { }

        #region ITextRenderer Members

        void ITextRenderer.Render(StringWriter stringWriter, IReportItem reportItem, IBookmarkService bookmarkService)
        {
            // With no range, the item's full content value is written. A null item here reaches
            // the range check below and throws ArgumentException.
            RenderItemRange(stringWriter, reportItem, null, bookmarkService);
        }

        void ITextRenderer.Render(StringWriter stringWriter, ILayoutArea area, IBookmarkService bookmarkService)
        {
            if (area == null)
                throw new ArgumentNullException("area");
            // The area is checked here because reading area.ContentRange on null would otherwise
            // throw NullReferenceException instead of ArgumentNullException.
            RenderItemRange(stringWriter, null, area.ContentRange, bookmarkService);
        }

        #endregion

        #region Private Methods

        private static void RenderItemRange(StringWriter stringWriter, IReportItem reportItem, IContentRange range, IBookmarkService bookmarkService)
        {
            if (stringWriter == null)
                throw new ArgumentNullException("stringWriter");
            if (reportItem == null)
            {
                if (range == null)
                    throw new ArgumentException("Invalid arguments");
                // Area rendering takes the item from the range's owner.
                reportItem = range.Owner;
            }

            if (reportItem is ITextItem)
            {
                var tr = range as ITextContentRange;
                // A range that is not a text range falls back to the item's whole content value.
                string text = tr == null ? ((ITextItem)reportItem).ContentValue : tr.Text;
                var tocItem = reportItem as ITocItem;
                if (tocItem != null && tocItem.TocLevel.Style.DisplayPageNumber && bookmarkService != null)
                {
                    int? actualPageNumber = bookmarkService.ResolvePageNumber(tocItem.Action.BookmarkLink);
                    if (actualPageNumber != null)
                    {
                        // For example, "Chapter 1 ???" whose bookmark resolves to page 7 becomes
                        // "Chapter 1 7". Text without the suffix, or a link that resolves to null,
                        // is left unchanged.
                        if (text.EndsWith("???"))
                        {
                            text = text.Substring(0, text.Length - 3) 
                                + actualPageNumber.ToString();
                        }
                    }
                }
                stringWriter.Write(text);
            }
            else
                Trace.TraceError("There is no intrinsic renderer for item '{0}'", reportItem.ToString());
        }

        #endregion
    }
}
