/*
 * Supplies a report's document map outline, built on first access by DocumentMapBuilder2 from this
 * provider and the report the supplied delegate returns, and maps report items to their outline
 * nodes. RegisterNode fills the item-to-node table, ResolveNode reads it, and FindNode reads it
 * while stepping through the flattened outline. Reset discards the outline, the table and the
 * search position together, then raises DocumentMapChanged.
 */
using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    using System; // Lazy<T> is System.Lazy<T>, not the data engine's
    internal sealed class DocumentMapProvider : IDocumentMapProvider
    {
        private readonly Func<DocumentMapNode> buildDocumentMap;
        private readonly IDictionary<IReportItem, DocumentMapNode> nodesByItem;
        private Lazy<DocumentMapNode> documentMap;
        private IEnumerator<DocumentMapNode> nodeEnumerator;
        private DocumentMapBookmarker anchors;

        public DocumentMapProvider(Func<IReport> getReport, DocumentMapBookmarker anchorTrackingService = null)
        {
            if (getReport == null) throw new ArgumentNullException(nameof(getReport));
            Anchors = anchorTrackingService ?? new DocumentMapBookmarker();
            nodesByItem = new Dictionary<IReportItem, DocumentMapNode>();
            // Calling getReport inside the delegate fetches the report again on each build, so a
            // rebuild after Reset sees the report current at that moment.
            buildDocumentMap = () => DocumentMapBuilder2.Build(this, getReport());
            documentMap = new Lazy<DocumentMapNode>(buildDocumentMap);
        }

        public DocumentMapNode DocumentMap => documentMap.Value;

        public event EventHandler DocumentMapChanged;

        public DocumentMapBookmarker Anchors
        {
            get => anchors;
            private set => anchors = value;
        }

        public void Reset()
        {
            // A fresh Lazy makes the next DocumentMap access rebuild the outline. Dropping the
            // enumerator and the registered entries keeps searches off the discarded outline.
            documentMap = new Lazy<DocumentMapNode>(buildDocumentMap);
            nodesByItem.Clear();
            nodeEnumerator = null;
            DocumentMapChanged?.Invoke(this, EventArgs.Empty);
        }

        public DocumentMapNode ResolveNode(IReportItem item)
        {
            return nodesByItem.TryGetValue(item, out var result) ? result : null;
        }

        internal void RegisterNode(IReportItem item, DocumentMapNode node)
        {
            if (item == null) throw new ArgumentNullException(nameof(item));
            if (node == null) throw new ArgumentNullException(nameof(node));
            // The indexer replaces any earlier node for the same item, so the last registration
            // wins.
            nodesByItem[item] = node;
        }

        public DocumentMapNode FindNode(IReportItem item)
        {
            var result = ResolveNode(item);
            if (result != null) return result;
            // The enumerator outlives this call, so a later search resumes where the previous one
            // stopped instead of restarting; reading DocumentMap here builds the outline if it has
            // not been built yet.
            if (nodeEnumerator == null)
                nodeEnumerator = DocumentMap.Flatten(t => t.Children).GetEnumerator();
            while (nodeEnumerator.MoveNext())
            {
                result = ResolveNode(item);
                if (result != null)
                    return result;
            }
            // A miss returns DocumentMapNode.Empty rather than ResolveNode's null; once the
            // enumerator is exhausted, every miss lands here until Reset.
            return DocumentMapNode.Empty;
        }
    }
}
