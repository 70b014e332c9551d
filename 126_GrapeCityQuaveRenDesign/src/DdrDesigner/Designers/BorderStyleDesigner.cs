/*
 * Presents the five border style expressions of a report Style (Default plus the four sides) as
 * separate designer properties. Each is typed against the BorderDrawingStyle enum and has an enum
 * converter and a border style editor. Each constructor puts the values into Style.BorderStyle and
 * then calls CreateShadowProperties. That method copies them into fields, registers one property
 * per field and keeps the returned descriptors. SetBorderEnum later uses those descriptors to
 * retarget all five properties to another enum type. Comparison, equality and hashing work on the
 * five copied values.
 */
using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	internal sealed class BorderStyleDesigner : ExpandableStyleDesigner, IBorderStyle, IComparable
	{
		/// <summary>
		/// Copies of Style.BorderStyle taken by CreateShadowProperties, which only the constructors
		/// call, so later changes to Style.BorderStyle are not reflected here.
		/// </summary>
		private ExpressionInfo _default;
		private ExpressionInfo _left;
		private ExpressionInfo _right;
		private ExpressionInfo _top;
		private ExpressionInfo _bottom;

		public ExpressionInfo Default => _default;

		public ExpressionInfo Left => _left;

		public ExpressionInfo Right => _right;

		public ExpressionInfo Top => _top;

		public ExpressionInfo Bottom => _bottom;

		/// <summary>
		/// These five descriptors are set when AddProperty returns during construction and are
		/// replaced by SetBorderEnum, so they always refer to the latest version of each property.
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

		/// <summary>
		/// The value is written into the new Style before CreateShadowProperties runs, because that
		/// method reads Style.BorderStyle to fill the fields.
		/// </summary>
		public BorderStyleDesigner(ExpressionInfo borderStyleDefault)
			: base(new Style())
		{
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
		/// Copies the five values from the source into a fresh Style through the five-argument
		/// constructor rather than reusing the source's Style.
		/// </summary>
		public BorderStyleDesigner(IBorderStyle borderStyle)
			: this(borderStyle.Default, borderStyle.Left, borderStyle.Right, borderStyle.Top, borderStyle.Bottom)
		{
		}

		/// <summary>
		/// The order matters: the fields are filled first, and the descriptors are captured so that
		/// SetBorderEnum can change them later.
		/// </summary>
		private void CreateShadowProperties()
		{
			_default = Style.BorderStyle.Default;
			_left = Style.BorderStyle.Left;
			_right = Style.BorderStyle.Right;
			_top = Style.BorderStyle.Top;
			_bottom = Style.BorderStyle.Bottom;
			// Default uses EnumExpressionInfoConverter, while the four sides use
			// NullableEnumExpressionInfoConverter; all five share
			// NullableBorderDrawingStyleEditor.
			DefaultProperty = AddProperty(
				this,
				s => s.Default,
				Attributes.Get<ExpressionBaseTypeAttribute>(typeof(BorderDrawingStyle)),
				Attributes.Get<TypeConverterAttribute>(typeof(UITypeConverter<EnumExpressionInfoConverter>)),
				Attributes.Get<EditorAttribute>(typeof(NullableBorderDrawingStyleEditor)));
			LeftProperty = AddProperty(
				this,
				s => s.Left,
				Attributes.Get<ExpressionBaseTypeAttribute>(typeof(BorderDrawingStyle)),
				Attributes.Get<TypeConverterAttribute>(typeof(UITypeConverter<NullableEnumExpressionInfoConverter>)),
				Attributes.Get<EditorAttribute>(typeof(NullableBorderDrawingStyleEditor)));
			RightProperty = AddProperty(
				this,
				s => s.Right,
				Attributes.Get<ExpressionBaseTypeAttribute>(typeof(BorderDrawingStyle)),
				Attributes.Get<TypeConverterAttribute>(typeof(UITypeConverter<NullableEnumExpressionInfoConverter>)),
				Attributes.Get<EditorAttribute>(typeof(NullableBorderDrawingStyleEditor)));
			TopProperty = AddProperty(
				this,
				s => s.Top,
				Attributes.Get<ExpressionBaseTypeAttribute>(typeof(BorderDrawingStyle)),
				Attributes.Get<TypeConverterAttribute>(typeof(UITypeConverter<NullableEnumExpressionInfoConverter>)),
				Attributes.Get<EditorAttribute>(typeof(NullableBorderDrawingStyleEditor)));
			BottomProperty = AddProperty(
				this,
				s => s.Bottom,
				Attributes.Get<ExpressionBaseTypeAttribute>(typeof(BorderDrawingStyle)),
				Attributes.Get<TypeConverterAttribute>(typeof(UITypeConverter<NullableEnumExpressionInfoConverter>)),
				Attributes.Get<EditorAttribute>(typeof(NullableBorderDrawingStyleEditor)));
		}

		/// <summary>
		/// Replaces the ExpressionBaseTypeAttribute of all five properties with one built from
		/// borderType, which the constructors set to BorderDrawingStyle. Each stored descriptor is
		/// overwritten with the one ChangePropertyAttributes returns, so a later call works on the
		/// updated descriptors.
		/// </summary>
		internal void SetBorderEnum(Type borderType)
		{
			DefaultProperty = ChangePropertyAttributes(DefaultProperty as ObservableShadowProperty, Attributes.Get<ExpressionBaseTypeAttribute>(borderType));
			LeftProperty = ChangePropertyAttributes(LeftProperty as ObservableShadowProperty, Attributes.Get<ExpressionBaseTypeAttribute>(borderType));
			RightProperty = ChangePropertyAttributes(RightProperty as ObservableShadowProperty, Attributes.Get<ExpressionBaseTypeAttribute>(borderType));
			TopProperty = ChangePropertyAttributes(TopProperty as ObservableShadowProperty, Attributes.Get<ExpressionBaseTypeAttribute>(borderType));
			BottomProperty = ChangePropertyAttributes(BottomProperty as ObservableShadowProperty, Attributes.Get<ExpressionBaseTypeAttribute>(borderType));
		}

		/// <summary>
		/// Evaluates to the string "BorderStyle", the Style member these properties belong to.
		/// </summary>
		public override string StyleParentPropertyName => nameof(Style.BorderStyle);

		/// <summary>
		/// A null argument or one that is not an IBorderStyle gives -1, so Equals is false for it.
		/// </summary>
		public int CompareTo(object obj)
		{
			IBorderStyle other = obj as IBorderStyle;
			if (other != null)
				return CompareTo(other);
			return -1;
		}

		public int CompareTo(IBorderStyle other)
		{
			// Compares field by field in the order Default, Left, Right, Top, Bottom. The first
			// non-zero result wins, and a null on this side yields -1 unless the other side is null too.
			int result = Default == null ? (other.Default == null ? 0 : -1) : Default.CompareTo(other.Default);
			result = result == 0 ? (Left == null ? (other.Left == null ? 0 : -1) : Left.CompareTo(other.Left)) : result;
			result = result == 0 ? (Right == null ? (other.Right == null ? 0 : -1) : Right.CompareTo(other.Right)) : result;
			result = result == 0 ? (Top == null ? (other.Top == null ? 0 : -1) : Top.CompareTo(other.Top)) : result;
			result = result == 0 ? (Bottom == null ? (other.Bottom == null ? 0 : -1) : Bottom.CompareTo(other.Bottom)) : result;
			return result;
		}

		/// <summary>
		/// Equality is defined as CompareTo returning 0, so it follows the same rules for null
		/// fields and foreign types.
		/// </summary>
		public override bool Equals(object obj)
		{
			return CompareTo(obj) == 0;
		}

		/// <summary>
		/// Null fields become one fixed placeholder expression before hashing. The XOR means
		/// swapped values hash alike: Top=A, Bottom=B matches Top=B, Bottom=A.
		/// </summary>
		public override int GetHashCode()
		{
			return (Default ?? (ExpressionInfo)"\"\"").GetHashCode() ^ (Left ?? (ExpressionInfo)"\"\"").GetHashCode() ^
				(Right ?? (ExpressionInfo)"\"\"").GetHashCode() ^ (Top ?? (ExpressionInfo)"\"\"").GetHashCode() ^
				(Bottom ?? (ExpressionInfo)"\"\"").GetHashCode();
		}
	}
}
