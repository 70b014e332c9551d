/*
 * Provides the single PDF null value. It is a direct object that writes itself through WriteNull
 * and has no object ID; its IPdfObject setters ignore their input, and its change tracking reports
 * no change.
 */
using GrapeCity.Documents.Pdf.Writer;
using System;

namespace GrapeCity.Documents.Pdf.Spec
{
  internal class PdfNull : IPdfNull, IEquatable<PdfNull>
  {
    /// <summary>
    /// The private constructor makes Instance the only object of this type, so Equals can compare
    /// references.
    /// </summary>
    public static readonly PdfNull Instance = new PdfNull();

    PdfNull Spec.IPdfNull.Null => this;

    private PdfNull()
    {
    }

    internal void WriteValue(PdfStreamWriterBase wr) => wr.WriteNull();

    bool IPdfObject.Indirect => false;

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

    bool IPdfObject.Empty => false;

    int IPdfObject.DocID => int.MaxValue;

    bool IPdfObject.IsContentChanged(EldeRaDocument doc) => false;

    void IPdfObject.ResetContentChanged(EldeRaDocument doc)
    {
    }

    /// <summary>
    /// The one instance is shared across documents, so merging returns it unchanged.
    /// </summary>
    IPdfObject IPdfObject.CloneForMerge(MergeDocumentsData mdd) => this;

    void IPdfObject.Write(PdfStreamWriterBase wr) => WriteValue(wr);

    /// <summary>
    /// A direct value cannot be written as an indirect object; it has to be wrapped, as
    /// PdfNullObject does.
    /// </summary>
    void IPdfObject.WriteIndirectObject(PdfDocStreamWriter wr) => throw new System.InvalidOperationException();

    public bool Equals(PdfNull other) => this == other;

    public override string ToString() => "null";
  }
}
