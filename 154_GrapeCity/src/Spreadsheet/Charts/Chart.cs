using System.Collections.Generic;
using System.Xml;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// One chart group of a plot area (a c:barChart, c:lineChart, c:pieChart ... element): its series
    /// in plot order, its chart-level data labels and the ids of the axes it is plotted on.
    /// </summary>
    /// <remarks>
    /// Only the series collection and the axis ids are written here; the chart-type members that the
    /// subclasses override (painting, layout, import/export of the group, styles) are not yet
    /// (see _WIP_NOTES.md).
    /// </remarks>
    internal abstract partial class Chart
    {
        /// <summary>Data labels set for the whole group (c:dLbls under the chart element).</summary>
        internal DataLabels _dLbls;

        internal DataLabels DataLabels
        {
            get { return _dLbls; }
            set { _dLbls = value; }
        }

        /// <summary>
        /// Gets the id of the category axis the group is plotted on; int.MinValue for a group
        /// without axes (pie, doughnut).
        /// </summary>
        internal virtual int CategoryAxisId
        {
            get { return int.MinValue; }
        }

        internal virtual int ValueAxisId
        {
            get { return int.MinValue; }
        }

        internal abstract int Count { get; }

        internal abstract Series this[int index] { get; }

        /// <summary>
        /// Gets the number of series that are shown (a filtered-out series stays in the group).
        /// </summary>
        internal virtual int VisibleCount
        {
            get
            {
                int visible = 0;
                for (int i = 0, count = Count; i < count; i++)
                {
                    if (this[i].Visible)
                        visible++;
                }
                return visible;
            }
        }

        /// <summary>
        /// Gets the index-th shown series, or null when there are not that many.
        /// </summary>
        internal Series GetVisibleSeries(int index)
        {
            for (int i = 0, count = Count; i < count; i++)
            {
                Series series = this[i];
                if (series.Visible && index-- == 0)
                    return series;
            }
            return null;
        }

        internal int GetSeriesIndex(Series series)
        {
            for (int i = 0, count = Count; i < count; i++)
            {
                if (ReferenceEquals(this[i], series))
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Adds a new series of the group's kind at the end and returns it.
        /// </summary>
        internal abstract Series AddSeries();

        /// <summary>
        /// Inserts a series (of the group's kind) at index; an index past the end appends.
        /// </summary>
        internal abstract void AddSeries(ChartObject chartObject, int index, Series series);

        /// <summary>
        /// Removes the series at index and releases what it holds (its name and label ranges).
        /// </summary>
        internal abstract void RemoveSeriesAt(ChartObject chartObject, int index);

        /// <summary>
        /// Reads one c:axId element: the ids come in the order category, value (and series or depth
        /// axis for 3-D groups), so each id goes to the first slot still unset (int.MinValue).
        /// </summary>
        private protected static void ImportAxId(XmlReader reader, ref int categoryAxisId, ref int valueAxisId)
        {
            int unused = int.MinValue + 1;
            ImportAxId(reader, ref categoryAxisId, ref valueAxisId, ref unused);
        }

        private protected static void ImportAxId(XmlReader reader, ref int categoryAxisId, ref int valueAxisId, ref int thirdAxisId)
        {
            int id = reader.GetValAttributeAsInt();
            if (categoryAxisId == int.MinValue)
                categoryAxisId = id;
            else if (valueAxisId == int.MinValue)
                valueAxisId = id;
            else
                thirdAxisId = id;
        }
    }

    /// <summary>
    /// A chart group whose series are all of one kind.
    /// </summary>
    internal abstract partial class Chart<T> : Chart where T : Series
    {
        private readonly List<T> _series = new List<T>();

        internal override int Count
        {
            get { return _series.Count; }
        }

        internal override Series this[int index]
        {
            get { return _series[index]; }
        }

        internal T GetGenericSeries(int index)
        {
            return _series[index];
        }

        internal T[] GetGenericSeriesArray()
        {
            return _series.ToArray();
        }

        internal T GetGenericVisibleSeries(int index)
        {
            return (T)GetVisibleSeries(index);
        }

        private protected abstract T CreateSeries();

        internal override Series AddSeries()
        {
            T series = CreateSeries();
            AddSeries(series);
            return series;
        }

        internal virtual void AddSeries(T series)
        {
            _series.Add(series);
        }

        internal override void AddSeries(ChartObject chartObject, int index, Series series)
        {
            if (index < 0 || index > _series.Count)
                index = _series.Count;
            _series.Insert(index, (T)series);
        }

        internal override void RemoveSeriesAt(ChartObject chartObject, int index)
        {
            T series = _series[index];
            _series.RemoveAt(index);
            series.Delete(this);
        }
    }
}
