using GrapeCity.Documents.Core;
using System;

namespace GrapeCity.Documents.Word
{
	public class GroupShapeCollection : ContentObjectCollection<GroupShape>
	{
		internal GroupShapeCollection(RangeBase range) : base(range) { }
		internal GroupShapeCollection(RangeBase range, Func<ContentSource<GroupShape>> source) : base(range, source) { }

		/// <summary>
		/// Adds a <see cref="GroupShape"/> with default size on this collection.
		/// </summary>
		/// <returns><see cref="GroupShape"/> instance.</returns>
		public GroupShape Add()
		{
			return Insert(RangeLocation.End);
		}

		/// <summary>
		/// Adds a <see cref="GroupShape"/> on this collection, specifying it's width and height.
		/// </summary>
		/// <param name="width">Width of the shape, in points.</param>
		/// <param name="height">Height of the shape, in points.</param>
		/// <returns></returns>
		public GroupShape Add(float width, float height)
		{
			return Insert(width, height, RangeLocation.End);
		}

		/// <summary>
		/// Inserts a <see cref="GroupShape"/> relative to this range.
		/// </summary>
		/// <param name="location">The insert location.</param>
		/// <returns>A newly created <see cref="GroupShape"/> object.</returns>
		public GroupShape Insert(RangeLocation location)
		{
			// The default size is 100 by 100 points.
			return Insert(100, 100, location);
		}

		/// <summary>
		/// Adds a <see cref="GroupShape"/> to this collection, specifying it's width and height.
		/// </summary>
		/// <param name="width">Width of the shape, in points.</param>
		/// <param name="height">Height of the shape, in points.</param>
		/// <param name="location">Insert location.</param>
		/// <returns>A <see cref="GroupShape"/> instance.</returns>
		public GroupShape Insert(float width, float height, RangeLocation location)
		{
			var newGs = new GroupShape(Range.OwnerBody);

			Insert(newGs, location);

			newGs.Copying = true;
			newGs.Size.Width.Value = width;
			newGs.Size.Height.Value = height;
			newGs.Copying = false;

			return newGs;
		}

		internal bool TryInsert(InsertLocation location, out Exception e)
		{
			return TryInsert(new GroupShape(Range.OwnerBody), location, out e);
		}

		/// <summary>
		/// Content and Whole wrap existing shapes into the new group. Content uses the inside edges
		/// of the range and Whole uses its outside edges. Any other location is a plain insert.
		/// </summary>
		private void Insert(GroupShape shape, RangeLocation location)
		{
			Marker shapeMarkerStart_new = null;
			Marker shapeMarkerEnd_new = null;

			Marker bodyContentMarkerStart = null;
			Marker bodyContentMarkerEnd = null;

			if (location == RangeLocation.Content)
			{
				// An empty range has nothing to wrap, so it is rejected.
				if (Range.Start == Range.End)
					throw new InvalidInsertPositionException();

				ResolveMarkers(shape, InsertLocation.Start, out shapeMarkerStart_new, out shapeMarkerEnd_new);
				ResolveMarkers(shape, InsertLocation.End, out bodyContentMarkerStart, out bodyContentMarkerEnd);
			}
			else if (location == RangeLocation.Whole)
			{
				ResolveMarkers(shape, InsertLocation.Before, out shapeMarkerStart_new, out shapeMarkerEnd_new);
				ResolveMarkers(shape, InsertLocation.After, out bodyContentMarkerStart, out bodyContentMarkerEnd);
			}
			else
			{
				Insert4(shape, Range.ConvertRangeLocation(location, false));
				return;
			}

			// The four boundary markers must all be checked before the walk below, because that
			// walk dereferences them.
			Validate(shapeMarkerStart_new, MarkerType.Start);
			Validate(shapeMarkerEnd_new, MarkerType.End);

			Validate(bodyContentMarkerStart, MarkerType.Start);
			Validate(bodyContentMarkerEnd, MarkerType.End);

			// Everything between the boundaries must be a shape. A whole nested shape is skipped
			// at once by jumping past its end marker.
			var toRemove = shapeMarkerStart_new.Next;
			while (toRemove != bodyContentMarkerEnd)
			{
				if (!(toRemove.Content is ShapeBase))
					throw new InvalidInsertPositionException();

				if (toRemove.Type == MarkerType.Start)
					toRemove = toRemove.Content.End.Next;
				else
					toRemove = toRemove.Next;
			}

			Range.InsertContent(shape.Start, shape.Start, shapeMarkerStart_new, shapeMarkerEnd_new, InsertLocation.Start);
			Range.InsertContent(shape.End, shape.End, bodyContentMarkerStart, bodyContentMarkerEnd, InsertLocation.End);

			// The new markers are placed first. Parents are assigned after that, so the group and
			// its children link up in the new tree.
			shape.ParentContent = Range.OwnerBody.subcontentByDoubleLinkedList<ContentObject>(shape, null, false);

			// These totals are computed but never read.
			float groupWidth = 0;
			float groupHeight = 0;

			foreach (var child in shape.Children)
			{
				child.ParentContent = shape;

				if (child is ShapeBase childShape)
				{
					groupWidth += childShape.Size.Width.Value;
					groupHeight += childShape.Size.Height.Value;
				}
			}
		}

		/// <summary>
		/// The rules depend on the kind of neighbour. Next to kind h, the marker type must match
		/// the side. Next to a shape, the marker type must be the opposite of the side. Text is
		/// accepted, and anything else throws.
		/// </summary>
		private void Validate(Marker marker, MarkerType type)
		{
			if (marker.Content == null)
				throw new InvalidInsertPositionException();

			if (marker.Content.ContentKind == ContentKind.h)
			{
				if (type == MarkerType.Start && marker.Type == MarkerType.End)
					throw new InvalidInsertPositionException();
				if (type == MarkerType.End && marker.Type == MarkerType.Start)
					throw new InvalidInsertPositionException();
			}
			else if (marker.Content is ShapeBase)
			{
				if (type == MarkerType.Start && marker.Type == MarkerType.Start)
					throw new InvalidInsertPositionException();
				if (type == MarkerType.End && marker.Type == MarkerType.End)
					throw new InvalidInsertPositionException();
			}
			else if (marker.Content is Text)
			{
				if (type != MarkerType.Start && type != MarkerType.End)
					throw new InvalidInsertPositionException();
			}
			else
			{
				throw new InvalidInsertPositionException();
			}
		}
	}
}
