/*
 * Provides design-time support for a table-of-contents report item. There is a designer that
 * exposes the item's properties and smart-panel wizard, a collection of per-level designers, and a
 * glyph that paints a live preview of the levels on the design surface. DesignerImpl wraps the
 * TableOfContents in property descriptors, which InitializeProperties copies into
 * ShadowProperties. LevelCollection wraps toc.Levels and creates one LevelDesigner per level.
 * TocGlyph.Paint walks the level designers in order and resolves each level's numbering prefix,
 * padding, font and tab stops, then draws the levels stacked top to bottom. Changes to the level
 * list or to components invalidate the behavior service so the preview repaints; Initialize must
 * run first because it creates the wrapper and the fixed-size glyph.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using static GrapeCity.QuaveRen.Design.Resources.Ddr.Resources;
using GrapeCity.QuaveRen.Design.Tools;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using Resources = GrapeCity.QuaveRen.Design.Resources;
using DesignSize = GrapeCity.QuaveRen.Design.DdrDesigner.Tools.DesignSize;
using DocumentMap = GrapeCity.QuaveRen.PageReportModel.DocumentMap;
using StringFormatEx = GrapeCity.QuaveRen.Drawing.StringFormatEx;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.ToC
{
	using GraphicsCanvasFactory = GrapeCity.QuaveRen.Drawing.Gdi.GraphicsCanvasFactory;
	using WrapMode = GrapeCity.QuaveRen.Drawing.WrapMode;
	/// <summary>
	/// Designer for the table of contents: it resizes through a fixed-size glyph that adjusts only
	/// the height, and supplies a four-step smart-panel wizard.
	/// </summary>
	[ToolboxItem(false)]
	public sealed class TocDesigner : ReportItemDesigner, IDesignerWithNotify, IFixedSizeDesigner, IWizardProvider
	{
		/// <summary>
		/// Strongly typed designer implementation
		/// </summary>
		internal sealed class DesignerImpl : ItemDesignerBase
		{
			private readonly TableOfContents _toc;
			private readonly TocDesigner _tocDesigner;
			private readonly StyleDesigner _styleDesigner;

			public DesignerImpl(TableOfContents toc, TocDesigner tocDesigner)
			{
				_toc = toc;
				_tocDesigner = tocDesigner;

				// Site must be set before Levels is built, because the level collection is created
				// with this same site.
				Site = toc.Site;

				Levels = LevelCollection.New(toc, Site);
				// FixedHeight is registered on this wrapper rather than on the toc, so edits go
				// through TocDesigner.FixedSize and its size restriction.
				this.AddProperty(this, x => x.FixedHeight, Categories.Layout, new TypeConverterAttribute(typeof(LengthConverter)));
				this.AddProperty(toc, x => x.OverflowName, Categories.Data, new TypeConverterAttribute(typeof(OverflowNameConverter)), new DescriptionAttribute(Resources.CommonResources.PropertyOverflowNameDescription));
				this.AddProperty(this, x => x.Levels, Categories.Data, new DescriptionAttribute(Resources.CommonResources.PropertyLevelsDescription));
				this.AddProperty(toc, x => x.PageBreakAtStart, Categories.Layout);
				this.AddProperty(toc, x => x.PageBreakAtEnd, Categories.Layout);

				var stylesToAdd = new[]{
								   Styles.BorderStyle, Styles.BorderWidth, Styles.BorderColor, Styles.BackgroundColor, Styles.MaxLevel,Styles.StyleName
							   };

				// Only the listed border, background, MaxLevel and StyleName styles are exposed;
				// the same list is passed to RegisterStyles so the grid and the style designer
				// agree.
				_styleDesigner = new StyleDesigner(toc.Style, toc, stylesToAdd);
				_styleDesigner.SetBordersNotExpandableTypeConverters();
				_styleDesigner.SetRdl2008();

				RegisterStyles(this, _styleDesigner, stylesToAdd);
			}

			public StyleDesigner StyleDesigner => _styleDesigner;

			public LevelCollection Levels { get; private set; }

			/// <summary>
			/// Reads the height of the owner's FixedSize; the setter passes a zero width, which is
			/// ignored because the FixedSize setter stores only the height.
			/// </summary>
			public Length FixedHeight
			{
				get { return this._tocDesigner.FixedSize.Height; }
				set { this._tocDesigner.FixedSize = new DesignSize(this._tocDesigner.DesignerCultureService.ZeroLength, value); }
			}
		}

		/// <summary>
		/// Strongly typed level designer implementation
		/// </summary>
		[Editor(typeof(SmartPanelComponentEditor), typeof(ComponentEditor))]
		internal sealed class LevelDesigner : ItemDesignerBase,
											  IItemDesigner<TableOfContentsLevel>,
											  IWizardProvider
		{
			/// <summary>
			/// Descriptor returned by AddProperty for the level Name, kept so other code can read
			/// or change the name through the property system.
			/// </summary>
			public readonly PropertyDescriptor NameProperty;
			/// <summary>
			/// Used for all four padding sides of new levels in CreateItem and by
			/// InitializeComponentDefaults.
			/// </summary>
			public const string DefaultPadding = "2pt";

			public LevelDesigner(TableOfContentsLevel level)
			{
				Component = level;

				this.AddProperty(level, x => x.DataElementName, Categories.Data);
				NameProperty = this.AddProperty(level, x => x.Name, Categories.Misc);

				var stylesToAdd = new []{
					Styles.BackgroundColor,
					Styles.Color,
					Styles.Font,
					Styles.Padding,
					Styles.TextAlign,
					Styles.TextDecoration,
					Styles.DisplayFillCharacters,
					Styles.DisplayPageNumber,
					Styles.LeadingChar,
					Styles.TextIndent,
					Styles.StyleName
				};

				// The style designer covers only the text and numbering styles in stylesToAdd, and
				// RegisterStyles exposes the same set.
				Style = new StyleDesigner(level.Style, stylesToAdd);
				RegisterStyles(this, Style, stylesToAdd);
			}

			[Browsable(false)]
			public TableOfContentsLevel Component { get; private set; }

			[Browsable(false)]
			public StyleDesigner Style { get; private set; }

			/// <summary>
			/// Builds a four-step wizard (General, Appearance, Font, Format); each page is attached
			/// to this level designer and shares the level panel title.
			/// </summary>
			public IWizardNavigator CreateWizard()
			{
				var name = Resources.ToCSmartPanel.LevelSmartPanelTitle;

				var wizard = new WizardGroup(null, null, Site);

				wizard.AddStep(
					new LevelPages.GeneralPage(Site).Attach(this),
					name,
					Resources.ToCSmartPanel.StepGeneral,
					Resources.ToCSmartPanel.General_16);

				wizard.AddStep(
					new LevelPages.AppearancePage(Site).Attach(this),
					name,
					Resources.ToCSmartPanel.StepAppearance,
					Resources.ToCSmartPanel.Appearance_16);

				wizard.AddStep(
					new LevelPages.FontPage(Site).Attach(this),
					name,
					Resources.ToCSmartPanel.StepFont,
					Resources.ToCSmartPanel.Font_16);

				wizard.AddStep(
					new LevelPages.FormatPage(Site).Attach(this),
					name,
					Resources.ToCSmartPanel.StepFormat,
					Resources.ToCSmartPanel.Format_16);

				return wizard;
			}
		}

		/// <summary>
		/// Design-time view of toc.Levels that pairs each TableOfContentsLevel with a
		/// LevelDesigner; instances come only from New, which sets the site before Initialize.
		/// </summary>
		internal sealed class LevelCollection : DesignCollection<TableOfContentsLevel, LevelDesigner>
		{
			private readonly TableOfContents _toc;

			private LevelCollection(TableOfContents toc)
			{
				_toc = toc;
			}

			public static LevelCollection New(TableOfContents toc, ISite site)
			{
				var designCollection = new LevelCollection(toc) { Site = site };
				designCollection.Initialize(toc.Levels);
				return designCollection;
			}

			/// <summary>
			/// Picks the first unused name made of the level prefix and a counter. If existing
			/// levels are named P1 and P2, the loop tries P1, P2 and settles on P3. Levels with
			/// null or empty names never block a candidate, and the name match is case-sensitive.
			/// </summary>
			protected override TableOfContentsLevel CreateItem(Type type)
			{
				string name;
				var i = 1;
				do
				{
					name = $"{Resources.ToCSmartPanel.LevelPrefix}{i++}";
				} while (_toc.Levels.Any(x => !string.IsNullOrEmpty(x.Name) && x.Name.Equals(name)));

				var item = new TableOfContentsLevel { Name = name };
				// New levels get the same default padding on every side as the one applied in
				// InitializeComponentDefaults.
				item.Style.PaddingLeft = item.Style.PaddingRight = (ExpressionInfo)LevelDesigner.DefaultPadding;
				item.Style.PaddingTop = item.Style.PaddingBottom = (ExpressionInfo)LevelDesigner.DefaultPadding;
				return item;
			}

			public override LevelDesigner CreateDesigner(TableOfContentsLevel item)
			{
				return new LevelDesigner(item);
			}
		}

		/// <summary>
		/// Glyph that shows restriction license item
		/// </summary>
		private sealed class TocGlyph : ControlBodyGlyph
		{
			private readonly TocDesigner _designer;
			/// <summary>
			/// Created lazily by LicenseItemLevel and then reused; Paint also compares against it
			/// by reference to suppress the numbering prefix.
			/// </summary>
			private LevelDesigner _licenseItemLevel;

			public TocGlyph(BehaviorService behaviorService, TocDesigner designer)
				: base(behaviorService, designer, null)
			{
				_designer = designer;
			}

			/// <summary>
			/// Grows the clip by one pixel in each direction so the last row and column of the
			/// painted area are not cut off.
			/// </summary>
			public override Rectangle ClipBounds
			{
				get
				{
					var rc = ControlBounds;
					rc.Width += 1;
					rc.Height += 1;
					return rc;
				}
			}

			/// <summary>
			/// While the fixed-size glyph exists, hit testing uses its fixed-size bounds, while
			/// painting keeps using the base bounds via ControlBounds.
			/// </summary>
			public override Rectangle Bounds
			{
				get
				{
					return _designer == null || _designer._fixedSizeGlyph == null
						       ? base.Bounds
						       : _designer._fixedSizeGlyph.GetFixedSizeBounds();
				}
			}

			protected internal override Rectangle ControlBounds => base.Bounds;

			private LevelDesigner LicenseItemLevel
			{
				get
				{
					if (_licenseItemLevel == null)
					{
						// The banner level uses red, centered text with the minimal text indent;
						// its name is the banner resource text, which Paint uses to keep it out of
						// the level numbering.
						var t = new TableOfContentsLevel
						{
							Name = Resources.ToCSmartPanel.TocLicenseBanner,
							Style = {
														Color = ExpressionInfo.FromString("Red"),
														TextAlign = ExpressionInfo.FromString("Center"),
														TextIndent = (ExpressionInfo)Style.MinTextIndent.ToString(CultureInfo.InvariantCulture)
													}
						};

						var designer = _designer._designer;
						_licenseItemLevel = new LevelDesigner(t)
						{
							Style = { DisplayPageNumber = false }
						};
						// The site is resolved through a lambda, so it follows the owner
						// designer's current site rather than a copy taken here.
						_licenseItemLevel.Site = new ItemSite(() => designer.Site, _licenseItemLevel, "licenseItem");
					}

					return _licenseItemLevel;
				}
			}

			/// <summary>
			/// Draws the frame, fills the toc background, and then lays out each level as one text
			/// block. Each block's height is the measured text plus its top and bottom padding, and
			/// the next block starts right below it.
			/// </summary>
			public override void Paint(PaintEventArgs pe)
			{
				// The fixed-size frame is drawn before the selection-only check, so it shows in
				// both paths.
				if (_designer._fixedSizeGlyph != null)
					_designer._fixedSizeGlyph.RenderFixedSizeFrame(pe.Graphics);

				if (PaintSelectionOnly(pe))
				{
					base.Paint(pe);
					return;
				}

				var g = pe.Graphics;
				// Graphics state is saved here and restored in finally, so the unit and transform
				// changes below never leak to other glyphs.
				var graphicsState = g.Save();
				g.TextRenderingHint = TextRenderingHint.SingleBitPerPixelGridFit;

				try
				{
					// These factors are twips per device pixel; at 96 DPI each is 15.
					const float twipsPerInch = TwipsPerInch;
					var sizeInPointsX = twipsPerInch / g.DpiX;
					var sizeInPointsY = twipsPerInch / g.DpiY;
					// The current pixel offset is rescaled into twips (10 pixels become 150 at 96
					// DPI), and the transform is shifted by the difference so the origin lines up
					// with the twips-based rectangle built below.
					var origX = g.Transform.OffsetX * sizeInPointsX;
					var origY = g.Transform.OffsetY * sizeInPointsY;
					g.TranslateTransform(origX - g.Transform.OffsetX, origY - g.Transform.OffsetY, MatrixOrder.Append);
					var oldPageUnit = g.PageUnit;
					var oldPageScale = g.PageScale;

					// ControlBounds converted from pixels to twips, which is the coordinate space
					// used for all level drawing.
					var rectangle = new RectangleF(
						ControlBounds.X * sizeInPointsX,
						ControlBounds.Y * sizeInPointsY,
						ControlBounds.Width * sizeInPointsX,
						ControlBounds.Height * sizeInPointsY);

					var x = rectangle.Left;
					var y = rectangle.Top;

					var evaluator = _designer.GetService(typeof(IExpressionEvaluatorService)) as IExpressionEvaluatorService;
					// Without an evaluator, no style expression can be resolved; returning here
					// still runs the finally block but skips base.Paint.
					if (evaluator == null)
						return;

					g.TwipsUnit();

					var canvas = GraphicsCanvasFactory.Create(g);
					FillRectangle(canvas, evaluator, _designer.Toc.Style, _designer.StyleSheetService, rectangle);

					// When there is no report definition, an empty DocumentMap supplies the
					// fallback numbering styles.
					var documentMap = GrapeCity.QuaveRen.Rendering.Tools.FunctionalExtensions.IfNotNull(_designer.GetReportDefinition(), t => t.Report.DocumentMap) ?? new DocumentMap();

					// Numbering path for the current level: it starts at [1], and each non-banner
					// level appends another 1, so the prefixes read 1, 1.1, 1.1.1 down the list.
					var currentLevels = new[] { 1 };
					var levelDesigners = new List<LevelDesigner>();
					var reportDefinition = _designer.GetReportDefinition();
					// The banner row is added first, so it is painted above all real levels.
					if (!(reportDefinition.LicenseLevel == LicenseLevel.Professional || reportDefinition.LicenseLevel == LicenseLevel.ProfessionalTrial))
						levelDesigners.Add(LicenseItemLevel);

					levelDesigners.AddRange(_designer._designer.Levels);
					foreach (var levelItemDesigner in levelDesigners)
					{
						var level = levelItemDesigner.Component;
						// The prefix is formatted before the path is extended, so the first real
						// level shows the single-segment number.
						var leadingNumbers = FormatLevels(documentMap, currentLevels, _designer.StyleSheetService);
						if (level.Name != Resources.ToCSmartPanel.TocLicenseBanner)
							currentLevels = currentLevels.Concat(new[] { 1 }).ToArray();
						// For the banner, IndexOf returns -1, which skips the stylesheet lookup
						// and selects the document map's general numbering style.
						var levelIndex = _designer._designer.Levels.IndexOf(levelItemDesigner);

						// Stylesheet styles are numbered from 1, so level index 0 maps to style 1.
						var levelStyle = levelIndex < 0 ? null : _designer.StyleSheetService.GetStyle(levelIndex + 1);
						NumberingStyle? numberingStyle = levelStyle != null
							? (NumberingStyle?)Enum.Parse(typeof(NumberingStyle), levelStyle.NumberingStyle.ToString(), true)
							: null;
						// The numbering style comes from the stylesheet style unless that is
						// missing or None. Otherwise it comes from the matching document map
						// level, or from the document map's own style when the index is outside
						// its levels.
						numberingStyle = numberingStyle.HasValue && numberingStyle.Value != NumberingStyle.None
							? numberingStyle
							: (levelIndex < 0 || levelIndex >= documentMap.Levels.Count
								? (NumberingStyle?)documentMap.NumberingStyle
								: documentMap.Levels[levelIndex].NumberingStyle);

						// The prefix is shown only when there is formatted text, the row is not
						// the banner, and the resolved style is not None.
						var showPrefix = !string.IsNullOrEmpty(leadingNumbers) && !ReferenceEquals(levelItemDesigner, _licenseItemLevel) && numberingStyle != NumberingStyle.None;
						var leadingChar = Utils.Evaluate<string>(evaluator, levelItemDesigner.Style.ComputedStyle.LeadingChar, "");

						var padding = levelItemDesigner.Style.ComputedStyle.Padding;
						// Each padding side is evaluated to a string and parsed as a Length before
						// it is converted to designer-scaled twips below.
						var l = new Length((string)evaluator.Evaluate(padding.Left));
						var r = new Length((string)evaluator.Evaluate(padding.Right));
						var t = new Length((string)evaluator.Evaluate(padding.Top));
						var b = new Length((string)evaluator.Evaluate(padding.Bottom));

						// ToTwips conversion is not enough here, since toc is measured twips, but scaled for designer
						var scalingFactor = _designer.ConversionService.ScalingFactor;
						var paddingLeft = l.ToTwips() * scalingFactor;
						var paddingTop = t.ToTwips() * scalingFactor;
						var paddingRight = r.ToTwips() * scalingFactor;
						var paddingBottom = b.ToTwips() * scalingFactor;

						// Width left for text once the left and right padding are removed; the
						// right-aligned page-number tab stop is placed at this position.
						var pageSizeRightwards = rectangle.Width - paddingLeft - paddingRight;

						var levelForeBrushColor = Utils.ColorFromString(Utils.Evaluate<string>(evaluator, levelItemDesigner.Style.ComputedStyle.Color, "Black"));
						var levelFont = GetFont(evaluator, levelItemDesigner.Style);

						bool displayPageNumber = levelItemDesigner.Style.DisplayPageNumber;
						// With fill characters on, a tab precedes the page number so the right tab
						// stop fills the gap with the leading character; otherwise a single space
						// is used.
						string pageNumberText = string.Concat(levelItemDesigner.Style.DisplayFillCharacters ? "\t" : " ", PageNumberFake);
						string str = string.Format("{0}{1}{2}",
													showPrefix ? string.Concat(leadingNumbers, "\t") : "",
													level.Name,
													displayPageNumber ? pageNumberText : "");
						// This holds the base string format, whose horizontal Alignment comes from
						// TextAlign and whose line alignment is always Near.
						var verticalAlignment = GetStringFormat(evaluator, levelItemDesigner.Style.ComputedStyle.TextAlign);

						var tmp = new TextMetricsProvider(DesignTimeFontFactory.Instance, true);
						// The prefix is measured without limits; its width becomes the minimum
						// indent of the first tab stop, so the name never overlaps the number.
						var prefixSize = tmp.MeasureString(levelFont, leadingNumbers, verticalAlignment, float.PositiveInfinity, float.PositiveInfinity);
						var levelPrefixWidth = prefixSize.Width;

						var stringFormatEx = GetStringFormatEx(levelItemDesigner, levelPrefixWidth, pageSizeRightwards, verticalAlignment, showPrefix, leadingChar);
						// The full line is measured against the available width, so wrapping
						// increases the height used for this level.
						var textMetrics = tmp.MeasureString(levelFont, str, stringFormatEx, pageSizeRightwards, float.PositiveInfinity);

						// Rounding to whole twips keeps row positions integral and stops
						// fractional heights from accumulating down the list.
						var textSize = new SizeF(
							(float)Math.Round(textMetrics.Width),
							(float)Math.Round(textMetrics.Height));

						// The background covers the full row height including padding, drawn
						// before the text so the text stays on top.
						DrawLevelBackground(_designer, levelItemDesigner, evaluator, y, rectangle, textSize.Height + paddingTop + paddingBottom, canvas);

						y += paddingTop;
						DrawText(str, canvas, levelFont, levelForeBrushColor, stringFormatEx,
									x + paddingLeft, y, rectangle.Right - paddingRight, rectangle.Bottom, textSize);
						// Rows keep advancing even past the bottom edge; CalculateBounds returns
						// empty bounds there, and DrawLevelBackground then skips the fill.
						y += textSize.Height + paddingBottom;
					}

					// Page unit and scale are put back before DoParentSelection, so the parent
					// selection is drawn with the values the graphics had on entry.
					g.PageUnit = oldPageUnit;
					g.PageScale = oldPageScale;

					DoParentSelection(pe.Graphics);
				}
				finally
				{
					g.Restore(graphicsState);
				}

				base.Paint(pe);
			}

			/// <summary>
			/// Maps TextAlign to a horizontal alignment: empty, General, Left and Justify give
			/// Near; Center gives Center; any other value, such as Right, gives Far.
			/// </summary>
			private static StringAlignmentEx GetHorizontalAlignment(IExpressionEvaluatorService evaluator, ExpressionInfo expressionInfo)
			{
				var textAlignValue = Utils.Evaluate<string>(evaluator, expressionInfo, "General");
				if (string.IsNullOrEmpty(textAlignValue) ||
					string.Equals(textAlignValue, "General", StringComparison.InvariantCultureIgnoreCase) ||
					string.Equals(textAlignValue, "Left", StringComparison.InvariantCultureIgnoreCase) ||
					string.Equals(textAlignValue, "Justify", StringComparison.InvariantCultureIgnoreCase))
					return StringAlignmentEx.Near;
				if (string.Equals(textAlignValue, "Center", StringComparison.InvariantCultureIgnoreCase))
					return StringAlignmentEx.Center;
				return StringAlignmentEx.Far;
			}

			/// <summary>
			/// Builds tab stops for the line. With a prefix, a left stop sits at the text indent
			/// but never before the measured prefix width (indent 720 with a prefix of 900 gives a
			/// stop at 900). With page numbers, a right stop at the level width uses the leading
			/// character as its leader. The input format is cloned before changes.
			/// </summary>
			private StringFormatEx GetStringFormatEx(LevelDesigner levelDesigner, float minimalIndent, float levelWidth, StringFormatEx format, bool showPrefix, string leadingChar)
			{
				var result = new List<TabStop>();
				if (showPrefix)
				{
					var textIndent = new Length((string)levelDesigner.Style.ComputedStyle.TextIndent).ToTwips() *
									 _designer.ConversionService.ScalingFactor;
					if (textIndent < minimalIndent)
						textIndent = minimalIndent;
					result.Add(new TabStop((int)textIndent, " ", TabType.Left));
				}

				if (levelDesigner.Style.DisplayPageNumber)
					result.Add(new TabStop((int)levelWidth, leadingChar, TabType.Right));

				var stringFormat = format.Clone();
				stringFormat.WrapMode = WrapMode.WordWrap;
				stringFormat.TabStops = result.ToItemCollection();

				return stringFormat;
			}

			/// <summary>
			/// The text is confined to one measured text height starting at y and to the area left
			/// of maxX.
			/// </summary>
			private static void DrawText(string text, IDrawingCanvas canvas, FontInfo levelFont, Color levelForeBrushColor,
										 StringFormatEx format, float x, float y, float maxX, float maxY, SizeF textSize)
			{
				var textBounds = CalculateBounds(x, y, maxX, maxY, textSize.Height);
				canvas.DrawString(text, levelFont, canvas.CreateSolidBrush(levelForeBrushColor), textBounds, format);
			}

			private static void DrawLevelBackground(TocDesigner tocDesigner, LevelDesigner levelDesigner, IExpressionEvaluatorService evaluator, float y, RectangleF displayRect, float levelHeight, IDrawingCanvas g)
			{
				var bounds = CalculateBounds(displayRect.Left, y, displayRect.Right, displayRect.Bottom, levelHeight);
				if (!bounds.IsEmpty)
					FillRectangle(g, evaluator, levelDesigner.Component.Style, tocDesigner.StyleSheetService, bounds);
			}

			/// <summary>
			/// Joins one formatted number per path position with dots, so [1, 1] in decimal gives
			/// "1.1". Position i uses stylesheet style i + 1 unless it is absent or None, then
			/// document map level i, then the document map default. Segments that format to an
			/// empty string are dropped along with their dot.
			/// </summary>
			private static string FormatLevels(DocumentMap documentMap, IEnumerable<int> levels, IStyleSheetService styleSheetService)
			{
				return string.Join(".",
								   levels
									   .Select((v, i) => {
										   var currentStyle = styleSheetService?.GetStyle(i + 1);
										   var numberingStyle1 = currentStyle != null
											   ? (NumberingStyle?)Enum.Parse(typeof(NumberingStyle), currentStyle.NumberingStyle.ToString(), true)
											   : null;
										   if (numberingStyle1 != null && numberingStyle1 != NumberingStyle.None)
											   return ConvertNumber.ToString(v, numberingStyle1.Value);

										   var numberingStyle = i < documentMap.Levels.Count ? documentMap.Levels[i].NumberingStyle : documentMap.NumberingStyle;
										   return ConvertNumber.ToString(v, numberingStyle);
									   })
									   .Where(s => !string.IsNullOrEmpty(s))
									   .ToArray());
			}

			/// <summary>
			/// Typographic base format that measures trailing spaces, trims at word boundaries and
			/// aligns lines to the top.
			/// </summary>
			private static StringFormatEx GetStringFormat(IExpressionEvaluatorService evaluator, ExpressionInfo textAlign)
			{
				var stringFormat = StringFormatEx.GetGenericTypographic;
				stringFormat.FormatFlags = StringFormatFlagsEx.FitBlackBox | StringFormatFlagsEx.MeasureTrailingSpaces;
				stringFormat.Trimming = StringTrimmingEx.Word;
				stringFormat.LineAlignment = StringLineAlignmentEx.Near;
				stringFormat.Alignment = GetHorizontalAlignment(evaluator, textAlign);
				return stringFormat;
			}

			/// <summary>
			/// Returns empty when the start lies at or past the limits; otherwise the rectangle
			/// reaches maxX and is capped at maxY. With x=100, maxX=500, y=300, maxY=400 and
			/// lineHeight=200, the result is 400 wide and 100 high.
			/// </summary>
			private static RectangleF CalculateBounds(float x, float y, float maxX, float maxY, float lineHeight)
			{
				if (x >= maxX || y >= maxY)
					return RectangleF.Empty;

				float width = maxX - x;
				float height = Math.Min(lineHeight, maxY - y);

				return width >= 0 && height >= 0
					? new RectangleF(x, y, width, height)
					: RectangleF.Empty;
			}

			/// <summary>
			/// Missing font values default to Arial, 10pt, Normal style and weight, and no
			/// decoration; the size in points is scaled for the designer zoom.
			/// </summary>
			private FontInfo GetFont(IExpressionEvaluatorService evaluator, StyleDesigner styleDesigner)
			{
				var font = styleDesigner.ComputedStyle.Font;
				var fontFamily = Utils.Evaluate<string>(evaluator, font.FontFamily, "Arial");
				var size = new Length(Utils.Evaluate<string>(evaluator, font.FontSize, "10pt"));
				var fontStyle = Utils.Evaluate<string>(evaluator, font.FontStyle, "Normal");
				var fontWeight = Utils.Evaluate<string>(evaluator, font.FontWeight, "Normal");
				var fontDecoration = Utils.Evaluate<string>(evaluator, styleDesigner.ComputedStyle.TextDecoration, "None");
				return new FontInfo(fontFamily, _designer.ConversionService.ScaleFontSize(size.ToPoints()), fontStyle, fontWeight, fontDecoration);
			}

			[SuppressMessage("Microsoft.Usage", "CA2202:Do not dispose objects multiple times", Justification = "canvas disposed in the callee")]
			private static void FillRectangle(IDrawingCanvas canvas, IExpressionEvaluatorService evaluator, Style style, IStyleSheetService styleSheetService, RectangleF bounds)
			{
				var fillRect = new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height);
				// The brush is built from the style resolved through the stylesheet and evaluator,
				// and the using block disposes it after the fill.
				using (var b = canvas.CreateBrush(new DesignStyle(style, styleSheetService, evaluator), fillRect))
					canvas.FillRectangle(b, fillRect);
			}

			/// <summary>
			/// Placeholder shown in place of a real page number in the preview.
			/// </summary>
			private static readonly string PageNumberFake = GrapeCity.QuaveRen.Design.Resources.CommonResources.PageNumberFakeSymbol;
		}

		/// <summary>
		/// Created by InitializeProperties during Initialize; members that read it before then see
		/// null.
		/// </summary>
		private DesignerImpl _designer;
		private FixedSizeGlyph _fixedSizeGlyph;
		private const float TwipsPerPoint = 20f;
		/// <summary>
		/// Used by the glyph to convert device pixels into twips.
		/// </summary>
		private const float TwipsPerInch = 1440f;
		private TocGlyph _controlGlyph;

		/// <summary>
		/// Registers a default drop size for new tables of contents: 13cm by 3cm when the designer
		/// culture is metric, otherwise 5in by 1in.
		/// </summary>
		public TocDesigner()
		{
			var service = GlobalServices.Instance.GetService(typeof(DesignerCultureService)) as DesignerCultureService;
			if (service != null)
			{
				service.AddPreferableComponentSize(typeof(TocDesigner),
				   service.IsMetric
					   ? new DesignSize((Length)@"13cm", (Length)@"3cm")
					   : new DesignSize((Length)@"5in", (Length)@"1in"));
			}
		}

		FixedSizeGlyph IFixedSizeDesigner.FixedSizeGlyph => _fixedSizeGlyph;
		DesignPoint IFixedSizeDesigner.CurrentLocation => CurrentLocation;

		/// <summary>
		/// Set at the end of Initialize; Paint and the level formatting read it, and FormatLevels
		/// tolerates a null value.
		/// </summary>
		internal IStyleSheetService StyleSheetService { get; private set; }

		internal override StyleDesigner StyleDesigner
		{
			get
			{
				return (_designer == null) ? null : _designer.StyleDesigner;
			}
		}

		private TableOfContents Toc
		{
			get { return ReportItem as TableOfContents; }
		}

		/// <summary>
		/// base.Initialize runs first so the site and services exist. InitializeProperties then
		/// creates the wrapper, which the ListChanged subscription needs, and the stylesheet
		/// service is fetched last.
		/// </summary>
		public override void Initialize(IComponent component)
		{
			base.Initialize(component);
			AccessibleName = component.Site.Name;
			InitializeProperties(Toc);
			if (_designer != null && _designer.Levels != null)
			{
				_designer.Levels.ListChanged += LevelsOnListChanged;
			}

			if (NotificationService != null)
			{
				NotificationService.SelectionChanged += SelectionChangedCallback;
			}

			StyleSheetService = GetService(typeof(IStyleSheetService)) as IStyleSheetService;
		}

		/// <summary>
		/// A single padding instance with the default value on every side is assigned to each
		/// existing level.
		/// </summary>
		public override void InitializeComponentDefaults()
		{
			base.InitializeComponentDefaults();
			if(Toc == null)
				return;
			var defaultPadding = new PaddingDesigner((ExpressionInfo)LevelDesigner.DefaultPadding, (ExpressionInfo)LevelDesigner.DefaultPadding, (ExpressionInfo)LevelDesigner.DefaultPadding, (ExpressionInfo)LevelDesigner.DefaultPadding);
			foreach (var item in _designer.Levels)
			{
				item.Style.Padding = defaultPadding;
			}
		}

		/// <summary>
		/// Only for FPL reports: the fixed-size glyph is shown while this toc is the sole
		/// selection, removed otherwise, and the surface is repainted.
		/// </summary>
		private void SelectionChangedCallback(object sender, EventArgs e)
		{
			if (Utils.IsFplReport(Component))
			{
				if (IsComponentSelected && SelectionService.SelectionCount == 1)
				{
					BehaviorService.AddToDefaultAdorner(_fixedSizeGlyph);
				}
				else
				{
					BehaviorService.RemoveGlyph(_fixedSizeGlyph);
				}

				BehaviorService.Invalidate();
			}
		}

		/// <summary>
		/// Reverses the subscriptions from Initialize; the selection handler and glyph are removed
		/// only for FPL reports.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (_designer != null && _designer.Levels != null)
				{
					_designer.Levels.ListChanged -= LevelsOnListChanged;
				}

				if (Utils.IsFplReport(Component))
				{
					NotificationService.SelectionChanged -= SelectionChangedCallback;
					BehaviorService.RemoveGlyph(_fixedSizeGlyph);
				}
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Any add, remove or change of a level repaints the surface so the preview matches the new
		/// list.
		/// </summary>
		private void LevelsOnListChanged(object sender, ListChangedEventArgs listChangedEventArgs)
		{
			if (BehaviorService != null)
				BehaviorService.Invalidate();
		}

		/// <summary>
		/// Label is always hidden; FixedHeight and OverflowName appear only for FPL reports.
		/// </summary>
		protected override bool IsApplicable(string propertyName)
		{
			switch (propertyName)
			{
				case "Label":
					return false;
				case "FixedHeight":
				case "OverflowName":
					return Utils.IsFplReport((IComponent)ReportItem);
				default:
					return base.IsApplicable(propertyName);
			}
		}

		/// <summary>
		/// A component change drops cached rendering objects and repaints. A stylesheet change also
		/// invalidates every level's computed style, but only when a named style is in use.
		/// </summary>
		protected override void OnComponentChanged(object sender, ComponentChangedEventArgs e)
		{
			if (e != null && e.Component != null)
			{
				DeleteRenderingObjects();
				BehaviorService.Invalidate();
			}

			if (e != null && e.Component is StyleSheetDesigner && HasStyleName())
			{
				foreach (var level in _designer.Levels)
				{
					level.Style.InvalidateComputedStyle();
				}
			}
			base.OnComponentChanged(sender, e);
		}

		/// <summary>
		/// Besides the toc's own style, any level whose StyleName differs from the default counts
		/// as using a named style.
		/// </summary>
		protected override bool HasStyleName()
		{
			// look for any properties inside this object
			if (base.HasStyleName())
				return true;

			// iterate over the items in the list
			return _designer.Levels.Any(levelDesigner => levelDesigner.Style.StyleName != Style.DefaultStyle.StyleName);
		}

		public override void CopyReportItemProperties(ReportItem fromItem)
		{
		}

		/// <summary>
		/// Copies every wrapper descriptor into ShadowProperties so the property grid shows them
		/// for this designer, and adds FixedSize as a hidden property.
		/// </summary>
		private void InitializeProperties(TableOfContents toc)
		{
			_designer = new DesignerImpl(toc, this);

			_fixedSizeGlyph = new FixedSizeGlyph(BehaviorService, this, FixedSizeGlyphBehavior.AdjustOnlyHeight);

			foreach (PropertyDescriptor descriptor in _designer.GetProperties().OfType<PropertyDescriptor>())
				ShadowProperties[descriptor.Name] = descriptor;

			this.AddProperty(this, x => x.FixedSize, new BrowsableAttribute(false));
		}

		/// <summary>
		/// The new size is clamped first and the fixed height is updated to match. Outside undo,
		/// FixedSize is set through the shadow property system; during undo it is assigned
		/// directly, and the base size is applied last.
		/// </summary>
		[ShadowProperty(ResourceKey.PropertySize, ResourceKey.PropertySizeDescription, true)]
		[LocalizedCategory("Layout")]
		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("Size")]
		protected override DesignSize ComponentSize
		{
			get => base.ComponentSize;
			set
			{
				value = RestrictToMinMaxSize(value);
				DesignSize newFixedSize = UpdateFixedSize(new DesignSize(Length.Empty, Toc.FixedHeight), value);

				if (!UndoService.UndoInProgress)
					SetShadowProperty(nameof(FixedSize), newFixedSize);
				else
					FixedSize = newFixedSize;
				base.ComponentSize = value;
			}
		}

		/// <summary>
		/// Width follows the component width and height comes from the toc; the setter clamps the
		/// value and stores only its height.
		/// </summary>
		public DesignSize FixedSize
		{
			get => GetComponentFixedSize(ComponentWidth, Toc.FixedHeight);
			set
			{
				value = RestrictFixedSize(value);
				Toc.FixedHeight = value.Height;
			}
		}

		/// <summary>
		/// Builds the toc wizard with General, Visibility, Appearance and Data Output steps, each
		/// page receiving the item's site and this designer and attached to the wrapper.
		/// </summary>
		public IWizardNavigator CreateWizard()
		{
			var name = Resources.ToCSmartPanel.ToCSmartPanelTitle;
			ISite site = ReportItem.Site;
			var tocWizard = new WizardGroup(null, null, site);
			tocWizard.AddStep(
				new ToCPages.GeneralPage(site, this).Attach(_designer),
				name,
				Resources.ToCSmartPanel.StepGeneral,
				Resources.ToCSmartPanel.General_16);

			tocWizard.AddStep(
				new ToCPages.VisibilityPage(site, this).Attach(_designer),
				name,
				Resources.ToCSmartPanel.StepVisibility,
				Resources.ToCSmartPanel.Visibility_16);

			tocWizard.AddStep(
				new ToCPages.AppearancePage(site, this).Attach(_designer),
				name,
				Resources.ToCSmartPanel.StepAppearance,
				Resources.ToCSmartPanel.Appearance_16);

			tocWizard.AddStep(
				new ToCPages.DataOutputPage(site, this).Attach(_designer),
				name,
				Resources.ToCSmartPanel.StepDataOutput,
				Resources.ToCSmartPanel.DataOutput_16);

			return tocWizard;
		}

		/// <summary>
		/// Created on first access and reused for later calls.
		/// </summary>
		public override Glyph ControlGlyph => _controlGlyph ?? (_controlGlyph = new TocGlyph(BehaviorService, this));
	}
}
