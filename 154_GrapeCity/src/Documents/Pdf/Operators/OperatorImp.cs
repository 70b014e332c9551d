/*
 * Defines the content-stream operator objects for showing text, choosing color spaces and colors,
 * Type 3 glyph metrics, inline images, shadings and XObjects. Each operator class returns its
 * operator token from Name and a readable description from Desc. Each writes its operands through
 * WriteOperands, except the inline image, which overrides WriteTo. Each class extends IsSame so
 * that two operators match only when base.IsSame holds and the class's own operand fields agree.
 * The visual operators keep the GraphicsState captured when they were created and compute bounds
 * from its matrices. Image bounds map a unit square through ContentStreamRenderer.FlipMatrix and
 * then the state transform, and IImageOperatorExt repeats that mapping for any IImageOperator.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Numerics;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Pdf.Graphics.Images;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.OpenType;
using TextRunBase = GrapeCity.Documents.Pdf.Text.Font.TextRunBase;

namespace GrapeCity.Documents.Pdf.Operators
{
    /// <summary>
    /// The Tj operator. Operand writing and equality come entirely from ShowTextPdfString and
    /// ShowTextBase, so this class only supplies the token and description.
    /// </summary>
    internal class ShowText : ShowTextPdfString
    {
        internal ShowText(TextRunBase textInfo, ContentStreamRenderer.GraphicsState textRenderPar, PdfString text) 
            : base(textInfo, textRenderPar, text)
        {
        }

        public override string Name
        {
            get { return "Tj"; }
        }

        /// <summary>
        /// Font may be null and GetText may return null; either way the brackets are left empty
        /// rather than showing "null".
        /// </summary>
        public override string Desc => $"Show text [{Font?.GetText() ?? String.Empty}]";
    }

    /// <summary>
    /// The ' operator. It differs from ShowText only in token and description, and no field here
    /// records the move to the next line.
    /// </summary>
    internal class ShowText1 : ShowTextPdfString
    {
        internal ShowText1(TextRunBase textInfo, ContentStreamRenderer.GraphicsState textRenderPar, PdfString text) 
            : base(textInfo, textRenderPar, text)
        {
        }

        public override string Name
        {
            get { return "'"; }
        }

        public override string Desc => $"Move to the next line and show text [{Font?.GetText() ?? String.Empty}]";
    }

    /// <summary>
    /// The " operator, which carries word spacing and character spacing operands in addition to the
    /// string.
    /// </summary>
    internal class ShowText2 : ShowTextPdfString
    {
        internal float WordSpacing;

        internal float CharacterSpacing;

        /// <summary>
        /// aw becomes WordSpacing and ax becomes CharacterSpacing, and WriteOperands emits them in
        /// that same order ahead of the string.
        /// </summary>
        internal ShowText2(float aw, float ax, TextRunBase textInfo, ContentStreamRenderer.GraphicsState textRenderPar, PdfString text) 
            : base(textInfo, textRenderPar, text)
        {
            WordSpacing = aw;
            CharacterSpacing = ax;
        }

        public override string Name => "\"";

        public override string Desc => $"Move to the next line and show text [{Font?.GetText() ?? String.Empty}]";

        /// <summary>
        /// Operands must come out as word spacing, character spacing, then the string. Swapping the
        /// first two would write the spacing values in each other's slot.
        /// </summary>
        internal override void WriteOperands(ContentWriter a)
        {
            a.WriteFloat(WordSpacing);
            a.WriteFloat(CharacterSpacing);
            Text.WriteContent(a);
        }

        /// <summary>
        /// Glyph-level equality from ShowTextBase must hold first, then both spacing values must
        /// match with exact float ==. For example, 0.1f and 0.1000001f count as different.
        /// </summary>
        public override bool IsSame(OperatorBase other)
        {
            if (base.IsSame(other))
            {
                var showText = other as ShowText2;

                if (showText != null && WordSpacing == showText.WordSpacing)
                    return CharacterSpacing == showText.CharacterSpacing;
            }

            return false;
        }
    }

    /// <summary>
    /// The TJ operator. Its operand is one array of strings and numeric adjustments, stored exactly
    /// as given. No IsSame override exists, so equality relies on the glyph comparison in
    /// ShowTextBase.
    /// </summary>
    internal class ShowTextGlyphPositioning : ShowTextBase
    {
        public PdfArray Text;

        internal ShowTextGlyphPositioning(TextRunBase textInfo, ContentStreamRenderer.GraphicsState textRenderPar, PdfArray text) 
            : base(textInfo, textRenderPar)
        {
            Text = text;
        }

        /// <summary>
        /// Returns the stored array reference itself, so anything a caller adds to the result also
        /// changes what WriteOperands will write.
        /// </summary>
        internal override PdfArray ToPdfArray()
        {
            return Text;
        }

        public override string Name => "TJ";

        public override string Desc => $"Show text [{Font?.GetText() ?? string.Empty}]";
        
        /// <summary>
        /// The whole array is written as the single operand of TJ.
        /// </summary>
        internal override void WriteOperands(ContentWriter a)
        {
            a.Write(Text);
        }
    }

    /// <summary>
    /// Shared base for CS and cs. It keeps both the resource name that is written to the stream and
    /// the GroupKind chosen for it, but only the name is written or compared.
    /// </summary>
    internal abstract class SetColorSpace : OperatorBase
    {
        public readonly PdfName ColorSpaceName;
        
        internal readonly global::GrapeCity.Documents.Core.GroupKind ColorSpace;

        internal SetColorSpace(PdfName colorSpaceName, global::GrapeCity.Documents.Core.GroupKind selectedColorSpace)
        {
            ColorSpaceName = colorSpaceName;
            ColorSpace = selectedColorSpace;
        }

        internal override void WriteOperands(ContentWriter a)
        {
            a.WriteName(ColorSpaceName);
        }

        /// <summary>
        /// Two operators with the same ColorSpaceName (by ==) count as the same even if their
        /// ColorSpace objects differ.
        /// </summary>
        public override bool IsSame(OperatorBase other)
        {
            if (base.IsSame(other))
            {
                var operator2 = other as SetColorSpace;

                if (operator2 != null)
                    return ColorSpaceName == operator2.ColorSpaceName;
            }

            return false;
        }
    }

    /// <summary>
    /// CS, which selects the color space for stroking.
    /// </summary>
    internal class SetColorSpaceStroking : SetColorSpace
    {
        internal SetColorSpaceStroking(PdfName colorSpaceName, global::GrapeCity.Documents.Core.GroupKind selectedColorSpace) : base(colorSpaceName, selectedColorSpace)
        { }

        public override string Name
        {
            get { return "CS"; }
        }

        public override string Desc
        {
            get { return $"Set stroking color space [{ColorSpaceName}]"; }
        }
    }

    /// <summary>
    /// cs, which selects the color space for filling.
    /// </summary>
    internal class SetColorSpaceNonStroking : SetColorSpace
    {
        internal SetColorSpaceNonStroking(PdfName colorSpaceName, global::GrapeCity.Documents.Core.GroupKind selectedColorSpace) : base(colorSpaceName, selectedColorSpace)
        { }

        public override string Name
        {
            get { return "cs"; }
        }

        public override string Desc
        {
            // The description adds the runtime type name of the ColorSpace object next to the
            // resource name.
            get { return $"Set nonstroking color space [{ColorSpaceName}], [{ColorSpace.GetType().Name}]"; }
        }
    }

    /// <summary>
    /// Shared base for every color-setting operator. The PaintSpec writes its own operand values,
    /// so the gray, RGB, CMYK, SC and SCN forms differ only in Name and Desc.
    /// </summary>
    internal abstract class SetColor : OperatorBase
    {
        internal readonly global::GrapeCity.Documents.Core.GroupKind.PaintSpec Color;

        internal SetColor(global::GrapeCity.Documents.Core.GroupKind.PaintSpec c)
        {
            Color = c;
        }

        internal override void WriteOperands(ContentWriter a)
        {
            Color.Write(a);
        }

        /// <summary>
        /// Equality is delegated to this operator's PaintSpec.IsSame, called with the other
        /// operator's Color. If this Color is null, the result is false.
        /// </summary>
        public override bool IsSame(OperatorBase other)
        {
            if (!base.IsSame(other))
            {
                return false;
            }

            var color = other as SetColor;

            if (color != null)
            {
                if (Color == null && color == null)
                    return true;

                if (Color != null && color != null)
                    return Color.IsSame(color.Color);
            }

            return false;
        }
    }

    /// <summary>
    /// SC, which sets stroking color components in the current stroking color space, with a fixed
    /// description.
    /// </summary>
    internal class SetColor1Stroking : SetColor
    {
        internal SetColor1Stroking(global::GrapeCity.Documents.Core.GroupKind.PaintSpec c) : base(c)
        { }

        public override string Name
        {
            get { return "SC"; }
        }

        public override string Desc
        {
            get { return "Set stroking color"; }
        }
    }

    internal class SetColor1NonStroking : SetColor
    {
        internal SetColor1NonStroking(global::GrapeCity.Documents.Core.GroupKind.PaintSpec c) : base(c)
        { }

        public override string Name
        {
            get { return "sc"; }
        }

        public override string Desc
        {
            get { return "Set nonstroking color"; }
        }
    }

    /// <summary>
    /// SCN, the stroking color operator whose description also shows the Color value.
    /// </summary>
    internal class SetColor2Stroking : SetColor
    {
        internal SetColor2Stroking(global::GrapeCity.Documents.Core.GroupKind.PaintSpec c) : base(c)
        { }

        public override string Name
        {
            get { return "SCN"; }
        }

        /// <summary>
        /// Color is formatted through its ToString, so the description depends on what PaintSpec
        /// prints.
        /// </summary>
        public override string Desc => $"Set stroking color ({Color})";
    }

    internal class SetColor2NonStroking : SetColor
    {
        internal SetColor2NonStroking(global::GrapeCity.Documents.Core.GroupKind.PaintSpec c) : base(c)
        { }

        public override string Name
        {
            get { return "scn"; }
        }

        public override string Desc => $"Set nonstroking color ({Color})";
    }

    /// <summary>
    /// G, the gray stroking form. The nonstroking g follows, with identical behavior apart from
    /// token and text.
    /// </summary>
    internal class SetColorGrayStroking : SetColor
    {
        internal SetColorGrayStroking(global::GrapeCity.Documents.Core.GroupKind.PaintSpec color2) : base(color2)
        { }

        public override string Name
        {
            get { return "G"; }
        }

        public override string Desc
        {
            get { return "Set stroking gray color"; }
        }
    }

    internal class SetColorGrayNonStroking : SetColor
    {
        internal SetColorGrayNonStroking(global::GrapeCity.Documents.Core.GroupKind.PaintSpec color2) : base(color2)
        { }

        public override string Name
        {
            get { return "g"; }
        }

        public override string Desc
        {
            get { return "Set nonstroking gray color"; }
        }
    }

    /// <summary>
    /// RG and rg carry RGB components through the same PaintSpec path.
    /// </summary>
    internal class SetColorRGBStroking : SetColor
    {
        internal SetColorRGBStroking(global::GrapeCity.Documents.Core.GroupKind.PaintSpec c) : base(c)
        { }

        public override string Name
        {
            get { return "RG"; }
        }

        public override string Desc
        {
            get { return "Set stroking RGB color"; }
        }
    }

    internal class SetColorRGBNonStroking : SetColor
    {
        internal SetColorRGBNonStroking(global::GrapeCity.Documents.Core.GroupKind.PaintSpec c) : base(c)
        { }

        public override string Name
        {
            get { return "rg"; }
        }

        public override string Desc
        {
            get { return "Set nonstroking RGB color"; }
        }
    }

    /// <summary>
    /// K and k carry CMYK components through the same PaintSpec path.
    /// </summary>
    internal class SetColorCMYKStroking : SetColor
    {
        internal SetColorCMYKStroking(global::GrapeCity.Documents.Core.GroupKind.PaintSpec c) : base(c)
        { }

        public override string Name
        {
            get { return "K"; }
        }

        public override string Desc
        {
            get { return "Set stroking CMYK color"; }
        }
    }

    internal class SetColorCMYKNonStroking : SetColor
    {
        internal SetColorCMYKNonStroking(global::GrapeCity.Documents.Core.GroupKind.PaintSpec c) : base(c)
        { }

        public override string Name
        {
            get { return "k"; }
        }

        public override string Desc
        {
            get { return "Set nonstroking CMYK color"; }
        }
    }

    /// <summary>
    /// d0, which declares a Type 3 glyph's horizontal and vertical width.
    /// </summary>
    internal class Type3SetWidth : OperatorBase
    {
        public readonly float Wx;

        public readonly float Wy;

        public Type3SetWidth(float wx, float wy)
        {
            Wx = wx;
            Wy = wy;
        }

        public override string Name
        {
            get { return "d0"; }
        }

        public override string Desc => $"d0 [Wx={Wx}; Wy={Wy}]";

        /// <summary>
        /// Wx then Wy, the operand order of d0.
        /// </summary>
        internal override void WriteOperands(ContentWriter a)
        {
            a.WriteFloat(Wx);
            a.WriteFloat(Wy);
        }

        /// <summary>
        /// Both widths must match with exact float equality.
        /// </summary>
        public override bool IsSame(OperatorBase other)
        {
            if (base.IsSame(other))
            {
                var operator2 = other as Type3SetWidth;

                if (operator2 != null && Wx == operator2.Wx)
                    return Wy == operator2.Wy;
            }

            return false;
        }
    }

    /// <summary>
    /// d1, which declares the glyph width plus its bounding box as a lower-left and an upper-right
    /// corner.
    /// </summary>
    internal class Type3SetWidthAndBoundingBox : OperatorBase
    {
        public readonly float Wx;

        public readonly float Wy;

        public readonly float LLX;

        public readonly float LLY;

        public readonly float URX;

        public readonly float URY;

        public Type3SetWidthAndBoundingBox(float wx, float wy, float llx, float lly, float urx, float ury)
        {
            Wx = wx;
            Wy = wy;
            LLX = llx;
            LLY = lly;
            URX = urx;
            URY = ury;
        }

        public override string Name
        {
            get { return "d1"; }
        }

        public override string Desc => $"d1 [Wx={Wx}; Wy={Wy}; LLX={LLX}; LLY={LLY}; URX={URX}; URY={URY}]";

        /// <summary>
        /// Operand order is Wx, Wy, LLX, LLY, URX, URY. Reordering these would swap box corners or
        /// widths in the written stream.
        /// </summary>
        internal override void WriteOperands(ContentWriter a)
        {
            a.WriteFloat(Wx);
            a.WriteFloat(Wy);
            a.WriteFloat(LLX);
            a.WriteFloat(LLY);
            a.WriteFloat(URX);
            a.WriteFloat(URY);
        }

        /// <summary>
        /// All six values must match exactly, with no tolerance.
        /// </summary>
        public override bool IsSame(OperatorBase other)
        {
            if (base.IsSame(other))
            {
                var operator2 = other as Type3SetWidthAndBoundingBox;

                if (operator2 != null && Wx == operator2.Wx && Wy == operator2.Wy && LLX == operator2.LLX && LLY == operator2.LLY && URX == operator2.URX)
                    return URY == operator2.URY;
            }

            return false;
        }
    }

    /// <summary>
    /// An inline image block. It keeps the image, the graphics state at the time of drawing and the
    /// page resources, and implements IImageOperator so the bounds helpers at the end of this file
    /// work on it.
    /// </summary>
    internal class InlineImage : OperatorBase, IImageOperator, IVisualOperator
    {
        internal readonly PdfInlineImage PdfImage;

        internal readonly ContentStreamRenderer.GraphicsState GraphicsState;

        internal readonly PageResources Resources;

        internal InlineImage(PdfInlineImage image, ContentStreamRenderer.GraphicsState state, PageResources resources)
        {
            PdfImage = image;
            GraphicsState = state;
            Resources = resources;
        }

        /// <summary>
        /// Matrix is the state's Transform. The explicit IImageOperator.Transform returns
        /// CurrentMatrix instead, and the two extension methods choose between these.
        /// </summary>
        public Matrix3x2 Matrix => GraphicsState.Transform;

        public bool TryGetNonstrokeColor(out Color color)
        {
            return GraphicsState.GetFillColor(out color);
        }

        /// <summary>
        /// The image occupies a unit square. FlipMatrix is applied first, then the state transform,
        /// because Matrix3x2.Multiply(a, b) applies a before b. With an identity Transform, the
        /// bounds are just the flipped unit square.
        /// </summary>
        public void GetBoundsEx(out Quadrilateral bounds)
        {
            var matrix = Matrix3x2.Multiply(ContentStreamRenderer.FlipMatrix, GraphicsState.Transform);
            bounds = matrix.Transform(new RectangleF(0f, 0f, 1f, 1f));
        }

        /// <summary>
        /// The quadrilateral from GetBoundsEx is turned into a RectangleF with ToRect.
        /// </summary>
        public RectangleF? GetBounds()
        {
            GetBoundsEx(out Quadrilateral bounds);

            return bounds.ToRect();
        }

        public override string Name
        {
            get { return "BI EI"; }
        }

        public override string Desc
        {
            get { return "Draw inline image"; }
        }

        /// <summary>
        /// Overrides WriteTo rather than WriteOperands, so WriteInlineImage produces all of this
        /// operator's output.
        /// </summary>
        internal override void WriteTo(ContentWriter a)
        {
            PdfImage.WriteInlineImage(a);
        }

        /// <summary>
        /// Image equality is decided by PdfInlineImage.AreEqual.
        /// </summary>
        public override bool IsSame(OperatorBase other)
        {
            if (base.IsSame(other))
            {
                var value = other as InlineImage;

                if (value != null)
                    return PdfInlineImage.AreEqual(PdfImage, value.PdfImage);
            }

            return false;
        }

        PdfImageBase IImageOperator.Image
        {
            get { return PdfImage; }
        }
        
        Matrix3x2 IImageOperator.Matrix
        {
            get { return Matrix; }
        }
        
        /// <summary>
        /// Uses CurrentMatrix rather than Transform. GetImageContentStreamBounds depends on this
        /// difference.
        /// </summary>
        Matrix3x2 IImageOperator.Transform
        {
            get { return GraphicsState.CurrentMatrix; }
        }
    }

    /// <summary>
    /// sh, which paints a shading. The resolved PatternResource is kept, but only ShadingName is
    /// written and compared.
    /// </summary>
    internal class DrawShading : OperatorBase, IVisualOperator
    {
        public readonly PdfName ShadingName;
        
        internal readonly PatternResource Shading;

        internal DrawShading(PdfName shadingName, PatternResource shading)
        {
            ShadingName = shadingName;
            Shading = shading;
        }

        /// <summary>
        /// No bounds are computed for a shading, so callers always get null here.
        /// </summary>
        public RectangleF? GetBounds()
        {
            return null;
        }

        public override string Name
        {
            get { return "sh"; }
        }

        public override string Desc
        {
            get { return $"Draw shading [{ShadingName}]"; }
        }

        internal override void WriteOperands(ContentWriter a)
        {
            a.WriteName(ShadingName);
        }

        public override bool IsSame(OperatorBase other)
        {
            if (base.IsSame(other))
            {
                var operator2 = other as DrawShading;

                if (operator2 != null)
                    return ShadingName == operator2.ShadingName;
            }

            return false;
        }
    }

    /// <summary>
    /// Shared base for Do. Subclasses supply GetBoundsEx, while the name is what gets written and
    /// compared.
    /// </summary>
    internal abstract class DoXObject : OperatorBase, IVisualOperator
    {
        public PdfName XObjectName;

        internal readonly ContentStreamRenderer.GraphicsState GraphicsState;

        internal readonly PageResources Resources2;

        internal DoXObject(PdfName name, ContentStreamRenderer.GraphicsState state, PageResources resources)
        {
            XObjectName = name;
            GraphicsState = state;
            Resources2 = resources;
        }

        public bool TryGetNonstrokeColor(out Color color)
        {
            return GraphicsState.GetFillColor(out color);
        }

        public Matrix3x2 Matrix => GraphicsState.Transform;

        /// <summary>
        /// Delegates to the subclass's GetBoundsEx, then reduces the quadrilateral with ToRect.
        /// </summary>
        public RectangleF? GetBounds()
        {
            GetBoundsEx(out var bounds);

            return bounds.ToRect();
        }

        public abstract void GetBoundsEx(out Quadrilateral bounds);

        public override string Name
        {
            get { return "Do"; }
        }

        public override string Desc => $"Draw XObject [{XObjectName}]";

        internal override void WriteOperands(ContentWriter a)
        {
            a.WriteName(XObjectName);
        }

        /// <summary>
        /// Only XObjectName is compared. The state and resources play no part in the result.
        /// </summary>
        public override bool IsSame(OperatorBase other)
        {
            if (base.IsSame(other))
            {
                var operator2 = other as DoXObject;

                if (operator2 != null)
                    return XObjectName == operator2.XObjectName;
            }

            return false;
        }
    }

    /// <summary>
    /// Do for a form XObject. Besides the form, it carries an OperatorList that starts empty.
    /// </summary>
    internal class DoFormXObject : DoXObject
    {
        public FormXObject FormXObject;

        public OperatorList Operators = new OperatorList();

        internal DoFormXObject(PdfName name, ContentStreamRenderer.GraphicsState state, PageResources resources, FormXObject fx)
            : base(name, state, resources)
        {
            FormXObject = fx;
        }

        /// <summary>
        /// The form's own Matrix is applied before the state transform. For example, if the form
        /// translates by (10,0) and the transform scales by 2, the form-space origin lands at
        /// (20,0).
        /// </summary>
        public override void GetBoundsEx(out Quadrilateral bounds)
        {
            Matrix3x2 matrix = Matrix3x2.Multiply(FormXObject.Matrix, Matrix);

            bounds = matrix.Transform(FormXObject.Bounds);
        }

        /// <summary>
        /// Adds the object ID and group flags. Neither flag gives "None", and both flags together
        /// give "IsolatedKnockout" with no separator. The group's color space is appended when
        /// present.
        /// </summary>
        public override string Desc
        {
            get
            {
                string desc = $"Draw FormXObject [{XObjectName}]";

                if (FormXObject != null)
                {
                    desc += $" PDF ID: [{FormXObject.ObjID}]";

                    var group = FormXObject.GroupAttributes;
                    
                    if (group != null)
                    {
                        desc += " Group: ";
                        if (!group.Isolated && !group.Knockout)
                        {
                            desc += "None";
                        }
                        else
                        {
                            if (group.Isolated)
                            {
                                desc += "Isolated";
                            }
                            if (group.Knockout)
                            {
                                desc += "Knockout";
                            }
                        }
                        var colorSpace = group.ColorSpace;
                        if (colorSpace != null)
                        {
                            desc += $" {colorSpace.ToString()}";
                        }
                    }
                }

                return desc;
            }
        }
    }

    /// <summary>
    /// A utility class for to add more functions to IImageOperator.
    /// </summary>
    internal static class IImageOperatorExt
    {
        /// <summary>
        /// Gets the image bounding box.
        /// </summary>
        public static Quadrilateral GetImageBounds(this IImageOperator op)
        {
            // The same mapping as InlineImage.GetBoundsEx, but reached through the interface's
            // Matrix.
            Matrix3x2 matrix = Matrix3x2.Multiply(ContentStreamRenderer.FlipMatrix, op.Matrix);
            return matrix.Transform(new RectangleF(0f, 0f, 1f, 1f));
        }

        /// <summary>
        /// Returns the image bounds in unit square (0 to 1) of its parent content stream.
        /// </summary>
        public static Quadrilateral GetImageContentStreamBounds(this IImageOperator op)
        {
            // Uses op.Transform instead of op.Matrix. For InlineImage that is CurrentMatrix.
            Matrix3x2 matrix = Matrix3x2.Multiply(ContentStreamRenderer.FlipMatrix, op.Transform);
            return matrix.Transform(new RectangleF(0f, 0f, 1f, 1f));
        }
    }
}
