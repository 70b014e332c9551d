/*
 * Places category data points on a numeric axis at their own bound values and derives each point's
 * slot width from the spacing between points. The point count and cell width are computed lazily
 * and cached, and Prepare resets both. Date-time bound data is labelled by reading tick values as
 * OLE Automation dates.
 */
using System;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Items
{
    // this type of axis should be used for any chart except scaled XY axis
    internal class ScalarCategoryAxis : NumericalAxis
    {
        private readonly ISeriesDataProvider _boundAxisData;
        private float _cellWidth = float.NaN;
        private int _pointCount = -1;

        public ScalarCategoryAxis(ChartObject parent, AxisDirection axisDirection, ISeriesDataProvider boundAxisData)
            : base(parent, axisDirection)
        {
            _boundAxisData = boundAxisData;
        }

        public ISeriesDataProvider BoundData
        {
            get { return _boundAxisData; }
        }

        public virtual void CalcMinMaxValue(out double min, out double max)
        {
            new SeriesDataProxy(BoundData).CalcMinMaxValue(out min, out max);
        }

        public override void Prepare(MeasuringDevice device)
        {
            base.Prepare(device);

            // Resetting after base.Prepare makes the next CellWidth or GetPointsRange call
            // recompute from the current data and range.
            _cellWidth = float.NaN;
            _pointCount = -1;
        }

        protected override string getPointLabel(int tickNumber, double tickValue)
        {
            if ((_boundAxisData != null) && (_boundAxisData.IsDateTime))
            {
                // it must be oadate
                var dateTime = System.DateTime.FromOADate(tickValue);
                return FormatString(dateTime, LabelFormat);
            }
            return base.getPointLabel(tickNumber, tickValue);
        }

        /// <summary>
        /// Counts every bound value at or below Max, not only a leading run, and always reports
        /// start index 0.
        /// </summary>
        public override void GetPointsRange(out int startPointIndex,
            out int pointCount)
        {
            if (_pointCount < 0)
            {
                _pointCount = 0;
                for (int i = 0; i < _boundAxisData.Count; ++i)
                {
                    if (_boundAxisData[i] <= Max)
                        _pointCount++;
                }
            }

            startPointIndex = 0;
            pointCount = _pointCount;
        }

        // get the cell width
        public override float CellWidth
        {
            get
            {
                // The cell width is the smallest world distance between consecutive non-empty
                // points at or above ActualMin: world X values 10, 30 and 35 give min(20, 5) = 5.
                // With fewer than two such points the width is 0.
                if (float.IsNaN(_cellWidth))
                {
                    int startPointIndex, pointCount;
                    GetPointsRange(out startPointIndex, out pointCount);

                    _cellWidth = float.MaxValue;
                    float prevWorldX = float.NaN;
                    for (int i = 0; i < pointCount; ++i)
                    {
                        if (!_boundAxisData.IsEmpty(startPointIndex))
                        {
                            double worldValue = _boundAxisData[startPointIndex];
                            if (!(worldValue < ActualMin))
                            {
                                float worldX = ToWorldFromValue(worldValue);
                                if (!float.IsNaN(prevWorldX))
                                    _cellWidth = Math.Min(_cellWidth, Math.Abs(prevWorldX - worldX));
                                prevWorldX = worldX;
                            }
                        }
                        ++startPointIndex;
                    }
                    if (_cellWidth == float.MaxValue)
                        _cellWidth = 0;
                }

                return _cellWidth;
            }
        }

        // get the current series X bounds
        public override void GetPointBounds(int pointIndex,
            out float startX, out float endX)
        {
            int startPointIndex, pointCount;
            GetPointsRange(out startPointIndex, out pointCount);
            // A point outside the reported range, or an empty point, gets zero bounds. Otherwise
            // the cell is centred on the point's world X, so X 30 with cell width 5 spans 27.5 to
            // 32.5.
            if ((startPointIndex <= pointIndex) &&
                ((pointIndex - startPointIndex) < pointCount) &&
                !_boundAxisData.IsEmpty(pointIndex))
            {
                double worldValue = _boundAxisData[pointIndex];
                startX = ToWorldFromValue(worldValue) - CellWidth / 2.0f;
                endX = startX + CellWidth;
            }
            else
            {
                startX = endX = 0;
            }
        }
    }
}
