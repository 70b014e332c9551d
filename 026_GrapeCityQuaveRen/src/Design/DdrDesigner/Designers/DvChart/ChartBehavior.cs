/*
 * Handles mouse and drag-and-drop input on a chart in the report designer. A mouse down either
 * applies a template from the chart-type selector, focuses the chart, or opens the data adorner
 * when the click can neither size nor move the chart. Dragging report data over a data adorner
 * glyph stores a DragDropInfo. Dropping it routes the field to the plot values, the category, or
 * the encoding picked in the encodings menu. DragDrop and TrackingInfo are state inherited from
 * the base behavior, and both are reset after data is dropped onto an adorner glyph.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.PageReportModel;
using System.Diagnostics;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
    internal class ChartBehavior : LogicalSelectionBehavior
    {
        /// <summary>
        /// The chart designer whose selector state, adorners and plot data this behavior reads and
        /// changes.
        /// </summary>
        private DvChartDesigner _designer;

        public ChartBehavior(DvChartDesigner designer)
        {
            _designer = designer;
        }

        /// <summary>
        /// While the type selector is shown, the glyph is treated as a TypeSelectorGlyph. A click
        /// on a type hides the selector and applies that template inside a ComponentUpdate on the
        /// report item, and a click elsewhere goes to base handling.
        /// </summary>
        public override bool OnMouseDown(Glyph glyph, MouseButtons button, Point mouseLoc)
        {
            if (_designer.ShowChartTypeSelector)
            {
                TypeInfo chosenType = ((TypeSelectorGlyph)glyph).GetTypeAtPoint(mouseLoc);
                if (chosenType == null)
                {
                    return base.OnMouseDown(glyph, button, mouseLoc);
                }
                using (new ComponentUpdate(_designer.ReportItem))
                {
                    _designer.ShowChartTypeSelector = false;
                    _designer.SetTemplate((DvChartTemplateType)chosenType.Type);
                }
                return true;
            }
            if (!(glyph.ComponentDesigner is DvChartDesigner))
            {
                return base.OnMouseDown(glyph, button, mouseLoc);
            }
            // The first click on an unfocused chart only focuses it, so the data adorner appears
            // on a later click.
            if (glyph.ComponentDesigner.Focused == false)
            {
                glyph.ComponentDesigner.Focus();
                return base.OnMouseDown(glyph, button, mouseLoc);
            }
            var hitTest = glyph.GetHitTest(mouseLoc);
            var sizeMoveCaps = glyph.Behavior.GetSizeMoveCapabilities(glyph, mouseLoc, hitTest);
            // A click where no sizing or moving is possible shows the data adorner if it is
            // hidden. True is returned even when the adorner is already visible.
            if ((sizeMoveCaps & (SizeMoveCapabilities.CanSizeVertically |
                                SizeMoveCapabilities.CanSizeHorizontally |
                                SizeMoveCapabilities.CanMoveHorizontally |
                                SizeMoveCapabilities.CanMoveVertically)) == 0)
            {
                if (!_designer.DataAdornersVisible)
                {
                    _designer.AddDataAdorner();
                }
            }
            return true;
        }

        /// <summary>
        /// The drag is refused while the type selector is up, when no move is tracked, when the
        /// target isn't a data adorner glyph, or when the dragged object isn't report data.
        /// Otherwise the computed info is kept in DragDrop for OnDragDrop and its effects are
        /// shown.
        /// </summary>
        public override void OnDragOver(Glyph glyph, DragEventArgs e)
        {
            if (_designer.ShowChartTypeSelector)
            {
                e.Effect = DragDropEffects.None;
                return;
            }
            if (!TrackingInfo.TrackMove || !(glyph is BaseDataAdornerGlyph) || e == null || e.Data == null)
            {
                e.Effect = DragDropEffects.None;
                return;
            }


            var dragDrop = new DefaultControlBehavior.DragDropInfo(this, glyph, e, false);

            if (dragDrop.DataObjectNavigator == null ||
                dragDrop.DataObjectNavigator.ObjectCategory != DataObjectNavigator.Category.ReportData)
            {
                e.Effect = DragDropEffects.None;
                return;
            }

            DragDrop = dragDrop;

            e.Effect = DragDrop.Effects;
        }

        /// <summary>
        /// Base handling alone runs when no drag is active, tracking has stopped, neither Copy nor
        /// Move is allowed, or the target is the chart body. Otherwise the drag info is rebuilt
        /// from the drop event, the data is applied, and the tracking and drag state are cleared
        /// before base handling runs.
        /// </summary>
        public override void OnDragDrop(Glyph glyph, DragEventArgs e)
        {
            var dragDrop = DragDrop;

            if (!dragDrop.Dragging || !TrackingInfo.TrackMove || e == null ||
                (e.AllowedEffect & (DragDropEffects.Copy | DragDropEffects.Move)) == 0)
            {
                base.OnDragDrop(glyph, e);
                return;
            }
            if (glyph == null || glyph is ChartBodyGlyph || e.Data == null)
            {
                base.OnDragDrop(glyph, e);
                return;
            }
            DragDrop = new DefaultControlBehavior.DragDropInfo(this, glyph, e, false);

            DropChartData();

            TrackingInfo = new DefaultControlBehavior.MouseTrackingInfo();
            DragDrop = new DefaultControlBehavior.DragDropInfo();
            base.OnDragDrop(glyph, e);
        }

        /// <summary>
        /// Checks again that the dragged object is report data and that the chart accepts its data
        /// set. It then picks the target from the adorner glyph bounds that contain the drop
        /// location, testing values first, then category, then encodings. A drop outside all three
        /// adds nothing.
        /// </summary>
        private void DropChartData()
        {
            var dragDrop = DragDrop;
            if (dragDrop.DataObjectNavigator == null || dragDrop.DataObjectNavigator.ObjectCategory != DataObjectNavigator.Category.ReportData)
            {
                Trace.TraceWarning("Invalid data to drop");
                return;
            }
            if (!_designer.IsDataSetCompatible(dragDrop.DataObjectNavigator.GetObject() as IDataSet))
            {
                Trace.TraceWarning("DataSet is not compatible with chart");
                return;
            }
            var dataAdorner = _designer.DataAdorner;
            if (dataAdorner.ValuesGlyph.Bounds.Contains(dragDrop.Location))
            {
                _designer.AddDataToPlotValues(dragDrop.DataObjectNavigator);
            }
            else if (dataAdorner.CategoryGlyph.Bounds.Contains(dragDrop.Location))
            {
                _designer.AddDataToPlotCategory(dragDrop.DataObjectNavigator);
            }
            else if (dataAdorner.EncodingsGlyph.Bounds.Contains(dragDrop.Location))
            {
                // Inside the encodings glyph, the active menu decides whether the data becomes
                // details, color, shape or size. Any other menu value throws.
                switch (dataAdorner.EncodingsGlyph.ActiveMenu)
                {
                    case PlotEncodingsType.Details:
                        _designer.AddDataToPlotDetails(dragDrop.DataObjectNavigator);
                        break;
                    case PlotEncodingsType.Color:
                        _designer.AddDataToPlotColor(dragDrop.DataObjectNavigator);
                        break;
                    case PlotEncodingsType.Shape:
                        _designer.AddDataToPlotShape(dragDrop.DataObjectNavigator);
                        break;
                    case PlotEncodingsType.Size:
                        _designer.AddDataToPlotSize(dragDrop.DataObjectNavigator);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// The chart can be moved only by its control glyph and only while the data adorner
        /// is not on screen.
        /// </summary>
        public override bool CanMoveGlyph(Glyph glyph) => base.CanMoveGlyph(glyph) && glyph == _designer.ControlGlyph && (_designer.DataAdorner == null || !_designer.BehaviorService.Adorners.Contains(_designer.DataAdorner.Adorner));
    }
}
