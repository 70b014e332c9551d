/*
 * Holds a list of integer groups. Clone builds a new outer list and copies each inner list, so no
 * group is shared with the original.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    internal class GroupSet
    {
        public List<List<int>> Groups = new List<List<int>>();

        public GroupSet Clone()
        {
            GroupSet clone = new GroupSet();
            foreach (var item in Groups)
            {
                List<int> copy=new List<int>(item);
                clone.Groups.Add(copy);
            }
            return clone;
        }
    }
}
