/*
 * Keeps an outline-style tree of OutlineNode objects in step with its PDF dictionary, whose First
 * and Last entries point at the top-level items and whose items are chained by Next, Prev and
 * Parent. Load reads the top-level Next chain into Nodes, then rewrites First, Last and every
 * Parent, Prev, Next, First and Last link from the collection order with LinkSiblings. WriteToDict
 * later writes the current tree back, adds Count values, and clears the dictionary when Nodes is
 * empty. CollectFirstAndLast separately gathers every dictionary reachable through these links
 * into a caller's set.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;
using static GrapeCity.Documents.Pdf.Spec.PdfName.Std;
using SC = System.Runtime.CompilerServices.SkipLocalsInitAttribute;
// ReSharper disable ConvertIfStatementToSwitchStatement
// ReSharper disable ConvertIfStatementToConditionalTernaryExpression
#pragma warning disable CA1068, CA2201, CA5359, CA1065, CA1045, CA2000, CA1806, CA1001
#pragma warning disable CA1305, CA1716, CA1862, CA1304, CA2225, CA1721, CA1725, CA1307
#pragma warning disable IDE0060, IDE0034, CS1591, CA1303, CA5361, CA1811, IDE0051
#pragma warning disable CA1002, CA1851, IDE0044, CA5394, CA1724, CA1812, CA1708, CA1822, IDE0053
namespace GrapeCity.Documents.OpenType
{
		internal partial class ObjectGraph:PdfDictWrapper
		{
			/// <summary>
			/// Returned by DocID and pushed to each top-level node by SetDocId; it stays zero until
			/// SetDocId is called.
			/// </summary>
			private
			int docId;
			public
			readonly EldeRaDocument document;
			public
			readonly OutlineNodeCollection Nodes;

			private
			ObjectGraph(EldeRaDocument document, IPdfDict dict)
			:
			base(dict)
			{
				this.document = document;
				Nodes = new OutlineNodeCollection(this);
			}

			public
			ObjectGraph(EldeRaDocument document)
			:
			this(document, new PdfDictObject())
			{
			}

			internal static
			ObjectGraph
			Load(EldeRaDocument document, IPdfDict dict)
			{
				ObjectGraph graph = new ObjectGraph(document, dict);

				// Walk the top-level First/Next chain, stopping when Next is missing or leads back
				// to an entry already walked.
				if(dict.TryGet(First, out IPdfDict first, true))
				{
					IPdfDict current = first;
					HashSet<IPdfDict> seen = new HashSet<IPdfDict>();

					// First never goes into seen, so the current != first test covers a return to
					// the head, while seen stops any other repeat; for A to B and back to A, the
					// loop wraps A and B and then stops.
					do
					{
						OutlineNode? node =
							PdfResolveHelpers.ResolveWrapperInline<OutlineNode, IPdfDict>(document, current
								, OutlineNode.FromPdfDict
							);

						// A node that already has an Owner is left out of Nodes.
						if(node != null && node.Owner == null)
						{
							graph.Nodes.Add(node);
						}

						current = current.Get<IPdfDict>(Next, true);
					}
					while(current !=null && current != first && seen.Add(current));
				}

				int count = graph.Nodes.Count;

				// The links are rebuilt from Nodes, so items that were skipped during the walk
				// drop out of the chain.
				if(count > 0)
				{
					dict.SetSilent(First, graph.Nodes[0]);

					dict.SetSilent(Last, graph.Nodes[count - 1]);
					LinkSiblings(graph.Nodes, graph);
				}
				else
				{
					dict.SetSilent(First, null);

					dict.SetSilent(Last, null);
				}

				return graph;
			}

			private protected override
			PdfWrapperBase
			CreateForMerge(MergeDocumentsData data)
			{
				// Merging a graph this way is not supported, and any call throws.
				throw new InvalidOperationException();
			}

			internal override
			int
			DocID
			{
				get
				{
					return docId;
				}
			}

			internal
			void
			SetDocId(int docId)
			{
				this.docId = docId;
				foreach(OutlineNode node in Nodes)
				{
					node.SetDocId(docId);
				}
			}

			internal
			void
			WriteToDict()
			{
				int count = Nodes.Count;

				if(count > 0)
				{
					m_PdfObject.SetIfDifferent(First, Nodes[0]);

					m_PdfObject.SetIfDifferent(Last, Nodes[count - 1]);

					// Count holds the total from CountAll, not only the top-level count, and it is
					// written only when it differs from the stored value, which reads as 0 when
					// absent.
					int total = OutlineNodeCollection.CountAll(Nodes);

					if(total != m_PdfObject.GetInt(PdfName.Std.Count, 0))
					{
						m_PdfObject.SetInt(PdfName.Std.Count, total);
					}

					WriteLinks(Nodes, this);
				}
				else
				{
					// With no items, every entry of the dictionary is removed, not only First,
					// Last and Count.
					m_PdfObject.Clear();
				}
			}

			/// <summary>
			/// Adds node to visited and recurses over its Next, Prev, Parent, First and Last links.
			/// previous is the item the caller came from along a Next chain, parent is the
			/// dictionary above, and links back to either are not followed. Only a call with
			/// previous null walks the Next chain, so items reached through that walk do not start
			/// walks of their own.
			/// </summary>
			private static
			void
			CollectLinked(IPdfDict node, IPdfDict? parent, IPdfDict? previous, HashSet<IPdfDict> visited)
			{
				visited.Add(node);

				if(previous == null)
				{
					for(IPdfDict current = node;;)
					{
						if(!current.TryGet(Next, out IPdfDict next, true))
						{
							break;
						}

						if(next == node)
						{
							break;
						}

						CollectLinked(next, parent, current, visited);
						current = next;
					}
				}

				if(node.TryGet(Prev, out IPdfDict prev, true) && prev != previous && prev != node && !visited.Contains(prev))
				{
					CollectLinked(prev, parent, null, visited);
				}

				if(node.TryGet(Parent, out IPdfDict owner, true) && owner != parent && owner != node && !visited.Contains(owner))
				{
					CollectLinked(owner, null, null, visited);
				}

				IPdfDict current2;

				// Descends through successive First entries, each step treating the item above as
				// parent, and stops when an item has no First or its First is node.
				if(node.TryGet(First, out IPdfDict child, true))
				{
					current2 = node;

					do
					{
						CollectLinked(child, current2, null, visited);
						current2 = child;

						if(!current2.TryGet(First, out child, true))
						{
							break;
						}

						if(child == node)
						{
							break;
						}
					}
					while(true);
				}

				if(node.TryGet(Last, out current2, true) && !visited.Contains(current2))
				{
					CollectLinked(current2, node, null, visited);
				}
			}

			internal static
			void
			CollectFirstAndLast(IPdfDict dict, HashSet<IPdfDict> visited)
			{
				// Starts from the root dictionary, and Last is walked only when the First walk did
				// not already reach it.
				visited.Add(dict);

				if(dict.TryGet(First, out IPdfDict first, true))
				{
					CollectLinked(first, dict, null, visited);
				}

				if(dict.TryGet(Last, out IPdfDict last, true) && !visited.Contains(last))
				{
					CollectLinked(last, dict, null, visited);
				}
			}

			internal static
			void
			LinkSiblings(OutlineNodeCollection nodes, PdfDictWrapper parent)
			{
				// Sets each link with SetSilent; for three items, index 0 gets Prev null and Next
				// item 1, index 2 gets Prev item 1 and Next null, and every item gets parent as
				// Parent.
				int count = nodes.Count;

				for(int index = 0;
					index < count;
					index++
				)
				{
					OutlineNode node = nodes[index];

					node.SetSilent(Parent, parent);

					node.SetSilent(Prev, index == 0 ? null : nodes[index - 1]);

					node.SetSilent(Next, index >= count - 1 ? null : nodes[index + 1]);

					if(node.HasChildren)
					{
						node.SetSilent(First, node.Children[0]);
						node.SetSilent(Last, node.Children[node.Children.Count - 1]);
						LinkSiblings(node.Children, node);
					}
				}
			}

			internal static
			void
			WriteLinks(OutlineNodeCollection nodes, PdfDictWrapper parent)
			{
				int count = nodes.Count;

				for(int index = 0;
					index < count;
					index++
				)
				{
					OutlineNode node = nodes[index];

					// Uses the same link layout as LinkSiblings but goes through SetIfDifferent,
					// and it also sets or removes Count.
					node.SetIfDifferent(Parent, parent);

					node.SetIfDifferent(Prev, index == 0 ? null : nodes[index - 1]);

					node.SetIfDifferent(Next, index >= count - 1 ? null : nodes[index + 1]);

					if(node.HasChildren)
					{
						int childCount = node.Children.Count;
						node.SetIfDifferent(First, node.Children[0]);
						node.SetIfDifferent(Last, node.Children[childCount - 1]);

						// Count is the number of direct children, negative when the node is
						// collapsed: three children give 3 when Expanded and -3 otherwise.
						int signedCount = node.Expanded ? childCount : -childCount;

						if(signedCount != node.GetInt(PdfName.Std.Count, 0))
						{
							node.SetInt(PdfName.Std.Count, signedCount);
						}

						WriteLinks(node.Children, node);
					}
					else
					{
						// A leaf loses First, Last and Count, so no child links remain from an
						// earlier state.
						node.SetIfDifferent(First, null);
						node.SetIfDifferent(Last, null);
						node.Remove(PdfName.Std.Count);
					}
				}
			}
		}
}
