/*
 * Works out a template cell's Bindings, a list of paths made of key/count pairs, from the cell's
 * left and right parents. ResolveData chooses a case by which parents exist and are not Root. With
 * no such parent the cell gets an empty list. With one, that parent is resolved first if needed
 * and then copied through CopyBindings. With two, MergeBindings joins them by walking the shorter
 * list and, for each path, binary-searching the longer one through FillIndexes and FindMatches.
 */
using GrapeCity.Documents.Excel;
using System;
using System.Linq;

namespace GrapeCity.Documents.Excel
{
    internal static class RangeDataResolver
    {
        /// <summary>
        /// Recursion climbs only through single-parent chains whose parents have neither Bindings
        /// nor a Key. When both parents exist, their Bindings are used as they stand, so an
        /// unresolved parent counts as null in MergeBindings.
        /// </summary>
        public static void ResolveData(GrapeCity.Documents.Excel.TemplateCell cell)
        {
            string spaceExtBlock = cell.Key;
            if (cell.LeftParent == null || cell.LeftParent.TemplateKind == GrapeCity.Documents.Excel.ExpressionKind.Root)
            {
                if (cell.RightParent == null || cell.RightParent.TemplateKind == GrapeCity.Documents.Excel.ExpressionKind.Root)
                {
                    // Bindings that already exist are kept. Only a null list is replaced by an
                    // empty one, so EvaluateFromSource sees a non-null list and aggregates instead
                    // of returning null.
                    if (cell.Bindings == null)
                    {
                        cell.Bindings = new GrapeCity.Documents.Excel.BindingPathList();
                    }
                    return;
                }

                // A parent that has a Key is not resolved here even when its Bindings are null;
                // CopyBindings then returns without touching the cell.
                if (cell.RightParent.Bindings == null && cell.RightParent.Key == null)
                {
                    RangeDataResolver.ResolveData(cell.RightParent);
                }

                RangeDataResolver.CopyBindings(cell, cell.RightParent.Bindings, spaceExtBlock);
                return;
            }

            if (cell.RightParent == null || cell.RightParent.TemplateKind == GrapeCity.Documents.Excel.ExpressionKind.Root)
            {
                if (cell.LeftParent.Bindings == null && cell.LeftParent.Key == null)
                {
                    RangeDataResolver.ResolveData(cell.LeftParent);
                }

                RangeDataResolver.CopyBindings(cell, cell.LeftParent.Bindings, spaceExtBlock);
                return;
            }
            else
            {
                RangeDataResolver.MergeBindings(cell, cell.LeftParent.Bindings, cell.RightParent.Bindings, spaceExtBlock);
            }
        }

        /// <summary>
        /// Copies source paths into cell.Bindings: whole when key is null, otherwise filtered to
        /// the key's prefixes. Filtered paths are appended to whatever list the cell already holds,
        /// and a path that keeps no pair is dropped.
        /// </summary>
        private static void CopyBindings(GrapeCity.Documents.Excel.TemplateCell cell, GrapeCity.Documents.Excel.BindingPathList source, string key)
        {
            if (source == null)
            {
                return;
            }
            if (cell.Bindings == null)
            {
                if (key == null)
                {
                    cell.Bindings = source.Clone();
                    return;
                }
                else
                {
                    cell.Bindings = new GrapeCity.Documents.Excel.BindingPathList();
                }
            }
            // With a null key, an existing list is replaced by a clone of the source rather than
            // extended.
            if (key == null)
            {
                cell.Bindings = source.Clone();
                return;
            }
            // Example: if GetPrefixes returns A and B and a source path holds (A,2),(C,5),(B,1),
            // the filtered path is (A,2),(B,1). Pairs follow the order of the prefixes, not the
            // order of the path.
            var prefixes = GrapeCity.Documents.Excel.PathCache.GetPrefixes(key);
            foreach (GrapeCity.Documents.Excel.BindingPath path in source)
            {
                GrapeCity.Documents.Excel.BindingPath filtered = new GrapeCity.Documents.Excel.BindingPath();
                foreach (object item in prefixes)
                {
                    string prefix = (string)item;
                    // -1 marks a prefix missing from the path, so a pair with count 0 is still
                    // kept.
                    int count = -1;
                    foreach (GrapeCity.Documents.Excel.KeyCountPair pair in path)
                    {
                        if (string.Equals(pair.Key, prefix, StringComparison.Ordinal))
                        {
                            count = pair.Count;
                            break;
                        }
                    }
                    if (count >= 0)
                    {
                        filtered.Add(new GrapeCity.Documents.Excel.KeyCountPair(prefix, count));
                    }
                }
                if (filtered.Count > 0)
                {
                    cell.Bindings.Add(filtered);
                }
            }
        }

