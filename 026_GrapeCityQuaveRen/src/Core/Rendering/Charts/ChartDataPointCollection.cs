/*
 * Exposes a chart's data points as a grid of series by category, and builds each point only when
 * it is first asked for. Built points are cached in a flat array whose size is the series count
 * times the category count. The indexer maps a (series, category) pair to an array slot, looks up
 * the plain series and category members on the owner, and fetches the data cell where they meet.
 * It then picks the DataPoint definition from the chart's ChartData by the members' definition
 * indices. Enumeration builds points in slot order, while GetCachedDataPoint only reads slots that
 * are already filled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using GrapeCity.QuaveRen.Rendering.Components.Chart;
using ChartItem = GrapeCity.QuaveRen.Rendering.Components.Chart.Chart;
using IDataScopeInternal = GrapeCity.QuaveRen.Rendering.IDataScopeInternal;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal sealed class ChartDataPointCollection : IChartDataPointCollection, IEnumerable<IChartDataPoint>, IEnumerable
	{
		/// <summary>
		/// Allocated with Count slots on first use, where a null slot means the point is not built
		/// yet; the length is fixed from the counts at that moment.
		/// </summary>
		private RenderedChartDataPoint[] _dataPoints;

		private IChart _owner;

		private IChart Owner
		{
			get
			{
				return _owner;
			}
			set
			{
				_owner = value;
			}
		}

		public int CategoryCount => Owner.DataPointCategoryCount;

		public int SeriesCount => Owner.DataPointSeriesCount;

		public int Count => CategoryCount * SeriesCount;

		public IChartDataPoint this[int series, int category]
		{
			get
			{
				int num = GetIndex(series, category);
				if (_dataPoints == null)
				{
					_dataPoints = new RenderedChartDataPoint[Count];
				}
				if (_dataPoints[num] != null)
				{
					return _dataPoints[num];
				}
				// A member must be a ChartMemberImpl, because its DataMember supplies both the
				// data cell and the definition index.
				ChartMemberImpl seriesMember = (ChartMemberImpl)Owner.PlainSeriesMembers[series];
				if (seriesMember == null)
				{
					throw new ArgumentOutOfRangeException("series");
				}
				ChartMemberImpl categoryMember = (ChartMemberImpl)Owner.PlainCategoryMembers[category];
				if (categoryMember == null)
				{
					throw new ArgumentOutOfRangeException("category");
				}
				IDataScopeInternal dataCell = ((ChartItem)Owner).Data.GetCell(seriesMember.DataMember, categoryMember.DataMember);
				int defIndex = seriesMember.DataMember.DefIndex;
				int defIndex2 = categoryMember.DataMember.DefIndex;
				// This empty default is used when the chart definition has no ChartData entries at
				// all.
				DataPoint definition = new DataPoint();
				if (((ChartItem)Owner).Definition.ChartData.Count > 0)
				{
					// For pie, doughnut, funnel and pyramid charts the outer index is the
					// category; for example, series defIndex 1 and category defIndex 3 read
					// ChartData[3].DataPoints[1] for these charts but ChartData[1].DataPoints[3]
					// for all others.
					definition = (ChartExtensions2.IsReversedDataChart(Owner.Type) ? ((ChartItem)Owner).Definition.ChartData[defIndex2].DataPoints[defIndex] : ((ChartItem)Owner).Definition.ChartData[defIndex].DataPoints[defIndex2]);
				}
				_dataPoints[num] = new RenderedChartDataPoint(Owner, definition, dataCell);
				return _dataPoints[num];
			}
		}

		public ChartDataPointCollection(IChart owner)
		{
			if (owner == null)
			{
				throw new ArgumentNullException("owner");
			}
			Owner = owner;
		}

		private int GetIndex(int series, int category)
		{
			if (series >= SeriesCount)
			{
				throw new ArgumentOutOfRangeException("series");
			}
			if (category >= CategoryCount)
			{
				throw new ArgumentOutOfRangeException("category");
			}
			// The layout is row-major by series: with 4 categories, series 2 and category 1 map to
			// 2*4+1 = 9.
			int index = series * CategoryCount + category;
			if (_dataPoints == null)
			{
				_dataPoints = new RenderedChartDataPoint[Count];
			}
			return index;
		}

		/// <summary>
		/// Never builds a point; it returns null when the array is unallocated, the index is out of
		/// range, or the slot is still empty.
		/// </summary>
		internal RenderedChartDataPoint GetCachedDataPoint(int index)
		{
			if (_dataPoints != null && index >= 0 && index < _dataPoints.Length && _dataPoints[index] != null)
			{
				return _dataPoints[index];
			}
			return null;
		}

		public IEnumerator<IChartDataPoint> GetEnumerator()
		{
			// The series loop is the outer one, so points come out in the same order as their
			// array indices, and each one is built if it is missing.
			for (int series = 0; series < SeriesCount; series++)
			{
				for (int category = 0; category < CategoryCount; category++)
				{
					yield return this[series, category];
				}
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
