/*
 * Resolves the effective style of a report item by reading each property from the item's own style
 * and, when that value is marked as inherited, reading the same property from a second fallback
 * style instead. ComputedStyle holds both styles. Grouped properties (background image, padding,
 * font, border color, style and width) are exposed through small structs that keep a reference
 * back to the owning ComputedStyle and call its private ComputeStyleValue on every read. Nothing
 * is cached, so each read reflects the current state of both Style objects. When no fallback is
 * given, the constructor substitutes a default style, with a separate default for line items.
 */
using System;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	/// <summary>
	/// Read-only view that merges two styles; it never writes to either Style.
	/// </summary>
	internal sealed class ComputedStyle
	{
		/// <summary>
		/// Read first for every resolved property; every property getter dereferences it, so it
		/// must not be null.
		/// </summary>
		private readonly Style _reportItemStyle;
		/// <summary>
		/// Consulted only when the item's own value is inherited; a null argument is replaced by a
		/// default style in the constructor.
		/// </summary>
		private readonly Style _externalStyle;
		/// <summary>
		/// Grouped views built once per instance; each holds only a reference back to this object,
		/// so they share its two styles rather than holding copies of values.
		/// </summary>
		private readonly ComputedBackgroundImage _backgroundImage;
		private readonly ComputedPadding _padding;
		private readonly ComputedFont _font;
		private readonly ComputedBorderColor _borderColor;
		private readonly ComputedBorderStyle _borderStyle;
		private readonly ComputedBorderWidth _borderWidth;

		public ComputedStyle(Style reportItemStyle, Style externalStyle, bool isLineStyle = false)
		{
			_reportItemStyle = reportItemStyle;
			// Line items get a default built with CreateDefaultStyle(true); every other item gets
			// the shared Style.DefaultStyle.
			_externalStyle = externalStyle ??
							 (isLineStyle ? Style.CreateDefaultStyle(true) : Style.DefaultStyle);

			// Passing this is enough because the views resolve lazily, on each property read, not
			// while being constructed.
			_backgroundImage = new ComputedBackgroundImage(this);
			_padding = new ComputedPadding(this);
			_font = new ComputedFont(this);
			_borderColor = new ComputedBorderColor(this);
			_borderStyle = new ComputedBorderStyle(this);
			_borderWidth = new ComputedBorderWidth(this);
		}

		/// <summary>
		/// Passes null as the fallback, so the fallback becomes Style.DefaultStyle, since
		/// isLineStyle keeps its false default.
		/// </summary>
		public ComputedStyle(Style reportItemStyle) : this(reportItemStyle, null)
		{
		}

		/// <summary>
		/// Every expression property below follows one rule: if the item's BackgroundColor is
		/// inherited and the fallback sets one, the fallback's value is returned; otherwise the
		/// item's own value is returned.
		/// </summary>
		public ExpressionInfo BackgroundColor =>
			ComputeStyleValue(s => s.BackgroundColor);

		public ExpressionInfo BackgroundGradientType =>
			ComputeStyleValue(s => s.BackgroundGradientType);

		public ExpressionInfo BackgroundGradientEndColor =>
			ComputeStyleValue(s => s.BackgroundGradientEndColor);

		public ExpressionInfo BackgroundHatchType =>
			ComputeStyleValue(s => s.BackgroundHatchType);

		public ExpressionInfo ShadowOffset =>
			ComputeStyleValue(s => s.ShadowOffset);

		public ExpressionInfo Format =>
			ComputeStyleValue(s => s.Format);

		public ExpressionInfo TextDecoration =>
			ComputeStyleValue(s => s.TextDecoration);


		public ExpressionInfo TextAlign =>
			ComputeStyleValue(s => s.TextAlign);

		public ExpressionInfo VerticalAlign =>
			ComputeStyleValue(s => s.VerticalAlign);

		public ExpressionInfo Color =>
			ComputeStyleValue(s => s.Color);

		public ExpressionInfo Direction =>
		   ComputeStyleValue(s => s.Direction);

		public ExpressionInfo WrapMode =>
		   ComputeStyleValue(s => s.WrapMode);

		public ExpressionInfo WritingMode =>
		   ComputeStyleValue(s => s.WritingMode);

		public ExpressionInfo UprightInVerticalText =>
		   ComputeStyleValue(s => s.UprightInVerticalText);

		public ExpressionInfo Language =>
			ComputeStyleValue(s => s.Language);

		public ExpressionInfo UnicodeBiDi =>
			ComputeStyleValue(s => s.UnicodeBiDi);

		public ExpressionInfo Calendar =>
			ComputeStyleValue(s => s.Calendar);

		public ExpressionInfo NumeralLanguage =>
			ComputeStyleValue(s => s.NumeralLanguage);

		public ExpressionInfo NumeralVariant =>
			ComputeStyleValue(s => s.NumeralVariant);

		public ExpressionInfo LineSpacing =>
			ComputeStyleValue(s => s.LineSpacing);

		public ExpressionInfo CharacterSpacing =>
			ComputeStyleValue(s => s.CharacterSpacing);

		public ExpressionInfo TextJustify =>
		   ComputeStyleValue(s => s.TextJustify);

		public ExpressionInfo LineHeight =>
		   ComputeStyleValue(s => s.LineHeight);

		public ExpressionInfo HeadingLevel =>
			ComputeStyleValue(s => s.HeadingLevel);

		public ExpressionInfo ShrinkToFit =>
			ComputeStyleValue(s => s.ShrinkToFit);

		public ExpressionInfo MinCondenseRate =>
			ComputeStyleValue(s => s.MinCondenseRate);

		public ExpressionInfo Angle =>
			ComputeStyleValue(s => s.Angle);

		public ExpressionInfo NumberingStyle =>
			ComputeStyleValue(s => s.NumberingStyle);

		public ExpressionInfo MaxLevel =>
			ComputeStyleValue(s => s.MaxLevel);

		public ExpressionInfo LabelExpression =>
			ComputeStyleValue(s => s.LabelExpression);

		public ExpressionInfo LeadingChar =>
			ComputeStyleValue(s => s.LeadingChar);

		public ExpressionInfo TextIndent =>
			ComputeStyleValue(s => s.TextIndent);

		/// <summary>
		/// Returning a private struct field through an interface boxes a copy, but the copy keeps
		/// the same back-reference, so its reads stay live.
		/// </summary>
		public IBackgroundImage BackgroundImage => _backgroundImage;
		public IFont Font => _font;
		public IPadding Padding => _padding;
		public IBorderColor BorderColor => _borderColor;
		public IBorderStyle BorderStyle => _borderStyle;
		public IBorderWidth BorderWidth => _borderWidth;

		/// <summary>
		/// Taken from the item style only, with no inheritance lookup against the fallback.
		/// </summary>
		public ExpressionInfo StyleName => _reportItemStyle.StyleName;

		/// <summary>
		/// Resolution goes one level deep: the fallback's value is returned as it is, even if it is
		/// itself marked inherited. Example: item FontSize inherited, fallback FontSize set, so the
		/// fallback value wins; item FontSize set, so the fallback is never read.
		/// </summary>
		private ExpressionInfo ComputeStyleValue(Func<Style, ExpressionInfo> propertyGetter)
		{
			var value = propertyGetter(_reportItemStyle);

			if (value.IsInheritedValue())
			{
				// If there is no fallback style, the inherited marker itself is returned to the
				// caller.
				return _externalStyle == null
					? value
					: propertyGetter(_externalStyle);
			}

			return value;
		}

		/// <summary>
		/// Overload picked by the compiler for lambdas returning ImageSource, where inheritance is
		/// signalled by ImageSource.Inherit rather than by an inherited expression.
		/// </summary>
		private ImageSource ComputeStyleValue(Func<Style, ImageSource> propertyGetter)
		{
			var value = propertyGetter(_reportItemStyle);

			if (value == ImageSource.Inherit)
			{
				return _externalStyle == null
					? value
					: propertyGetter(_externalStyle);
			}

			return value;
		}

		/// <summary>
		/// Compares the two underlying Style objects using Style.Equals, not the resolved property
		/// values.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (!(obj is ComputedStyle o))
				return false;

			return _reportItemStyle.Equals(o._reportItemStyle) &&
				   _externalStyle.Equals(o._externalStyle);
		}

		/// <summary>
		/// Background image view; Source is resolved through the ImageSource overload, the other
		/// members through the expression overload.
		/// </summary>
		private struct ComputedBackgroundImage : IBackgroundImage
		{
			public ComputedBackgroundImage(ComputedStyle computedStyle)
			{
				_computedStyle = computedStyle;
			}

			private readonly ComputedStyle _computedStyle;

			public ImageSource Source =>
				_computedStyle.ComputeStyleValue(s => s.BackgroundImage.Source);

			public ExpressionInfo Value =>
				_computedStyle.ComputeStyleValue(s => s.BackgroundImage.Value);

			public ExpressionInfo MIMEType =>
				_computedStyle.ComputeStyleValue(s => s.BackgroundImage.MIMEType);

			public ExpressionInfo BackgroundRepeat =>
				_computedStyle.ComputeStyleValue(s => s.BackgroundImage.BackgroundRepeat);

			/// <summary>
			/// XORs the resolved members' hashes; null expression members are swapped for a fixed
			/// placeholder expression so they still add a hash.
			/// </summary>
			public override int GetHashCode() =>
				Source.GetHashCode() ^
				(Value ?? (ExpressionInfo)"\"\"").GetHashCode() ^
				(MIMEType ?? (ExpressionInfo)"\"\"").GetHashCode() ^
				(BackgroundRepeat ?? (ExpressionInfo)"\"\"").GetHashCode();

			/// <summary>
			/// object.Equals is used for the expression members, so two null values count as equal;
			/// Source is compared with its own Equals.
			/// </summary>
			public override bool Equals(object obj)
			{
				if (!(obj is ComputedBackgroundImage o))
					return false;

				return Source.Equals(o.Source) &&
					   object.Equals(Value, o.Value) &&
					   object.Equals(MIMEType, o.MIMEType) &&
					   object.Equals(BackgroundRepeat, o.BackgroundRepeat);
			}
		}

		/// <summary>
		/// Maps the four sides onto the Style's PaddingLeft, PaddingRight, PaddingTop and
		/// PaddingBottom, each resolved independently.
		/// </summary>
		private struct ComputedPadding : IPadding
		{
			private readonly ComputedStyle _computedStyle;

			public ComputedPadding(ComputedStyle computedStyle)
			{
				_computedStyle = computedStyle;
			}

			public ExpressionInfo Left =>
				_computedStyle.ComputeStyleValue(s => s.PaddingLeft);

			public ExpressionInfo Right =>
				_computedStyle.ComputeStyleValue(s => s.PaddingRight);

			public ExpressionInfo Top =>
				_computedStyle.ComputeStyleValue(s => s.PaddingTop);

			public ExpressionInfo Bottom =>
				_computedStyle.ComputeStyleValue(s => s.PaddingBottom);

			/// <summary>
			/// Null sides hash as the same placeholder expression used by the other views.
			/// </summary>
			public override int GetHashCode() =>
				(Left ?? (ExpressionInfo)"\"\"").GetHashCode() ^
				(Right ?? (ExpressionInfo)"\"\"").GetHashCode() ^
				(Top ?? (ExpressionInfo)"\"\"").GetHashCode() ^
				(Bottom ?? (ExpressionInfo)"\"\"").GetHashCode();

			/// <summary>
			/// Equal only when all four resolved sides are equal, checked left, right, top, bottom.
			/// </summary>
			public override bool Equals(object obj)
			{
				if (!(obj is ComputedPadding o))
					return false;

				return Left.Equals(o.Left) &&
					   Right.Equals(o.Right) &&
					   Top.Equals(o.Top) &&
					   Bottom.Equals(o.Bottom);
			}
		}

		/// <summary>
		/// Font view that can also be merged with another font through IMergeable.
		/// </summary>
		private struct ComputedFont : IFont, IMergeable
		{
			private readonly ComputedStyle _computedStyle;

			public ComputedFont(ComputedStyle computedStyle)
			{
				_computedStyle = computedStyle;
			}

			public ExpressionInfo FontStyle =>
				_computedStyle.ComputeStyleValue(s => s.FontStyle);

			public ExpressionInfo FontFamily =>
				_computedStyle.ComputeStyleValue(s => s.FontFamily);

			public ExpressionInfo FontSize =>
				_computedStyle.ComputeStyleValue(s => s.FontSize);

			public ExpressionInfo FontWeight =>
				_computedStyle.ComputeStyleValue(s => s.FontWeight);

			/// <summary>
			/// Wraps this font and the given item into a MergedFont; the item is cast to IFont, so
			/// a non-font argument throws InvalidCastException.
			/// </summary>
			object IMergeable.Merge(object item) =>
				new MergedFont(new IFont[] { this, (IFont)item });

			/// <summary>
			/// Combines the four resolved font members, with the placeholder expression standing in
			/// for null ones.
			/// </summary>
			public override int GetHashCode() =>
				(FontStyle ?? (ExpressionInfo)"\"\"").GetHashCode() ^
				(FontFamily ?? (ExpressionInfo)"\"\"").GetHashCode() ^
				(FontSize ?? (ExpressionInfo)"\"\"").GetHashCode() ^
				(FontWeight ?? (ExpressionInfo)"\"\"").GetHashCode();

			/// <summary>
			/// Compares the resolved style, family, size and weight in that order.
			/// </summary>
			public override bool Equals(object obj)
			{
				if (!(obj is ComputedFont o))
					return false;

				return FontStyle.Equals(o.FontStyle) &&
					   FontFamily.Equals(o.FontFamily) &&
					   FontSize.Equals(o.FontSize) &&
					   FontWeight.Equals(o.FontWeight);
			}
		}

		/// <summary>
		/// Border color view: Default plus four sides, each resolved on its own, so a side can come
		/// from the fallback while Default comes from the item.
		/// </summary>
		private struct ComputedBorderColor : IBorderColor
		{
			private readonly ComputedStyle _computedStyle;

			public ComputedBorderColor(ComputedStyle computedStyle)
			{
				_computedStyle = computedStyle;
			}

			public ExpressionInfo Default =>
				_computedStyle.ComputeStyleValue(s => s.BorderColor.Default);

			public ExpressionInfo Left =>
				_computedStyle.ComputeStyleValue(s => s.BorderColor.Left);

			public ExpressionInfo Right =>
				_computedStyle.ComputeStyleValue(s => s.BorderColor.Right);

			public ExpressionInfo Top =>
				_computedStyle.ComputeStyleValue(s => s.BorderColor.Top);

			public ExpressionInfo Bottom =>
				_computedStyle.ComputeStyleValue(s => s.BorderColor.Bottom);

			/// <summary>
			/// Default is hashed directly; the sides use the placeholder expression when null.
			/// </summary>
			public override int GetHashCode() =>
				Default.GetHashCode() ^
				(Left ?? (ExpressionInfo)"\"\"").GetHashCode() ^
				(Right ?? (ExpressionInfo)"\"\"").GetHashCode() ^
				(Top ?? (ExpressionInfo)"\"\"").GetHashCode() ^
				(Bottom ?? (ExpressionInfo)"\"\"").GetHashCode();

			/// <summary>
			/// Equal only when Default and all four resolved sides match.
			/// </summary>
			public override bool Equals(object obj)
			{
				if (!(obj is ComputedBorderColor o))
					return false;

				return Default.Equals(o.Default) &&
					   Left.Equals(o.Left) &&
					   Right.Equals(o.Right) &&
					   Top.Equals(o.Top) &&
					   Bottom.Equals(o.Bottom);
			}
		}

		/// <summary>
		/// Same layout as the border color view, reading Style.BorderStyle members instead.
		/// </summary>
		private struct ComputedBorderStyle : IBorderStyle
		{
			private readonly ComputedStyle _computedStyle;

			public ComputedBorderStyle(ComputedStyle computedStyle)
			{
				_computedStyle = computedStyle;
			}

			public ExpressionInfo Default =>
				_computedStyle.ComputeStyleValue(s => s.BorderStyle.Default);

			public ExpressionInfo Left =>
				_computedStyle.ComputeStyleValue(s => s.BorderStyle.Left);

			public ExpressionInfo Right =>
				_computedStyle.ComputeStyleValue(s => s.BorderStyle.Right);

			public ExpressionInfo Top =>
				_computedStyle.ComputeStyleValue(s => s.BorderStyle.Top);

			public ExpressionInfo Bottom =>
				_computedStyle.ComputeStyleValue(s => s.BorderStyle.Bottom);

			/// <summary>
			/// Same hash scheme as the border color view: Default direct, sides with the
			/// placeholder for null.
			/// </summary>
			public override int GetHashCode() =>
				Default.GetHashCode() ^
				(Left ?? (ExpressionInfo)"\"\"").GetHashCode() ^
				(Right ?? (ExpressionInfo)"\"\"").GetHashCode() ^
				(Top ?? (ExpressionInfo)"\"\"").GetHashCode() ^
				(Bottom ?? (ExpressionInfo)"\"\"").GetHashCode();

			/// <summary>
			/// Equal only when Default and all four resolved border styles match.
			/// </summary>
			public override bool Equals(object obj)
			{
				if (!(obj is ComputedBorderStyle o))
					return false;

				return Default.Equals(o.Default) &&
					   Left.Equals(o.Left) &&
					   Right.Equals(o.Right) &&
					   Top.Equals(o.Top) &&
					   Bottom.Equals(o.Bottom);
			}
		}

		/// <summary>
		/// Same layout again, reading Style.BorderWidth members; each side resolves independently
		/// against the fallback.
		/// </summary>
		private struct ComputedBorderWidth : IBorderWidth
		{
			private readonly ComputedStyle _computedStyle;

			public ComputedBorderWidth(ComputedStyle computedStyle)
			{
				_computedStyle = computedStyle;
			}

			public ExpressionInfo Default =>
				_computedStyle.ComputeStyleValue(s => s.BorderWidth.Default);

			public ExpressionInfo Left =>
				_computedStyle.ComputeStyleValue(s => s.BorderWidth.Left);

			public ExpressionInfo Right =>
				_computedStyle.ComputeStyleValue(s => s.BorderWidth.Right);

			public ExpressionInfo Top =>
				_computedStyle.ComputeStyleValue(s => s.BorderWidth.Top);

			public ExpressionInfo Bottom =>
				_computedStyle.ComputeStyleValue(s => s.BorderWidth.Bottom);

			/// <summary>
			/// Same hash scheme as the other border views.
			/// </summary>
			public override int GetHashCode() =>
				Default.GetHashCode() ^
				(Left ?? (ExpressionInfo)"\"\"").GetHashCode() ^
				(Right ?? (ExpressionInfo)"\"\"").GetHashCode() ^
				(Top ?? (ExpressionInfo)"\"\"").GetHashCode() ^
				(Bottom ?? (ExpressionInfo)"\"\"").GetHashCode();

			/// <summary>
			/// Equal only when Default and all four resolved widths match.
			/// </summary>
			public override bool Equals(object obj)
			{
				if (!(obj is ComputedBorderWidth o))
					return false;

				return Default.Equals(o.Default) &&
					   Left.Equals(o.Left) &&
					   Right.Equals(o.Right) &&
					   Top.Equals(o.Top) &&
					   Bottom.Equals(o.Bottom);
			}
		}
	}
}
