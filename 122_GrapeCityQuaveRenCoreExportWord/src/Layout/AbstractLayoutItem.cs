/*
 * Holds the shared geometry and style of a layout item built from a report item. The constructor
 * copies position and size from the report item and adds its side border width to the width. A
 * null report item leaves every size at its default. An undefined width or height is computed on
 * each read from the parent, so it follows later changes to the parent. The style stays the report
 * item's own until OverrideStyle is first called. From then on every read and change goes to one
 * lazily created override copy.
 */
using GrapeCity.QuaveRen.Core.Export.Word.Extensions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

using Length = GrapeCity.QuaveRen.PageReportModel.Length;

namespace GrapeCity.QuaveRen.Core.Export.Word.Layout
{
    internal abstract class AbstractLayoutItem : IStyledLayoutItem
    {
        private Length _width;
        private Length _height;
        private OverridedStyle _overridedStyle;

        public IReportItem ReportItem { get; }

        internal AbstractLayoutItem(IReportItem item)
        {
            ReportItem = item;
            if (item == null)
            {
                return;
            }

            Top = item.Top;
            Height = item.Height;
            Left = item.Left;
            Width = item.Width;
            Width += item.Style.GetActualSideBorderWidth();
        }

        public ILayoutItem Parent { get; set; }

        public IStyle Style => _overridedStyle ?? ReportItem.Style;

        public Length Left { get; set; }

        public Length Top { get; set; }

        public Length Width
        {
            get
            {
                // An undefined width takes the rest of the parent's width, measured from Left. For
                // example, a parent 6in wide with Left at 1in gives 5in. Without a parent the
                // stored width is used.
                if (ReportItem != null && ReportItem.Width.IsUndefined && Parent != null)
                {
                    return Parent.Width - Left;
                }
                return _width;
            }
            set => _width = value;
        }

        public Length Height
        {
            // An undefined height fills the parent from Top down.
            get { return ReportItem != null && ReportItem.Height.IsUndefined && Parent != null ? Parent.Height - Top : _height; }
            set => _height = value;
        }

        /// <summary>
        /// The override is created only once, so later callers edit the same object and their
        /// changes add up.
        /// </summary>
        public OverridedStyle OverrideStyle() => _overridedStyle ?? (_overridedStyle = new OverridedStyle(ReportItem.Style));

        public override string ToString() => ReportItem != null && !string.IsNullOrEmpty(ReportItem.Name) ? ReportItem.Name : base.ToString();
    }
}
