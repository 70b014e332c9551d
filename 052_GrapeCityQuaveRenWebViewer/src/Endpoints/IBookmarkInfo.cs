/*
 * Builds a bookmark tree that is serialized to JSON as bookmark, name, page, isLeaf and kids. Each
 * node keeps its children in insertion order, keyed by the whole Bookmark2 value. A second index
 * by label serves Get(string).
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text.Json.Serialization;

namespace GrapeCity.QuaveRen.Web.Viewer.Endpoints
{
	internal sealed class BookmarkNode
	{
		private Bookmark2 bookmark;
		[JsonPropertyName("bookmark")] 
		public string Id { get { return bookmark.Id; } set { bookmark.Id = value; } }
		[JsonPropertyName("name")]
		public string Name { get { return bookmark.Label; } }
		[JsonPropertyName("page")]
		public int Page { get { return bookmark.PageNumber; } }
		[JsonPropertyName("isLeaf")]
		public bool IsLeaf { get { return _kids.Count == 0; } }
		[JsonPropertyName("kids")]
		public List<BookmarkNode> Kids
		{
			get
			{
				// A new list is built on every read, so changes made to it do not reach the node.
				return _kids.Values.Cast<BookmarkNode>().ToList();
			}
		}

		public BookmarkNode(Bookmark2 bookmark): this(bookmark, Enumerable.Empty<BookmarkNode>())
	   {
		}

		private readonly IOrderedDictionary _kids = new OrderedDictionary();
		private readonly IDictionary<string, BookmarkNode> _kidsDictionary = new Dictionary<string, BookmarkNode>();

		public BookmarkNode(Bookmark2 bookmark, IEnumerable<BookmarkNode> nodes)
		{
			if (nodes == null) throw new ArgumentNullException(nameof(nodes));
			this.bookmark = bookmark;
			foreach (BookmarkNode node in nodes)
			{
				// Here a later child with the same label replaces the earlier one in the label
				// index, whereas Add keeps the first.
				_kids.Add(node.bookmark, node);
				_kidsDictionary[node.bookmark.Label] = node;
			}
		}

		public BookmarkNode Get(string name)
		{
			if (!_kidsDictionary.TryGetValue(name, out var result))
				return null;
			return result;
		}
		public BookmarkNode Get(Bookmark2 bookmark)
		{
			// Returns null when no child has this exact bookmark, because the ordered dictionary
			// yields null for an unknown key.
			return _kids[bookmark] as BookmarkNode;
		}

		public BookmarkNode Add(Bookmark2 bookmark)
		{
			// Bookmark2 keys compare page, label and id together. Adding an equal bookmark returns
			// the existing child, while the same label on a different page creates a second child.
			var found = _kids[bookmark] as BookmarkNode;
			if (found != null)
			{
				return found;
			}

			var newKid = new BookmarkNode(bookmark);
			_kids.Add(bookmark, newKid);
			if (!_kidsDictionary.ContainsKey(bookmark.Label))
				_kidsDictionary[bookmark.Label] = newKid;

			return newKid;
		}

	}

	internal struct Bookmark2
	{
		public readonly int PageNumber;
		public readonly string Label;
		public string Id;

		public Bookmark2(string label, int page, string id)
		{
			PageNumber = page;
			Label = label;

			Id = id;
		}
	}
}
