/*
 * Builds the table-of-contents tree that serializes to JSON as bookmark, name, page, isLeaf and
 * kids. Each node keeps its children in insertion order keyed by the whole BookMark value, plus a
 * second index by label for lookups by name.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Newtonsoft.Json;

namespace GrapeCity.QuaveRen.Aspnetcore.Viewer.Implementation
{
	internal sealed class TocTreeNode
	{
		readonly OrderedDictionary _childNodes = new OrderedDictionary();
		readonly IDictionary<string, TocTreeNode> _childNodeNames = new Dictionary<string, TocTreeNode>();

		private BookMark _bookmark;

		[JsonProperty(PropertyName = "bookmark")]
		public string Id { get { return _bookmark.Id; } set { _bookmark.Id = value; } }

		[JsonProperty(PropertyName = "name")]
		public string Name { get { return _bookmark.Label; } }

		[JsonProperty(PropertyName = "page")]
		public int Page { get { return _bookmark.PageNumber; } }

		[JsonProperty(PropertyName = "isLeaf")]
		public bool IsLeaf => _childNodes.Count == 0;

		[JsonProperty(PropertyName = "kids")]
		public List<TocTreeNode> Kids => _childNodes.Values.Cast<TocTreeNode>().ToList();

		public TocTreeNode(BookMark bookmark) : this(bookmark, Enumerable.Empty<TocTreeNode>()) { }

		public TocTreeNode(BookMark bookmark, IEnumerable<TocTreeNode> nodes)
		{
			if (nodes == null)
				throw new ArgumentNullException(nameof(nodes));

			_bookmark = bookmark;

			foreach (var node in nodes)
			{
				// A repeated bookmark among the nodes throws from OrderedDictionary.Add; a
				// repeated label lets the later node win the name slot.
				_childNodes.Add(node._bookmark, node);
				_childNodeNames[node._bookmark.Label] = node;
			}
		}

		public TocTreeNode Get(string name)
		{
			return _childNodeNames.TryGetValue(name, out var node) ? node : null;
		}

		public TocTreeNode Get(BookMark bookmark)
		{
			// OrderedDictionary returns null for a missing key, so an unknown bookmark yields
			// null.
			return (TocTreeNode)_childNodes[bookmark];
		}

		public TocTreeNode Add(BookMark bookmark)
		{
			// Adding an existing bookmark returns its node, so repeated adds are harmless.
			if (_childNodes[bookmark] is TocTreeNode node)
				return node;

			node = new TocTreeNode(bookmark);
			_childNodes.Add(bookmark, node);
			// Here the first node with a label keeps the name slot, unlike in the constructor.
			if (!_childNodeNames.ContainsKey(bookmark.Label))
			{
				_childNodeNames[bookmark.Label] = node;
			}
			return node;
		}
	}

}
