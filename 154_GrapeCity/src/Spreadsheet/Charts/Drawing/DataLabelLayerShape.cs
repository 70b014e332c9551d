/*
 * Groups one series' data-label shapes under a single DataLabel chart element and lets callers
 * find them by data point or by selection kind. A DataLabelShape child contributes its TextShape
 * rather than itself, while any other ChartElementShape child is matched by its own ChartElement.
 * The parameterless selection path reads the selected element type from the owning chart object,
 * maps DataLabel or LeaderLine hit tests to chart elements, and filters _childShapes by that
 * element.
 */
using System;
using GrapeCity.CalcEngine;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts.Drawing
{
    class DataLabelLayerShape : ChartElementShape
    {
        private int _seriesIndex;
        private int _chartIndex;

        public DataLabelLayerShape(int chartIndex, int seriesIndex)
            : base(null, AutoShapeType.Custom, ChartElement.DataLabel)
        {
            _chartIndex = chartIndex;
            _seriesIndex = seriesIndex;
        }

        internal int ChartIndex
        {
            get { return _chartIndex; }
        }

        internal int SeriesIndex
        {
            get { return _seriesIndex; }
            set { _seriesIndex = value; }
        }

        /// <summary>
        /// Returns the text shape of the first DataLabelShape child whose DataPointIndex matches.
        /// Returns null when no child matches, including when the matching child is not a
        /// DataLabelShape.
        /// </summary>
        public ChartElementShape GetDataLabelShape(int dataPointIndex)
        {
            for (int i = 0, size = _childShapes.Length; i < size; i++)
            {
                DataLabelShape child = _childShapes[i] as DataLabelShape;
                if (child != null && child.DataPointIndex == dataPointIndex)
                    return child.TextShape;
            }

            return null;
        }

        public override Shape[] GetSelectionShapes()
        {
            // The result depends on which element type is currently selected in the chart that
            // FindChartObject returns.
            ChartHitTestType dataElementType = FindChartObject().SelectedElement.Type;
            ChartElementShape[] selectionShapes = GetSelectionShapes(dataElementType);
            return selectionShapes;
        }

        public ChartElementShape[] GetSelectionShapes(ChartHitTestType chartHitTestType)
        {
            int size = _childShapes.Length;
            // Any hit-test type other than DataLabel or LeaderLine maps to (ChartElement)(-1)
            // rather than a named element. For such a type, DataLabelShape children are skipped.
            ChartElement chartElement = (chartHitTestType == ChartHitTestType.DataLabel) ? ChartElement.DataLabel :
                (chartHitTestType == ChartHitTestType.LeaderLine) ? ChartElement.LeaderLine : (ChartElement)(-1);
            DynamicArray<ChartElementShape> selectionList = new DynamicArray<ChartElementShape>(0);
            for (int i = 0; i < size; i++)
            {
                Shape shape = _childShapes[i];

                DataLabelShape dataLabelShape = shape as DataLabelShape;
                if (dataLabelShape == null)
                {
                    ChartElementShape childShape = shape as ChartElementShape;
                    if (childShape != null && childShape.ChartElement == chartElement)
                        selectionList.Add(childShape);
                    continue;
                }

                // A DataLabelShape child counts only for a DataLabel selection. For a LeaderLine
                // selection its text shape is not added, and only plain children whose element is
                // LeaderLine are collected.
                if (chartElement != ChartElement.DataLabel)
                    continue;

                selectionList.Add(dataLabelShape.TextShape);
            }

            return selectionList.ToArray();
        }
    }
}
