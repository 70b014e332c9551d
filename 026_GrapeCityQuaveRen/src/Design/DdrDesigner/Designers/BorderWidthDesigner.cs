/*
 * Exposes the five border-width expressions of a report Style as separately editable designer
 * properties measured as lengths. Each constructor takes or fills a Style, then calls
 * CreateShadowProperties. That method copies Style.BorderWidth into private fields and registers
 * one property per value with length converters, a default unit of points and the style expression
 * editor. Comparison, equality and hashing work field by field over the five copied values.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
    using System;
    using System.ComponentModel;
    using System.Linq.Expressions;
    using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
    using GrapeCity.QuaveRen.Design.DdrDesigner.TypeConverters;
    using GrapeCity.QuaveRen.Design.DdrDesigner.UITypeEditors;
    using GrapeCity.QuaveRen.PageReportModel;
    using GrapeCity.Enterprise.Data.DataEngine.Expressions;
    using GrapeCity.Enterprise.Data.Expressions;

    internal sealed class BorderWidthDesigner : ExpandableStyleDesigner, IBorderWidth, IComparable
    {
        /// <summary>
        /// Copies of Style.BorderWidth made once in CreateShadowProperties. Nothing else assigns
        /// them, so later changes to Style.BorderWidth do not show here.
        /// </summary>
        private ExpressionInfo _default;
        private ExpressionInfo _left;
        private ExpressionInfo _right;
        private ExpressionInfo _top;
        private ExpressionInfo _bottom;

        public ExpressionInfo Default
        {
            get
            {
                return _default;
            }
        }

        public ExpressionInfo Left
        {
            get
            {
                return _left;
            }
        }

        public ExpressionInfo Right
        {
            get
            {
                return _right;
            }
        }

        public ExpressionInfo Top
        {
            get
            {
                return _top;
            }
        }

        public ExpressionInfo Bottom
        {
            get
            {
                return _bottom;
            }
        }

        public BorderWidthDesigner(Style style)
            : base(style)
        {
            CreateShadowProperties();
        }

        public BorderWidthDesigner(ExpressionInfo borderWidthDefault)
            : base(new Style())
        {
            // Must run before CreateShadowProperties, which copies the value into _default; in the
            // other order the copy would miss borderWidthDefault.
            Style.BorderWidth.Default = borderWidthDefault;
            CreateShadowProperties();
        }

        public BorderWidthDesigner(ExpressionInfo borderWidthDefault, ExpressionInfo borderWidthLeft, ExpressionInfo borderWidthRight, ExpressionInfo borderWidthTop, ExpressionInfo borderWidthBottom)
            : base(new Style())
        {
            Style.BorderWidth.Default = borderWidthDefault;
            Style.BorderWidth.Left = borderWidthLeft;
            Style.BorderWidth.Right = borderWidthRight;
            Style.BorderWidth.Top = borderWidthTop;
            Style.BorderWidth.Bottom = borderWidthBottom;
            CreateShadowProperties();
        }

        /// <summary>
        /// Routes any IBorderWidth through the five-argument constructor, so the designer holds a
        /// new Style with copied values and not the source. A null argument throws when its Default
        /// is read.
        /// </summary>
        public BorderWidthDesigner(IBorderWidth borderWidth)
            : this(borderWidth.Default,
                   borderWidth.Left,
                   borderWidth.Right,
                   borderWidth.Top,
                   borderWidth.Bottom)
        {
            // do nothing
        }

        private void CreateShadowProperties()
        {
            _default = Style.BorderWidth.Default;
            _left = Style.BorderWidth.Left;
            _right = Style.BorderWidth.Right;
            _top = Style.BorderWidth.Top;
            _bottom = Style.BorderWidth.Bottom;

            // Unlike the color and style designers, no expression base type attribute is attached
            // here. Default uses LengthExpressionInfoConverter and the sides use the nullable
            // variant, and every property carries "pt" as its default length unit.
            AddProperty(this, s => s.Default,
                        Attributes.Get<TypeConverterAttribute>(typeof(StyleExpressionInfoConverterBase<LengthExpressionInfoConverter>)),
                        Attributes.Get<string, DefaultLengthUnitAttribute>("pt"),
                        Attributes.Get<EditorAttribute>(typeof(StyleExpressionInfoTypeEditor)));
            AddProperty(this, s => s.Left,
                        Attributes.Get<TypeConverterAttribute>(typeof(StyleExpressionInfoConverterBase<NullableLengthExpressionInfoConverter>)),
                        Attributes.Get<string, DefaultLengthUnitAttribute>("pt"),
                        Attributes.Get<EditorAttribute>(typeof(StyleExpressionInfoTypeEditor)));
            AddProperty(this, s => s.Right,
                        Attributes.Get<TypeConverterAttribute>(typeof(StyleExpressionInfoConverterBase<NullableLengthExpressionInfoConverter>)),
                        Attributes.Get<string, DefaultLengthUnitAttribute>("pt"),
                        Attributes.Get<EditorAttribute>(typeof(StyleExpressionInfoTypeEditor)));
            AddProperty(this, s => s.Top,
                        Attributes.Get<TypeConverterAttribute>(typeof(StyleExpressionInfoConverterBase<NullableLengthExpressionInfoConverter>)),
                        Attributes.Get<string, DefaultLengthUnitAttribute>("pt"),
                        Attributes.Get<EditorAttribute>(typeof(StyleExpressionInfoTypeEditor)));
            AddProperty(this, s => s.Bottom,
                        Attributes.Get<TypeConverterAttribute>(typeof(StyleExpressionInfoConverterBase<NullableLengthExpressionInfoConverter>)),
                        Attributes.Get<string, DefaultLengthUnitAttribute>("pt"),
                        Attributes.Get<EditorAttribute>(typeof(StyleExpressionInfoTypeEditor)));
        }

        /// <summary>
        /// Names the Style member this designer mirrors, matching the Style.BorderWidth accesses
        /// above.
        /// </summary>
        public override string StyleParentPropertyName
        {
            get
            {
                return @"BorderWidth";
            }
        }
        public int CompareTo(object obj)
        {
            // A non-IBorderWidth argument, including null, yields -1, so Equals returns false for
            // it.
            var borderWidthDesigner = obj as IBorderWidth;
            return borderWidthDesigner == null ? -1 : CompareTo(borderWidthDesigner);
        }

        /// <summary>
        /// Compares in the order Default, Left, Right, Top, Bottom, and the first nonzero result
        /// wins. When a field on this instance is null, it matches a null field on the other side;
        /// otherwise the result is -1 and the later fields are skipped.
        /// </summary>
        public int CompareTo(IBorderWidth other)
        {
            // other has to be non-null because its fields are read directly; the object overload
            // handles null. A set field on this side defers to ExpressionInfo.CompareTo, also for
            // a null on the other side.
            int c = Default == null ? (other.Default == null ? 0 : -1) : Default.CompareTo(other.Default);
            if (c == 0)
                c = Left == null ? (other.Left == null ? 0 : -1) : Left.CompareTo(other.Left);
            if (c == 0)
                c = Right == null ? (other.Right == null ? 0 : -1) : Right.CompareTo(other.Right);
            if (c == 0)
                c = Top == null ? (other.Top == null ? 0 : -1) : Top.CompareTo(other.Top);
            if (c == 0)
                c = Bottom == null ? (other.Bottom == null ? 0 : -1) : Bottom.CompareTo(other.Bottom);
            return c;
        }

        public override bool Equals(object obj)
        {
            // Any IBorderWidth whose five fields all compare as 0 counts as equal, whether or not
            // it is a designer.
            return CompareTo(obj) == 0;
        }

        public override int GetHashCode()
        {
            // Nulls hash as the literal two-quote string, and XOR combines the five hashes
            // regardless of order. For example, Top=A with Bottom=B hashes like Top=B with
            // Bottom=A, and two equal widths cancel out.
            return (Default ?? @"""""").GetHashCode() ^
                   (Left ?? @"""""").GetHashCode() ^
                   (Right ?? @"""""").GetHashCode() ^
                   (Top ?? @"""""").GetHashCode() ^
                   (Bottom ?? @"""""").GetHashCode();
        }
    }
}
