/*
 * Produces a PNG icon for an icon set by cutting one 24-pixel square out of a 120 by 24 image
 * strip chosen by name, or returns a shared blank image when nothing is selected or a step fails.
 * EvalIconSet reads the strip name and five flags and takes the first true flag. It looks for the
 * strip first through the resource locator and then among the assembly's embedded resources.
 * GetImageItemFromStream crops the icon into a new stream, and StreamToByteArray copies whichever
 * stream was chosen, substituting the blank image for null.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using GrapeCity.QuaveRen.Diagnostics;
using GrapeCity.QuaveRen.Extensibility;

namespace GrapeCity.QuaveRen.ReportsCore.CustomFunctions
{
    /// <summary>
    /// A helper class that contains logic to create IconSets
    /// </summary>
    internal static class IconSetDataVisualizer
    {
        internal static readonly string BlankImageName = "Blank";

        // icon width and height in pixel
        private const int IconWidth = 24;
        private const int IconHeight = 24;

        internal static readonly string IconSetResourcesNamePrefix = "GrapeCity.QuaveRen.ReportsCore.AssemblyResources.IconSet.";
        internal static readonly string ImageExtension = ".png";
        /// <summary>
        /// Loaded on first use and then reused by later calls; loading is retried on each call
        /// while the field is still null.
        /// </summary>
        private static Stream _blankImage;
        
        /// <summary>
        /// This function evaluate an IconSet ang return image as byte[].
        /// The function have 6 arguments but in fact only 2 are necessary:
        ///   'Name of image strip' -
        ///   '1 or 0' -
        /// The rest of arguments '1 or 0' are optional. 
        /// </summary>
        /// <param name="args">IconSet arguments</param>
        /// <param name="resourceLocator">Resource locator object</param>
        /// <returns>IconSet image</returns>
        internal static byte[] EvalIconSet(object[] args, ResourceLocator resourceLocator)
        {
            if (_blankImage == null)
            {
                var metaInfoType = typeof(IconSetDataVisualizer);
                _blankImage = metaInfoType.Assembly.GetManifestResourceStream(IconSetResourcesNamePrefix + BlankImageName + ImageExtension);
            }
            if (_blankImage == null)
                DiagContext.ReportObjectModel.TraceError("Unable to load blank image, will use null instead");

            var resultImage = _blankImage;
            if (args == null)
            {
                DiagContext.ReportObjectModel.TraceError("arguments passed in EvalIconSet are null");
                return StreamToByteArray(resultImage);
            }
            // Exactly six arguments are required, the strip name followed by five flags (one per
            // icon position); any other count returns the blank image.
            if (args.Length != 6)
            {
                DiagContext.ReportObjectModel.TraceError("Expected 6 arguments for EvalIconSet functions but get {0} arguments", args.Length);
                return StreamToByteArray(resultImage);
            }

            var imageName = args[0] as string;
            if (string.IsNullOrEmpty(imageName))
            {
                DiagContext.ReportObjectModel.TraceError("Name of Image Strip is not set");
                return StreamToByteArray(resultImage);
            }

            // Flags are scanned in order, and the first true one whose strip yields an icon wins;
            // for {"MyStrip", false, false, true, false, false}, flag 3 selects icon index 2. A
            // null or unconvertible flag stops the scan and leaves the blank image.
            for (var i = 1; i < 6; i++)
            {
                if (args[i] == null)
                {
                    DiagContext.ReportObjectModel.TraceError("argument passed in IconSet is null");
                    break;
                }
                bool selected;
                try
                {
                    // Convert.ToBoolean treats nonzero numbers as true and parses the strings True
                    // and False; any other string throws FormatException.
                    selected = Convert.ToBoolean(args[i]);
                }
                catch (InvalidCastException ex)
                {
                    DiagContext.ReportObjectModel.TraceError("argument passed in IconSet is invalid " + ex);
                    break;
                }
                catch (FormatException ex)
                {
                    DiagContext.ReportObjectModel.TraceError("argument passed in IconSet is invalid " + ex);
                    break;
                }
                if (!selected)
                {
                    continue;
                }
                // A strip found through the locator is tried first. If it yields no icon, the
                // embedded resource named prefix + name + .png is tried, and if that also fails
                // the scan moves on to the next true flag.
                if (resourceLocator != null)
                {
                    _ = resourceLocator.ServiceProvider;
                    Stream resImage = resourceLocator.GetResource(new ResourceInfo(imageName)).Value;
                    resultImage = GetImageItemFromStream(resImage, i - 1);
                    if (resultImage != null)
                    {
                        break;
                    }
                }
                string resourceExpression = string.Format(CultureInfo.InvariantCulture, "{0}{1}{2}", IconSetResourcesNamePrefix, imageName, ImageExtension);
                Stream resourceImage = typeof(IconSetDataVisualizer).Assembly.GetManifestResourceStream(resourceExpression);
                resultImage = GetImageItemFromStream(resourceImage, i - 1);
                if (resultImage != null)
                {
                    break;
                }
            }
            return StreamToByteArray(resultImage);
        }

        /// <summary>
        /// Rewinds to the start because a freshly saved MemoryStream is positioned at its end, and
        /// locks because the blank image stream is shared between calls.
        /// </summary>
        private static byte[] StreamToByteArray(Stream image)
        {
            if (image == null)
            {
                image = _blankImage;
                DiagContext.ReportObjectModel.Assert(image != null, "Unable to load BlankImage");
            }
            lock (image)
            {
                image.Position = 0;
                int imageLength = (int)image.Length;
                var resultImage = new byte[imageLength];
                image.Read(resultImage, 0, imageLength);
                return resultImage;
            }
        }

        // will return null if index is wrong or stripStream is null
        private static Stream GetImageItemFromStream(Stream stripStream, int index)
        {
            if (stripStream == null)
                return null;
            var fullStrip = Image.FromStream(stripStream);
            // The strip must be exactly 120 by 24 pixels, five 24 by 24 icons side by side, and
            // the index must be 0 to 4; otherwise an error is traced and null is returned.
            if (fullStrip.Width != 120 || fullStrip.Height != 24)
                DiagContext.ReportObjectModel.TraceError("Image strip has incorrect size!");
            else if (index < 0 || index > 4)
                DiagContext.ReportObjectModel.TraceError("Index out of range");
            else
            {
                var resultImage = new MemoryStream();
                using (var bitmap = new Bitmap(IconWidth, IconHeight))
                {
                    using (var graph = Graphics.FromImage(bitmap))
                    {
                        var imageSize = new Rectangle(0, 0, IconWidth, IconHeight);
                        // For index 2 the source rectangle starts at x = 48 and is drawn unscaled
                        // into the 24 by 24 bitmap.
                        var imageFragment = new Rectangle(IconWidth * index, 0, IconWidth, IconHeight);
                        graph.DrawImage(fullStrip, imageSize, imageFragment, GraphicsUnit.Pixel);
                        bitmap.Save(resultImage, ImageFormat.Png);
                    }
                }

                return resultImage;
            }
            return null;
        }
    }
}
