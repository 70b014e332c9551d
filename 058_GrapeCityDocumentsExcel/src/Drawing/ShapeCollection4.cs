/*
 * Implements a shape range: a fixed array of shapes taken from a shape collection by name, by
 * position, or by arrays of either, together with the native collection that owns those shapes.
 * The array constructors reject null, empty, null-name and duplicate input before any lookup is
 * made. Group checks that at least two ungrouped shapes are present, sizes a new group to their
 * union rectangle, places it at maxIndex + 1 in the owner's list and moves the members into it.
 */
using GrapeCity.Documents.Excel.Resources;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace GrapeCity.Documents.Excel.Drawing
{
	internal class ShapeCollection4 : IShapeRange
	{
		/// <summary>
		/// The exception always names the parameter "shapes", whatever the caller's argument was
		/// named.
		/// </summary>
		private static void EnsureNotNull(object shapes)
		{
			if (shapes == null)
				throw new ArgumentNullException("shapes");
		}

		private static void EnsureNotEmpty(Array indexes)
		{
			if (indexes == null)
				throw new ArgumentNullException("index");

			if (indexes.Length < 1)
				throw new ArgumentException(ResourceStrings.ExceptionShapeRangeRequireMoreThan1Item2);
		}

		/// <summary>
		/// Fewer than ten items are compared pairwise. Ten or more are put into a HashSet, and
		/// fewer distinct entries than items means a duplicate. Equality comes from T's Equals,
		/// which for strings is a case-sensitive ordinal comparison.
		/// </summary>
		private static void EnsureUnique<T>(T[] indexes) where T : IEquatable<T>
		{
			bool hasDuplicates = false;

			if (indexes.Length < 10)
			{
				for (int first = 0; first < indexes.Length; ++first)
				{
					T current = indexes[first];
					for (int second = first + 1; second < indexes.Length; ++second)
					{
						T other = indexes[second];
						if (current.Equals(other))
						{
							hasDuplicates = true;
							break;
						}
					}
				}
			}
			else
				hasDuplicates = !(new HashSet<T>(indexes).Count == indexes.Length);

			if (hasDuplicates)
				throw new ArgumentException(ResourceStrings.ExceptionIndexContainsDuplicates2);
		}

		private static void EnsureNoNullItems(string[] names)
		{
			for (int index = 0; index < names.Length; ++index)
				if (names[index] == null)
					throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, ResourceStrings.ExceptionIndexContainsNullItemAtIndex2, index));
		}

		private readonly IShape[] shapes;

		private readonly ShapeCollection2 owner;

		public int Count => shapes.Length;

		/// <summary>
		/// Matches names while ignoring case. Single throws InvalidOperationException when no shape
		/// matches or when more than one does.
		/// </summary>
		public IShape this[string index] => shapes.Where(shape => string.Equals(shape.Name, index, StringComparison.OrdinalIgnoreCase)).Single();

		public IShape this[int index] => shapes[index];

		public IEnumerator<IShape> GetEnumerator()
		{
			return ((IEnumerable<IShape>)shapes).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return shapes.GetEnumerator();
		}

		public ShapeCollection4(IShapes source, string name)
		{
			EnsureNotNull(source);

			shapes = new IShape[1];
			shapes[0] = source[name];
			// The source must be a ShapeCollection3, or this cast throws InvalidCastException.
			owner = ((ShapeCollection3)source).NativeCollection;
		}

		public ShapeCollection4(IShapes source, string[] names)
		{
			EnsureNotNull(source);

			EnsureNotEmpty(names);
			EnsureNoNullItems(names);
			// The null check has to come first, because the pairwise loop calls Equals on each
			// item and a null item would throw NullReferenceException.
			EnsureUnique(names);
			shapes = new IShape[names.Length];
			for (int index = 0; index < shapes.Length; index++)
				shapes[index] = source[names[index]];
			owner = ((ShapeCollection3)source).NativeCollection;
		}

		public ShapeCollection4(IShapes source, int position)
		{
			EnsureNotNull(source);

			shapes = new IShape[1];
			shapes[0] = source[position];
			owner = ((ShapeCollection3)source).NativeCollection;
		}

		public ShapeCollection4(IShapes source, int[] positions)
		{
			EnsureNotNull(source);
			EnsureNotEmpty(positions);
			EnsureUnique(positions);
			shapes = new IShape[positions.Length];
			for (int index = 0; index < shapes.Length; index++)
				shapes[index] = source[positions[index]];
			owner = ((ShapeCollection3)source).NativeCollection;
		}

		public ShapeCollection4(IShape[] shapes, ShapeCollection2 owner)
		{
			this.shapes = shapes;
			this.owner = owner;
		}

		public IShape Group()
		{
			if (shapes.Length < 2)
				throw new InvalidOperationException(ResourceStrings.ExceptionShapeRangeRequireMoreThan2Items2);
			List<ShapeBase> shapeList = owner.ShapeList;
			int maxIndex = -1;
			// Members are slotted by their position in the owner's list, so the add loop below
			// runs in list order whatever the range's own order is.
			ShapeBase[] members = new ShapeBase[shapeList.Count];
			foreach (IShape shape in shapes)
			{
				ShapeBase native = ShapeConverter.ToNativeShape(shape);
				if (native.Parent != null)
					throw new InvalidOperationException(ResourceStrings.ExceptionErrorMessage2);
				int index = shapeList.IndexOf(native);
				if (index > maxIndex)
					maxIndex = index;
				members[index] = native;
			}
			DoubleRect bounds = ComputeBounds(shapes);
			GroupShape group = owner.AddGroup(bounds.Left, bounds.Top, bounds.Width, bounds.Height);
			// The group is removed and reinserted at maxIndex + 1; for example, members at
			// positions 1 and 4 place it at 5.
			shapeList.Remove((ShapeBase)group);
			shapeList.Insert(maxIndex + 1, (ShapeBase)group);
			foreach (ShapeBase member in members)
				if (member != null)
				{
					member.Delete(false);
					group.GroupItems.Add(member, group);
					member.SetParentGroup(group);
				}
			return new GroupShape2(group);
		}

		/// <summary>
		/// Left and top start at 2147483647 and right and bottom start at 0, so the result is the
		/// union box. For example, shapes given as left, top, width, height (10,20,30,40) and
		/// (50,5,10,10) give left 10, top 5, right 60 and bottom 60, so the rectangle is
		/// (10,5,50,55).
		/// </summary>
		private DoubleRect ComputeBounds(IShape[] items)
		{
			double left = 2147483647.0;
			double top = 2147483647.0;
			double right = 0.0;
			double bottom = 0.0;

			foreach (IShape shape in items)
			{
				double shapeLeft = shape.Left;
				double shapeTop = shape.Top;
				double width = shape.Width;
				double height = shape.Height;
				double shapeRight = shapeLeft + width;
				double shapeBottom = shapeTop + height;
				if (shapeLeft < left)
					left = shapeLeft;
				if (shapeTop < top)
					top = shapeTop;
				if (shapeRight > right)
					right = shapeRight;
				if (shapeBottom > bottom)
					bottom = shapeTop + height;
			}

			return new DoubleRect(left, top, right - left, bottom - top);
		}
	}
}
