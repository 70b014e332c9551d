/*
 * Image endpoints: lists images and returns one image, both through config.ResourcesService.
 */
using GrapeCity.QuaveRen.Aspnetcore.Designer.Services;

namespace GrapeCity.QuaveRen.Aspnetcore.Designer
{
    internal static class ImageHandlers
    {
        public static Response GetImagesList(DesignerConfiguration config)
        {
            return Response.Json(config.ResourcesService.GetImagesList());
        }

        public static Response GetImage(string imageId, DesignerConfiguration config)
        {
            // An empty id answers BadRequest without calling the service; otherwise the service
            // supplies the content and, through the out parameter, the MIME type sent with it.
            if (string.IsNullOrEmpty(imageId)) return Response.BadRequest;
            string mime;
            return Response.File(config.ResourcesService.GetImage(imageId, out mime), mime);
        }
    }
}
