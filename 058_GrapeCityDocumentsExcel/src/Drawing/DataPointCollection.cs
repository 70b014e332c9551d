/*
 * Keeps per-point formats for one series in a dictionary keyed by point index, creating entries
 * lazily. The indexer and the enumerator use GetOrCreatePoint, which is bounded by Extension
 * (series.PointCount). GetPointList, CreatePoint and UpdateIndex are bounded by pointCount, the
 * number of hierarchy category nodes, which is 0 when the series has no hierarchy model.
 * LoadPoints replaces all points from model shapes. UpdatePoints applies shapes to existing or new
 * points, and also stores each point under every category position whose node index matches.
 * SetPoint colours a point from the series palette using the category position minus an offset.
 */
using GrapeCity.Documents.Excel.Drawing.OOModels;
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Drawing
{
    internal class DataPointCollection : ChartObjectHolder, IEnumerable<DataPointFormat>
    {
        #region Members
        private readonly ChartSeries series;
        private readonly List<CategoryNode> categories;
        private readonly int pointCount;
        private List<SolidColorFormat> formats;
        private Dictionary<int, DataPointFormat> dataPointsDict = new Dictionary<int, DataPointFormat>();
        #endregion Members

        #region Ctor
        public DataPointCollection(ChartSeries series)
        {
            this.series = series;
            // The palette is read once here. The Formats setter can later replace it.
            this.formats = this.series.GetColorPalette();
            this.categories = series.HierarchyDataModel != null ? series.HierarchyDataModel.Nodes : null;

            if (this.categories != null)
            {
                // Without a hierarchy model pointCount stays 0, so GetPointList returns an empty
                // list and CreatePoint adds nothing.
                pointCount = this.categories.Count;
            }
        }
        #endregion Ctor

        #region Properties
        public new int Extension
        {
            get
            {
                return series.PointCount;
            }
        }

        public Dictionary<int, DataPointFormat> Points
        {
            get
            {
                return this.dataPointsDict;
            }
        }

        internal List<SolidColorFormat> Formats
        {
            get { return formats; }
            set
            {
                formats = value;
            }
        }

        public ChartSeries Series
        {
            get
            {
                return series;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Return an enumerator to support foreach statement.
        /// </summary>
        /// <returns></returns>
        public IEnumerator<DataPointFormat> GetEnumerator()
        {
            // Enumeration creates and stores a point for every index up to Extension, so iterating
            // fills the dictionary.
            for (int i = 0; i < Extension; i++)
            {
                DataPointFormat element = this[i];
                yield return element;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public DataPointFormat this[int index]
        {
            get
            {
                return GetOrCreatePoint(index);
            }
        }

        internal bool HasSelectedPoints
        {
            get
            {
                foreach (var v in dataPointsDict)
                {
                    // True when any stored point is visible. Null entries and points never created
                    // do not count.
                    if (v.Value != null && v.Value.IsVisible)
                        return true;
                }
                return false;
            }
        }

        internal DataPointFormat FindPoint(int index)
        {
            DataPointFormat dataPoint;
            if (dataPointsDict.TryGetValue(index, out dataPoint))
                return dataPoint;
            return null;
        }

        internal List<DataPointFormat> GetPointList()
        {
            DataPointFormat dataPoint;
            List<DataPointFormat> dataPoints = new List<DataPointFormat>();
            for (int i = 0; i < pointCount; i++)
            {
                // Indices with no stored point are added as null, so the list length always equals
                // pointCount.
                dataPointsDict.TryGetValue(i, out dataPoint);
                dataPoints.Add(dataPoint);
            }
            return dataPoints;
        }

        internal void CreatePoint(int categoryIndex, int pointIndex, int offset = 0)
        {
            DataPointFormat dataPoint = this[pointIndex];
            if (categoryIndex < pointCount)
            {
                dataPoint = new DataPointFormat(series, pointIndex);
                SetPoint(categoryIndex, pointIndex, dataPoint, offset);
            }
        }

        internal void SetPoint(int categoryIndex, int pointIndex, DataPointFormat thisDp, int offset = 0)
        {
            // For example, with categoryIndex 3 and offset 1 the colour is formats[2]. A negative
            // or too-large position, or no palette, leaves the point uncoloured.
            SolidColorFormat format = this.formats != null && categoryIndex - offset >= 0 && categoryIndex - offset < this.formats.Count ? this.formats[categoryIndex - offset] : null;

            if (format != null)
            {
                thisDp.HasFlag(format);
            }

            // Replaces any point already stored at pointIndex.
            if (dataPointsDict.ContainsKey(pointIndex))
                dataPointsDict.Remove(pointIndex);

            dataPointsDict.Add(pointIndex, thisDp);
        }

        internal DataPointFormat GetOrCreatePoint(int index)
        {
            // Out-of-range indices return null instead of throwing, and nothing is stored for
            // them.
            if (index < 0 || index >= Extension)
            {
                return null;
            }

            DataPointFormat dataPoint;

            if (dataPointsDict.TryGetValue(index, out dataPoint))
            {
                return dataPoint;
            }

            dataPoint = new DataPointFormat(series, index);
            dataPointsDict[index] = dataPoint;
            return dataPoint;
        }

        internal void LoadPoints(List<ComplexShape> pts, WorkbookContext3 context)
        {
            if (pts != null && pts.Count > 0)
            {
                // Existing points are detached from their parent before the dictionary is
                // replaced. As a result, only points present in pts exist afterwards.
                ResetPoints();

                foreach (var srcPoint in pts)
                {
                    int index = (int)srcPoint.Paragraph.Index;
                    DataPointFormat dataPoint;
                    if (!dataPointsDict.TryGetValue(index, out dataPoint))
                    {
                        dataPoint = new DataPointFormat(series, index);
                        dataPointsDict[index] = dataPoint;
                    }

                    if (dataPoint != null)
                        dataPoint.Apply(srcPoint, context);
                }
            }
        }

        internal void UpdatePoints(List<ComplexShape> pts, WorkbookContext3 context)
        {
            foreach (var srcPoint in pts)
            {
                var dp = GetOrCreatePoint((int)srcPoint.Paragraph.Index);
                if (dp != null)
                {
                    dp.Apply(srcPoint, context);
                    // One point object may end up stored under several keys: its own index and
                    // every category position that maps to it.
                    UpdateIndex(dp.Index, dp);
                }
            }
        }

        private void UpdateIndex(int index, DataPointFormat dp)
        {
            for (int i = 0; i < pointCount; i++)
            {
                // Compares each category node's Index with the point index. This step relies on
                // categories being non-null whenever pointCount is above zero.
                if (categories[i].Index == index)
                {
                    if (dataPointsDict.ContainsKey(i))
                        dataPointsDict.Remove(i);

                    dataPointsDict.Add(i, dp);
                }
            }
        }

        private void ResetPoints()
        {
            foreach (var v in dataPointsDict)
            {
                if (v.Value != null)
                {
                    v.Value.Parent = null;
                }
            }

            dataPointsDict = new Dictionary<int, DataPointFormat>();
        }

        #endregion Methods
    }
}
