/*
 * Turns image locators into raw bytes and System.Drawing images for a report, and gives out the
 * keys under which they are cached. The public overloads build an ImageLocator from an image item,
 * a layout area, a style or explicit values, and then funnel into GetImageData(ImageLocator,
 * bool). That method checks the report's ICacheService under the locator key; on a miss it calls
 * GetImageBytes, decodes the bytes, and stores the decoded image. GetImageBytes picks the byte
 * source by ImageSource: a resource or file for External, the base64 data of a named embedded
 * image for Embedded, or the value itself for Image. Without a report, caching is skipped and
 * external names are read as file paths.
 */
using System;
using System.Drawing;
using System.Security.Cryptography;
using System.Security.Permissions;
using System.Drawing.Imaging;
using System.IO;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Image;
using GrapeCity.QuaveRen.Rendering.Cache;
using GrapeCity.QuaveRen.ReportsCore.CustomFunctions;
using GrapeCity.QuaveRen.Diagnostics;
using GrapeCity.QuaveRen.Extensibility;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using IDisposable = System.IDisposable;

namespace GrapeCity.QuaveRen.Rendering.Image
{
    using Image = System.Drawing.Image;

    [SmartAssembly.Attributes.DoNotObfuscate]
    internal sealed class ImageLocatorService : IInternalImageLocatorService, IDisposable
    {
        /// <summary>
        /// Stays null when the parameterless constructor is used; the cache and the resource
        /// locator are then bypassed.
        /// </summary>
        readonly Report report;
        bool isDisposed;

        public ImageLocatorService() {}

        public ImageLocatorService(Report report)
        {
            if(report == null)
                DiagContext.RaiseException("Invalid report", new ArgumentNullException(nameof(report)));
            isDisposed = false;
            this.report = report;
        }

        public ImageLocator GetImageLocator(object value, ImageSource source, string mimeType)
        {
            return new ImageLocator(report, value, source, mimeType);
        }

        public ImageLocator GetImageLocator(ILayoutArea area)
        {
            return new ImageLocator(area);
        }

        /// <summary>
        /// Both area sizes are passed as 0, so a zero item size stays 0 instead of falling back.
        /// </summary>
        public ImageLocator GetImageLocator(IImage imageItem)
        {
            return new ImageLocator(imageItem, report, 0, 0);
        }

        public Image GetImageData(IImage imgDefinition, bool useCache)
        {
            if (imgDefinition == null)
            {
                DiagContext.Data.Fail("Utils.GetImageData: undefined report image item.");
                return null;
            }
            return GetImageData(new ImageLocator(imgDefinition, report, 0, 0), useCache);
        }

        public Image GetImageData(IImage imgDefinition, bool useCache, float width, float height)
        {
            if (imgDefinition == null)
            {
                DiagContext.Data.Fail("Utils.GetImageData: undefined report image item.");
                return null;
            }
            return GetImageData(new ImageLocator(imgDefinition, report, width, height), useCache);
        }

        public Image GetImageData(ILayoutArea area, bool useCache, float width, float height)
        {
            if (area == null)
            {
                DiagContext.Data.Fail("Utils.GetImageData: undefined report image item.");
                return null;
            }
            return GetImageData(new ImageLocator(area), useCache);
        }

        /// <summary>
        /// The report that the item itself supplies as a service takes precedence over this
        /// service's report. A null width or height keeps the item's own size, even when that size
        /// is 0.
        /// </summary>
        public byte[] GetImageBytes(IImage imgDefinition, float? width, float? height)
        {
            var report = (IReport) imgDefinition.GetService(typeof (IReport));
            return GetImageBytes(new ImageLocator(imgDefinition, report ?? this.report, width, height));
        }

        public Image GetImageData(ILayoutArea area, bool useCache)
        {
            if (area == null)
            {
                DiagContext.Data.Fail("Utils.GetImageData: undefined report image item.");
                return null;
            }
            return GetImageData(new ImageLocator(area), useCache);
        }

