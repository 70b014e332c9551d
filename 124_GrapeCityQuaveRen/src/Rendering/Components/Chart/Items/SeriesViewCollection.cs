/*
 * Typed list of SeriesView objects. When the list belongs to a layer, it keeps each view's Layer
 * pointing at that layer: inserting a view first takes it out of any other layer's collection, and
 * removing or clearing sets Layer back to null. Without a parent layer it is a plain list.
 */
using System;
using System.Collections;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Items
{
	internal class SeriesViewCollection : CollectionBase 
	{
		private ChartLayer parentLayer;

		public SeriesViewCollection(ChartLayer parentLayer)
		{
			this.parentLayer = parentLayer;
		}
		
		public SeriesViewCollection() : this(null)
		{}

		public int Add(SeriesView anObject)
		{
			return this.List.Add(anObject);
		}

		public void Remove(SeriesView anObject)
		{
			this.List.Remove(anObject);
		}

		public SeriesView   this[int index]
		{
			get
			{
				return (SeriesView)this.List[index];
			}
		}

		public int IndexOf(SeriesView value) 
		{
			return this.List.IndexOf(value);
		}

		protected override void OnInsertComplete(int index, object value)
		{
			base.OnInsertComplete (index, value);
			
			SeriesView series = value as SeriesView;

			if (parentLayer != null && series != null)
			{
				// This keeps a view in only one layer collection at a time; comparing against
				// parentLayer stops the view from being removed from this list.
				if (series.Layer != null && series.Layer != parentLayer)
					series.Layer.SeriesViews.Remove(series);

				series.Layer = parentLayer;
			}
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			base.OnRemoveComplete (index, value);

			SeriesView series = value as SeriesView;

			if (parentLayer != null && series != null)
			{
				series.Layer = null;
			}
		}

		protected override void OnClear()
		{
			// Views are detached before base.OnClear runs, while they are still enumerable.
			if (parentLayer != null)
				foreach (SeriesView series in this)
					series.Layer = null;

			base.OnClear ();
		}
	}
}
