/*
 * Resizes a composite report item designer while a sizing glyph is dragged.
 * ResizeComponentDesigner takes the tracked pointer delta and adds the snap-line adjustment to get
 * new display bounds. It hands those bounds to the parent composite designer in design units. When
 * the item shrinks, it clamps the bounds so the minimal bounds of the contained glyphs still fit.
 * It then assigns the bounds and repaints the adorner area the change touched.
 * EnsureFitMinimalDesignersBounds is that virtual clamp step, so derived behaviors can replace it.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Dialogs;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Behavior
{
    public class CompositeBehavior : DefaultControlBehavior
    {
        // Sizes the indicated glyph with the specified size increment.
        // Summary:
        //     Sizes the indicated glyph with the specified size increment.
        // Parameters:
        //   glyph:
        //     The glyph to size.
        //
        //   location:
        //     The current pointer location.
        //
        // Returns:
        //     true if the drag was handled, otherwise false.
        protected override bool ResizeComponentDesigner(Glyph glyph, Point location)
        {
            // Returns false, meaning the drag is not handled, when size tracking is off or the
            // glyph has no sited component or composite designer.
            if (!TrackingInfo.TrackSize || glyph == null || glyph.Component == null || glyph.Component.Site == null || !(glyph.ComponentDesigner is CompositeReportItemDesignerBase))
            {
                Trace.TraceError("ResizeComponentDesigner: Invalid glyph or designer for this behavior");
                return false;
            }
            ClearDecorationLayer(glyph.Component);

            var compiste = glyph.ComponentDesigner as CompositeReportItemDesignerBase;
            Rectangle oldBounds = glyph.ComponentDesigner.Bounds;
            var size = new Size() { 
                Width = TrackingInfo.GetHorizontalSizeChange(location),
                Height = TrackingInfo.GetVerticalSizeChange(location)
            };
            // The snap adjustment is added to the raw delta: a 7-pixel width change with a -2
            // adjustment gives 5.
            size = size + GetSnapToLinesAdjustment(glyph, size);

            Rectangle newBounds = TrackingInfo.GetNewBounds(glyph, size);

            if(oldBounds != newBounds)
            {
                var reportItem = glyph.Component as ReportItem;
                if (reportItem != null)
                {
                    var idh = glyph.Component.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
                    if(idh == null)
                        return false;

                    // Uses the designer of the report item's Parent from the host first, and the
                    // glyph designer's own parent second.
                    var parentComposite = (idh.GetDesigner(reportItem.Parent) as IReportItemCompositeDesigner) ?? glyph.ComponentDesigner.Parent as IReportItemCompositeDesigner;

                    // Location is converted with the unit of Left and size with the unit of Width,
                    // both snapped to grid spacing.
                    if(parentComposite != null)
                      parentComposite.SetBounds(
                          compiste.ConversionService.DisplayPointToDesignPointWithGridSpacing(newBounds.Location, reportItem.Left.OriginalUnit),
                          compiste.ConversionService.DisplaySizeToDesignSizeWithGridSpacing(newBounds.Size, reportItem.Width.OriginalUnit));
                    // Only shrinking in either dimension is clamped; pure growth passes through
                    // unchanged.
                    if (newBounds.Width < oldBounds.Width || newBounds.Height < oldBounds.Height)
                    {
                        newBounds = EnsureFitMinimalDesignersBounds(compiste, newBounds);
                    }

                    // If the clamp brought back the old bounds, nothing is assigned, repainted or
                    // measured, and the drag counts as not handled.
                    if (newBounds == oldBounds)
                        return false;
                }

                glyph.ComponentDesigner.Bounds = newBounds;

                if (glyph is ControlBodyGlyph)
                {
                    var service = glyph.Component.Site.GetService(typeof(BehaviorService)) as BehaviorService;
                    if (service != null)
                    {
                        // Old (10,10,100,50) and new (20,10,80,50) give (10,10,100,50), the
                        // smallest origin and the largest size.
                        var invRect = new Rectangle(
                            Math.Min(oldBounds.Left, newBounds.Left),
                            Math.Min(oldBounds.Top, newBounds.Top),
                            Math.Max(oldBounds.Width, newBounds.Width),
                            Math.Max(oldBounds.Height, newBounds.Height));
                        // The rectangle is computed in the parent control's coordinates and must
                        // be mapped into the adorner window before invalidation.
                        invRect.Location = service.MapAdornerWindowPoint(glyph.ComponentDesigner.Parent.Handle, invRect.Location);
                        // Each side grows by twice the selection frame size, so the frame drawn
                        // outside the bounds is repainted too.
                        invRect.Inflate(new Size(ControlBodyGlyph.SelectionFrameSize.Width * 2, ControlBodyGlyph.SelectionFrameSize.Height * 2));
                        service.Invalidate(invRect);
                    }
                }
            }

            AddDimensionHelper(glyph);
            // Reports handled only when the bounds actually changed.
            return oldBounds != newBounds;
        }

        /// <summary>
        /// Decides if we should update the size of the parent resized item using this item min size
        /// Calling this helps give a little more control to determine how far this item can resize smaller. (Notably inside Tablix)
        /// </summary>
        protected virtual Rectangle EnsureFitMinimalDesignersBounds(CompositeReportItemDesignerBase designer, Rectangle bounds)
        {
            if (designer == null)
                return bounds;

            Rectangle min = System.Drawing.Rectangle.Empty;

            // Collects the union of every non-empty container minimum; if none exists, min stays
            // Empty and the bounds are returned unchanged.
            foreach(var item in designer.ContainerGlyphs)
            {
              var minimal = ((ContainerGlyph)item).Container.GetMinimailBounds();
              if (!minimal.IsEmpty)
              {
                  min = min.IsEmpty ? minimal : Rectangle.Union(min, minimal);
              }
            }

            if (min.IsEmpty)
                return bounds;

            var rc = new Rectangle(bounds.Location, bounds.Size);
            // Moves the bounds into the designer's Left/Top-relative frame, where the minimal
            // bounds are compared.
            rc.Offset(-designer.Left, -designer.Top);

            // A short bottom resets Y to 0 and stretches the height to min.Bottom. For example,
            // Height 40 against a min.Bottom of 60 becomes 60.
            if (rc.Bottom < min.Bottom)
            {
                rc.Y = 0;
                rc.Height = min.Bottom;
            }

            if (rc.Right < min.Right)
            {
                rc.X = 0;
                rc.Width = min.Right;
            }
            // Converts the clamped rectangle back to absolute coordinates.
            rc.Offset(designer.Left, designer.Top);

            return rc;
        }
    }
}
