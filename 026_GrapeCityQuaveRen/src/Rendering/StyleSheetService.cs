/*
 * Loads a report's style sheet on first use and turns its styles into flattened copies, where
 * every property marked as inherited is filled in from the parent chain, ending at the default
 * style. The sheet's location comes from the report's source and its value expression, which may
 * be evaluated. StyleSheetLocator reads the sheet from an embedded text or an external resource.
 * Named and heading-level lookups go through GetEvaluatedStyle, which calls EvaluateStyle and
 * SetInheritedProperties once per style and caches the result. ResetCache clears the sheet and
 * both caches, so the next access loads the sheet again.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Rendering
{
	/// <summary>
	/// Provides a set of properties that returns a report's style sheet and styles.
	/// </summary>
	public class StyleSheetService: IStyleSheetService
	{
		#region Fields

		/// <summary>
		/// Cache of evaluated styles keyed by heading level. Only found styles are stored, so a
		/// level with no matching style is searched again on every call.
		/// </summary>
		private readonly Hashtable _levelsStyle = new Hashtable();
		/// <summary>
		/// Maps each style taken from the sheet to its flattened copy, which has ParentStyle
		/// cleared. Parents are added before their children.
		/// </summary>
		private readonly Dictionary<Style, Style> _evaluatedStyles = new Dictionary<Style, Style>();
		private readonly Report _report;
		private readonly IExpressionEvaluatorService _expressionEvaluatorService;
		private readonly StyleSheetLocator _styleSheetLocator;
		private StyleSheet _styleSheet;
		#endregion

		#region Properties

		/// <summary>
		/// Gets the expression evaluator service. This service is responsible for converting expressions to an object
		/// </summary>
		protected virtual IExpressionEvaluatorService ExpressionEvaluatorService
		{
			get
			{
				return _expressionEvaluatorService;
			}
		}

		/// <summary>
		/// Gets or sets the report's style sheet.
		/// </summary>
		protected StyleSheet StyleSheet
		{
			// LoadStyleSheet never returns null because it falls back to an empty StyleSheet, so
			// the load runs once until ResetCache sets the field back to null.
			get { return _styleSheet ?? (_styleSheet = LoadStyleSheet()); }
			set { _styleSheet = value; }
		}

		private StyleSheet LoadStyleSheet()
		{
			var source = _report.StyleSheetSource;
			var value = _report.StyleSheetValue;
			// With an evaluator, the expression's result is used as text, and a null result
			// becomes "". Without one, the raw expression text is used unless it equals the
			// empty-string expression. An empty location makes the locator return null, which
			// yields an empty sheet.
			string styleSheetLocationValue = ExpressionEvaluatorService != null
				? (ExpressionEvaluatorService.Evaluate(value) ?? String.Empty).ToString()
				: (value != ExpressionInfo.FromString(String.Empty) ? value.ToString() : String.Empty);
			return _styleSheetLocator.GetStyleSheet(source, styleSheetLocationValue) ?? new StyleSheet();
		}

		/// <summary>
		/// Gets the evaluated styles cache.
		/// </summary>
		protected Dictionary<Style, Style> EvaluatedStyles
		{
			get { return _evaluatedStyles; }
		}


		#endregion

		#region Constructor

		/// <summary>
		/// Creates an instance of StyleSheetService.
		/// </summary>
		/// <param name="report">Reference to a report</param>
		/// <param name="resourceLocator">Report resource locator.</param>
		/// <param name="serviceProvider">System.IServiceProvider implementation.</param>
		/// <param name="expressionEvaluatorService">Expression evaluator.</param>
		public StyleSheetService(Report report, ResourceLocator resourceLocator, IServiceProvider serviceProvider, IExpressionEvaluatorService expressionEvaluatorService = null )
		{
			// The report is required because both the loader and the locator read from it. The
			// evaluator may be null, which changes how LoadStyleSheet reads the location.
			if (report == null)
				throw new ArgumentNullException(nameof(report));

			_report = report;
			_expressionEvaluatorService = expressionEvaluatorService;
			_styleSheetLocator = new StyleSheetLocator(_report, resourceLocator, serviceProvider);
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Gets a report's style sheet.
		/// </summary>
		StyleSheet IStyleSheetService.StyleSheet
		{
			get { return StyleSheet; }
		}

		/// <summary>
		/// Gets an evaluated report style.
		/// </summary>
		/// <param name="styleName">Style name</param>
		Style IStyleSheetService.GetStyle(string styleName)
		{
			// Takes the first style whose name is exactly equal, using case-sensitive string
			// equality. An unknown name gives Style.DefaultStyle, and a found name gives a fresh
			// clone of the evaluated style.
			Style style = StyleSheet.FirstOrDefault(x => x.Name == styleName);
			if (style == null)
				return Style.DefaultStyle;

			return GetEvaluatedStyle(style) ?? Style.DefaultStyle;
		}

		/// <summary>
		/// Gets an evaluated report style.
		/// </summary>
		/// <param name="level">Header level</param>
		Style IStyleSheetService.GetStyle(int level)
		{
			if (_levelsStyle.ContainsKey(level))
			{
				// This returns the cached instance itself, whereas a first lookup returns the
				// clone that was stored here. The null check is a guard, because only non-null
				// values are ever stored.
				return ((Style)_levelsStyle[level] ?? Style.DefaultStyle);
			}

			// Compares text forms, so a level of 2 becomes "2" and matches a style whose
			// HeadingLevel expression prints as "2". The first match in sheet order wins.
			string headingValue = level.ToString(CultureInfo.InvariantCulture);
			Style st = StyleSheet.FirstOrDefault(x => x.HeadingLevel.ToString() == headingValue);
			var evalSt = st == null ? null : GetEvaluatedStyle(st);

			if (evalSt != null)
			{
				_levelsStyle[level] = evalSt;
			}

			return evalSt ?? Style.DefaultStyle;
		}

		/// <summary>
		/// Evaluates the style on the first request, then hands out a clone so callers can change
		/// it without altering the cached copy.
		/// </summary>
		private Style GetEvaluatedStyle(Style style)
		{
			if (!_evaluatedStyles.ContainsKey(style))
			{
				EvaluateStyle(style);
			}
			return ((Style)((ICloneable)_evaluatedStyles[style]).Clone());
		}

		#endregion

		/// <summary>
		/// Resets the service cache (ee, the evaluated styles and the style sheet cache).
		/// </summary>
		protected void ResetCache()
		{
			// Going through the property leaves the field null, so the next StyleSheet read runs
			// LoadStyleSheet again.
			StyleSheet = null;
			_levelsStyle.Clear();
			_evaluatedStyles.Clear();
		}

		/// <summary>
		/// Flattens one style. The parent is evaluated first, recursively, so its cached entry
		/// already holds resolved values. For a chain A → B → C, C is cached first, then B with C's
		/// values filled in, then A with B's.
		/// </summary>
		private void EvaluateStyle(Style style)
		{
			var result = (Style)((ICloneable)style).Clone();
			// The parent's values are copied into the result, so the cached copy no longer needs
			// its parent link.
			result.ParentStyle = null;
			//if there's a parent style then evaluate it and cache if needed
			Style parentStyle;
			if (style.ParentStyle != null)
			{
				if (!_evaluatedStyles.ContainsKey(style.ParentStyle))
					EvaluateStyle(style.ParentStyle);
				parentStyle = _evaluatedStyles[style.ParentStyle];
			}
			else
			{
				// A style without a parent inherits from the default style.
				parentStyle = Style.DefaultStyle;
			}
			SetInheritedProperties(result, parentStyle);
			// Add would throw on a duplicate key. Callers only get here after checking that the
			// style is absent, and a parent is always added before its child.
			_evaluatedStyles.Add(style, result);
		}

		/// <summary>
		/// According to Style Sheet Standard, "8. Specifying inheritance"
		/// "Starting at the top (most base) style definition in the
		///	chain, move down through the hierarchy of style definitions.
		///	The specific value for each style property is then inherited
		///	down into the more refined style definitions, unless that
		///	style property is explicitly redefined."
		/// </summary>
		private void SetInheritedProperties(Style style, Style parentStyle)
		{
			// Each property still marked as inherited takes the parent's value. The parent is
			// already flattened, so copying one level is enough. For example, if a grandparent has
			// FontSize 12pt and both parent and child inherit it, the parent resolves to 12pt
			// first and the child then copies 12pt.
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

			// The image source is an enum, so inheritance is detected by comparing it with
			// ImageSource.Inherited rather than by IsInheritedValue.
			if (style.BackgroundImage.Source == ImageSource.Inherited)
				style.BackgroundImage.Source = parentStyle.BackgroundImage.Source;

			if (style.BackgroundImage.Value.IsInheritedValue())
				style.BackgroundImage.Value = parentStyle.BackgroundImage.Value;

			if (style.BackgroundImage.MIMEType.IsInheritedValue())
				style.BackgroundImage.MIMEType = parentStyle.BackgroundImage.MIMEType;

			if (style.BackgroundImage.BackgroundRepeat.IsInheritedValue())
				style.BackgroundImage.BackgroundRepeat = parentStyle.BackgroundImage.BackgroundRepeat;

			// Border Default and each side are resolved separately. A side marked as inherited
			// takes the parent's same side, not this style's Default.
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
		}

		/// <summary>
		/// Turns a style sheet source and a location string into a parsed StyleSheet, or null when
		/// nothing is found.
		/// </summary>
		internal sealed class StyleSheetLocator
		{
			private readonly ResourceLocator _resourceLocator;
			private readonly Report _report;
			private readonly IServiceProvider _serviceProvider;

			public StyleSheetLocator(Report report, ResourceLocator resourceLocator, IServiceProvider serviceProvider = null)
			{
				_report = report;
				_resourceLocator = resourceLocator;
				_serviceProvider = serviceProvider;
			}

			public StyleSheet GetStyleSheet(StyleSheetSource source, string value)
			{
				Stream styleStream = null;
				// An empty location, or a source other than Embedded or External, leaves the
				// stream null.
				if (!string.IsNullOrEmpty(value))
				{
					switch (source)
					{
						case StyleSheetSource.Embedded:
							var embeddedStyleSheets = _report.EmbeddedStyleSheets;
							// Embedded sheets are matched by name without regard to case. A null
							// collection yields no match.
							var embeddedSS = embeddedStyleSheets?.FirstOrDefault(x =>
								string.Compare(x.Name, value, StringComparison.InvariantCultureIgnoreCase) == 0);
							// The embedded sheet's text is encoded as UTF-16 bytes before
							// StyleSheet.Load parses it.
							styleStream = embeddedSS != null ? new MemoryStream(Encoding.Unicode.GetBytes(embeddedSS.Data)) : null;
							break;
						case StyleSheetSource.External:
							var ri = new ResourceInfo(value, ResourceType.Other);
							// The location string is treated as a resource name of type Other and
							// resolved through the resource locator with the service provider.
							var resource = _resourceLocator.GetResource(ri, _serviceProvider);
							styleStream = resource.Value;
							break;
					}
				}

				// A null result makes LoadStyleSheet fall back to an empty sheet.
				return styleStream == null ? null : StyleSheet.Load(styleStream);
			}
		}
	}
}
