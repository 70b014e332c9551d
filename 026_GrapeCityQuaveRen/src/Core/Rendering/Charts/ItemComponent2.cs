/*
 * Compiles the common properties of a report item (bookmark, tooltip, label, hidden flag, style,
 * action) into evaluators once, and resolves the item's size from the report layout. Values that
 * depend on a data scope are read later by invoking those evaluators with that scope.
 * ItemComponent2 is the shared base: its constructor compiles the expressions and builds or
 * accepts a StyleProgram. It also marks the program non-static, or as needing rendering services,
 * when the style or action requires it. ProgramBase2 adds data-region strings, and ScopedStyle
 * binds one StyleProgram to one data scope, overriding a few properties when the style is
 * condensed.
 */
using System;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using static GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Components;
using Line = GrapeCity.QuaveRen.PageReportModel.Line;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// Generic base for compiled report item programs; T0 is the concrete report item type, exposed
	/// unchanged through Definition. Every property below is assigned only in the constructor,
	/// since all setters are private.
	/// </summary>
	internal class ItemComponent2<T0> : ProgramBase, IReportItemProgram<T0>, IProgram where T0 : ReportItem
	{
		private T0 definition;
		private EvalFunc<string> bookmark;
		private EvalFunc<string> toolTip;
		private EvalFunc<string> label;
		private EvalFunc<bool> hidden;
		private StyleProgram style;
		private ActionProgram action;
		private Length width;
		private Length height;
		private bool isHostedInFixedPage;
		private bool isDelayedHidden;
		private bool isDynamicallyHidden;
		private TargetDeviceKind targetDevice;

		public T0 Definition
		{
			get
			{
				return this.definition;
			}
			private set
			{
				this.definition = value;
			}
		}

		public EvalFunc<string> Bookmark
		{
			get
			{
				return this.bookmark;
			}
			private set
			{
				this.bookmark = value;
			}
		}

		public EvalFunc<string> ToolTip
		{
			get
			{
				return this.toolTip;
			}
			private set
			{
				this.toolTip = value;
			}
		}

		public EvalFunc<string> Label
		{
			get
			{
				return this.label;
			}
			private set
			{
				this.label = value;
			}
		}

		public EvalFunc<bool> Hidden
		{
			get
			{
				return this.hidden;
			}
			private set
			{
				this.hidden = value;
			}
		}

		public StyleProgram Style
		{
			get
			{
				return this.style;
			}
			private set
			{
				this.style = value;
			}
		}

		public ActionProgram Action
		{
			get
			{
				return this.action;
			}
			private set
			{
				this.action = value;
			}
		}

		public Length Width
		{
			get
			{
				return this.width;
			}
			private set
			{
				this.width = value;
			}
		}

		public Length Height
		{
			get
			{
				return this.height;
			}
			private set
			{
				this.height = value;
			}
		}

		public bool IsHostedInFixedPage
		{
			get
			{
				return this.isHostedInFixedPage;
			}
			private set
			{
				this.isHostedInFixedPage = value;
			}
		}

		public bool IsDelayedHidden
		{
			get
			{
				return this.isDelayedHidden;
			}
			private set
			{
				this.isDelayedHidden = value;
			}
		}

		public bool IsDynamicallyHidden
		{
			get
			{
				return this.isDynamicallyHidden;
			}
			private set
			{
				this.isDynamicallyHidden = value;
			}
		}

		public TargetDeviceKind TargetDevice
		{
			get
			{
				return this.targetDevice;
			}
			private set
			{
				this.targetDevice = value;
			}
		}

		/// <summary>
		/// When a style argument is given it is used as is and MakeStyle is not called; otherwise
		/// the style is built from the item's own Style.
		/// </summary>
		public ItemComponent2(IProgramServices services, T0 item, Content dataContent, StyleProgram style = null) : base(services, dataContent)
		{
			this.Definition = item;
			// Bookmark, tooltip and label compile to string evaluators whose default is an empty
			// string.
			this.Bookmark = this.CompileExpression<string>(item.Bookmark, string.Empty, false, null);
			this.ToolTip = this.CompileExpression<string>(item.ToolTip, string.Empty, false, null);
			this.Label = this.CompileExpression<string>(item.Label, string.Empty, false, null);
			// Without a Visibility element there is no hidden expression, so Hidden compiles from
			// null and takes its false default.
			GrapeCity.Enterprise.Data.Expressions.ExpressionInfo expressionInfo = ((item.Visibility == null) ? null : item.Visibility.Hidden);
			this.Hidden = this.CompileExpression<bool>(expressionInfo, false, false, null);
			this.IsDelayedHidden = expressionInfo.IsDelayedContentExpression();
			// This also looks at ancestors, so an item with constant visibility inside a container
			// whose visibility is an expression still counts as dynamically hidden.
			this.IsDynamicallyHidden = ItemComponent2<T0>.HasDynamicVisibility(item);
			this.TargetDevice = RomUtils.GetTargetDevice(item);
			// Lines pass isLine to the stylesheet lookup. MakeStyle can return null when the style
			// name is dynamic, which is why the checks below guard against a null Style.
			this.Style = style ?? this.MakeStyle(item.Style, dataContent, item is Line);
			// An empty action yields no ActionProgram, leaving Action null.
			this.Action = (ActionExtensions.IsEmpty(item.Action) ? null : new ActionProgram(this, item.Action));
			// These flags move only one way here: a non-static style or action clears IsStatic,
			// and a style needing rendering services sets RequiresRenderingServices. A static
			// style leaves the values from ProgramBase untouched.
			if (this.Style != null)
			{
				if (!this.Style.IsStatic)
				{
					this.IsStatic = false;
				}
				if (this.Style.RequiresRenderingServices)
				{
					this.RequiresRenderingServices = true;
				}
			}
			if (this.Action != null && !this.Action.IsStatic)
			{
				this.IsStatic = false;
			}
			// Only a direct Page parent counts; a Page further up the container chain does not.
			this.IsHostedInFixedPage = item.Parent is Page;
			// Size is resolved last, against services.Report, so an undefined Width or Height is
			// filled from the report layout where one of the layout rules applies.
			this.Width = ItemComponent2<T0>.ResolveWidth(item, services.Report);
			this.Height = ItemComponent2<T0>.ResolveHeight(item, services.Report);
		}

		/// <summary>
		/// Returns null when a stylesheet service reports a dynamic style name, so no merge is
		/// attempted. Otherwise the external style is looked up, with its expressions evaluated as
		/// constants and turned into strings, and merged with the item's own style. itemStyle is
		/// passed by ref, so the service can replace it before the merge. Without a stylesheet
		/// service the item style is merged with null.
		/// </summary>
		public StyleProgram MakeStyle(Style itemStyle, Content dataContent, bool isLine = false)
		{
			IStyleSheetService styleSheetService = this.Services.StyleSheetService;
			if (styleSheetService != null && styleSheetService.StyleHasDynamicStyleName(itemStyle))
			{
				return null;
			}
			Style style = ((styleSheetService != null) ? styleSheetService.GetExternalStyle(ref itemStyle, (GrapeCity.Enterprise.Data.Expressions.ExpressionInfo x) => this.Services.ConstEvaluator.Evaluate(x).ToString(), true, isLine) : null);
			return new StyleProgram(this.Services, GrapeCity.QuaveRen.PageReportModel.Style.Merge(itemStyle, style), dataContent);
		}

		/// <summary>
		/// True when the item's own Hidden expression is not constant. Otherwise the search climbs
		/// to the nearest ancestor that is a ReportItem and repeats the test there, skipping
		/// containers that are not report items. Example: a textbox with constant visibility inside
		/// a rectangle whose Hidden is an expression gives true.
		/// </summary>
		private static bool HasDynamicVisibility(ReportItem item)
		{
			if (item.Visibility != null && item.Visibility.Hidden != null && !item.Visibility.Hidden.IsConstant)
			{
				return true;
			}
			// The loop stops at the first ReportItem ancestor; the recursive call continues the
			// walk from there.
			for (IReportComponentContainer container = item.Parent; container != null; container = container.Parent)
			{
				ReportItem parentItem = container as ReportItem;
				if (parentItem != null)
				{
					return ItemComponent2<T0>.HasDynamicVisibility(parentItem);
				}
			}
			return false;
		}

		/// <summary>
		/// A defined Width is returned unchanged. An undefined one becomes zero for lines. For
		/// items directly in the body or a page header or footer, it is the report width minus the
		/// item's Left, less both margins for a FixedPage. Example: report width 8in and Left 1in
		/// give 7in, and with 1in margins on each side a FixedPage gets 5in. Any other parent
		/// returns the undefined Width.
		/// </summary>
		private static Length ResolveWidth(ReportItem item, Extensibility.Rendering.Components.IReport report)
		{
			Length result = item.Width;
			if (!result.IsUndefined)
			{
				return result;
			}
			result = Length.Zero;
			if (item is Line)
			{
				return result;
			}
			if (item.Parent is Body || item.Parent is PageHeaderFooter)
			{
				result = report.Width - item.Left;
				if (item is PageReportModel.FixedPage)
				{
					result -= report.LeftMargin + report.RightMargin;
				}
				return result;
			}
			if (item.Parent is ReportItem)
			{
				// Nested undefined items each subtract their own Left from what the parent
				// resolves to, so the width shrinks by every offset along the chain.
				return ItemComponent2<T0>.ResolveWidth((ReportItem)item.Parent, report) - item.Left;
			}
			return item.Width;
		}

		/// <summary>
		/// Mirrors ResolveWidth, but the body-level case starts from report.Body.Height rather than
		/// a report height, and uses Top with the top and bottom margins. Example: body height 10in
		/// and Top 2in give 8in; a FixedPage with 0.5in margins gets 7in.
		/// </summary>
		private static Length ResolveHeight(ReportItem item, Extensibility.Rendering.Components.IReport report)
		{
			Length result = item.Height;
			if (!result.IsUndefined)
			{
				return result;
			}
			result = Length.Zero;
			if (item is Line)
			{
				return result;
			}
			if (item.Parent is Body || item.Parent is PageHeaderFooter)
			{
				result = report.Body.Height - item.Top;
				if (item is PageReportModel.FixedPage)
				{
					result -= report.TopMargin + report.BottomMargin;
				}
				return result;
			}
			if (item.Parent is ReportItem)
			{
				return ItemComponent2<T0>.ResolveHeight((ReportItem)item.Parent, report) - item.Top;
			}
			return item.Height;
		}
	}

	/// <summary>
	/// Program for data regions: compiles NoRows and PageName on top of the item properties, and
	/// always lets the base build the style because it passes null.
	/// </summary>
	internal class ProgramBase2<T0> : ItemComponent2<T0>, DataRegionProgram<T0> where T0 : DataRegion
	{
		private EvalFunc<string> noRows;
		private EvalFunc<string> pageName;

		public EvalFunc<string> NoRows
		{
			get
			{
				return this.noRows;
			}
			private set
			{
				this.noRows = value;
			}
		}

		public EvalFunc<string> PageName
		{
			get
			{
				return this.pageName;
			}
			private set
			{
				this.pageName = value;
			}
		}

		public ProgramBase2(IProgramServices services, T0 item, Content dataContent) : base(services, item, dataContent, null)
		{
			this.NoRows = this.CompileExpression<string>(item.NoRows, string.Empty, false, null);
			this.PageName = this.CompileExpression<string>(item.PageName, string.Empty, false, null);
		}
	}
}

