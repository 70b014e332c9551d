/*
 * Models the PDF boolean as exactly two instances, True and False, because the constructor is
 * private. Equality, hashing, conversion to bool and writing all compare against True by
 * reference. As an IPdfObject it is direct, has an empty ObjID, reports DocID int.MaxValue and no
 * content changes, and merging returns the instance itself. This lets the same objects be shared
 * across documents; writing one as an indirect object throws.
 */
using System;
using System.Runtime.CompilerServices;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Writer;

namespace GrapeCity.Documents.Pdf.Spec
{
  internal class PdfBool : IPdfBool, IEquatable<PdfBool>
  {
    public static readonly PdfBool True = new PdfBool();
    public static readonly PdfBool False = new PdfBool();

    private PdfBool()
    { }

    internal void WriteValue(PdfStreamWriterBase w) => w.WriteBool(this == True);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static PdfBool FromBool(bool v) => v ? True : False;

    public bool Equals(PdfBool obj) => ReferenceEquals(this, obj);

    /// <inheritdoc />
    public override bool Equals(object obj) => ReferenceEquals(this, obj);

    /// <inheritdoc />
    public override int GetHashCode() => ((bool)this) ? int.MaxValue : 0;

    /// <inheritdoc />
    public override string ToString() => this == True ? "true" : "false";

    /// <summary>
    /// A null PdfBool converts to false.
    /// </summary>
    public static implicit operator bool(PdfBool v) => ReferenceEquals(v, True);

    public static explicit operator PdfBool(bool v) => v ? True : False;

    public static bool operator ==(PdfBool v1, PdfBool v2) => object.Equals(v1, v2);

    public static bool operator !=(PdfBool v1, PdfBool v2) => !object.Equals(v1, v2);

    #region IPdfObject

    bool IPdfObject.Indirect => false;

    PdfObjID IPdfObject.ObjID
    {
      get => PdfObjID.Empty;
      set { }
    }

    bool IPdfObject.WasLoaded
    {
      get => true;
      set { }
    }

    bool IPdfObject.ObjIDGenerated
    {
      get => true;
      set { }
    }

    bool IPdfObject.Empty => false;

    /// <summary>
    /// int.MaxValue is the value that NeedsRewrite and RemoveForeignItems treat as belonging to the
    /// current document.
    /// </summary>
    int IPdfObject.DocID => int.MaxValue;

    bool IPdfObject.IsContentChanged(EldeRaDocument doc) => false;

    void IPdfObject.ResetContentChanged(EldeRaDocument doc) { }

    IPdfObject IPdfObject.CloneForMerge(MergeDocumentsData mergeData) => this;

    void IPdfObject.Write(PdfStreamWriterBase w) => WriteValue(w);

    void IPdfObject.WriteIndirectObject(PdfDocStreamWriter w) => throw new InvalidOperationException();
    #endregion

    PdfBool IPdfBool.Bool => this;
  }
}
