/*
 * Holds the items placed on an HTML export page, along with three kinds of them: SVG drawings,
 * tables and text. PageItemCollection keeps items in insertion order until Sort reorders them. It
 * remembers the last added item and caches the tallest item height until Add, Remove or Clear
 * marks that cache stale. PageItemSvg rewrites its stored SVG so that each copy written with a
 * different index gets its own definition ids. PageItemText fixes its text at construction to the
 * lines that fit its bounds, and later hands its style to a table cell with a back color chosen by
 * precedence.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.IO;
using System.Xml.Linq;
using DataDynamics.QuaveRen.Export.InternalC;
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Document.Section;

namespace GrapeCity.QuaveRen.Export.Html.Section
{
    /// <summary>
    /// Add and Remove work on InnerList directly, which skips CollectionBase's own hooks, so these
    /// methods keep lastPageItemAdded and the dirty flag current themselves. Clear still runs
    /// through the base class and reaches OnClearComplete.
    /// </summary>
    internal class PageItemCollection : System.Collections.CollectionBase
    {
        /// <summary>
        /// Reset to null when that item is removed or the list is cleared; it never falls back to
        /// an earlier item.
        /// </summary>
        protected PageItem lastPageItemAdded;
        /// <summary>
        /// Valid only while isTallestPageItemHeightDirty is false.
        /// </summary>
        protected float tallestPageItemHeight;

        public void Remove(PageItem pi)
        {
            // An item that is not in the list is ignored, and only the first entry is removed if
            // the same item was added twice.
            int index = InnerList.IndexOf(pi);
            if(index >= 0)
            {
                InnerList.RemoveAt(index);
                // Called by hand because InnerList.RemoveAt does not raise it; this is what clears
                // LastPageItemAdded and marks the cached height stale.
                OnRemoveComplete(index, pi);
            }
        }

        public int Add(PageItem value)
        {
            int index = InnerList.Add(value);
            lastPageItemAdded = value;
            // Any addition can raise the maximum, so the next read of TallestPageItemHeight
            // recomputes it.
            isTallestPageItemHeightDirty = true;
            return index;
        }

        public PageItem this[int index]
        {
            get
            {
                return (PageItem)(InnerList[index]);
            }
        }

        public void Sort(IComparer<PageItem> comparer)
        {
            // OrderBy is a stable sort, so items the comparer ranks equal keep their current
            // order, and OfType drops null entries. The height cache is left as it is because
            // reordering cannot change the maximum.
            var sorted = InnerList.OfType<PageItem>().OrderBy(x => x, comparer).ToArray();
            InnerList.Clear();
            InnerList.AddRange(sorted);
        }

        public bool Contains(PageItem value)
        {
            return InnerList.Contains(value);
        }

        public PageItem LastPageItemAdded
        {
            get
            {
                return lastPageItemAdded;
            }
        }

        /// <summary>
        /// Starts true so that the first read of TallestPageItemHeight computes the value.
        /// </summary>
        protected bool isTallestPageItemHeightDirty = true;

        protected override void OnClearComplete()
        {
            lastPageItemAdded = null;
            base.OnClearComplete();
            isTallestPageItemHeightDirty = true;
        }

        protected override void OnRemoveComplete(int index, object value)
        {
            // Compared by reference, so removing any other item leaves LastPageItemAdded
            // unchanged.
            if(value == this.LastPageItemAdded)
            {
                lastPageItemAdded = null;
            }
            base.OnRemoveComplete(index, value);
            isTallestPageItemHeightDirty = true;
        }

        public float TallestPageItemHeight
        {
            get
            {
                // Back color items are left out of the maximum. For example, heights 1.2 and 0.5
                // plus a 3.0 back color item give 1.2, while an empty list, or one holding only
                // back color items, gives 0.
                if(isTallestPageItemHeightDirty)
                {
                    var latestHeight = 0f;
                    foreach(PageItem pi in this)
                    {
                        if(pi is PageItemBackColor)
                        {
                            continue;
                        }
                        latestHeight = Math.Max(latestHeight, pi.Bounds.Height);
                    }
                    tallestPageItemHeight = latestHeight;
                    isTallestPageItemHeightDirty = false;
                }
                return tallestPageItemHeight;
            }
        }
    }


    internal class PageItemSvg : PageItem
    {
        private readonly string _svgData;

        public PageItemSvg(RectangleF bounds, ExportContext styleContext, RectangleF imageBounds, RectangleF? clipBounds, string svgData)
            : base(bounds, styleContext, string.Empty)
        {
            _svgData = svgData;
            ImageBounds = imageBounds;
            ClipBounds = clipBounds;
        }

        /// <summary>
        /// Reparses the stored markup on each call, so calls with different indexes do not affect
        /// one another. Every id on a direct child of the SVG-namespace defs element gets "_" and
        /// the index appended, and fill and clip-path references to those ids are rewritten to
        /// match. For example, with index 3, id grad1 becomes grad1_3 and fill="url(#grad1)"
        /// becomes "url(#grad1_3)". Without a defs element the markup is only reparsed and saved
        /// again.
        /// </summary>
        public string GetSvgData(int index)
        {
            var doc = XDocument.Parse(_svgData);
            var idMap = new Dictionary<string, string>();
            var defsElement = doc.Root.Element(XName.Get("defs", "http://www.w3.org/2000/svg"));
            // modify id attributes to make them unique across the document
            if(defsElement != null)
            {
                foreach(var elem in defsElement.Elements())
                {
                    var idAttr = elem.Attribute("id");
                    // Children with no id, or an empty one, keep their attributes and get no map
                    // entry.
                    if(string.IsNullOrEmpty(idAttr?.Value))
                    {
                        continue;
                    }
                    var newId = idAttr.Value + "_" + index.ToString();
                    idMap[idAttr.Value] = newId;
                    idAttr.Value = newId;
                }
                // modify references to id accordingly
                foreach(var elem in doc.Descendants())
                {
                    var fillAttr = elem.Attribute("fill");
                    if(!string.IsNullOrEmpty(fillAttr?.Value) && fillAttr.Value.StartsWith("url(#"))
                    {
                        // Strips the leading "url(#" (5 characters) and the closing parenthesis;
                        // references to ids not in the map are left as they were.
                        var id = fillAttr.Value.Substring(5, fillAttr.Value.Length - 6);
                        string newId;
                        if(idMap.TryGetValue(id, out newId))
                        {
                            fillAttr.Value = "url(#" + newId + ")";
                        }
                    }
                    var clipPathAttr = elem.Attribute("clip-path");
                    if(!string.IsNullOrEmpty(clipPathAttr?.Value) && clipPathAttr.Value.StartsWith("url(#"))
                    {
                        var id = clipPathAttr.Value.Substring(5, clipPathAttr.Value.Length - 6);
                        string newId;
                        if(idMap.TryGetValue(id, out newId))
                        {
                            clipPathAttr.Value = "url(#" + newId + ")";
                        }
                    }
                }
            }
            var sb = new StringBuilder();
            doc.Save(new StringWriter(sb));
            return sb.ToString();
        }

        public RectangleF ImageBounds
        {
            get;
        }

        public RectangleF? ClipBounds
        {
            get;
        }

        public override void RenderStyle(HtmlTableCell cell)
        {
        }

        public override bool IsTextRecord
        {
            get { return false; }
        }

        public override bool IsOverlapPermitted
        {
            get { return false; }
        }
    }

    /// <summary>
    /// The table must not be null, because its Bounds is read in the base constructor call.
    /// </summary>
    internal class PageItemTable : PageItem
    {
        private readonly Table _table;

        public PageItemTable(Table table, ExportContext styleContext)
            : base(table.Bounds, styleContext, "")
        {
            _table = table;
        }

        public Table Table => _table;

        public override bool IsTextRecord => false;

        public override bool IsOverlapPermitted => false;

        public override void RenderStyle(HtmlTableCell cell)
        {
        }
    }

    internal class PageItemText : PageItem
    {
        /// <summary>
        /// ClipTextForBounds must run after _text is set, because it trims that field in place.
        /// </summary>
        internal PageItemText(RectangleF bounds, ExportContext styleContext, string text, ITextLayoutService textLayout)
            : base(bounds, styleContext, string.Empty)
        {
            _text = text;
            ClipTextForBounds(textLayout);
        }

        public PageItemText(RectangleF bounds, ExportContext styleContext, CanvasItem sourceCanvasItem, ITextLayoutService textLayout)
            : this(bounds, styleContext, sourceCanvasItem, string.Empty, textLayout)
        {
        }

        public PageItemText(RectangleF bounds, ExportContext styleContext, CanvasItem sourceCanvasItem, string hyperLink, ITextLayoutService textLayout)
            : base(bounds, styleContext, hyperLink)
        {
            // By the time this check runs, the base constructor has already used the bounds and
            // hyperlink.
            if(sourceCanvasItem == null)
            {
                throw new ArgumentNullException(nameof(sourceCanvasItem));
            }
            _text = GetTextFromCanvasItem(sourceCanvasItem);
            ClipTextForBounds(textLayout);
        }

        /// <summary>
        /// The first matching case wins. A checkbox yields a check mark only when it is checked,
        /// and any other item type yields an empty string.
        /// </summary>
        private static string GetTextFromCanvasItem(CanvasItem canvasItem)
        {
            switch(canvasItem)
            {
                    case DrawText2 drawText2:
                        return drawText2.Text;
                    case DrawTextLink drawTextLink:
                        return drawTextLink.Text;
                    case TextOut textOut:
                        return textOut.Text;
                    case DrawText drawText:
                        return drawText.Text;
                    case InputFieldTextItem textbox:
                        return textbox.Text;
                    case InputFieldCheckBoxItem checkbox:
                        return checkbox.Checked ? "✔" : string.Empty;
            }
            return string.Empty;
        }

        private string _text = "";
        private bool _hasHardBackColor = false;
        private Color _hardBackColor = Color.Empty;

        /// <summary>
        /// Setting any value, even Color.Empty, marks the color as hard, and RenderStyle then
        /// prefers it.
        /// </summary>
        public Color HardBackColor
        {
            get { return _hardBackColor; }
            set
            {
                _hardBackColor = value;
                _hasHardBackColor = true;
            }
        }

        /// <summary>
        /// The layout service receives the width divided by Style.ScaleX but the height unscaled,
        /// with multi-line layout always on. The fitted lines replace _text, joined with \n and
        /// with trailing newlines removed. For example, lines "Total", "42" and "" give
        /// "Total\n42", and a null or empty line array leaves the text empty.
        /// </summary>
        private void ClipTextForBounds(ITextLayoutService textLayout)
        {
            var textLayoutResult = textLayout.TrimTextLines(_text,
                Style.Font,
                Bounds.Width / Style.ScaleX,
                Bounds.Height,
                new TextLayoutParams
                {
                    Padding = new GrapeCity.QuaveRen.PaddingEx(Style.Padding.Left, Style.Padding.Top, Style.Padding.Right, Style.Padding.Bottom),
                    TextAngle = Style.TextAngle,
                    WrapMode = Style.WrapMode,
                    EnableKinsoku = Style.EnableKinsoku,
                    HorizontalAlignment = Style.TextAlignment,
                    TextJustify = Style.TextJustify,
                    VerticalAlignment = Style.VerticalTextAlignment,
                    IsRtl = Style.RightToLeft,
                    CharacterSpacing = Style.CharacterSpacing,
                    LineSpacing = Style.LineSpacing,
                    IsVertical = Style.VerticalText,
                    MultiLine = true,
                });
            var lines = textLayoutResult.Strings;
            if(lines == null || lines.Length == 0)
            {
                _text = string.Empty;
            }
            else
            {
                _text = string.Join("\n", lines).TrimEnd('\n');
            }
        }

        public string Text
        {
            get
            {
                return _text;
            }
        }

        /// <summary>
        /// oldStyle is captured before this item's style is assigned to the cell. The back color is
        /// then chosen in this order: HardBackColor when set, otherwise the back color and
        /// transparency of the cell's previous style, otherwise transparent.
        /// </summary>
        public override void RenderStyle(HtmlTableCell cell)
        {
            ExportContext oldStyle = cell.Style;
            cell.Style = this.Style;
            if(_hasHardBackColor)
            {
                cell.Style.BackColor = _hardBackColor;
                return;
            }
            if(oldStyle != null)
            {
                cell.Style.BackColor = oldStyle.BackColor;
                cell.Style.BackStyleTransparent = oldStyle.BackStyleTransparent;
                return;
            }
            cell.Style.BackColor = Color.Transparent;
            cell.Style.BackStyleTransparent = true;
        }

        public override bool IsTextRecord
        {
            get { return true; }
        }

        public override bool IsOverlapPermitted
        {
            get { return false; }
        }
    }
}
