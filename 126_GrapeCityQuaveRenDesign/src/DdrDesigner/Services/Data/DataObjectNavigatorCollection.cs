/*
 * Keeps DataObjectNavigator items in a serializable typed list built on CollectionBase, and each
 * typed member passes its call to the base list so callers need no casts.
 */
using System;
using System.Collections;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data
{
	[Serializable]
	internal sealed class DataObjectNavigatorCollection : CollectionBase
	{
		public DataObjectNavigator this[int index]
		{
			get
			{
				// The as cast gives null, not an exception, when the stored element is not a
				// DataObjectNavigator.
				return this.List[index] as DataObjectNavigator;
			}
			set
			{
				this.List[index] = value;
			}
		}

		public DataObjectNavigatorCollection()
		{
		}

		public bool Contains(DataObjectNavigator dataObjectNavigator)
		{
			return this.InnerList.Contains(dataObjectNavigator);
		}

		public int Add(DataObjectNavigator item)
		{
			return this.List.Add(item);
		}

		public void Insert(int index, DataObjectNavigator item)
		{
			this.List.Insert(index, item);
		}

		public int IndexOf(DataObjectNavigator item)
		{
			return this.List.IndexOf(item);
		}

		public void Remove(DataObjectNavigator item)
		{
			this.List.Remove(item);
		}
	}
}
