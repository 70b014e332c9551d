/*
 * A tree of data holders for a slicer cache. SlicerCacheRoot holds one SlicerCacheDefinition,
 * which groups a name and caption with levels, a data host and a selection. The levels and the
 * selection each wrap a read-only list of small records. The data host wraps a SlicerCacheDetails
 * that carries its own criteria list and sort-key list. No class checks its fields or links them
 * to another, so whatever fills the tree decides how the parts agree.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.AutoIo.SlicerCache
{
    internal class SlicerCacheRoot
    {
        /// <summary>
        /// Null until assigned; every parameterless constructor here leaves all fields at their
        /// defaults.
        /// </summary>
        private SlicerCacheDefinition _cache;

        public SlicerCacheDefinition Cache
        {
            get => _cache;
            set => _cache = value;
        }

        public SlicerCacheRoot()
        {
        }
    }

    internal class SlicerCacheDefinition
    {
        private string _name;
        private string _caption;
        private SlicerCacheLevels _levels;
        /// <summary>
        /// Details sit two steps down, Data.Data, because SlicerCacheDataHost adds one wrapper
        /// level around SlicerCacheDetails.
        /// </summary>
        private SlicerCacheDataHost _data;
        private SlicerCacheSelection _selection;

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

        public SlicerCacheLevels Levels
        {
            get => _levels;
            set => _levels = value;
        }

        public SlicerCacheDataHost Data
        {
            get => _data;
            set => _data = value;
        }

        public SlicerCacheSelection Selection
        {
            get => _selection;
            set => _selection = value;
        }

        public SlicerCacheDefinition()
        {
        }
    }

    internal class SlicerCacheLevels
    {
        /// <summary>
        /// Reached as SlicerCacheDefinition.Levels.Levels; the list is replaced only by assigning a
        /// new one through the setter.
        /// </summary>
        private IReadOnlyList<SlicerCacheLevel> _levels;

        public IReadOnlyList<SlicerCacheLevel> Levels
        {
            get => _levels;
            set => _levels = value;
        }

        public SlicerCacheLevels()
        {
        }
    }

    internal class SlicerCacheLevel
    {
        private IntegerValue _source;
        private string _text;

        public IntegerValue Source
        {
            get => _source;
            set => _source = value;
        }

        public string Text
        {
            get => _text;
            set => _text = value;
        }

        public SlicerCacheLevel()
        {
        }
    }

    internal class SlicerCacheDataHost
    {
        private SlicerCacheDetails _data;

        public SlicerCacheDetails Data
        {
            get => _data;
            set => _data = value;
        }

        public SlicerCacheDataHost()
        {
        }
    }

    /// <summary>
    /// Holds the detail strings of the cache together with its Criteria and Sort sub-objects; all
    /// of them are null until set.
    /// </summary>
    internal class SlicerCacheDetails
    {
        private IntegerValue _reference;
        private string _caption;
        private string _sourceName;
        private string _key;
        private string _filterText;
        private SlicerCacheCriteria _criteria;
        private SlicerCacheSortOrder _sort;

        public IntegerValue Reference
        {
            get => _reference;
            set => _reference = value;
        }

        public string Caption
        {
            get => _caption;
            set => _caption = value;
        }

        public string SourceName
        {
            get => _sourceName;
            set => _sourceName = value;
        }

        public string Key
        {
            get => _key;
            set => _key = value;
        }

        public string FilterText
        {
            get => _filterText;
            set => _filterText = value;
        }

        public SlicerCacheCriteria Criteria
        {
            get => _criteria;
            set => _criteria = value;
        }

        public SlicerCacheSortOrder Sort
        {
            get => _sort;
            set => _sort = value;
        }

        public SlicerCacheDetails()
        {
        }
    }

    /// <summary>
    /// Pairs an IntegerValue Owner with a read-only list of SlicerCacheEntry, each holding a Source
    /// value and a Name/Value string pair.
    /// </summary>
    internal class SlicerCacheCriteria
    {
        private IntegerValue _owner;
        /// <summary>
        /// Stays null until assigned, so code walking Criteria.Entries must check for null before
        /// enumerating.
        /// </summary>
        private IReadOnlyList<SlicerCacheEntry> _entries;

        public IntegerValue Owner
        {
            get => _owner;
            set => _owner = value;
        }

        public IReadOnlyList<SlicerCacheEntry> Entries
        {
            get => _entries;
            set => _entries = value;
        }

        public SlicerCacheCriteria()
        {
        }
    }

    internal class SlicerCacheEntry
    {
        private IntegerValue _source;
        private string _name;
        private string _value;

        public IntegerValue Source
        {
            get => _source;
            set => _source = value;
        }

        public string Name
        {
            get => _name;
            set => _name = value;
        }

        public string Value
        {
            get => _value;
            set => _value = value;
        }

        public SlicerCacheEntry()
        {
        }
    }

    internal class SlicerCacheSortOrder
    {
        /// <summary>
        /// The sort keys are kept in list order; each SlicerCacheSortKey carries only a Name.
        /// </summary>
        private IReadOnlyList<SlicerCacheSortKey> _keys;

        public IReadOnlyList<SlicerCacheSortKey> Keys
        {
            get => _keys;
            set => _keys = value;
        }

        public SlicerCacheSortOrder()
        {
        }
    }

    internal class SlicerCacheSortKey
    {
        private string _name;

        public string Name
        {
            get => _name;
            set => _name = value;
        }

        public SlicerCacheSortKey()
        {
        }
    }

    internal class SlicerCacheSelection
    {
        /// <summary>
        /// Each entry in this list carries its own Range and Marker references.
        /// </summary>
        private IReadOnlyList<SlicerCacheSelectionEntry> _selections;

        public IReadOnlyList<SlicerCacheSelectionEntry> Selections
        {
            get => _selections;
            set => _selections = value;
        }

        public SlicerCacheSelection()
        {
        }
    }

    internal class SlicerCacheSelectionEntry
    {
        /// <summary>
        /// Range and Marker are set independently, so either may be null in a given entry.
        /// </summary>
        private SlicerCacheRange _range;
        private SlicerCacheMarker _marker;

        public SlicerCacheRange Range
        {
            get => _range;
            set => _range = value;
        }

        public SlicerCacheMarker Marker
        {
            get => _marker;
            set => _marker = value;
        }

        public SlicerCacheSelectionEntry()
        {
        }
    }

    internal class SlicerCacheRange
    {
        /// <summary>
        /// Each bound is held twice, as an IntegerValue and as text. Nothing here keeps Start with
        /// StartText, or End with EndText, in agreement.
        /// </summary>
        private IntegerValue _start;
        private IntegerValue _end;
        private string _startText;
        private string _endText;

        public IntegerValue Start
        {
            get => _start;
            set => _start = value;
        }

        public IntegerValue End
        {
            get => _end;
            set => _end = value;
        }

        public string StartText
        {
            get => _startText;
            set => _startText = value;
        }

        public string EndText
        {
            get => _endText;
            set => _endText = value;
        }

        public SlicerCacheRange()
        {
        }
    }

    /// <summary>
    /// Has no members, so an instance carries information only by being present or null in
    /// SlicerCacheSelectionEntry.Marker.
    /// </summary>
    internal class SlicerCacheMarker
    {
        public SlicerCacheMarker()
        {
        }
    }
}
