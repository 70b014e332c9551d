/*
 * Strongly typed list of IAxis items built on CollectionBase; ItemCollection keys its layouts by
 * the indexes that Add and IndexOf return here.
 */
#region Using Directives

using System;
using System.Collections;

#endregion

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal class BorderList : System.Collections.CollectionBase
	{
		public int Add(IAxis anObject)
		{
			return this.List.Add(anObject);
		}
		public void Remove(IAxis item)
		{
			this.List.Remove(item);
		}

		public IAxis GetItem(int index)
		{
		   return ((IAxis)(this.List[index]));
		}

		public int IndexOf(IAxis item)
		{
			return this.List.IndexOf(item);
		}
	}
}
