/*
 * Holds a workbook's slicer caches in a SlicerCacheCollection2 and a free-form string property
 * map. It can remove a cache once no slicers use it and produce unique names through
 * SlicerNameHelper. The collection is created with the container and can't be replaced.
 */
using System.Collections.Generic;
using GrapeCity.Documents.Excel.Drawing;

namespace GrapeCity.Documents.Excel
{
	internal class SheetShapeContainer : ShapeHostBase
	{
		public ShapeCollectionBase Shapes
		{
			get
			{
				return this.shapes;
			}
		}

		public Dictionary<string, string> Properties
		{
			get
			{
				return this.properties;
			}
			set
			{
				this.properties = value;
			}
		}

		public SheetShapeContainer(Workbook2 owner)
		{
			this.Owner = owner;
		}

		public void RemoveEmptyShape(AutoShapeKind shape)
		{
			// Stops at the first cache whose name matches; a cache that still has slicers is left
			// in place.
			foreach (SlicerCache3 cache in this.Shapes)
			{
				if (cache.Name == shape.CacheName)
				{
					if (cache.Slicers.Count == 0)
					{
						// The loop is left right after Remove, so the enumeration never continues
						// over the changed collection.
						this.Shapes.Remove(cache);
						break;
					}
					break;
				}
			}
		}

		public string ComputeShapeKey(ShapeCollectionBase collection, string name, string prefix)
		{
			// The cast throws InvalidCastException unless the collection is a
			// SlicerCacheCollection2.
			return SlicerNameHelper.GenerateUniqueName((SlicerCacheCollection2)collection, name, prefix);
		}

		public Workbook2 Owner;

		private Dictionary<string, string> properties;

		private readonly SlicerCacheCollection2 shapes = new SlicerCacheCollection2();
	}
}
