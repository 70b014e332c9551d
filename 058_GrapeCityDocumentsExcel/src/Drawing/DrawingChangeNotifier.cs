/*
 * Tracks the shapes and chart groups of one drawing and passes row, column and range edits on to
 * listeners through three events. SelectShape, ApplyToCell and ApplyToCells each turn their
 * arguments into an event-args object and raise their own event, and each returns without effect
 * when that event has no subscribers. ShapeItems is a fixed list that callers fill, while
 * ChartItems and Layout can be replaced. Pictures and HasShapes are computed fresh from those
 * collections on every read.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel.Drawing
{
    internal class DrawingChangeNotifier : IDrawingSession
    {
        public IList<AnchoredShape> ShapeItems
        {
            get
            {
                return this.shapeItems;
            }
        }
        public List<ShapeGroup2> ChartItems
        {
            get => this.chartItems;
            set => this.chartItems = value;
        }
        public VmlDrawing2 Layout
        {
            get {
                // The VmlDrawing2 is created lazily on first read, so this getter never returns
                // null unless a caller has set null; in that case the next read creates a new one.
                if (this.layout == null)
                    this.layout = new VmlDrawing2();
                return this.layout;
            }
            set => this.layout = value;
        }
        public ChartPartModel[] Pictures
        {
            get
            {
                // A new array is built on each read, holding the ChartPartModel bound to each
                // shape whose whole Geometry-to-Binding chain is non-null; other shapes are
                // skipped.
                List<ChartPartModel> list = new List<ChartPartModel>();
                foreach (AnchoredShape shape in this.shapeItems)
                {
                    if (shape.Geometry != null && shape.Geometry.Content != null && shape.Geometry.Content.Series != null && shape.Geometry.Content.Series.Binding != null && shape.Geometry.Content.Series.Binding.Value is ChartPartModel)
                    {
                        list.Add(shape.Geometry.Content.Series.Binding.Value as ChartPartModel);
                    }
                }
                return list.ToArray();
            }
        }

        public event EventHandler<ShapesChangedArgs> ShapeAdded;

        /// <summary>
        /// Each span becomes a range covering whole rows or whole columns. For byRows, a span with
        /// start 5 and length 3 becomes CellRange4(5, 0, 3, int.MaxValue); otherwise the span fills
        /// the second and fourth arguments.
        /// </summary>
        public void SelectShape(RangeSet spans, bool byRows, EditKind kind)
        {
            if (this.ShapeAdded == null)
                return;
            List<CellRange4> list = new List<CellRange4>();
            for (int i = 0; i < spans.Count; i++)
            {
                IndexSpan span = spans.SegmentArray[i];
                CellRange4 item;
                if (byRows)
                    item = new CellRange4(span.Start, 0, span.Length, int.MaxValue);
                else
                    item = new CellRange4(0, span.Start, int.MaxValue, span.Length);
                list.Add(item);
            }
            this.ShapeAdded(this, new ShapesChangedArgs(list, kind));
        }
        public event EventHandler<ItemChangedArgs> ShapeRemoved;

        public void ApplyToCell(CellRange4 range, bool visible, bool inserted)
        {
            if (this.ShapeRemoved == null)
                return;
            this.ShapeRemoved(this, new ItemChangedArgs(range, visible, inserted ? EditKind.Insert : EditKind.Delete));
        }
        public event EventHandler<RangeChangedArgs> ShapeMoved;

        public void ApplyToCells(IEnumerable<CellRange4> ranges, CellFormat3 format)
        {
            // IsDirty only reports whether ShapeMoved has subscribers, so this guard is what keeps
            // the invoke below from running on a null delegate.
            if(!this.IsDirty)
                return;
            this.ShapeMoved(this, new RangeChangedArgs(ranges, format));
        }
        public bool IsDirty
        {
            get => this.ShapeMoved != null;
        }
        public bool HasShapes
        {
            get
            {
                // ChartItems is null until it is assigned, so it is null-checked; ShapeItems is
                // created with the object and never null.
                return ShapeItems.Count > 0 || (ChartItems != null && ChartItems.Count > 0);
            }
        }
        private readonly IList<AnchoredShape> shapeItems = new List<AnchoredShape>();
        private VmlDrawing2 layout;
        private List<ShapeGroup2> chartItems;
    }
}
