using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents a collection of tab stops.
    /// </summary>
    [Collection]
    public class TabStopCollection : FormattingBag, IReadOnlyList<TabStop>
    {
        internal TabStopCollection(IFormattingSource2 rangeState, string formattingKey) : base(rangeState, formattingKey)
        {
        }

        /// <summary>
        /// Cache of tab stop objects keyed by position; rebuilt against the store on every
        /// TabStopList read, so it may hold stale entries between reads.
        /// </summary>
        Dictionary<float, TabStop> _tabStops;


        /// <summary>
        /// Gets the number of TabStops in the collection.
        /// </summary>
        [ApiMember]
        public int Count
        {
            get { return TabStopList.Count; }
        }

        /// <summary>
        /// Gets the TabStop by position sorted order.
        /// </summary>
        /// <param name="index">Zero-based index.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">index</exception>
        /// <returns></returns>
        public TabStop this[int index]
        {
            // Sorts on every call, so each indexed read costs a full sort; index 0 is the tab stop
            // with the smallest position.
            get { return TabStopList.OrderBy(x => x.Position).ToList()[index]; }
        }

        /// <summary>
        /// Returns an enumerator that iterates through the TabStopCollection in order of the tab position.
        /// </summary>
        /// <returns>
        /// An enumerator that can be used to iterate through the collection.
        /// </returns>
        public IEnumerator<TabStop> GetEnumerator()
        {
            return TabStopList.OrderBy(x => x.Position).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Retrieves the TabStop for the specified position.
        /// </summary>
        /// <param name="position">The requested TabStop position.</param>
        /// <exception cref="System.InvalidOperationException">No TabStop exist at the specified position.</exception>
        /// <returns></returns>
        public TabStop this[float position]
        {
            get
            {
                // Exact float equality, so a position must match the stored value bit for bit;
                // First throws InvalidOperationException when nothing matches.
                return TabStopList.First(ts => ts.Position == position);
            }
        }

        /// <summary>
        /// Determines whether the TabStop exists at the specified position.
        /// </summary>
        /// <param name="position">The position to check.</param>
        /// <returns>
        /// true if a TabStop exists at the specified position; otherwise, false.
        /// </returns>
        public bool Contains(float position)
        {
            TabStop tabStop;
            // A default tab stop at this position also counts as present.
            return TryGetValue(position, out tabStop);
        }

        /// <summary>
        /// Gets the TabStop at the specified position.
        /// </summary>
        /// <param name="position">The position a TabStop is being requested for.</param>
        /// <param name="tabStop">The TabStop at the specified position when this method returns, if a TabStop was found.  Contains null otherwise. This parameter is passed uninitialized. </param>
        /// <returns>True if a TabStop was found. False otherwise.</returns>
        public bool TryGetValue(float position, out TabStop tabStop)
        {
            tabStop = TabStopList.FirstOrDefault(ts => ts.Position == position);
            return tabStop != null;
        }

        /// <summary>
        /// Adds a new TabStop at the specified position or replaces an existing TabStop.
        /// </summary>
        /// <param name="position">The position for tab stop in points.</param>		
        /// <returns>The TabStop that was added to the collection.</returns>
        public TabStop Add(float position)
        {
            TabStop tabStop;
            TryGetValue(position, out tabStop);
            // An existing custom tab stop is returned unchanged; a default one at the same
            // position falls through and is replaced by a custom one.
            if (tabStop != null && !tabStop.IsDefaultTabStop)
            {
                return tabStop;
            }

            EnsureTabStop(position);                       
            // Looked up again through TabStopList so the returned instance is the one held in the
            // cache.
            return this[position];
        }

        /// <summary>
        /// Adds a new TabStop at the specified position with the specified alignment or replaces an existing TabStop.
        /// </summary>
        /// <param name="position">The position for tab stop in points.</param>	
        /// <param name="alignment">TabStopAlignment for the tab stop.</param>
        /// <returns>The TabStop that was added to the collection.</returns>
        public TabStop Add(float position, TabStopAlignment alignment)
        {
            var tabStop = Add(position);
            tabStop.Alignment  = alignment;
            return tabStop;
        }

        /// <summary>
        /// Adds a new TabStop at the specified position with the specified alignment and leader string or replaces an existing TabStop.
        /// </summary>
        /// <param name="position">The position for tab stop in points.</param>	
        /// <param name="alignment">TabStopAlignment for the tab stop.</param>
        /// <param name="leader">TabStopLeader for the tab stop.</param>
        /// <returns>The TabStop that was added to the collection.</returns>
        public TabStop Add(float position, TabStopAlignment alignment, TabStopLeader leader)
        {
            var tabStop = Add(position, alignment);
            tabStop.Leader = leader;
            return tabStop;
        }

        /// <summary>
        /// Retrieves the adjacent TabStop after the specified position.
        /// </summary>
        /// <param name="position">The position to retrieve the following tab stop.</param>
        /// <returns>The TabStop that follows the specified position.</returns>
        public TabStop After(float position)
        {
            // Relies on TabStopList being sorted by position, so the first match is the nearest
            // tab stop to the right; null when none lies strictly after.
            return TabStopList.FirstOrDefault(ts => ts.Position > position);
        }

        /// <summary>
        /// Retrieves the adjacent TabStop before the specified position.
        /// </summary>
        /// <param name="position">The position to retrieve preceding tab stop.</param>
        /// <returns>The TabStop that precedes the specified position</returns>
        public TabStop Before(float position)
        {
            // Relies on the same ordering, so the last match is the nearest tab stop to the left;
            // null when none lies strictly before.
            return TabStopList.LastOrDefault(ts => ts.Position < position);
        }

        /// <summary>
        /// Removes all custom TabStops from the collection.
        /// </summary>
        public void Clear()
        {
            // Iterates over a snapshot because Delete changes the store that the enumerator
            // rebuilds from.
            foreach (var tab in this.ToArray())
            {
                if (!tab.IsDefaultTabStop)
                {
                    Delete(tab);
                }
            }
        }

        /// <summary>
        /// Removes the TabStop from the collection.
        /// </summary>
        /// <param name="tabStop">The TabStop to remove.</param>
        /// <exception cref="System.ArgumentException">Default tab stops cannot be removed.</exception>
        public void Delete(TabStop tabStop)
        {
            if (tabStop.IsDefaultTabStop)
            {
                throw new ArgumentException(LocalizedMessages.Message033);
            }

            // Removal works by clearing the tab stop's formatting; the next TabStopList read drops
            // it once its sub-table is empty.
            tabStop.ClearFormatting();
        }

        internal static string CollectionKey => "TabStops";

        internal TabStopCollection Create(IFormattingSource2 rangeState, string formattingKey)
        {
            var ret = new TabStopCollection(rangeState, formattingKey);
            // Copies this collection's formatting into the new range state before the copy is
            // used.
            CopyFormattingsTo(rangeState);
            return ret;
        }

        internal bool ContainsPosition(float position)
        {
            // Store keys use the invariant culture so that, for example, 36.5 always becomes
            // "36.5" and never "36,5".
            var key = ConcateKeys(RootKey, position.ToString(CultureInfo.InvariantCulture));
            return Store.DirectFormatting.ContainsKey(key);
        }

        internal TabStop EnsureTabStop(float position)
        {
            var key = ConcateKeys(RootKey, position.ToString(CultureInfo.InvariantCulture));


            // A key without a cached instance is removed and added again so the store entry and
            // the cache agree.
            if (Store.DirectFormatting.ContainsKey(key))
            {
                if (_tabStops != null && _tabStops.ContainsKey(position))
                    return _tabStops[position];
                Store.DirectFormatting.Remove(key);
                _tabStops?.Remove(position);
            }

            // The key must be added before CreateTabStopInstance, because IsDefaultTabStop is
            // derived from whether the key is in the table.
            Store.DirectFormatting.Add(key, null);

            var ts = CreateTabStopInstance(key, position);

            if (_tabStops == null)
                _tabStops = new Dictionary<float, TabStop>();

            _tabStops.Add(position, ts);

            return ts;
        }

        protected internal override string BaseKey => CollectionKey;

        /// <summary>
        /// A tab stop counts as default when its own key is absent from the table, so tab stops
        /// made by EnsureTabStop are never default.
        /// </summary>
        private TabStop CreateTabStopInstance(string key, float pos) => new TabStop(Store, RootKey, pos) { IsDefaultTabStop = !Store.DirectFormatting.ContainsKey(key) };

        List<TabStop> TabStopList
        {
            get
            {

                if (_tabStops == null)
                {
                    _tabStops = new Dictionary<float, TabStop>();
                }

                // Order matters: stale positions are dropped first, then positions present in the
                // store but not yet cached are added.
                RemoveUnusedTabStops();
                LoadUncachedTabStops();

                if (BrabeVelDocument.TestMode)
                {
                    // In test mode, cleared tab stops are hidden and the list is left in cache
                    // order, not sorted.
                    return _tabStops.Values.Where(x => !x.IsClear).ToList();
                }
                return _tabStops.Values.OrderBy(x => x.Position).ToList();
            }
        }

        private void RemoveUnusedTabStops()
        {

            foreach (var pos in _tabStops.Keys.ToArray())
            {
                var key = ConcateKeys(RootKey, pos.ToString(CultureInfo.InvariantCulture));
                // A position whose sub-table is empty has no formatting left, so it is no longer a
                // tab stop.
                if (Store.GetProperties(key).Count == 0)
                {
                    _tabStops.Remove(pos);
                }
            }
        }

        private void LoadUncachedTabStops()
        {
            foreach (var subKey in Store.GetProperties(RootKey).Keys)
            {
                float pos;
                // Child keys that do not parse as a float are skipped, so non-position entries
                // under the root key never become tab stops.
                if (float.TryParse(
                        GetChildKeyPart(subKey), 
                        NumberStyles.Float, 
                        CultureInfo.InvariantCulture, 
                        out pos) && 
                    !_tabStops.ContainsKey(pos))
                {
                    var key = ConcateKeys(RootKey, pos.ToString(CultureInfo.InvariantCulture));

                    var ts = CreateTabStopInstance(key, pos);

                    _tabStops.Add(pos, ts);
                }
            }
        }

    }
}
