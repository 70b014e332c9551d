/*
 * Represents a scope node that maps each CollectionNode to the set of rows it covers, all read
 * through one Parser. A scope tree can walk it either as a leaf or through its Left and Right
 * children. Contains combines regions built on the same parser by folding the other region's rows
 * into this one.
 */
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Template
{
    internal class CompositeRegion : INode, IEnumerable
    {
        Dictionary<CollectionNode, RowIndexSet> groups = new Dictionary<CollectionNode, RowIndexSet>();

        public IItemReader Parser { get; set; }
        public Dictionary<CollectionNode, RowIndexSet> Groups { get { return groups; } set { groups = value; } }

        public INode Left { get; set; }
        public INode Right { get; set; }
        public Workbook2 Kind { get; set; }

        public CompositeRegion(TableInfo ownerDataSource, CollectionNode column, int r)
        {
            this.Parser = ownerDataSource;
            RowIndexSet rs = new RowIndexSet();
            rs.Add(r);
            Groups.Add(column, rs);
        }

        public CompositeRegion(TableInfo ownerDataSource, CollectionNode column, RowIndexSet rs)
        {
            this.Parser = ownerDataSource;
            Groups.Add(column, rs);
        }

        /// <summary>
        /// Despite its name, this merges rather than tests. When other is a CompositeRegion with
        /// the same Parser, its rows are added into the matching groups of this region, or its
        /// group is adopted as a whole, and true is returned. Any other node leaves this region
        /// unchanged and yields false.
        /// </summary>
        public bool Contains(INode other)
        {
            CompositeRegion region = other as CompositeRegion;
            if (region != null && region.Parser == this.Parser)
            {
                foreach (var item in region.Groups)
                {
                    RowIndexSet rs;
                    if (Groups.TryGetValue(item.Key, out rs))
                    {
                        foreach (var item2 in item.Value)
                        {
                            rs.Add(item2);
                        }
                        continue;
                    }
                    Groups.Add(item.Key, item.Value);
                }
                return true;
            }
            return false;
        }

        public IEnumerator GetEnumerator()
        {
            if (this.Parser != null)
            {
                return new List<INode>() { this }.GetEnumerator();
            }
            else
            {
                List<INode> list = new List<INode>();
                if (Left != null)
                {
                    list.Add(Left);
                }
                if (Right != null)
                {
                    list.Add(Right);
                }
                return list.GetEnumerator();
            }
        }
    }
}
