/*
 * Builds a table-of-contents tree in which each node wraps a bookmark and keeps its children in
 * insertion order, indexed both by bookmark and by bookmark name. Add reuses an existing child for
 * the same bookmark, and changes to newly added children bubble up through each parent's
 * CollectionChanged event.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Specialized;

namespace GrapeCity.Viewer.Common.Model
{
    public sealed class TocTreeNode : INotifyCollectionChanged
    {
        private readonly Bookmark _bookmark;
        /// <summary>
        /// Keyed by Bookmark so Nodes yields children in the order they were added.
        /// </summary>
        private readonly IOrderedDictionary _childNodes = new OrderedDictionary();
        /// <summary>
        /// Name index: the constructor lets a later duplicate name overwrite, while Add keeps the
        /// first.
        /// </summary>
        private readonly IDictionary<string, TocTreeNode> _childNodeNames = new Dictionary<string, TocTreeNode>();

        public TocTreeNode()
        {
        }

        public TocTreeNode(Bookmark bookmark) : this(bookmark, Enumerable.Empty<TocTreeNode>())
        {
        }

        public TocTreeNode(Bookmark bookmark, IEnumerable<TocTreeNode> nodes)
        {
            if (nodes == null)
                throw new ArgumentNullException(nameof(nodes));
            _bookmark = bookmark;
            foreach (var node in nodes)
            {
                // OrderedDictionary.Add throws on a repeated bookmark key.
                _childNodes.Add(node.Bookmark, node);
                _childNodeNames[node.Bookmark.Name] = node;
            }
        }

        public Bookmark Bookmark => _bookmark;
        /// <summary>
        /// Builds a new list on each call, so editing it leaves the node unchanged.
        /// </summary>
        public List<TocTreeNode> Nodes => _childNodes.Values.Cast<TocTreeNode>().ToList();
        public bool IsLeaf => _childNodes.Count == 0;

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        void RaiseCollectionChanged(NotifyCollectionChangedAction action)
        {
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(action));
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public TocTreeNode Get(string name)
        {
            return _childNodeNames.TryGetValue(name, out var node) ? node : null;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public TocTreeNode Get(Bookmark bookmark)
        {
            // The OrderedDictionary indexer returns null for an unknown key, so this yields null.
            return (TocTreeNode)_childNodes[bookmark];
        }

        public TocTreeNode Add(Bookmark bookmark)
        {
            var node = _childNodes[bookmark] as TocTreeNode;
            if (node == null)
            {
                node = new TocTreeNode(bookmark);
                _childNodes.Add(bookmark, node);
                if(!_childNodeNames.ContainsKey(bookmark.Name))
                    _childNodeNames[bookmark.Name] = node;
            }
            else
                return node;
            RaiseCollectionChanged(NotifyCollectionChangedAction.Add);
            // Forwards only the action, with this parent as sender, so changes propagate up every
            // level.
            node.CollectionChanged += (sender, args) => { RaiseCollectionChanged(args.Action); };
            return node;
        }
    }

}
