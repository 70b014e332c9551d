/*
 * Orders directory entries for sorting and tree insertion: a shorter name sorts first, and names
 * of equal length compare culture-invariantly.
 */
using System.Collections;

namespace GrapeCity.CompoundDocument.Managed
{
	internal class DirComparer : IComparer 
	{
		public int Compare(object x, object y) 
		{
			DirectoryEntry x1 = (DirectoryEntry) x;
			DirectoryEntry y1 = (DirectoryEntry) y;

			if (x1.Name.Length < y1.Name.Length)
				return -1;
			else if (x1.Name.Length > y1.Name.Length)
				return 1;
			else
				return Comparer.DefaultInvariant.Compare(x1.Name, y1.Name);
		}
	}
}
