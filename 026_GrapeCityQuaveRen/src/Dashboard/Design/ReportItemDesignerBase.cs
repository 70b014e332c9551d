/*
 * Base for custom report item designers. It publishes a set of designer-defined properties in the
 * property grid. It paints each item as a white, silver-bordered frame and lets a subclass draw a
 * glyph inside it. It also evaluates design-time line, fill and text style expressions into
 * concrete styles. Subclasses supply AddCustomProperties, which Initialize calls once after base
 * setup, and DrawGlyph. The nested ReportItemBaseUI attaches an adorner to the behavior service
 * while the item is the logical selection and detaches it when the item is deselected. Site
 * services are looked up on first use and cached once found.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Dashboard.Design.Properties;
using GrapeCity.QuaveRen.Dashboard.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components.Dashboard;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using DesignUtils = GrapeCity.QuaveRen.Design.Utils;
using FontStyleEx = GrapeCity.QuaveRen.Drawing.FontStyleEx;

namespace GrapeCity.QuaveRen.Dashboard.Design
{
	public abstract class ReportItemDesignerBase : CustomReportItemDesigner
	{
		internal const string DocumentMapLabelPropertyName = "Label";
		internal const string BookmarkIDPropertyName = "Bookmark";
		internal const string NamePropertyName = "Name";
		internal const string TooltipPropertyName = "ToolTip";
		internal const string DataElementNamePropertyName = "DataElementName";
		internal const string DataElementOutputPropertyName = "DataElementOutput";
		/// <summary>
		/// Creates the empty collection that subclasses fill in AddCustomProperties and that
		/// PostFilterProperties publishes.
		/// </summary>
		protected ReportItemDesignerBase()
		{
			_properties = new CustomPropertyCollection();
		}

		internal CustomReportItem ReportItem
		{
			get { return base.ReportItem; }
		}

		internal CustomPropertyCollection DesignerCustomProperties
		{
			get { return _properties; }
		}

		public override void Initialize(IComponent component)
		{
			// Reads component.Site.Name before base initialization, so the component must already
			// be sited; AddCustomProperties runs only after base.Initialize has returned.
			AccessibleName = component.Site.Name;
			base.Initialize(component);
			AddCustomProperties();
		}

		protected abstract void AddCustomProperties();

		/// <summary>
		/// Sealed so every subclass gets the same merge: after the base filter, each descriptor
		/// from DesignerCustomProperties is stored under its name, replacing any same-named
		/// property already in the dictionary.
		/// </summary>
		public sealed override void PostFilterProperties(IDictionary properties)
		{
			base.PostFilterProperties(properties);
			foreach (PropertyDescriptor prop in DesignerCustomProperties.PropertyDescriptors)
			{
				properties[prop.Name] = prop;
			}
		}

		protected IComponentChangeService ComponentChangeService
		{
			get
			{
				// Cached after the first successful lookup; while the report item has no site the
				// property returns null and the lookup is retried on the next access.
				if (_componentChangeService == null)
				{
					ISite site = ReportItem.Site;
					if (site != null)
						_componentChangeService = (IComponentChangeService)site.GetService(typeof(IComponentChangeService));
				}
				return _componentChangeService;
			}
		}

		protected sealed override bool OnItemPaint(PaintEventArgs pe)
		{
			// An empty or negative clip area paints nothing and reports false to the caller.
			if (pe.ClipRectangle.Width <= 0 || pe.ClipRectangle.Height <= 0)
				return false;

			// Saving and restoring in finally keeps the clip set here, and any page unit or
			// transform DrawGlyph changes, from leaking into later painting.
			GraphicsState state = pe.Graphics.Save();
			try
			{
				//clip to ClipRectangle
				pe.Graphics.SetClip(pe.ClipRectangle, CombineMode.Intersect);
				//fill background
				pe.Graphics.FillRectangle(Brushes.White, pe.ClipRectangle);

				// DrawRectangle covers Width + 1 by Height + 1 pixels, so shrinking by one keeps
				// the right and bottom border lines inside the clip; a 50 by 20 clip draws a 49 by
				// 19 outline.
				Rectangle rect = pe.ClipRectangle;
				rect.Width--;
				rect.Height--;
				//draw a border
				pe.Graphics.DrawRectangle(Pens.Silver, rect);
				//draw glyph
				Rectangle glypthBounds = pe.ClipRectangle;
				// The glyph gets the clip area inset by 2 pixels on every side, so a 50 by 20 area
				// yields a 46 by 16 rectangle at offset (2, 2), clear of the border.
				glypthBounds.Inflate(-2, -2);
				DrawGlyph(pe.Graphics, glypthBounds);
			}
			finally
			{
				pe.Graphics.Restore(state);
			}

			return true;
		}

		protected abstract void DrawGlyph(Graphics graphics, Rectangle bounds);

		/// <summary>
		/// Changes graphics in place (page unit, page scale and a scale transform) and rewrites
		/// bounds through ref, so callers that need the old graphics state must save it first, as
		/// OnItemPaint does around DrawGlyph.
		/// </summary>
		protected void ScaleToTwipsGraphicsAndBound(Graphics graphics, ref RectangleF bounds)
		{
			//We draw into a 20th of a point metafile, so scale everything to be drawable, but not ridiculously big
			graphics.PageUnit = GraphicsUnit.Point;
			graphics.PageScale = 0.05f;

			// To get 1440 twips per inch, the y-scale needs to be adjusted 
			//to compensate for the aspect ratio of the device context
			float horzScale = 1440.0f / graphics.DpiX;
			float vertScale = 1440.0f / graphics.DpiY;

			// Each axis uses its own DPI; at 96 DPI both factors are 1440 / 96 = 15, so a 100 by
			// 40 pixel rectangle at (2, 2) becomes 1500 by 600 at (30, 30).
			bounds.X = bounds.X * horzScale;
			bounds.Y = bounds.Y * vertScale;
			bounds.Width = bounds.Width * horzScale;
			bounds.Height = bounds.Height * vertScale;

			// Only after the twip conversion are the bounds passed through ReverseScale, and the
			// service's ScalingFactor is then applied as a uniform transform, so drawing in the
			// returned bounds is scaled by that factor.
			bounds = ConversionService.ReverseScale(bounds);

			float factor = ConversionService.ScalingFactor;
			graphics.ScaleTransform(factor, factor);
		}

		/// <summary>
		/// Compares against the shared EmptyExpression with Equals; the range converter uses this
		/// to leave unset bounds out of its display text.
		/// </summary>
		internal static bool IsEmptyExpression(ExpressionInfo expr)
		{
			return EmptyExpression.Equals(expr);
		}

		/// <summary>
		/// Adorner helper tied to one designer. The constructor creates an Adorner on the
		/// designer's behavior service and subscribes to selection changes, so the adorner is then
		/// inserted or removed as the selection moves. Subclasses supply the glyph whose bounds
		/// drive repainting and a hook that runs before removal. They draw with the lazily created
		/// brushes, pens, font and formats. Dispose removes the adorner, unsubscribes and frees
		/// those objects.
		/// </summary>
		internal abstract class ReportItemBaseUI : IDisposable
		{
			private readonly ReportItemDesignerBase _designer;
			private readonly Adorner _adorner;
			private CoreNotificationService notificationService;

			private const int DPI = 96;

			internal const int FieldItemsHorzSpace = 1;
			internal const int FieldItemsVertSpace = 1;
			internal const int FieldItemsHorzPadding = 2;
			internal const int FieldItemsVertPadding = 2;

			internal const int AdornerBorderWidth = 4;
			internal const int DataAdornerWidth = 96;

			internal static readonly Size ItemTextPadding = new Size(1, 1);

			/// <summary>
			/// Static, so it is shared by every instance and computed once from the first
			/// instance's font; later instances reuse that value.
			/// </summary>
			private static int adornerHeight;

			private Brush backgroundBrush;
			private Brush foregroundBrush;
			private Brush textBrush;
			private Brush itemTextBrush;
			private Font font;
			private Pen borderPen;
			private Pen selectedAdornerPen;
			private StringFormat textFormat;
			private StringFormat horizonatlTextFormat;

			public abstract Glyph ControlGlyph { get; }

			protected abstract void OnRemoveDataAdorner();

			protected interface IObjectSelector
			{
				void SelectObjectAtPoint(Point point);
			}

			protected ReportItemBaseUI(ReportItemDesignerBase designer)
			{
				// Both checks run before any state is set, because the adorner and every later
				// add, remove and invalidate go through the designer's behavior service.
				if (designer == null)
				{
					throw new ArgumentNullException("designer");
				}

				if (designer.BehaviorService == null)
				{
					throw new ArgumentException("Behavior service is underfined for the designer", "designer");
				}

				_designer = designer;
				_adorner = new Adorner(designer.BehaviorService);

				// Subscribes only if the notification service is found; without it the adorner is
				// never shown or hidden by selection changes.
				AttachEvents();
			}

			protected ReportItemDesignerBase Designer
			{
				get { return _designer; }
			}

			public Adorner Adorner
			{
				get { return _adorner; }
			}

			public bool AreAdornersVisible
			{
				get { return _designer.BehaviorService.Adorners.Contains(Adorner); }
			}

			public void AddDataAdorner()
			{
				// Idempotent: returns if the adorner is already attached, otherwise puts it at
				// index 0 and repaints the affected region.
				if (_designer.BehaviorService.Adorners.Contains(Adorner))
					return;

				_designer.BehaviorService.Adorners.Insert(0, Adorner);
				InvalidateChart();
			}

			public void RemoveDataAdorner()
			{
				if (!_designer.BehaviorService.Adorners.Contains(Adorner))
					return;

				// The subclass hook runs while the adorner is still attached, before it is removed
				// and the area repainted; calling this when it is not attached does nothing.
				OnRemoveDataAdorner();
				_designer.BehaviorService.Adorners.Remove(Adorner);
				InvalidateChart();
			}

			public void InvalidateChart()
			{
				// The repaint region is the control glyph widened by twice the selection frame
				// size, plus each adorner glyph widened by one frame size; a 3 by 3 frame grows a
				// 100 by 50 control glyph to 112 by 62.
				Rectangle r = ControlGlyph.Bounds;
				r.Inflate(ControlBodyGlyph.SelectionFrameSize.Width * 2, ControlBodyGlyph.SelectionFrameSize.Height * 2);

				Region region = new Region(r);
				foreach (Glyph adornerGlyph in _adorner.Glyphs)
				{
					r = adornerGlyph.Bounds;
					r.Inflate(ControlBodyGlyph.SelectionFrameSize);
					region.Union(r);
				}

				_designer.BehaviorService.Invalidate(region);
			}

			private CoreNotificationService NotificationService
			{
				get
				{
					if (notificationService == null)
					{
						// Returns null without caching while there is no component, so a later
						// call can still find the service; once found it is kept.
						if (_designer == null || _designer.Component == null)
							return null;
						notificationService = _designer.Component.Site.GetService(typeof(CoreNotificationService)) as CoreNotificationService;
					}
					return notificationService;
				}
			}

			private void AttachEvents()
			{
				if (NotificationService != null)
				{
					NotificationService.SelectionChanged += SelectionChangedCallback;
				}
			}

			private void DetachEvents()
			{
				if (NotificationService != null)
				{
					NotificationService.SelectionChanged -= SelectionChangedCallback;
				}
			}

			/// <summary>
			/// Gets a value indicating whether the current component has selection.
			/// </summary>
			/// <param name="isLogicalSelection"> Indicates whether the selected object is the logical selction (ReportItem) or the component. </param>
			/// <returns> <b>True</b> if the current component is selected. Otherwise <b>false</b>.</returns>
			private bool GetSelectionStatus(out bool isLogicalSelection)
			{
				ICoreSelectionTrackService selectionTrackService = _designer.GetService(typeof(ICoreSelectionTrackService)) as ICoreSelectionTrackService;
				isLogicalSelection = false;
				if (selectionTrackService == null)
				{
					// Without the tracking service a warning is traced and the item counts as
					// unselected, so the selection callback removes the adorner.
					Trace.TraceWarning("Selection service is unavailable");
					return false;
				}
				isLogicalSelection = selectionTrackService.LogicalSelection == _designer.Component;
				return selectionTrackService.GetComponentSelected(_designer.Component);
			}

			private void SelectionChangedCallback(object sender, EventArgs e)
			{
				bool isLogicalSelection;
				// Three outcomes: not selected removes the adorner; selected as the logical
				// selection adds it; selected only as a component leaves the adorner as it is.
				if (!GetSelectionStatus(out isLogicalSelection))
				{
					RemoveDataAdorner();
					return;
				}

				if (isLogicalSelection)
				{
					AddDataAdorner();
				}
			}

			internal int DataAdornerHeight
			{
				get
				{
					if (adornerHeight == 0)
					{
						// One and a half font heights plus the 4-pixel border and 2 pixels of
						// padding above and below; a font height of 16 gives 24 + 4 + 4 = 32.
						adornerHeight = AdornerFont.Height * 3 / 2 + AdornerBorderWidth + 2 * FieldItemsVertPadding;
					}
					return adornerHeight;
				}
			}

			protected Brush AdornerBackgroundBrush
			{
				// Each brush, pen, font and format below is created on first access, cached in its
				// field and owned by this instance until Dispose releases it.
				get { return backgroundBrush ?? (backgroundBrush = new SolidBrush(Color.FromKnownColor(KnownColor.Window))); }
			}

			protected Brush AdornerForegroundBrush
			{
				get { return foregroundBrush ?? (foregroundBrush = new SolidBrush(Color.FromKnownColor(KnownColor.Control))); }
			}

			protected Brush AdornerTextBrush
			{
				get { return textBrush ?? (textBrush = new SolidBrush(Color.FromKnownColor(KnownColor.ControlDarkDark))); }
			}

			protected Brush AdornerItemTextBrush
			{
				get { return itemTextBrush ?? (itemTextBrush = new SolidBrush(Color.FromKnownColor(KnownColor.WindowText))); }
			}

			protected Font AdornerFont
			{
				get { return font ?? (font = new Font("Tahoma", 10)); }
			}

			protected Pen AdornerBorderPen
			{
				// Four units wide, the same as AdornerBorderWidth used in DataAdornerHeight, and
				// built from the foreground brush.
				get { return borderPen ?? (borderPen = new Pen(AdornerForegroundBrush, 4)); }
			}

			protected Pen SelectedAdornerPen
			{
				get { return selectedAdornerPen ?? (selectedAdornerPen = new Pen(Brushes.DarkBlue, 2)); }
			}

			protected StringFormat TextFormat
			{
				get
				{
					if (textFormat == null)
					{
						textFormat = (StringFormat)StringFormat.GenericDefault.Clone();
						textFormat.Trimming = StringTrimming.EllipsisCharacter;
						textFormat.LineAlignment = StringAlignment.Center;
						textFormat.Alignment = StringAlignment.Center;
					}

					return textFormat;
				}
			}

			protected StringFormat HorizontalTextFormat
			{
				get
				{
					if (horizonatlTextFormat == null)
					{
						horizonatlTextFormat = (StringFormat)StringFormat.GenericDefault.Clone();
						horizonatlTextFormat.Trimming = StringTrimming.EllipsisCharacter;
						horizonatlTextFormat.LineAlignment = StringAlignment.Center;
						horizonatlTextFormat.Alignment = StringAlignment.Center;
						// Same settings as TextFormat plus NoWrap, so MeasureStringHorizontally
						// measures each text as a single line.
						horizonatlTextFormat.FormatFlags = StringFormatFlags.NoWrap;
					}

					return horizonatlTextFormat;
				}
			}

			protected int MeasureStringsHorizontally(out int[] widths, params string[] strings)
			{
				widths = new int[0];
				// Null or empty input returns 0 with an empty widths array; otherwise widths has
				// one entry per string and the sum is returned.
				if (strings == null || strings.Length == 0)
					return 0;
				widths = new int[strings.Length];
				int result = 0;

				// Measures against the adorner window's graphics in pixel units and restores its
				// state afterwards, so the page unit change does not persist.
				Graphics graphics = _designer.BehaviorService.AdornerWindowGraphics;
				GraphicsState state = graphics.Save();
				try
				{
					graphics.PageUnit = GraphicsUnit.Pixel;
					for (int i = 0; i < strings.Length; ++i)
					{
						// Each width is the ceiling of the measured width plus one padding pixel
						// per side; a null string counts as just the 2 pixels of padding.
						widths[i] = MeasureStringHorizontally(graphics, strings[i]) + ItemTextPadding.Width * 2;
						result += widths[i];
					}
				}
				finally
				{
					graphics.Restore(state);
				}

				return result;
			}

			protected int MeasureStringHorizontally(Graphics graphics, string itemText)
			{
				if (itemText == null || graphics == null)
					return 0;
				return (int)(Math.Ceiling(graphics.MeasureString(itemText, AdornerFont, new PointF(), HorizontalTextFormat).Width));
			}

			protected int[] GetItemWidths(int maxWidth, params string[] itemTexts)
			{
				int[] widths;
				int totalWidth = MeasureStringsHorizontally(out widths, itemTexts);
				// Adds one spacing pixel between adjacent items and the 2-pixel padding once, so
				// three items need 2 + 2 extra pixels.
				totalWidth += (itemTexts.Length - 1) * FieldItemsHorzSpace + FieldItemsHorzPadding;
				if (totalWidth >= maxWidth)
				{
					// When the total reaches maxWidth, the room left after spacing and padding is
					// split by the item count plus one, and every item gets that share. Three
					// items measuring 40, 30 and 50 total 124, so with maxWidth 100 each gets (100
					// - 2 - 2) / 4 = 24. A share that rounds to 0 is raised to the 2-pixel
					// padding.
					widths[0] = (maxWidth - (itemTexts.Length - 1) * FieldItemsHorzSpace - FieldItemsHorzPadding) / (itemTexts.Length + 1);
					if (widths[0] == 0)
						widths[0] = FieldItemsHorzPadding;
					for (int i = 1; i < widths.Length; ++i)
					{
						widths[i] = widths[0];
					}
				}
				return widths;
			}

			#region IDisposable Members
			public void Dispose()
			{
				Dispose(true);
				GC.SuppressFinalize(this);
			}

			private bool isDisposed;

			protected virtual void Dispose(bool disposing)
			{
				// Repeated calls return at once; isDisposed is set even when disposing is false,
				// in which case nothing is released.
				if (isDisposed)
					return;

				if (disposing)
				{
					if (_designer != null)
					{
						// Detaches the adorner from the behavior service before unsubscribing and
						// freeing the drawing objects.
						_designer.BehaviorService.Adorners.Remove(Adorner);
					}

					DetachEvents();

					if (font != null)
					{
						font.Dispose();
						font = null;
					}

					if (backgroundBrush != null)
					{
						backgroundBrush.Dispose();
						backgroundBrush = null;
					}

					if (foregroundBrush != null)
					{
						foregroundBrush.Dispose();
						foregroundBrush = null;
					}

					if (borderPen != null)
					{
						borderPen.Dispose();
						borderPen = null;
					}

					if (textBrush != null)
					{
						textBrush.Dispose();
						textBrush = null;
					}

					if (itemTextBrush != null)
					{
						itemTextBrush.Dispose();
						itemTextBrush = null;
					}

					if (selectedAdornerPen != null)
					{
						selectedAdornerPen.Dispose();
						selectedAdornerPen = null;
					}

					if (textFormat != null)
					{
						textFormat.Dispose();
						textFormat = null;
					}

					if (horizonatlTextFormat != null)
					{
						horizonatlTextFormat.Dispose();
						horizonatlTextFormat = null;
					}
				}
				isDisposed = true;
			}
			#endregion
		}

		#region Expression Evaluation
		/// <summary>
		/// Shared value built from a null string; IsEmptyExpression compares against it.
		/// </summary>
		private static readonly ExpressionInfo EmptyExpression = ExpressionInfo.FromString(null);

		private readonly CustomPropertyCollection _properties;

		private IComponentChangeService _componentChangeService;

		private IExpressionEvaluatorService _evaluator;

		protected IExpressionEvaluatorService Evaluator
		{
			get
			{
				// A null result is not cached, so the site lookup repeats on each access until a
				// service is found.
				if (_evaluator == null)
				{
					_evaluator = GetEvaluatorService(Component);
				}
				return _evaluator;
			}
		}

		private static IExpressionEvaluatorService GetEvaluatorService(IComponent component)
		{
			IExpressionEvaluatorService result = null;
			if (component != null && component.Site != null)
			{
				result = component.Site.GetService(typeof(IExpressionEvaluatorService)) as IExpressionEvaluatorService;
			}
			return result;
		}

		protected object EvaluateExpression(ExpressionInfo expression)
		{
			// With no evaluator every evaluation yields null, which the typed helpers below
			// receive as an empty string.
			return (Evaluator == null) ? null : Evaluator.Evaluate(expression);
		}

		protected string EvaluateStringExpression(ExpressionInfo expression)
		{
			// Convert.ToString turns null into an empty string, so this never returns null and
			// parses with the invariant culture.
			return Convert.ToString(EvaluateExpression(expression), CultureInfo.InvariantCulture);
		}

		protected int EvaluateInt32Expression(ExpressionInfo expression)
		{
			// An empty or non-numeric result makes Convert.ToInt32 throw FormatException.
			return Convert.ToInt32(EvaluateStringExpression(expression), CultureInfo.InvariantCulture);
		}

		protected double EvaluateDoubleExpression(ExpressionInfo expression)
		{
			// An empty result yields 0 instead of throwing; otherwise the text is parsed with the
			// invariant culture, so "2.5" gives 2.5 whatever the current culture.
			if (EvaluateStringExpression(expression).Length > 0)
			{
				return Convert.ToDouble(EvaluateStringExpression(expression), CultureInfo.InvariantCulture);
			}
			return 0;
		}

		protected bool EvaluateBooleanExpression(ExpressionInfo expression)
		{
			// Convert.ToBoolean accepts "true" or "false" in any case; any other text, empty
			// included, throws FormatException.
			return Convert.ToBoolean(EvaluateStringExpression(expression), CultureInfo.InvariantCulture);
		}

		protected Enum EvaluateEnumExpression(ExpressionInfo expression, Enum defaultValue)
		{
			string text = EvaluateStringExpression(expression);
			Enum result = defaultValue;
			Type enumType = defaultValue.GetType();
			// defaultValue supplies both the enum type and the fallback: the text must exactly
			// match a defined member name (Enum.IsDefined with a string is case-sensitive),
			// otherwise defaultValue is returned; "None" with GradientType.None as default parses
			// to GradientType.None.
			if (Enum.IsDefined(enumType, text))
			{
				result = (Enum)Enum.Parse(enumType, text);
			}
			return result;
		}

		/// <summary>
		/// Starts from the default color and width and lets the item's own values replace them. A
		/// non-null LineColor is always evaluated. LineWidth is used only when it is a constant
		/// expression whose text casts to a valid Length, so an expression-based width keeps the
		/// default at design time.
		/// </summary>
		internal LineStyle EvaluateDesignLineStyle(DesignLineStyle designLineStyle)
		{
			// The default color is converted with Transparent as the argument to ToColor, and that
			// result is the argument when the item's own color is converted.
			Color lineColor = DesignUtils.Evaluate<string>(Evaluator, designLineStyle.DefaultLineColor).ToColor(Color.Transparent);
			if (designLineStyle.LineColor != null)
			{
				lineColor = DesignUtils.Evaluate<string>(Evaluator, designLineStyle.LineColor).ToColor(lineColor);
			}
			string lineWidth = EvaluateStringExpression(designLineStyle.DefaultLineWidth);
			if (designLineStyle.LineWidth != null && designLineStyle.LineWidth.IsConstant)
			{
				Length parsedLength = (Length)EvaluateStringExpression(designLineStyle.LineWidth);
				if (parsedLength.IsValid)
				{
					lineWidth = parsedLength.ToString(CultureInfo.InvariantCulture);
				}
			}
			return new LineStyle(lineColor, (Length)lineWidth);
		}

		internal FillStyle EvaluateDesignFillStyle(DesignFillStyle designFillStyle)
		{
			// The default gradient style is replaced only by a constant item value naming a
			// defined GradientType member; FillColor is evaluated without the null check used for
			// the gradient style.
			GradientType gradientType = (GradientType)EvaluateEnumExpression(designFillStyle.DefaultGradientStyle, GradientType.None);
			if (designFillStyle.GradientStyle != null && designFillStyle.GradientStyle.IsConstant)
			{
				gradientType = (GradientType)EvaluateEnumExpression(designFillStyle.GradientStyle, gradientType);
			}
			Color mainColor = DesignUtils.Evaluate<string>(Evaluator, designFillStyle.DefaultFillColor).ToColor(Color.Transparent);
			mainColor = DesignUtils.Evaluate<string>(Evaluator, designFillStyle.FillColor).ToColor(mainColor);
			// A None gradient returns a single-color FillStyle and never evaluates the end colors;
			// any other type evaluates the default and item end colors in the same chain as the
			// main color.
			if (gradientType == GradientType.None)
			{
				return new FillStyle(mainColor);
			}
			Color gradientEndColor = DesignUtils.Evaluate<string>(Evaluator, designFillStyle.DefaultGradientEndColor).ToColor(Color.Transparent);
			gradientEndColor = DesignUtils.Evaluate<string>(Evaluator, designFillStyle.GradientEndColor).ToColor(gradientEndColor);
			return new FillStyle(gradientType, mainColor, gradientEndColor);
		}

		internal TextStyle EvaluateDesignTextStyle(DesignTextStyle designTextStyle)
		{
			// Family, size and style are each overridden only by a constant item expression, and
			// size only when its text also casts to a valid Length. The color chain starts from
			// Black, and the item's color text is trimmed before conversion.
			string fontFamily = EvaluateStringExpression(designTextStyle.DefaultFontFamily);
			if (designTextStyle.FontFamily != null && designTextStyle.FontFamily.IsConstant)
			{
				fontFamily = EvaluateStringExpression(designTextStyle.FontFamily);
			}
			string fontSize = EvaluateStringExpression(designTextStyle.DefaultFontSize);
			if (designTextStyle.FontSize != null && designTextStyle.FontSize.IsConstant)
			{
				Length parsedLength = (Length)EvaluateStringExpression(designTextStyle.FontSize);
				if (parsedLength.IsValid)
				{
					fontSize = EvaluateStringExpression(designTextStyle.FontSize);
				}
			}
			FontStyleEx fontStyle = (FontStyleEx)EvaluateEnumExpression(designTextStyle.DefaultFontStyle, FontStyleEx.Regular);
			if (designTextStyle.FontStyle != null && designTextStyle.FontStyle.IsConstant)
			{
				fontStyle = (FontStyleEx)EvaluateEnumExpression(designTextStyle.FontStyle, fontStyle);
			}
			Color mainColor = DesignUtils.Evaluate<string>(Evaluator, designTextStyle.DefaultFontColor).ToColor(Color.Black);
			mainColor = DesignUtils.Evaluate<string>(Evaluator, designTextStyle.FontColor).Trim().ToColor(mainColor);
			return new TextStyle(fontFamily, (Length)fontSize, fontStyle, mainColor);
		}
		#endregion
	}
}
