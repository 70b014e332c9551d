/*
 * Base for the entries of a StructParentMap: each one ties a content item to its structure data,
 * supplies the map key, compares itself with another entry and writes its value into the parent
 * tree. The explicit IPdfObject members let an entry go to a writer as a plain object that reports
 * itself loaded, not indirect, with an empty object id and a null merge clone. Their setters
 * ignore the values they are given.
 */
using GrapeCity.Documents.Pdf.Structure;
using System;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Writer;

namespace GrapeCity.Documents.OpenType
{
    internal abstract class StructParentEntry : IPdfObject
    {
        public GrapeCity.Documents.Pdf.Structure.IContentItem ContentItem;

        public abstract ContentItemKey GetKey();

        public virtual bool Matches(StructParentEntry obj)
        {
            // The base match requires the same content item instance; subclasses call it and then
            // add their own checks.
            return object.ReferenceEquals(ContentItem, obj.ContentItem);
        }

        public abstract void Write(PdfStreamWriterBase sw);

        bool IPdfObject.WasLoaded
        {
            get
            {
                return true;
            }
            set
            {
            }
        }

        bool IPdfObject.Indirect
        {
            get
            {
                return false;
            }
        }

        PdfObjID IPdfObject.ObjID
        {
            get
            {
                return PdfObjID.Empty;
            }
            set
            {
            }
        }

        bool IPdfObject.ObjIDGenerated
        {
            get
            {
                return true;
            }
            set
            {
            }
        }

        bool IPdfObject.Empty
        {
            get
            {
                return false;
            }
        }

        int IPdfObject.DocID
        {
            get
            {
                return Int32.MaxValue;
            }
        }

        IPdfObject IPdfObject.CloneForMerge(MergeDocumentsData data)
        {
            return null;
        }

        bool IPdfObject.IsContentChanged(EldeRaDocument doc)
        {
            return false;
        }

        void IPdfObject.ResetContentChanged(EldeRaDocument doc)
        {
        }

        void IPdfObject.WriteIndirectObject(PdfDocStreamWriter wr)
        {
        }

        /// <summary>
        /// Subclasses keep this number on the content item itself, so assigning it renumbers the
        /// item.
        /// </summary>
        public abstract int? StructParentId
        {
            get;
            set;
        }
    }
}
