using GrapeCity.Documents.Pdf.Graphics;
using System.Drawing;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Core;
using System.Numerics;

namespace GrapeCity.Documents.Pdf.Operators
{
  /// <summary>
  /// Begins a text object.
  /// This operator should be used before using DrawText operator.
  /// </summary>
  public class BeginText : OperatorBase
  {
    /// <summary>
    /// The constructor is private, so only the shared instance exists; it has no operands.
    /// </summary>
    BeginText() { }

    /// <summary>
    /// Gets a BeginText instance.
    /// </summary>
    public static BeginText Instance = new BeginText();

    #region OperatorBase
    public override string Name => "BT";

    public override string Desc => "Begin a text object";
    #endregion
  }

  /// <summary>
  /// Ends a text object.
  /// </summary>
  public class EndText : OperatorBase
  {
    /// <summary>
    /// The constructor is private, so only the shared instance exists; it has no operands.
    /// </summary>
    EndText() { }

    /// <summary>
    /// Gets an EndText instance.
    /// </summary>
    public static EndText Instance = new EndText();

    #region OperatorBase
    public override string Name => "ET";

    public override string Desc => "End a text object";
    #endregion
  }

  /// <summary>
  /// Character spacing.
  /// </summary>
  public class SetCharacterSpacing : OperatorBase
  {
    /// <summary>
    /// Gets the spacing.
    /// </summary>
    public readonly float CharacterSpacing;

    /// <summary>
    /// Initializes a new instance of the <see cref="SetCharacterSpacing"/> class.
    /// </summary>
    public SetCharacterSpacing(float characterSpacing)
    {
      // The spacing is stored and written unchanged, with no range check.
      CharacterSpacing = characterSpacing;
    }

    #region OperatorBase
    public override string Name => "Tc";

    public override string Desc => $"Set Character Spacing to [{CharacterSpacing}]";

    internal override void WriteOperands(ContentWriter wa)
    {
      wa.WriteFloat(CharacterSpacing);
    }

    public override bool IsSame(OperatorBase other)
    {
      if(!base.IsSame(other)) return false;
      if(other is SetCharacterSpacing s)
        return CharacterSpacing == s.CharacterSpacing;
      return false;
    }
    #endregion
  }

  /// <summary>
  /// Word spacing.
  /// </summary>
  public class SetWordSpacing : OperatorBase
  {
    /// <summary>
    /// Gets the spacing.
    /// </summary>
    public readonly float WordSpacing;

    /// <summary>
    /// Initializes a new instance of the <see cref="SetWordSpacing"/> class.
    /// </summary>
    public SetWordSpacing(float wordSpacing)
    {
      WordSpacing = wordSpacing;
    }

    #region OperatorBase
    public override string Name => "Tw";

    public override string Desc => $"Set Word Spacing to [{WordSpacing}]";

    internal override void WriteOperands(ContentWriter wa)
    {
      wa.WriteFloat(WordSpacing);
    }

    public override bool IsSame(OperatorBase other)
    {
      if(!base.IsSame(other)) return false;
      if(other is SetWordSpacing s)
        return WordSpacing == s.WordSpacing;
      return false;
    }
    #endregion
  }

  /// <summary>
  /// Horizontal Scaling.
  /// </summary>
  public class SetTextHorizontalScaling : OperatorBase
  {
    /// <summary>
    /// Gets the scale value.
    /// </summary>
    public readonly float Scale;

    /// <summary>
    /// Initializes a new instance of the <see cref="SetTextHorizontalScaling"/> class.
    /// </summary>
    public SetTextHorizontalScaling(float scale)
    {
      // The scale is stored and written as given, with no conversion between percentage and ratio.
      Scale = scale;
    }

    #region OperatorBase
    public override string Name => "Tz";

    public override string Desc => $"Set Text Horizontal Scaling to [{Scale}]";

    internal override void WriteOperands(ContentWriter wa)
    {
      wa.WriteFloat(Scale);
    }

    public override bool IsSame(OperatorBase other)
    {
      if(!base.IsSame(other)) return false;
      if(other is SetTextHorizontalScaling s)
        return Scale == s.Scale;
      return false;
    }
    #endregion
  }

