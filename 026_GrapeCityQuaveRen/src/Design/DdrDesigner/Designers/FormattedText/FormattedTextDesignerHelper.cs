using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.FormattedText;
using GrapeCity.QuaveRen.FormattedText.Layout;
using GrapeCity.QuaveRen.FormattedText.Layout.Boxes;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Image;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.QuaveRen.ReportsCore.Tools;
using GrapeCity.QuaveRen.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using ExpressionInfo = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo;
using Image = System.Drawing.Image;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.FormattedText
{
	using GraphicsState = System.Drawing.Drawing2D.GraphicsState;
	using GraphicsCanvasFactory = GrapeCity.QuaveRen.Drawing.Gdi.GraphicsCanvasFactory;
	/// <summary>
	/// Contains rendering methods to be used by designer user controls.
	/// </summary>
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	internal sealed class FormattedTextDesignerHelper
	{
		#region Fields (4)
		private readonly CustomReportItem _formattedText;
		private readonly IServiceProvider _services;
		private readonly IExpressionEvaluatorService _expressionContext;
		private readonly IFontsFactory _fontsFactory;
		#endregion // Fields (4)



		#region Constructors (1)
		/// <summary>
		/// Initializes a new instance of the <see cref="FormattedTextDesignerHelper"/> class.
		/// </summary>
		/// <param name="reportItemDefinition"> The FormattedText.</param>
		/// <param name="services"> The service provider.</param>
		/// <param name="expressionContext">The evaluator service.</param>
		/// <param name="fontsFactory"> The fonts factory.</param>
		public FormattedTextDesignerHelper(CustomReportItem reportItemDefinition, IServiceProvider services, IExpressionEvaluatorService expressionContext, IFontsFactory fontsFactory)
		{
			// Only the report item is required; services, evaluator and fonts factory may be null.
			if (reportItemDefinition == null)
				throw new ArgumentNullException("reportItemDefinition", "FormattedTextDesignerHelper: reportItemDefinition is not specified");
			_formattedText = reportItemDefinition;
			_services = services;
			_expressionContext = expressionContext;
			_fontsFactory = fontsFactory;
		}

		#endregion // Constructors (1)



		#region Methods (4)

		/// <summary>
		/// Renders formattedtext.
		/// </summary>
		/// <param name="graphics">The graphics.</param>
		/// <param name="size">The size of rectangle in twips.</param>
		/// <param name="designStyle">The design style.</param>
		/// <param name="background">The background.</param>
		/// <param name="scalingFactor">The scaling factor.</param>
		public void Render(Graphics graphics, SizeF size,GrapeCity.QuaveRen.PageReportModel.Style designStyle, Image background, float scalingFactor)
		{
			if (graphics == null)
				throw new ArgumentNullException("graphics", "DesignerHelper: graphics is null");

			GraphicsState state = graphics.Save();
			try
			{
				// Page units of 1/20 point make one unit one twip, so the size argument is given
				// in twips.
				graphics.PageScale = 0.05f;
				graphics.PageUnit = GraphicsUnit.Point;
				RectangleF region = new RectangleF(0, 0, size.Width, size.Height);
				DesignStyle style = new DesignStyle(designStyle, _expressionContext);

				// Background color
				Color bgColor = style.BackgroundColor.ToColor();
				// An empty color is read as transparent, and fully transparent colors skip the
				// fill.
				Color bgColorUsed = bgColor.IsEmpty ? Color.Transparent : bgColor;
				// Fill rectangle with background color.
				if (bgColorUsed.A != 0)
					using (SolidBrush brush = new SolidBrush(bgColorUsed))
						graphics.FillRectangle(brush, region);

				// Draw background image if it exists.
				if (background != null)
					graphics.DrawImage(background, region);

				// Scaling to the zoom of report designer
				graphics.ScaleTransform(scalingFactor, scalingFactor);
				ExpressionInfo html = _formattedText.CustomProperties["Html"]?.Value;

				// At this point we already made sure that FormattedText isn't null
				if ((_formattedText != null) && 
					(!string.IsNullOrWhiteSpace(html)) && 
					(html != ExpressionInfo.EmptyString))
				{
					// Without an evaluator the raw expression text is rendered as the HTML.
					if(_expressionContext != null)
						html = Convert.ToString(_expressionContext.Evaluate(html), System.Globalization.CultureInfo.CurrentCulture);
					IContainingBlock textBox = BuildContainingBlock(_services, size, scalingFactor, html, _fontsFactory);
					
					var device = new TargetDevice();
					GraphicsRenderContext context = new GraphicsRenderContext(device,
						GraphicsCanvasFactory.Create(graphics),
						new TextMetricsProvider(_fontsFactory, true), RenderersFactory.Instance,
						null, null, true, true, true);

					textBox?.Draw(context);
				}
			}
			finally
			{
				// Restoring the state undoes the page units and scaling, so the caller's graphics
				// stay unchanged.
				graphics.Restore(state);
			}

		}

		/// <summary>
		/// Builds FormattedText.
		/// </summary>
		/// <param name="services">The service provider.</param>
		/// <param name="size">The report item size.</param>
		/// <param name="scalingFactor">The report item scaling factor.</param>
		/// <param name="html">Html string.</param>
		/// <param name="fontsFactory">Fonts factory.</param>
		/// <returns>The block to drow</returns>
		internal static IContainingBlock BuildContainingBlock(IServiceProvider services, SizeF size, float scalingFactor, string html, IFontsFactory fontsFactory)
		{
			// Escaping these markers makes them show as literal text rather than being parsed as
			// markup.
			html = html.Replace("<%","&lt;%");
			html = html.Replace("/%>", "/%&gt;");
			return CreateInitialBlock(services, new TextMetricsProvider(fontsFactory, true),
				new SizeF(size.Width / scalingFactor, size.Height / scalingFactor), html);
		}

		/// <summary>
		/// Creates the initial block.
		/// </summary>
		/// <param name="services">The service provider.</param>
		/// <param name="metricsProvider">The metrics provider.</param>
		/// <param name="size">The size</param>
		/// <param name="html">The source Html.</param>
		/// <returns>The block to drow</returns>
		private static IContainingBlock CreateInitialBlock(IServiceProvider services, ITextMetricsProvider metricsProvider, SizeF size, string html)
		{
			try
			{
				// Returns null rather than an error block, so callers must check the result.
				if(string.IsNullOrEmpty(html))
				{
					Trace.TraceError("Invalid Html - source is null or empty.");
					return null;
				}

				PageReport pageReport = services?.GetService(typeof(PageReport)) as PageReport;
				// The resource locator from the service wins; the report's own locator is the
				// fallback and may also be null.
				var resLocator = (services?.GetService(typeof(ResourceLocator)) as ResourceLocator) ?? pageReport?.ResourceLocator;
				IContainingBlock textBox = ContainingBlockFactory.Create(html, resLocator, metricsProvider, new ImageLocatorService(resLocator, ImageConverterService.Instance, pageReport?.Report), () =>
				{
					return size;
				});
				// A null block from the factory shows a red error message in the item rather than
				// failing the paint.
				if (textBox == null)
					return CreateErrorBlock(metricsProvider, size, 
						"<html><body><span style='color:red'>" + 
						CommonResources.HtmlBodyNodeNotFound + 
						"</span></body></html>");

				textBox.Measure(size);
				return textBox;
			}
			catch (FormattedTextException error)
			{
				// Parse errors are shown to the user as a red message inside the item instead of
				// being rethrown.
				Trace.TraceError("Invalid Html - " + error);
				return CreateErrorBlock(metricsProvider, size, 
					"<html><body><span style='color:red'>" + 
					CommonResources.HtmlBodyNodeNotFound + 
					"</span></body></html>");
			}
			catch (Exception error)
			{
				Trace.TraceError("Invalid Html - " + error);
				return CreateErrorBlock(metricsProvider, size, 
					"<html><body><span style='color:red'>" + 
					string.Format(CommonResources.InvalidHTML, error.Message) +
					"</span></body></html>");
			}
		}

		private static IContainingBlock CreateErrorBlock(ITextMetricsProvider metricsProvider, SizeF size, string HTMLWithError)
		{
			// No resource or image locators are given, so the error HTML must be self-contained.
			IContainingBlock textBox = ContainingBlockFactory.Create(HTMLWithError, null, metricsProvider, null, () => size);
			textBox.Measure(size);
			return textBox;
		}

		#endregion Other Methods
		internal sealed class TargetDevice : ITargetDevice
		{
			public DeviceCapabilities this[Features feature]
			{
				get
				{
					// Reports every feature as unsupported for design-time drawing.
					return new DeviceCapabilities(false, null);
				}
			}
		}
	}
}
