/*
 * Renders the item's Html custom property into a Graphics for the designer surface. Render sets
 * twip units and fills the background color and image. It then evaluates the HTML and builds a
 * measured containing block through BuildContainingBlock and CreateInitialBlock. Finally it draws
 * that block through a GDI render context. Empty or unparseable HTML and parser exceptions produce
 * a red error block instead of an exception.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.FormattedText;
using GrapeCity.QuaveRen.FormattedText.Layout.Boxes;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Image;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.ReportsCore.Tools;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.FormattedText
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal sealed class FormattedTextDesignerHelper
	{
		private readonly CustomReportItem _formattedText;
		private readonly IServiceProvider _services;
		private readonly IExpressionEvaluatorService _expressionContext;

		public FormattedTextDesignerHelper(CustomReportItem reportItemDefinition, IServiceProvider services, IExpressionEvaluatorService expressionContext)
		{
			// Only the item definition is required; services and evaluator may be null.
			if (reportItemDefinition == null)
			{
				throw new ArgumentNullException("reportItemDefinition", "FormattedTextDesignerHelper: reportItemDefinition is not specified");
			}

			_formattedText = reportItemDefinition;
			_services = services;
			_expressionContext = expressionContext;
		}

		public void Render(Graphics graphics, SizeF size, Style designStyle, Image background, float scalingFactor)
		{
			if (graphics == null)
			{
				throw new ArgumentNullException(
					"graphics", "DesignerHelper: graphics is null");
			}

			GraphicsState state = graphics.Save();
			try
			{
				// One point divided by 20 is a twip, so sizes in twips map directly; for example
				// 1440 twips is 72 points, one inch.
				graphics.PageScale = 1f / 20f;
				graphics.PageUnit = GraphicsUnit.Point;

				var destRect = new RectangleF(0f, 0f, size.Width, size.Height);
				var designStyleHelper = new DesignStyle(designStyle, _expressionContext);

				var backColor = designStyleHelper.BackgroundColor.ToColor();
				// An empty background color becomes transparent, and the alpha check then skips
				// the fill.
				var fillColor = !backColor.IsEmpty ? backColor : Color.Transparent;
				if (fillColor.A != 0)
					using (var brush = new SolidBrush(fillColor))
						graphics.FillRectangle(brush, destRect);

				// The background image fills the unscaled area because it is drawn before
				// ScaleTransform.
				if (background != null)
					graphics.DrawImage(background, destRect);

				// Only the HTML content is scaled; BuildContainingBlock divides the viewport by
				// the same factor, so the scaled layout still fills the area.
				graphics.ScaleTransform(scalingFactor, scalingFactor);

				// Null when the item has no Html entry; the check below then skips drawing.
				var htmlExpression = _formattedText.CustomProperties["Html"]?.Value;
				if (_formattedText != null && !string.IsNullOrWhiteSpace(htmlExpression) && htmlExpression != ExpressionInfo.EmptyString)
				{
					// Without an evaluator, the raw expression text is laid out as HTML.
					if (_expressionContext != null)
						htmlExpression = Convert.ToString(
							_expressionContext.Evaluate(htmlExpression),
							CultureInfo.CurrentCulture);

					IContainingBlock block = BuildContainingBlock(_services, size, scalingFactor, htmlExpression,
						DesignTimeFontFactory.Instance);

					// The target device below reports the same capabilities for every feature.
					var context = new GraphicsRenderContext(
						new TargetDevice(),
						GraphicsCanvasFactory.Create(graphics, fontsFactory: DesignTimeFontFactory.Instance),
						new TextMetricsProvider(DesignTimeFontFactory.Instance),
						RenderersFactory.Instance);
					block.Draw(context);
				}
			}
			finally
			{
				graphics.Restore(state);
			}
		}

		internal static IContainingBlock BuildContainingBlock(IServiceProvider services, SizeF size, float scalingFactor, string html, IFontsFactory fontsFactory)
		{
			// Escapes these two delimiters so the parser reads them as text; "<%x/%>" becomes
			// "&lt;%x/%&gt;".
			html = html.Replace("<%", "&lt;%");
			html = html.Replace("/%>", "/%&gt;");
			// The viewport is reduced by the scaling factor; for example 2880 twips at factor 2
			// becomes 1440.
			return CreateInitialBlock(
				services,
				new TextMetricsProvider(fontsFactory),
				new SizeF(size.Width / scalingFactor, size.Height / scalingFactor), html);
		}

		/// <summary>
		/// Creates the initial block from the specified HTML.
		/// </summary>
		/// <param name="services"><see cref="IServiceProvider"/> instance for ResourceLocator.</param>
		/// <param name="size">Size of the viewport.</param>
		/// <param name="metricsProvider">Instance of the <see cref="TextMetricsProvider"/> class.</param>
		/// <param name="html">Prepared HTML.</param>
		/// <returns>Initial block</returns>
		private static IContainingBlock CreateInitialBlock(IServiceProvider services, ITextMetricsProvider metricsProvider, SizeF size, string html)
		{
			try
			{
				// Empty HTML is traced and yields no block at all, not an error block.
				if (string.IsNullOrEmpty(html))
				{
					Trace.TraceError("Invalid Html - source is null or empty.");
					return null;
				}

				// Services may be null; the resource locator comes from the service provider first
				// and falls back to the report's own locator.
				var report = (PageReport)services?.GetService(typeof(PageReport));
				var locator = (ResourceLocator)services?.GetService(typeof(ResourceLocator)) ?? report?.ResourceLocator;
				IContainingBlock block = ContainingBlockFactory.Create(html, locator, metricsProvider, imageService: new ImageLocatorService(locator, ImageConverterService.Instance, report?.Report), getViewportSize: () => size);
				// A null result from the factory is shown as the body-not-found message.
				if (block == null)
				{
					return CreateErrorBlock(metricsProvider, size, "<html><body><span style='color:red'>" + CommonResources.HtmlBodyNodeNotFound + "</span></body></html>");
				}
				// Measuring here means callers receive a block already laid out for the viewport.
				block.Measure(size);
				return block;
			}
			catch (FormattedTextException ex)
			{
				// Invalid HTML - source
				Trace.TraceError("Invalid Html - " + ex);

				// A FormattedTextException is traced and shown with the same body-not-found
				// message.
				return CreateErrorBlock(metricsProvider, size, "<html><body><span style='color:red'>" + CommonResources.HtmlBodyNodeNotFound + "</span></body></html>");
			}
			catch (Exception ex)
			{
				// Invalid HTML - source
				Trace.TraceError("Invalid Html - " + ex);

				// Any other exception is shown with its message inserted into the invalid-HTML
				// text.
				return CreateErrorBlock(metricsProvider, size,
					"<html><body><span style='color:red'>" + string.Format(CommonResources.InvalidHTML, ex.Message) + "</span></body></html>");
			}
		}

		private static IContainingBlock CreateErrorBlock(ITextMetricsProvider metricsProvider, SizeF size, string HTMLWithError)
		{
			// The error block is built with no resource locator or image service, and failures
			// here aren't caught.
			IContainingBlock block = ContainingBlockFactory.Create(HTMLWithError, null, metricsProvider, null, getViewportSize: () => size);
			block.Measure(size);
			return block;
		}

		internal sealed class TargetDevice : ITargetDevice
		{
			/// <summary>
			/// Every feature returns a DeviceCapabilities built from false and null, whatever
			/// feature is asked for.
			/// </summary>
			public DeviceCapabilities this[Features feature]
			{
				get
				{
					return new DeviceCapabilities(false, null);
				}
			}
		}
	}
}
