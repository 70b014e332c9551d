/*
 * Base classes for PDF indirect objects, which pair a wrapped value with an object ID.
 * PdfIndirectObjectBase implements IPdfObject by forwarding change tracking and writing to the
 * wrapped Value, and it frames that value between BeginObj and EndObj with the ID. The generic
 * subclass keeps the value in Content and clones it for document merging through a mapping table,
 * so each source object is copied once. Concrete subclasses supply only an empty copy of
 * themselves.
 */
using GrapeCity.Documents.Pdf.Writer;
using GrapeCity.Documents.OpenType;
using System;

namespace GrapeCity.Documents.Pdf.Spec
{
  internal abstract class PdfIndirectObjectBase : IPdfObject
  {
    private protected const int c_flgWasLoaded = 1;
    private protected const int c_flgObjIDGenerated = 2;
    private protected const int c_flgMax = 2;

    /// <summary>
    /// Bit set of the c_flg constants; LoadedFlag and ObjIDGeneratedFlag each read and write one
    /// bit of it.
    /// </summary>
    private protected int m_Flags;
    internal PdfObjID objectId;

    protected PdfIndirectObjectBase()
    {
    }

    internal abstract IPdfObject CloneForMerge(MergeDocumentsData mdd);

    public abstract IPdfObject Value { get; }

    internal bool LoadedFlag
    {
      get => BitFlags.IsSet(m_Flags, c_flgWasLoaded);
      set => BitFlags.Set(ref m_Flags, c_flgWasLoaded, value);
    }

    internal bool ObjIDGeneratedFlag
    {
      get => BitFlags.IsSet(m_Flags, c_flgObjIDGenerated);
      set => BitFlags.Set(ref m_Flags, c_flgObjIDGenerated, value);
    }

    internal virtual bool IsContentChanged(EldeRaDocument doc) => Value.IsContentChanged(doc);

    internal virtual void ResetContentChanged(EldeRaDocument doc)
    {
      Value.ResetContentChanged(doc);
    }

    internal virtual void Write(PdfStreamWriterBase wr)
    {
      Value.Write(wr);
    }

    internal virtual void WriteIndirectObject(PdfDocStreamWriter wr)
    {
      // The value is written through the virtual Write, so an override of Write also changes this
      // framed output.
      wr.BeginObj(objectId, true);
      Write(wr);
      wr.EndObj();
    }

    public override string ToString()
    {
      return Value.ToString() + " (indirect ID " + objectId.ToString() + ")";
    }

    public PdfObjID ObjID
    {
      get
      {
        return objectId;
      }
      set
      {
        objectId = value;
      }
    }

    /// <summary>
    /// Compares the wrapped value, not this wrapper, with other.
    /// </summary>
    public virtual bool IsContentEqual(IPdfObject other) => Value.Equals(other);

    bool IPdfObject.Indirect => true;

    bool IPdfObject.WasLoaded
    {
      get
      {
        return LoadedFlag;
      }
      set
      {
        LoadedFlag = value;
      }
    }

    bool IPdfObject.ObjIDGenerated
    {
      get
      {
        return ObjIDGeneratedFlag;
      }
      set
      {
        ObjIDGeneratedFlag = value;
      }
    }

    bool IPdfObject.Empty => false;

    int IPdfObject.DocID => int.MaxValue;

    /// <summary>
    /// The explicit interface members forward to the internal virtual ones, so overrides in
    /// subclasses also apply to calls made through IPdfObject.
    /// </summary>
    bool IPdfObject.IsContentChanged(EldeRaDocument doc) => IsContentChanged(doc);

    void IPdfObject.ResetContentChanged(EldeRaDocument doc) => ResetContentChanged(doc);

    IPdfObject IPdfObject.CloneForMerge(MergeDocumentsData mdd) => CloneForMerge(mdd);

    void IPdfObject.Write(PdfStreamWriterBase wr) => Write(wr);

    void IPdfObject.WriteIndirectObject(PdfDocStreamWriter wr) => WriteIndirectObject(wr);
  }

  internal abstract class PdfIndirectObject<TValue> : PdfIndirectObjectBase where TValue : IPdfObject
  {
    internal TValue Content;

    public PdfIndirectObject(TValue value)
    {
      Content = value;
    }

    private protected abstract PdfIndirectObject<TValue> CreateEmptyCopy(MergeDocumentsData mdd);

    private protected virtual void CopyContentFrom(PdfIndirectObject<TValue> source, MergeDocumentsData mdd)
    {
      this.Content = (TValue)source.Content.CloneForMerge(mdd);
    }

    internal override IPdfObject CloneForMerge(MergeDocumentsData mdd)
    {
      // A source object reached a second time, through another reference or a cycle, returns the
      // copy that was made first.
      if (mdd.TryGetMapping(this, out IPdfObject mapped))
        return mapped;

      PdfIndirectObject<TValue> res = CreateEmptyCopy(mdd);
      // The copy is mapped before its content is cloned, so a cycle leading back to this object
      // finds res instead of recursing without end.
      mdd.MapObject(this, res);
      if (res != null)
        res.CopyContentFrom(this, mdd);
      return res;
    }

    public override IPdfObject Value => Content;
  }
}
