/*
 * Collects table directory entries and serializes them into one byte array of 16-byte records,
 * four 4-byte fields per entry written through Mot.SetULONG, after sorting the entries by tag.
 */
using System;
using System.Collections.Generic;

namespace DataDynamics.JaldaFen.Ttf
{
    internal class DirectoryBuilder
    {
        // Directory entry
		public sealed class DirEntry
		{
			public readonly uint Tag;
			/// <summary>
			/// CheckSum alone is writable, so it can be set after Add and before BuildTable.
			/// </summary>
			public uint CheckSum;
			public readonly uint Length;
			public readonly uint Offset;

			public DirEntry(uint tag, uint checkSum, uint offset, uint length)
			{
				Tag = tag;
				CheckSum = checkSum;
				Offset = offset;
				Length = length;
			}
		}

		readonly List<DirEntry> _dirList;

		public DirectoryBuilder()
		{
			_dirList = new List<DirEntry>();
		}

		/// <summary>
		/// BuildTable sorts the list in place, so an index taken before that call may point to a
		/// different entry afterwards.
		/// </summary>
		public DirEntry this[int index]
		{
			get
			{
				return _dirList[index];
			}
		}

		public void Add(uint tag, uint checkSum, uint offset, uint length)
		{
			var entry = new DirEntry(tag, checkSum, offset, length);
			_dirList.Add(entry);
		}

		static int CompareDirEntry(DirEntry entry1, DirEntry entry2)
		{
			// List.Sort is not stable, so entries with equal tags may come out in any order.
			return entry1.Tag.CompareTo(entry2.Tag);
		}

		public byte[] BuildTable()
		{
			// Sort by tag in ascending order
			_dirList.Sort(CompareDirEntry);

			// Build directory table
			var count = _dirList.Count;
			// An empty builder yields an empty array.
			var table = new byte[4 * 4 * count];
			var offset = 0;
			for (var i = 0; i < count; i++)
			{
				var entry = _dirList[i];

				// Write the table tag
				Mot.SetULONG(table, offset, entry.Tag);
				offset += 4;

				// Write the table's checkSum
				Mot.SetULONG(table, offset, entry.CheckSum);
				offset += 4;

				// Write the file offset
				Mot.SetULONG(table, offset, entry.Offset);
				offset += 4;

				// Write the table's length
				Mot.SetULONG(table, offset, entry.Length);
				offset += 4;
			}

			return table;
		}
    }
}
