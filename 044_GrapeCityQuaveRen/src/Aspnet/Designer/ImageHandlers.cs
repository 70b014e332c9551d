/*
 * Serves the designer's image list as JSON, and single images as files with the content type
 * reported by the resources service; a null or empty id returns BadRequest without a lookup.
 */
using GrapeCity.QuaveRen.Aspnet.Designer.Services;
using GrapeCity.QuaveRen.Web.Designer;

namespace GrapeCity.QuaveRen.Aspnet.Designer
{
	static class ImageHandlers
	{
		public static Response GetImagesList(DesignerConfiguration config)
		{
			return Response.Json(config.ResourcesService.GetImagesList());
		}

		public static Response GetImage(string imageId, DesignerConfiguration config)
		{
			if (string.IsNullOrEmpty(imageId))
			{
				return Response.BadRequest;
			}
			string contentType;
			return Response.File(config.ResourcesService.GetImage(imageId, out contentType), contentType);
		}
	}
}
