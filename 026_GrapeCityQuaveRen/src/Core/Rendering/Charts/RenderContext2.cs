/*
 * Bundles a font resolver, a text-metrics provider and an image-locator service into one object so
 * they can be passed around together. Each is stored once by the constructor and then only read
 * back through a matching property.
 */
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal class RenderContext2
	{
		private readonly FontInfoResolver resources;
		private readonly GrapeCity.QuaveRen.Drawing.ITextMetricsProvider metricsProvider;
		private readonly GrapeCity.QuaveRen.Extensibility.Rendering.IImageLocatorService imageService;

		/// <summary>
		/// No argument is checked, so a property returns null if null was passed in.
		/// </summary>
		public RenderContext2(FontInfoResolver resources, GrapeCity.QuaveRen.Drawing.ITextMetricsProvider metricsProvider, GrapeCity.QuaveRen.Extensibility.Rendering.IImageLocatorService imageService)
		{
			this.resources = resources;
			this.metricsProvider = metricsProvider;
			this.imageService = imageService;
		}

		public FontInfoResolver Resources
		{
			get { return resources; }
		}

		public GrapeCity.QuaveRen.Drawing.ITextMetricsProvider MetricsProvider
		{
			get { return metricsProvider; }
		}

		public GrapeCity.QuaveRen.Extensibility.Rendering.IImageLocatorService ImageService
		{
			get { return imageService; }
		}
	}
}
