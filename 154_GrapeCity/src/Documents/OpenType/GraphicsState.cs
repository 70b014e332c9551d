/*
 * Holds one mutable set of drawing and text parameters, together with the values each one starts
 * from. The parameters cover the transform, line style, dash, blend mode, alphas, colors and color
 * spaces, overprint flags, soft mask, font and text positioning. Static maps turn PDF line cap and
 * join styles into the drawing library's pen enums. A state is copied into an existing object with
 * CopyFrom, duplicated shallowly with Clone, and returned to its starting values with Reset; all
 * three are virtual, so a subclass with more fields can extend them. BuildMatrix, ComputeGray and
 * ComputeLinear combine the font size, spread, skew and horizontal scale, and GetFillColor and
 * GetStrokeColor fold the alphas into colors.
 */
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Text;
using System.Collections.Generic;
using System.Numerics;
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.OpenType
{
  /// <summary>
  /// Every field is public and assigned directly; no member here checks or clamps the values it
  /// stores.
  /// </summary>
  internal class GraphicsState
  {
    /// <summary>
    /// These constants name the starting values, but Reset and the field initializers below write
    /// several of them as literals (1f, 0f, 100f, -1f, Butt, Miter). Changing a constant alone
    /// therefore changes neither Reset nor the initializers.
    /// </summary>
    public const float
      DefaultLineWidth = 1f;
    public const LineCapStyle
      DefaultLineCap = LineCapStyle.Butt;
    public const LineJoinStyle
      DefaultLineJoin = LineJoinStyle.Miter;
    public const float
      DefaultMiterLimit = 10f;
    public const float[]
      DefaultDashArray = null;
    public const float
      DefaultDashPhase = 0f;
    public const PdfBlendMode
      DefaultBlendMode = PdfBlendMode.Normal;
    public const float
      DefaultFillAlpha = 1f;
    public const float
      DefaultStrokeAlpha = 1f;
    public const TextRenderingMode
      DefaultTextRenderingMode = TextRenderingMode.Fill;
    public const RenderingIntent
      DefaultRenderingIntent = RenderingIntent.RelativeColorimetric;
    public const float
      DefaultCharSpacing = 0f;
    public const float
      DefaultHorizontalScaling = 1f;
    public const bool
      DefaultOverprintStroke = false;
    public const bool
      DefaultOverprintFill = false;
    public const bool
      DefaultOverprintNonZero = false;
    public const bool
      DefaultStrokeAdjustment = true;
    public const int
      DefaultTextRise = 0;
    public const PdfName
      DefaultSoftMaskName = null;
    /// <summary>
    /// Same value as the -1f that FontSize starts from and that Reset puts back.
    /// </summary>
    public const float
      DefaultUnsetValue = -1f;
    public const float
      DefaultWordSpacing = 0f;
    public const float
      DefaultTextLeading = 0f;
    /// <summary>
    /// HorizontalScale is read as a percentage of this base because ComputeGray and BuildMatrix
    /// divide by it: a HorizontalScale of 100 leaves widths unscaled and 50 halves them.
    /// </summary>
    public const float
      DefaultPercentBase = 100f;
    public const float
      DefaultTextOffset = 0f;
    public const float
      DefaultLeadingOffset = 0f;
    /// <summary>
    /// Only three styles are mapped, with Butt becoming Flat and ProjectingSquare becoming Square;
    /// the Dictionary indexer throws KeyNotFoundException for any other value.
    /// </summary>
    public static readonly Dictionary<LineCapStyle, GrapeCity.Documents.Drawing.PenLineCap>
      LineCapMap = new Dictionary<LineCapStyle, GrapeCity.Documents.Drawing.PenLineCap>
      {
        { LineCapStyle.Butt, GrapeCity.Documents.Drawing.PenLineCap.Flat },
        { LineCapStyle.Round, GrapeCity.Documents.Drawing.PenLineCap.Round },
        { LineCapStyle.ProjectingSquare, GrapeCity.Documents.Drawing.PenLineCap.Square }
      };
    /// <summary>
    /// Each join style maps to the pen join of the same name; as with LineCapMap, indexing a value
    /// outside these three throws.
    /// </summary>
    public static readonly Dictionary<LineJoinStyle, GrapeCity.Documents.Drawing.PenLineJoin>
      LineJoinMap = new Dictionary<LineJoinStyle, GrapeCity.Documents.Drawing.PenLineJoin>
      {
        { LineJoinStyle.Bevel, GrapeCity.Documents.Drawing.PenLineJoin.Bevel },
        { LineJoinStyle.Miter, GrapeCity.Documents.Drawing.PenLineJoin.Miter },
        { LineJoinStyle.Round, GrapeCity.Documents.Drawing.PenLineJoin.Round }
      };
    public static readonly Matrix3x2
      IdentityMatrix = Matrix3x2.Identity;
    /// <summary>
    /// Both colors start as the same GrayColor.Default object, and CopyFrom, Clone and Reset pass
    /// that reference along rather than creating new colors.
    /// </summary>
    public static readonly global::GrapeCity.Documents.Core.GroupKind.PaintSpec
      DefaultStrokeColor = global::GrapeCity.Documents.Core.GraySpaces.GrayColor.Default;
    public static readonly global::GrapeCity.Documents.Core.GroupKind.PaintSpec
      DefaultFillColor = global::GrapeCity.Documents.Core.GraySpaces.GrayColor.Default;
    public static readonly IPdfObject
      DefaultFillSpace = PdfName.Std.Default;
    public static readonly IPdfObject
      DefaultStrokeSpace = PdfName.Std.Default;
    public static readonly IPdfObject
      DefaultBlendSpace = PdfName.Std.Default;
    public static readonly Matrix3x2
      DefaultTextMatrix = Matrix3x2.Identity;
    public static readonly Matrix3x2
      DefaultTextLineMatrix = Matrix3x2.Identity;
    public static readonly SoftMaskBase
      DefaultSoftMask = SoftMaskBase.None;

    /// <summary>
    /// Weighted sum of font size, spread and skew, scaled by HorizontalScale as a percent. Example:
    /// x = 2, FontSize = 12, y = 1, TextSpread = 0.5 and z = 0 give 24.5, and with HorizontalScale
    /// = 50 the result is 24.5 × 50 / 100 = 12.25.
    /// </summary>
    public float ComputeGray(float x, int y, int z) => (x * FontSize + y * TextSpread + z * TextSkew) * HorizontalScale / DefaultPercentBase;

    /// <summary>
    /// Same sum as ComputeGray without the horizontal scale, so the example there gives 24.5
    /// whatever HorizontalScale holds.
    /// </summary>
    public float ComputeLinear(float x, int y, int z) => x * FontSize + y * TextSpread + z * TextSkew;

    /// <summary>
    /// Builds a matrix from a font-size scale (also scaled horizontally by HorizontalScale percent)
    /// with BaselineOffset as vertical translation, followed by TextMatrix and then Transform.
    /// System.Numerics uses row vectors, so Multiply(a, b) applies a first; swapping the two
    /// multiplications would apply Transform before the text matrix.
    /// </summary>
    public Matrix3x2 BuildMatrix()
    {
      Matrix3x2 matrix = Matrix3x2.Identity;
      // Example: FontSize 10 and HorizontalScale 50 give M11 = 5 and M22 = 10. While FontSize
      // still holds its starting -1f, HorizontalScale 100 gives -1 in both entries.
      matrix.M11 = FontSize * HorizontalScale / DefaultPercentBase;
      matrix.M22 = FontSize;
      // M32 is the Y translation of a 3×2 matrix, so BaselineOffset shifts vertically before
      // TextMatrix applies.
      matrix.M32 = BaselineOffset;
      matrix = Matrix3x2.Multiply(matrix, this.TextMatrix);
      matrix = Matrix3x2.Multiply(matrix, this.Transform);
      return matrix;
    }

    /// <summary>
    /// The alpha is turned into a byte by adding 0.5 and truncating, which rounds: 0.5 gives 128
    /// and 1 gives 255. That byte and the out color are passed to FillColor.jx, whose result is
    /// returned.
    /// </summary>
    public bool GetFillColor(out System.Drawing.Color color) => FillColor.jx((byte)(FillAlpha * 255f + 0.5f), out color);

    /// <summary>
    /// Same rounding as GetFillColor, applied to StrokeAlpha and StrokeColor.
    /// </summary>
    public bool GetStrokeColor(out System.Drawing.Color color) => StrokeColor.jx((byte)(StrokeAlpha * 255f + 0.5f), out color);

    /// <summary>
    /// Copies every field declared in this class into this instance. Reference-typed values
    /// (DashArray, the colors, color spaces, Font, SoftMask, SoftMaskName) are shared with other
    /// rather than duplicated, so changing DashArray's elements in one state is seen in the other.
    /// </summary>
    public virtual void CopyFrom(GraphicsState other)
    {

      Transform = other.Transform;
      LineWidth = other.LineWidth;
      LineCap = other.LineCap;
      LineJoin = other.LineJoin;
      MiterLimit = other.MiterLimit;
      DashArray = other.DashArray;
      DashPhase = other.DashPhase;
      BlendMode = other.BlendMode;
      StrokeAlpha = other.StrokeAlpha;
      FillAlpha = other.FillAlpha;
      StrokeColor = other.StrokeColor;
      FillColor = other.FillColor;
      RenderingIntent = other.RenderingIntent;
      TextRise = other.TextRise;
      CharacterScale = other.CharacterScale;
      OverprintStroke = other.OverprintStroke;
      StrokeAdjustment = other.StrokeAdjustment;
      OverprintFill = other.OverprintFill;
      OverprintNonZero = other.OverprintNonZero;
      RenderFlags = other.RenderFlags;
      FillColorSpace = other.FillColorSpace;
      StrokeColorSpace = other.StrokeColorSpace;
      BlendSpace = other.BlendSpace;
      SoftMask = other.SoftMask;
      Font = other.Font;
      SoftMaskName = other.SoftMaskName;
      FontSize = other.FontSize;
      TextSpread = other.TextSpread;
      TextSkew = other.TextSkew;
      HorizontalScale = other.HorizontalScale;
      WordSpacing = other.WordSpacing;
      TextRenderingMode = other.TextRenderingMode;
      BaselineOffset = other.BaselineOffset;
      TextMatrix = other.TextMatrix;
      TextLineMatrix = other.TextLineMatrix;
    }

    /// <summary>
    /// MemberwiseClone gives a shallow copy with the runtime type of this instance, so subclass
    /// fields come along too; reference fields are shared just as with CopyFrom.
    /// </summary>
    public virtual GraphicsState Clone() => (GraphicsState)MemberwiseClone();

    /// <summary>
    /// Puts each field declared here back to the value its initializer gives it. LineCap, LineJoin,
    /// BlendMode and TextRenderingMode have no initializer and are set explicitly to Butt, Miter,
    /// DefaultBlendMode and Fill.
    /// </summary>
    public virtual void Reset()
    {
      Transform = IdentityMatrix;
      LineWidth = 1f;
      LineCap = LineCapStyle.Butt;
      LineJoin = LineJoinStyle.Miter;
      MiterLimit = DefaultMiterLimit;
      DashArray = DefaultDashArray;
      DashPhase = 0f;
      BlendMode = DefaultBlendMode;
      StrokeAlpha = 1f;
      FillAlpha = 1f;
      StrokeColor = DefaultStrokeColor;
      FillColor = DefaultFillColor;
      RenderingIntent = DefaultRenderingIntent;
      TextRise = 0f;
      CharacterScale = 1f;
      OverprintStroke = false;
      StrokeAdjustment = true;
      OverprintFill = false;
      OverprintNonZero = false;
      RenderFlags = 0;
      FillColorSpace = DefaultFillSpace;
      StrokeColorSpace = DefaultStrokeSpace;
      BlendSpace = DefaultBlendSpace;
      SoftMask = DefaultSoftMask;
      Font = null;
      SoftMaskName = null;
      FontSize = -1f;
      TextSpread = 0f;
      TextSkew = 0f;
      HorizontalScale = 100f;
      WordSpacing = 0f;
      TextRenderingMode = TextRenderingMode.Fill;
      BaselineOffset = 0f;
      TextMatrix = DefaultTextMatrix;
      TextLineMatrix = DefaultTextLineMatrix;
    }

    /// <summary>
    /// Applied last in BuildMatrix, after the text matrix.
    /// </summary>
    public Matrix3x2
      Transform = IdentityMatrix;
    public float
      LineWidth = 1f;
    public LineCapStyle
      LineCap;
    public LineJoinStyle
      LineJoin;
    public float
      MiterLimit = DefaultMiterLimit;
    public float[]
      DashArray;
    public float
      DashPhase;
    public PdfBlendMode
      BlendMode;
    public float
      StrokeAlpha = 1f;
    public float
      FillAlpha = 1f;
    public global::GrapeCity.Documents.Core.GroupKind.PaintSpec
      StrokeColor = DefaultStrokeColor;
    public global::GrapeCity.Documents.Core.GroupKind.PaintSpec
      FillColor = DefaultFillColor;
    public RenderingIntent
      RenderingIntent = DefaultRenderingIntent;
    public float
      TextRise;
    public float
      CharacterScale = 1f;
    public bool
      OverprintStroke;
    public bool
      StrokeAdjustment = true;
    public bool
      OverprintFill;
    public bool
      OverprintNonZero;
    /// <summary>
    /// Nothing here sets bits in it; it is only copied from another state or cleared to 0.
    /// </summary>
    public int
      RenderFlags;
    public IPdfObject
      FillColorSpace = DefaultFillSpace;
    public IPdfObject
      StrokeColorSpace = DefaultStrokeSpace;
    public IPdfObject
      BlendSpace = DefaultBlendSpace;
    public SoftMaskBase
      SoftMask = DefaultSoftMask;
    public Font
      Font;
    public PdfName
      SoftMaskName;
    /// <summary>
    /// BuildMatrix and the Compute methods use whatever value is here, including the starting -1f.
    /// </summary>
    public float
      FontSize = -1f;
    public float
      TextSpread;
    public float
      TextSkew;
    public float
      HorizontalScale = 100f;
    public float
      WordSpacing;
    public TextRenderingMode
      TextRenderingMode;
    public float
      BaselineOffset;
    /// <summary>
    /// TextMatrix and TextLineMatrix both start as identity; only TextMatrix enters BuildMatrix.
    /// </summary>
    public Matrix3x2
      TextMatrix = DefaultTextMatrix;
    public Matrix3x2
      TextLineMatrix = DefaultTextLineMatrix;
    public GraphicsState()
    {
    }
  }
}
