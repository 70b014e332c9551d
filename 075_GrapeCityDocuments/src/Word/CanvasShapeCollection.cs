using System;

namespace GrapeCity.Documents.Word
{
	using GrapeCity.Documents.Core;

	public class CanvasShapeCollection : ContentObjectCollection<CanvasShape>
	{
		internal CanvasShapeCollection(RangeBase range) : base(range) { }
		internal CanvasShapeCollection(RangeBase range, Func<ContentSource<CanvasShape>> source) : base(range, source) { }

		/// <summary>
		/// Adds a <see cref="CanvasShape"/> with default size on this collection.
		/// </summary>
		/// <returns><see cref="CanvasShape"/> instance.</returns>
		public CanvasShape Add()
		{
			return Insert(InsertLocation.End);
		}

		/// <summary>
		/// Adds a <see cref="CanvasShape"/> on this collection, specifying it's width and height.
		/// </summary>
		/// <param name="width">Width of the shape, in points.</param>
		/// <param name="height">Height of the shape, in points.</param>
		/// <returns></returns>
		public CanvasShape Add(float width, float height)
		{
			return Insert(width, height, InsertLocation.End);
		}

		/// <summary>
		/// Inserts a <see cref="CanvasShape"/> relative to this range.
		/// </summary>
		/// <param name="location">The insert location.</param>
		/// <returns>A newly created <see cref="CanvasShape"/> object.</returns>
		public CanvasShape Insert(InsertLocation location)
		{
			// The default size is 100 by 100 points.
			return Insert(100, 100, location);
		}

		/// <summary>
		/// Adds a <see cref="CanvasShape"/> to this collection, specifying it's width and height.
		/// </summary>
		/// <param name="width">Width of the shape, in points.</param>
		/// <param name="height">Height of the shape, in points.</param>
		/// <param name="location">Insert location.</param>
		/// <returns>A <see cref="CanvasShape"/> instance.</returns>
		public CanvasShape Insert(float width, float height, InsertLocation location)
		{
			// The shape must be inserted before it is sized. Copying is set around the size writes
			// so that setting them takes the copying path.
			var newCs = new CanvasShape(Range.OwnerBody);

			Insert4(newCs, location);

			newCs.Copying = true;
			newCs.Size.Width.Value = width;
			newCs.Size.Height.Value = height;
			newCs.Copying = false;

			return newCs;
		}

		internal bool TryInsert(InsertLocation location, out Exception e)
		{
			return TryInsert(new CanvasShape(Range.OwnerBody), location, out e);
		}
	}
}
