/*
 * A list of DataSeries that keeps each series' Owner in step with the chart layer given to the
 * constructor. Inserting a series first removes it from the data view of any other chart that owns
 * it. Removing or clearing sets the owner to null. With no chart, inserts and removes leave Owner
 * alone.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using GrapeCity.QuaveRen.Chart.Core.Objects;

namespace GrapeCity.QuaveRen.Chart.Rendering{
    internal class DataSeriesCollection : CollectionBase
    {

        public DataSeriesCollection()
            : this(null)
        {
        }
        ChartLayer _Chart = null;
        public DataSeriesCollection(ChartLayer Chart)
        {
            _Chart = Chart;
        }

        public int Add(DataSeries anObject)
        {
            return this.List.Add(anObject);
        }

		public void RemoveSeries(DataSeries series)
		{
			this.List.Remove (series);
		}
        public DataSeries this[int index]
        {
            get { return (DataSeries)this.List[index]; }
        }

        public int IndexOfSeries(DataSeries series)
        {
            return this.List.IndexOf(series);
        }
        protected override void OnInsertComplete(int index, object value)
        {
            base.OnInsertComplete(index, value);

            DataSeries c = value as DataSeries;
			if (_Chart!=null && c!=null) {
				if (c.Owner!=null) {
					// A series that this chart already owns keeps its owner and is not removed
					// from anywhere.
					if (c.Owner != _Chart) {
						c.Owner.DataView.RemoveSeries (c);
					}
				}
                c.Owner = _Chart;
			}
        }

        protected override void OnRemoveComplete(int index, object value)
        {
            base.OnRemoveComplete(index, value);

			DataSeries c=(value as DataSeries);
			if (_Chart!=null && c!=null) {
				c.Owner = null;
			}
        }

        protected override void OnClear()
        {
            // Owners are cleared before base.OnClear, while the items can still be enumerated.
            // This happens even when no chart was given.
            foreach (object val in this)
            {
                ((DataSeries)val).Owner = null;
            }
            base.OnClear();
        }
    }
}
