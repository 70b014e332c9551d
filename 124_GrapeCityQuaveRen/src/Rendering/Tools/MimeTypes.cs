/*
 * Holds MIME type string constants.
 */
namespace GrapeCity.QuaveRen.Rendering.Tools
{
    internal class MimeTypes
    {
        public const string ImageSvg = "image/svg+xml";
    }
}
