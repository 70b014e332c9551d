/*
 * Writes a document's PDF objects by walking the object graph from each indirect object it is
 * asked to write. WriteIndirectIfNeeded resolves references and records each indirect object once
 * in visitedObjects. It then either writes the object or, if CanWriteObject refuses it, descends
 * into its arrays and dictionaries so indirect objects beneath it are still considered. Write and
 * AddDictEntry emit references for indirect values and queue them for writing, while direct values
 * are written inline.
 */
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Writer;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;

namespace GrapeCity.Documents.OpenType
{
	internal class ObjectStreamWriter : PdfDocStreamWriter
	{
		/// <summary>
		/// Every indirect object accepted by WriteIndirectIfNeeded lands here, so reference cycles
		/// cannot cause endless recursion and no object is written twice.
		/// </summary>
		private readonly HashSet<IPdfObject> visitedObjects = new HashSet<IPdfObject>();

		public ObjectStreamWriter(EldeRaDocument doc, Stream stream)
			: base(doc, stream)
		{
		}

		/// <summary>
		/// Indirect items already in WrittenDicts or visitedObjects are skipped; other indirect
		/// items go to WriteIndirectIfNeeded, and direct items are walked for nested indirect
		/// objects.
		/// </summary>
		private void VisitArray(IPdfArray array)
		{
			foreach (IPdfObject item in array.Array)
			{
				IPdfObject pdfObject = IPdfObjectExt.ResolveRef(item);
				if (pdfObject == null)
				{
					continue;
				}
				if (pdfObject.Indirect)
				{
					IPdfDict val = pdfObject as IPdfDict;
					if ((val != null && this.WrittenDicts != null && this.WrittenDicts.Contains(val)) || this.visitedObjects.Contains(pdfObject))
					{
						continue;
					}
					this.WriteIndirectIfNeeded(pdfObject);
				}
				else
				{
					this.VisitChildren(pdfObject);
				}
			}
		}

		/// <summary>
		/// Same walk as VisitArray, but over the dictionary values only; keys are never visited.
		/// </summary>
		private void VisitDict(IPdfDict dict)
		{
			foreach (IPdfObject value in dict.Dict.Values)
			{
				IPdfObject pdfObject = IPdfObjectExt.ResolveRef(value);
				if (pdfObject == null)
				{
					continue;
				}
				if (pdfObject.Indirect)
				{
					IPdfDict val = pdfObject as IPdfDict;
					if ((val != null && this.WrittenDicts != null && this.WrittenDicts.Contains(val)) || this.visitedObjects.Contains(pdfObject))
					{
						continue;
					}
					this.WriteIndirectIfNeeded(pdfObject);
				}
				else
				{
					this.VisitChildren(pdfObject);
				}
			}
		}

		/// <summary>
		/// Only arrays and dictionaries have children; any other object ends the walk here.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private void VisitChildren(IPdfObject obj)
		{
			IPdfArray val = obj as IPdfArray;
			if (val != null)
			{
				this.VisitArray(val);
			}
			else
			{
				if (!(obj is IPdfDict val2))
				{
					return;
				}
				this.VisitDict(val2);
			}
		}

		/// <summary>
		/// Refuses objects from another document (a DocID of int.MaxValue is still accepted),
		/// loaded objects whose content is unchanged, and empty objects that were never loaded.
		/// </summary>
		private protected override bool CanWriteObject(IPdfObject obj)
		{
			if (obj.DocID != Doc.DocId && obj.DocID != int.MaxValue)
			{
				return false;
			}
			if (obj.ObjIDGenerated)
			{
				if (Doc.ObjectTableValue.q(obj.ObjID) > 0)
				{
					return false;
				}
				if (obj.WasLoaded)
				{
					if (!obj.IsContentChanged(Doc))
					{
						return false;
					}
				}
				else if (obj.Empty)
				{
					return false;
				}
			}
			else
			{
				if (obj.WasLoaded)
				{
					if (!obj.IsContentChanged(Doc))
					{
						return false;
					}
				}
				else if (obj.Empty)
				{
					return false;
				}
				// Objects without a generated ID are passed to Doc.ObjectTableValue.o only after
				// passing every check.
				Doc.ObjectTableValue.o(obj);
			}
			return true;
		}

		internal override void WriteIndirectIfNeeded(IPdfObject obj)
		{
			if (obj == null)
			{
				return;
			}
			obj = IPdfObjectExt.ResolveRef(obj);
			// Add returns false for an already visited object, so repeat requests return at once,
			// even during that object's own write.
			if (obj == null || !obj.Indirect || !this.visitedObjects.Add(obj))
			{
				return;
			}
			if (this.CanWriteObject(obj))
			{
				obj.WriteIndirectObject(this);
			}
			else
			{
				// A skipped object may still reference objects that need writing.
				this.VisitChildren(obj);
			}
		}

		/// <summary>
		/// Invalid objects become PDF null; if PrepareIndirectReference fails for an indirect
		/// object, nothing is written.
		/// </summary>
		public override void Write(IPdfObject obj)
		{
			obj = IPdfObjectExt.ResolveRef(obj);
			if (base.IsInvalidObject(obj))
			{
				WriteNull();
				return;
			}
			if (obj.Indirect)
			{
				if (this.PrepareIndirectReference(obj))
				{
					WriteRef(obj.ObjID);
					if (!this.visitedObjects.Contains(obj))
					{
						this.QueueForWrite(obj);
					}
				}
			}
			else
			{
				obj.Write(this);
			}
		}

		/// <summary>
		/// Mirrors Write, except that an invalid value omits the entry instead of writing null.
		/// </summary>
		public override void AddDictEntry(PdfName name, IPdfObject value)
		{
			value = IPdfObjectExt.ResolveRef(value);
			if (!base.IsInvalidObject(value))
			{
				if (value.Indirect)
				{
					if (this.PrepareIndirectReference(value))
					{
						AddDictEntryObjRef(name, value.ObjID);
						if (!this.visitedObjects.Contains(value))
						{
							this.QueueForWrite(value);
						}
					}
				}
				else
				{
					BeginEntry(name);
					value.Write(this);
					EndEntry();
				}
			}
		}
	}
}
