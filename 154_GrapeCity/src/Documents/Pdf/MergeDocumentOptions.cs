using GrapeCity.Documents.Common;
using GrapeCity.Documents.Pdf.AcroForms;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Structure;
using System;
using System.Runtime.CompilerServices;

namespace GrapeCity.Documents.Pdf
{
    /// <summary>
    /// Options for <see cref="EldeRaDocument.MergeDocuments(MergeDocumentOptions[])"/>.
    /// </summary>
    public class MergeDocumentOptions
    {
        /// <summary>
        /// Backs IsSourceMerged; the field name does not match the property it serves.
        /// </summary>
        bool syncAnnotations;

        /// <summary>
        /// Defaults to -1, which by the Index contract appends pages at the end of the destination.
        /// </summary>
        int index = -1;

        OutputRange pagesRange;

        bool copyNamedDestinations;

        bool copyDocumentLevelEmbeddedFiles;

        /// <summary>
        /// Defaults to true; fields referenced by copied annotations are copied even when this is
        /// false.
        /// </summary>
        bool copyFields = true;

        OutlineMergeMode outlineMergeMode;

        OutlineNodeCollection destinationOutlines;

        bool mergeStructTree;

        StructTreeItemCollection destinationStructTreeItems;

        /// <summary>
        /// Defaults to true, but ShouldCopyOptionalContent also requires the source and destination
        /// to differ.
        /// </summary>
        bool copyOptionalContent = true;

        /// <summary>
        /// Defaults to true; false leaves copied pages without /AF.
        /// </summary>
        bool copyAssociatedFiles = true;

        /// <summary>
        /// Defaults to true.
        /// </summary>
        bool copyArticleThreads = true;

        /// <summary>
        /// Defaults to false, so duplicate images are kept unless requested.
        /// </summary>
        bool removeDuplicateImages;

        /// <summary>
        ///  For internal use only.
        /// </summary>
        internal bool IsSourceMerged
        {
            get
            {
                return syncAnnotations;
            }
            set
            {
                syncAnnotations = value;
            }
        }

        /// <summary>
        /// Gets or sets the index at which the pages are to be inserted into a destination
        /// PDF document.
        /// </summary>
        /// <remarks>
        /// Negative index value means that pages should be added at the end of the document.
        /// </remarks>
        public int Index
        {
            get
            {
                return index;
            }
            set
            {
                index = value;
            }
        }

        /// <summary>
        /// Gets or sets the range of pages to merge.
        /// </summary>
        public OutputRange PagesRange
        {
            get
            {
                return pagesRange;
            }
            set
            {
                pagesRange = value;
            }
        }

        /// <summary>
        /// Gets or sets a value determining whether to copy named destinations from source PDF document.
        /// </summary>
        public bool CopyNamedDestinations
        {
            get
            {
                return copyNamedDestinations;
            }
            set
            {
                copyNamedDestinations = value;
            }
        }

        /// <summary>
        /// Gets or sets a value determining whether to copy document-level embedded files from source PDF document.
        /// </summary>
        public bool CopyDocumentLevelEmbeddedFiles
        {
            get
            {
                return copyDocumentLevelEmbeddedFiles;
            }
            set
            {
                copyDocumentLevelEmbeddedFiles = value;
            }
        }

        /// <summary>
        /// Gets or sets a value determining whether to copy interactive form fields from source PDF document.
        /// </summary>
        /// <remarks>
        /// Fields referenced by copied annotations are copied regardless of the value of this property.
        /// </remarks>
        public bool CopyFields
        {
            get
            {
                return copyFields;
            }
            set
            {
                copyFields = value;
            }
        }

        /// <summary>
        /// Gets or sets outline merge mode.
        /// </summary>
        public OutlineMergeMode OutlineMergeMode
        {
            get
            {
                return outlineMergeMode;
            }
            set
            {
                outlineMergeMode = value;
            }
        }

        /// <summary>
        /// Destination outline where source document outlines must be added.
        /// </summary>
        public OutlineNodeCollection DestinationOutlines
        {
            get
            {
                return destinationOutlines;
            }
            set
            {
                destinationOutlines = value;
            }
        }

        /// <summary>
        /// Gets or sets a value determining whether to merge <see cref="Doc.StructureTree"/>.
        /// </summary>
        public bool MergeStructTree
        {
            get
            {
                return mergeStructTree;
            }
            set
            {
                mergeStructTree = value;
            }
        }

