/*
 * Bundles the resource provider, text metrics provider and image locator used when creating boxes.
 * It also resolves the default font family lazily by asking the metrics provider for the family of
 * an empty name.
 */
using System;

using GrapeCity.QuaveRen.Extensibility.Rendering;

namespace GrapeCity.QuaveRen.FormattedText.Layout.Boxes
{
    class CreateBoxContext
    {
        public CreateBoxContext(ResourceProvider resources, GrapeCity.QuaveRen.Drawing.ITextMetricsProvider metricsProvider, IImageLocatorService imageService)
        {
            Resources = resources;
            MetricsProvider = metricsProvider;
            ImageService = imageService;
        }



        public ResourceProvider Resources { get; }

        public GrapeCity.QuaveRen.Drawing.ITextMetricsProvider MetricsProvider { get; }

        public IImageLocatorService ImageService { get; }

        private String _defaultFont;
        public String DefaultFont
        {
            get
            {
                if (_defaultFont != null)
                    return _defaultFont;

                // A null answer is not stored, so the provider is asked again on the next read.
                return _defaultFont = MetricsProvider.GetFontFamily(String.Empty);
            }
        }
    }
}
