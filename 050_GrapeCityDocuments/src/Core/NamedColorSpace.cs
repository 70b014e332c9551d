/*
 * Handles a color space array whose entry 1 is an alternate color space and whose color values are
 * selected by a name operand. ReadColorValue takes the last operand as that name, looks up a
 * matching resource when a context is given, and may parse an alternate value from the operands
 * before it. NamedColorValue writes those alternate operands first and the name last, the same
 * order they are read in. It reports no components and one operand.
 */
using GrapeCity.Documents.OpenType;
namespace GrapeCity.Documents.Core
{
  using GrapeCity.Documents.Pdf;
  using GrapeCity.Documents.Pdf.Spec;
  using GrapeCity.Documents.Pdf.Wrappers;
  using System.Collections.Generic;

  internal class NamedColorSpace : ColorSpace2, IPdfArray, IPdfObject
  {
    private IPdfArray sourceArray;

    public NamedColorSpace(IPdfArray array)
    {
      this.sourceArray = array;
    }

    private protected override PdfWrapperBase CreateWrapper(MergeDocumentsData data) => new NamedColorSpace(null);

    override public IPdfObject PdfObject
    {
      get => this.sourceArray;
      internal set => this.sourceArray = (IPdfArray)value;
    }

    override internal ColorValue CreateDefaultValue()
    {
      GroupKind alternate = this.AlternateSpace;
      // The default has no name or resource; its alternate part is the alternate space's own
      // default when one exists.
      return new NamedColorValue(this, null, null, alternate == null ? null : alternate.CreateValue());
    }

    /// <summary>
    /// The name sits just before the offset from the end: for [0.2, 0.4, /Gold] with offset 0,
    /// index 2 holds /Gold and two operands precede it; anything but a name yields null.
    /// </summary>
    override internal ColorValue ReadColorValue(IList<IPdfObject> operands, int offset, ResourceContext context)
    {
      if (!(operands[operands.Count - offset - 1] is IPdfName nameObject))
        return null;
      PdfName name = nameObject.Name;
      ColorSpaceResource resource = context == null ? null : context.fs(name);
      GroupKind.PaintSpec alternateValue = null;
      var alternate = this.AlternateSpace;
      // The alternate value is parsed only when an alternate space exists and the operands before
      // the name pass this count check, starting one position further from the end.
      if (alternate != null && operands.Count - offset - 1 >= alternate.bl)
        alternateValue = alternate.ParseValue(operands, offset + 1, context);
      return new NamedColorValue(this, name, resource, alternateValue);
    }

    internal GroupKind AlternateSpace => PdfResolveHelpers.GetArrayObjectInline<GroupKind, IPdfObject>(this.sourceArray, 1, null, ColorSpace2.e);

    internal override int ComponentCount => 0;
    internal override int OperandCount => 1;

    #region IPdfArray Members

    IList<IPdfObject> IPdfArray.Array => this.sourceArray.Array;

    bool IPdfArray.Changed { get => this.sourceArray.Changed; set => this.sourceArray.Changed = value; }

    bool IPdfArray.IsCollection => false;

    #endregion

    internal class NamedColorValue : ColorValue
    {
      protected readonly NamedColorSpace Owner;

      public readonly PdfName Name;

      public readonly ColorSpaceResource Resource;

      public readonly GroupKind.PaintSpec AlternateValue;

      public NamedColorValue(NamedColorSpace owner, PdfName name, ColorSpaceResource resource, GroupKind.PaintSpec alternateValue)
      {
        this.Owner = owner;
        this.Name = name;
        this.Resource = resource;
        this.AlternateValue = alternateValue;
      }

      override internal void WriteValue(ContentWriter writer, PageResources context, bool flag) => base.a(writer, context, flag, this.Owner);

      override internal void WriteOperands(ContentWriter writer)
      {
        if (this.AlternateValue != null)
          this.AlternateValue.WriteBody(writer);
        writer.WriteName(this.Name);
      }

      override public ColorSpace2 Space => this.Owner;

      /// <summary>
      /// Ignores the owner and compares the name and alternate value, where a missing alternate
      /// matches only another missing one.
      /// </summary>
      public override bool IsSameValue(ColorValue value) => value is NamedColorValue other && this.Name == other.Name && (this.AlternateValue == null ? other.AlternateValue == null : other.AlternateValue != null && this.AlternateValue.IsEqualTo(other.AlternateValue));

      /// <summary>
      /// An absent resource leaves the object id part empty.
      /// </summary>
      public override string ToString() => "[" + this.Name + " (" + this.Resource?.ObjID + ")] (" + this.Space + ")";

      /// <summary>
      /// Unlike IsSameValue, this compares the owning space and name and ignores the alternate
      /// value; GetHashCode uses the same two fields.
      /// </summary>
      public override bool Equals(object obj) => obj is NamedColorValue other && this.Owner == other.Owner && this.Name == other.Name;

      public override int GetHashCode() => (PdfName.IsNullOrEmpty(this.Name) ? 0 : this.Name.GetHashCode()) ^ this.Owner.GetHashCode();
    }
  }
}