        /// <summary>
        /// Builds a new list on the cell from both parent lists. If either side is null, the other
        /// is copied with the same key filter instead. Otherwise each path of the shorter list adds
        /// at most one merged path.
        /// </summary>
        private static void MergeBindings(GrapeCity.Documents.Excel.TemplateCell cell, GrapeCity.Documents.Excel.BindingPathList left, GrapeCity.Documents.Excel.BindingPathList right, string key)
        {
            if (left == null)
            {
                if (right == null)
                {
                    return;
                }
                else
                {
                    RangeDataResolver.CopyBindings(cell, right, key);
                    return;
                }
            }

            if (right == null)
            {
                RangeDataResolver.CopyBindings(cell, left, key);
                return;
            }

            GrapeCity.Documents.Excel.BindingPathList merged = new GrapeCity.Documents.Excel.BindingPathList();
            cell.Bindings = merged;

            // For a function cell, the prefixes come from the template's key instead of the key
            // passed in.
            if (cell.TemplateKind == GrapeCity.Documents.Excel.ExpressionKind.Function)
            {
                key = cell.Template.Key;
            }

            string[] keys = GrapeCity.Documents.Excel.PathCache.GetPrefixes(key);
            int keyCount = keys.Length;

            // After the swap the outer loop runs over the list with fewer paths and the binary
            // search runs over the longer one. On a tie the order stays as given. The search
            // narrows on the count at the sort key, so it relies on the longer list being in
            // ascending order of that count.
            if (left.Count > right.Count)
            {
                GrapeCity.Documents.Excel.BindingPathList swap = right;
                right = left;
                left = swap;
            }

            // The buffer holds one count per prefix for the current outer path and is overwritten
            // by FillIndexes on each pass.
            int[] buffer = GrapeCity.Documents.Excel.PathCache.RentIntBuffer(keyCount);
            bool mismatched = false;
            // start never decreases across outer paths. Each search begins at or after the last
            // candidate that matched or narrowed the range.
            int start = 0;
            for (int index = 0; index < left.Count; index++)
            {
                GrapeCity.Documents.Excel.BindingPath path = left[index];
                int firstIndex = RangeDataResolver.FillIndexes(keys, keyCount, buffer, path);
                FindMatches(right, merged, keys, keyCount, buffer, ref mismatched, ref start, firstIndex);
            }

            GrapeCity.Documents.Excel.PathCache.ReturnIntBuffer(buffer);

            // Null, unlike an empty list, means some key conflicted and nothing merged;
            // EvaluateFromSource then returns null.
            if (mismatched && merged.Count == 0)
            {
                cell.Bindings = null;
            }
        }

        /// <summary>
        /// Fills indexes with the path's count for each prefix, or -1 where the prefix is missing,
        /// and returns the position of the first prefix found, or -1 when none is found. Example:
        /// prefixes A, B, C and path (B,4),(C,0) give [-1,4,0] and return 1.
        /// </summary>
        private static int FillIndexes(string[] keys, int keyCount, int[] indexes, GrapeCity.Documents.Excel.BindingPath path)
        {
            int firstIndex = -1;
            for (int index = 0; index < keyCount; index++)
            {
                string key = keys[index];
                int value = -1;
                foreach (GrapeCity.Documents.Excel.KeyCountPair pair in path)
                {
                    if (pair.Key == key)
                    {
                        value = pair.Count;
                        if (firstIndex >= 0)
                        {
                            break;
                        }
                        firstIndex = index;
                        break;
                    }
                }
                indexes[index] = value;
            }
            return firstIndex;
        }

