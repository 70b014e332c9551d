/*
 * Exposes a report Style's settings as designer property descriptors, building only the ones named
 * in the caller's allowed list, or all of them when the list is null. Simple settings bind
 * straight to the Style. Composite ones (background image, font, padding, border color, style and
 * width) bind to this designer instead. Their getters hand out wrapper designers from a static
 * cache keyed by style name, and their setters copy fields back into the Style and drop that cache
 * entry. A lazily built ComputedStyle pairs the Style with an external style from the style sheet
 * service, or with a default. The document-map label expression is rebuilt from flags for path,
 * page number and leaders, and setting StyleName resets the other properties to inherit.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Drawing.Design;
using System.Globalization;
using System.Linq;
using System.Text;
using GrapeCity.QuaveRen.Design.DdrDesigner.TypeConverters;
using GrapeCity.QuaveRen.Design.DdrDesigner.UITypeEditors;
using System.Windows.Forms.Design;
using GrapeCity.QuaveRen.Extensions;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.Documents.DX;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.Enums;
using WrapMode = GrapeCity.QuaveRen.Design.DdrDesigner.Tools.Enums.WrapMode;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using ExpressionInfo = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	using TextAlign = GrapeCity.QuaveRen.Design.DdrDesigner.Tools.Enums.TextAlign;
	/// <summary>
	/// Designer object handed to property grids for one Style. Descriptor fields and properties
	/// stay null for any style setting that was not allowed at construction, so callers must
	/// null-check them before use.
	/// </summary>
	internal class StyleDesigner : ItemDesignerBase
	{
		#region Fields

		/// <summary>
		/// Passed as the resource prefix to most AddProperty calls in the constructor; the hidden
		/// LabelExpression and ParentStyle descriptors are added without it.
		/// </summary>
		private const string ResourcePrefix = "Style";
		private readonly Style _style;
		/// <summary>
		/// Set only in the constructor. When true, ComputedStyle is built in line mode and
		/// GetExternalStyle skips the style sheet service, returning
		/// Style.CreateDefaultStyle(true).
		/// </summary>
		private bool _isLineStyle;
		/// <summary>
		/// Only the (Style, ReportComponent, Styles[]) constructor assigns this; every other
		/// construction path leaves it null.
		/// </summary>
		private readonly ReportComponent _reportComponent;

		/// <summary>
		/// Filled lazily by StyleSheetService from the Site; see that getter for when it is
		/// retried.
		/// </summary>
		private IStyleSheetService _styleSheetService;

		/// <summary>
		/// Created only when an explicit allowed list contains StyleName. ResetProperties skips it,
		/// so setting a style name does not immediately reset the name itself to Inherit.
		/// </summary>
		private readonly PropertyDescriptor _styleNameProperty;
		/// <summary>
		/// Public descriptor handles are kept so other designers can read or set these values; each
		/// one is null when its setting was not allowed.
		/// </summary>
		public readonly PropertyDescriptor BackgroundColorProperty;
		public readonly PropertyDescriptor FormatProperty;
		public readonly PropertyDescriptor BackgroundGradientTypeProperty;
		public readonly PropertyDescriptor BackgroundGradientEndColorProperty;
		public readonly PropertyDescriptor VerticalAlignProperty;
		public readonly PropertyDescriptor TextDecorationProperty;
		public readonly PropertyDescriptor WritingModeProperty;
		public readonly PropertyDescriptor DirectionProperty;

		public readonly PropertyDescriptor AngleProperty;
		public readonly PropertyDescriptor MinCondenseRateProperty;

		public readonly PropertyDescriptor PaddingProperty;
		public readonly PropertyDescriptor FontProperty;
		public readonly PropertyDescriptor HeadingLevelProperty;
		public readonly PropertyDescriptor BackgroundImageProperty;

		/// <summary>
		/// Backing field for ComputedStyle; null until first read, and reset to null by
		/// InvalidateComputedStyle.
		/// </summary>
		private ComputedStyle _computedStyle;

		#endregion

		#region Properties

		public Style Style
		{
			get { return _style; }
		}

		public ReportComponent ReportComponent
		{
			get { return _reportComponent; }
		}

		/// <summary>
		/// Returns the cached service when one was found. A null result is never kept as final:
		/// with no Site it returns null without caching, and a null lookup is stored but retried on
		/// the next call.
		/// </summary>
		private IStyleSheetService StyleSheetService
		{
			get
			{
				if(_styleSheetService != null)
				{
					return _styleSheetService;
				}

				return Site != null ? _styleSheetService = Site.GetService<IStyleSheetService>() : null;
			}
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Only constructor that records the owning component; it delegates the descriptor building
		/// with isLineStyle false.
		/// </summary>
		public StyleDesigner(Style style, ReportComponent component, Styles[] styleProperties) :
			this(style, styleProperties, false)
		{
			_reportComponent = component;
		}

		/// <summary>
		/// Wraps the item's own Style; the item itself is not stored.
		/// </summary>
		public StyleDesigner(ReportItem reportItem, Styles[] styleProperties, bool isLineStyle = false) :
			this(reportItem.Style, styleProperties, isLineStyle) { }

		/// <summary>
		/// Passing a null allowed list means the constructor builds every descriptor except
		/// StyleName, and also adds the hidden ParentStyle descriptor.
		/// </summary>
		public StyleDesigner(Style style, ReportComponent component) :
			this(style, component, null) { }

		/// <summary>
		/// Chains through the (Style) constructor, so all descriptors are built and no component is
		/// recorded.
		/// </summary>
		public StyleDesigner(ReportItem reportItem) :
			this(reportItem.Style) { }

		public StyleDesigner(Style style) :
			this(style, null) { }

		#endregion

		#region Implementation

		/// <summary>
		/// Shared "Inherit" expression. It is used in the Defaults wrappers and is the value
		/// ResetProperties writes into every ExpressionInfo descriptor.
		/// </summary>
		private static readonly ExpressionInfo InheritValue = ExpressionInfo.FromString("Inherit");

		/// <summary>
		/// Shared instances used two ways: as DefaultValueAttribute values for the composite
		/// descriptors, and as the values ResetProperties writes back. BackgroundImage also marks
		/// its source as ImageSource.Inherited.
		/// </summary>
		private static class Defaults
		{
			public static readonly BackgroundImageDesigner BackgroundImage = new BackgroundImageDesigner(ImageSource.Inherited, InheritValue, InheritValue, InheritValue);
			public static readonly FontDesigner Font = new FontDesigner(InheritValue, InheritValue, InheritValue, InheritValue);
			public static readonly PaddingDesigner Padding = new PaddingDesigner(InheritValue, InheritValue, InheritValue, InheritValue);
			public static readonly BorderColorDesigner BorderColor = new BorderColorDesigner(InheritValue, InheritValue, InheritValue, InheritValue, InheritValue);
			public static readonly BorderStyleDesigner BorderStyle = new BorderStyleDesigner(InheritValue, InheritValue, InheritValue, InheritValue, InheritValue);
			public static readonly BorderWidthDesigner BorderWidth = new BorderWidthDesigner(InheritValue, InheritValue, InheritValue, InheritValue, InheritValue);
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="style">Style</param>
		/// <param name="styleProperties">Allowed style properties</param>
		public StyleDesigner(Style style, Styles[] styleProperties, bool isLineStyle = false)
		{
			// Each block below follows one rule: a null list allows the setting, otherwise the
			// list must contain it. StyleName breaks this rule by needing a non-null list, and
			// ParentStyle by needing a null list.
			_style = style;
			_isLineStyle = isLineStyle;

			// ShadowOffset's descriptor is not kept in a field, so it cannot be altered after
			// construction.
			if(styleProperties == null || styleProperties.Contains(Styles.ShadowOffset))
			{
				AddProperty<Style>(style, x => x.ShadowOffset, ResourcePrefix, Categories.Appearance,
					Attributes.Get<TypeConverterAttribute>(typeof(StyleExpressionInfoConverterBase<Tools.StringExpressionInfoConverter>)));
			}

			if(styleProperties == null || styleProperties.Contains(Styles.TextAlign))
			{
				// Stored so SetTextAlignTypeConverter can later swap its converter.
				TextAlignProperty = AddProperty<Style>(style, x => x.TextAlign, ResourcePrefix,
					Categories.Appearance,
					Attributes.Get<ExpressionBaseTypeAttribute>(typeof(TextAlign)),
					Attributes.Get<TypeConverterAttribute>(typeof(StyleExpressionInfoConverterBase<Tools.EnumExpressionInfoConverter>)));
			}

			if(styleProperties == null || styleProperties.Contains(Styles.TextJustify))
			{
				AddProperty<Style>(style, x => x.TextJustify, ResourcePrefix,
					Categories.Appearance,
					Attributes.Get<TypeConverterAttribute>(typeof(StyleExpressionInfoConverterBase<Tools.EnumExpressionInfoConverter>)));
			}

			if(styleProperties == null || styleProperties.Contains(Styles.VerticalAlign))
			{
				VerticalAlignProperty = AddProperty<Style>(style, x => x.VerticalAlign, ResourcePrefix,
					Categories.Appearance,
					Attributes.Get<TypeConverterAttribute>(typeof(StyleExpressionInfoConverterBase<Tools.EnumExpressionInfoConverter>)));
			}

			if(styleProperties == null || styleProperties.Contains(Styles.TextDecoration))
			{
				TextDecorationProperty = AddProperty<Style>(style, x => x.TextDecoration, ResourcePrefix,
					Categories.Appearance,
					Attributes.Get<TypeConverterAttribute>(typeof(StyleExpressionInfoConverterBase<Tools.EnumExpressionInfoConverter>)));
			}

			if(styleProperties == null || styleProperties.Contains(Styles.Color))
			{
				// Stored so SetColorDisplayName can replace its display name.
				ColorProperty = AddProperty<Style>(style, x => x.Color, ResourcePrefix,
					Categories.Appearance,
					Attributes.Get<ExpressionBaseTypeAttribute>(typeof(System.Drawing.Color)),
					Attributes.Get<TypeConverterAttribute>(typeof(StyleExpressionInfoConverterBase<StyleColorTransparentExpressionInfoConverter>))
				);
			}

			if(styleProperties == null || styleProperties.Contains(Styles.LineSpacing))
			{
				AddProperty<Style>(style, x => x.LineSpacing, ResourcePrefix,
					Categories.Appearance,
					Attributes.Get<TypeConverterAttribute>(typeof(StyleExpressionInfoConverterBase<Tools.NullableLengthExpressionInfoConverter>)));
			}

			if(styleProperties == null || styleProperties.Contains(Styles.LineHeight))
			{
				AddProperty<Style>(style, x => x.LineHeight, ResourcePrefix,
					Categories.Appearance,
					Attributes.Get<TypeConverterAttribute>(typeof(StyleExpressionInfoConverterBase<Tools.LengthExpressionInfoConverter>)));
			}

			if(styleProperties == null || styleProperties.Contains(Styles.CharacterSpacing))
			{
				AddProperty<Style>(style, x => x.CharacterSpacing, ResourcePrefix,
					Categories.Appearance,
					Attributes.Get<TypeConverterAttribute>(typeof(StyleExpressionInfoConverterBase<Tools.NullableLengthExpressionInfoConverter>)));
			}

			if(styleProperties == null || styleProperties.Contains(Styles.BackgroundColor))
			{
				// Only BackgroundColor carries the ColorVisualizerAttribute with these three
				// designer and item types.
				BackgroundColorProperty = AddProperty<Style>(style, x => x.BackgroundColor, ResourcePrefix,
					Categories.Appearance,
					Attributes.Get<Type[], ColorVisualizerAttribute>(new[] { typeof(StyleTypedDesigner), typeof(TextBox), typeof(CheckBox) }),
					Attributes.Get<ExpressionBaseTypeAttribute>(typeof(System.Drawing.Color)),
					Attributes.Get<TypeConverterAttribute>(typeof(StyleExpressionInfoConverterBase<StyleColorTransparentExpressionInfoConverter>)),
					Attributes.Get<EditorAttribute>(typeof(StyleColorTypeEditorWithTransparent))
					);
			}

			if(styleProperties == null || styleProperties.Contains(Styles.BackgroundGradientType))
			{
				BackgroundGradientTypeProperty = AddProperty<Style>(style, x => x.BackgroundGradientType, ResourcePrefix,
					Categories.Appearance,
					Attributes.Get<TypeConverterAttribute>(typeof(StyleExpressionInfoConverterBase<Tools.EnumExpressionInfoConverter>)));
			}

			if(styleProperties == null || styleProperties.Contains(Styles.BackgroundGradientEndColor))
			{
				BackgroundGradientEndColorProperty = AddProperty<Style>(style, x => x.BackgroundGradientEndColor, ResourcePrefix,
					Categories.Appearance,
					Attributes.Get<ExpressionBaseTypeAttribute>(typeof(System.Drawing.Color)),
					Attributes.Get<TypeConverterAttribute>(typeof(StyleExpressionInfoConverterBase<StyleColorTransparentExpressionInfoConverter>)),
					Attributes.Get<EditorAttribute>(typeof(StyleColorTypeEditorWithTransparent))
					);
			}

			if(styleProperties == null || styleProperties.Contains(Styles.WrapMode))
			{
				AddProperty<Style>(style, x => x.WrapMode, ResourcePrefix,
					Categories.Appearance,
					Attributes.Get<ExpressionBaseTypeAttribute>(typeof(WrapMode)),
					Attributes.Get<TypeConverterAttribute>(typeof(StyleExpressionInfoConverterBase<Tools.EnumExpressionInfoConverter>)));
			}

			if(styleProperties == null || styleProperties.Contains(Styles.Format))
			{
				FormatProperty = AddProperty<Style>(style, s => s.Format, ResourcePrefix,
					Categories.Appearance,
					Attributes.Get<TypeConverterAttribute>(typeof(StyleExpressionInfoConverterBase<FormatExpressionInfoConverter>)),
					Attributes.Get<EditorAttribute>(typeof(FormatUITypeEditor)));
			}

			if(styleProperties == null || styleProperties.Contains(Styles.BackgroundImage))
			{
				// Bound to this designer's BackgroundImage property rather than to the Style, so
				// reads and writes go through the cache-backed getter and setter further down. The
				// same applies to the border, font and padding blocks.
				BackgroundImageProperty = AddProperty<StyleDesigner>(this, x => x.BackgroundImage, ResourcePrefix,
					Categories.Appearance,
					Attributes.Get<object, DefaultValueAttribute>(StyleDesigner.Defaults.BackgroundImage),
					Attributes.Get<TypeConverterAttribute>(typeof(BackgroundImageDesignerConverter<BackgroundImageRootConverter>))
				);
			}

			if(styleProperties == null || styleProperties.Contains(Styles.BorderColor))
			{
				BorderColorProperty = AddProperty<StyleDesigner>(this, x => x.BorderColor, ResourcePrefix,
					Categories.Appearance,
					Attributes.Get<ExpressionBaseTypeAttribute>(typeof(System.Drawing.Color)),
					Attributes.Get<object, DefaultValueAttribute>(StyleDesigner.Defaults.BorderColor),
					Attributes.Get<TypeConverterAttribute>(typeof(BorderColorDesignerConverter<BorderColorRootConverter>)),
					Attributes.Get<EditorAttribute>(typeof(StyleBorderColorTypeEditor))
				);
			}

			if(styleProperties == null || styleProperties.Contains(Styles.BorderStyle))
			{
				// The base type starts as BorderDrawingStyle; SetBorderEnum can replace it later,
				// for example SetRdl2008.
				BorderStyleProperty = AddProperty<StyleDesigner>(this, x => x.BorderStyle, ResourcePrefix,
					Categories.Appearance,
					Attributes.Get<ExpressionBaseTypeAttribute>(typeof(BorderDrawingStyle)),
					Attributes.Get<object, DefaultValueAttribute>(StyleDesigner.Defaults.BorderStyle),
					Attributes.Get<TypeConverterAttribute>(typeof(BorderStyleDesignerConverter<BorderStyleExpandableConverter>)),
					Attributes.Get<EditorAttribute>(typeof(StyleExpressionInfoTypeEditor))
				);
			}

			if(styleProperties == null || styleProperties.Contains(Styles.BorderWidth))
			{
				BorderWidthProperty = AddProperty<StyleDesigner>(this, x => x.BorderWidth, ResourcePrefix,
					Categories.Appearance,
					Attributes.Get<object, DefaultValueAttribute>(StyleDesigner.Defaults.BorderWidth),
					Attributes.Get<TypeConverterAttribute>(typeof(BorderWidthDesignerConverter<BorderWidthRootConverter>)),
					Attributes.Get<EditorAttribute>(typeof(StyleExpressionInfoTypeEditor))
				);
			}

			if(styleProperties == null || styleProperties.Contains(Styles.Font))
			{
				FontProperty = AddProperty<StyleDesigner>(this, x => x.Font, ResourcePrefix,
					Categories.Appearance,
					Attributes.Get<object, DefaultValueAttribute>(StyleDesigner.Defaults.Font),
					Attributes.Get<TypeConverterAttribute>(typeof(FontDesignerConverter<DesignFontConverter>)),
					Attributes.Get<EditorAttribute>(typeof(SubItemFontUITypeEditor))
				);
			}

			if(styleProperties == null || styleProperties.Contains(Styles.Angle))
			{
				// Expression editing is switched off for Angle through
				// ExpressionEditorAttribute(false).
				AngleProperty = AddProperty<Style>(style, s => s.Angle, ResourcePrefix,
					Categories.Appearance,
					Attributes.Get<TypeConverterAttribute>(typeof(StyleExpressionInfoConverterBase<Tools.AngleExpressionInfoConverter>)),
					Attributes.Get<bool, ExpressionEditorAttribute>(false));
			}

			if(styleProperties == null || styleProperties.Contains(Styles.Angle))
			{
				AngleProperty = AddProperty<Style>(style, s => s.Angle, ResourcePrefix,
					Categories.Appearance,
					Attributes.Get<TypeConverterAttribute>(typeof(StyleExpressionInfoConverterBase<Tools.AngleExpressionInfoConverter>)),
					Attributes.Get<bool, ExpressionEditorAttribute>(false));
			}

			if(styleProperties == null || styleProperties.Contains(Styles.ShrinkToFit))
			{
				AddProperty<Style>(style, s => s.ShrinkToFit, ResourcePrefix,
					Categories.Layout,
					Attributes.Get<TypeConverterAttribute>(typeof( StyleExpressionInfoConverterBase<Tools.BooleanExpressionInfoConverter>)),
					Attributes.Get<bool, ExpressionEditorAttribute>(false));
			}

			if(styleProperties == null || styleProperties.Contains(Styles.MinCondenseRate))
			{
				// The type argument is inferred here. Unlike Angle and ShrinkToFit, this
				// descriptor allows the expression editor.
				MinCondenseRateProperty = AddProperty( style, s => s.MinCondenseRate, ResourcePrefix,
					Categories.Layout,
					Attributes.Get<TypeConverterAttribute>(typeof(StyleExpressionInfoConverterBase<Tools.IntegerExpressionInfoConverter>)),
					Attributes.Get<bool, ExpressionEditorAttribute>(true));
			}

			if(styleProperties == null || styleProperties.Contains(Styles.NumberingStyle))
			{
				// Offers the fixed NumberingStyleLabels entries as standard values, with
				// NumberingStyle as the expression base type.
				AddProperty<Style>(style, s => s.NumberingStyle, ResourcePrefix,
					Categories.Appearance,
					Attributes.Get<TypeConverterAttribute>(typeof(StyleExpressionInfoConverterBase<ExpressionConverter>)),
					Attributes.Get<IDictionary<string, ExpressionInfo>, StandardExpressionsAttribute>(NumberingStyleLabels),
					Attributes.Get<ExpressionBaseTypeAttribute>(typeof(NumberingStyle)));
			}

			// DisplayPageNumber and DisplayFillCharacters are booleans on this designer, derived
			// from and written back into the label expression.
			if(styleProperties == null || styleProperties.Contains(Styles.DisplayPageNumber))
				DisplayPageNumberProperty = AddProperty<StyleDesigner>(this, x => x.DisplayPageNumber, ResourcePrefix, Categories.General);

			if(styleProperties == null || styleProperties.Contains(Styles.DisplayFillCharacters))
				DisplayFillCharactersProperty = AddProperty<StyleDesigner>(this, x => x.DisplayFillCharacters, ResourcePrefix, Categories.General);

			// LabelExpression is registered but hidden whenever either toggle exists; the toggles
			// read and write it indirectly.
			if(DisplayPageNumberProperty != null || DisplayFillCharactersProperty != null)
			{
				AddProperty<Style>(style, x => x.LabelExpression, Attributes.Get<bool, BrowsableAttribute>(false));
			}

			if(styleProperties == null || styleProperties.Contains(Styles.LeadingChar))
				FillCharacterProperty = AddProperty<Style>(style, x => x.LeadingChar, ResourcePrefix, 
					Categories.General,
					Attributes.Get<TypeConverterAttribute>(typeof(StyleExpressionInfoConverterBase<ExpressionConverter>))
				);

			if(styleProperties == null || styleProperties.Contains(Styles.TextIndent))
			{
				// A plain UITypeEditor is attached as the editor for TextIndent.
				TextIndentProperty = AddProperty<Style>(style, x => x.TextIndent, ResourcePrefix,
					Categories.Layout,
					Attributes.Get<TypeConverterAttribute>(typeof(StyleExpressionInfoConverterBase<Tools.LengthExpressionInfoConverter>)),
					Attributes.Get<EditorAttribute>(typeof(UITypeEditor)),
					Attributes.Get<bool, ExpressionEditorAttribute>(false));
			}

			if(styleProperties == null || styleProperties.Contains(Styles.HeadingLevel))
			{
				// Standard values run from "None" (0) to "Heading 5" (5), while the validator gets
				// the pair 0 and 100.
				var dic = StandardHeadingLevels;
				HeadingLevelProperty = AddProperty<Style>(style, s => s.HeadingLevel, ResourcePrefix,
					Categories.Misc,
					Attributes.Get<TypeConverterAttribute>(typeof(StyleExpressionInfoConverterBase<ExpressionConverter>)),
					Attributes.Get<IDictionary<string, ExpressionInfo>, StandardExpressionsAttribute>(dic),
					Attributes.Get<int[], ValidatorAttribute>(new[]{0,100}));
			}

			if(styleProperties == null || styleProperties.Contains(Styles.MaxLevel))
			{
				var dic = StandardMaxLevels;
				// Standard values are "0" through "10"; the validator gets the same 0 and 100 pair
				// as HeadingLevel.
				AddProperty<Style>(style, s => s.MaxLevel, ResourcePrefix,
					Categories.Data,
					Attributes.Get<TypeConverterAttribute>(typeof(StyleExpressionInfoConverterBase<ExpressionConverter>)),
					Attributes.Get<IDictionary<string, ExpressionInfo>, StandardExpressionsAttribute>(dic),
					Attributes.Get<int[], ValidatorAttribute>(new[] { 0, 100 }));
			}

			if(styleProperties == null || styleProperties.Contains(Styles.Calendar))
			{
				AddProperty<Style>(style, s => s.Calendar, ResourcePrefix,
					Categories.International,
					Attributes.Get<TypeConverterAttribute>(typeof(StyleExpressionInfoConverterBase<Tools.CalendarExpressionInfoConverter>)));
			}

			if(styleProperties == null || styleProperties.Contains(Styles.Language))
			{
				AddProperty<Style>(style, s => s.Language, ResourcePrefix,
					Categories.International,
					Attributes.Get<TypeConverterAttribute>(typeof(StyleExpressionInfoConverterBase<Tools.LanguageExpressionInfoConverter>)));
			}

			if(styleProperties == null || styleProperties.Contains(Styles.NumeralLanguage))
			{
				AddProperty<Style>(style, s => s.NumeralLanguage, ResourcePrefix,
					Categories.International,
					Attributes.Get<TypeConverterAttribute>(typeof(StyleExpressionInfoConverterBase<Tools.LanguageExpressionInfoConverter>)));
			}

			if(styleProperties == null || styleProperties.Contains(Styles.NumeralVariant))
			{
				AddProperty<Style>(style, s => s.NumeralVariant, ResourcePrefix,
					Categories.International,
					Attributes.Get<TypeConverterAttribute>(typeof(StyleExpressionInfoConverterBase<Tools.NumeralVariantExpressionInfoConverter>)));
			}

			if(styleProperties == null || styleProperties.Contains(Styles.Direction))
			{
				DirectionProperty = AddProperty<Style>(style, s => s.Direction, ResourcePrefix,
					Categories.International,
					Attributes.Get<TypeConverterAttribute>(typeof(StyleExpressionInfoConverterBase<Tools.EnumExpressionInfoConverter>)));
			}

			if(styleProperties == null || styleProperties.Contains(Styles.WritingMode))
			{
				WritingModeProperty = AddProperty<Style>(style, s => s.WritingMode, ResourcePrefix,
					Categories.International,
					Attributes.Get<TypeConverterAttribute>(typeof(StyleExpressionInfoConverterBase< Tools.WritingModeExpressionInfoConverter>)));
			}
			
			if(styleProperties == null || styleProperties.Contains(Styles.UnicodeBiDi))
			{
				AddProperty<Style>(style, s => s.UnicodeBiDi, ResourcePrefix,
					Categories.International,
					Attributes.Get<ExpressionBaseTypeAttribute>(typeof(Tools.Enums.UnicodeBiDi)),
					Attributes.Get<TypeConverterAttribute>(typeof(StyleExpressionInfoConverterBase<Tools.EnumExpressionInfoConverter>)));
			}
			
			
			if(styleProperties == null || styleProperties.Contains(Styles.Padding))
			{
				PaddingProperty = AddProperty<StyleDesigner>(this, x => x.Padding, ResourcePrefix,
					Categories.Appearance,
					Attributes.Get<object, DefaultValueAttribute>(StyleDesigner.Defaults.Padding),
					Attributes.Get<TypeConverterAttribute>(typeof(PaddingDesignerConverter<PaddingRootConverter>))
				);
			}

			// StyleName needs an explicit list, so the null-list (all settings) constructors never
			// expose it.
			if(styleProperties != null && styleProperties.Contains(Styles.StyleName))
			{
				_styleNameProperty = AddProperty<StyleDesigner>(this, s => s.StyleName, ResourcePrefix,
					Categories.Appearance,
					Attributes.Get<object, DefaultValueAttribute>(ExpressionInfo.FromString(string.Empty)),
					Attributes.Get<TypeConverterAttribute>(typeof(StyleExpressionInfoConverterBase<StyleNameExpressionInfoConverter>)),
					Attributes.Get<bool[], ExpressionEditorAttribute>(new[] { true, false }),
					Attributes.Get<RefreshProperties, RefreshPropertiesAttribute>(RefreshProperties.All)
				);
			}

			// ParentStyle is added hidden only in the all-settings case.
			if(styleProperties == null)
			{
				AddProperty<Style>(style, s => s.ParentStyle, ResourcePrefix,
					Attributes.Get<bool, BrowsableAttribute>(false));
			}

			// A non-inherited label is rewritten in this code's canonical form. Passing
			// LabelPart.None with true leaves the parsed parts unchanged, so only the text is
			// normalized. For example, a label containing only DocumentMap.PageNumber becomes
			// `=DocumentMap.Label & " " & DocumentMap.PageNumber`. The computed style is then
			// dropped because the rebuild read and cached it first.
			if(!style.LabelExpression.IsInheritedValue())
			{
				UpdateLabelExpression(LabelPart.None, true);
				InvalidateComputedStyle();
			}
		}

		/// <summary>
		/// Maps the label to the level text: i=0 gives "None" mapped to "0", and i=3 gives "Heading
		/// 3" mapped to "3". The keys are the names shown as standard values.
		/// </summary>
		internal static readonly IDictionary<string, ExpressionInfo> StandardHeadingLevels = Enumerable.Range(0, 6)
			.Select(i => new {i, label = i == 0 ? "None" : "Heading " + i})
			.Select(b => new {label = b, expr = b.i.ToString(CultureInfo.InvariantCulture)})
			.ToDictionary(b => b.label.label, x => ExpressionInfo.FromString(x.expr));

		/// <summary>
		/// Eleven entries, each key equal to its expression text, for example "7" mapped to the
		/// expression "7".
		/// </summary>
		internal static readonly IDictionary<string, ExpressionInfo> StandardMaxLevels = Enumerable.Range(0, 11)
			.Select(i => new {i, key = i.ToString(CultureInfo.InvariantCulture)})
			.Select(b => new {key = b, expr = ExpressionInfo.FromString(b.key)})
			.ToDictionary(x => x.key.key, x => x.expr);

		/// <summary>
		/// Reuses the keys of DocumentMapDesigner.NumberingStyleLabels and turns each matching
		/// value's ToString() into an expression. The anonymous objects only carry the key
		/// alongside.
		/// </summary>
		private static readonly IDictionary<string, ExpressionInfo> NumberingStyleLabels = DocumentMapDesigner.NumberingStyleLabels.Keys
			.Select(i => new {i, key = i})
			.Select(b => new {key = b, expr = ExpressionInfo.FromString(DocumentMapDesigner.NumberingStyleLabels[b.i].ToString())})
			.ToDictionary(x => x.key.key, x => x.expr);

		/// <summary>
		/// Disposes
		/// </summary>
		public override void Dispose()
		{
			// Removes this designer's six composite entries from the shared static cache before
			// base disposal.
			DeleteExpandableProperties();
			base.Dispose();
		}

		internal void SetTextAlignTypeConverter<T>() where T : TypeConverter
		{
			// ChangePropertyAttributes returns a replacement descriptor, so the result must be
			// stored back for later lookups to see the new converter.
			TextAlignProperty = ChangePropertyAttributes(TextAlignProperty as ObservableShadowProperty,
				Attributes.Get<TypeConverterAttribute>(typeof(StyleExpressionInfoConverterBase<T>)));
		}

		internal void SetBordersNotExpandableTypeConverters()
		{
			// Swaps the three border descriptors from their expandable converters to flat ones,
			// each built on the given inner expression converter.
			BorderColorProperty = ChangePropertyAttributes(BorderColorProperty as ObservableShadowProperty,
				Attributes.Get<TypeConverterAttribute>(typeof(BorderColorConverter<Tools.ColorExpressionInfoConverter>)));
			BorderStyleProperty = ChangePropertyAttributes(BorderStyleProperty as ObservableShadowProperty,
				Attributes.Get<TypeConverterAttribute>(typeof(BorderStyleConverter<Tools.NullableEnumExpressionInfoConverter>)));
			BorderWidthProperty = ChangePropertyAttributes(BorderWidthProperty as ObservableShadowProperty,
				Attributes.Get<TypeConverterAttribute>(typeof(BorderWidthConverter<Tools.LengthExpressionInfoConverter>)));
		}

		internal void SetColorDisplayName(string displayName)
		{
			ColorProperty = ChangePropertyAttributes(ColorProperty as ObservableShadowProperty,
				new DisplayNameAttribute(displayName));
		}

		internal void SetRdl2008()
		{
			// Narrows the border style choices to the BorderDrawingStyle2008 enum.
			SetBorderEnum(typeof(BorderDrawingStyle2008));
		}

		internal void SetBorderEnum(Type borderEnum)
		{
			// Updates the descriptor's expression base type first. Reading BorderStyle then
			// fetches the cached wrapper, or builds one from a clone, and passes the enum to it as
			// well.
			BorderStyleProperty = ChangePropertyAttributes(BorderStyleProperty as ObservableShadowProperty,
				Attributes.Get<ExpressionBaseTypeAttribute>(borderEnum));
			BorderStyle?.SetBorderEnum(borderEnum);
		}

		/// <summary>
		/// These descriptor properties have private setters because the Set* methods above replace
		/// the descriptors after construction.
		/// </summary>
		public PropertyDescriptor ColorProperty { get; private set; }

		public PropertyDescriptor TextAlignProperty { get; private set; }

		public PropertyDescriptor BorderColorProperty { get; private set; }

		public PropertyDescriptor BorderStyleProperty { get; private set; }

		public PropertyDescriptor BorderWidthProperty { get; private set; }

		#endregion

		#region ComputedStyle properties

		/// <summary>
		/// Returns the computed style for current style
		/// </summary>
		public ComputedStyle ComputedStyle
		{
			// Built once from the Style, the external style and the line flag. It stays as built
			// until InvalidateComputedStyle runs, which the StyleName setter and the constructor
			// call.
			get { return _computedStyle ?? (_computedStyle = new ComputedStyle(_style, GetExternalStyle(), _isLineStyle)); }
		}

		public BackgroundImageDesigner BackgroundImage
		{
			// The getter returns a wrapper built from a clone of the Style and cached under the
			// style name plus ComputedStyleForCache.BackgroundImage. The setter reads value's
			// fields directly, so value must be non-null, and deleting the entry forces the next
			// get to wrap a fresh clone.
			get { return GetCacheValue<BackgroundImageDesigner>(ComputedStyleForCache.BackgroundImage, StyleSheetService); }
			set
			{
				_style.BackgroundImage.Source = value.Source;
				_style.BackgroundImage.Value = value.Value;
				_style.BackgroundImage.MIMEType = value.MIMEType;
				_style.BackgroundImage.BackgroundRepeat = value.BackgroundRepeat;

				DeleteCacheValue(ComputedStyleForCache.BackgroundImage);
			}
		}

		public BorderColorDesigner BorderColor
		{
			get { return GetCacheValue<BorderColorDesigner>(ComputedStyleForCache.BorderColor, StyleSheetService); }
			set
			{
				// All five members, Default and each side, are copied, so a wrapper fully
				// overwrites the Style's border colors.
				_style.BorderColor.Default = value.Default;
				_style.BorderColor.Left = value.Left;
				_style.BorderColor.Right = value.Right;
				_style.BorderColor.Top = value.Top;
				_style.BorderColor.Bottom = value.Bottom;

				DeleteCacheValue(ComputedStyleForCache.BorderColor);
			}
		}

		public BorderStyleDesigner BorderStyle
		{
			get { return GetCacheValue<BorderStyleDesigner>(ComputedStyleForCache.BorderStyle, StyleSheetService); }
			set
			{
				// Same copy-then-evict pattern as BorderColor: the cached wrapper is discarded
				// once the Style holds the new values.
				_style.BorderStyle.Default = value.Default;
				_style.BorderStyle.Left = value.Left;
				_style.BorderStyle.Right = value.Right;
				_style.BorderStyle.Top = value.Top;
				_style.BorderStyle.Bottom = value.Bottom;

				DeleteCacheValue(ComputedStyleForCache.BorderStyle);
			}
		}

		public BorderWidthDesigner BorderWidth
		{
			get { return GetCacheValue<BorderWidthDesigner>(ComputedStyleForCache.BorderWidth, StyleSheetService); }
			set
			{
				_style.BorderWidth.Default = value.Default;
				_style.BorderWidth.Left = value.Left;
				_style.BorderWidth.Right = value.Right;
				_style.BorderWidth.Top = value.Top;
				_style.BorderWidth.Bottom = value.Bottom;

				DeleteCacheValue(ComputedStyleForCache.BorderWidth);
			}
		}

		public FontDesigner Font
		{
			get { return GetCacheValue<FontDesigner>(ComputedStyleForCache.Font, StyleSheetService); }
			set
			{
				// Only these four font fields are written back from the wrapper before its cache
				// entry is removed.
				_style.FontStyle = value.FontStyle;
				_style.FontFamily = value.FontFamily;
				_style.FontSize = value.FontSize;
				_style.FontWeight = value.FontWeight;

				DeleteCacheValue(ComputedStyleForCache.Font);
			}
		}

		public PaddingDesigner Padding
		{
			get { return GetCacheValue<PaddingDesigner>(ComputedStyleForCache.Padding, StyleSheetService); }
			set
			{
				// Each side is copied into its own Padding* field on the Style; the cache entry is
				// removed afterwards.
				_style.PaddingLeft = value.Left;
				_style.PaddingRight = value.Right;
				_style.PaddingTop = value.Top;
				_style.PaddingBottom = value.Bottom;

				DeleteCacheValue(ComputedStyleForCache.Padding);
			}
		}

		/// <summary>
		/// These descriptor fields are assigned only in the constructor and stay null when their
		/// setting was not allowed.
		/// </summary>
		public readonly PropertyDescriptor FillCharacterProperty;

		public readonly PropertyDescriptor DisplayFillCharactersProperty;

		public readonly PropertyDescriptor DisplayPageNumberProperty;

		public readonly PropertyDescriptor TextIndentProperty;

		[DefaultValue(true)]
		public bool DisplayPageNumber
		{
			// True when the computed label text contains the page-number expression, whether or
			// not the label was written by this designer.
			get { return HasLabelPart(ComputedStyle.LabelExpression, LabelPart.PageNumber); }
			set
			{
				// Turning page number off also removes Leaders. For example, with Path, PageNumber
				// and Leaders all set, writing false leaves only Path and produces
				// `=DocumentMap.Path & " " & DocumentMap.Label`.
				var flagToUpdate = LabelPart.PageNumber;

				if(!value)
				{
					flagToUpdate |= LabelPart.Leaders;

					if(DisplayFillCharactersProperty != null)
					{
						// The fill-characters descriptor is also set to false when it exists.
						DisplayFillCharactersProperty.SetValue(_style, false);
					}
				}

				UpdateLabelExpression(flagToUpdate, value);
			}
		}

		[DefaultValue(true)]
		public bool DisplayFillCharacters
		{
			// True when the label contains the leaders expression; the setter adds or removes only
			// that part.
			get { return HasLabelPart(ComputedStyle.LabelExpression, LabelPart.Leaders); }
			set { UpdateLabelExpression(LabelPart.Leaders, value); }
		}

		public ExpressionInfo StyleName
		{
			get { return _style.StyleName; }
			set
			{
				// The external style is looked up by name, so the computed style must be dropped
				// before anything reads it again. ResetProperties then returns the other settings
				// to Inherit.
				_style.StyleName = value;
				InvalidateComputedStyle();
				ResetProperties();
			}
		}

		#region Utility

		/// <summary>
		/// Drops the cached ComputedStyle so the next read rebuilds it from the current Style and
		/// external style.
		/// </summary>
		public void InvalidateComputedStyle()
		{
			_computedStyle = null;
		}

		private void ResetProperties()
		{
			// Assumes every descriptor from GetProperties is an ObservableShadowProperty, since
			// Cast throws otherwise. Only ExpressionInfo-typed ones other than StyleName are
			// chosen.
			var props =
				from property in GetProperties().Cast<ObservableShadowProperty>()
				where property.PropertyType == typeof(ExpressionInfo) && property != _styleNameProperty
				select property;

			foreach(var property in props)
			{
				// Values are written through the descriptors on this designer rather than straight
				// into the Style.
				property.SetValue(this, InheritValue);
			}

			// Composite settings are reset through their descriptors, so their setters copy the
			// Defaults wrappers into the Style and evict the matching cache entries.
			if(BackgroundImageProperty != null)
			{
				BackgroundImageProperty.SetValue(this, Defaults.BackgroundImage);
			}

			if(FontProperty != null)
			{
				FontProperty.SetValue(this, Defaults.Font);
			}

			if(PaddingProperty != null)
			{
				PaddingProperty.SetValue(this, Defaults.Padding);
			}

			if(BorderColorProperty != null)
			{
				BorderColorProperty.SetValue(this, Defaults.BorderColor);
			}

			if(BorderStyleProperty != null)
			{
				BorderStyleProperty.SetValue(this, Defaults.BorderStyle);
			}

			if(BorderWidthProperty != null)
			{
				BorderWidthProperty.SetValue(this, Defaults.BorderWidth);
			}
		}

		/// <summary>
		/// Every bit of part must be present; for PageNumber with a parsed value of
		/// Path|PageNumber, (3 &amp; 2) == 2 gives true.
		/// </summary>
		private bool HasLabelPart(ExpressionInfo label, LabelPart part)
		{
			return (ParseLabel(label) & part) == part;
		}

		private LabelPart ParseLabel(ExpressionInfo labelExpr)
		{
			// A null label or expression is treated as empty text, which parses to LabelPart.None.
			var labelExprStr = labelExpr?.Expression ?? "";

			var labelPartDictionary = new Dictionary<LabelPart, string>
			{
				{LabelPart.LabelPath, Expressions.Path },
				{LabelPart.PageNumber, Expressions.PageNumber },
				{LabelPart.Leaders, Expressions.Leaders },
			};

			// Each expression is tested independently as a plain substring. DocumentMap.Label is
			// not tracked because the builder always emits it.
			var matches = labelPartDictionary
				.Where(match => labelExprStr.Contains(match.Value));

			return matches.Aggregate(LabelPart.None, (current, match) => current | match.Key);
		}

		private void UpdateLabelExpression(LabelPart part, bool value)
		{
			// Starts from the parts found in the computed label. For example, Path|PageNumber with
			// part Leaders and value true becomes all three flags; with value false it would stay
			// Path|PageNumber.
			var partsToUpdate = ParseLabel(ComputedStyle.LabelExpression);

			if(value)
			{
				partsToUpdate |= part;
			}
			else
			{
				partsToUpdate &= (~part);
			}

			UpdateLabelExpression(partsToUpdate);
		}

		/// <summary>
		/// Bit values let several parts be combined and tested with &amp; and |.
		/// </summary>
		[Flags]
		private enum LabelPart
		{
			None = 0,
			LabelPath = 1,
			PageNumber = 2,
			Leaders = 4
		}

		/// <summary>
		/// Text fragments shared by the parser and the builder; changing one changes both what is
		/// detected and what is written.
		/// </summary>
		private static class Expressions
		{
			public const string Label = "DocumentMap.Label";
			public const string Path = "DocumentMap.Path";
			public const string Leaders = @"Chr(9)";
			public const string PageNumber = "DocumentMap.PageNumber";
		}

		/// <summary>
		/// Writes a fresh label expression: optional Path, then Label, then optional Leaders and
		/// PageNumber, prefixed with "=". All three parts set gives `=DocumentMap.Path &amp; " "
		/// &amp; DocumentMap.Label &amp; Chr(9) &amp; DocumentMap.PageNumber`.
		/// </summary>
		private void UpdateLabelExpression(LabelPart parts)
		{
			var sb = new StringBuilder();
			var partSet = new Predicate<LabelPart>(x => (parts & x) == x);
			var insertExpr = new Action<string>(x => sb.Insert(0, x));
			// The first fragment is appended bare. Later fragments are joined with " & ", preceded
			// by " & " plus the glue whenever the glue is not empty.
			var addExpr = new Action<string, string>((glue, x) => {
				if(sb.Length > 0 && glue.Length > 0)
					sb.Append(" & " + glue);
				if(sb.Length > 0)
					sb.Append(" & ");
				sb.Append(x);
			});

			if(partSet(LabelPart.LabelPath))
				addExpr(@""" """, Expressions.Path);

			// Label is emitted in every case, so even None yields `=DocumentMap.Label`.
			addExpr(@""" """, Expressions.Label);

			if(partSet(LabelPart.Leaders))
				addExpr("", Expressions.Leaders);

			// A quoted-space separator is used only when leaders are absent; with leaders, page
			// number follows them directly.
			if(partSet(LabelPart.PageNumber))
				addExpr(
					partSet(LabelPart.Leaders) ? "" : @""" """,
					Expressions.PageNumber);

			// Prefixing "=" after building turns the joined text into an expression.
			insertExpr("=");
		
			_style.LabelExpression = sb.ToString();
		}

		#endregion

		#region Cache

		private ComputedStyle ComputedStyleForCache
		{
			// Uses _style as both the own and the external style. In this class its members serve
			// only as keys for the shared wrapper cache.
			get { return _computedStyleForCache ?? (_computedStyleForCache = new ComputedStyle(_style, _style, _isLineStyle)); }
		}

		private ComputedStyle _computedStyleForCache;

		private string GetStyleNameForCache()
		{
		    // The parent's name takes precedence over StyleName, so designers sharing a parent or
		    // style name also share cache entries.
		    if (_style.ParentStyle == null)
		        return StyleName.ToString();
		    return _style.ParentStyle.Name;
		}

	    /// <summary>
	    /// Composite cache key made of the style name and a property key. Hash and equality call
	    /// members on both parts, so neither may be null.
	    /// </summary>
	    private sealed class KeyWithStyleName
		{
			private readonly string _styleName;
			private readonly object _key;

			public KeyWithStyleName(string styleName, object key)
			{
				_styleName = styleName;
				_key = key;
			}

			public override int GetHashCode()
			{
				return _styleName.GetHashCode() ^ _key.GetHashCode();
			}

			public override bool Equals(object obj)
			{
				var key = obj as KeyWithStyleName;

				if(key == null)
				{
					return false;
				}

				return _styleName.Equals(key._styleName) && _key.Equals(key._key);
			}
		}

		/// <summary>
		/// Static, so shared by every StyleDesigner; entries created by one designer are returned
		/// to others with the same style name.
		/// </summary>
		private static readonly Dictionary<object, ExpandableStyleDesigner> ExpandablePropertiesChache = new Dictionary<object, ExpandableStyleDesigner>();
		/// <summary>
		/// Per-instance lock object guarding the cache calls made through this designer.
		/// </summary>
		private readonly object _lockObject = new object();

		/// <summary>
		/// Remembers the service seen on the last cache lookup; any different service instance
		/// clears the whole shared cache.
		/// </summary>
		private static IStyleSheetService _lastStyleSheetService;

		private T GetCacheValue<T>(object key, IStyleSheetService styleSheetService) where T : ExpandableStyleDesigner
		{
			lock(_lockObject)
			{
				// Reference comparison, so a null service counts as its own value and switching
				// between null and a service also clears the cache.
				if(!ReferenceEquals(_lastStyleSheetService, styleSheetService))
				{
					ExpandablePropertiesChache.Clear();
					_lastStyleSheetService = styleSheetService;
				}

				var keyWithStyleName = new KeyWithStyleName(GetStyleNameForCache(), key);

				if(ExpandablePropertiesChache.ContainsKey(keyWithStyleName))
				{
					return (T)ExpandablePropertiesChache[keyWithStyleName];
				}

				// The wrapper gets its own clone, so edits inside it do not touch _style until the
				// matching setter copies them back.
				var style = (Style)((ICloneable)_style).Clone();

				// T must have a constructor taking a Style; Activator looks it up at run time.
				var value = (T)Activator.CreateInstance(typeof(T), style);
				value.Site = Site;
				ExpandablePropertiesChache.Add(keyWithStyleName, value);
				return value;
			}
		}

		private void DeleteCacheValue(object key)
		{
			lock(_lockObject)
			{
				var keyWithStyleName = new KeyWithStyleName(GetStyleNameForCache(), key);
				// Deleting a key that is not present does nothing.
				if(!ExpandablePropertiesChache.ContainsKey(keyWithStyleName))
				{
					return;
				}

				ExpandablePropertiesChache.Remove(keyWithStyleName);
			}
		}

		private void DeleteExpandableProperties()
		{
			// Uses the same ComputedStyleForCache keys as the getters, so exactly the entries this
			// designer's style name could have created are removed.
			DeleteCacheValue(ComputedStyleForCache.BackgroundImage);
			DeleteCacheValue(ComputedStyleForCache.Font);
			DeleteCacheValue(ComputedStyleForCache.Padding);
			DeleteCacheValue(ComputedStyleForCache.BorderColor);
			DeleteCacheValue(ComputedStyleForCache.BorderStyle);
			DeleteCacheValue(ComputedStyleForCache.BorderWidth);
		}

		#endregion

		#region Service

		private Style GetExternalStyle()
		{
			// Line styles always use a fresh default line style and never consult the style sheet.
			if(_isLineStyle)
			{
				return Style.CreateDefaultStyle(true);
			}

			// Uses the same name rule as GetStyleNameForCache.
			var styleName = _style.ParentStyle != null ? _style.ParentStyle.Name : _style.StyleName.ToString();

			// With no site or service the built-in default style is used.
			if(StyleSheetService == null)
			{
				return Style.DefaultStyle;
			}

			var inheritedStyle = StyleSheetService.GetStyle(styleName);
			return inheritedStyle;
		}

		#endregion

		/// <summary>
		/// Type-descriptor context passed to converters and editors. It resolves the item designer
		/// that owns the style and forwards service requests to that designer's Site; change
		/// notifications are not supported.
		/// </summary>
		internal sealed class StyleTypeDescriptorContext : ITypeDescriptorContext, IServiceProvider
		{
			private readonly ItemDesignerBase _itemDesigner;
			private readonly IContainer _container;
			private readonly PropertyDescriptor _propertyDescriptor;

			public StyleTypeDescriptorContext(IComponent designer, PropertyDescriptor propertyDescriptor)
			{
				if(designer == null)
				{
					throw new ArgumentNullException(nameof(designer));
				}

				_propertyDescriptor = propertyDescriptor;
				// Uses the component directly when it is an ItemDesignerBase. Otherwise it takes a
				// ReportComponentDesigner's StyleDesigner, and if neither applies the designer is
				// null.
				_itemDesigner = designer as ItemDesignerBase ?? GetStyleDesigner(designer);

				// With no resolved designer or no host, Container stays null and a trace message
				// is written. GetService still needs a resolved designer because it dereferences
				// it.
				var designerHost = _itemDesigner?.Site.GetService<IDesignerHost>();
				if(designerHost == null)
				{
					Trace.TraceInformation("Designer host not found. Expected designer host to be available for the StyleTypeDescriptorContext.");
				}
				else
				{
					_container = designerHost.Container;
				}
			}

			public IContainer Container
			{
				get { return _container; }
			}

			public object Instance
			{
				get { return _itemDesigner; }
			}

			public PropertyDescriptor PropertyDescriptor
			{
				get { return _propertyDescriptor; }
			}

			public object GetService(Type serviceType)
			{
				return _itemDesigner.Site.GetService(serviceType);
			}

			/// <summary>
			/// Both change notifications throw, so code using this context must not call them.
			/// </summary>
			public bool OnComponentChanging()
			{
				throw new NotSupportedException();
			}

			public void OnComponentChanged()
			{
				throw new NotSupportedException();
			}

			private static StyleDesigner GetStyleDesigner(IComponent designer)
			{
				var reportComponentDesigner = designer as ReportComponentDesigner;

				if(reportComponentDesigner == null)
				{
					return null;
				}

				return reportComponentDesigner.StyleDesigner;
			}
		}

		/// <summary>
		/// Tries the component's own custom descriptor first, then a ReportComponentDesigner's
		/// shadow properties, then the designer the host registers for the component. Null comes
		/// back when none applies, and the host step requires component.Site to be set.
		/// </summary>
		internal static PropertyDescriptor GetPropertyDescriptor(IComponent component, string propertyName)
		{
			if(component is ICustomTypeDescriptor)
			{
				return (((ICustomTypeDescriptor)component).GetProperties())[propertyName];
			}

			var reportComponentDesigner = component as ReportComponentDesigner;

			if(reportComponentDesigner != null)
			{
				return reportComponentDesigner.ShadowProperties[propertyName];
			}

			var designerHost = component.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;

			if(designerHost == null)
			{
				return null;
			}

			reportComponentDesigner = designerHost?.GetDesigner(component) as ReportComponentDesigner;

			if(reportComponentDesigner != null)
			{
				return reportComponentDesigner.ShadowProperties[propertyName];
			}

			return null;
		}

		#endregion
	}
}
