/*
 * Writes PDF objects with space-filled placeholders in place of object headers and object
 * references, while still recording the stream position of each one in the cross-reference table.
 * Stream lengths are always written inline. An optional filter decides which referenced indirect
 * objects are queued for output.
 */
using System;
using System.IO;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Writer;

using GrapeCity.Documents.OpenType;
namespace GrapeCity.Documents.Core
{
    internal class RawObjectWriter : PdfDocStreamWriter
    {
        public Func<RawObjectWriter, IPdfObject, bool> ObjectFilter;
        public bool Enabled;

        public RawObjectWriter(EldeRaDocument doc, Stream stream) : base(doc, stream)
        {
        }

        private protected override void QueueObject(IPdfObject obj)
        {
            // With no filter, every object passed in is queued; otherwise the filter sees this
            // writer and the object and returns false to drop it.
            if(ObjectFilter == null || ObjectFilter(this, obj))
                base.QueueObject(obj);
        }

        internal override bool UseDirectLength => true;

        public override void BeginObj(PdfObjID objID)
        {
            // Clearing the length object ID means EndObj never emits a separate length object
            // here, which matches UseDirectLength being true.
            this.m_StreamLengthObjID = 0;
            this.m_CurrentObjID = objID;
            this.Doc.CrossReferenceTable.SetPosition(objID.ID, this.GetPosition());
            
            this.Write(ObjHeaderBytes);
            this.Write('\n');
            this.NeedDelimiter = false;
        }
        
        public override void WriteRef(PdfObjID objID)
        {
            this.WriteDelim();
            this.Doc.CrossReferenceTable.SetXPosition(objID, this.GetPosition());
            this.Write(RefTrailerBytes);
            NeedDelimiter = true;
        }
    }
}
