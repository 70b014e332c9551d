/*
 * Records pairs of a control type and the assembly built for it, so Find returns the recorded
 * assembly or null. Add and Find lock on the class's Type object, which serializes them across all
 * instances. Dispose disposes every item and empties the list.
 */
using System.Collections;
using System;
using System.Reflection;

namespace GrapeCity.QuaveRen.Controls
{
	internal class CustomControlCache : IDisposable
	{				
		private ArrayList items;

		private bool disposed = false;

		public CustomControlCache()
		{
			items = new ArrayList();
		}
		
		public Assembly Find(Type controlType)
		{
			lock (typeof(CustomControlCache))
			{
				int count = items.Count;
				for (int i = 0; i < count; ++i)
				{
					CustomControlItem item = (CustomControlItem)items[i];
					// Compares Type references; if a type was added twice, the earliest pair wins.
					if (item.CompiledType == controlType)
						return item.CompiledAssembly;
				}
			}
			return null;
		}
		
		#region IDisposable Implementation

		protected virtual void Dispose(bool disposing)
		{
			if (disposed)
				return;

			if (disposing && items != null)
			{
				foreach (CustomControlItem item in items)
					item.Dispose();
				items.Clear();
			}

			disposed = true;
		}

		public void Dispose()
		{
			Dispose(true);
		}

		#endregion
	
		public void Add(Assembly assembly, Type controlType)
		{
			lock (typeof(CustomControlCache))
			{
				items.Add(new CustomControlItem(controlType, assembly));
			}
		}
	}
}
