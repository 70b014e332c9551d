using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Articles;
using GrapeCity.Documents.Pdf.Layers;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Structure;
using GrapeCity.Documents.Pdf.Wrappers;
using GrapeCity.Documents.Pdf.Writer;

namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// The catalog's part in a save, under the names the document's save code uses, and the other
    /// names of its parts. Written from its callers, on the catalog's own helpers.
    /// </summary>
    internal partial class DocumentCore
    {
        private int m_DocId = int.MaxValue;

        internal PdfLayerObject PageTree => Pages;
        internal OwnerDocumentHolder ArticleThreads => Threads;
        internal OptionalContentProperties OptionalContent => OptionalContents;
        internal NamedDestinations2 Destinations => NamedDestinations;
        internal NamesDictionary Names => NamesTree;
        internal EldeRaDocument Doc => Document;
        internal EldeRaDocument ekh => Document;

        internal override int DocID => m_DocId;

        /// <summary>Gives the catalog the id of the save under way (only objects with it are written).</summary>
        internal void SetDocId(int id) => m_DocId = id;

        /// <summary>Resolves what the catalog must state before it is written: the page mode and the form's fields.</summary>
        internal void PrepareForSave()
        {
            EnsurePageMode();
            PrepareAcroForm();
        }

        /// <summary>An incremental save rewrites the structure tree of the loaded file, so it is read first.</summary>
        internal void PrepareIncrementalSave() => UpdateStructTree();

        /// <summary>PDF/A: the document gets an sRGB output intent unless it has one.</summary>
        internal void ApplyConformance() => EnsurePdfALinkage();

        /// <summary>Brings the page tree and the outline dictionaries up to date with the collections.</summary>
        internal void UpdateReferences()
        {
            Pages.UpdateTree();
            if (outlineTree != null)
                outlineTree.WriteToDict();
        }

        /// <summary>Drops what the save collected (the set of dictionaries written with the outlines).</summary>
        internal void ReleaseSaveState()
        {
            if (Document.streamWriter != null)
                Document.streamWriter.WrittenDicts = null;
        }

        /// <summary>Writes every page of the tree.</summary>
        internal void WritePageObjects(PdfDocStreamWriter writer)
        {
            foreach (Page page in Pages.Pages)
                writer.WriteIndirectIfNeeded(page);
        }

        // The catalog's entries as objects to write (null when absent).
        internal IPdfObject GetNamesDict() => namesDictionary ?? GetNamesObject();
        internal IPdfObject GetViewerPreferences() => viewerPreferences ?? GetViewerPreferencesObject();
        internal IPdfObject GetPageLabels() => (IPdfObject)pageLabels ?? GetPageLabelsObject();
        internal IPdfObject GetOpenAction() => m_PdfObject.Get<IPdfObject>(PdfName.Std.OpenAction, true);

    }

    internal partial class ObjectGraph
    {
        /// <summary>Writes the outline nodes' links into the dictionaries before the save.</summary>
        internal void Complete() => WriteToDict();

        internal OutlineNodeCollection ag => Nodes;
    }

    internal partial class PdfLayerObject
    {
        public EldeRaDocument Doc => Document;

        /// <summary>All pages of the document.</summary>
        internal PageCollection AllPages => Pages;

        internal void PrepareForSave() => UpdateTree();
    }

    /// <summary>The document's article threads (/Threads); each added thread gets the catalog as its owner.</summary>
    internal class OwnerDocumentHolder : PdfOwnedCollection<ArticleThread>
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static OwnerDocumentHolder LoadFromObject(EldeRaDocument doc, IPdfObject obj, DocumentCore core, bool async)
            => CreateOwnedCollection<OwnerDocumentHolder, ArticleThread, IPdfDict, DocumentCore>(doc, obj, core, true, async, ArticleThread.LoadThread);

        internal static OwnerDocumentHolder b(EldeRaDocument doc, IPdfDict dict, PdfName name, DocumentCore core, bool async)
            => GetOrCreateOwnedCollection<OwnerDocumentHolder, DocumentCore>(doc, dict, name, core, async, LoadFromObject);

        private protected override PdfCollection<ArticleThread> CreateEmpty(MergeDocumentsData data) => new OwnerDocumentHolder();

        public EldeRaDocument Doc => (Owner as DocumentCore)?.Document;

        /// <summary>Gives each thread the id of the save under way.</summary>
        internal void Complete()
        {
            var core = Owner as DocumentCore;
            if (core == null)
                return;
            foreach (var thread in this)
                thread?.SetDocId(core.DocID);
        }
    }
}

namespace GrapeCity.Documents.Pdf.Structure
{
    public partial class StructTreeRoot
    {
        /// <summary>Brings the parent tree up to date before the save.</summary>
        internal void Prepare() => UpdateParentTree();
    }
}

namespace GrapeCity.Documents.Pdf.Layers
{
    public partial class OptionalContentProperties
    {
        /// <summary>A document with layers must have a default configuration (/D); it is made when missing.</summary>
        internal void Prepare()
        {
            if (HasGroups && !HasDefaultConfig)
                DefaultConfig.OwnerObject = this;
        }
    }
}
