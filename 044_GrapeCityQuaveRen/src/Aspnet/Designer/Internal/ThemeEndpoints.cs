/*
 * Theme handlers that return the theme list, or one theme by id, as JSON from the resources
 * service.
 */
using System;
using GrapeCity.QuaveRen.Aspnet.Designer.Services;
using GrapeCity.QuaveRen.Aspnet.Designer.Utilities;

namespace GrapeCity.QuaveRen.Aspnet.Designer.Internal
{
	internal static class ThemeEndpoints
	{
		public static ApiResult GetThemesList(DataProviderSetup config)
		{
			return ApiResult.Json(config.ResourcesService.GetThemesList());
		}

		public static ApiResult GetThemeContent(string themeId, DataProviderSetup config)
		{
			// A null or empty id returns 400 without asking the service.
			if (String.IsNullOrEmpty(themeId))
				return ApiResult.BadRequest;

			return ApiResult.Json(config.ResourcesService.GetTheme(themeId));
		}
	}
}
