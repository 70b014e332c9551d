/*
 * A direct PDF array: a list of PDF objects that can be built from rectangles, offsets, matrices,
 * colors, points, quadrilaterals, number arrays or strings, with most inputs turned into PdfNumber
 * items in the order PDF expects. Writing sends the items between the writer's begin and end array
 * calls, and merging clones each item into a fresh array. The loaded and changed states are bits
 * in one shared flags integer. As an IPdfObject it reports an empty object ID and refuses indirect
 * writing; PdfArrayObject wraps a PdfArray for the indirect form.
 */
namespace GrapeCity.Documents.Pdf.Spec
{
  using System;
  using System.Collections.Generic;
  using System.Drawing;
  using System.Drawing.Drawing2D;
  using System.Linq;
  using System.Numerics;
  using System.Text;
  using GrapeCity.Documents.Common;
  using GrapeCity.Documents.Pdf.Writer;
  using GrapeCity.Documents.OpenType;

  internal class PdfArray : List<IPdfObject>, IPdfArray
  {
    #region ** static members

    // [ 1 0 0 1 0 0 ]
    public static readonly PdfArray IdentityMatrix = new PdfArray(Matrix3x2.Identity);

    #endregion

    #region private

    private protected const int c_flgWasLoaded = 1;
    private protected const int c_flgChanged = 2;
    private protected const int c_flgMax = 2;

    private protected int m_Flags;

    internal bool WasLoadedFlag { get => BitFlags.HasFlag(m_Flags, c_flgWasLoaded); set => BitFlags.SetFlag(ref m_Flags, c_flgWasLoaded, value); }

    /// <summary>
    /// Each item makes its own merge clone, so nested objects are remapped through the same data;
    /// the flags are not copied, so the clone starts neither loaded nor changed.
    /// </summary>
    internal PdfArray CloneForMerge(MergeDocumentsData data)
    {
      PdfArray ret = new PdfArray();
      foreach (var item in this)
      {
        ret.Add(item.CloneForMerge(data));
      }
      return ret;
    }

    internal void WriteArray(PdfStreamWriterBase writer)
    {
      writer.BeginArray();
      foreach (var item in this)
      {
        writer.Write(item);
      }
      writer.EndArray();
    }

    #endregion

    #region ** ctor

    public PdfArray()
    {
    }

    public PdfArray(int capacity) : base(capacity)
    {
    }

    /// <summary>
    /// Normalizes to [minX minY maxX maxY] whatever the sign of width or height: for
    /// RectangleF(10,20,30,40), Left=10, Right=40, Top=20, Bottom=60; bottom=20 and top=60 are
    /// swapped, giving [10 20 40 60].
    /// </summary>
    public PdfArray(RectangleF rect) : this(4)
    {
      var left = rect.Left;
      var right = rect.Right;
      if (left > right)
        BitFlags.Swap(ref left, ref right);
      var bottom = rect.Top;
      var top = rect.Bottom;
      if (bottom < top)
        BitFlags.Swap(ref bottom, ref top);
      Add(new PdfNumber(left));
      Add(new PdfNumber(top));
      Add(new PdfNumber(right));
      Add(new PdfNumber(bottom));
    }

    public PdfArray(Offsets offsets) : this(4)
    {
      Add(new PdfNumber(offsets.Left));
      Add(new PdfNumber(offsets.Top));
      Add(new PdfNumber(offsets.Right));
      Add(new PdfNumber(offsets.Bottom));
    }

    /// <summary>
    /// Writes the six entries M11 M12 M21 M22 M31 M32; the capacity of 4 is only an initial size
    /// and the list grows.
    /// </summary>
    public PdfArray(Matrix3x2 matrix) : this(4)
    {
      Add(new PdfNumber(matrix.M11));
      Add(new PdfNumber(matrix.M12));
      Add(new PdfNumber(matrix.M21));
      Add(new PdfNumber(matrix.M22));
      Add(new PdfNumber(matrix.M31));
      Add(new PdfNumber(matrix.M32));
    }

    /// <summary>
    /// Turns a size into the far corner: (5, 5, 10, 20) gives [5 5 15 25].
    /// </summary>
    public PdfArray(double x, double y, double width, double height) : this(4)
    {
      Add(new PdfNumber(x));
      Add(new PdfNumber(y));
      Add(new PdfNumber(x + width));
      Add(new PdfNumber(y + height));
    }

    /// <summary>
    /// An explicitly passed null array throws when items.Length is read.
    /// </summary>
    public PdfArray(params IPdfObject[] items) : base(items.Length)
    {
      this.AddRange(items);
    }

    public PdfArray(float[] values) : this(values.Length)
    {
      foreach (var value in values)
      {
        this.Add(new PdfNumber(value));
      }
    }

    public PdfArray(int[] values) : this(values.Length)
    {
      foreach (var value in values)
      {
        this.Add(new PdfNumber(value));
      }
    }

