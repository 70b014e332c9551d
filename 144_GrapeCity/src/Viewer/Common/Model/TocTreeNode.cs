/*
 * Builds a bookmark tree for a table of contents. Each node holds a bookmark and its children in
 * insertion order, indexed both by bookmark and by bookmark name. Children come either from the
 * constructor or from Add, which reuses an existing child for the same bookmark. Nodes created by
 * Add forward their CollectionChanged events to their parent, so a listener on the root hears of
 * additions made through Add further down.
 */
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Collections;

namespace GrapeCity.Viewer.Common.Model
{
	public sealed class TocTreeNode : INotifyCollectionChanged
	{
		#region Fields

		private readonly Bookmark _bookmark;

		#endregion

		/// <summary>
		/// The bookmark stays null for a node built this way.
		/// </summary>
		public TocTreeNode()
		{ }

		public TocTreeNode(Bookmark bookmark) : this(bookmark, Enumerable.Empty<TocTreeNode>())
		{ }

		/// <summary>
		/// The child dictionaries are declared at the end of the class, but their field
		/// initializers run before this body, so they are ready here.
		/// </summary>
		public TocTreeNode(Bookmark bookmark, IEnumerable<TocTreeNode> nodes)
		{
			if(nodes == null)
			{
				throw new System.ArgumentNullException("nodes");
			}

			_bookmark = bookmark;

			foreach(var node in nodes)
			{
				// OrderedDictionary.Add throws on a duplicate bookmark, while the name index keeps
				// the last node for a repeated name. Children passed in here are not hooked for
				// event forwarding.
				_childNodes.Add(node.Bookmark, node);
				_childNodeNames[node.Bookmark.Name] = node;
			}
		}

		#region Public methods

		public Bookmark Bookmark
		{
			get
			{
				return _bookmark;
			}
		}

		public List<TocTreeNode> Nodes
		{
			get
			{
                // Returns a new list on each call, so changing it does not change the tree.
                return _childNodes.Values.Cast<TocTreeNode>().ToList();
			}
		}

		public bool IsLeaf
		{
			get
			{
				return _childNodes.Count == 0;
			}
		}

		#region Methods

		[EditorBrowsable(EditorBrowsableState.Never)]
		public TocTreeNode Get(string name)
		{
			TocTreeNode tocTreeNode;
			if(!_childNodeNames.TryGetValue(name, out tocTreeNode))
			{
				return null;
			}
			return tocTreeNode;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public TocTreeNode Get(Bookmark bookmark)
		{
			// The non-generic indexer returns null for an unknown bookmark, so this returns null
			// instead of throwing.
			return (TocTreeNode)_childNodes[bookmark];
		}

		public TocTreeNode Add(Bookmark bookmark)
		{
			// Relies on that null to detect a new bookmark; an existing child is returned without
			// raising an event.
			var tocTreeNode = _childNodes[bookmark] as TocTreeNode;
			if(tocTreeNode != null)
			{
				return tocTreeNode;
			}

			tocTreeNode = new TocTreeNode(bookmark);
			_childNodes.Add(bookmark, tocTreeNode);
			// Unlike the constructor, Add keeps the first node for a name in the name index.
			if(!_childNodeNames.ContainsKey(bookmark.Name))
			{
				_childNodeNames[bookmark.Name] = tocTreeNode;
			}

			RaiseCollectionChanged(NotifyCollectionChangedAction.Add);
			// Re-raises the child's changes from this node, so they bubble up a chain of nodes
			// created by Add.
			tocTreeNode.CollectionChanged += delegate(object sender, NotifyCollectionChangedEventArgs args)
			                                 	{
			                                 		RaiseCollectionChanged(args.Action);
			                                 	};

			return tocTreeNode;
		}

		#endregion

		#endregion

		#region CollectionChanged

		public event NotifyCollectionChangedEventHandler CollectionChanged;
		private void RaiseCollectionChanged(NotifyCollectionChangedAction action)
		{
			// Copying the handler first means an unsubscribe between the null check and the call
			// cannot lead to calling null.
			var handler = CollectionChanged;
			if(handler != null)
			{
				handler(this, new NotifyCollectionChangedEventArgs(action));
			}
		}
		#endregion

		#region Fields

		private readonly IOrderedDictionary _childNodes = new OrderedDictionary();

		private readonly IDictionary<string, TocTreeNode> _childNodeNames = new Dictionary<string, TocTreeNode>();

		#endregion

	}
}
