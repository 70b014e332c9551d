/*
 * Gathers a list of PivotItem2 series with SortGroup, SortRule and FilterRule lists and a title.
 * Clone builds a new SeriesSet, adds each element's own Clone result to all four lists in order,
 * then copies Title; since no member copy is used, any field added here has to be copied there by
 * hand.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    internal class SeriesSet
    {
        public List<PivotItem2> Series = new List<PivotItem2>();

        public List<SortGroup> Groups = new List<SortGroup>();

        public List<SortRule> Sorts = new List<SortRule>();
        public List<FilterRule> Filters = new List<FilterRule>();

        public string Title;

        public SeriesSet Clone()
        {
            SeriesSet clone = new SeriesSet();
            foreach (var item in Series)
            {
                clone.Series.Add(item.Clone());
            }
            foreach (var item in Groups)
            {
                clone.Groups.Add(item.Clone());
            }
            foreach (var item in Sorts)
            {
                clone.Sorts.Add(item.Clone());
            }
            foreach (var item in Filters)
            {
                clone.Filters.Add(item.Clone());
            }
            clone.Title = Title;
            return clone;
        }
    }
}
