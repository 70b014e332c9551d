/*
 * A plain data model for slicer definitions. SlicerData holds a SlicerItemList, whose Items is a
 * read-only list of SlicerDefinition, and each definition carries strings, IntegerValue fields and
 * a SlicerFilterFlag. The classes only store values: every getter returns what was last assigned,
 * and the string and list fields start null.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.AutoIo.Slicer
{
    internal class SlicerData
    {
        private SlicerItemList _data;

        public SlicerItemList Data
        {
            get => _data;
            set => _data = value;
        }

        public SlicerData()
        {
        }
    }

    internal class SlicerItemList
    {
        /// <summary>
        /// The IReadOnlyList interface offers no Add or Remove, so the list is changed by assigning
        /// a new one through the setter. It is null until that happens.
        /// </summary>
        private IReadOnlyList<SlicerDefinition> _items;

        public IReadOnlyList<SlicerDefinition> Items
        {
            get => _items;
            set => _items = value;
        }

        public SlicerItemList()
        {
        }
    }

    internal class SlicerDefinition
    {
        private string _name;
        private string _caption;
        private string _key;
        /// <summary>
        /// SortOrder and Extension are IntegerValue, while the remaining scalar fields are strings.
        /// </summary>
        private IntegerValue _sortOrder;
        private string _formula;
        private string _source;
        private string _comment;
        private IntegerValue _extension;
        private SlicerFilterFlag _filter;

        public string Name
        {
            get => _name;
            set => _name = value;
        }

        public string Caption
        {
            get => _caption;
            set => _caption = value;
        }

        public string Key
        {
            get => _key;
            set => _key = value;
        }

        public IntegerValue SortOrder
        {
            get => _sortOrder;
            set => _sortOrder = value;
        }

        public string Formula
        {
            get => _formula;
            set => _formula = value;
        }

        public string Source
        {
            get => _source;
            set => _source = value;
        }

        public string Comment
        {
            get => _comment;
            set => _comment = value;
        }

        public IntegerValue Extension
        {
            get => _extension;
            set => _extension = value;
        }

        public SlicerFilterFlag Filter
        {
            get => _filter;
            set => _filter = value;
        }

        public SlicerDefinition()
        {
        }
    }

    internal class SlicerFilterFlag
    {
        /// <summary>
        /// Nullable, so the flag has three states: true, false, or null when never set. This lets
        /// an unset flag be told apart from a false one.
        /// </summary>
        private bool? _enabled;

        public bool? Enabled
        {
            get => _enabled;
            set => _enabled = value;
        }

        public SlicerFilterFlag()
        {
        }
    }
}
