/*
 * Keeps a wrapper for every bound Range node, keyed by Id and linked to its parent's wrapper, so
 * Bind must see parents before children. A node's modifiers make it an opening (a NullifyConverter
 * carrying a name), a closing (a DiscardConverter naming an opening) or neither. Closings are
 * stored as SectionNode, pointing at the named opening's wrapper. Repeat state is then advanced
 * and read per node, and FinalizeAll resets it for all wrappers.
 */
namespace GrapeCity.Documents.Core
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using GrapeCity.Documents.Word;

	internal class RangeTemplateManager
	{
		/// <summary>
		/// True only for nodes bound as closings, the only ones stored as SectionNode; an Id that
		/// was never bound throws KeyNotFoundException.
		/// </summary>
		public bool IsCollectionRange(TemplateNode node)
		{
			var range = nodes[node.Id] as SectionNode;
			return range != null;
		}
		
		/// <summary>
		/// idsByName maps an opening's name to its Id and namesById maps the other way; RemoveName
		/// trims only namesById.
		/// </summary>
		private Dictionary<Guid, TemplateNode2> nodes = new Dictionary<Guid, TemplateNode2>();
		private Dictionary<string, Guid> idsByName = new Dictionary<string, Guid>();
		private Dictionary<Guid, string> namesById = new Dictionary<Guid, string>();

		private enum NodeRole
		{
			None,
			Opening,
			Closing
		}

		public void Bind(TemplateNode node)
		{
			if (node.Type != TemplateType.Range)
			{
				return;
			}

			TemplateNode2 parent = null;
			if (node.Parent?.Id is Guid guid)
			{
				if (!this.nodes.ContainsKey(guid))
				{
					throw new InvalidOperationException(ErrorMessages.ForNode(node, string.Format(LocalizedMessages.Label043, node.Parent.Expression)));
				}

				parent = this.nodes[guid];
			}

			// GetRole already adds an opening's name to idsByName, before the checks below run.
			var (role, text) = this.GetRole(node);
			switch (role)
			{
				default:
					return;
				case NodeRole.None:
					this.nodes[node.Id] = new TemplateNode2(node, parent);
					return;
				case NodeRole.Opening:
					if (this.namesById.Values.Contains<string>(text))
					{
						throw new ArgumentException(ErrorMessages.ForNode(node, string.Format(LocalizedMessages.Label048, text)));
					}

					this.namesById[node.Id] = text;
					this.nodes[node.Id] = new TemplateNode2(node, parent);
					return;
				case NodeRole.Closing:
					// A closing needs its name both in idsByName and still in namesById, so once
					// RemoveName has run for the opening, a closing with that name throws.
					if (!this.namesById.Values.Contains<string>(text))
					{
						throw new InvalidTemplateStructureException(
							ErrorMessages.ForNode(node, string.Format(LocalizedMessages.Label049, text, node.Expression)));
					}

					var target = this.FindRangeByName(node, parent, text);
					this.nodes[node.Id] = new SectionNode(node, parent, target, ScopeMode.Document);
					return;
			}
		}

		public void RemoveName(TemplateNode node)
		{
			if (this.namesById.ContainsKey(node.Id))
			{
				this.namesById.Remove(node.Id);
			}
		}

		/// <summary>
		/// Value nodes with useParent, and nodes whose Type is the default value, use their
		/// parent's wrapper path; all others use their own. In both cases GetPath receives the
		/// negated reverse flag.
		/// </summary>
		public List<ValueTuple<string, int>> GetEntries(TemplateNode node, bool reverse = false, bool useParent = false)
		{
			if (node.Type == TemplateType.Value & useParent)
			{
				return this.nodes[node.ParentId].GetPath(!reverse);
			}

			return (node.Type == default(TemplateType)) ? this.nodes[node.ParentId].GetPath(!reverse) : this.nodes[node.Id].GetPath(!reverse);
		}

		public SpanMode GetRepeatItem(TemplateNode node, int index)
		{
			if (node.Type != TemplateType.Range)
			{
				throw new InvalidOperationException(ErrorMessages.ForNode(node, LocalizedMessages.Label044));
			}

			// The node must have been bound as a closing, since only those are stored as
			// SectionNode.
			return (this.nodes[node.Id] as SectionNode).Compare(index);
		}

		public void AdvanceRepeat(TemplateNode node, int index)
		{
			if (node.Type != TemplateType.Range)
			{
				throw new InvalidOperationException(ErrorMessages.ForNode(node, LocalizedMessages.Label044));
			}

			this.nodes[node.Id].SetDepth(index);
		}

		public void FinalizeAll()
		{
			foreach (var entry in this.nodes.Values)
			{
				entry.ResetDepth();
			}
		}

		/// <summary>
		/// Returns the opening's wrapper. An unknown name throws InvalidTemplateStructureException,
		/// and a name whose Id has no wrapper throws InvalidOperationException.
		/// </summary>
		private TemplateNode2 FindRangeByName(TemplateNode node, TemplateNode2 parent, string name)
		{
			Guid guid;
			if (idsByName.TryGetValue(name, out guid) == false)
			{
				throw new InvalidTemplateStructureException(ErrorMessages.ForNode(node, string.Format(LocalizedMessages.Label050, name)));
			}

			TemplateNode2 range;
			if (nodes.TryGetValue(guid, out range) == false)
			{
				throw new InvalidOperationException();
			}

			return range;
		}

		/// <summary>
		/// Walks the modifier list once; two modifiers of the same kind, or one of each kind, throw
		/// ArgumentException.
		/// </summary>
		private (NodeRole, string) GetRole(TemplateNode node)
		{
			DiscardConverter closing = null;
			NullifyConverter opening = null;
			for (var modifier = node.Modifiers; modifier != null; modifier = modifier.Next)
			{
				var closingModifier = modifier as DiscardConverter;
				if (closingModifier != null)
				{
					if (closing != null)
					{
						throw new ArgumentException(string.Format(LocalizedMessages.Label051, node.Expression));
					}

					closing = closingModifier;
				}
				else
				{
					var openingModifier = modifier as NullifyConverter;
					if (openingModifier != null)
					{
						if (opening != null)
						{
							throw new ArgumentException(string.Format(LocalizedMessages.Label052, node.Expression));
						}

						opening = openingModifier;
					}
				}
			}

			if (opening != null && closing != null)
			{
				throw new ArgumentException(string.Format(LocalizedMessages.Label053, node.Expression));
			}

			string text = null;
			if (opening != null)
			{
				text = this.RegisterName(node, opening);
				return (NodeRole.Opening, text);
			}

			if (closing != null)
			{
				text = this.LookupName(node, closing);
				return (NodeRole.Closing, text);
			}

			return (NodeRole.None, text);
		}

		/// <summary>
		/// The converter's Arguments is the range name; a blank or already registered name throws
		/// ArgumentException.
		/// </summary>
		private string RegisterName(TemplateNode node, NullifyConverter converter)
		{
			var name = converter.Arguments;
			if (string.IsNullOrWhiteSpace(name))
			{
				throw new ArgumentException(ErrorMessages.ForNode(node, LocalizedMessages.Label046));
			}

			if (this.idsByName.ContainsKey(name))
			{
				throw new ArgumentException(ErrorMessages.ForNode(node, string.Format(LocalizedMessages.Label048, name)));
			}

			this.idsByName.Add(name, node.Id);
			return name;
		}

		private string LookupName(TemplateNode node, DiscardConverter converter)
		{
			var name = converter.Arguments;
			if (string.IsNullOrWhiteSpace(name))
			{
				throw new ArgumentException(ErrorMessages.ForNode(node, LocalizedMessages.Label046));
			}

			if (!this.idsByName.ContainsKey(name))
			{
				throw new ArgumentException(ErrorMessages.ForNode(node, string.Format(LocalizedMessages.Label050, name)));
			}

			return name;
		}
	}
}