  /// <summary>
  /// The vertical distance between the start of one text line and the start of the next.
  /// </summary>
  public class SetTextLeading : OperatorBase
  {
    /// <summary>
    /// Gets text leading.
    /// </summary>
    public readonly float TextLeading;

    /// <summary>
    /// Initializes a new instance of the <see cref="SetTextLeading"/> class.
    /// </summary>
    public SetTextLeading(float textLeading)
    {
      TextLeading = textLeading;
    }

    #region OperatorBase
    public override string Name => "TL";

    public override string Desc => $"Set Text Leading to [{TextLeading}]";

    internal override void WriteOperands(ContentWriter wa)
    {
      wa.WriteFloat(TextLeading);
    }

    public override bool IsSame(OperatorBase other)
    {
      if(!base.IsSame(other)) return false;
      if(other is SetTextLeading s)
        return TextLeading == s.TextLeading;
      return false;
    }
    #endregion
  }

  /// <summary>
  /// Text font and its size.
  /// </summary>
  public class SetTextFontAndSize : OperatorBase
  {
    /// <summary>
    /// Gets the font.
    /// </summary>
    public readonly Text.Font Font;
    /// <summary>
    /// Gets the font name.
    /// </summary>
    public readonly PdfName FontName;

    /// <summary>
    /// Gets the font size.
    /// </summary>
    public readonly float FontSize;

    /// <summary>
    /// Initializes a new instance of the <see cref="SetTextFontAndSize"/> class.
    /// </summary>
    public SetTextFontAndSize(Text.Font font, PdfName fontName, float fontSize)
    {
      Font = font;
      FontName = fontName;
      FontSize = fontSize;
    }

    #region OperatorBase
    public override string Name => "Tf";

    /// <summary>
    /// Uses the null-conditional operator, so a missing font object still produces a description.
    /// </summary>
    public override string Desc => $"Set Text Font and Size to [{FontName} {FontSize} ({Font?.BaseFont} [{Font?.ObjID}])]";

    internal override void WriteOperands(ContentWriter wa)
    {
      // The resource name comes before the size, the order the "Tf" operator expects.
      wa.WriteName(FontName);
      wa.WriteFloat(FontSize);
    }

    public override bool IsSame(OperatorBase other)
    {
      if(!base.IsSame(other)) return false;
      // Only the resource name and size are compared; the font object is ignored, so the same name
      // pointing to different fonts still matches.
      if(other is SetTextFontAndSize s)
        return FontName == s.FontName && FontSize == s.FontSize;
      return false;
    }
    #endregion
  }

  /// <summary>
  /// Sets Text Rendering Mode.
  /// </summary>
  public class SetTextRenderingMode : OperatorBase
  {
    /// <summary>
    /// Gets the Text Rendering Mode.
    /// </summary>
    public TextRenderingMode TextRenderingMode;
    /// <summary>
    /// Sets Text Rendering Mode.
    /// </summary>
    public SetTextRenderingMode(int textRenderingMode) => TextRenderingMode = (TextRenderingMode)textRenderingMode;
    /// <summary>
    /// The integer is cast to the enum without a range check, so an unknown mode is kept as its raw
    /// number and written back unchanged.
    /// </summary>
    public override string Name => "Tr";
    public override string Desc => $"Set Text Rendering Mode to [{TextRenderingMode}]";
    internal override void WriteOperands(ContentWriter wa) => wa.WriteInt((int)TextRenderingMode);
    public override bool IsSame(OperatorBase other)
    {
      if (!base.IsSame(other)) return false;
      if (other is SetTextRenderingMode s)
        return TextRenderingMode == s.TextRenderingMode;
      return false;
    }
  }

  /// <summary>
  /// Sets a text rise value.
  /// </summary>
  public class SetTextRise : OperatorBase
  {
    /// <summary>
    /// Gets the text rise value.
    /// </summary>
    public readonly float TextRise;

    /// <summary>
    /// Initializes a new instance of the <see cref="SetTextRise"/> class.
    /// </summary>
    public SetTextRise(float textRise)
    {
      TextRise = textRise;
    }

    #region OperatorBase
    public override string Name => "Ts";

    public override string Desc => $"Set Text Rise to [{TextRise}]";

    internal override void WriteOperands(ContentWriter wa)
    {
      wa.WriteFloat(TextRise);
    }

