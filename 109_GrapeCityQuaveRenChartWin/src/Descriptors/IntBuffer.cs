using System;

namespace GrapeCity.QuaveRen.Chart.Win.Descriptors
{
	/// <summary>
	/// Indicates a dynamic integer array.
	/// </summary>
	internal class IntBuffer
	{
		#region Private fields
		/// <summary>Holds the items in the list.</summary>
		private int[] items;

		/// <summary>Indicates the number of items in the list.</summary>
		private int count;
		#endregion

		#region Public properties
		/// <summary>Gets the number of items in the list.</summary>
		public int Count
		{
			get
			{
				return (count);
			}
		}

		/// <summary>Gets the object at the specified index.</summary>
		public int this[int index]
		{
			get
			{
				return (items[index]);
			}
		}
		#endregion

		#region Constructor
		/// <summary>Initializes a new instance of the list.</summary>
		public IntBuffer()
		{
			// Starts with 16 slots and doubles when full, so count never exceeds items.Length.
			items = new int[16];
		}
		#endregion

		#region Public methods
		/// <summary>Adds a value to the end of the list.</summary>
		/// <param name="val">The value to add to the list.</param>
		/// <returns>The location in the list where the value was added.</returns>
		public int Add(int val)
		{
			if (count == items.Length)
			{
				int[] target;

				target = new int[count * 2];
				System.Array.Copy(items, 0, target, 0, count);
				items = target;
			}

			items[count] = val;

			// Returns the index just written, then advances count.
			return (count ++);
		}

		/// <summary>Copies the list as its native form into an array.</summary>
		/// <returns>An integer array containing the items in the list.</returns>
		public int[] ToArray()
		{
			int[] result;

			result = new int[count];
			// Copies only the first count entries; the slots after them are spare capacity.
			System.Array.Copy(items, 0, result, 0, count);
			return (result);
		}
		#endregion
	}
}
