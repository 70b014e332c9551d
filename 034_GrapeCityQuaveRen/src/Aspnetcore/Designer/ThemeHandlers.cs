/*
 * Theme endpoints: list themes and return one theme as JSON, both read from
 * config.ResourcesService.
 */
using GrapeCity.QuaveRen.Aspnetcore.Designer.Services;

namespace GrapeCity.QuaveRen.Aspnetcore.Designer
{
    internal static class ThemeHandlers
    {
        public static Response GetThemesList(DesignerConfiguration config)
        {
            return Response.Json(config.ResourcesService.GetThemesList());
        }

        public static Response GetThemeContent(string themeId, DesignerConfiguration config)
        {
            // Empty theme ids are rejected with BadRequest before any lookup.
            if (string.IsNullOrEmpty(themeId)) return Response.BadRequest;
            return Response.Json(config.ResourcesService.GetTheme(themeId));
        }
    }
}
