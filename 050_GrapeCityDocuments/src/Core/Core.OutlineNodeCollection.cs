/*
 * Keeps the PDF outline (bookmark) tree in step with an in-memory tree of OutlineNode collections.
 * Load reads the root's sibling chain into Nodes, with OutlineNode.Load building each subtree. It
 * then rewrites First, Last and every Parent/Prev/Next link from collection order through
 * LinkNodes. SaveLinks does the same through WriteNodeLinks and also sets the Count entries, so
 * the collections, not the stored links, decide the order. CollectReachable works on raw
 * dictionaries instead, following every link key to gather each outline dictionary that can be
 * reached.
 */
using System.Collections.Generic;
using GrapeCity.Documents.Pdf.Spec;
using System;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Wrappers;
using GrapeCity.Documents.Pdf.Actions;
using System.Linq;

using GrapeCity.Documents.OpenType;
namespace GrapeCity.Documents.Core
{
    internal class OutlineRoot : PdfDictWrapper
    {
        /// <summary>
        /// Set through SetDocId, which pushes the same value down to every node in the tree.
        /// </summary>
        int _DocID;

        public readonly EldeRaDocument Document;

        public readonly OutlineNodeCollection Nodes;

		private OutlineRoot(EldeRaDocument doc, IPdfDict dict)
			: base(dict)
		{
            Document = doc;
			Nodes = new OutlineNodeCollection(this);
		}

        public OutlineRoot(EldeRaDocument doc)
            : this(doc, new PdfDictObject())
        {
        }

        internal static OutlineRoot Load(EldeRaDocument doc, IPdfDict dict)
        {
            var ld = new OutlineRoot(doc, dict);
            // Walks the sibling chain from First through Next. The loop stops on a missing Next or
            // on a return to a node already walked, so a circular chain ends after one pass.
            if (dict.TryGet<IPdfDict>(PdfName.Std.First, out var first, true))
            {
                var node = first;
                var seen = new HashSet<IPdfDict>();
                do
                {
                    var outlineNode = PdfResolveHelpers.ResolveObject<OutlineNode, IPdfDict>(doc, node, null, OutlineNode.Load);
                    // A node that already has an owning collection is skipped, so a dictionary met
                    // twice is added to the tree only once.
                    if (outlineNode != null && outlineNode.Owner == null)
                        ld.Nodes.Add(outlineNode);
                    node = node.Get<IPdfDict>(PdfName.Std.Next, true);
                } while (node != null && node != first && seen.Add(node));
            }
            // The stored First and Last are replaced with the loaded collection's ends, so entries
            // that pointed at skipped or unresolved dictionaries no longer count.
            if (ld.Nodes.Count > 0)
            {
                dict.SetSilent(PdfName.Std.First, ld.Nodes[0]);
                dict.SetSilent(PdfName.Std.Last, ld.Nodes[ld.Nodes.Count - 1]);
                LinkNodes(ld.Nodes, ld);
            }
            else
            {
                dict.SetSilent(PdfName.Std.First, null);
                dict.SetSilent(PdfName.Std.Last, null);
            }
            return ld;
        }

        /// <summary>
        /// The root is not given a merge target of its own; asking for one throws.
        /// </summary>
        private protected override PdfWrapperBase CreateMergeTarget(MergeDocumentsData data)
        {
            throw new InvalidOperationException();
        }

        internal override int DocID => _DocID;

        internal void SetDocId(int docID)
        {
            _DocID = docID;
            foreach (OutlineNode nd in Nodes)
            {
                nd.SetDocId(docID);
            }
        }

        //updates the dictionary + adds child outlines to the dictionary, if needed
        internal void SaveLinks()
        {
            int n = Nodes.Count;
            if (n > 0)
            {
                m_PdfObject.c(PdfName.Std.First, Nodes[0]);
                m_PdfObject.c(PdfName.Std.Last, Nodes[n - 1]);
                // Counts every node at every depth, whatever its Expanded state: two top nodes
                // where the first has three children give 5.
                int cnt = OutlineNodeCollection.CountNodes(Nodes);
                // The Count entry is written only when it differs from the stored value.
                if (cnt != m_PdfObject.GetInt(PdfName.Std.Count, 0))
                    m_PdfObject.SetInt(PdfName.Std.Count, cnt);
                WriteNodeLinks(Nodes, this);
            }
            else
            {
                // With no nodes left, every entry of the root dictionary is removed.
                m_PdfObject.Clear();
            }
        }

