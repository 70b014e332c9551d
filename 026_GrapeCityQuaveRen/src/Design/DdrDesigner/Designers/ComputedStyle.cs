/*
 * Resolves the effective style of a report item in the designer. Every value is read first from
 * the item's own style, and the reader falls back to a second "external" style only when the
 * item's value is marked as inherited. Flat properties go through the private ComputeStyleValue
 * overloads. Grouped values (background image, padding, font and border color, style and width)
 * are exposed through small nested structs that hold a reference back to the owning ComputedStyle
 * and call the same overloads. Nothing is cached, so each read goes back to the two underlying
 * Style objects.
 */
using System;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	/// <summary>
	/// Two-level style lookup: the item's own values win, and inherited values come from the
	/// external style. Instances are built once per item style and then only read.
	/// </summary>
	internal sealed class ComputedStyle
	{
		/// <summary>
		/// The item's own style, consulted first for every value and the sole source for StyleName.
		/// </summary>
		private readonly GrapeCity.QuaveRen.PageReportModel.Style _reportItemStyle;
		/// <summary>
		/// The fallback style, consulted only for values the item style reports as inherited; the
		/// constructor substitutes a default style when the caller passes null.
		/// </summary>
		private readonly GrapeCity.QuaveRen.PageReportModel.Style _externalStyle;

		/// <summary>
		/// Group views handed out by the public group properties; each one only stores this object
		/// and resolves its members on demand.
		/// </summary>
		private readonly ComputedBackgroundImage _backgroundImage;
		private readonly ComputedPadding _padding;
		private readonly ComputedFont _font;
		private readonly ComputedBorderColor _borderColor;
		private readonly ComputedBorderStyle _borderStyle;
		private readonly ComputedBorderWidth _borderWidth;

		/// <summary>
		/// When isLineStyle is true and no external style is given, the fallback comes from
		/// CreateDefaultStyle(true) instead of the shared DefaultStyle.
		/// </summary>
		public ComputedStyle(GrapeCity.QuaveRen.PageReportModel.Style reportItemStyle, GrapeCity.QuaveRen.PageReportModel.Style externalStyle, bool isLineStyle = false)
		{
			_reportItemStyle = reportItemStyle;
			// Picking a default here gives inherited item values something to resolve against; for
			// example, an inherited FontSize then reads the default style's FontSize instead of
			// staying as the inherited marker.
			_externalStyle = externalStyle ?? (isLineStyle ? GrapeCity.QuaveRen.PageReportModel.Style.CreateDefaultStyle(true) : GrapeCity.QuaveRen.PageReportModel.Style.DefaultStyle);

			_backgroundImage = new ComputedBackgroundImage(this);
			_padding = new ComputedPadding(this);
			_font = new ComputedFont(this);
			_borderColor = new ComputedBorderColor(this);
			_borderStyle = new ComputedBorderStyle(this);
			_borderWidth = new ComputedBorderWidth(this);
		}

		/// <summary>
		/// Passing null selects Style.DefaultStyle as the fallback, since isLineStyle keeps its
		/// false default.
		/// </summary>
		public ComputedStyle(GrapeCity.QuaveRen.PageReportModel.Style reportItemStyle)
			: this(reportItemStyle, null) { }

		#region Style Properties and Groups

		/// <summary>
		/// Each of these properties forwards one getter to ComputeStyleValue, so an explicit item
		/// value such as Color = "Red" is returned as is, while an inherited one is read from the
		/// external style.
		/// </summary>
		public ExpressionInfo BackgroundColor
		{
			get { return ComputeStyleValue(s => s.BackgroundColor); }
		}

		public ExpressionInfo BackgroundGradientType
		{
			get { return ComputeStyleValue(s => s.BackgroundGradientType); }
		}

		public ExpressionInfo BackgroundGradientEndColor
		{
			get { return ComputeStyleValue(s => s.BackgroundGradientEndColor); }
		}

		public ExpressionInfo BackgroundHatchType
		{
			get { return ComputeStyleValue(s => s.BackgroundHatchType); }
		}

		public ExpressionInfo ShadowOffset
		{
			get { return ComputeStyleValue(s => s.ShadowOffset); }
		}

		public ExpressionInfo Format
		{
			get { return ComputeStyleValue(s => s.Format); }
		}

		public ExpressionInfo TextDecoration
		{
			get { return ComputeStyleValue(s => s.TextDecoration); }
		}

		public ExpressionInfo TextAlign
		{
			get { return ComputeStyleValue(s => s.TextAlign); }
		}

		public ExpressionInfo VerticalAlign
		{
			get { return ComputeStyleValue(s => s.VerticalAlign); }
		}

		public ExpressionInfo Color
		{
			get { return ComputeStyleValue(s => s.Color); }
		}

		public ExpressionInfo Direction
		{
			get { return ComputeStyleValue(s => s.Direction); }
		}

		public ExpressionInfo WrapMode
		{
			get { return ComputeStyleValue(s => s.WrapMode); }
		}

		public ExpressionInfo WritingMode
		{
			get { return ComputeStyleValue(s => s.WritingMode); }
		}

		public ExpressionInfo Language
		{
			get { return ComputeStyleValue(s => s.Language); }
		}

		public ExpressionInfo UnicodeBiDi
		{
			get { return ComputeStyleValue(s => s.UnicodeBiDi); }
		}

		public ExpressionInfo Calendar
		{
			get { return ComputeStyleValue(s => s.Calendar); }
		}

		public ExpressionInfo NumeralLanguage
		{
			get { return ComputeStyleValue(s => s.NumeralLanguage); }
		}

		public ExpressionInfo NumeralVariant
		{
			get { return ComputeStyleValue(s => s.NumeralVariant); }
		}

		public ExpressionInfo LineSpacing
		{
			get { return ComputeStyleValue(s => s.LineSpacing); }
		}

		public ExpressionInfo CharacterSpacing
		{
			get { return ComputeStyleValue(s => s.CharacterSpacing); }
		}

		public ExpressionInfo TextJustify
		{
			get { return ComputeStyleValue(s => s.TextJustify); }
		}

		public ExpressionInfo LineHeight
		{
			get { return this.ComputeStyleValue(s => s.LineHeight); }
		}

		public ExpressionInfo HeadingLevel
		{
			get { return ComputeStyleValue(s => s.HeadingLevel); }
		}

		public ExpressionInfo ShrinkToFit
		{
			get { return ComputeStyleValue(s => s.ShrinkToFit); }
		}

		public ExpressionInfo MinCondenseRate
		{
			get { return ComputeStyleValue(s => s.MinCondenseRate); }
		}

		public ExpressionInfo Angle
		{
			get { return ComputeStyleValue(s => s.Angle); }
		}

		public ExpressionInfo NumberingStyle
		{
			get { return ComputeStyleValue(s => s.NumberingStyle); }
		}

		public ExpressionInfo MaxLevel
		{
			get { return ComputeStyleValue(s => s.MaxLevel); }
		}

		public ExpressionInfo LabelExpression
		{
			get { return ComputeStyleValue(s => s.LabelExpression); }
		}

		public ExpressionInfo LeadingChar
		{
			get { return ComputeStyleValue(s => s.LeadingChar); }
		}

		public ExpressionInfo TextIndent
		{
			get { return ComputeStyleValue(s => s.TextIndent); }
		}

		/// <summary>
		/// The group properties return the nested structs, which are boxed into the interface type;
		/// their members still resolve through this instance at read time.
		/// </summary>
		public IBackgroundImage BackgroundImage
		{
			get { return _backgroundImage; }
		}

		public IFont Font
		{
			get { return _font; }
		}

		public IPadding Padding
		{
			get { return _padding; }
		}

		public IBorderColor BorderColor
		{
			get { return _borderColor; }
		}

		public IBorderStyle BorderStyle
		{
			get { return _borderStyle; }
		}

		public IBorderWidth BorderWidth
		{
			get { return _borderWidth; }
		}

		/// <summary>
		/// Unlike the other values, StyleName is read only from the item style, with no fallback to
		/// the external style.
		/// </summary>
		public ExpressionInfo StyleName
		{
			get { return _reportItemStyle.StyleName; }
		}

		#endregion

		/// <summary>
		/// Core resolution for expression-valued properties: the same getter is applied to the item
		/// style and, if needed, to the external style, so both styles must expose the member that
		/// the getter reaches.
		/// </summary>
		private ExpressionInfo ComputeStyleValue(Func<GrapeCity.QuaveRen.PageReportModel.Style, ExpressionInfo> propertyGetter)
		{
			ExpressionInfo propertyValue = propertyGetter(_reportItemStyle);

			// An explicit item value ends the lookup; for example, TextAlign = "Center" on the
			// item is returned without looking at the external style.
			if (!propertyValue.IsInheritedValue())
				return propertyValue;

			// Without a fallback style, the inherited marker itself is returned to the caller.
			if (_externalStyle == null)
				return propertyValue;

			// The external value is returned as read, with no second inheritance check.
			return propertyGetter(_externalStyle);
		}

		/// <summary>
		/// Same two-step lookup for the enum-like ImageSource, where inheritance is signalled by
		/// the ImageSource.Inherited member rather than by IsInheritedValue.
		/// </summary>
		private ImageSource ComputeStyleValue(Func<GrapeCity.QuaveRen.PageReportModel.Style, ImageSource> propertyGetter)
		{
			GrapeCity.QuaveRen.PageReportModel.ImageSource propertyValue = propertyGetter(_reportItemStyle);

			if (propertyValue != GrapeCity.QuaveRen.PageReportModel.ImageSource.Inherited)
				return propertyValue;

			if (_externalStyle == null)
				return propertyValue;

			return propertyGetter(_externalStyle);
		}

		/// <summary>
		/// Two computed styles are equal when both their item styles and their external styles are
		/// equal under Style.Equals.
		/// </summary>
		public override bool Equals(object obj)
		{
			var other = obj as ComputedStyle;
			// This relies on _externalStyle being set, which the constructor arranges by
			// substituting a default style for null.
			return other != null && _reportItemStyle.Equals(other._reportItemStyle) && _externalStyle.Equals(other._externalStyle);
		}

		/// <summary>
		/// Background image view: Source uses the ImageSource overload, and the other members use
		/// the expression overload against each style's BackgroundImage.
		/// </summary>
		private struct ComputedBackgroundImage : IBackgroundImage
		{
			private readonly ComputedStyle _computedStyle;

			public ComputedBackgroundImage(ComputedStyle computedStyle)
			{
				_computedStyle = computedStyle;
			}

			public ImageSource Source
			{
				// The getter dereferences BackgroundImage on whichever style it is applied to,
				// including the external style when the item's source is inherited.
				get { return _computedStyle.ComputeStyleValue(s => s.BackgroundImage.Source); }
			}

			public ExpressionInfo Value
			{
				get { return _computedStyle.ComputeStyleValue(s => s.BackgroundImage.Value); }
			}

			public ExpressionInfo MIMEType
			{
				get { return _computedStyle.ComputeStyleValue(s => s.BackgroundImage.MIMEType); }
			}

			public ExpressionInfo BackgroundRepeat
			{
				get { return _computedStyle.ComputeStyleValue(s => s.BackgroundImage.BackgroundRepeat); }
			}

			/// <summary>
			/// Combines the resolved values with XOR; a null expression is replaced by a fixed
			/// quoted literal, so it hashes like that literal.
			/// </summary>
			public override int GetHashCode()
			{
				return
					this.Source.GetHashCode() ^
					(this.Value ?? "\"\"").GetHashCode() ^
					(this.MIMEType ?? "\"\"").GetHashCode() ^
					(this.BackgroundRepeat ?? "\"\"").GetHashCode();
			}

			public override bool Equals(object obj)
			{
				// Using as with a nullable struct yields no value unless obj is a boxed
				// ComputedBackgroundImage, so any other type compares unequal.
				ComputedBackgroundImage? other = obj as ComputedBackgroundImage?;
				if (!other.HasValue)
					return false;

				return this.Source.Equals(other.Value.Source) &&
					this.Value.Equals(other.Value.Value) &&
					this.MIMEType.Equals(other.Value.MIMEType) &&
					this.BackgroundRepeat.Equals(other.Value.BackgroundRepeat);
			}
		}

		/// <summary>
		/// Padding view that maps Left, Right, Top and Bottom to the style's PaddingLeft,
		/// PaddingRight, PaddingTop and PaddingBottom.
		/// </summary>
		private struct ComputedPadding : IPadding
		{
			private readonly ComputedStyle _computedStyle;

			public ComputedPadding(ComputedStyle computedStyle)
			{
				_computedStyle = computedStyle;
			}

			public ExpressionInfo Left
			{
				get { return _computedStyle.ComputeStyleValue(s => s.PaddingLeft); }
			}

			public ExpressionInfo Right
			{
				get { return _computedStyle.ComputeStyleValue(s => s.PaddingRight); }
			}

			public ExpressionInfo Top
			{
				get { return _computedStyle.ComputeStyleValue(s => s.PaddingTop); }
			}

			public ExpressionInfo Bottom
			{
				get { return _computedStyle.ComputeStyleValue(s => s.PaddingBottom); }
			}

			/// <summary>
			/// XOR ignores order, so Left = 1pt, Right = 2pt gives the same hash as Left = 2pt,
			/// Right = 1pt; Equals still tells them apart because it compares side by side.
			/// </summary>
			public override int GetHashCode()
			{
				return
				 (this.Left ?? "\"\"").GetHashCode() ^
				 (this.Right ?? "\"\"").GetHashCode() ^
				 (this.Top ?? "\"\"").GetHashCode() ^
				 (this.Bottom ?? "\"\"").GetHashCode();
			}

			public override bool Equals(object obj)
			{
				ComputedPadding? other = obj as ComputedPadding?;
				if (!other.HasValue)
					return false;

				return
				 this.Left.Equals(other.Value.Left) &&
				 this.Right.Equals(other.Value.Right) &&
				 this.Top.Equals(other.Value.Top) &&
				 this.Bottom.Equals(other.Value.Bottom);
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

			public ExpressionInfo FontStyle
			{
				get { return _computedStyle.ComputeStyleValue(s => s.FontStyle); }
			}

			public ExpressionInfo FontFamily
			{
				get { return _computedStyle.ComputeStyleValue(s => s.FontFamily); }
			}

			public ExpressionInfo FontSize
			{
				get { return _computedStyle.ComputeStyleValue(s => s.FontSize); }
			}

			public ExpressionInfo FontWeight
			{
				get { return _computedStyle.ComputeStyleValue(s => s.FontWeight); }
			}

			/// <summary>
			/// The argument must be an IFont, otherwise the cast throws InvalidCastException; this
			/// struct is placed first in the resulting MergedFont.
			/// </summary>
			object IMergeable.Merge(object item)
			{
				// Storing this boxes a copy, but the copy points to the same ComputedStyle, so the
				// merged font still reads live resolved values.
				return new MergedFont(new IFont[] { this, (IFont)item });
			}

			/// <summary>
			/// Same XOR scheme as the other groups, so two fonts whose four resolved values match
			/// hash alike whatever style objects they came from.
			/// </summary>
			public override int GetHashCode()
			{
				return
					(this.FontStyle ?? "\"\"").GetHashCode() ^
					(this.FontFamily ?? "\"\"").GetHashCode() ^
					(this.FontSize ?? "\"\"").GetHashCode() ^
					(this.FontWeight ?? "\"\"").GetHashCode();
			}

			public override bool Equals(object obj)
			{
				ComputedFont? other = obj as ComputedFont?;
				if (!other.HasValue)
					return false;

				return
					this.FontStyle.Equals(other.Value.FontStyle) &&
					this.FontFamily.Equals(other.Value.FontFamily) &&
					this.FontSize.Equals(other.Value.FontSize) &&
					this.FontWeight.Equals(other.Value.FontWeight);
			}
		}

		/// <summary>
		/// Border color view; Default and the four sides each resolve on their own, so an item can
		/// set Left explicitly and still inherit Top.
		/// </summary>
		private struct ComputedBorderColor : IBorderColor
		{
			private readonly ComputedStyle _computedStyle;

			public ComputedBorderColor(ComputedStyle computedStyle)
			{
				_computedStyle = computedStyle;
			}

			public ExpressionInfo Default
			{
				get { return _computedStyle.ComputeStyleValue(s => s.BorderColor.Default); }
			}

			public ExpressionInfo Left
			{
				get { return _computedStyle.ComputeStyleValue(s => s.BorderColor.Left); }
			}

			public ExpressionInfo Right
			{
				get { return _computedStyle.ComputeStyleValue(s => s.BorderColor.Right); }
			}

			public ExpressionInfo Top
			{
				get { return _computedStyle.ComputeStyleValue(s => s.BorderColor.Top); }
			}

			public ExpressionInfo Bottom
			{
				get { return _computedStyle.ComputeStyleValue(s => s.BorderColor.Bottom); }
			}

			/// <summary>
			/// Default is hashed directly, while each side gets the null replacement before
			/// hashing.
			/// </summary>
			public override int GetHashCode()
			{
				return
					this.Default.GetHashCode() ^
					(this.Left ?? "\"\"").GetHashCode() ^
					(this.Right ?? "\"\"").GetHashCode() ^
					(this.Top ?? "\"\"").GetHashCode() ^
					(this.Bottom ?? "\"\"").GetHashCode();
			}

			/// <summary>
			/// Equality is by resolved value, so two views built over different style pairs are
			/// equal when all five resolved colors match.
			/// </summary>
			public override bool Equals(object obj)
			{
				ComputedBorderColor? other = obj as ComputedBorderColor?;
				if (!other.HasValue)
					return false;

				return
					this.Default.Equals(other.Value.Default) &&
					this.Left.Equals(other.Value.Left) &&
					this.Right.Equals(other.Value.Right) &&
					this.Top.Equals(other.Value.Top) &&
					this.Bottom.Equals(other.Value.Bottom);
			}
		}

		/// <summary>
		/// Border style view with the same per-side resolution as the color view.
		/// </summary>
		private struct ComputedBorderStyle : IBorderStyle
		{
			private readonly ComputedStyle _computedStyle;

			public ComputedBorderStyle(ComputedStyle computedStyle)
			{
				_computedStyle = computedStyle;
			}

			public ExpressionInfo Default
			{
				get { return _computedStyle.ComputeStyleValue(s => s.BorderStyle.Default); }
			}

			public ExpressionInfo Left
			{
				get { return _computedStyle.ComputeStyleValue(s => s.BorderStyle.Left); }
			}

			public ExpressionInfo Right
			{
				get { return _computedStyle.ComputeStyleValue(s => s.BorderStyle.Right); }
			}

			public ExpressionInfo Top
			{
				get { return _computedStyle.ComputeStyleValue(s => s.BorderStyle.Top); }
			}

			public ExpressionInfo Bottom
			{
				get { return _computedStyle.ComputeStyleValue(s => s.BorderStyle.Bottom); }
			}

			public override int GetHashCode()
			{
				return
					this.Default.GetHashCode() ^
					(this.Left ?? "\"\"").GetHashCode() ^
					(this.Right ?? "\"\"").GetHashCode() ^
					(this.Top ?? "\"\"").GetHashCode() ^
					(this.Bottom ?? "\"\"").GetHashCode();
			}

			public override bool Equals(object obj)
			{
				ComputedBorderStyle? other = obj as ComputedBorderStyle?;
				if (!other.HasValue)
					return false;

				return
					this.Default.Equals(other.Value.Default) &&
					this.Left.Equals(other.Value.Left) &&
					this.Right.Equals(other.Value.Right) &&
					this.Top.Equals(other.Value.Top) &&
					this.Bottom.Equals(other.Value.Bottom);
			}
		}

		/// <summary>
		/// Border width view; each member reads the matching BorderWidth member of the item style
		/// and falls back to the external one only for that member.
		/// </summary>
		private struct ComputedBorderWidth : IBorderWidth
		{
			private readonly ComputedStyle _computedStyle;

			public ComputedBorderWidth(ComputedStyle computedStyle)
			{
				_computedStyle = computedStyle;
			}

			public ExpressionInfo Default
			{
				get { return _computedStyle.ComputeStyleValue(s => s.BorderWidth.Default); }
			}

			public ExpressionInfo Left
			{
				get { return _computedStyle.ComputeStyleValue(s => s.BorderWidth.Left); }
			}

			public ExpressionInfo Right
			{
				get { return _computedStyle.ComputeStyleValue(s => s.BorderWidth.Right); }
			}

			public ExpressionInfo Top
			{
				get { return _computedStyle.ComputeStyleValue(s => s.BorderWidth.Top); }
			}

			public ExpressionInfo Bottom
			{
				get { return _computedStyle.ComputeStyleValue(s => s.BorderWidth.Bottom); }
			}

			public override int GetHashCode()
			{
				return
					this.Default.GetHashCode() ^
					(this.Left ?? "\"\"").GetHashCode() ^
					(this.Right ?? "\"\"").GetHashCode() ^
					(this.Top ?? "\"\"").GetHashCode() ^
					(this.Bottom ?? "\"\"").GetHashCode();
			}

			/// <summary>
			/// Compares all five resolved widths in order and stops at the first mismatch.
			/// </summary>
			public override bool Equals(object obj)
			{
				ComputedBorderWidth? other = obj as ComputedBorderWidth?;
				if (!other.HasValue)
					return false;

				return
					this.Default.Equals(other.Value.Default) &&
					this.Left.Equals(other.Value.Left) &&
					this.Right.Equals(other.Value.Right) &&
					this.Top.Equals(other.Value.Top) &&
					this.Bottom.Equals(other.Value.Bottom);
			}
		}
	}
}
