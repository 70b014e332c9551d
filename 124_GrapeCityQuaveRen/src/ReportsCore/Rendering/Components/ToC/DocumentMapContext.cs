/*
 * Maps report items to document map nodes and builds the map lazily from a report supplied by a
 * delegate. Reset throws away the built map, the recorded entries and the walk position, then
 * raises DocumentMapChanged. FindNode walks the flattened map one step at a time and checks the
 * item map after each step, so each lookup picks up where the last one stopped.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using System;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.ToC
{
    internal sealed class DocumentMapContext : IDocumentMapProvider
    {
        /// <summary>
        /// Entries are written by RegisterNode, read by ResolveNode and cleared by Reset.
        /// </summary>
        private readonly IDictionary<IReportItem, DocumentMapNode> _itemMap = new Dictionary<IReportItem, DocumentMapNode>();

        private readonly Func<DocumentMapNode> _buildDocumentMap;

        private Lazy<DocumentMapNode> _documentMap;

        /// <summary>
        /// Null means no walk has begun. The iterator is kept between FindNode calls so that a
        /// later search continues instead of restarting.
        /// </summary>
        private IEnumerator<DocumentMapNode> _documentMapIterator;

        public DocumentMapContext(IReport report)
            : this(() => report)
        {
            // The chained constructor only captures report in a lambda and never reads it, so a
            // null report is still rejected here.
            if (report == null)
                throw new ArgumentNullException(nameof(report));
        }

        public DocumentMapContext(Func<IReport> getReport, AnchorTrackingService anchorTrackingService = null)
        {
            if (getReport == null)
                throw new ArgumentNullException(nameof(getReport));
            Anchors = anchorTrackingService ?? new AnchorTrackingService();
            // getReport is called on every build, so after Reset the map comes from whatever
            // report the delegate returns at that time.
            _buildDocumentMap = () => DocumentMapBuilder.Build(this, getReport());
            _documentMap = new Lazy<DocumentMapNode>(_buildDocumentMap);
        }

        public DocumentMapNode DocumentMap => _documentMap.Value;

        public event EventHandler DocumentMapChanged;

        public AnchorTrackingService Anchors { get; private set; }

        public void Reset()
        {
            // A new Lazy defers rebuilding until DocumentMap is next read; the iterator is dropped
            // so later walks cover the new contents. Recorded entries are cleared here.
            _documentMap = new Lazy<DocumentMapNode>(_buildDocumentMap);
            _itemMap.Clear();
            _documentMapIterator = null;
            DocumentMapChanged?.Invoke(this, EventArgs.Empty);
        }

        public DocumentMapNode ResolveNode(IReportItem item)
        {
            return _itemMap.TryGetValue(item, out DocumentMapNode res) ? res : null;
        }

        internal void RegisterNode(IReportItem item, DocumentMapNode node)
        {
            if (item == null)
                throw new ArgumentNullException(nameof(item));
            if (node == null)
                throw new ArgumentNullException(nameof(node));

            // Assigning through the indexer means a repeated item replaces its earlier node
            // instead of throwing.
            _itemMap[item] = node;
        }

        public DocumentMapNode FindNode(IReportItem item)
        {
            var mappedItem = ResolveNode(item);
            if (mappedItem != null)
                return mappedItem;

            if (_documentMapIterator == null)
            {
                // Reading DocumentMap here runs the lazy build if it has not run yet.
                _documentMapIterator = DocumentMap.Flatten(t => t.Children).GetEnumerator();
            }

            while (_documentMapIterator.MoveNext())
            {
                mappedItem = ResolveNode(item);
                if (mappedItem != null)
                    return mappedItem;
            }

            // Once the walk is exhausted, the iterator stays at its end, so later misses return
            // Empty at once until Reset.
            return DocumentMapNode.Empty;
        }
    }
}
