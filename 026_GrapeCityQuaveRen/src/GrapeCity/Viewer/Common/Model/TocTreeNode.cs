using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace GrapeCity.Viewer.Common.Model
{
  /// <summary>
  /// Bookmark node.
  /// </summary>
  public sealed class TocTreeNode : INotifyCollectionChanged
  {
    /// <summary>
    /// Bookmark.
    /// </summary>
    private readonly Bookmark _bookmark;

    /// <summary>
    /// Child nodes.
    /// </summary>
    private readonly IOrderedDictionary _childNodes = new OrderedDictionary();

    /// <summary>
    /// Child nodes names.
    /// </summary>
    private readonly IDictionary<string, TocTreeNode> _childNodeNames = new Dictionary<string, TocTreeNode>();

    /// <summary>
    /// Initializes a new instance of <see cref="TocTreeNode"/> class.
    /// </summary>
    public TocTreeNode()
    {
    }

    /// <summary>
    /// Initializes a new instance of <see cref="TocTreeNode"/> class.
    /// </summary>
    /// <param name="bookmark">Bookmark.</param>
    public TocTreeNode(Bookmark bookmark) : this(bookmark, Enumerable.Empty<TocTreeNode>())
    {
    }

    /// <summary>
    /// Initializes a new instance of <see cref="TocTreeNode"/> class.
    /// </summary>
    /// <param name="bookmark">Bookmark.</param>
    /// <param name="nodes">Child nodes.</param>
    public TocTreeNode(Bookmark bookmark, IEnumerable<TocTreeNode> nodes)
    {
      if (nodes == null) throw new ArgumentNullException("nodes");
      _bookmark = bookmark;
      foreach (var node in nodes)
      {
        // A duplicate bookmark among the child nodes throws here, since OrderedDictionary rejects
        // duplicate keys.
        _childNodes.Add(node.Bookmark, node);
        // For duplicate names the last node wins here, whereas Add keeps the first.
        _childNodeNames[node.Bookmark.Name] = node;
      }
    }

    /// <summary>
    /// Bookmark.
    /// </summary>
    public Bookmark Bookmark
    {
      get { return _bookmark; }
    }

    /// <summary>
    /// Fires when collection has changed.
    /// </summary>
    public event NotifyCollectionChangedEventHandler CollectionChanged;

    private void RaiseCollectionChanged(NotifyCollectionChangedAction action)
    {
      var changed = CollectionChanged;
      if (changed != null) changed(this, new NotifyCollectionChangedEventArgs(action));
    }

    /// <summary>
    /// Child nodes.
    /// </summary>
    public List<TocTreeNode> Nodes
    {
			// A new list copy is returned each time, so changing it does not change the tree.
			get { return _childNodes.Values.Cast<TocTreeNode>().ToList(); }
    }

    /// <summary>
    /// True if the node has no child nodes.
    /// </summary>
    public bool IsLeaf
    {
      get { return _childNodes.Count == 0; }
    }

		/// <summary>
		/// Gets child node by name.
		/// </summary>
		/// <param name="name">Name.</param>
		/// <returns>Child node or null.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public TocTreeNode Get(string name)
		{
			TocTreeNode result;
			if (!_childNodeNames.TryGetValue(name, out result)) return null;
			return result;
		}

		/// <summary>
		/// Gets child node by bookmark.
		/// </summary>
		/// <param name="bookmark">Bookmark.</param>
		/// <returns>Child node.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public TocTreeNode Get(Bookmark bookmark)
		{
			// A missing bookmark returns null.
			return (TocTreeNode)_childNodes[bookmark];
		}

    /// <summary>
    /// Adds child bookmark. This is not thread safe
    /// </summary>
    /// <param name="bookmark">Bookmark.</param>
    /// <returns>Child node.</returns>
    public TocTreeNode Add(Bookmark bookmark)
    {
      // Adding an existing bookmark returns the existing node and raises no event.
      var node = _childNodes[bookmark] as TocTreeNode;
      if (node != null) return node;

      node = new TocTreeNode(bookmark);
      _childNodes.Add(bookmark, node);
      if (!_childNodeNames.ContainsKey(bookmark.Name))
      {
        _childNodeNames[bookmark.Name] = node;
      }
      RaiseCollectionChanged(NotifyCollectionChangedAction.Add);
      // Changes deeper in the tree bubble up to this node's listeners with the same action.
      node.CollectionChanged += (sender, args) => RaiseCollectionChanged(args.Action);

      return node;
    }
  }
}
