/*
 * Typed list of SeriesDataProxy items on top of CollectionBase: each method forwards to the
 * inherited List, so Add returns the new item's position and the indexer casts stored objects back
 * to SeriesDataProxy.
 */
using System;
using System.Collections;

namespace GrapeCity.QuaveRen.Chart.Core
{
	/// <summary>
	/// Collection of the DataProxys
	/// </summary>
	internal class DataProxyCollection : System.Collections.CollectionBase
	{
		#region List Implementation

		public int Add(SeriesDataProxy anObject)
		{
			return List.Add(anObject);
		}
		
		public void Remove(SeriesDataProxy value)
		{
			List.Remove(value);
		}
		
		public SeriesDataProxy this[int index]
		{
			get { return (SeriesDataProxy) List[index]; }
			set { List[index] = value; }
		}
		
		public int IndexOf(SeriesDataProxy value)
		{
			return List.IndexOf(value);
		}
		#endregion
	}
}
