using GrapeCity.Drawing;

namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>
    /// One adjust handle of a shape (the geometry's ahXY or ahPolar): where it stands, the range of
    /// the adjust values it moves, and those values. Locations are in the drawing's pixels, within
    /// the shape's unrotated bounds; values are in the schema's units (the avLst guides').
    /// </summary>
    public struct ShapeAdjustHandle
    {
        private readonly Shape _shape;
        private readonly int _index;

        internal ShapeAdjustHandle(Shape shape, int index)
        {
            _shape = shape;
            _index = index;
        }

        private ref AdjustHandle Handle
        {
            get { return ref _shape.ShapeProperties._adjustHandles._innerArray[_index]; }
        }

        /// <summary>Gets where the handle stands now.</summary>
        public Point Location
        {
            get
            {
                var rect = _shape.Bounds;
                ref var handle = ref Handle;
                return new Point(handle._position._x.Evaluate(_shape, ref rect, false), handle._position._y.Evaluate(_shape, ref rect, false));
            }
        }

        /// <summary>Gets the least value of the first (x or radius) adjust value.</summary>
        public double Minimum1
        {
            get { return Evaluate(ref Handle._min1); }
        }

        /// <summary>Gets the greatest value of the first (x or radius) adjust value.</summary>
        public double Maximum1
        {
            get { return Evaluate(ref Handle._max1); }
        }

        /// <summary>Gets the least value of the second (y or angle) adjust value.</summary>
        public double Minimum2
        {
            get { return Evaluate(ref Handle._min2); }
        }

        /// <summary>Gets the greatest value of the second (y or angle) adjust value.</summary>
        public double Maximum2
        {
            get { return Evaluate(ref Handle._max2); }
        }

        /// <summary>
        /// Gets the adjust values the handle moves (0 for an axis it does not move).
        /// </summary>
        public void GetValues(out double value1, out double value2)
        {
            ref var handle = ref Handle;
            value1 = GetGuideValue(handle._shapeGuideId1);
            value2 = GetGuideValue(handle._shapeGuideId2);
        }

        /// <summary>Sets the first (x or radius) adjust value.</summary>
        public void SetFirstValue(double value)
        {
            SetGuideValue(Handle._shapeGuideId1, value);
        }

        /// <summary>Sets the second (y or angle) adjust value.</summary>
        public void SetSecondValue(double value)
        {
            SetGuideValue(Handle._shapeGuideId2, value);
        }

        /// <summary>
        /// Gets where the handle would stand with the given adjust values; the shape keeps its own.
        /// </summary>
        public Point GetLocation(double value1, double value2)
        {
            ref var handle = ref Handle;
            ushort id1 = handle._shapeGuideId1, id2 = handle._shapeGuideId2;
            double old1 = GetGuideValue(id1), old2 = GetGuideValue(id2);
            PutGuideValue(id1, value1);
            PutGuideValue(id2, value2);
            var location = Location;
            PutGuideValue(id1, old1);
            PutGuideValue(id2, old2);
            return location;
        }

        private double Evaluate(ref AdjCoordinate coordinate)
        {
            var rect = _shape.Bounds;
            return coordinate.Evaluate(_shape, ref rect, false);
        }

        private double GetGuideValue(ushort guideId)
        {
            if (guideId == ShapeGuideStorage.SHAPE_GUIDE_UNDEFINED)
                return 0d;
            return _shape.ShapeProperties._shapeGuideStorage._shapeGuides._innerArray[guideId]._param1._value;
        }

        // Sets an adjust guide through the shape (it gets guides of its own).
        private void SetGuideValue(ushort guideId, double value)
        {
            if (guideId == ShapeGuideStorage.SHAPE_GUIDE_UNDEFINED)
                return;
            int index = _shape.ShapeProperties._adjustValues.IndexOf(guideId);
            if (index >= 0)
                _shape.SetAdjustmentValue(index, value);
        }

        // Puts a value into a guide for a measurement only, with the guides' cached results reset.
        private void PutGuideValue(ushort guideId, double value)
        {
            if (guideId == ShapeGuideStorage.SHAPE_GUIDE_UNDEFINED)
                return;
            var guides = _shape.ShapeProperties._shapeGuideStorage._shapeGuides;
            guides._innerArray[guideId]._param1 = new AdjCoordinate(value);
            for (int i = 0; i < guides._size; i++)
                guides._innerArray[i].ResetCache();
        }
    }
}
