/*
 * Exposes a shape's adjustment values as an indexed array of doubles, with each index mapped
 * through the shape's adjust-value list to a guide whose stored parameter is scaled. Reads divide
 * by 60000 when the guide is the angle guide of a polar handle, and by 100000 otherwise. Writes
 * multiply by the same factor and store the value through the shape. They then re-layout the
 * attached connectors, with UI notifications before and after the change.
 */
namespace GrapeCity.Spreadsheet.Drawing.Internals
{
    internal sealed class ShapeAdjustmentsImpl : IArray<double>
    {
        private Shape _shape;

        public ShapeAdjustmentsImpl(Shape shape)
        {
            shape.EnsureData();
            _shape = shape;
        }

        /// <summary>
        /// True when any polar handle refers to this guide id through its angle guide slot.
        /// </summary>
        private bool IsUsedForPolarHandle(ushort adjustmentId)
        {
            int count = _shape.ShapeProperties._adjustHandles._size;
            var innerArray = _shape.ShapeProperties._adjustHandles._innerArray;
            // This is a linear scan over all handles, and only polar handles' second guide id is
            // compared.
            for (int i = 0; i != count; ++i)
            {
                ref var ah = ref innerArray[i];
                if (ah._type == ShapeAdjustHandleType.Polar)
                {
                    if (ah._shapeGuideId2 == adjustmentId)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public double this[int index]
        {
            get
            {
                ushort shapeGuideId = _shape.ShapeProperties._adjustValues._innerArray[index];
                double value = _shape.ShapeProperties._shapeGuideStorage._shapeGuides._innerArray[shapeGuideId]._param1._value;
                // For example, a stored 5400000 on a polar angle guide reads as 90, and 50000 on
                // another guide reads as 0.5.
                return value / (IsUsedForPolarHandle(shapeGuideId) ? 60000 : 100000);
            }
            set
            {
                _shape.NotifyUI(false, true, true);

                ushort shapeGuideId = _shape.ShapeProperties._adjustValues._innerArray[index];
                // This uses the getter's factor, so setting 0.25 on a non-polar guide stores
                // 25000.
                double modified = value * (IsUsedForPolarHandle(shapeGuideId) ? 60000 : 100000);

                _shape.SetAdjustmentValue(index, modified, true);

                // Connection shapes skip re-layout of connectors.
                if (_shape is not ConnectionShape)
                {
                    var connectors = _shape.Connectors;
                    var count = connectors.Length;
                    if (count != 0)
                    {
                        for (int i = 0; i < count; ++i)
                        {
                            connectors[i].AutoLayout(false, true);
                        }
                    }
                }

                _shape.NotifyUI(true, true, true);
            }
        }

        /// <summary>
        /// This yields 0 when _shape is null.
        /// </summary>
        public int Count => _shape?.ShapeProperties._adjustValues._size ?? 0;
    }
}