        /// <summary>
        /// Both the cache lookup and the byte fetch use the same locator, so the key that is read
        /// and the key that is written always match.
        /// </summary>
        public Image GetImageData(ImageLocator locator, bool useCache)
        {
            if (!locator.HasValue)
            {
                DiagContext.Data.TraceWarning("Utils.GetImageData: Image is undefined");
                return null;
            }

            ICacheService cacheService = null;
            Image imgData = null;
            string key = locator.Key;
            // The cache is only consulted when one was requested and a report exists to supply it.
            if (useCache && report != null)
            {
                //try access cache
                cacheService = report.GetService(typeof(ICacheService)) as ICacheService;
                // A report that has no cache service yields null here; there is no fallback to an
                // uncached fetch.
                if (cacheService == null)
                {
                    DiagContext.Data.Fail("Error accessing cache service");
                    return null;
                }
                // A cached entry that is not an Image counts as a miss.
                imgData = cacheService.GetData(key) as Image;
            }
            if (imgData == null)
            {
                if (useCache)
                    DiagContext.Data.TraceVerbose("Utils.GetImageData: image is not found in cache, fetching data from report.");
                byte[] bytes = GetImageBytes(locator);
                if (bytes != null)
                {
                    try
                    {
                        imgData = Image.FromStream(new MemoryStream(bytes));
                    }
                    catch (Exception)
                    {
                        // A decode failure is only traced; imgData stays null and is reported just
                        // below.
                        DiagContext.Data.TraceError("Utils.GetImageData: error reading image data.");
                    }
                    
                }
                // A failed result is never cached, so the next call tries the fetch again.
                if (imgData == null)
                    DiagContext.Data.TraceError("Utils.GetImageData: failed to read image data.");
                else if (useCache && cacheService != null)
                    cacheService.SetData(key, imgData);
            }
            return imgData;
        }

        internal byte[] GetImageBytes(ImageLocator locator)
        {
            if (!locator.HasValue)
            {
                DiagContext.Data.TraceWarning("ImageLocatorService.GetImageBytes: locator doesn't have value.");
                return null;
            }

            byte[] bytes = null;

            switch (locator.Source)
            {
                case ImageSource.External:
                    // A value that is not a string gives a null name here.
                    string imageName = locator.Value as string;
                    if (report != null)
                    {
                        // The report's ResourceLocator resolves the name. A resource whose stream
                        // is null makes the whole call return null.
                        var locatorService = report.GetService(typeof(ResourceLocator)) as ResourceLocator;
                        DiagContext.Data.Assert(locatorService != null,"Resource locator service is not available");
                        var res = locatorService.GetResource(new ResourceInfo(imageName));
                        if (res.Value == null)
                            return null;
                        bytes = ReadWholeStream(res.Value);
                        DiagContext.Data.Assert(bytes != null, "Utils.GetImageData: failed to read image from '{0}'.",locator.Value);
                    }
                    else
                    {
                        try
                        {
                            // Without a report, the name is read as a file path. Any read error is
                            // traced and leaves bytes null.
                            bytes = File.ReadAllBytes(imageName);
                        }
                        catch (Exception)
                        {
                            DiagContext.Data.TraceError("Utils.GetImageData: error reading image data.");
                        }
                    }
                    break;
                case ImageSource.Embedded:
                    // The page report comes from the locator's own report. When that service is
                    // missing, FindEmbededImage falls back to this service's report.
                    object service = locator.Report.GetService(typeof(PageReport));
                    // For a string value the key equals the string, so the key doubles as the
                    // embedded image name.
                    var image = FindEmbededImage(locator.Key, service as PageReport);
                    if (image == null || string.IsNullOrEmpty(image.ImageData))
                    {
                        DiagContext.Data.TraceError("Utils.GetImageData: can't access image data.");
                        break;
                    }
                    try
                    {
                        // Malformed base64 is traced, and null bytes are returned.
                        bytes = Convert.FromBase64String(image.ImageData);
                    }
                    catch (Exception)
                    {
                        DiagContext.Data.TraceError("Utils.GetImageData: error reading image data.");
                    }
                    break;
                case ImageSource.Image:
                    try
                    {
                        // A byte array, such as a visualizer already rendered by the image-item
                        // constructor, is used directly. Otherwise the value is cast to a
                        // visualizer and rendered at the locator's size; the cast fails for any
                        // other type, and that failure is caught and traced.
                        if (locator.Value is byte[])
                            bytes = locator.Value as byte[];
                        else
                            bytes = ((ImageVisualizerBase) locator.Value).GetImage(locator.Width, locator.Height);
                    }
                    catch (Exception)
                    {
                        DiagContext.Data.TraceError("Utils.GetImageData: error reading image data.");
                    }
                    break;
                default:
                    DiagContext.Data.TraceError("Unsupported image source: '{0}'", locator.Source);
                    break;
            }
            return bytes;
        }

