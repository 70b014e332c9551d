/*
 * Lays out the child containers of a smart panel group in a fixed number of columns, row by row,
 * and reports the resulting size as its desired size. The computed size is kept in
 * _cachedLayoutSize. OnLayout clears that cache and recomputes, and GetDesiredSize reuses the
 * cache until the next layout pass. With one column, or before the column count is accepted, no
 * child is moved and the control's current size or the empty cache is reported.
 */
using System;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;

namespace GrapeCity.QuaveRen.Design.ArDesigner.SmartDialog.Editor
{
    internal class SmartPanelControlWithColumn : SmartPanelControlGroupingBase
    {
        /// <summary>
        /// Stays false until the column count has been accepted, so DoLayout returns the cache
        /// untouched before then.
        /// </summary>
        private bool _isInitialized = false;

        public SmartPanelControlWithColumn(IServiceProvider serviceProvider, System.ComponentModel.IComponent component)
            : this(serviceProvider, component, 1)
        {
        }
        private int _columnCount = 1;
        public SmartPanelControlWithColumn(IServiceProvider serviceProvider,
                 System.ComponentModel.IComponent component,
                 int columnCount) : base(serviceProvider, component)
        {
            // Counts below 1 fall through to the throw. Valid counts are stored, the control is
            // marked ready, and the constructor returns early.
            if (columnCount < 1) { }
            else
            {
                _columnCount = columnCount;
                _isInitialized = true;
                return;
            }
            throw new ArgumentOutOfRangeException("columnCount should equal to or more than 1.");
        }
        public int ColumnCount { get { return _columnCount; } }

        /// <summary>
        /// Empty means stale. Any non-empty value is returned by DoLayout as is.
        /// </summary>
        Size _cachedLayoutSize = Size.Empty;
        protected override void OnLayout(LayoutEventArgs levent)
        {
            // _cachedLayoutSize cache should not be used 'PerformLayout on this Control instance'.
            try
            {
                base.OnLayout(levent);
            }
            finally
            {
                // The cache is reset in finally, so it is cleared even if base layout throws. The
                // next DoLayout or GetDesiredSize then recomputes against the new bounds.
                _cachedLayoutSize = Size.Empty;
            }
            DoLayout();
        }
        private Size DoLayout()
        {
            if (!_isInitialized) return _cachedLayoutSize;
            if (_cachedLayoutSize.IsEmpty)
            {
                var rw = Width;
                var rh = Height;
                if (Controls.Count > 0)
                {
                    if (_columnCount > 1)
                    {
                        using (new SuspendLayoutTransaction(this, true))
                        {
                            // Indent and gutter are taken from the first child and applied to
                            // every column.
                            DesignerActionContainer item = Controls[0] as DesignerActionContainer;
                            var size = item.GetDesiredSize(this.Size);
                            var handleTop = 0;
                            var indent = LayoutUtils.GetIndention(ControlRendering, item);
                            var gutter = LayoutUtils.GetGutter(ControlRendering, item);
                            if (Controls.Count > 1)
                            {
                                DesignerActionContainer item2 = Controls[1] as DesignerActionContainer;
                                var gap = LayoutUtils.GetGap(ControlRendering, item, item2);

                            }
                            // Example: client width 410, indent 10, gutter 20 and three columns
                            // give (410 - 10 - 40) / 3 = 120 per item, placed at x 10, 150 and
                            // 290.
                            var itemWidth = (ClientSize.Width - indent - (gutter * (_columnCount - 1))) / _columnCount;
                            // Height is excluded, so each child keeps its own height and only its
                            // position and width change.
                            var boundsSpecified = BoundsSpecified.Location | BoundsSpecified.Width;
                            for (var index = 0; index < Controls.Count;)
                            {
                                // lookup rowHeight from the items of the row.
                                var rowHeight = 0;
                                // This first pass finds the tallest child in the row without
                                // advancing index. The last row may hold fewer than _columnCount
                                // children.
                                for (int i = 0, j = index; i < _columnCount && j < Controls.Count; i++, j++)
                                {
                                    item = Controls[j] as DesignerActionContainer;
                                    rowHeight = Math.Max(rowHeight, item.Height);
                                }
                                for (int i = 0; i < _columnCount && index < Controls.Count; i++, index++)
                                {
                                    item = Controls[index] as DesignerActionContainer;
                                    var top = handleTop;
                                    // Label-above editors are bottom-aligned in their row and
                                    // others are top-aligned. For example, a row height of 40 and
                                    // an item height of 30 put the item at handleTop + 10.
                                    if (item is TypedValueEditor && (item as TypedValueEditor).LayoutStyle == LayoutStyle.LabelAbove)
                                    {
                                        top = handleTop + rowHeight - item.Height;
                                    }
                                    item.SetBounds(
                                        indent + i * (itemWidth + gutter),
                                        top,
                                        itemWidth,
                                        0,
                                        boundsSpecified);
                                }
                                // The next row starts below the tallest child of this one.
                                handleTop += rowHeight;
                            }
                            // The reported height is the sum of all row heights, while the width
                            // stays the current Width.
                            rh = handleTop;
                        }
                    }
                }
                _cachedLayoutSize = new Size(rw, rh);
            }
            return _cachedLayoutSize;
        }
        /// <summary>
        /// Ignores availableSize and returns the cached or freshly computed layout size.
        /// </summary>
        public override Size GetDesiredSize(Size availableSize)
        {
            return DoLayout();
        }
    }
}
