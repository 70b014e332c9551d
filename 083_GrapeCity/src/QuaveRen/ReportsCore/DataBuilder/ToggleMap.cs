using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen.ReportsCore.DataBuilder
{
    /// <summary>
    /// Object responsible for storing information about hidden items
    /// </summary>
    internal class ToggleMap
    {
        /// <summary>
        /// Matrix members are matched by their definitions and all other keys by reference, so a
        /// rebuilt but equal matrix member finds the same entry.
        /// </summary>
        private readonly IDictionary<object, Item> _toggleMap = new Dictionary<object, Item>(new ToggleMapComparer());
        private readonly HashSet<Guid> _pageReportsGuids = new HashSet<Guid>();

        struct Item
        {
            public readonly string ToggleName;
            public readonly int ScopeDistance;
            // index of container within parent group
            public readonly int ParentIndex;

            public Item(string toggleName, int scopeDistance, int parentIndex)
            {
                ToggleName = toggleName;
                ScopeDistance = scopeDistance;
                ParentIndex = parentIndex;
            }
        }

        /// <summary>
        /// Creates a dedicated comparer for matrix members for comparison of their definitions, for other objects leave the default comparer
        /// </summary>
        class ToggleMapComparer : IEqualityComparer<object>
        {
            bool IEqualityComparer<object>.Equals(object x, object y)
            {
                // Value comparison applies only when both sides are matrix members; a mixed pair
                // falls back to reference equality and is never equal.
                if (x is MatrixMember && y is MatrixMember)
                {
                    MatrixMember xA = (MatrixMember)x;
                    MatrixMember yA = (MatrixMember)y;
                    return MatrixMember.EqualityComparer.Equals(xA, yA);
                }
                return object.ReferenceEquals(x, y);
            }

            /// <summary>
            /// Must agree with Equals: equal matrix members need equal hashes, or lookups through
            /// the dictionary would miss them.
            /// </summary>
            public int GetHashCode(object obj)
            {
                MatrixMember mm = obj as MatrixMember;
                if (mm != null)
                    return MatrixMember.EqualityComparer.GetHashCode(mm);
                else
                    return obj.GetHashCode();
            }
        }

        /// <summary>
        /// Scans every entry, so the cost grows with the map size; names match ignoring case,
        /// unlike the report names in ReportStore.
        /// </summary>
        public bool IsToggle(string itemName) => 
            _toggleMap.Values.Any(t => string.Equals(t.ToggleName, itemName, StringComparison.InvariantCultureIgnoreCase));
            
        /// <summary>
        /// Adds a toggle item to the page report
        /// </summary>
        /// <param name="definition">Definition of the element</param>
        /// <param name="toggleName">Name of toggle item</param>
        /// <param name="steps">Depth of the element from zero-scope</param>
        /// <param name="pageReportGuid">Guid of the page report</param>
        public void AddToggleItem(object definition, string toggleName, int steps, Guid pageReportGuid, int parentIndex = 0)
        {
            // Registering the same definition again replaces its previous depth and parent index.
            _toggleMap[definition] = new Item(toggleName, steps, parentIndex);
            // The guid is recorded so that Fork can tell whether this map already holds the
            // report's items.
            if (!_pageReportsGuids.Contains(pageReportGuid))
                _pageReportsGuids.Add(pageReportGuid);
        }

        /// <summary>
        /// Get the depth of the element
        /// </summary>
        /// <param name="definition">Definition of the element</param>
        /// <param name="steps">Depth of the element from zero-scope</param>
        /// <returns>True element was found</returns>
        public bool TryGetValue(object definition, out int steps)
        {
            // The value -1 is returned when the definition is not found, so callers must check the
            // result before using steps.
            steps = -1;
            Item item;
            if (_toggleMap.TryGetValue(definition, out item))
            {
                steps = item.ScopeDistance;
                return true;
            }
            return false;
        }

        public bool TryGetValue(object definition, out int steps, out int parentIndex)
        {
            // Both outputs are -1 on a miss; a found item created without a parent index reports
            // 0.
            steps = -1;
            parentIndex = -1;
            Item item;
            if (_toggleMap.TryGetValue(definition, out item))
            {
                steps = item.ScopeDistance;
                parentIndex = item.ParentIndex;
                return true;
            }
            return false;
        }

        internal bool PageReportExists(Guid pageReportGuid) => _pageReportsGuids.Contains(pageReportGuid);
    }
}
