/*
 * Handles mouse clicks and drag-and-drop on the chart designer's glyphs. While the designer shows
 * its chart type selector, a click on a type applies a template and every drag is refused.
 * Otherwise the first click focuses the chart, and a later click away from the size and move
 * handles opens the data adorner. Report data fields dragged over data adorner glyphs are
 * accepted, and on drop they are bound to the selected plot by where they land. Drag state is kept
 * in the inherited DragDrop and TrackingInfo members: OnDragOver sets it and OnDragDrop reads it
 * and then resets it.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Common.Serialization;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.PageReportModel.DV;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
    internal class ChartBehavior : ControlBehaviorBase
    {
        /// <summary>
        /// Designer whose state (selector visibility, data adorner, selected plot) drives each
        /// decision here and which receives all dropped data.
        /// </summary>
        private DvChartDesigner _designer;

        /// <summary>
        /// Creates a new instance of the <see cref="ChartBehavior"/> class.
        /// </summary>
        /// <param name="designer">Designer</param>
        public ChartBehavior(DvChartDesigner designer)
        {
            _designer = designer;
        }

        /// <summary>
        /// Occurs when the mouse button is pressed over a glyph.
        /// </summary>
        /// <param name="glyph">The <see cref="Glyph" />.</param>
        /// <param name="button">One of the <see cref="MouseButtons" /> values indicating which mouse button was pressed.</param>
        /// <param name="mouseLoc">The mouse pointer coordinates relative to the adorner's client coordinates.</param>
        /// <returns>true if the message is handled; false otherwise.</returns>
        public override bool OnMouseDown(Glyph glyph, MouseButtons button, Point mouseLoc)
        {
            if (_designer.ShowChartTypeSelector)
            {
                TypeInfo typeInfo = ((TypeSelectorGlyph)glyph).GetTypeAtPoint(mouseLoc);
                // A null result means the click hit no type entry, so the click falls through to
                // base handling.
                if (typeInfo != null)
                {
                    // Hiding the selector and applying the template run inside one ComponentUpdate
                    // scope on the report item.
                    using (new ComponentUpdate(_designer.ReportItem))
                    {
                        _designer.ShowChartTypeSelector = false;
                        // The template name is the type followed by the subtype text with "Plain"
                        // removed. For example, type "Column" with subtype "Stacked" gives
                        // "ColumnStacked". A null subtype appends nothing, so only the type text
                        // is used.
                        var name = typeInfo.Type + typeInfo.Subtype?.ToString().Replace("Plain", "");
                        // A name that matches no DvChartTemplateType leaves the template
                        // unchanged, but the selector stays hidden.
                        if (Enum.TryParse<DvChartTemplateType>(name, out DvChartTemplateType template))
                        {
                            _designer.SetTemplate(template);
                        }
                    }

                    return true;
                }

                return base.OnMouseDown(glyph, button, mouseLoc);
            }

            if (glyph.ComponentDesigner is DvChartDesigner)
            {
                // A click on an unfocused chart only focuses it and defers to base, so the data
                // adorner can open only on a later click.
                if (!glyph.ComponentDesigner.Focused)
                {
                    glyph.ComponentDesigner.Focus();
                    return base.OnMouseDown(glyph, button, mouseLoc);
                }

                Cursor hitTest = glyph.GetHitTest(mouseLoc);
                // A click on a size or move handle is claimed without opening the data adorner.
                if ((glyph.Behavior.GetSizeMoveCapabilities(glyph, mouseLoc, hitTest) & (SizeMoveCapabilities.CanSizeVertically | SizeMoveCapabilities.CanSizeHorizontally | SizeMoveCapabilities.CanMoveHorizontally | SizeMoveCapabilities.CanMoveVertically)) != 0)
                {
                    return true;
                }

                // Both branches return true; they differ only in adding the adorner when it is not
                // yet visible.
                if (!_designer.DataAdornersVisible)
                {
                    // select gliph and show data adorner
                    _designer.AddDataAdorner();

                    return true;
                }

                return true;
            }

            return base.OnMouseDown(glyph, button, mouseLoc);
        }

        /// <summary>
        /// Occurs when the mouse is dragged inside the glyph's sensitive area and is doing an OLE
        /// drag and drop operation.
        /// </summary>
        /// <param name="glyph">The <see cref="Glyph" />.</param>
        public override void OnDragOver(Glyph glyph, DragEventArgs e)
        {
            if (_designer.ShowChartTypeSelector)
            {
                e.Effect = DragDropEffects.None;
                return;
            }

            // Drags are refused unless the tracking info shows a move being tracked.
            if (!TrackingInfo.TrackMove)
            {
                e.Effect = DragDropEffects.None;
                return;
            }

            if (!(glyph is BaseDataAdornerGlyph) || e == null || e.Data == null)
            {
                e.Effect = DragDropEffects.None;
                return;
            }

            DefaultControlBehavior.DragDropInfo dragDrop = new DefaultControlBehavior.DragDropInfo(this, glyph, e, false);
            // Only navigators in the ReportData category are accepted; anything else shows no drop
            // effect.
            if (dragDrop.DataObjectNavigator == null || dragDrop.DataObjectNavigator.ObjectCategory != DataObjectNavigator.Category.ReportData)
            {
                e.Effect = DragDropEffects.None;
                return;
            }

            // The stored drag info is what OnDragDrop later checks through its Dragging flag.
            DragDrop = dragDrop;
            e.Effect = DragDrop.Effects;
        }

        /// <summary>
        /// Occurs when the user drops data onto the glyph's sensitive area.
        /// </summary>
        /// <param name="glyph">The <see cref="Glyph" />.</param>
        /// <param name="e">Drag event aargs</param>
        public override void OnDragDrop(Glyph glyph, DragEventArgs e)
        {
            // The drop is left to base unless a drag from OnDragOver is active, Move or Copy is
            // allowed, and a move is tracked.
            if (!DragDrop.Dragging || e == null || ((e.AllowedEffect & (DragDropEffects.Move | DragDropEffects.Copy)) == DragDropEffects.None) || !TrackingInfo.TrackMove)
            {
                base.OnDragDrop(glyph, e);
                return;
            }

            // Drops on the chart body glyph are not bound to data.
            if (glyph is ChartBodyGlyph || e.Data == null || glyph == null)
            {
                base.OnDragDrop(glyph, e);
                return;
            }

            DragDrop = new DefaultControlBehavior.DragDropInfo(this, glyph, e, false);
            DropChartData();
            // Tracking and drag info are reset before the base call, so the next drag starts from
            // a clean state.
            TrackingInfo = new DefaultControlBehavior.MouseTrackingInfo();
            DragDrop = new DefaultControlBehavior.DragDropInfo();
            base.OnDragDrop(glyph, e);
        }

        /// <summary>
        /// Rechecks the data category and dataset compatibility, then binds the field to the first
        /// target whose bounds contain the drop point. Targets are checked in this order: values,
        /// category, gauge pointers, encodings, gauge labels. Category and encodings apply only to
        /// non-pointer plots, while gauge pointers and labels apply only to pointer plots. A drop
        /// outside all targets does nothing.
        /// </summary>
        private void DropChartData()
        {
            if (DragDrop.DataObjectNavigator == null || DragDrop.DataObjectNavigator.ObjectCategory != DataObjectNavigator.Category.ReportData)
            {
                return;
            }

            // The "as" cast yields null when the dragged object is not an IDataSet.
            if (!_designer.IsDataSetCompatible(DragDrop.DataObjectNavigator.GetObject() as IDataSet))
            {
                return;
            }

            if (_designer.DataAdorner.ValuesGlyph.Bounds.Contains(DragDrop.Location))
            {
                _designer.AddDataToPlotValues(DragDrop.DataObjectNavigator);
            }
            else if (_designer.SelectedPlot.Component.PlotChartType != PlotChartType.Pointer && _designer.DataAdorner.CategoryGlyph.Bounds.Contains(DragDrop.Location))
            {
                _designer.AddDataToPlotCategory(DragDrop.DataObjectNavigator);
            }
            else if (_designer.SelectedPlot.Component.PlotChartType == PlotChartType.Pointer && _designer.DataAdorner.GaugePointersGlyph.Bounds.Contains(DragDrop.Location))
            {
                _designer.AddDataToPlotPointer(DragDrop.DataObjectNavigator);
            }
            else if (_designer.SelectedPlot.Component.PlotChartType != PlotChartType.Pointer && _designer.DataAdorner.EncodingsGlyph.Bounds.Contains(DragDrop.Location))
            {
                // The encodings glyph's active menu chooses which encoding receives the field. Any
                // other menu value throws ArgumentOutOfRangeException.
                switch (_designer.DataAdorner.EncodingsGlyph.ActiveMenu)
                {
                    case PlotGlyphType.Details:
                        _designer.AddDataToPlotDetails(DragDrop.DataObjectNavigator);
                        break;
                    case PlotGlyphType.Color:
                        _designer.AddDataToPlotColor(DragDrop.DataObjectNavigator);
                        break;
                    case PlotGlyphType.Shape:
                        _designer.AddDataToPlotShape(DragDrop.DataObjectNavigator);
                        break;
                    case PlotGlyphType.Size:
                        _designer.AddDataToPlotSize(DragDrop.DataObjectNavigator);
                        break;
                    case PlotGlyphType.Text:
                        _designer.AddDataToPlotText(DragDrop.DataObjectNavigator);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            else if (_designer.SelectedPlot.Component.PlotChartType == PlotChartType.Pointer && _designer.DataAdorner.GaugeLabelsGlyph.Bounds.Contains(DragDrop.Location))
            {
                _designer.AddDataToPlotCustomLabel(DragDrop.DataObjectNavigator);
            }
        }

        /// <inheritdoc />
        public override bool CanMoveGlyph(Glyph glyph)
        {
            // Only the designer's control glyph can be moved, and only when a data adorner exists
            // but is not currently registered with the behavior service.
            return base.CanMoveGlyph(glyph) && glyph == _designer.ControlGlyph && _designer.DataAdorner != null && !_designer.BehaviorService.Adorners.Contains(_designer.DataAdorner.Adorner);
        }
    }
}