    /// <summary>
    /// Alpha is dropped and each channel is scaled to 0..1, so R=255 gives 1 and R=51 gives 0.2.
    /// </summary>
    public PdfArray(Color value) : this(3)
    {
      Add(new PdfNumber(value.R / (float)0xFF));
      Add(new PdfNumber(value.G / (float)0xFF));
      Add(new PdfNumber(value.B / (float)0xFF));
    }

    public PdfArray(IReadOnlyList<PointF> value) : this(value.Count * 2)
    {
      foreach (var pt in value)
      {
        Add(new PdfNumber(pt.X));
        Add(new PdfNumber(pt.Y));
      }
    }

    /// <summary>
    /// Each quadrilateral adds eight numbers, one x,y pair per corner.
    /// </summary>
    public PdfArray(IReadOnlyList<Quadrilateral> value) : this(value.Count * 8)
    {
      foreach (var q in value)
      {
        // PDF Spec: quadPoints shall be ordered in a counterclockwise order:
        // lower-left, lower-right, upper-right, and upper-left
        // ~ B,C,A,D
        Add(new PdfNumber(q.B.X));
        Add(new PdfNumber(q.B.Y));
        Add(new PdfNumber(q.C.X));
        Add(new PdfNumber(q.C.Y));
        Add(new PdfNumber(q.A.X));
        Add(new PdfNumber(q.A.Y));
        Add(new PdfNumber(q.D.X));
        Add(new PdfNumber(q.D.Y));
      }
    }

    #endregion

    #region ** object model

    public bool Changed { get => BitFlags.HasFlag(m_Flags, c_flgChanged); set => BitFlags.SetFlag(ref m_Flags, c_flgChanged, value); }

    #endregion

    #region ** overrides

    /// <summary>
    /// Items are joined by single spaces using their own ToString, so an identity matrix prints as
    /// [1 0 0 1 0 0] and an empty array as [].
    /// </summary>
    public override string ToString()
    {
      StringBuilder sb = new StringBuilder();
      sb.Append("[");
      if (Count > 0)
      {
        sb.Append(this[0].ToString());
        for (var i = 1; i < Count; ++i)
        {
          sb.Append(' ');
          sb.Append(this[i].ToString());
        }
      }
      sb.Append("]");
      return sb.ToString();
    }

    #endregion

    #region ** IPdfObject

    bool IPdfObject.Indirect => false;

    /// <summary>
    /// The setter discards the value, so the array always reports PdfObjID.Empty.
    /// </summary>
    PdfObjID IPdfObject.ObjID { get => PdfObjID.Empty; set { } }

    bool IPdfObject.WasLoaded { get => WasLoadedFlag; set => WasLoadedFlag = value; }

    bool IPdfObject.ObjIDGenerated { get => true; set { } }

    bool IPdfObject.Empty => false;

    int IPdfObject.DocID => int.MaxValue;

    /// <summary>
    /// Both change detection and reset are delegated to IPdfArrayExt together with the document.
    /// </summary>
    bool IPdfObject.IsContentChanged(EldeRaDocument doc)
    {
      return IPdfArrayExt.NeedsRewrite(this, doc);
    }

    void IPdfObject.ResetContentChanged(EldeRaDocument doc)
    {
      IPdfArrayExt.RemoveForeignItems(this, doc);
    }

    IPdfObject IPdfObject.CloneForMerge(MergeDocumentsData data)
    {
      return this.CloneForMerge(data);
    }

    void IPdfObject.Write(PdfStreamWriterBase writer)
    {
      this.WriteArray(writer);
    }

    void IPdfObject.WriteIndirectObject(PdfDocStreamWriter writer)
    {
      // A direct array has no object ID of its own, so it cannot be written as an indirect object.
      throw new InvalidOperationException();
    }

    #endregion

    #region ** IPdfArray

    IList<IPdfObject> IPdfArray.Array => this;

    bool IPdfArray.IsCollection => false;

    #endregion

    #region ** misc

    /// <summary>
    /// Null input returns null, not an empty array. With skipEmpty true (the default), null and
    /// empty strings are left out, so {"a","","b"} gives two items.
    /// </summary>
    public static PdfArray CreateStringsArray(IEnumerable<string> strings, bool skipEmpty = true)
    {
      if (strings == null)
        return null;
      var ret = new PdfArray();
      foreach (var item in strings)
      {
        if (!skipEmpty || !String.IsNullOrEmpty(item))
          ret.Add(PdfString.FromString(item));
      }
      return ret;
    }

    /// <summary>
    /// Filters like CreateStringsArray, but each kept item becomes a name from PdfName.GetOrCreate.
    /// </summary>
    public static PdfArray CreateNamesArray(IEnumerable<string> strings, bool skipEmpty = true)
    {
      if (strings == null)
        return null;
      var ret = new PdfArray();
      foreach (var item in strings)
      {
        if (!skipEmpty || !String.IsNullOrEmpty(item))
          ret.Add(PdfName.GetOrCreate(item));
      }
      return ret;
    }

    #endregion
  }
}
