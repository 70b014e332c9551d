/*
 * Writes indirect objects so that each object instance is written at most once by this writer,
 * tracked in a set. Objects loaded from a file are written only when their content has changed.
 * When an object is skipped, its arrays and dictionaries are still walked, so that changed or new
 * indirect objects nested inside it are reached. Objects referenced while an object is written are
 * queued unless the set already holds them, and are then written through WriteObjectIndirect after
 * the current object ends.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Writer;

using GrapeCity.Documents.OpenType;
namespace GrapeCity.Documents.Core
{
    internal class TrackingStreamWriter : PdfDocStreamWriter
    {
        /// <summary>
        /// Holds every object instance already handled by WriteObjectIndirect, whether it was
        /// written or only walked; membership is what prevents repeated output and endless
        /// recursion on reference cycles.
        /// </summary>
        readonly System.Collections.Generic.HashSet<IPdfObject> m_AlreadyWritten = new System.Collections.Generic.HashSet<IPdfObject>();

        public TrackingStreamWriter(EldeRaDocument doc, Stream stream) : base(doc, stream)
        {
        }

        /// <summary>
        /// Indirect elements are handed to WriteObjectIndirect unless they are excluded
        /// dictionaries or already handled; direct elements are searched recursively for indirect
        /// objects they contain.
        /// </summary>
        private void OutArray(IPdfArray obj)
        {
            foreach(var v in obj.Array)
            {
                var avu = v.UnwrapPostponedInit();
                if(avu == null)
                    continue;
                if(avu.Indirect)
                {
                    if((!(avu is IPdfDict dict) || excludedDicts == null || !excludedDicts.Contains(dict))
                        && !m_AlreadyWritten.Contains(avu))
                        WriteObjectIndirect(avu);
                }
                else
                    OutIndirectObjects(avu);
            }
        }
        /// <summary>
        /// Same walk as OutArray, applied to the dictionary's values; the keys are not inspected.
        /// </summary>
        private void OutDict(IPdfDict obj)
        {
            foreach(var v in obj.Dict.Values)
            {
                var avu = v.UnwrapPostponedInit();
                if(avu == null)
                    continue;
                if(avu.Indirect)
                {
					//excluded dictionaries are not written indirectly
					if((!(avu is IPdfDict dict) || excludedDicts == null || !excludedDicts.Contains(dict))
                        && !m_AlreadyWritten.Contains(avu))
                        WriteObjectIndirect(avu);
                }
				else
					OutIndirectObjects(avu);
			}
        }

        /// <summary>
        /// Only arrays and dictionaries are descended into; any other object type contains no
        /// nested objects to visit and is ignored.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void OutIndirectObjects(IPdfObject obj)
        {
            if(obj is IPdfArray arr)
            {
                OutArray(arr);
                return;
            }

            if(obj is IPdfDict dict)
            {
                OutDict(dict);
                return;
            }
        }
        
        /// <summary>
        /// Unlike the base rule, an object that was loaded and is unchanged is never rewritten,
        /// whether or not it already has an ID; an unloaded object is skipped only when empty. As
        /// in the base class, a true result for an object without an ID assigns it one as a side
        /// effect.
        /// </summary>
        private protected override bool ShouldWriteIndirect(IPdfObject obj)
        {
            if(obj.DocID != Doc.Revision && obj.DocID != Int32.MaxValue)
                return false; //object from another document shouldn't be written

            if(obj.ObjIDGenerated) //has id
            {
                if(Doc.CrossReferenceTable.GetOffset(obj.ObjID) > 0)
                    return false; //obj is already written
                if(obj.WasLoaded) //only if loaded and was changed
                {
                    if(!obj.IsContentChanged(Doc))
                        return false;
                }
                else
                {
                    if(obj.Empty)
                        return false; //do not have a value, should not be written
                }
            }
			else //does not have id
            {
                if(obj.WasLoaded) //only if loaded and was changed
                {
                    if(!obj.IsContentChanged(Doc))
                        return false;
                }
                else
                {
                    if(obj.Empty)
                        return false; //do not have a value, should not be written
                }
                //sets obj.ObjID
                this.Doc.CrossReferenceTable.SetObjID(obj);
            }
            return true;
        }
        /// <summary>
        /// The object is added to the set before anything else is done with it, so a reference
        /// chain that leads back to it, for example a child pointing to its parent, returns at the
        /// membership check instead of recursing forever.
        /// </summary>
        internal override void WriteObjectIndirect(IPdfObject obj)
        {
            if(obj == null)
                return;
            obj = obj.UnwrapPostponedInit();
            if(obj == null)
                return;
            if(!obj.Indirect)
                return;

            if(m_AlreadyWritten.Contains(obj))
                return;

            m_AlreadyWritten.Add(obj);
            if(ShouldWriteIndirect(obj))
                obj.WriteIndirectObject(this);
			else
				OutIndirectObjects(obj);
        }

		/// <summary>
		/// Differs from the base Write only in the queueing test: an object is queued unless the
		/// set already holds it, rather than by calling ShouldWriteIndirect, which would assign IDs
		/// as a side effect.
		/// </summary>
		public override void Write(IPdfObject value)
		{
			value = value.UnwrapPostponedInit();

			if(IsNullOrEmptyObject(value))
			{
				this.WriteNull();
				return;
			}

			if(value.Indirect)
			{
				if(TryRegisterObject(value))
				{
					this.WriteRef(value.ObjID);
					if(!m_AlreadyWritten.Contains(value))
						this.QueueObject(value);
				}
			}
			else
				value.Write(this);
		}

		/// <summary>
		/// Null, empty or foreign objects are left out of the dictionary entirely; indirect ones
		/// become a reference and are queued unless already handled.
		/// </summary>
		public override void AddDictEntry(PdfName key, IPdfObject value)
		{
			value = value.UnwrapPostponedInit();

			if(IsNullOrEmptyObject(value))
				return;

			if(value.Indirect)
			{
				if(TryRegisterObject(value))
				{
					this.AddDictEntryObjRef(key, value.ObjID);
					if(!m_AlreadyWritten.Contains(value))
						this.QueueObject(value);
				}
			}
			else
			{
				this.BeginEntry(key);
				value.Write(this);
				this.EndEntry();
			}
		}

	}
}
