/*
 * Exposes the five border-style expressions of a report Style as separately editable designer
 * properties, and lets their expression base type be switched after construction. Each constructor
 * takes or fills a Style and then calls CreateShadowProperties. That method copies
 * Style.BorderStyle into private fields, registers one enum-typed property per value and keeps the
 * returned descriptors. SetBorderEnum later replaces the base-type attribute on those kept
 * descriptors, so it relies on that earlier setup. Comparison, equality and hashing work field by
 * field over the five copied values.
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
    using GrapeCity.QuaveRen.Rdl;
    using GrapeCity.Enterprise.Data.DataEngine.Expressions;
    using GrapeCity.Enterprise.Data.Expressions;

    internal sealed class BorderStyleDesigner : ExpandableStyleDesigner, IBorderStyle, IComparable
    {
        /// <summary>
        /// Copies of Style.BorderStyle taken in CreateShadowProperties and assigned nowhere else.
        /// Later edits to Style.BorderStyle are not seen through these getters.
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

        /// <summary>
        /// Descriptors kept from AddProperty so SetBorderEnum can rework them. They stay null until
        /// CreateShadowProperties has run, and each SetBorderEnum call replaces them, so an
        /// instance read earlier may no longer be the current one.
        /// </summary>
        public PropertyDescriptor DefaultProperty { get; private set; }
        public PropertyDescriptor LeftProperty { get; private set; }
        public PropertyDescriptor RightProperty { get; private set; }
        public PropertyDescriptor TopProperty { get; private set; }
        public PropertyDescriptor BottomProperty { get; private set; }

        public BorderStyleDesigner(Style style)
            : base(style)
        {
            CreateShadowProperties();
        }

        public BorderStyleDesigner(ExpressionInfo borderStyleDefault)
            : base(new Style())
        {
            // The value must be in place before CreateShadowProperties copies Style.BorderStyle.
            // Otherwise the copy would hold the new Style's initial value.
            Style.BorderStyle.Default = borderStyleDefault;
            CreateShadowProperties();
        }

        public BorderStyleDesigner(ExpressionInfo borderStyleDefault, ExpressionInfo borderStyleLeft, ExpressionInfo borderStyleRight, ExpressionInfo borderStyleTop, ExpressionInfo borderStyleBottom)
            : base(new Style())
        {
            Style.BorderStyle.Default = borderStyleDefault;
            Style.BorderStyle.Left = borderStyleLeft;
            Style.BorderStyle.Right = borderStyleRight;
            Style.BorderStyle.Top = borderStyleTop;
            Style.BorderStyle.Bottom = borderStyleBottom;
            CreateShadowProperties();
        }

        /// <summary>
        /// Copies the five values of any IBorderStyle into a new Style through the five-argument
        /// constructor; the source is not kept. A null borderStyle throws on reading Default.
        /// </summary>
        public BorderStyleDesigner(IBorderStyle borderStyle)
            : this(
                borderStyle.Default,
                borderStyle.Left,
                borderStyle.Right,
                borderStyle.Top,
                borderStyle.Bottom)
        {
            // do nothing
        }

        private void CreateShadowProperties()
        {
            _default = Style.BorderStyle.Default;
            _left = Style.BorderStyle.Left;
            _right = Style.BorderStyle.Right;
            _top = Style.BorderStyle.Top;
            _bottom = Style.BorderStyle.Bottom;

            // Default uses EnumExpressionInfoConverter and the four sides use the nullable
            // variant. BorderDrawingStyle is only the initial base type, which SetBorderEnum can
            // swap later. All five properties share StyleExpressionInfoTypeEditor.
            DefaultProperty = AddProperty(this, s => s.Default,
                                          Attributes.Get<ExpressionBaseTypeAttribute>(typeof(BorderDrawingStyle)),
                                          Attributes.Get<TypeConverterAttribute>(typeof(StyleExpressionInfoConverterBase<EnumExpressionInfoConverter>)),
                                          Attributes.Get<EditorAttribute>(typeof(StyleExpressionInfoTypeEditor)));
            LeftProperty = AddProperty(this, s => s.Left,
                                       Attributes.Get<ExpressionBaseTypeAttribute>(typeof(BorderDrawingStyle)),
                                       Attributes.Get<TypeConverterAttribute>(typeof(StyleExpressionInfoConverterBase<NullableEnumExpressionInfoConverter>)),
                                       Attributes.Get<EditorAttribute>(typeof(StyleExpressionInfoTypeEditor)));
            RightProperty = AddProperty(this, s => s.Right,
                                        Attributes.Get<ExpressionBaseTypeAttribute>(typeof(BorderDrawingStyle)),
                                        Attributes.Get<TypeConverterAttribute>(typeof(StyleExpressionInfoConverterBase<NullableEnumExpressionInfoConverter>)),
                                        Attributes.Get<EditorAttribute>(typeof(StyleExpressionInfoTypeEditor)));
            TopProperty = AddProperty(this, s => s.Top,
                                      Attributes.Get<ExpressionBaseTypeAttribute>(typeof(BorderDrawingStyle)),
                                      Attributes.Get<TypeConverterAttribute>(typeof(StyleExpressionInfoConverterBase<NullableEnumExpressionInfoConverter>)),
                                      Attributes.Get<EditorAttribute>(typeof(StyleExpressionInfoTypeEditor)));
            BottomProperty = AddProperty(this, s => s.Bottom,
                                         Attributes.Get<ExpressionBaseTypeAttribute>(typeof(BorderDrawingStyle)),
                                         Attributes.Get<TypeConverterAttribute>(typeof(StyleExpressionInfoConverterBase<NullableEnumExpressionInfoConverter>)),
                                         Attributes.Get<EditorAttribute>(typeof(StyleExpressionInfoTypeEditor)));
        }

        /// <summary>
        /// Replaces the ExpressionBaseTypeAttribute of all five properties with one naming
        /// borderType, and stores each result so the next call starts from it. Each kept descriptor
        /// is cast to ObservableShadowProperty before being passed on, so the method needs the
        /// descriptors that CreateShadowProperties set.
        /// </summary>
        internal void SetBorderEnum(Type borderType)
        {
            DefaultProperty = ChangePropertyAttributes(DefaultProperty as ObservableShadowProperty,
                Attributes.Get<ExpressionBaseTypeAttribute>(borderType));
            LeftProperty = ChangePropertyAttributes(LeftProperty as ObservableShadowProperty,
                Attributes.Get<ExpressionBaseTypeAttribute>(borderType));
            RightProperty = ChangePropertyAttributes(RightProperty as ObservableShadowProperty,
                Attributes.Get<ExpressionBaseTypeAttribute>(borderType));
            TopProperty = ChangePropertyAttributes(TopProperty as ObservableShadowProperty,
                Attributes.Get<ExpressionBaseTypeAttribute>(borderType));
            BottomProperty = ChangePropertyAttributes(BottomProperty as ObservableShadowProperty,
                Attributes.Get<ExpressionBaseTypeAttribute>(borderType));
        }

        /// <summary>
        /// Names the Style member this designer mirrors, matching the Style.BorderStyle accesses
        /// above.
        /// </summary>
        public override string StyleParentPropertyName
        {
            get
            {
                return @"BorderStyle";
            }
        }
        public int CompareTo(object obj)
        {
            // Null, or anything that is not an IBorderStyle, ranks as -1, which makes Equals false
            // for it.
            var borderStyleDesigner = obj as IBorderStyle;
            return borderStyleDesigner == null ? -1 : CompareTo(borderStyleDesigner);
        }

        /// <summary>
        /// Compares in the order Default, Left, Right, Top, Bottom, and the first nonzero result
        /// wins. When a field on this instance is null, the result is 0 if the other side is also
        /// null and -1 otherwise; a nonzero result skips the later fields.
        /// </summary>
        public int CompareTo(IBorderStyle other)
        {
            // other must not be null, since its members are dereferenced; only the object overload
            // filters null. When this side's field is set, ExpressionInfo.CompareTo decides the
            // order, including against a null on the other side.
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
            // Equal means every one of the five fields compares as 0, and the other object can be
            // any IBorderStyle implementation.
            return CompareTo(obj) == 0;
        }

        public override int GetHashCode()
        {
            // Null fields hash as the literal two-quote string, and the five hashes are XORed.
            // Because XOR ignores order, swapping two sides' values leaves the hash unchanged, and
            // identical values in two fields cancel out.
            return (Default ?? @"""""").GetHashCode() ^
                   (Left ?? @"""""").GetHashCode() ^
                   (Right ?? @"""""").GetHashCode() ^
                   (Top ?? @"""""").GetHashCode() ^
                   (Bottom ?? @"""""").GetHashCode();
        }
    }
}
