namespace GrapeCity.CompoundDocument.DorviNix
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    /// <summary>
    /// Turns the flat directory of a compound file into the tree of storages and streams, and back:
    /// the children of a storage stand in a binary search tree of siblings (ordered by name length,
    /// then by upper-case name) whose root is the storage's child link.
    /// </summary>
    internal static class RedBlackTreeHelper
    {
        /// <summary>
        /// Hangs every record reachable from <paramref name="root"/> under its parent storage;
        /// <paramref name="allRecords"/> is the directory, indexed by entry ID.
        /// </summary>
        public static void AddRange(CompoundStorageRecord root, List<CompoundStorageRecord> allRecords)
        {
            for (int i = 0; i < allRecords.Count; i++)
            {
                allRecords[i].Index = i;
            }

            var pending = new Stack<CompoundStorageRecord>();
            root.AddedToTree = true;
            pending.Push(root);
            while (pending.Count > 0)
            {
                CompoundStorageRecord parent = pending.Pop();
                var siblings = new Stack<int>();
                siblings.Push(parent.Child);
                while (siblings.Count > 0)
                {
                    int id = siblings.Pop();
                    if (id < 0)
                    {
                        continue;
                    }

                    if (id >= allRecords.Count || allRecords[id].AddedToTree)
                    {
                        // A link out of the directory, or a cycle.
                        throw new FileFormatException();
                    }

                    CompoundStorageRecord item = allRecords[id];
                    item.AddedToTree = true;
                    item.Parent = parent;
                    parent.Children.Add(item);
                    siblings.Push(item.RightSibling);
                    siblings.Push(item.LeftSibling);
                    if (item.ObjectType == FatObjectType.StorageObject)
                    {
                        pending.Push(item);
                    }
                }

                parent.Children.Sort(Compare);
            }
        }

        /// <summary>
        /// Lists <paramref name="root"/> and all records below it, root first, giving each its
        /// entry ID (its place in the list), its sibling links and its child link. Every node is
        /// black; the sibling trees are balanced, which keeps black heights within one.
        /// </summary>
        public static List<CompoundStorageRecord> DescendantsAndSelf(CompoundStorageRecord root)
        {
            var result = new List<CompoundStorageRecord>();
            root.Parent = null;
            root.LeftSibling = CompoundStorageRecord.NoStream;
            root.RightSibling = CompoundStorageRecord.NoStream;
            Add(result, root);
            for (int i = 0; i < result.Count; i++)
            {
                CompoundStorageRecord item = result[i];
                var children = new List<CompoundStorageRecord>(item.Children);
                children.Sort(Compare);
                foreach (CompoundStorageRecord child in children)
                {
                    child.Parent = item;
                    Add(result, child);
                }

                item.Child = Link(children, 0, children.Count);
            }

            return result;
        }

        private static void Add(List<CompoundStorageRecord> result, CompoundStorageRecord item)
        {
            item.Index = result.Count;
            item.TreeNodeColor = RedBlackColor.Black;
            item.AddedToTree = true;
            result.Add(item);
        }

        /// <summary>Links the sorted siblings [start, end) as a balanced tree; returns its root ID.</summary>
        private static int Link(List<CompoundStorageRecord> sorted, int start, int end)
        {
            if (start >= end)
            {
                return CompoundStorageRecord.NoStream;
            }

            int middle = (start + end) / 2;
            CompoundStorageRecord node = sorted[middle];
            node.LeftSibling = Link(sorted, start, middle);
            node.RightSibling = Link(sorted, middle + 1, end);
            return node.Index;
        }

        private static int Compare(CompoundStorageRecord x, CompoundStorageRecord y)
        {
            string a = x.Name ?? string.Empty;
            string b = y.Name ?? string.Empty;
            if (a.Length != b.Length)
            {
                return a.Length.CompareTo(b.Length);
            }

            return string.CompareOrdinal(a.ToUpperInvariant(), b.ToUpperInvariant());
        }
    }
}
