/*
 * Immutable argument object that pairs an image FileInfo with a string of image data, both fixed
 * in the constructor.
 */
using System.IO;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls
{
    internal sealed class EmbeddedImageFileArgs
    {
        public readonly FileInfo ImageFile;
        public readonly string ImageData;

        public EmbeddedImageFileArgs(FileInfo imageFile, string imageData)
        {
            ImageFile = imageFile;
            ImageData = imageData;
        }
    }
}
