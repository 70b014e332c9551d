/*
 * Reads images through the configured resources service, returning either the image list as JSON
 * or one image with its reported MIME type.
 */
namespace GrapeCity.QuaveRen.Aspnetcore.Designer.Licensing
{
    internal static class ImageHandlers
    {
        public static HttpResult GetImagesList(DesignerContext config)
        {
            return HttpResult.Json(config.resourcesService.GetImagesList());
        }
        public static HttpResult GetImage(string imageId, DesignerContext config)
        {
            // An empty or null id is rejected before the service is called.
            if (string.IsNullOrEmpty(imageId))
                return HttpResult.BadRequest;
            string mimeType;
            var image = config.resourcesService.GetImage(imageId, out mimeType);
            return HttpResult.File(image, mimeType);
        }
    }
}