        /// <summary>
        /// Destination items where root source items are added.
        /// </summary>
        public StructTreeItemCollection DestinationStructTreeItems
        {
            get
            {
                return destinationStructTreeItems;
            }
            set
            {
                destinationStructTreeItems = value;
            }
        }

        /// <summary>
        /// Gets or sets a value determining whether to copy optional content from source PDF document.
        /// </summary>
        public bool CopyOptionalContent
        {
            get
            {
                return copyOptionalContent;
            }
            set
            {
                copyOptionalContent = value;
            }
        }

        /// <summary>
        /// Gets or sets a value determining whether to copy associated files from source PDF document.
        /// If set to false, the copied pages will not have /AF.
        /// </summary>
        public bool CopyAssociatedFiles
        {
            get
            {
                return copyAssociatedFiles;
            }
            set
            {
                copyAssociatedFiles = value;
            }
        }

        /// <summary>
        /// Gets or sets a value determining whether to copy mandatory article threads that have beads on the copied pages.
        /// </summary>
        public bool CopyArticleThreads
        {
            get
            {
                return copyArticleThreads;
            }
            set
            {
                copyArticleThreads = value;
            }
        }

        /// <summary>
        /// Gets or sets a value determining whether to remove duplicate images when copying pages.
        /// </summary>
        public bool RemoveDuplicateImages
        {
            get
            {
                return removeDuplicateImages;
            }
            set
            {
                removeDuplicateImages = value;
            }
        }
    } // class MergeDocumentOptions

