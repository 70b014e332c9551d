/*
 * Holds SeriesView items in insertion order and, when built with a parent ChartLayer, keeps each
 * item's Layer in step with membership. Inserting a view moves it out of any other layer's
 * collection and points it at this layer, while removing or clearing sets its Layer to null. Built
 * without a layer, it is a plain typed list.
 */
using System.Collections;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using Point = GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Point;
using Size = GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Size;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Items
{
	/// <summary>
	/// Collection of SeriesView objects
	/// </summary>
	internal class SeriesViewCollection : CollectionBase
	{


		ChartLayer parentLayer;

		/// <summary>
		/// Initializes a new instance of SeriesCollection collection. 
		/// </summary>
		public SeriesViewCollection(ChartLayer parentLayer)
		{
			this.parentLayer = parentLayer;
		}

		public SeriesViewCollection() :
			this((ChartLayer)null)
		{

		}


		public int Add(SeriesView anObject)
		{
			return List.Add(anObject);
		}

		public void Remove(SeriesView anObject)
		{
			List.Remove(anObject);
		}

		public SeriesView this[int index]
		{
			get
			{
				return (SeriesView)List[index];
			}
		}


		public int IndexOf(SeriesView value)
		{
			return List.IndexOf(value);
		}

		protected override void OnInsertComplete(int index, object value)
		{
			base.OnInsertComplete(index, value);
			SeriesView sv = value as SeriesView;
			if (parentLayer != null && sv != null)
			{
				// Removing from the old layer's collection first runs that collection's remove
				// hook, which sets Layer to null; the next line then points it at this layer.
				if (sv.Layer != null && sv.Layer != parentLayer)
					sv.Layer.SeriesViews.Remove(sv);
				sv.Layer = parentLayer;
			}
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			base.OnRemoveComplete(index, value);
			SeriesView sv = value as SeriesView;
			if (parentLayer != null && sv != null)
			{
				sv.Layer = null;
			}
		}

		protected override void OnClear()
		{
			if (parentLayer != null)
				foreach (SeriesView sv in this)
					sv.Layer = null;
			base.OnClear();
		}

	}
}