namespace GrapeCity.QuaveRen.Rendering.Components
{
	/// <summary>
	/// Shape component that adds nothing to ShapeComponentBase; it pairs an item program with a
	/// data scope.
	/// </summary>
	internal sealed class Shape : GrapeCity.QuaveRen.Core.Rendering.Charts.ShapeComponentBase
	{
		public Shape(IReportItemProgram<ReportItem> program, IDataScopeInternal dataScope) : base(program, dataScope)
		{
		}
	}
}

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// Adapter that exposes a StyleProgram as the extension style interface for one fixed data
	/// scope. Most getters invoke the compiled evaluator with that scope on every read, with no
	/// caching here, so repeated reads evaluate again. Both constructor arguments are required and
	/// throw when null.
	/// </summary>
	internal sealed class ScopedStyle : Extensibility.Rendering.Components.IStyleExtended, Extensibility.Rendering.Components.IStyle
	{
		private const string BytesMarker = "$$bytes$$";
		private readonly StyleProgram program;
		private readonly IDataScopeInternal scope;

		public ScopedStyle(StyleProgram program, IDataScopeInternal scope)
		{
			this.program = (program ?? throw new ArgumentNullException("program"));
			this.scope = (scope ?? throw new ArgumentNullException("scope"));
		}

		/// <summary>
		/// IsStatic and Report come from the program and do not depend on the scope.
		/// </summary>
		public bool IsStatic
		{
			get
			{
				return this.program.IsStatic;
			}
		}

		public Extensibility.Rendering.Components.IReport Report
		{
			get
			{
				return this.program.Report;
			}
		}

		public Length DefaultBorderWidth
		{
			get
			{
				return this.program.DefaultBorderWidth.Invoke(this.scope);
			}
		}

		public Length LeftBorderWidth
		{
			get
			{
				return this.program.LeftBorderWidth.Invoke(this.scope);
			}
		}

		public Length TopBorderWidth
		{
			get
			{
				return this.program.TopBorderWidth.Invoke(this.scope);
			}
		}

		public Length RightBorderWidth
		{
			get
			{
				return this.program.RightBorderWidth.Invoke(this.scope);
			}
		}

		public Length BottomBorderWidth
		{
			get
			{
				return this.program.BottomBorderWidth.Invoke(this.scope);
			}
		}

		public string DefaultBorderStyle
		{
			get
			{
				return this.program.DefaultBorderStyle.Invoke(this.scope);
			}
		}

		/// <summary>
		/// Each side's border style falls back to DefaultBorderStyle when its own value is null or
		/// empty; the border widths and colors here do no such fallback.
		/// </summary>
		public string LeftBorderStyle
		{
			get
			{
				string value = this.program.LeftBorderStyle.Invoke(this.scope);
				return string.IsNullOrEmpty(value) ? this.DefaultBorderStyle : value;
			}
		}

		public string TopBorderStyle
		{
			get
			{
				string value = this.program.TopBorderStyle.Invoke(this.scope);
				return string.IsNullOrEmpty(value) ? this.DefaultBorderStyle : value;
			}
		}

		public string RightBorderStyle
		{
			get
			{
				string value = this.program.RightBorderStyle.Invoke(this.scope);
				return string.IsNullOrEmpty(value) ? this.DefaultBorderStyle : value;
			}
		}

		public string BottomBorderStyle
		{
			get
			{
				string value = this.program.BottomBorderStyle.Invoke(this.scope);
				return string.IsNullOrEmpty(value) ? this.DefaultBorderStyle : value;
			}
		}

		public string DefaultBorderColor
		{
			get
			{
				return this.program.DefaultBorderColor.Invoke(this.scope);
			}
		}

		public string LeftBorderColor
		{
			get
			{
				return this.program.LeftBorderColor.Invoke(this.scope);
			}
		}

		public string TopBorderColor
		{
			get
			{
				return this.program.TopBorderColor.Invoke(this.scope);
			}
		}

		public string RightBorderColor
		{
			get
			{
				return this.program.RightBorderColor.Invoke(this.scope);
			}
		}

		public string BottomBorderColor
		{
			get
			{
				return this.program.BottomBorderColor.Invoke(this.scope);
			}
		}

		public string BackgroundColor
		{
			get
			{
				return this.program.BackgroundColor.Invoke(this.scope);
			}
		}

		public object BackgroundImageValue
		{
			get
			{
				return this.program.BackgroundImageValue.Invoke(this.scope);
			}
		}

		public GrapeCity.QuaveRen.Extensibility.Rendering.Components.ImageSource BackgroundImageSource
		{
			get
			{
				// Read from the style definition directly, not through the scope, so this value is
				// the same for every scope. The model's and the extension API's ImageSource have the
				// same members and values (124's StyleImpl casts the same way).
				return (GrapeCity.QuaveRen.Extensibility.Rendering.Components.ImageSource)this.program.Style.BackgroundImage.Source;
			}
		}

		public string BackgroundImageMimeType
		{
			get
			{
				return this.program.BackgroundImageMimeType.Invoke(this.scope);
			}
		}

		public string BackgroundRepeat
		{
			get
			{
				return this.program.BackgroundRepeat.Invoke(this.scope);
			}
		}

		/// <summary>
		/// Returns null when there is no report, no IImageLocatorService, or no image data;
		/// otherwise the locator resolves the image from this style and its stream is returned.
		/// </summary>
		public System.IO.Stream BackgroundImage
		{
			get
			{
				Extensibility.Rendering.Components.IReport report = this.Report;
				if (report == null)
				{
					return null;
				}
				return (Report.GetService(typeof(Extensibility.Rendering.IImageLocatorService)) as Extensibility.Rendering.IImageLocatorService)?.GetImageData(this, false)?.Stream;
			}
		}

		public string BackgroundGradientType
		{
			get
			{
				return this.program.BackgroundGradientType.Invoke(this.scope);
			}
		}

		public string BackgroundGradientEndColor
		{
			get
			{
				return this.program.BackgroundGradientEndColor.Invoke(this.scope);
			}
		}

		public Length PaddingLeft
		{
			get
			{
				return this.program.PaddingLeft.Invoke(this.scope);
			}
		}

		public Length PaddingTop
		{
			get
			{
				return this.program.PaddingTop.Invoke(this.scope);
			}
		}

		public Length PaddingRight
		{
			get
			{
				return this.program.PaddingRight.Invoke(this.scope);
			}
		}

		public Length PaddingBottom
		{
			get
			{
				return this.program.PaddingBottom.Invoke(this.scope);
			}
		}

		/// <summary>
		/// While the style is condensed (MinCondenseRate other than 100), writing mode is forced to
		/// lr-tb and Angle returns 0, so condensed text is neither vertical nor rotated.
		/// </summary>
		public string WritingMode
		{
			get
			{
				if (!this.IsUncondensed())
				{
					return "lr-tb";
				}
				return this.program.WritingMode.Invoke(this.scope);
			}
		}

		public string FontFamily
		{
			get
			{
				return this.program.FontFamily.Invoke(this.scope);
			}
		}

		public Length FontSize
		{
			get
			{
				return this.program.FontSize.Invoke(this.scope);
			}
		}

		public string FontStyle
		{
			get
			{
				return this.program.FontStyle.Invoke(this.scope);
			}
		}

		public string FontWeight
		{
			get
			{
				return this.program.FontWeight.Invoke(this.scope);
			}
		}

		public string TextDecoration
		{
			get
			{
				return this.program.TextDecoration.Invoke(this.scope);
			}
		}

		public string Direction
		{
			get
			{
				return this.program.Direction.Invoke(this.scope);
			}
		}

		public string WrapMode
		{
			get
			{
				return this.program.WrapMode.Invoke(this.scope);
			}
		}

		public string Color
		{
			get
			{
				return this.program.Color.Invoke(this.scope);
			}
		}

		public string TextAlign
		{
			get
			{
				return this.program.TextAlign.Invoke(this.scope);
			}
		}

		public string TextJustify
		{
			get
			{
				return this.program.TextJustify.Invoke(this.scope);
			}
		}

		public string VerticalAlign
		{
			get
			{
				return this.program.VerticalAlign.Invoke(this.scope);
			}
		}

		public string Format
		{
			get
			{
				return this.program.Format.Invoke(this.scope);
			}
		}

		public Length LineHeight
		{
			get
			{
				return this.program.LineHeight.Invoke(this.scope);
			}
		}

		public string Language
		{
			get
			{
				return this.program.Language.Invoke(this.scope);
			}
		}

		public string Calendar
		{
			get
			{
				return this.program.Calendar.Invoke(this.scope);
			}
		}

		public string NumeralLanguage
		{
			get
			{
				return this.program.NumeralLanguage.Invoke(this.scope);
			}
		}

		public int NumeralVariant
		{
			get
			{
				return this.program.NumeralVariant.Invoke(this.scope);
			}
		}

		public Length LineSpacing
		{
			get
			{
				return this.program.LineSpacing.Invoke(this.scope);
			}
		}

		public Length CharacterSpacing
		{
			get
			{
				return this.program.CharacterSpacing.Invoke(this.scope);
			}
		}

		public Length ShadowOffset
		{
			get
			{
				return this.program.ShadowOffset.Invoke(this.scope);
			}
		}

		/// <summary>
		/// True only when the evaluated ShrinkToFit is set, the writing mode is not tb-rl in any
		/// letter case, and MinCondenseRate is 100. Example: ShrinkToFit true with MinCondenseRate
		/// 80 gives false.
		/// </summary>
		public bool ShrinkToFit
		{
			get
			{
				if (this.program.ShrinkToFit.Invoke(this.scope) && !string.Equals(this.WritingMode, "tb-rl", StringComparison.OrdinalIgnoreCase))
				{
					return this.IsUncondensed();
				}
				return false;
			}
		}

		public int MinCondenseRate
		{
			get
			{
				return this.program.MinCondenseRate.Invoke(this.scope);
			}
		}

		public float Angle
		{
			get
			{
				if (!this.IsUncondensed())
				{
					return 0f;
				}
				return this.program.Angle.Invoke(this.scope);
			}
		}

		public int HeadingLevel
		{
			get
			{
				return this.program.HeadingLevel.Invoke(this.scope);
			}
		}

		public int MaxLevel
		{
			get
			{
				return this.program.MaxLevel.Invoke(this.scope);
			}
		}

		public string LeadingChar
		{
			get
			{
				return this.program.LeadingChar.Invoke(this.scope);
			}
		}

		/// <summary>
		/// LabelExpression and DisplayPageNumber read the style definition, not the scope, so they
		/// are the same for every scope. DisplayPageNumber converts the string back to an
		/// expression to check for a document map page number.
		/// </summary>
		public string LabelExpression
		{
			get
			{
				return (string)this.program.Style.LabelExpression;
			}
		}

		public bool DisplayPageNumber
		{
			get
			{
				return ((GrapeCity.Enterprise.Data.Expressions.ExpressionInfo)this.LabelExpression).HasDocumentMapPageNumber();
			}
		}

		public Length TextIndent
		{
			get
			{
				return this.program.TextIndent.Invoke(this.scope);
			}
		}

		/// <summary>
		/// These getters call program delegates directly and, unlike the string border styles
		/// above, do no default fallback here; the per-side ones can return null.
		/// </summary>
		public BorderDrawingStyle DefaultBorderStyleValue
		{
			get
			{
				return this.program.DefaultBorderStyleValue(this.scope);
			}
		}

		public BorderDrawingStyle? LeftBorderStyleValue
		{
			get
			{
				return this.program.LeftBorderStyleValue(this.scope);
			}
		}

		public BorderDrawingStyle? TopBorderStyleValue
		{
			get
			{
				return this.program.TopBorderStyleValue(this.scope);
			}
		}

		public BorderDrawingStyle? RightBorderStyleValue
		{
			get
			{
				return this.program.RightBorderStyleValue(this.scope);
			}
		}

		public BorderDrawingStyle? BottomBorderStyleValue
		{
			get
			{
				return this.program.BottomBorderStyleValue(this.scope);
			}
		}

		public bool NeedsFormatting
		{
			get
			{
				return this.program.NeedsFormatting;
			}
		}

		public GrapeCity.QuaveRen.Drawing.FontInfo FontInfo
		{
			get
			{
				return this.program.GetFontDescriptor(this.scope);
			}
		}

		public System.Globalization.CultureInfo Culture
		{
			get
			{
				return this.program.GetCulture(this.scope);
			}
		}

		/// <summary>
		/// A bound height that is zero, negative, or NaN fails the greater-than-zero test and
		/// selects the negative string format; only a positive height selects the positive one.
		/// </summary>
		public GrapeCity.QuaveRen.Drawing.StringFormatEx GetStringFormat(float boundHeight)
		{
			if (!(boundHeight > 0f))
			{
				return this.program.GetNegativeStringFormat(this.scope);
			}
			return this.program.GetPositiveStringFormat(this.scope);
		}

		/// <summary>
		/// Uncondensed means MinCondenseRate is exactly 100 as evaluated for this scope.
		/// </summary>
		private bool IsUncondensed()
		{
			return this.MinCondenseRate == 100;
		}
	}
}
