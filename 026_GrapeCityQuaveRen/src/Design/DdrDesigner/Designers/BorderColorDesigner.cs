/*
 * Exposes the five border-color expressions of a report Style (Default, Left, Right, Top, Bottom)
 * as separately editable designer properties. Each constructor first gets a Style, either the one
 * handed to the base or a new Style filled from its arguments. It then calls
 * CreateShadowProperties, which copies the five values into private fields and registers a
 * property for each with color converter and editor attributes. The public getters return those
 * copies. Comparison, equality and hashing all work field by field over the same five values.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq.Expressions;
    using GrapeCity.QuaveRen.Design.DdrDesigner.TypeConverters;
    using GrapeCity.QuaveRen.Design.DdrDesigner.UITypeEditors;
    using GrapeCity.QuaveRen.PageReportModel;
    using GrapeCity.QuaveRen.Rdl;
    using GrapeCity.Enterprise.Data.DataEngine.Expressions;
    using GrapeCity.Enterprise.Data.Expressions;

    internal sealed class BorderColorDesigner : ExpandableStyleDesigner, IBorderColor, IComparable
    {
        /// <summary>
        /// Copies of Style.BorderColor taken in CreateShadowProperties and assigned nowhere else.
        /// Later changes to Style.BorderColor therefore do not reach these getters or the
        /// properties built on them.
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

        public BorderColorDesigner(Style style)
            : base(style)
        {
            CreateShadowProperties();
        }

        public BorderColorDesigner(ExpressionInfo borderColorDefault)
            : base(new Style())
        {
            // The assignment must come before CreateShadowProperties, because that method copies
            // Style.BorderColor. Swapping the two lines would capture the new Style's initial
            // value instead of borderColorDefault.
            Style.BorderColor.Default = borderColorDefault;
            CreateShadowProperties();
        }

        public BorderColorDesigner(ExpressionInfo borderColorDefault, ExpressionInfo borderColorLeft, ExpressionInfo borderColorRight, ExpressionInfo borderColorTop, ExpressionInfo borderColorBottom)
            : base(new Style())
        {
            Style.BorderColor.Default = borderColorDefault;
            Style.BorderColor.Left = borderColorLeft;
            Style.BorderColor.Right = borderColorRight;
            Style.BorderColor.Top = borderColorTop;
            Style.BorderColor.Bottom = borderColorBottom;
            CreateShadowProperties();
        }

        /// <summary>
        /// Copies the five values of any IBorderColor into a fresh Style through the five-argument
        /// constructor, and the source object is not kept. A null borderColor throws
        /// NullReferenceException when Default is read, before any chaining.
        /// </summary>
        public BorderColorDesigner(IBorderColor borderColor)
            : this(
                borderColor.Default,
                borderColor.Left,
                borderColor.Right,
                borderColor.Top,
                borderColor.Bottom)
        {
            // do nothing
        }

        private void CreateShadowProperties()
        {
            _default = Style.BorderColor.Default;
            _left = Style.BorderColor.Left;
            _right = Style.BorderColor.Right;
            _top = Style.BorderColor.Top;
            _bottom = Style.BorderColor.Bottom;

            // All five properties share Color as expression base type and the same color editor.
            // Default gets the non-nullable color converter, while the four sides get the nullable
            // variant. Each lambda picks the getter that the property reads through.
            AddProperty(this, s => s.Default,
                        Attributes.Get<ExpressionBaseTypeAttribute>(typeof(Color)),
                        Attributes.Get<TypeConverterAttribute>(typeof(StyleExpressionInfoConverterBase<StyleColorExpressionInfoConverter>)),
                        Attributes.Get<EditorAttribute>(typeof(StyleColorTypeEditor)));
            AddProperty(this, s => s.Left,
                        Attributes.Get<ExpressionBaseTypeAttribute>(typeof(Color)),
                        Attributes.Get<TypeConverterAttribute>(typeof(StyleExpressionInfoConverterBase<StyleNullableColorExpressionInfoConverter>)),
                        Attributes.Get<EditorAttribute>(typeof(StyleColorTypeEditor)));
            AddProperty(this, s => s.Right,
                        Attributes.Get<ExpressionBaseTypeAttribute>(typeof(Color)),
                        Attributes.Get<TypeConverterAttribute>(typeof(StyleExpressionInfoConverterBase<StyleNullableColorExpressionInfoConverter>)),
                        Attributes.Get<EditorAttribute>(typeof(StyleColorTypeEditor)));
            AddProperty(this, s => s.Top,
                        Attributes.Get<ExpressionBaseTypeAttribute>(typeof(Color)),
                        Attributes.Get<TypeConverterAttribute>(typeof(StyleExpressionInfoConverterBase<StyleNullableColorExpressionInfoConverter>)),
                        Attributes.Get<EditorAttribute>(typeof(StyleColorTypeEditor)));
            AddProperty(this, s => s.Bottom,
                        Attributes.Get<ExpressionBaseTypeAttribute>(typeof(Color)),
                        Attributes.Get<TypeConverterAttribute>(typeof(StyleExpressionInfoConverterBase<StyleNullableColorExpressionInfoConverter>)),
                        Attributes.Get<EditorAttribute>(typeof(StyleColorTypeEditor)));
        }

        /// <summary>
        /// Names the Style member this designer mirrors, matching the Style.BorderColor accesses
        /// above.
        /// </summary>
        public override string StyleParentPropertyName
        {
            get
            {
                return @"BorderColor";
            }
        }
        public int CompareTo(object obj)
        {
            // Anything that is not an IBorderColor, null included, ranks as -1, so Equals reports
            // false for it.
            var borderColorDesigner = obj as IBorderColor;
            return borderColorDesigner == null ? -1 : CompareTo(borderColorDesigner);
        }

        /// <summary>
        /// Compares in the order Default, Left, Right, Top, Bottom, and the first nonzero result
        /// wins. When a field on this instance is null, the result is 0 if the other side's field
        /// is also null and -1 otherwise, and after a nonzero result the later fields are not compared.
        /// </summary>
        public int CompareTo(IBorderColor other)
        {
            // other must be non-null because its members are read directly; the object overload
            // screens null out. When this side's field is set, the ordering and the handling of a
            // null on the other side are left to ExpressionInfo.CompareTo.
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

        /// <summary>
        /// The other object may be any IBorderColor, not only a designer, and it counts as equal
        /// when all five fields compare as 0.
        /// </summary>
        public override bool Equals(object obj)
        {
            return CompareTo(obj) == 0;
        }

        public override int GetHashCode()
        {
            // A null field is replaced by the literal two-quote string before hashing, and the
            // five hashes are XORed, which ignores order. Left=A with Right=B hashes like Left=B
            // with Right=A, and two equal fields cancel each other out.
            return (Default ?? @"""""").GetHashCode() ^
                   (Left ?? @"""""").GetHashCode() ^
                   (Right ?? @"""""").GetHashCode() ^
                   (Top ?? @"""""").GetHashCode() ^
                   (Bottom ?? @"""""").GetHashCode();
        }
    }
}
