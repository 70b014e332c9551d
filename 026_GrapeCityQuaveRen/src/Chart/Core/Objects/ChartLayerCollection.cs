#region Using directives
using GrapeCity.QuaveRen.Chart.Core;

using System;
using System.Collections;
using System.Drawing.Drawing2D;
using GrapeCity.QuaveRen.Chart.Graphics;

#endregion

namespace GrapeCity.QuaveRen.Chart.Core.Objects
{
	/// <summary>A chart layer collection.</summary>
	internal sealed class ChartLayerCollection : CollectionBase
	{
		private PlotAreaPlace _parent;

		/// <summary>Constructs new layer collection</summary>
		/// <param name="parent"></param>
		public ChartLayerCollection(PlotAreaPlace parent)
			: base()
		{
			_parent = parent;
		}

		/// <summary>Adds a new layer</summary>
		/// <param name="newLayer">New layer</param>
		/// <returns></returns>
		public int Add(ChartLayer newLayer)
		{
			return List.Add( newLayer );
		}

		/// <summary>Removes a layer</summary>
		/// <param name="layer">Layer</param>
		public void Remove(ChartLayer layer)
		{
			List.Remove(layer);
		}

		/// <summary>Item indexer</summary>
		/// <param name="index">Item index</param>
		/// <returns></returns>
		public ChartLayer Item(int index)
		{
			return (ChartLayer)List[index];
		}

		/// <summary>Gets index of the layer</summary>
		/// <param name="layer">Layer in question</param>
		/// <returns></returns>
		public int IndexOf( ChartLayer layer )
		{
			return List.IndexOf( layer );
		}

		/// <summary>On insert item in collection complete</summary>
		/// <param name="index">Item index</param>
		/// <param name="value">Item to be inserterd</param>
		protected override void OnInsertComplete(int index, Object value)
		{
			// Every inserted layer is given this collection's plot area as its parent.
			if( value is ChartLayer)
				((ChartLayer)value).Parent = _parent;
		}

		/// <summary>Automatically defines layer positions along the z-axis</summary>
		/// <remarks>
		/// The method checks the Z property of each layer and assigns
		/// positions taking into account the layers with defined positions.
		/// </remarks>
		/// <seealso cref="ChartLayer.Z"/>
		public void AutoLayoutZ() 
		{
			// collect undefined layers
			ArrayList undefined = new ArrayList();
			foreach( ChartLayer cl in this )
				if( float.IsNaN( cl.Z ) )
					undefined.Add( cl );
			if( undefined.Count == 0 )
				return;
			float step = 1f / undefined.Count;
			for( int i = 0; i < undefined.Count; i++ )
				((ChartLayer)undefined[i]).Z = step * ( i + 0.5f );
		}

	}
}
