/*
 * Exposes groups of report style expressions (background image, padding, font) as single
 * expandable designer objects for a property grid. Each subclass constructor reads the expressions
 * from the wrapped Style once into read-only properties. It then registers shadow property
 * descriptors through AddProperty with converters, editors and expression base types, while the
 * base constructor registers StyleName and ParentStyle as hidden. Through IMappedStyleDesigner,
 * each grid property is mapped back to a style property name and an optional parent name. Equality
 * compares the captured expressions by value against any object implementing the same interface.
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
	/// <summary>
	/// Base class for designers of style expression fields like Padding and Font that map to
	/// a single Style in essence.
	/// </summary>
	internal abstract class ExpandableStyleDesigner : ItemDesignerBase, IMappedStyleDesigner
	{
		/// <summary>
		/// Subclass constructors read this style only during construction, so their exposed
		/// properties hold the expressions present at that moment.
		/// </summary>
		protected readonly Style Style;

		/// <summary>
		/// The null check comes before the AddProperty calls, which need the style.
		/// Browsable(false) keeps StyleName and ParentStyle out of the grid for every subclass.
		/// </summary>
		protected ExpandableStyleDesigner(Style style)
		{
			if (style == null)
				throw new ArgumentNullException(nameof(style));
			Style = style;
			AddProperty(style, s => s.StyleName, Attributes.Get<bool, BrowsableAttribute>(false));
			AddProperty(style, s => s.ParentStyle, Attributes.Get<bool, BrowsableAttribute>(false));
		}

		/// <summary>
		/// Null means the mapped properties are not grouped under a parent style property;
		/// BackgroundImageDesigner overrides this.
		/// </summary>
		public virtual string StyleParentPropertyName => null;

		/// <summary>
		/// Identity by default, so a grid property named "FontSize" maps to the style property
		/// "FontSize".
		/// </summary>
		public virtual string StylePropertyName(string propertyName) => propertyName;

		#region IMappedStyleDesigner implementation

		/// <summary>
		/// The descriptor is ignored, so every property of one designer reports the same parent
		/// name.
		/// </summary>
		public string GetParentPropertyName(PropertyDescriptor a) => StyleParentPropertyName;

		/// <summary>
		/// The mapping goes through the virtual StylePropertyName, so subclass overrides apply
		/// here.
		/// </summary>
		public string GetPropertyName(PropertyDescriptor prop) => StylePropertyName(prop.Name);

		#endregion
	}

	/// <summary>
	/// Background image designer.
	/// </summary>
	internal sealed class BackgroundImageDesigner : ExpandableStyleDesigner, IBackgroundImage
	{
		public ImageSource Source { get; }

		public ExpressionInfo Value { get; }

		public ExpressionInfo MIMEType { get; }

		public ExpressionInfo BackgroundRepeat { get; }

		/// <summary>
		/// Kept so callers can refer to the Source descriptor directly.
		/// </summary>
		public PropertyDescriptor SourceProperty { get; }

		public BackgroundImageDesigner(Style style) : base(style)
		{
			// Style.BackgroundImage must already be non-null here. The convenience constructors
			// rely on Style creating it, because their nested initializers assign into the
			// existing object rather than creating one.
			Source = Style.BackgroundImage.Source;
			Value = Style.BackgroundImage.Value;
			MIMEType = Style.BackgroundImage.MIMEType;
			BackgroundRepeat = Style.BackgroundImage.BackgroundRepeat;

			#region Shadow properties
			// Source is typed as ImageSource for expression purposes and uses a nullable enum
			// converter with a drop-down editor.
			SourceProperty = AddProperty(this, s => s.Source,
				Attributes.Get<ExpressionBaseTypeAttribute>(typeof(ImageSource)),
				Attributes.Get<TypeConverterAttribute>(typeof(ConverterWrapper<NullableEnumConverter>)),
				Attributes.Get<EditorAttribute>(typeof(ExpressionDropDownEditor)));
			// The visualizer attribute lists the report item types for which the image value can
			// be previewed.
			AddProperty(this, s => s.Value,
				Attributes.Get<TypeConverterAttribute>(typeof(ExpressionConverterWrapper<ImageValueExpressionInfoConverter>)),
				Attributes.Get<Type[], ImageVisualizerAttribute>(new[]
				{
					typeof(StyleTypedDesigner),
					typeof(TextBox),
					typeof(CheckBox),
					typeof(Shape),
					typeof(PageReportModel.Container)
				}),
				Attributes.Get<EditorAttribute>(typeof(ReferenceEditor)));
			AddProperty(this, s => s.MIMEType,
				Attributes.Get<TypeConverterAttribute>(typeof(ExpressionConverterWrapper<MimeTypeExpressionInfoConverter>)),
				Attributes.Get<EditorAttribute>(typeof(ExpressionDropDownEditor)));
			AddProperty(this, s => s.BackgroundRepeat,
				Attributes.Get<ExpressionBaseTypeAttribute>(typeof(Enums.BackgroundRepeat)),
				Attributes.Get<TypeConverterAttribute>(typeof(ExpressionConverterWrapper<EnumExpressionInfoConverter>)),
				Attributes.Get<EditorAttribute>(typeof(ExpressionDropDownEditor)));
			#endregion
		}

		/// <summary>
		/// The initializer BackgroundImage = { Value = value } sets Value on the BackgroundImage
		/// instance that new Style() already holds; no new BackgroundImage is assigned.
		/// </summary>
		public BackgroundImageDesigner(ExpressionInfo value) : this(new Style { BackgroundImage = { Value = value } })
		{
		}

		public BackgroundImageDesigner(ImageSource source, ExpressionInfo value, ExpressionInfo mimeType,
				ExpressionInfo backgroundRepeat) :
			this(new Style { BackgroundImage = { Source = source, Value = value, MIMEType = mimeType, BackgroundRepeat = backgroundRepeat } })
		{
		}

		/// <summary>
		/// With the base StylePropertyName left unchanged, a grid property such as "MIMEType" maps
		/// to "MIMEType" under parent "BackgroundImage".
		/// </summary>
		public override string StyleParentPropertyName => "BackgroundImage";

		/// <summary>
		/// A null expression is replaced by a fixed placeholder expression before hashing, so a
		/// missing value does not throw. The four hashes are combined with XOR.
		/// </summary>
		public override int GetHashCode()
			=> Source.GetHashCode()
				^ (Value ?? "\"\"").GetHashCode()
				^ (MIMEType ?? "\"\"").GetHashCode()
				^ (BackgroundRepeat ?? "\"\"").GetHashCode();

		public override bool Equals(object obj)
		{
			// Any IBackgroundImage can compare equal, not only another designer. object.Equals
			// treats two null expressions as equal and a null paired with a non-null expression as
			// unequal.
			var other = obj as IBackgroundImage;
			return other != null
				   && Source.Equals(other.Source)
				   && object.Equals(Value, other.Value)
				   && object.Equals(MIMEType, other.MIMEType)
				   && object.Equals(BackgroundRepeat, other.BackgroundRepeat);
		}
	}

	/// <summary>
	/// Padding designer.
	/// </summary>
	internal sealed class PaddingDesigner : ExpandableStyleDesigner, IPadding
	{
		/// <summary>
		/// Captured once from the style in the constructor and never reassigned.
		/// </summary>
		private readonly ExpressionInfo _left;
		private readonly ExpressionInfo _right;
		private readonly ExpressionInfo _top;
		private readonly ExpressionInfo _bottom;

		/// <summary>
		/// Public descriptors returned by AddProperty, kept so callers can reach each side's grid
		/// property.
		/// </summary>
		public readonly PropertyDescriptor LeftProperty;
		public readonly PropertyDescriptor RightProperty;
		public readonly PropertyDescriptor TopProperty;
		public readonly PropertyDescriptor BottomProperty;

		public ExpressionInfo Left => _left;

		public ExpressionInfo Right => _right;

		public ExpressionInfo Top => _top;

		public ExpressionInfo Bottom => _bottom;

		/// <summary>
		/// No parent name is set, so the four sides appear as separate style properties rather than
		/// under a grouping parent.
		/// </summary>
		public PaddingDesigner(Style style) : base(style)
		{
			// Read-only properties representing ExpressionInfo values of actual style.
			_left = Style.PaddingLeft;
			_right = Style.PaddingRight;
			_top = Style.PaddingTop;
			_bottom = Style.PaddingBottom;

			#region Shadow properties
			// Every side uses the length converter with "pt" as the default unit, so a unit-less
			// entry is read as points.
			BottomProperty = AddProperty(this, s => s.Bottom,
				Attributes.Get<TypeConverterAttribute>(typeof(ExpressionConverterWrapper<LengthExpressionInfoConverter>)),
				Attributes.Get<string, DefaultLengthUnitAttribute>("pt"),
				Attributes.Get<EditorAttribute>(typeof(ExpressionDropDownEditor)));
			LeftProperty = AddProperty(this, s => s.Left,
				Attributes.Get<TypeConverterAttribute>(typeof(ExpressionConverterWrapper<LengthExpressionInfoConverter>)),
				Attributes.Get<string, DefaultLengthUnitAttribute>("pt"),
				Attributes.Get<EditorAttribute>(typeof(ExpressionDropDownEditor)));
			RightProperty = AddProperty(this, s => s.Right,
				Attributes.Get<TypeConverterAttribute>(typeof(ExpressionConverterWrapper<LengthExpressionInfoConverter>)),
				Attributes.Get<string, DefaultLengthUnitAttribute>("pt"),
				Attributes.Get<EditorAttribute>(typeof(ExpressionDropDownEditor)));
			TopProperty = AddProperty(this, s => s.Top,
				Attributes.Get<TypeConverterAttribute>(typeof(ExpressionConverterWrapper<LengthExpressionInfoConverter>)),
				Attributes.Get<string, DefaultLengthUnitAttribute>("pt"),
				Attributes.Get<EditorAttribute>(typeof(ExpressionDropDownEditor)));
			#endregion
		}

		/// <summary>
		/// Wraps loose side expressions in a fresh Style so they pass through the same registration
		/// path as a real style.
		/// </summary>
		public PaddingDesigner(ExpressionInfo left, ExpressionInfo right, ExpressionInfo top, ExpressionInfo bottom) :
			this(new Style { PaddingLeft = left, PaddingRight = right, PaddingTop = top, PaddingBottom = bottom })
		{
		}

		/// <summary>
		/// Grid names are prefixed to match the style, for example "Left" becomes "PaddingLeft" and
		/// "Bottom" becomes "PaddingBottom".
		/// </summary>
		public override string StylePropertyName(string propertyName) => "Padding" + propertyName;

		/// <summary>
		/// Null sides hash as the same placeholder, so two designers with all sides null get equal
		/// hashes, consistent with Equals.
		/// </summary>
		public override int GetHashCode()
			=> (Left ?? "\"\"").GetHashCode()
				^ (Right ?? "\"\"").GetHashCode()
				^ (Top ?? "\"\"").GetHashCode()
				^ (Bottom ?? "\"\"").GetHashCode();

		public override bool Equals(object obj)
		{
			// Matches any IPadding, comparing the sides pairwise with null-tolerant object.Equals.
			var other = obj as IPadding;
			return other != null
				   && object.Equals(Left, other.Left)
				   && object.Equals(Right, other.Right)
				   && object.Equals(Top, other.Top)
				   && object.Equals(Bottom, other.Bottom);
		}
	}

	/// <summary>
	/// Font designer.
	/// </summary>
	internal sealed class FontDesigner : ExpandableStyleDesigner, IFont, IMergeable
	{
		/// <summary>
		/// _style holds the font style expression (for example italic), not the wrapped Style
		/// object.
		/// </summary>
		private readonly ExpressionInfo _style;
		private readonly ExpressionInfo _family;
		private readonly ExpressionInfo _size;
		private readonly ExpressionInfo _weight;

		public readonly PropertyDescriptor FontStyleProperty;
		public readonly PropertyDescriptor FontFamilyProperty;
		public readonly PropertyDescriptor FontSizeProperty;
		public readonly PropertyDescriptor FontWeightProperty;

		public ExpressionInfo FontStyle => _style;
		public ExpressionInfo FontFamily => _family;
		public ExpressionInfo FontSize => _size;
		public ExpressionInfo FontWeight => _weight;

		/// <summary>
		/// Neither name method is overridden, so "FontWeight" maps to Style.FontWeight with no
		/// parent name.
		/// </summary>
		public FontDesigner(Style style) : base(style)
		{
			// Read-only properties representing ExpressionInfo values of actual style.
			_style = Style.FontStyle;
			_family = Style.FontFamily;
			_size = Style.FontSize;
			_weight = Style.FontWeight;

			#region Shadow properties
			// FontStyle and FontWeight declare enum base types for their expressions; FontFamily
			// and FontSize rely on their converters alone.
			FontStyleProperty = AddProperty(this, s => s.FontStyle,
				Attributes.Get<ExpressionBaseTypeAttribute>(typeof(Enums.FontStyle)),
				Attributes.Get<TypeConverterAttribute>(typeof(ExpressionConverterWrapper<FontStyleExpressionInfoConverter>)),
				Attributes.Get<EditorAttribute>(typeof(ExpressionDropDownEditor)));
			FontFamilyProperty = AddProperty(this, s => s.FontFamily,
				Attributes.Get<TypeConverterAttribute>(typeof(ExpressionConverterWrapper<FontFamilyExpressionInfoConverter>)),
				Attributes.Get<EditorAttribute>(typeof(ExpressionDropDownEditor)));
			FontSizeProperty = AddProperty(this, s => s.FontSize,
				Attributes.Get<TypeConverterAttribute>(typeof(ExpressionConverterWrapper<FontSizeExpressionInfoConverter>)),
				Attributes.Get<EditorAttribute>(typeof(ExpressionDropDownEditor)));
			FontWeightProperty = AddProperty(this, s => s.FontWeight,
				Attributes.Get<ExpressionBaseTypeAttribute>(typeof(Enums.FontWeight)),
				Attributes.Get<TypeConverterAttribute>(typeof(ExpressionConverterWrapper<FontWeightExpressionInfoConverter>)),
				Attributes.Get<EditorAttribute>(typeof(ExpressionDropDownEditor)));
			#endregion
		}

		public FontDesigner(ExpressionInfo style, ExpressionInfo family,
				ExpressionInfo size, ExpressionInfo weight) :
			this(new Style { FontStyle = style, FontFamily = family, FontSize = size, FontWeight = weight })
		{
		}

		/// <summary>
		/// Copies the four expressions of any IFont, such as another designer, into a new
		/// Style-backed designer.
		/// </summary>
		public FontDesigner(IFont font) : this(font.FontStyle, font.FontFamily, font.FontSize, font.FontWeight)
		{
		}

		/// <summary>
		/// Uses the same null-placeholder XOR scheme as the other designers, over the four font
		/// expressions.
		/// </summary>
		public override int GetHashCode()
			=> (FontStyle ?? "\"\"").GetHashCode()
				^ (FontFamily ?? "\"\"").GetHashCode()
				^ (FontSize ?? "\"\"").GetHashCode()
				^ (FontWeight ?? "\"\"").GetHashCode();

		public override bool Equals(object obj)
		{
			// An IFont that is not a FontDesigner can still compare equal if all four expressions
			// match.
			var other = obj as IFont;
			return other != null
					&& object.Equals(FontStyle, other.FontStyle)
					&& object.Equals(FontFamily, other.FontFamily)
					&& object.Equals(FontSize, other.FontSize)
					&& object.Equals(FontWeight, other.FontWeight);
		}

		/// <summary>
		/// Reachable only through IMergeable. The item is cast to IFont, so a non-font argument
		/// throws InvalidCastException. The result is a MergedFont over this designer and the item,
		/// in that order.
		/// </summary>
		object IMergeable.Merge(object item) => new Tools.MergedFont(new[] { this, (IFont)item });
	}
}
