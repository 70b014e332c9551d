/*
 * Checks whether image data can be loaded as a design image, and shows a warning box for images
 * that can't. The two extension methods decode Base64 image data into a memory stream and pass it,
 * with a MIME type, to IsValidImage, which treats any exception or the shared empty design image
 * as invalid.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design
{
    internal static class ImageValidator
    {
        public static void ShowInvalidImageMsgBox()
        {
            _ = MessageBox.Show(CommonResources.InvalidImage, CommonResources.WarningCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        public static bool IsValid(this EmbeddedImage image, IFontsFactory fontsFactory)
        {
            // Decoding runs outside IsValidImage's try block, so malformed Base64 throws
            // FormatException to the caller instead of returning false.
            return IsValidImage(new MemoryStream(Convert.FromBase64String(image.ImageData)), image.MIMEType, fontsFactory);
        }

        public static bool IsValid(this EmbeddedImageFileArgs image, string mimeType, IFontsFactory fontsFactory)
        {
            return IsValidImage(new MemoryStream(Convert.FromBase64String(image.ImageData)), mimeType, fontsFactory);
        }

        public static bool IsValidImage(Stream data, string mimeType, IFontsFactory fontsFactory)
        {
            // Try to create the DesignImage from the input Image data to validate the chosen image.
            try
            {
                return !ReferenceEquals(DesignImage.FromStream(data, mimeType, fontsFactory), DesignImage.Empty);
            }
            catch
            {
                return false;
            }
        }
    }
}
