/*
 * Builds a tree of template nodes from tags added one at a time in document order. Add keeps every
 * node in a pending linked list, inserts implicit range starts for dotted keys that have no
 * enclosing open range, and pairs each end tag with its start, first closing any implicit ranges
 * left open inside. Finish closes what is still open, assigns parents, children and roots, then
 * reports every node to the release listeners. Roots can be read only after Finish, and Add is
 * refused after it; node listeners are notified of detach and disconnect while nodes are added.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Core
{
	internal class TemplateTree
	{
		/// <summary>
		/// Holds nodes in document order, including the implicit starts and ends this class
		/// inserts. Finish clears it.
		/// </summary>
		private LinkedList<TemplateNode> pending;

		private List<TemplateNode> roots;

		private TemplateScope2 scope;

		private List<IRangeDetachable> nodeListeners;

		private List<IRangeAttachable> releaseListeners;

		private RangeTemplateManager rangeManager;

		/// <summary>
		/// Set at the start of Finish, so BuildHierarchy can already read Roots and any later Add
		/// call throws.
		/// </summary>
		private bool finished;

		/// <summary>
		/// Throws until Finish has run. The list is created lazily, so it stays empty when nothing
		/// was pending.
		/// </summary>
		public List<TemplateNode> Roots
		{
			get
			{
				if (!finished)
				{
					throw new InvalidOperationException(string.Format(LocalizedMessages.Label035, "FinalizeCollections", "Roots"));
				}
				if (roots == null)
				{
					roots = new List<TemplateNode>();
				}
				return roots;
			}
		}

		public TemplateTree(RangeTemplateManager manager)
		{
			pending = new LinkedList<TemplateNode>();
			scope = new TemplateScope2();
			rangeManager = manager;
			nodeListeners = new List<IRangeDetachable>();
			releaseListeners = new List<IRangeAttachable>();
		}

		public void AddNodeListener(IRangeDetachable listener)
		{
			nodeListeners.Add(listener);
		}

		public void AddReleaseListener(IRangeAttachable listener)
		{
			releaseListeners.Add(listener);
		}

		public void Add(TemplateNode node)
		{
			if (finished)
			{
				throw new InvalidOperationException(ErrorMessages.ForNode(node, LocalizedMessages.Label036));
			}
			// Backward marks a node that came through Add. InsertRangeStarts does not set it, and
			// TryCloseRange throws only for open ranges marked Backward.
			node.Scope = Direction.Backward;
			NotifyDetach(node);
			// Read before the node is processed, so implicit starts around a range tag take the
			// scope's earlier copy mode, while those around a value take the value's own copy
			// mode.
			GrapeCity.Documents.Word.TemplateCopyModeEnum copyMode = scope.CopyMode;
			LinkedListNode<TemplateNode> listNode = pending.AddLast(node);
			switch (node.Type)
			{
				case GrapeCity.Documents.Word.TemplateType.Range:
					scope.Process(node);
					AddImplicitRanges(listNode, pending, copyMode);
					break;
				case GrapeCity.Documents.Word.TemplateType.Value:
					scope.Process(node);
					AddImplicitRanges(listNode, pending, node.CopyMode);
					break;
				case GrapeCity.Documents.Word.TemplateType.End:
					{
						var valueTuple = FindRangeStart(listNode);
						LinkedListNode<TemplateNode> start = valueTuple.Item1;
						LinkedListNode<TemplateNode> end = valueTuple.Item2;
						NotifyDisconnect(start.Value, end.Value);
						// When the start is directly before the end, nothing lies between them.
						// Otherwise, implicit ranges opened inside are closed first so that their
						// ends fall before this end tag.
						if (object.ReferenceEquals(start, end.Previous))
						{
							scope.Process(node);
						}
						else
						{
							CloseRangesBetween(start, end);
							scope.Process(node);
						}
						break;
					}
				default:
					throw new InvalidOperationException();
			}
		}

		public void Finish()
		{
			if (finished)
			{
				throw new InvalidOperationException(LocalizedMessages.Label037);
			}
			// Must be set before BuildHierarchy, because Roots throws while it is false.
			finished = true;
			if (!pending.Any())
			{
				return;
			}
			// Closing the remaining ranges must come first, so that every range has an end node
			// for BuildHierarchy to pop.
			CloseRemainingRanges(pending);
			BuildHierarchy();
			AttachAll(pending);
			pending.Clear();
		}

		private void AttachAll(LinkedList<TemplateNode> nodes)
		{
			if (!nodes.Any())
			{
				return;
			}
			for (LinkedListNode<TemplateNode> linkedListNode = nodes.First; linkedListNode != null; linkedListNode = linkedListNode.Next)
			{
				TemplateNode value = linkedListNode.Value;
				NotifyAttach(value);
			}
		}

		private void BuildHierarchy()
		{
			// A stack of ranges that have been opened but not yet ended, while walking the pending
			// list in order.
			LinkedList<TemplateNode> openRanges = new LinkedList<TemplateNode>();
			foreach (TemplateNode item in pending)
			{
				switch (item.Type)
				{
					case GrapeCity.Documents.Word.TemplateType.Value:
						// A value's Parent comes from its key, but its child link and GroupId are
						// set from the innermost open range, regardless of which range FindParent
						// picked.
						item.Parent = FindParent(openRanges, item);
						if (openRanges.Any())
						{
							openRanges.Last.Value.AddChild(item);
							item.GroupId = openRanges.Last.Value.Id;
						}
						continue;
					case GrapeCity.Documents.Word.TemplateType.Range:
						openRanges.AddLast(item);
						item.Parent = FindParent(openRanges, item);
						rangeManager.Bind(item);
						continue;
					case GrapeCity.Documents.Word.TemplateType.End:
						rangeManager.RemoveName(item);
						if (openRanges.Count == 1)
						{
							// A range whose end arrives while it is the only open range has no
							// enclosing range, so it becomes a root.
							Roots.Add(openRanges.First.Value);
						}
						openRanges.RemoveLast();
						continue;
				}
				throw new InvalidOperationException();
			}
		}

		private static TemplateNode FindParent(LinkedList<TemplateNode> openRanges, TemplateNode node)
		{
			// Markers of a non-Normal kind get no parent. With a formatting override, the whole
			// expression names the parent first and the dotted prefix is the fallback; without
			// one, only the prefix is used. An empty key (no dot) means no parent, and a key with
			// no matching open range throws.
			if (node.HasFormattingOverride() && node.Formatting.Kind != MarkerKind.Normal)
			{
				return null;
			}
			string text = (node.HasFormattingOverride() ? node.Expression : GetParentKey(node));
			if (text == "")
			{
				return null;
			}
			TemplateNode parent = FindOpenRange(openRanges, text);
			if (parent == null && node.HasFormattingOverride())
			{
				text = GetParentKey(node);
				parent = FindOpenRange(openRanges, text);
			}
			if (parent != null)
			{
				return parent;
			}
			throw new GrapeCity.Documents.Word.InvalidTemplateStructureException(ErrorMessages.ForNode(node, string.Format(LocalizedMessages.Label038, text)));
		}

		private static TemplateNode FindOpenRange(LinkedList<TemplateNode> openRanges, string key)
		{
			// Searches from the innermost open range outward, so the nearest range with that
			// expression wins.
			LinkedListNode<TemplateNode> linkedListNode = openRanges.Last;
			while (linkedListNode != null)
			{
				TemplateNode value = linkedListNode.Value;
				linkedListNode = linkedListNode.Previous;
				if (value.Type == GrapeCity.Documents.Word.TemplateType.Range && value.Expression == key)
				{
					return value;
				}
			}
			return null;
		}

		private void CloseRangesBetween(LinkedListNode<TemplateNode> start, LinkedListNode<TemplateNode> end)
		{
			// Each pass closes one implicit range between start and the end tag, and the loop
			// stops when none is left.
			do
			{
			}
			while (TryCloseRange(start, end.Previous));
		}

		private void CloseRemainingRanges(LinkedList<TemplateNode> nodes)
		{
			// A null stop makes the whole list eligible, and nodes.Last is read again on each
			// pass.
			do
			{
			}
			while (TryCloseRange(null, nodes.Last));
		}

		private void NotifyDetach(TemplateNode node)
		{
			foreach (IRangeDetachable item in nodeListeners)
			{
				item.Detach(node);
			}
		}

		private void NotifyDisconnect(TemplateNode start, TemplateNode end)
		{
			foreach (IRangeDetachable item in nodeListeners)
			{
				item.Disconnect(start, end);
			}
		}

		private void NotifyAttach(TemplateNode node)
		{
			foreach (IRangeAttachable item in releaseListeners)
			{
				item.Attach(node);
			}
		}

		private bool TryCloseRange(LinkedListNode<TemplateNode> stop, LinkedListNode<TemplateNode> last)
		{
			// Picks the last range in the list that has no end, and throws if it came through Add.
			// For an implicit range, it walks back from last to the latest value whose parent key
			// equals the range expression, or to any end node, and writes a closing tag right
			// after it with the range's Id. For [#items, items.name, items.price], "{{/items}}"
			// lands after items.price. Reaching stop without a candidate throws.
			LinkedListNode<TemplateNode> openNode = FindUnclosedRange(stop, last);
			if (openNode == null)
			{
				return false;
			}
			TemplateNode value = openNode.Value;
			if (value.Scope == Direction.Backward)
			{
				throw new GrapeCity.Documents.Word.InvalidTemplateStructureException(string.Format(LocalizedMessages.Label042, "#" + value.Expression));
			}
			LinkedListNode<TemplateNode> linkedListNode = last;
			while (linkedListNode != stop)
			{
				TemplateNode candidate = linkedListNode.Value;
				bool flag = false;
				switch (candidate.Type)
				{
					case GrapeCity.Documents.Word.TemplateType.Value:
						flag = GetParentKey(candidate) == openNode.Value.Expression;
						break;
					default:
						throw new InvalidOperationException();
					case GrapeCity.Documents.Word.TemplateType.End:
						flag = true;
						break;
					case GrapeCity.Documents.Word.TemplateType.Range:
						break;
				}
				if (!flag)
				{
					linkedListNode = linkedListNode.Previous;
					continue;
				}
				GrapeCity.Documents.Word.Text text = candidate.Text.GetRange().Texts.Insert("{{/" + value.Expression + "}}", GrapeCity.Documents.Word.InsertLocation.After);
				text.State.Type = GrapeCity.Documents.Word.TemplateType.End;
				text.State.Key = value.Expression;
				TemplateNode endNode = new TemplateNode(text);
				TemplateCopier.ValidateCopy(scope.Current, value, endNode);
				endNode.Id = value.Id;
				value.SetEnd(endNode);
				linkedListNode.List.AddAfter(linkedListNode, endNode);
				return true;
			}
			throw new InvalidOperationException(LocalizedMessages.Label039);
		}

		private static LinkedListNode<TemplateNode> FindUnclosedRange(LinkedListNode<TemplateNode> stop, LinkedListNode<TemplateNode> last)
		{
			LinkedListNode<TemplateNode> linkedListNode = last;
			while (linkedListNode != stop)
			{
				TemplateNode value = linkedListNode.Value;
				LinkedListNode<TemplateNode> result = linkedListNode;
				linkedListNode = linkedListNode.Previous;
				if (value.Type == GrapeCity.Documents.Word.TemplateType.Range && !value.IsComplete)
				{
					return result;
				}
			}
			return null;
		}

		private static (LinkedListNode<TemplateNode>, LinkedListNode<TemplateNode>) FindRangeStart(LinkedListNode<TemplateNode> endNode)
		{
			// Walks back to the nearest Backward range that has no end yet; its expression must
			// equal the end's, or the structure is rejected. Open ranges not marked Backward are
			// passed over. The end, and at most one Paired-formatted value with an empty Id met on
			// the way, take the range's Id. A second such value throws, and reaching the list
			// start throws.
			LinkedListNode<TemplateNode> linkedListNode = endNode.Previous;
			TemplateNode value = endNode.Value;
			string text = value.Expression;
			TemplateNode pairedValue = null;
			while (linkedListNode != null)
			{
				TemplateNode candidate = linkedListNode.Value;
				LinkedListNode<TemplateNode> result = linkedListNode;
				linkedListNode = linkedListNode.Previous;
				switch (candidate.Type)
				{
					case GrapeCity.Documents.Word.TemplateType.Value:
						if (!candidate.HasFormattingOverride() || candidate.Formatting.Kind != MarkerKind.Paired || !(candidate.Id == Guid.Empty))
						{
							continue;
						}
						if (pairedValue != null)
						{
							throw new InvalidOperationException();
						}
						pairedValue = candidate;
						continue;
					case GrapeCity.Documents.Word.TemplateType.Range:
						if (!candidate.IsComplete && candidate.Scope == Direction.Backward)
						{
							if (!candidate.Expression.Equals(text))
							{
								throw new GrapeCity.Documents.Word.InvalidTemplateStructureException(string.Format(LocalizedMessages.Label040, candidate.Expression, text));
							}
							value.Id = candidate.Id;
							if (pairedValue != null)
							{
								pairedValue.Id = candidate.Id;
							}
							candidate.SetEnd(value);
							return (result, endNode);
						}
						continue;
				}
			}
			throw new GrapeCity.Documents.Word.InvalidTemplateStructureException(string.Format(LocalizedMessages.Label041, "/" + endNode.Value.Expression));
		}

		private static void AddImplicitRanges(LinkedListNode<TemplateNode> listNode, LinkedList<TemplateNode> nodes, GrapeCity.Documents.Word.TemplateCopyModeEnum copyMode)
		{
			// Nodes with a non-Normal formatting override get no implicit starts.
			if (listNode.Value.HasFormattingOverride() && listNode.Value.Formatting.Kind != MarkerKind.Normal)
			{
				return;
			}
			// Prefixes are ordered longest first, so "a.b.c" gives "a.b" then "a". A value without
			// any prefix is rejected; a range without one needs none.
			List<string> list = GetKeyPrefixes(listNode.Value).Reverse().ToList();
			if (!list.Any())
			{
				if (listNode.Value.Type == GrapeCity.Documents.Word.TemplateType.Value)
				{
					throw new GrapeCity.Documents.Word.InvalidTemplateStructureException(string.Format(LocalizedMessages.Label058, listNode.Value.Text.Value));
				}
				return;
			}
			Dictionary<string, (int, TemplateNode)> dictionary = new Dictionary<string, (int, TemplateNode)>();
			foreach (string item in list)
			{
				dictionary[item] = default((int, TemplateNode));
			}
			// Walks back from this node, recording the first range found for each prefix. An end
			// node jumps to its matching start, so ranges that are already closed do not count as
			// enclosing.
			LinkedListNode<TemplateNode> linkedListNode = nodes.Last;
			int num = 0;
			while (linkedListNode != null)
			{
				num++;
				TemplateNode value = linkedListNode.Value;
				switch (value.Type)
				{
					case GrapeCity.Documents.Word.TemplateType.Range:
						{
							string key = value.Expression;
							if (dictionary.ContainsKey(key))
							{
								var (position, found) = dictionary[key];
								if (position == 0 && found == null)
								{
									dictionary[key] = (num, linkedListNode.Value);
									if (key == list[0])
									{
										break;
									}
								}
							}
							break;
						}
					default:
						throw new InvalidOperationException();
					case GrapeCity.Documents.Word.TemplateType.Value:
						break;
					case GrapeCity.Documents.Word.TemplateType.End:
						linkedListNode = FindMatchingStart(linkedListNode);
						break;
				}
				linkedListNode = linkedListNode.Previous;
			}
			// Keeps prefixes, longest first, up to the first one that already has an open range.
			// For "a.b.c" with "{{#a}}" open, only "a.b" is kept; with nothing open, both are
			// kept.
			List<string> list2 = new List<string>();
			foreach (string item2 in list)
			{
				var (position, found) = dictionary[item2];
				if (position != 0 || found != null)
				{
					break;
				}
				list2.Add(item2);
			}
			InsertRangeStarts(listNode, list2, copyMode);
		}

		private static void InsertRangeStarts(LinkedListNode<TemplateNode> listNode, List<string> keys, GrapeCity.Documents.Word.TemplateCopyModeEnum copyMode)
		{
			LinkedListNode<TemplateNode> linkedListNode = listNode;
			foreach (string item in keys)
			{
				// Each new start goes before the previously inserted one, so for keys "a.b","a"
				// the text reads {{#a}}{{#a.b}} before the node. Scope is left unset here, which
				// lets TryCloseRange close these ranges.
				GrapeCity.Documents.Word.Text text = linkedListNode.Value.Text.GetRange().Texts.Insert("{{#" + item + "}}", GrapeCity.Documents.Word.InsertLocation.Before);
				text.State.Type = GrapeCity.Documents.Word.TemplateType.Range;
				text.State.Key = item;
				TemplateNode startNode = new TemplateNode(text);
				startNode.CopyMode = copyMode;
				linkedListNode = linkedListNode.List.AddBefore(linkedListNode, startNode);
			}
		}

		private static LinkedListNode<TemplateNode> FindMatchingStart(LinkedListNode<TemplateNode> endNode)
		{
			// The matching start is the node whose EndText is this same Text object, compared by
			// reference.
			GrapeCity.Documents.Word.Text text = endNode.Value.Text;
			for (LinkedListNode<TemplateNode> linkedListNode = endNode.Previous; linkedListNode != null; linkedListNode = linkedListNode.Previous)
			{
				if (object.ReferenceEquals(linkedListNode.Value.EndText, text))
				{
					return linkedListNode;
				}
			}
			throw new GrapeCity.Documents.Word.InvalidTemplateStructureException(string.Format(LocalizedMessages.Label041, endNode.Value.Text));
		}

		private static IEnumerable<string> GetKeyPrefixes(TemplateNode node)
		{
			// Yields every proper dotted prefix, so "a.b.c" gives "a" then "a.b". A key without
			// dots yields itself only when the node has a formatting override. The last part is
			// recognised by reference to the final split element.
			string[] array = node.Expression.Split('.');
			if (!array.Any() || array.Length == 1)
			{
				if (node.HasFormattingOverride())
				{
					yield return array[0];
				}
				yield break;
			}
			string prefix = string.Empty;
			string last = array.Last();
			bool isFirst = true;
			for (int i = 0; i < array.Length; i++)
			{
				string part = array[i];
				if (isFirst)
				{
					prefix = part;
					isFirst = false;
				}
				else
				{
					if (object.ReferenceEquals(part, last))
					{
						break;
					}
					prefix = prefix + "." + part;
				}
				yield return prefix;
			}
		}

		private static string GetParentKey(TemplateNode node)
		{
			// Returns the text before the last dot, so "items.price" gives "items". It is empty
			// when there is no dot.
			int num = node.Expression.LastIndexOf('.');
			if (num == -1)
			{
				return string.Empty;
			}
			return node.Expression.Substring(0, num);
		}
	}
}
