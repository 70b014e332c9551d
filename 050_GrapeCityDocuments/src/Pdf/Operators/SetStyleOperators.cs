using System;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Pdf.Operators
{
  /// <summary>
  /// Set the line join style.
  /// </summary>
  public class SetLineJoinStyle : OperatorBase
  {
    /// <summary>
    /// Gets the value.
    /// </summary>
    public readonly LineJoinStyle LineJoin;

    /// <summary>
    /// Initializes a new instance of the <see cref="SetLineJoinStyle"/> class.
    /// </summary>
    public SetLineJoinStyle(LineJoinStyle lineJoin)
    {
      // This overload takes the enum as given and does no range check, unlike the integer
      // overload.
      LineJoin = lineJoin;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SetLineJoinStyle"/> class.
    /// </summary>
    public SetLineJoinStyle(int lineJoin)
    {
      // Only 0, 1 and 2 are accepted, the three join values a content stream may carry; any other
      // integer throws before the cast, so the enum field never holds an undefined value from this
      // path.
      if(lineJoin < 0 || lineJoin > 2)
        throw new System.ArgumentException();
      // The integer maps straight onto the enum, so the enum's numeric values must stay 0, 1 and 2
      // in the same order as the operand written back below.
      LineJoin = (LineJoinStyle)lineJoin;
    }

    #region OperatorBase
    public override string Name => "j";

    public override string Desc => $"Set Line Join Style to [{LineJoin}]";

    internal override void WriteOperands(ContentWriter wa)
    {
      // The join style is written as its integer value, so a round trip through the integer
      // constructor gives the same instruction.
      wa.WriteInt((int)LineJoin);
    }

    public override bool IsSame(OperatorBase other)
    {
      // Every IsSame override first defers to the base check and then compares only its own
      // operands.
      if(!base.IsSame(other)) return false;
      if(other is SetLineJoinStyle s)
        return LineJoin == s.LineJoin;
      return false;
    }
    #endregion
  }

  /// <summary>
  /// Sets the miter limit.
  /// </summary>
  public class SetMiterLimit : OperatorBase
  {
    /// <summary>
    /// Gets the miter limit.
    /// </summary>
    public readonly float MiterLimit;

    /// <summary>
    /// Initializes a new instance of the <see cref="SetMiterLimit"/> class.
    /// </summary>
    public SetMiterLimit(float miterLimit)
    {
      MiterLimit = miterLimit;
    }

    #region OperatorBase
    public override string Name => "M";

    public override string Desc => $"Set Miter Limit to [{MiterLimit}]";

    internal override void WriteOperands(ContentWriter wa)
    {
      // The limit is written unchanged; this class does no range check on it.
      wa.WriteFloat(MiterLimit);
    }

    public override bool IsSame(OperatorBase other)
    {
      if(!base.IsSame(other)) return false;
      if(other is SetMiterLimit s)
        return MiterLimit == s.MiterLimit;
      return false;
    }
    #endregion
  }

  /// <summary>
  /// Sets the line dash pattern.
  /// </summary>
  public class SetLineDashPattern : OperatorBase
  {
    /// <summary>
    /// Gets the phase in the dash pattern.
    /// </summary>
    public readonly float DashPhase;

    /// <summary>
    /// Gets the dash pattern.
    /// </summary>
    public readonly float[] DashPattern;

    /// <summary>
    /// Initializes a new instance of the <see cref="SetLineDashPattern"/> class.
    /// </summary>
    public SetLineDashPattern(float dashPhase, float[] dashPattern)
    {
      DashPhase = dashPhase;
      // The array is stored by reference, so a later change to the caller's array also changes
      // this instruction.
      DashPattern = dashPattern;
    }

    #region OperatorBase
    public override string Name => "d";

    public override string Desc => $"Set Line Dash Pattern to [Phase={DashPhase}; Pattern=[{BitFlags.ao(DashPattern)}]]";

    internal override void WriteOperands(ContentWriter wa)
    {
      // The array is written before the phase, matching the operand order "[array] phase d";
      // swapping the two calls would produce an invalid instruction.
      wa.WriteFloatArray(DashPattern);
      wa.WriteFloat(DashPhase);
    }

    public override bool IsSame(OperatorBase other)
    {
      if(!base.IsSame(other)) return false;
      if(other is SetLineDashPattern s)
        return DashPhase == s.DashPhase && BitFlags.ba<float>(DashPattern, s.DashPattern);
      return false;
    }
    #endregion
  }

  /// <summary>
  /// Sets the rendering intent.
  /// </summary>
  public class SetRenderingIntent : OperatorBase
  {
    public readonly RenderingIntent Intent;

    /// <summary>
    /// Initializes a new instance of the <see cref="SetRenderingIntent"/> class.
    /// </summary>
    public SetRenderingIntent(RenderingIntent intent)
    {
      Intent = intent;
    }

    #region OperatorBase
    public override string Name => "ri";

    public override string Desc => $"Set Rendering Intent to [{Intent}]";

    internal override void WriteOperands(ContentWriter wa)
    {
      // The operand is the enum member's name written as a PDF name, so renaming an enum member
      // changes the output.
      wa.WriteName(Intent.ToString());
    }

    public override bool IsSame(OperatorBase other)
    {
      if(!base.IsSame(other)) return false;
      if(other is SetRenderingIntent s)
        return Intent == s.Intent;
      return false;
    }
    #endregion
  }

  /// <summary>
  /// Sets the flatness tolerance.
  /// </summary>
  public class SetFlatnessTolerance : OperatorBase
  {
    public readonly float Flatness;

    /// <summary>
    /// Initializes a new instance of the <see cref="SetFlatnessTolerance"/> class.
    /// </summary>
    public SetFlatnessTolerance(float flatness)
    {
      Flatness = flatness;
    }

    #region OperatorBase
    public override string Name => "i";

    public override string Desc => $"Set Flatness Tolerance to [{Flatness}]";

    internal override void WriteOperands(ContentWriter wa)
    {
      wa.WriteFloat(Flatness);
    }

    public override bool IsSame(OperatorBase other)
    {
      if(!base.IsSame(other)) return false;
      if(other is SetFlatnessTolerance s)
        return Flatness == s.Flatness;
      return false;
    }
    #endregion
  }

  /// <summary>
  /// Sets the graphics state.
  /// </summary>
  public class SetGraphicsState : OperatorBase
  {
    /// <summary>
    /// Gets the dictionary name.
    /// </summary>
    public readonly Pdf.Spec.PdfName DictName;

    /// <summary>
    /// Set only by the internal constructor; the public constructor leaves it null, and the
    /// description then shows the dictionary name alone.
    /// </summary>
    internal ColorValue GraphicsState;

    /// <summary>
    /// Initializes a new instance of the <see cref="SetGraphicsState"/> class.
    /// </summary>
    public SetGraphicsState(Pdf.Spec.PdfName dictName)
    {
      DictName = dictName;
    }

    internal SetGraphicsState(Pdf.Spec.PdfName dictName, ColorValue gs)
    {
      DictName = dictName;
      this.GraphicsState = gs;
    }

    #region OperatorBase
    public override string Name => "gs";

    public override string Desc
    {
      get
      {
        string s = $"Set Graphics State to [{DictName}]";
        // Each extra detail is appended only when its value is present, so the text grows with
        // what the resolved state actually defines.
        if(GraphicsState != null)
        {
          s += $" PDF ID: [{GraphicsState.ObjID}]";
          if(GraphicsState.c != null)
          {
            s += " SoftMask: ";
            // Soft masks of an unrecognised type fall back to their type name, so the description
            // never fails on them.
            if(GraphicsState.c is Pdf.Graphics.SoftMaskBase.aac internalMask)
              s += internalMask.s;
            else if(GraphicsState.c is Graphics.SoftMask sm)
            {
              s += sm.Subtype;
              var f = sm.FormXObject;
              // A soft mask may have no form object, in which case its object id is left out.
              if(f != null)
                s += $", XObject: [{f.ObjID}]";
            }
            else
              s += GraphicsState.c.GetType().Name;
          }

          if(GraphicsState.d != null)
            s += $" BlendMode: {GraphicsState.d.Value}";

          if(GraphicsState.a != null)
            s += $" StrokeAlpha: {GraphicsState.a.Value}";

          if(GraphicsState.b != null)
            s += $" NonstrokeAlpha: {GraphicsState.b.Value}";
        }

        return s;
      }
    }

    internal override void WriteOperands(ContentWriter wa)
    {
      // Only the resource name is written; the state object exists for description only.
      wa.WriteName(DictName);
    }

    public override bool IsSame(OperatorBase other)
    {
      if(!base.IsSame(other)) return false;
      // Only the dictionary name is compared; the attached state object plays no part, so two
      // instances naming the same dictionary match even when only one carries resolved state.
      if(other is SetGraphicsState s)
        return DictName == s.DictName;
      return false;
    }
    #endregion
  }
}
