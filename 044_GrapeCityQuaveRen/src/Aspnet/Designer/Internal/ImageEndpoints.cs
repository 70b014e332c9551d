/*
 * Image handlers that delegate to the configured resources service. The list is returned as JSON,
 * and a single image is returned as a file with the content type the service reports.
 */
using GrapeCity.QuaveRen.Aspnet.Designer.Services;

namespace GrapeCity.QuaveRen.Aspnet.Designer.Internal
{
	internal static class ImageEndpoints
	{
		public static ApiResult GetImagesList(DataProviderSetup config)
		{
			return ApiResult.Json(config.ResourcesService.GetImagesList());
		}

		public static ApiResult GetImage(string imageId, DataProviderSetup config)
		{
			// A null or empty id returns 400 before the service is called.
			if (string.IsNullOrEmpty(imageId))
				return ApiResult.BadRequest;

			return ApiResult.File(config.ResourcesService.GetImage(imageId, out var contentType), contentType);
		}
	}
}
