/*
 * Abstract base for detail encodings that stores a group mode and an optional sort definition.
 * Item sorting and type-specific equality are left to subclasses.
 */
using DataVisualization.options;
using System.Collections.Generic;

namespace DataVisualization.models
{
    internal abstract class _DetailDefinition
    {
        private Group ___group;
        private _SortDefinition ___sortDefinition;
        public _DetailDefinition(Group group, _SortDefinition sortDefinition)
        {
            ___group = group;
            ___sortDefinition = sortDefinition;
        }

        public Group _group()
        {
            return ___group;
        }
        public abstract List<object> _sort(List<object> items);
        public _SortDefinition _sortDefinition()
        {
            return ___sortDefinition;
        }
        public abstract bool _equals(_DetailDefinition obj);
    }
}