        /// <summary>
        /// Adds node to traversed, then follows Next, Prev, Parent, First and Last from it. The
        /// traversed set stops any dictionary from being entered twice, so cycles end. Next is
        /// walked only when prev is null, which means entry at a chain head or through a Prev,
        /// Parent, First or Last link.
        /// </summary>
        private static void _TraverseOutlineNode(IPdfDict node, IPdfDict parent, IPdfDict prev, HashSet<IPdfDict> traversed)
        {
            traversed.Add(node);

            // forward
            IPdfDict next;
            if (prev == null)
            {
                for (var last = node; last.TryGet<IPdfDict>(PdfName.Std.Next, out next, true) && next != node && !traversed.Contains(next); last = next)
                {
                    _TraverseOutlineNode(next, parent, last, traversed);
                }
            }

            // backward
            if (node.TryGet<IPdfDict>(PdfName.Std.Prev, out next, true)
                    && next != prev && next != node && !traversed.Contains(next))
            {
                _TraverseOutlineNode(next, parent, null, traversed);
            }
            if (node.TryGet<IPdfDict>(PdfName.Std.Parent, out next, true)
                && next != parent && next != node && !traversed.Contains(next))
            {
                _TraverseOutlineNode(next, null, null, traversed);
            }

            // children
            if (node.TryGet<IPdfDict>(PdfName.Std.First, out next, true) && !traversed.Contains(next))
            {
                // This loop goes down through repeated First links, passing the previous
                // dictionary as the parent.
                var last = node;
                do
                {
                    _TraverseOutlineNode(next, last, null, traversed);
                    last = next;
                } while (last.TryGet<IPdfDict>(PdfName.Std.First, out next, true) && next != node && !traversed.Contains(next));
            }
            if (node.TryGet<IPdfDict>(PdfName.Std.Last, out next, true) && !traversed.Contains(next))
            {
                _TraverseOutlineNode(next, node, null, traversed);
            }
        }

        /// <summary>
        /// Fills traversed with the outline dictionary and every dictionary reachable from its
        /// First or Last entry through any link key.
        /// </summary>
        internal static void CollectReachable(IPdfDict outline, HashSet<IPdfDict> traversed)
        {
            traversed.Add(outline);

            if (outline.TryGet<IPdfDict>(PdfName.Std.First, out var first, true))
            {
                _TraverseOutlineNode(first, outline, null, traversed);
            }
            if (outline.TryGet<IPdfDict>(PdfName.Std.Last, out var last, true)
                && !traversed.Contains(last))
            {
                _TraverseOutlineNode(last, outline, null, traversed);
            }
        }

        /// <summary>
        /// Sets links silently from collection order. For A, B, C, A has no Prev and Next B, and C
        /// has Prev B and no Next. A childless node keeps whatever First and Last it already had.
        /// </summary>
        internal static void LinkNodes(OutlineNodeCollection nodes, PdfDictWrapper parent)
        {
            int cnt = nodes.Count;
            for (int i = 0; i < cnt; i++)
            {
                var nd = nodes[i];
                nd.SetSilent(PdfName.Std.Parent, parent);
                nd.SetSilent(PdfName.Std.Prev, i == 0 ? null : nodes[i - 1]);
                nd.SetSilent(PdfName.Std.Next, i >= cnt - 1 ? null : nodes[i + 1]);
                if (nd.HasChildren)
                {
                    nd.SetSilent(PdfName.Std.First, nd.Children[0]);
                    nd.SetSilent(PdfName.Std.Last, nd.Children[nd.Children.Count - 1]);
                    LinkNodes(nd.Children, nd);
                }
            }
        }

        internal static void WriteNodeLinks(OutlineNodeCollection nodes, PdfDictWrapper parent)
        {
            int cnt = nodes.Count;
            for (int i = 0; i < cnt; i++)
            {
                var nd = nodes[i];
                nd.c(PdfName.Std.Parent, parent);
                nd.c(PdfName.Std.Prev, i == 0 ? null : nodes[i - 1]);
                nd.c(PdfName.Std.Next, i >= cnt - 1 ? null : nodes[i + 1]);
                if (nd.HasChildren)
                {
                    int cnt1 = nd.Children.Count;
                    nd.c(PdfName.Std.First, nd.Children[0]);
                    nd.c(PdfName.Std.Last, nd.Children[cnt1 - 1]);
                    // Count holds the number of direct children, made negative when the node is
                    // collapsed: three children of a collapsed node give -3.
                    int c = nd.Expanded ? cnt1 : -cnt1;
                    if (c != nd.GetInt(PdfName.Std.Count, 0))
                        nd.SetInt(PdfName.Std.Count, c);
                    WriteNodeLinks(nd.Children, nd);
                }
                else
                {
                    nd.c(PdfName.Std.First, null);
                    nd.c(PdfName.Std.Last, null);
                    // A childless node has its First and Last cleared and its Count entry removed.
                    nd.Remove(PdfName.Std.Count);
                }
            }
        }
    }
}
