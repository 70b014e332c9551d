/*
 * Resolves named and heading-level styles from a report's style sheet into flattened styles whose
 * inherited properties are filled in. The sheet is loaded lazily on first use. The report's source
 * kind and its style-sheet expression value go to the nested locator, which reads an embedded
 * sheet's text or an external resource stream; when nothing is found, an empty StyleSheet is used.
 * Both GetStyle overloads find a sheet style and pass it through GetEvaluatedStyle, which
 * evaluates parents first and caches the flattened results. Callers get a clone of the cached
 * entry. ResetCache drops the sheet and both caches, so the next access reloads everything.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.QuaveRen.Extensibility;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering
{
	internal class StyleSheetService : IStyleSheetService
	{
		private readonly PageReport _pageReport;
		private readonly IExpressionEvaluatorService _expressionEvaluatorService;
		private readonly StyleSheetLocator _styleSheetLocator;
		/// <summary>
		/// Maps a heading level to the evaluated style found for it. A level is stored only when a
		/// style matched, so a level with no match is searched again on every call. A hit returns
		/// the stored instance itself, not a new clone.
		/// </summary>
		private readonly Hashtable _levelsStyle = new Hashtable();
		/// <summary>
		/// Keyed by the original sheet style. Each value is a flattened copy with ParentStyle
		/// cleared and all inherited properties resolved.
		/// </summary>
		private readonly Dictionary<Style, Style> _evaluatedStyles = new Dictionary<Style, Style>();
		/// <summary>
		/// Null means not loaded yet; the StyleSheet property loads it on demand.
		/// </summary>
		private StyleSheet _styleSheet;

		protected virtual IExpressionEvaluatorService ExpressionEvaluatorService
		{
			get { return _expressionEvaluatorService; }
		}

		protected StyleSheet StyleSheet
		{
			// The first read calls LoadStyleSheet. After ResetCache, or after null is assigned,
			// the next read loads it again.
			get { return _styleSheet ?? (_styleSheet = LoadStyleSheet()); }
			set { _styleSheet = value; }
		}

		private StyleSheet LoadStyleSheet()
		{
			var source = _pageReport.Report.StyleSheetSource;
			var loader = _pageReport.Report.StyleSheetValue;
			// With an evaluator, the expression is evaluated and a null result becomes an empty
			// string. Without one, the expression text is used unless it equals the empty-string
			// expression. An empty value makes the locator return null.
			var value = ExpressionEvaluatorService != null ? (ExpressionEvaluatorService.Evaluate(loader) ?? string.Empty).ToString() : loader != ExpressionInfo.FromString(string.Empty) ? loader.ToString() : string.Empty;
			// The result is never null: when nothing is located, an empty sheet is used instead.
			return _styleSheetLocator.GetStyleSheet(source, value) ?? new StyleSheet();
		}

		protected PageReport PageReport
		{
			get { return _pageReport; }
		}

		protected Dictionary<Style, Style> EvaluatedStyles
		{
			get { return _evaluatedStyles; }
		}

		/// <summary>
		/// The service provider is used only by the locator to resolve external resources. The
		/// evaluator is optional and changes how LoadStyleSheet reads the sheet value.
		/// </summary>
		public StyleSheetService(PageReport pageReport, IServiceProvider serviceProvider, IExpressionEvaluatorService expressionEvaluatorService = null)
		{
			if (pageReport == null)
				throw new ArgumentNullException("pageReport");
			_pageReport = pageReport;
			_expressionEvaluatorService = expressionEvaluatorService;
			_styleSheetLocator = new StyleSheetLocator(pageReport, serviceProvider);
		}

		StyleSheet IStyleSheetService.StyleSheet
		{
			get { return StyleSheet; }
		}

		Style IStyleSheetService.GetStyle(string styleName)
		{
			// Takes the first style whose Name equals styleName under ordinal, case-sensitive
			// comparison. An unknown name yields the default style.
			var result = StyleSheet.FirstOrDefault(x => x.Name == styleName);
			if (result == null)
				return Style.DefaultStyle;
			return GetEvaluatedStyle(result) ?? Style.DefaultStyle;
		}

		Style IStyleSheetService.GetStyle(int level)
		{
			if (_levelsStyle.ContainsKey(level))
				return (Style) _levelsStyle[level] ?? Style.DefaultStyle;

			// A level matches a style whose HeadingLevel prints as the invariant decimal text. For
			// example, level 2 matches a HeadingLevel of "2", and the first such style wins.
			var headingValue = level.ToString(CultureInfo.InvariantCulture);
			var headingStyle = StyleSheet.FirstOrDefault(x => x.HeadingLevel.ToString() == headingValue);
			var evaledHeadingStyle = headingStyle == null ? null : GetEvaluatedStyle(headingStyle);

			if (evaledHeadingStyle != null)
				_levelsStyle[level] = evaledHeadingStyle;

			return evaledHeadingStyle ?? Style.DefaultStyle;
		}

		private Style GetEvaluatedStyle(Style style)
		{
			// On a miss, EvaluateStyle fills the cache for this style and for any of its ancestors
			// not yet evaluated.
			if (!_evaluatedStyles.ContainsKey(style))
				EvaluateStyle(style);
			var result = _evaluatedStyles[style];
			// Returns a clone, while the cached entry stays as the parent source for later
			// evaluations.
			return (Style) result.Clone();
		}

		/// <summary>
		/// Lets derived types discard the loaded sheet and every cached result, so the next lookup
		/// starts from a fresh load.
		/// </summary>
		protected void ResetCache()
		{
			_styleSheet = null;
			_levelsStyle.Clear();
			_evaluatedStyles.Clear();
		}

		/// <summary>
		/// Works on a clone so the sheet's own style is left unchanged. Parents are evaluated
		/// before children, so each parent entry is already flattened. For example, with A whose
		/// parent is B, and B with no parent, B is resolved against the default style and cached
		/// first. A then copies its inherited values from B, which also passes on anything B took
		/// from the default.
		/// </summary>
		private void EvaluateStyle(Style style)
		{
			var evaluated = (Style) style.Clone();
			// The flattened copy carries every resolved value itself, so it needs no parent link.
			evaluated.ParentStyle = null;
			Style parentStyle;
			if (style.ParentStyle != null)
			{
				if (!_evaluatedStyles.ContainsKey(style.ParentStyle))
					EvaluateStyle(style.ParentStyle);
				parentStyle = _evaluatedStyles[style.ParentStyle];
			}
			else
				parentStyle = Style.DefaultStyle;

			// The parent has already been flattened, so a single copy step per property is enough
			// to inherit through every ancestor level.
			SetInheritedProperties(evaluated, parentStyle);
			_evaluatedStyles.Add(style, evaluated);
		}

		/// <summary>
		/// Each property still marked as inherited takes the parent's value, and values set
		/// explicitly on the style are kept. Nested objects such as the background image and border
		/// sides are handled field by field, not replaced as a whole.
		/// </summary>
		private void SetInheritedProperties(Style style, Style parentStyle)
		{
			#region Style
			if (style.BackgroundColor.IsInheritedValue())
				style.BackgroundColor = parentStyle.BackgroundColor;
			if (style.BackgroundGradientType.IsInheritedValue())
				style.BackgroundGradientType = parentStyle.BackgroundGradientType;
			if (style.BackgroundGradientEndColor.IsInheritedValue())
				style.BackgroundGradientEndColor = parentStyle.BackgroundGradientEndColor;
			if (style.BackgroundHatchType.IsInheritedValue())
				style.BackgroundHatchType = parentStyle.BackgroundHatchType;
			if (style.ShadowOffset.IsInheritedValue())
				style.ShadowOffset = parentStyle.ShadowOffset;
			if (style.FontStyle.IsInheritedValue())
				style.FontStyle = parentStyle.FontStyle;
			if (style.FontFamily.IsInheritedValue())
				style.FontFamily = parentStyle.FontFamily;
			if (style.FontSize.IsInheritedValue())
				style.FontSize = parentStyle.FontSize;
			if (style.FontWeight.IsInheritedValue())
				style.FontWeight = parentStyle.FontWeight;
			if (style.Format.IsInheritedValue())
				style.Format = parentStyle.Format;
			if (style.TextDecoration.IsInheritedValue())
				style.TextDecoration = parentStyle.TextDecoration;
			if (style.TextAlign.IsInheritedValue())
				style.TextAlign = parentStyle.TextAlign;
			if (style.VerticalAlign.IsInheritedValue())
				style.VerticalAlign = parentStyle.VerticalAlign;
			if (style.Color.IsInheritedValue())
				style.Color = parentStyle.Color;
			if (style.PaddingLeft.IsInheritedValue())
				style.PaddingLeft = parentStyle.PaddingLeft;
			if (style.PaddingTop.IsInheritedValue())
				style.PaddingTop = parentStyle.PaddingTop;
			if (style.PaddingRight.IsInheritedValue())
				style.PaddingRight = parentStyle.PaddingRight;
			if (style.PaddingBottom.IsInheritedValue())
				style.PaddingBottom = parentStyle.PaddingBottom;
			if (style.Direction.IsInheritedValue())
				style.Direction = parentStyle.Direction;
			if (style.WrapMode.IsInheritedValue())
				style.WrapMode = parentStyle.WrapMode;
			if (style.WritingMode.IsInheritedValue())
				style.WritingMode = parentStyle.WritingMode;
			if (style.Language.IsInheritedValue())
				style.Language = parentStyle.Language;
			if (style.UnicodeBiDi.IsInheritedValue())
				style.UnicodeBiDi = parentStyle.UnicodeBiDi;
			if (style.Calendar.IsInheritedValue())
				style.Calendar = parentStyle.Calendar;
			if (style.NumeralLanguage.IsInheritedValue())
				style.NumeralLanguage = parentStyle.NumeralLanguage;
			if (style.NumeralVariant.IsInheritedValue())
				style.NumeralVariant = parentStyle.NumeralVariant;
			if (style.LineSpacing.IsInheritedValue())
				style.LineSpacing = parentStyle.LineSpacing;
			if (style.CharacterSpacing.IsInheritedValue())
				style.CharacterSpacing = parentStyle.CharacterSpacing;
			if (style.TextJustify.IsInheritedValue())
				style.TextJustify = parentStyle.TextJustify;
			if (style.LineHeight.IsInheritedValue())
				style.LineHeight = parentStyle.LineHeight;
			if (style.HeadingLevel.IsInheritedValue())
				style.HeadingLevel = parentStyle.HeadingLevel;
			if (style.ShrinkToFit.IsInheritedValue())
				style.ShrinkToFit = parentStyle.ShrinkToFit;
			if (style.MinCondenseRate.IsInheritedValue())
				style.MinCondenseRate = parentStyle.MinCondenseRate;
			if (style.Angle.IsInheritedValue())
				style.Angle = parentStyle.Angle;
			if (style.NumberingStyle.IsInheritedValue())
				style.NumberingStyle = parentStyle.NumberingStyle;
			if (style.MaxLevel.IsInheritedValue())
				style.MaxLevel = parentStyle.MaxLevel;
			if (style.LabelExpression.IsInheritedValue())
				style.LabelExpression = parentStyle.LabelExpression;
			if (style.LeadingChar.IsInheritedValue())
				style.LeadingChar = parentStyle.LeadingChar;
			if (style.TextIndent.IsInheritedValue())
				style.TextIndent = parentStyle.TextIndent;
			#endregion Style

			#region BackgroundImage
			// Source uses no inherited check; a source of Embedded is the case that gets replaced
			// by the parent's source.
			if (style.BackgroundImage.Source == Extensibility.Rendering.Components.ImageSource.Embedded)
				style.BackgroundImage.Source = parentStyle.BackgroundImage.Source;
			if (style.BackgroundImage.Value.IsInheritedValue())
				style.BackgroundImage.Value = parentStyle.BackgroundImage.Value;
			if (style.BackgroundImage.MIMEType.IsInheritedValue())
				style.BackgroundImage.MIMEType = parentStyle.BackgroundImage.MIMEType;
			if (style.BackgroundImage.BackgroundRepeat.IsInheritedValue())
				style.BackgroundImage.BackgroundRepeat = parentStyle.BackgroundImage.BackgroundRepeat;
			#endregion BackgroundImage

			#region BorderColor
			// Each side and the Default entry inherit independently. A style can set only Left and
			// still inherit Top, Right, Bottom and Default.
			if (style.BorderColor.Default.IsInheritedValue())
				style.BorderColor.Default = parentStyle.BorderColor.Default;
			if (style.BorderColor.Left.IsInheritedValue())
				style.BorderColor.Left = parentStyle.BorderColor.Left;
			if (style.BorderColor.Right.IsInheritedValue())
				style.BorderColor.Right = parentStyle.BorderColor.Right;
			if (style.BorderColor.Top.IsInheritedValue())
				style.BorderColor.Top = parentStyle.BorderColor.Top;
			if (style.BorderColor.Bottom.IsInheritedValue())
				style.BorderColor.Bottom = parentStyle.BorderColor.Bottom;
			#endregion Border

			#region BorderStyle
			if (style.BorderStyle.Default.IsInheritedValue())
				style.BorderStyle.Default = parentStyle.BorderStyle.Default;
			if (style.BorderStyle.Left.IsInheritedValue())
				style.BorderStyle.Left = parentStyle.BorderStyle.Left;
			if (style.BorderStyle.Right.IsInheritedValue())
				style.BorderStyle.Right = parentStyle.BorderStyle.Right;
			if (style.BorderStyle.Top.IsInheritedValue())
				style.BorderStyle.Top = parentStyle.BorderStyle.Top;
			if (style.BorderStyle.Bottom.IsInheritedValue())
				style.BorderStyle.Bottom = parentStyle.BorderStyle.Bottom;
			#endregion Border

			#region BorderWidth
			if (style.BorderWidth.Default.IsInheritedValue())
				style.BorderWidth.Default = parentStyle.BorderWidth.Default;
			if (style.BorderWidth.Left.IsInheritedValue())
				style.BorderWidth.Left = parentStyle.BorderWidth.Left;
			if (style.BorderWidth.Right.IsInheritedValue())
				style.BorderWidth.Right = parentStyle.BorderWidth.Right;
			if (style.BorderWidth.Top.IsInheritedValue())
				style.BorderWidth.Top = parentStyle.BorderWidth.Top;
			if (style.BorderWidth.Bottom.IsInheritedValue())
				style.BorderWidth.Bottom = parentStyle.BorderWidth.Bottom;
			#endregion BorderWidth
		}

		/// <summary>
		/// Turns a source kind and a name or location into a parsed StyleSheet. It returns null
		/// when there is nothing to read.
		/// </summary>
		internal sealed class StyleSheetLocator
		{
			private readonly PageReport _pageReport;
			private readonly IServiceProvider _serviceProvider;

			public StyleSheetLocator(PageReport pageReport, IServiceProvider serviceProvider = null)
			{
				_pageReport = pageReport;
				_serviceProvider = serviceProvider;
			}

			/// <summary>
			/// A null or empty value returns null without consulting either source. A source kind
			/// other than Embedded or External also leaves the content null.
			/// </summary>
			public StyleSheet GetStyleSheet(StyleSheetSource source, string value)
			{
				Stream content = null;
				if (!string.IsNullOrEmpty(value))
				{
					switch (source)
					{
						case StyleSheetSource.Embedded:
							var embeddedSources = _pageReport.Report.EmbeddedStyleSheets;
							// Embedded sheet names match case-insensitively under the invariant
							// culture. A null embedded collection simply yields no match.
							var embeddedStyleSheet = embeddedSources?.FirstOrDefault(x => string.Compare(x.Name, value, true, CultureInfo.InvariantCulture) == 0);
							// The sheet's text is encoded as UTF-16 bytes into a memory stream,
							// which is then passed to StyleSheet.Load.
							content = embeddedStyleSheet != null ? new MemoryStream(Encoding.Unicode.GetBytes(embeddedStyleSheet.Data)) : null;
							break;
						case StyleSheetSource.External:
							// For an external sheet, the value is the resource location, resolved
							// through the report's resource locator with the optional service
							// provider.
							var info = new ResourceInfo(value);
							var resource = _pageReport.ResourceLocator.GetResource(info, _serviceProvider);
							content = resource.Value;
							break;
					}
				}

				return content == null ? null : StyleSheet.Load(content);
			}
		}
	}
}
