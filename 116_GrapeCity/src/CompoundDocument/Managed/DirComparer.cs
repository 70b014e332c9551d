/*
 * Orders directory entries by name length first and only compares names, using the invariant
 * culture, when lengths are equal; so "ZZ" sorts before "AAA".
 */
namespace GrapeCity.CompoundDocument.Managed
{
    internal class DirComparer : System.Collections.IComparer
    {
        public int Compare(object x, object y)
        {
            DirectoryEntry dir1 = (DirectoryEntry)x;
            DirectoryEntry dir2 = (DirectoryEntry)y;
            if (dir1.Name.Length < dir2.Name.Length)
            {
                return -1;
            }
            if (dir1.Name.Length > dir2.Name.Length)
            {
                return 1;
            }
            return System.Collections.Comparer.DefaultInvariant.Compare(dir1.Name, dir2.Name);
        }
    }
}