    /// <summary>
    /// Per-merge working state: options, source and destination documents, and the table that maps
    /// source objects to their copies.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class MergeDocumentsData
    {
        public MergeDocumentOptions Options;

        public EldeRaDocument SourceDoc;

        public EldeRaDocument Doc;

        internal bool UsesBuilder;

        internal GrapeCity.Documents.OpenType.PageResources Target;

        internal bool IsCopyPending;

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal bool IsSameDocument()
        {
            // Reference comparison; true when a document is merged into itself, which changes how
            // the mapping methods behave.
            return Doc == SourceDoc;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal bool ShouldCopyOptionalContent()
        {
            // Merging a document into itself never copies optional content, since it already
            // exists in the destination.
            return !IsSameDocument() && Options.CopyOptionalContent;
        }

        /// <summary>
        /// Keyed by source object and holding its copy, so each source object is cloned at most
        /// once per merge.
        /// </summary>
        internal readonly System.Collections.Generic.Dictionary<IPdfObject, IPdfObject> MappedObjects =
            new System.Collections.Generic.Dictionary<IPdfObject, IPdfObject>();

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal void MapObject(IPdfObject from, IPdfObject to)
        {
            // Dictionary.Add throws on a duplicate key, so mapping the same source object twice is
            // an error.
            MappedObjects.Add(from, to);
        }

        /// <summary>
        /// Gets the object recorded in <see cref="MappedObjects"/> for <paramref name="oldValue"/>.
        /// When a document is merged with itself, objects other than pages, annotations, fields,
        /// content streams and indirect objects map to themselves.
        /// </summary>
        internal bool TryGetMapping(IPdfObject oldValue, out IPdfObject newValue)
        {
            // In a self-merge only pages, annotations, fields, content streams and indirect
            // objects get new copies; everything else is shared.
            if(Doc == SourceDoc)
            {
                // Optimization to avoid map lookups for pages and annots when merging
                // a document with itself (e.g. removing pages via merging)
                if (oldValue is Page || oldValue is GrapeCity.Documents.Pdf.Annotations.AnnotationBase 
                                     || oldValue is GrapeCity.Documents.Pdf.AcroForms.Field 
                                     || oldValue is PageContentStream
                                     || oldValue is PdfIndirectObjectBase)
                {
                    // These types may be dropped in a self-merge, so they resolve only when they
                    // were explicitly mapped.
                    return MappedObjects.TryGetValue(oldValue, out newValue);
                }
                // Any other object maps to itself and the lookup always succeeds.
                newValue = oldValue;
                return true;
            }
            
            return MappedObjects.TryGetValue(oldValue, out newValue);
        }

        /// <summary>
        /// Gets the object recorded in <see cref="MappedObjects"/> for <paramref name="oldValue"/>
        /// provided that it is of type <typeparamref name="T"/>.
        /// </summary>
        internal bool TryGetMappedObject<T>(IPdfObject oldValue, out T value) where T : class
        {
            // Ensures the out value is null on every failed path.
            value = null;
            IPdfObject newValue;

            // Same identity rule as TryGetMapping: in a self-merge only the listed types need an
            // explicit mapping.
            if (Doc == SourceDoc)
            {
                if (oldValue is Page || oldValue is GrapeCity.Documents.Pdf.Annotations.AnnotationBase 
                                     || oldValue is GrapeCity.Documents.Pdf.AcroForms.Field 
                                     || oldValue is PageContentStream
                                     || oldValue is PdfIndirectObjectBase)
                {
                    if (!MappedObjects.TryGetValue(oldValue, out newValue))
                    {
                        return false;
                    }
                }
                else
                {
                    newValue = oldValue;
                }
            }
            else
            if (!MappedObjects.TryGetValue(oldValue, out newValue))
            {
                return false;
            }
            
            // Fails when the mapped object is not a T, even though a mapping exists.
            value = newValue as T;
            return value != null;
        }

        internal bool NeedsMapping(IPdfObject oldValue)
        {
            if (Doc == SourceDoc)
            {
                // In a self-merge, shared types always count as mapped, and the listed types count
                // only when present in the table.
                return !(oldValue is Page) && !(oldValue is GrapeCity.Documents.Pdf.Annotations.AnnotationBase)
                                        && !(oldValue is GrapeCity.Documents.Pdf.AcroForms.Field)
                                        && !(oldValue is PageContentStream)
                                        && !(oldValue is PdfIndirectObjectBase)
                                        || MappedObjects.ContainsKey(oldValue);
            }
            // Outside a self-merge, an entry mapped to null counts as not mapped.
            return MappedObjects.TryGetValue(oldValue, out var newValue) && newValue != null;
        }

        /// <summary>
        /// Appends an increasing counter until the name is free in newFields, e.g. "Name" taken
        /// gives "Name2", then "Name3".
        /// </summary>
        internal void EnsureUniqueFieldName(AcroForms.Field field, FieldCollection newFields)
        {
            var name = field.Name;
            int i = 1;
            // Checks the candidate name on each pass, so the loop ends at the first number not
            // already in use.
            while (newFields.FindByName(name) != null)
            {
                i++;
                name = field.Name + i.ToString();
            }
            field.Name = name;
        }

        /// <summary>
        /// With a copy pending, rebuilds resources from the content streams actually parsed;
        /// otherwise clones them whole.
        /// </summary>
        internal GrapeCity.Documents.OpenType.PageResources CloneWithBuilder(GrapeCity.Documents.OpenType.PageResources operations, System.Action<System.Func<System.IO.Stream, bool>> addStreamsContent)
        {
            if (IsCopyPending)
            {
                var exchanger = new GrapeCity.Documents.OpenType.ResourceCollector();
                // The callback gets each content stream; the true it returns is passed back to
                // addStreamsContent.
                addStreamsContent(stream =>
                {
                    var copier = new GrapeCity.Documents.OpenType.ContentStreamParser2(SourceDoc, stream, true, operations);
                    var cloner = new GrapeCity.Documents.OpenType.ResourceCollectingProcessor(copier, operations, exchanger);

                    // Parsing the stream records in exchanger the resources it uses, which
                    // BuildResources then turns into the new set.
                    cloner.Initialize();

                    return true;
                });

                var newOperations = exchanger.BuildResources(this);
                // PieceInfo is not rebuilt from the streams, so it is cloned separately; a null
                // source leaves it null.
                newOperations.PieceInfo = operations.PieceInfo?.CloneForMerge(this) as PdfArray;
                return newOperations;
            }
            else
            {
                return CloneMergedObject(operations);
            }
        }

        internal TIPdfObject CloneMergedObject<TIPdfObject>(TIPdfObject value) where TIPdfObject : IPdfObject
        {
            // A null input returns default, so callers may pass optional objects straight through.
            if (value == null)
                return default(TIPdfObject);

            IPdfObject copy = value.CloneForMerge(this);
            // Throws InvalidCastException if CloneForMerge returns an object of a different type.
            return (TIPdfObject)copy;
        }
    } // class MergeDocumentsData
} // namespace GrapeCity.Documents.Pdf
