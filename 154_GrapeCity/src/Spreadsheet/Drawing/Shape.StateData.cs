using System;

namespace GrapeCity.Spreadsheet.Drawing
{
    public partial class Shape
    {
        /// <summary>
        /// Snapshot of one shape for undo: its properties, text, anchors and placement, and for a
        /// form control the control's data (the control commands fill _control in). Restore puts
        /// them back on the shape.
        /// </summary>
        internal class StateData
        {
            internal ShapeProperties _shapeProperties;
            internal GrapeCity.Drawing.TextDocument _txBody;
            internal AnchorPoint _startAnchorPoint;
            internal AnchorPoint _endAnchorPoint;
            internal Placement _placement;
            internal FormControls.ControlData _control;

            internal StateData(Shape shape, bool isSaveEditing = false, bool skipFormula = false, bool preserveUserData = false)
            {
                _shapeProperties = shape._shapeProperties?.Clone();
                _txBody = shape._txBody?.Clone();
                _startAnchorPoint = shape._startAnchorPoint;
                _endAnchorPoint = shape._endAnchorPoint;
                _placement = shape._placement;
            }

            /// <summary>
            /// Puts the snapshot back. The shape gets copies, so the snapshot can be restored again
            /// (undo after redo). A top-level shape is placed again by its anchors; a child takes
            /// them as saved.
            /// </summary>
            internal void Restore(WorksheetDrawing drawing, Shape shape, bool notifyUI)
            {
                shape._shapeProperties = _shapeProperties?.Clone();
                shape._txBody = _txBody?.Clone();
                shape._placement = _placement;
                if (shape._parent == null && drawing != null)
                {
                    var start = _startAnchorPoint;
                    var end = _endAnchorPoint;
                    drawing.PlaceTo(shape, ref start, ref end, true);
                }
                else
                {
                    shape._startAnchorPoint = _startAnchorPoint;
                    shape._endAnchorPoint = _endAnchorPoint;
                }
                if (notifyUI)
                    shape.NotifyUI(true, true, true);
            }
        }
    }
}
