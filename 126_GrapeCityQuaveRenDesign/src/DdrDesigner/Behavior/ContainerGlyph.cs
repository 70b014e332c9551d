/*
 * Paints the area of a report item that holds child items, then answers hit tests and gathers snap
 * glyphs for it. The fill is the item's own brush, a slice of the body's design background image,
 * or the brush of the nearest non-transparent ancestor; the designer grid can then be drawn over
 * it. Snap glyphs come from the glyphs of the child report items, found through the designer host
 * reached via the component's site, followed by the base glyph's own. The glyph owns the container
 * adapter and disposes it once.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Behavior
{
    using GrapeCity.QuaveRen.Design.Win.Internal;
    using Brush = System.Drawing.Brush;

    /// <summary>
    /// Outlines a component which has children.
    /// </summary>
    public class ContainerGlyph : Glyph, IDisposable
    {
        /// <summary>
        /// Disposing this glyph disposes this adapter too.
        /// </summary>
        private readonly ReportItemContainerAdapter _adapter;
        private readonly ReportItemDesigner _designer;
        private bool _isDisposed;

        /// <summary>
        /// Initializes a new instance of the <see cref='ContainerGlyph'/> class.
        /// </summary>
        public ContainerGlyph(Behavior behavior, ReportItemDesigner designer, ReportItemContainerAdapter adapter) : base(behavior)
        {
            // Both arguments are checked here, so painting and snapping use them without further
            // null checks.
            if (adapter == null)
            {
                throw new ArgumentNullException(nameof(adapter));
            }
            if (designer == null)
            {
                throw new ArgumentNullException(nameof(designer));
            }
            _designer = designer;
            _adapter = adapter;
        }

        internal override bool CanBeTransparent => true;

        /// <summary>
        /// Retrieves the cursor for the location of the pointer and the set of relative glyphs.
        /// </summary>
        public override Cursor GetHitTest(Point p)
        {
            Rectangle bounds = Bounds;
            // Outside the bounds the glyph returns no cursor, so this glyph does not claim the
            // pointer there.
            if (!bounds.Contains(p))
            {
                return null;
            }
            return Behavior.Cursor;
        }

        /// <summary>
        /// <para>Draws the selection rectangle around the component.</para>
        /// </summary>
        public override void Paint(PaintEventArgs pe)
        {
            // When PaintSelectionOnly returns true, neither the fill nor the grid is drawn.
            if (PaintSelectionOnly(pe))
            {
                return;
            }

            if (!_designer.IsTransparent)
            {
                pe.Graphics.FillRectangle(BackgroundBrush, Bounds);
            }
            else if (_designer.BodyDesigner.DesignBackgroundImage != null && _designer.IsTransparentParent)
            {
                // The item is transparent, its parent is transparent and the body has a design
                // background image, so the helper gets the body glyph's bounds and this glyph's
                // bounds to place the image relative to the body.
                DesignerHelpers.FillBackgroundThroughRectangle(pe.Graphics, _designer.MetricsProvider, _designer.BodyDesigner.DesignBackgroundImage, _designer.BodyDesigner.ControlGlyph.Bounds, Bounds);
            }
            else
            {
                // The item is transparent but the image case does not apply, so the first opaque
                // ancestor's brush is used.
                pe.Graphics.FillRectangle(GetParentBrush(), Bounds);
            }

            if (_designer.ReportDesigner.DrawGrid)
            {
                // The saved state is restored in finally, even if drawing throws, so later
                // painting is not shifted by the translation.
                GraphicsState state = pe.Graphics.Save();
                try
                {
                    // Moves the origin to the item's corner so the grid is drawn relative to the
                    // item. The grid's size comes from the item's bounds.
                    pe.Graphics.TranslateTransform(Bounds.Left, Bounds.Top);
                    DesignerHelpers.DrawGrid(pe.Graphics, new Rectangle(0, 0, Bounds.Width, Bounds.Height), _designer.ReportDesigner, DesignerHelpers.GetBackgroundColor(_designer), _designer.ConversionService, DesignerHelpers.NeedsMajorLines(_designer.Component));
                }
                finally
                {
                    pe.Graphics.Restore(state);
                }
            }
        }

        internal Brush GetParentBrush()
        {
            // The walk starts at this designer itself. For example, if this item and its parent
            // are transparent and the grandparent is a section, both are skipped and the section's
            // brush is returned. A section ends the walk even when transparent, and a missing
            // brush falls back to the Window system brush.
            for (ReportComponentDesigner parent = this._designer; parent != null; parent = parent.Parent)
            {
                if (parent is SectionDesigner)
                {
                    return parent.BackgroundBrush ?? SystemBrushes.Window;
                }
                if (parent.IsTransparent)
                {
                    continue;
                }
                return parent.BackgroundBrush ?? SystemBrushes.Window;
            }
            return SystemBrushes.Window;
        }

        /// <summary>
        /// Gets the control for which the glyph is drawn.
        /// </summary>
        public override Control ComponentDesigner => _designer;

        /// <summary>
        /// The container 
        /// </summary>
        protected internal virtual ReportItemContainerAdapter Container => _adapter;

        /// <summary>
        /// Disposes the object
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Disposes the members of the object
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // Later calls return early, so the adapter is disposed at most once.
            if (_isDisposed)
            {
                return;
            }
            _adapter.Dispose();
            _isDisposed = true;
        }

        internal override IEnumerable<Glyph> GetAllSnapGlyphs()
        {
            ISite site = Component != null ? Component.Site : null;
            IServiceProvider serviceProvider = site;
            // Without a site or a designer host, an empty sequence is returned, and the base
            // glyph's snap glyphs are left out as well.
            if (serviceProvider == null)
            {
                return Enumerable.Empty<Glyph>();
            }
            var designerHost = serviceProvider.GetService(typeof(IDesignerHost)) as IDesignerHost;
            if (designerHost == null)
            {
                return Enumerable.Empty<Glyph>();
            }
            // Each child glyph's GetAllSnapGlyphs is called in turn, so nested containers add
            // their children's snap glyphs before this glyph's base ones.
            return Enumerable.Concat(DesignerHelpers.GetItemGlyphs(designerHost, this._adapter.ReportItems).SelectMany(g => g.GetAllSnapGlyphs()), base.GetAllSnapGlyphs());
        }
    }
}