    public override bool IsSame(OperatorBase other)
    {
      if(!base.IsSame(other)) return false;
      if(other is SetTextRise s)
        return TextRise == s.TextRise;
      return false;
    }
    #endregion
  }

  /// <summary>
  /// Moves text.
  /// </summary>
  public class MoveToNextLine : OperatorBase
  {
    /// <summary>
    /// Gets horcontal text offset value.
    /// </summary>
    public readonly float Tx;

    /// <summary>
    /// Gets vertical text offset value.
    /// </summary>
    public readonly float Ty;

    /// <summary>
    /// Initializes a new instance of the <see cref="MoveToNextLine"/> class.
    /// </summary>
    public MoveToNextLine(float tx, float ty)
    {
      Tx = tx;
      Ty = ty;
    }

    #region OperatorBase
    /// <summary>
    /// The two offsets move the text position relative to the start of the current line.
    /// </summary>
    public override string Name => "Td";

    public override string Desc => $"Move text position to [Tx={Tx}; Ty={Ty}]";

    internal override void WriteOperands(ContentWriter wa)
    {
      wa.WriteFloat(Tx);
      wa.WriteFloat(Ty);
    }

    public override bool IsSame(OperatorBase other)
    {
      if(!base.IsSame(other)) return false;
      if(other is MoveToNextLine s)
        return Tx == s.Tx && Ty == s.Ty;
      return false;
    }
    #endregion
  }

  /// <summary>
  /// Moves text and sets the leading parameter.
  /// </summary>
  public class MoveToNextLineUpdateLeading : OperatorBase
  {
    /// <summary>
    /// Gets horcontal text offset value.
    /// </summary>
    public readonly float Tx;

    /// <summary>
    /// Gets vertical text offset value.
    /// </summary>
    public readonly float Ty;

    /// <summary>
    /// Initializes a new instance of the <see cref="MoveToNextLineUpdateLeading"/> class.
    /// </summary>
    public MoveToNextLineUpdateLeading(float tx, float ty)
    {
      Tx = tx;
      Ty = ty;
    }

    #region OperatorBase
    /// <summary>
    /// Takes the same operands as "Td" and differs only in the operator keyword, which also sets
    /// the leading.
    /// </summary>
    public override string Name => "TD";

    /// <summary>
    /// The description is the same as for "Td", so the two operators can be told apart only by
    /// Name.
    /// </summary>
    public override string Desc => $"Move text position to [Tx={Tx}; Ty={Ty}]";

    internal override void WriteOperands(ContentWriter wa)
    {
      wa.WriteFloat(Tx);
      wa.WriteFloat(Ty);
    }

    public override bool IsSame(OperatorBase other)
    {
      if(!base.IsSame(other)) return false;
      if(other is MoveToNextLineUpdateLeading s)
        return Tx == s.Tx && Ty == s.Ty;
      return false;
    }
    #endregion
  }

  /// <summary>
  /// Sets text matrix to a matrix.
  /// </summary>
  public class SetTextMatrix : OperatorBase
  {
    public Matrix3x2 Matrix;
    public SetTextMatrix(Matrix3x2 matrix)
    {
      Matrix = matrix;
    }
    public override string Name => "Tm";
    public override string Desc => $"Set text matrix to [{Matrix}]";

    internal override void WriteOperands(ContentWriter wa)
    {
      // The writer writes the whole matrix, producing the six operands "Tm" expects.
      wa.Write(Matrix);
    }
    public override bool IsSame(OperatorBase other)
    {
      if (!base.IsSame(other)) return false;
      if (other is SetTextMatrix s)
        return Matrix == s.Matrix;
      return false;
    }
  }

  /// <summary>
  /// Moves to start of next text line and calculates matrix.
  /// </summary>
  public class MoveToStartNextLine : OperatorBase
  {
    /// <summary>
    /// The constructor is private, so only the shared instance exists; "T*" takes no operands and
    /// moves by the current leading.
    /// </summary>
    private MoveToStartNextLine() {}

    /// <summary>
    /// Gets a MoveStartNextLine instance.
    /// </summary>
    public static MoveToStartNextLine Instance = new MoveToStartNextLine();

    #region OperatorBase
    public override string Name => "T*";

    public override string Desc => "Move to the start of the next text line";
    #endregion
  }

}