        /// <summary>
        /// A seekable stream is read into an array sized to its Length. Disposing the BinaryReader
        /// also closes the stream. A non-seekable stream is read in 4096-byte growth steps by
        /// ReadStream.
        /// </summary>
        private static byte[] ReadWholeStream(Stream stream)
        {
            if (stream == null)
                throw new ArgumentNullException(nameof(stream));
            if (!stream.CanRead)
                throw new ArgumentException("stream is unreadable");
            if (stream.CanSeek)
            {
                using (var binaryReader = new BinaryReader(stream))
                {
                    var readBytes = new byte[stream.Length];
                    binaryReader.Read(readBytes, 0, readBytes.Length);
                    return readBytes;
                }
            }
            var buffer = new byte[4096];
            ReadStream(stream, ref buffer, 0);
            return buffer;
        }

        /// <summary>
        /// Recurses once per Read call, growing the buffer by 4096 whenever it is full and trimming
        /// it to the bytes read once Read returns 0. For a 5000-byte stream: the first read fills
        /// 4096, the buffer grows to 8192, the next read adds 904, and the final read of 0 trims
        /// the buffer to 5000.
        /// </summary>
        private static void ReadStream(
          Stream streamToRead,
          ref byte[] whereToStoreBytes,
          int readSoFar)
        {
            int num = streamToRead.Read(whereToStoreBytes, readSoFar, whereToStoreBytes.Length - readSoFar);
            if (0 == num)
            {
                Array.Resize(ref whereToStoreBytes, readSoFar);
            }
            else
            {
                if (readSoFar + num == whereToStoreBytes.Length)
                    Array.Resize(ref whereToStoreBytes, whereToStoreBytes.Length + 4096);
                ReadStream(streamToRead, ref whereToStoreBytes, readSoFar + num);
            }
        }

        /// <summary>
        /// Names are compared ignoring case under the invariant culture; the first match in list
        /// order wins. A null image list gives null.
        /// </summary>
        private QuaveRen.PageReportModel.EmbeddedImage FindEmbededImage(string valueName, PageReport pageReport)
        {
            if(pageReport == null)
                pageReport = report.PageReport;
            if (pageReport.Report.EmbeddedImages == null)
            {
                DiagContext.Data.TraceVerbose("Report.EmbededImages: there are no images, embeded in this report.");
                return null;
            }
            for (int i = 0; i < pageReport.Report.EmbeddedImages.Count; i++)
            {
                if (String.Compare(pageReport.Report.EmbeddedImages[i].Name, valueName, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
                    return pageReport.Report.EmbeddedImages[i];
            }
            DiagContext.Data.TraceVerbose("Report.EmbededImages: failed to find embeded image with name '{0}'.", valueName);
            return null;
        }

        /// <summary>
        /// Gives the same key that GetImageData uses for the same area, so callers can look the
        /// image up in the cache themselves.
        /// </summary>
        public string GetImageKey(ILayoutArea area)
        {
            if (area == null)
            {
                DiagContext.Data.Fail("Utils.GetImageKey: undefined layout area.");
                return null;
            }
            return new ImageLocator(area).Key;
        }

        public string GetImageKey(IImage image, float? width, float? height)
        {
            if (image == null)
            {
                DiagContext.Data.Fail("Utils.GetImageKey: undefined report image item.");
                return null;
            }
            return new ImageLocator(image, report, width, height).Key;
        }

        /// <summary>
        /// Hands a cached image back to the report's cache service. Without a report, nothing
        /// happens.
        /// </summary>
        public void ReleaseImageData(ref Image cachedImage)
        {
            if (report == null)
                return;

            //try access cache
            var cacheService = report.GetService(typeof(ICacheService)) as ICacheService;
            if (cacheService != null)
            {
                cacheService.ReleaseObject(cachedImage);
            }
            else
                DiagContext.Data.Fail("Can't get cache service");
        }

        public Image GetImageData(IStyle style, bool useCache)
        {
            if (style == null)
            {
                DiagContext.Data.Fail("Utils.GetImageData: undefined style.");
                return null;
            }

            // The style supplies no size, so a visualizer background is hashed and rendered at 0
            // by 0.
            return GetImageData(new ImageLocator(report, style.BackgroundImageValue, style.BackgroundImageSource, style.BackgroundImageMimeType), useCache);
        }

        public string GetImageKey(IStyle style)
        {
            if (style == null)
            {
                DiagContext.Data.Fail("Utils.GetImageKey: undefined style.");
                return null;
            }
            return new ImageLocator(report, style.BackgroundImageValue, style.BackgroundImageSource, style.BackgroundImageMimeType).Key;
        }

        public void Dispose()
        {
            if (isDisposed)
                return;
            isDisposed = true;
            return;
        }
    }
}
