/*
 * Contract for a sheet's drawing state: shape and chart lists, a dirty flag, a VmlDrawing2 layout,
 * and three events that each pass a different argument type to subscribers.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel.Drawing
{
    internal interface IDrawingSession
    {
        event EventHandler<ShapesChangedArgs> ShapeAdded;

        event EventHandler<ItemChangedArgs> ShapeRemoved;

        event EventHandler<RangeChangedArgs> ShapeMoved;
        IList<AnchoredShape> ShapeItems { get; }
        List<ShapeGroup2> ChartItems { get; }
        bool HasShapes { get; }
        bool IsDirty { get; }
        /// <summary>
        /// Layout is the only member with a setter; every other property is read-only to callers.
        /// </summary>
        VmlDrawing2 Layout { get; set; }

        void SelectShape(RangeSet a, bool b, EditKind c);

        void ApplyToCell(CellRange4 a, bool b, bool c);

        void ApplyToCells(IEnumerable<CellRange4> a, CellFormat3 b);
    }
}
