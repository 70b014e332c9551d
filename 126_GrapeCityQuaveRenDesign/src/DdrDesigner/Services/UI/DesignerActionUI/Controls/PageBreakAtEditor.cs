/*
 * Lays out a page-break-at-start editor and a page-break-at-end editor side by side on one row,
 * each bound by property name to a component. DoLayout computes the editor bounds and the
 * resulting size, and caches that size in _cachedSize. OnLayout clears the cache and recomputes
 * it, while GetDesiredSize reuses the cached size if it is set. _isInitialized keeps DoLayout from
 * touching the editors before both have been added.
 */
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.Resources;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls
{
    // a reusable control for area level PageBreakAtStart and PageBreakAtEnd

    internal sealed class PageBreakAtEditor : DesignerActionContainer
    {
        private object _component;
        private TypedValueEditor _typedValuePageBreakAtStart;
        private TypedValueEditor _typedValuePageBreakAtEnd;
        /// <summary>
        /// Stays false while InitializeComponent runs, so any layout raised while the controls are
        /// being added skips DoLayout's work.
        /// </summary>
        private bool _isInitialized;

        public PageBreakAtEditor(IServiceProvider serviceProvider) : this(serviceProvider, null) { }

        /// <summary>
        /// An empty size marks the cached layout as stale.
        /// </summary>
        private Size _cachedSize = Size.Empty;
        public PageBreakAtEditor(IServiceProvider serviceProvider, object component)
            : base(serviceProvider, propagateWinFormsComponentChange: false)
        {
            // A null component is replaced by a plain object so that the editors receive a
            // non-null target.
            if (component == null)
            {
                component = new object();
            }
            _component = component;
            InitializeComponent();
        }

        /// <summary>
        /// Only the bindings change here. The editors and their layout stay the same.
        /// </summary>
        public void ResetComponent(object component)
        {
            _component = component;
            _typedValuePageBreakAtStart.ComponentProperty = ComponentProperty.Create(_component, "PageBreakAtStart");
            _typedValuePageBreakAtEnd.ComponentProperty = ComponentProperty.Create(_component, "PageBreakAtEnd");
        }

        private void InitializeComponent()
        {
            _isInitialized = false;
            _typedValuePageBreakAtStart = new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel, CommonSmartPanel.PageBreakAtStart, _component, "PageBreakAtStart");
            _typedValuePageBreakAtEnd = new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel, CommonSmartPanel.PageBreakAtEnd, _component, "PageBreakAtEnd");
            using (new SuspendLayoutTransaction(this))
            {
                Controls.Clear();
                Controls.Add(_typedValuePageBreakAtStart);
                Controls.Add(_typedValuePageBreakAtEnd);
            }
            _isInitialized = true;
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            _cachedSize = Size.Empty;
            DoLayout();
        }

        private Size DoLayout()
        {
            if (_isInitialized && _cachedSize.IsEmpty)
            {
                using (new SuspendLayoutTransaction(this, true))
                {
                    int nPreferredIndention = LayoutUtils.GetIndention(ControlRendering, _typedValuePageBreakAtStart);
                    int gutter = LayoutUtils.GetGutter(ControlRendering, _typedValuePageBreakAtStart, _typedValuePageBreakAtEnd);
                    int x = nPreferredIndention;
                    int y = 0;
                    // Worked example: with a client width of 300, an indent of 20 and a gutter of
                    // 10, width = 280/2 − 5 = 135. The start editor then spans 20 to 155 and the
                    // end editor spans 165 to 300.
                    int width = (ClientSize.Width - x) / 2 - gutter / 2;
                    _typedValuePageBreakAtStart.SetBounds(x, y, width, _typedValuePageBreakAtStart.Height);
                    // The height argument of 0 is ignored because BoundsSpecified leaves out
                    // Height, so the end editor keeps its own height.
                    _typedValuePageBreakAtEnd.SetBounds(_typedValuePageBreakAtStart.Right + gutter, y,
                        width, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);
                    // The desired height is the end editor's bottom edge, taken as the height of
                    // the single row.
                    y = _typedValuePageBreakAtEnd.Bottom;
                    _cachedSize = new Size(ClientSize.Width, y);
                }
            }
            return _cachedSize;
        }

        public override Size GetDesiredSize(Size availableSize)
        {
            return DoLayout();
        }
    }
}
