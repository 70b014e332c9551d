/*
 * Answers queries about the worksheet's drawing objects: whether protection allows acting on
 * shapes, how to climb from a shape to its enclosing shape or outermost group, lookups by name,
 * the cell block covered by visible objects, and recursive selection and validation over group
 * trees. Parent links (_parent) are followed upward, and group children (_childShapes) are walked
 * downward recursively.
 */
using System;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.FormControls;
using GrapeCity.Spreadsheet.Slicers;

namespace GrapeCity.Spreadsheet.Drawing
{
    public partial class WorksheetDrawing : IChartObjects, IShapes, IPictures, IButtons, IDropDowns, ICheckBoxes, ISpinners, IListBoxes, IOptionButtons, IGroupBoxes, ILabels, IScrollBars, ISlicers
    {
        public bool CanProcessShape(DrawingObject[] shapes, bool isUIAction = false, ShapeActionsCommand.Actions actions = ShapeActionsCommand.Actions.Unspecified)
        {
            // The early true covers non-UI actions, legacy protection, an unprotected sheet, and a
            // sheet whose locks leave drawing objects free. Only in other cases are the shapes
            // themselves checked.
            bool isLocked = !isUIAction || ownerWorksheet.Workbook.CompatibleFeatures.LegacyProtect ||
                ownerWorksheet.ProtectionMode == ProtectionMode.None || 
                (ownerWorksheet.Locks & WorksheetLocks.DrawingObjects) == 0;

            if (isLocked)
                return true;

            int shapesCount = (shapes != null) ? shapes.Length : 0;
            if (shapesCount > 0)
            {
                bool IsEditTextAction = (actions == ShapeActionsCommand.Actions.EditText);
                // Any locked shape blocks the action. For text editing, shapes with unlocked text
                // are skipped. Null or empty input returns true.
                for (int i = 0; i < shapesCount; ++i)
                {
                    if (IsEditTextAction && !shapes[i].LockedText)
                    {
                        continue;
                    }
                    if (shapes[i].Locked)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        public Shape FindTargetSelectedShape(Shape childShape)
        {
            // Walks up to the outermost enclosing group, so a shape inside nested groups resolves
            // to the top group. An ungrouped shape returns itself.
            while (childShape._parent is GroupShape) 
                childShape = (Shape)childShape._parent;

            return childShape;
        }
        internal IGroupShape GetParentGroupShape(Shape childShape)
        {
            var parentShape = childShape;
            while (parentShape._parent is GroupShape)
                parentShape = (Shape)parentShape._parent;

            // Returns null when the shape has no group parent; otherwise returns the outermost
            // group.
            return (parentShape != childShape) ? parentShape as IGroupShape : null;
        }
        public Shape GetParentShape(DrawingObject drawingObject)
        {
            // Ancestors that are not shapes are skipped, and the first ancestor that is a Shape is
            // returned.
            for (var parent = drawingObject._parent; parent != null; parent = parent._parent)
            {
                var shape = parent as Shape;
                if (shape != null)
                    return shape;
            }
            return null;
        }
        internal Shape GetShape(DrawingObject drawingObject)
        {
            return (drawingObject is Shape) ? (Shape)drawingObject : GetParentShape(drawingObject);
        }
        internal Shape FindShape(string shapeName, string shapeContainerName)
        {
            if (String.IsNullOrEmpty(shapeName))
                return null;

            // Without a container name, the search covers the whole sheet. Otherwise the container
            // is found first and the shape is searched only inside it; a container that is not
            // composite is passed on as null.
            if (String.IsNullOrEmpty(shapeContainerName))
                return FindShape(shapeName, false);

            var shapeContainer = (FindShape(shapeContainerName, false) as ICompositeShape);
            return FindShapeInsideCompositeShape(shapeContainer, shapeName);
        }

        internal Shape[] GetLegacyShapes()
        {
            // Index 0 is excluded: with _shapes._size equal to 4, the objects at indices 1 to 3
            // are copied. Null is returned when there are none.
            int legacyCount = _shapes._size - 1;
            if (legacyCount > 0)
            {
                var legacyShapes = new Shape[legacyCount];
                var shapes = _drawingObjects._innerArray;
                for (int i = 0; i < legacyCount; ++i)
                {
                    legacyShapes[i] = (Shape)shapes[i + 1];
                }
                return legacyShapes;
            }
            return null;
        }

        public void RefinePaintingRectangle(Shape shape, ref Rectangle rect)
        {
            // Connectors leave the rectangle unchanged.
            if (!shape.Connector)
                shape.RefinePaintingRectangle(ref rect); 
        }

        internal Reference GetDimension(bool printing)
        {
            const int Max = Int32.MaxValue;

            var row = Max;
            var col = Max;
            var row2 = Int32.MinValue;
            var col2 = Int32.MinValue;

            var list = _drawingObjects._innerArray;
            for (int i = 0, n = _drawingObjects._size; i < n; ++i)
            {
                var drawingObject = list[i];
                var visible = drawingObject.Visible;
                // When printing, an object must also be marked to print in order to count.
                if (visible && printing) 
                    visible = drawingObject.PrintObject;
                if (visible)
                {
                    drawingObject.GetAnchorPoints(out var topLeft, out var bottomRight);

                    // The block is the union of the anchor points. For example, objects spanning
                    // rows 2 to 5 and rows 4 to 9 give rows 2 to 9.
                    row = Math.Min(row, topLeft.Row);
                    col = Math.Min(col, topLeft.Column);
                    row2 = Math.Max(row2, bottomRight.Row);
                    col2 = Math.Max(col2, bottomRight.Column);
                }
            }

            // Row keeps its starting value only when no object counted, and then an empty
            // reference is returned.
            if (row == Max)
                return Reference.Empty;

            return new Reference(row, col, row2, col2);
        }

        internal static void SelectVisibleShapes(GroupShape root)
        {
            var childCount = root._childShapes._size;
            var childShapes = root._childShapes._innerArray;
            for (int i = 0; i != childCount; ++i)
            {
                var childShape = childShapes[i];
                // Hidden shapes are skipped, including whole hidden groups. Visible groups are
                // descended into, and only their leaf shapes are selected.
                if (childShape.Visible)
                {
                    var group = childShape as GroupShape;
                    if (group != null)
                        SelectVisibleShapes(group);
                    else
                        childShape.Selected = true;
                }
            }
        }

        delegate Shape DrawingObjectAdjuster(DrawingObject drawingObject, int row, int rowOffset, int column, int columnOffset, int rowCount, int columnCount, WorksheetDrawing drawing, double scaleX, double scaleY, bool resize, ref ActionData actionData);
        struct AdjustHandleState { public bool Available; }
        /// <summary>
        /// Succeeds only when at most one selected leaf exists across the tree, and the caller must
        /// start with Available set to true. The first leaf sets Available to false, so a second
        /// leaf fails. A selected composite that reports no selected children also fails.
        /// </summary>
        static bool ValidateSelectedShapes(Shape[] childShapes, int childCount, ref AdjustHandleState state)
        {
            for (int i = 0; i != childCount; ++i)
            {
                var childShape = childShapes[i];
                if (childShape.Selected)
                {
                    var composite = childShape as ICompositeShape;
                    if (composite != null)
                    {
                        var selected = composite.GetSelectedChilds();
                        if (selected == null)
                            return false;
                        if (!ValidateSelectedShapes(selected, selected.Length, ref state))
                            return false;
                    }
                    else
                    {
                        if (!state.Available)
                            return false;
                        state.Available = false;
                    }
                }
            }
            return true;
        }
    }
}
