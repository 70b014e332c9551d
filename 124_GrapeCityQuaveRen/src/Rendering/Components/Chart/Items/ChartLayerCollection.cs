using System;
using System.Collections;

using GrapeCity.QuaveRen.Rendering.Components.Chart.Draw;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Items
{
	#region ChartLayerCollection
	/// <summary>
	/// Summary description for ChartLayerCollection.
	/// </summary>
	internal class ChartLayerCollection : CollectionBase
	{
		private PlotArea parent;

		public ChartLayerCollection( PlotArea parent )
		{
			this.parent = parent;
		}
		#region Public methods
		public int Add( ChartLayer newLayer )
		{
			return List.Add( newLayer );
		}
		
		public void Remove( ChartLayer layer )
		{
			List.Remove( layer );
		}

		public ChartLayer Item( int index )
		{
			return (ChartLayer)List[ index ];

		}
		public int IndexOf( ChartLayer layer )
		{
			return List.IndexOf( layer );
		}

		/// <summary>
		/// Only layers with NaN Z get a depth, spread evenly in (0,1] in collection order. Example:
		/// three unset layers get 1/3, 2/3 and 1. Layers that already have Z are untouched.
		/// </summary>
		public void AutoLayoutZ()
		{
			ArrayList layersWithZNotSet =  new ArrayList() ;
			foreach( ChartLayer layer in this )
				if ( Single.IsNaN(layer.Z) )
					layersWithZNotSet.Add( layer ); // this is for distributing Z order; 
						// layers may be ordered in real element's tree 
						// but the ChartLayerCollection list may be not ordered
						// so we first fill this collection with layrs that is necessary distribute
			if ( layersWithZNotSet.Count == 0 ) 
				return;
			
			// distributing Z order
			float zStep = 1.0f / layersWithZNotSet.Count;
			for ( int i = 0; i < layersWithZNotSet.Count ; ++i )
				((ChartLayer)layersWithZNotSet[i]).Z = zStep*(i+1);
		}

		#endregion
		#region Set parent
		/// <summary>
		/// Each inserted layer is tied to the owning plot area.
		/// </summary>
		protected override void OnInsertComplete(int index , object value )
		{
			ChartLayer layer = value as ChartLayer;
			if ( layer != null )
				layer.PlotArea = this.parent;
		}
		#endregion
	}
	#endregion
}
