/*
 * Holds two pivot field settings plus an arbitrary tag. Matches checks whether each given node is
 * its pair member's own node or one of that node's ancestors.
 */
using System;

namespace GrapeCity.Documents.Excel
{
    internal class ItemPair
    {
        private PivotFieldSettings first;
        private PivotFieldSettings second;
        private object tag;

        public ItemPair(PivotFieldSettings first, PivotFieldSettings second, object tag)
        {
            this.First = first;
            this.Second = second;
            this.Tag = tag;
        }

        public PivotFieldSettings First
        {
            get
            {
                return this.first;
            }

            set
            {
                this.first = value;
            }
        }

        public PivotFieldSettings Second
        {
            get
            {
                return this.second;
            }

            set
            {
                this.second = value;
            }
        }

        public object Tag
        {
            get
            {
                return this.tag;
            }

            set
            {
                this.tag = value;
            }
        }

        public bool Matches(PivotNode firstNode, PivotNode secondNode)
        {
            // Both sides must match, with First checked against firstNode and Second against
            // secondNode, never crosswise.
            return this.IsSelfOrDescendant(this.First.PivotField, firstNode) && this.IsSelfOrDescendant(this.Second.PivotField, secondNode);
        }

        private bool IsSelfOrDescendant(PivotNode node, PivotNode target)
        {
            // Compared with Equals, then retried on each Parent up to the top, so target matches
            // when it is the node itself or any of its ancestors.
            if (node.Equals(target))
            {
                return true;
            }

            return node.Parent != null && this.IsSelfOrDescendant(node.Parent, target);
        }
    }
}
