/*
 * Keeps a chart's series in insertion order, plus a lookup table from series name to series. Every
 * path that adds or removes a series updates both, except that an unnamed series is never entered
 * in the name table. NewSeries produces a unique default name.
 */
namespace GrapeCity.SharpCells.Implementation.Charts
{
	using System;
	using System.Collections;

	internal class SeriesCollection : IEnumerable
	{
		private WorkbookData workbook;  
		internal ChartData chart;

		private ArrayList series=new ArrayList();
		// Contains mapping [name of series] -> [series].
		private Hashtable names=new Hashtable();

		/// <summary>
		/// Internal per-chart counts stored alongside the series.
		/// </summary>
		internal short countOfCategories;
		internal short countOfValues;

		internal SeriesCollection(WorkbookData workbook, ChartData chart)
		{
			this.workbook=workbook;
			this.chart=chart;
		}

		public long Count
		{
			get { return series.Count;}
		}

		public void Add(
			object source, 
			RowCol rowCol, 
			object seriesLabels, 
			object categoryLabels,
			object replace)
		{
			// The source must be an ArrayList, and any other type reaches Series as null.
			Series s = new Series(source as ArrayList, workbook, this);
			series.Add(s);
			// A series that reuses an existing name takes over the name entry, while the earlier
			// series stays in the list.
			if (s.Name != null) names[s.Name] = s;
		}

		internal void Delete(Series series)
		{
			// Removal from the name table is by the series' current Name.
			this.series.Remove(series);
			names.Remove(series.Name);
		}

		internal void Add(Series series)
		{
			this.series.Add(series);
			if (series.Name != null) names[series.Name] = series;
		}

		public Series this[int n]
		{
			get 
			{
				return this.series[n] as Series;
			}
		}

		public Series this[string name]
		{
			get
			{
				return names[name] as Series;
			}
		}

		public Series NewSeries()
		{
			Series s=new Series(workbook, this);
			
			// The search starts at Count+1 and steps up until the name is free. Example: with two
			// series and "Series3" already taken, the new series becomes "Series4". This ensures
			// that the Add call below cannot hit a duplicate key.
			int n = series.Count+1;
			while (names.ContainsKey(string.Format(System.Globalization.CultureInfo.CurrentCulture, "Series{0}", n))) n++;
			s.Name=string.Format(System.Globalization.CultureInfo.CurrentCulture, "Series{0}", n);

			series.Add(s);
			names.Add(s.Name, s);

			return s;
		}

		public System.Collections.IEnumerator GetEnumerator()
		{
			return series.GetEnumerator();
		}

		internal int IndexOf(Series series)
		{
			return this.series.IndexOf(series);
		}
	}    
}