        /// <summary>
        /// Binary-searches candidates from start onward for one path that fits the left counts in
        /// indexes. Keys are compared in prefix order. A key present on both sides must have equal
        /// counts, and a key present on one side is taken from that side. The first candidate that
        /// fits is added to target and ends the search.
        /// </summary>
        private static void FindMatches(GrapeCity.Documents.Excel.BindingPathList candidates, GrapeCity.Documents.Excel.BindingPathList target, string[] keys, int keyCount, int[] indexes, ref bool mismatched, ref int start, int sortIndex)
        {
            int low = start;
            int high = candidates.Count - 1;
            while (low <= high)
            {
                int mid = (low + high) / 2;
                GrapeCity.Documents.Excel.BindingPath candidate = candidates[mid];

                GrapeCity.Documents.Excel.BindingPath match = null;
                // Once a key is found on only one side, later keys are read from that side alone.
                // Example: prefixes A, B, C, left counts [2,-1,7] and candidate (A,2),(B,3),(C,9)
                // give (A,2),(B,3),(C,9); the left count 7 for C is never compared.
                bool useLeft = true;
                bool useRight = true;
                for (int index = 0; index < keyCount; index++)
                {
                    string key = keys[index];

                    bool hasLeft = false;
                    bool hasRight = false;
                    int leftValue = -1;
                    int rightValue = -1;
                    if (useLeft)
                    {
                        leftValue = indexes[index];
                        if (leftValue >= 0)
                        {
                            hasLeft = true;
                        }
                    }

                    if (useRight)
                    {
                        foreach (GrapeCity.Documents.Excel.KeyCountPair pair in candidate)
                        {
                            if (pair.Key == key)
                            {
                                rightValue = pair.Count;
                                hasRight = true;
                                break;
                            }
                        }
                    }

                    if (hasLeft)
                    {
                        if (hasRight)
                        {
                            if (leftValue == rightValue)
                            {
                                if (match == null)
                                {
                                    match = new GrapeCity.Documents.Excel.BindingPath();
                                }
                                match.Add(new GrapeCity.Documents.Excel.KeyCountPair(key, leftValue));
                                // Moving start past this candidate makes the next outer path
                                // search only the candidates after it.
                                start = mid + 1;
                            }
                            else
                            {
                                // A conflict drops any partial match and sets mismatched, which
                                // MergeBindings uses to return null when nothing merged at all.
                                mismatched = true;
                                match = null;
                                // Only a conflict on the ordering key can narrow the search. A
                                // conflict on any other key ends the search for this path.
                                if (index == sortIndex)
                                {
                                    if (leftValue < rightValue)
                                    {
                                        high = mid - 1;
                                    }
                                    else
                                    {
                                        low = mid + 1;
                                    }
                                }
                                else
                                {
                                    high = low - 1;
                                }
                                // The next search begins at the narrowed lower bound.
                                start = low;
                                break;
                            }
                        }
                        else
                        {
                            useRight = false;
                            if (match == null)
                            {
                                match = new GrapeCity.Documents.Excel.BindingPath();
                            }
                            match.Add(new GrapeCity.Documents.Excel.KeyCountPair(key, leftValue));
                            start = mid + 1;
                        }
                    }
                    else if (hasRight)
                    {
                        useLeft = false;
                        if (match == null)
                        {
                            match = new GrapeCity.Documents.Excel.BindingPath();
                        }
                        match.Add(new GrapeCity.Documents.Excel.KeyCountPair(key, rightValue));
                        start = mid + 1;
                    }
                }

                if (match != null)
                {
                    target.Add(match);
                    break;
                }
                else if (sortIndex < 0)
                {
                    // Without a sort key the range cannot be narrowed, so a candidate that gives
                    // no match ends the search.
                    break;
                }
            }
        }
    }
}
