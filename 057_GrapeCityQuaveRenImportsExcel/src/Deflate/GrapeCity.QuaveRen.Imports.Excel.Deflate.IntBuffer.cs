/*
 * Collects ints in an array that starts at 16 slots and doubles when full, and ToArray copies out
 * exactly Count items.
 */
using System;
using GrapeCity.QuaveRen.Imports.Excel;

namespace GrapeCity.QuaveRen.Imports.Excel.Deflate
{
	internal class IntBuffer
	{
		private int[] items;
		private int count;

		public int Count
		{
			get
			{
				return count;
			}
		}

		public int this[int index]
		{
			get
			{
				return items[index];
			}
		}

		public IntBuffer()
		{
			items = new int[16];
		}

		/// <summary>
		/// Returns the index the value was stored at.
		/// </summary>
		public int Add(int value)
		{
			if (count == items.Length)
			{
				int[] grown = new int[count * 2];
				System.Array.Copy(items, 0, grown, 0, count);
				items = grown;
			}
			items[count] = value;
			return count++;
		}

		public int[] ToArray()
		{
			int[] result = new int[count];
			System.Array.Copy(items, 0, result, 0, count);
			return result;
		}
	}
}
