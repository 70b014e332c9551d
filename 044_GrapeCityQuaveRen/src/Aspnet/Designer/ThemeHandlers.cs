/*
 * Serves theme requests from the resources service as JSON and answers BadRequest when the theme
 * id is null or empty.
 */
using GrapeCity.QuaveRen.Aspnet.Designer.Services;

namespace GrapeCity.QuaveRen.Aspnet.Designer
{
	static class ThemeHandlers
	{
		public static Response GetThemesList(DesignerConfiguration config)
		{
			var result = config.ResourcesService.GetThemesList();
			return Response.Json(result);
		}

		public static Response GetThemeContent(string themeId, DesignerConfiguration config)
		{
			if (string.IsNullOrEmpty(themeId))
				return Response.BadRequest;

			var theme = config.ResourcesService.GetTheme(themeId);
			return Response.Json(theme);
		}
	}
}
