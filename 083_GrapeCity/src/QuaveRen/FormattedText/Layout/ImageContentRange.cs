/*
 * Represents an image element in formatted text layout and lazily loads its picture from the
 * element's src attribute. GetImage tries an inline base64 data URI first, then the resource
 * locator, then an image locator service from the locator's service provider. Exceptions are
 * traced as warnings. If nothing loads, an embedded placeholder bitmap is used, and whatever image
 * results is cached for later calls.
 */
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.Diagnostics;
using GrapeCity.QuaveRen.Extensibility;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;
using GrapeCity.QuaveRen.Rendering.Components;

using System;
using System.Drawing;
using System.IO;

namespace GrapeCity.QuaveRen.FormattedText.Layout
{
    /// <summary>
    /// ContentRange corresponds to image tag.
    /// </summary>
    internal class ImageContentRange : ContentRange
    {
        /// <summary>
        /// Raw src attribute value; stays null when the element has no src attribute.
        /// </summary>
        private string _imageLocation;
        /// <summary>
        /// Cached result of GetImage; once set, later calls return it without repeating any lookup.
        /// </summary>
        private Image _image;

        public ImageContentRange(CssXmlElement element)
            : base(element)
        {
            if (element.HasAttribute("src"))
                _imageLocation = element.GetAttribute("src");
        }

        public Image GetImage(ResourceLocator resourceLocator)
        {
            if (_image == null)
            {
                try
                {
                    string base64ImageData;
                    // Check if the source is Base64 encoded raw image data
                    if (_imageLocation != null && _imageLocation.Length > 13
                        && _imageLocation.StartsWith("data:", StringComparison.OrdinalIgnoreCase))
                    {
                        // If raw image data is there just read it
                        base64ImageData = _imageLocation.Substring(_imageLocation.IndexOf(";base64,", StringComparison.OrdinalIgnoreCase) + 8);
                        // Decodes only the text after the ';base64,' marker: for
                        // 'data:image/png;base64,' followed by a payload, the substring starts
                        // eight characters past the marker's index, which is where the payload
                        // begins. A decode or image format failure goes to the catch and ends with
                        // the placeholder.
                        _image = Image.FromStream(new MemoryStream(Convert.FromBase64String(base64ImageData)));
                        // Returns early so the locator and service lookups are skipped for inline
                        // data.
                        return _image;
                    }
                    Resource resource = resourceLocator.GetResource(new ResourceInfo(_imageLocation));
                    // A resource without a stream leaves _image null, which lets the service
                    // fallback below run.
                    if (resource.Value != null)
                        _image = Image.FromStream(resource.Value);
                    if (_image == null && resourceLocator.ServiceProvider != null)
                    {
                        var imageLocatorService = (resourceLocator.ServiceProvider.GetService(typeof(IImageLocatorService)) as IImageLocatorService);
                        if (imageLocatorService != null)
                            _image = imageLocatorService.GetImageData(new MemoryImage { Value = _imageLocation, Source = ImageSource.External }, false);
                    }
                }
                catch (Exception ex)
                {
                    // The error is only traced; control then falls through to the placeholder
                    // check.
                    DiagContext.FormattedText.TraceWarning(ex.Message);
                }

                if (_image == null)
                {
                    // Reached when every source failed or threw, so GetImage never hands back
                    // null.
                    Stream stream = GetType().Module.Assembly.GetManifestResourceStream("GrapeCity.QuaveRen.ReportsCore.AssemblyResources.NoImage.bmp");
                    DiagContext.FormattedText.Assert(stream != null, "Unable to locate resource.");
                    _image = new Bitmap(stream, false);
                }
            }
            return _image;
        }
        internal string Src => _imageLocation;

        public override string ToString()
        {
            return "ImageContentRange {" + _imageLocation + "}";
        }
    }
}
