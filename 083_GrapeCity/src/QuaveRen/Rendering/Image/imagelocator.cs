/*
 * Gathers the value, source kind, MIME type, owning report and size that identify one image, taken
 * from explicit arguments, from a report image item, or from a layout area's background style.
 * Each constructor ends by deriving Key through ComputeHash, so equal strings, byte arrays with
 * equal contents, or visualizer hashes for the same size give equal keys, which callers use for
 * caching and embedded-image lookup. The static HasBackgroundImage overloads apply the same
 * emptiness test as HasValue without building a locator.
 */
#region Using directives


using System.Drawing;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using GrapeCity.QuaveRen.Diagnostics;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Extensibility;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.ReportsCore.CustomFunctions;
using LayoutStyle = GrapeCity.QuaveRen.Rendering.Components.Style;

#endregion

namespace GrapeCity.QuaveRen.Rendering.Image
{
    internal struct ImageLocator
    {
        /// <summary>
        /// Name of a report custom property; when it parses as true, the background of a section or
        /// fixed page is dropped in the layout-area constructor.
        /// </summary>
        const string DesignTimeBackgroundRenderingPropertyName = "report:DesignTimeBackgroundRendering";
        /// <summary>
        /// Zero means no size is known; the size is passed to visualizers and into the hash.
        /// </summary>
        float _width, _height;
        readonly object value;
        readonly ImageSource source;
        readonly string mimeType;
        IReport report;
        string key;

        public ImageLocator(IReport report, object value, ImageSource source, string mimeType)
        {
            this.value = value;
            this.source = source;
            this.mimeType = mimeType;
            this.report = report;
            // No size is known here, so the hash is taken at 0 by 0; a visualizer value is hashed
            // as if it had no size.
            key = ComputeHash(value, 0, 0);
            _width = 0;
            _height = 0;
        }

        public ImageLocator(IImage image, IReport report, float? areaWidth, float? areaHeight)
        {
            DiagContext.Layout.Assert(image != null, "Invalid image");
            object imageValue = image.Value;
            // A zero item width falls back to the area width only when one is given. For example,
            // item width 0 with areaWidth 1440 gives 1440, but areaWidth 0 still gives 0, and any
            // nonzero item width is kept as it is.
            _width = image.Width.ToTwips() == 0 && areaWidth != null ? areaWidth.Value : image.Width.ToTwips();
            _height = image.Height.ToTwips() == 0 && areaHeight != null ? areaHeight.Value : image.Height.ToTwips();

            // A visualizer is rendered to its image at the resolved size only for
            // ImageSource.Image. For other sources the value becomes null, so HasValue is false
            // and nothing is fetched later.
            if (imageValue is ImageVisualizerBase)
            {
                if(image.Source == ImageSource.Image)
                    value = (imageValue as ImageVisualizerBase).GetImage(_width, _height);
                else
                    value = null;
            }
            else
                value = imageValue;
            source = image.Source;
            mimeType = image.MimeType;
            // This runs after the value is replaced, so a rendered visualizer is hashed by its
            // returned image rather than by the visualizer itself.
            key = ComputeHash(value, _width, _height);
            this.report = report;
        }

        /// <summary>
        /// Every field gets an empty default first, so each early return below leaves a locator
        /// whose HasValue is false and whose Key is empty.
        /// </summary>
        public ImageLocator(ILayoutArea area)
        {
            source = ImageSource.External;
            value = null;
            mimeType = null;
            report = null;
            key = string.Empty;
            _width = 0;
            _height = 0;

            if (area == null)
            {
                DiagContext.Layout.Fail("Invalid LayoutArea");
                return;
            }
            IStyle evaluator = Utils.GetStyle(area);
            if (evaluator == null)
            {
                DiagContext.Layout.Fail("Can't get style evaluator.");
                return;
            }
            _width = area.Width;
            _height = area.Height;
            value = evaluator.BackgroundImageValue;
            source = evaluator.BackgroundImageSource;
            mimeType = evaluator.BackgroundImageMimeType;
            key = ComputeHash(value, _width, _height);
            report = area.GetReport();
            if(report is Report)
            {
                // The design-time switch is only checked for sections and fixed pages of a Report;
                // other areas keep their background value.
                if(area is ILayoutSection || area.ReportItem is IFixedPage)
                {
                    var pageReport = ((Report)report).PageReport;
                    if(pageReport == null || pageReport.Report == null)
                        return;
                    var customProperty = pageReport.Report.CustomProperties[DesignTimeBackgroundRenderingPropertyName];
                    if (customProperty != null)
                    {
                        bool isValid;
                        // bool.TryParse ignores case. Text that cannot be parsed, or false, leaves
                        // the image in place.
                        bool parsed = bool.TryParse((string)customProperty.Value, out isValid);
                        if (parsed)
                        {
                            if (isValid)
                                value = null;
                        }
                    }
                }
            }
        }

        public object Value => value;

        /// <summary>
        /// Null and an empty string both count as no value. Any other object counts as present,
        /// including an empty byte array.
        /// </summary>
        public bool HasValue
        {
            get
            {
                if (Value is string)
                    return ((string)Value).Length > 0;
                return Value != null;
            }
        }

        public static bool HasBackgroundImage(ILayoutArea area)
        {
            IStyle evaluator = Utils.GetStyle(area);
            return HasBackgroundImage(evaluator);
        }

        public static bool HasBackgroundImage(IReportItem reportItem)
        {
            if (reportItem == null)
            {
                DiagContext.Layout.Fail("Invalid reportItem");
                return false;
            }
            return HasBackgroundImage(reportItem.Style);
        }

        public static bool HasBackgroundImage(IStyle evaluator)
        {
            if (evaluator == null)
            {
                DiagContext.Layout.Fail("Invalid Style");
                return false;
            }
            object value = evaluator.BackgroundImageValue;
            if (value is string)
                return ((string)value).Length > 0;
            return value != null;
        }

        public ImageSource Source => source;

        public string MimeType => mimeType;

        public IReport Report => report;

        public string Key => key;

        public float Width => _width;

        public float Height => _height;

        /// <summary>
        /// A string is its own key, so an external path or an embedded image name passes through
        /// unchanged. A byte array becomes the uppercase hex of its MD5, which is 32 characters. A
        /// visualizer supplies its own hash for the size. Null, or any other type after a
        /// diagnostic failure, gives an empty key.
        /// </summary>
        private static string ComputeHash(object value,float w,float h)
        {
            string key = string.Empty;
            if (value == null)
                return key;

            if (value is string)
            {
                key = value as string;
            }
            else if (value is ImageVisualizerBase)
            {
                return (value as ImageVisualizerBase).GetImageHash(w,h);
            }
            else if (value is byte[])
            {
                var md5 = HashCalculator.ComputeMD5(new MemoryStream((byte[])value));
                var builder = new StringBuilder(md5.Length);
                for (int i = 0; i < md5.Length; i++)
                {
                    builder.Append((md5[i]).ToString("X2"));
                }
                key = builder.ToString();
            }
            else
            {
                DiagContext.Layout.Fail("Invalid image data");
            }
            return key;
        }
    }
}
