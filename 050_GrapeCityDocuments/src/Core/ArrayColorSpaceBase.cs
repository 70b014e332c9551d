/*
 * Base for PDF color spaces stored as arrays whose entry 2 is an alternate color space and entry 3
 * is a tint function; it wraps the source array and passes the IPdfArray members through to it.
 * GetTintTransform builds the converter once through CreateTintTransform, which subclasses may
 * extend. ComponentTintTransform runs the tint function into the alternate space's lookup table.
 * ArrayColorValue holds one float per component and turns them into a System.Drawing.Color through
 * its owning space's tint transform.
 */
using GrapeCity.Documents.OpenType;
namespace GrapeCity.Documents.Core
{
  using GrapeCity.Documents.Pdf;
  using GrapeCity.Documents.Pdf.Spec;
  using GrapeCity.Documents.Pdf.Wrappers;
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Text;

  internal abstract class ArrayColorSpaceBase : ColorSpace2, IPdfArray, IPdfObject
  {
    protected IPdfArray SourceArray;

    private ColorConverter tintTransform;

    public ArrayColorSpaceBase(IPdfArray array)
    {
      this.SourceArray = array;
    }

    /// <summary>
    /// Each missing piece (alternate space, function, a positive component count, evaluator or
    /// lookup table) ends in null; the evaluator is asked for as many outputs as the alternate
    /// space has components.
    /// </summary>
    private protected virtual ColorConverter CreateTintTransform()
    {
      GroupKind alternate = this.AlternateSpace;
      TransferFunction function = this.FunctionObject;
      if (alternate == null || function == null)
        return null;
      int count = alternate.ComponentCount;
      if (count <= 0)
        return null;
      TransferFunction.Evaluator sample = function.GetEvaluator(count);
      if (sample == null)
        return null;
      GroupKind.ColorLookupTable alternateTransform = alternate.GetLookupTable();
      if (alternateTransform == null)
        return null;
      return new ComponentTintTransform(count, sample, alternateTransform);
    }

    /// <summary>
    /// Creation runs only while the base field is false, and that field is set before creating, so
    /// a null result is kept as well and not retried.
    /// </summary>
    override internal ColorConverter GetTintTransform()
    {
      if (!base.v_)
      {
        base.v_ = true;
        this.tintTransform = this.CreateTintTransform();
      }
      return this.tintTransform;
    }

    internal GroupKind AlternateSpace => PdfResolveHelpers.GetArrayObjectInline<GroupKind, IPdfObject>(this.SourceArray, 2, null, ColorSpace2.e);

    internal TransferFunction FunctionObject => PdfResolveHelpers.GetArrayObjectInline<TransferFunction, IPdfDict>(this.SourceArray, 3, null, TransferFunction.Create);

    #region IPdfArray实现
    override public IPdfObject PdfObject
    {
      get => this.SourceArray;
      // Assigning anything that is not an IPdfArray throws InvalidCastException.
      internal set => this.SourceArray = (IPdfArray)value;
    }

    IList<IPdfObject> IPdfArray.Array => this.SourceArray.Array;

    bool IPdfArray.Changed { get => this.SourceArray.Changed; set => this.SourceArray.Changed = value; }

    bool IPdfArray.IsCollection => false;
    #endregion

    /// <summary>
    /// Maps input components to the alternate space: the function writes ComponentCount values into
    /// the shared buffer, then the lookup table converts that buffer to ARGB.
    /// </summary>
    internal class ComponentTintTransform : ColorConverter
    {
      public int ComponentCount;
      public TransferFunction.Evaluator SampleFunction;
      public GroupKind.ColorLookupTable AlternateTransform;
      float[] buffer;
      float[] domain;
      public ComponentTintTransform(int componentCount, TransferFunction.Evaluator sampleFunction, GroupKind.ColorLookupTable alternateTransform)
      {
        this.ComponentCount = componentCount;
        this.SampleFunction = sampleFunction;
        this.AlternateTransform = alternateTransform;
        this.buffer = new float[componentCount];
        // Holds one [0, 1] pair per output component, e.g. count 3 gives {0,1,0,1,0,1}; GetDomain
        // returns it whatever count is passed.
        this.domain = new float[componentCount * 2];
        for (int i = 0; i < this.domain.Length; i += 2)
        {
          this.domain[i] = 0f;
          this.domain[i + 1] = 1f;
        }
      }

      override internal bool TryConvertToRgb(float[] components, out uint argb)
      {
        this.SampleFunction.Evaluate(components, components.Length, this.buffer, 0, this.ComponentCount);
        return this.AlternateTransform.TryConvertFloats(this.buffer, out argb);
      }

      override internal float[] GetDomain(int count) => this.domain;
    }

    internal class ArrayColorValue : ColorValue
    {
      protected ArrayColorSpaceBase colorSpace;
      public readonly float[] Components;

      public ArrayColorValue(ArrayColorSpaceBase space, float[] components)
      {
        this.colorSpace = space;
        this.Components = components;
      }

      /// <summary>
      /// The owning space is handed in so it is written together with the operands.
      /// </summary>
      override internal void WriteValue(ContentWriter writer, PageResources context, bool flag) => this.a(writer, context, flag, this.colorSpace);

      override internal void WriteOperands(ContentWriter writer)
      {
        for (int i = 0; i < this.Components.Length; i++)
          writer.WriteFloat(this.Components[i], -1);
      }

      /// <summary>
      /// Compares components only, so values from different spaces can match here, unlike Equals.
      /// </summary>
      public override bool IsSameValue(ColorValue value)
      {
        if (!(value is ArrayColorValue other))
          return false;
        return HexUtils.ba<float>(this.Components, other.Components);
      }

      public override string ToString()
      {
        StringBuilder text = new StringBuilder("[");
        text.Append(this.Components[0].ToString());
        for (int i = 1; i < this.Components.Length; i++)
        {
          text.Append(", ");
          text.Append(this.Components[i].ToString());
        }
        text.Append("] (");
        text.Append(this.Space.ToString());
        text.Append(")");
        return text.ToString();
      }

      public override bool Equals(object obj) => obj is ArrayColorValue other && this.colorSpace == other.colorSpace && HexUtils.ba<float>(this.Components, other.Components);

      /// <summary>
      /// Multiply binds before XOR: for components {a, b} the result is ((h*31) ^ hash(a))*31 ^
      /// hash(b), with h the space's hash.
      /// </summary>
      public override int GetHashCode()
      {
        int hash = this.colorSpace.GetHashCode();
        foreach (float component in this.Components)
          hash = hash * 31 ^ component.GetHashCode();
        return hash;
      }

      public override bool TryGetColor(byte alpha, out System.Drawing.Color color)
      {
        color = default;
        ColorConverter converter = this.colorSpace.GetTintTransform();
        if (converter == null)
          return false;
        if (!converter.TryConvertToRgb(this.Components, out uint argb))
          return false;
        // Keeps the converted RGB in the low 24 bits and puts the given alpha on top, e.g. alpha
        // 128 with 0xFF336699 gives 0x80336699.
        argb = (uint)alpha << 24 | (argb & 16777215u);
        color = System.Drawing.Color.FromArgb((int)argb);
        return true;
      }

      override public ColorSpace2 Space => this.colorSpace;
    }
  }
}
