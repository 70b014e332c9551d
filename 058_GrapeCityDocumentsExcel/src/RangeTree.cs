/*
 * Keeps TemplateCell extents as a tree in which each child's range lies inside its parent's, and
 * rejects partial overlaps. Add checks for an overlap and finds the innermost node containing the
 * new cell's top-left position. It then moves that node's children that the new extent contains
 * under the new node and attaches the new node. Find returns the innermost range containing a
 * cell's position, or null.
 */
using GrapeCity.Documents.Excel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel
{
    internal class RangeTree
    {
        public void Add(GrapeCity.Documents.Excel.TemplateCell cell)
        {
            // Nesting in either direction is allowed; only a partial overlap throws
            // ArgumentException naming both cells' addresses.
            GrapeCity.Documents.Excel.RangeNode intersecting = FindIntersecting(Root, cell);
            if (intersecting != null)
            {
                throw new ArgumentException("Range of cell " + AddressHelper.ToAddress(intersecting.Range.Row, intersecting.Range.Column) + " is intersect with range of cell " + AddressHelper.ToAddress(cell.Row, cell.Column));
            }
            RangeNode node = new RangeNode(cell);
            // Only the cell's top-left position is tested, not its whole extent. A null result
            // puts the cell directly under Root.
            RangeNode container = FindContainer(Root, cell);
            if (container == null)
            {
                container = Root;
            }
            foreach (GrapeCity.Documents.Excel.RangeNode child in container.Children)
            {
                if (cell.Extent.Contains(child.Range.Extent))
                {
                    node.Children.Add(child);
                }
            }
            // Children are removed in a second loop because removing from container.Children while
            // iterating it would throw.
            foreach (GrapeCity.Documents.Excel.RangeNode moved in node.Children)
            {
                container.Children.Remove(moved);
            }
            container.Children.Add(node);
        }

        public TemplateCell Find(TemplateCell cell)
        {
            GrapeCity.Documents.Excel.RangeNode container = FindContainer(Root, cell);
            if (container != null)
            {
                return container.Range;
            }
            return null;
        }

        /// <summary>
        /// Searches children before the node itself, so the innermost containing node wins. Meeting
        /// the cell's own node returns null for that branch, so a cell is never its own container.
        /// Example: root holding A over A1:D10, which holds B over B2:C5; a cell at C3 finds B.
        /// ContainsCell takes the column first.
        /// </summary>
        private RangeNode FindContainer(RangeNode node, TemplateCell cell)
        {
            if (node.Range == cell)
            {
                return null;
            }
            foreach (GrapeCity.Documents.Excel.RangeNode child in node.Children)
            {
                GrapeCity.Documents.Excel.RangeNode found = FindContainer(child, cell);
                if (found != null)
                {
                    return found;
                }
            }
            if (node.Range != null && node.Range.Extent.ContainsCell(cell.Column, cell.Row))
            {
                return node;
            }
            return null;
        }

        /// <summary>
        /// Returns the first node whose extent overlaps cell.Extent without either one containing
        /// the other. The root, whose Range is null, never matches.
        /// </summary>
        private GrapeCity.Documents.Excel.RangeNode FindIntersecting(GrapeCity.Documents.Excel.RangeNode node, GrapeCity.Documents.Excel.TemplateCell cell)
        {
            foreach (RangeNode child in node.Children)
            {
                RangeNode found = FindIntersecting(child, cell);
                if (found != null)
                {
                    return found;
                }
            }
            if (node.Range != null && node.Range.Extent.Intersects(cell.Extent) && !node.Range.Extent.Contains(cell.Extent) && !cell.Extent.Contains(node.Range.Extent))
            {
                return node;
            }
            return null;
        }

        public GrapeCity.Documents.Excel.RangeNode Root = new GrapeCity.Documents.Excel.RangeNode(null);
    }
}
