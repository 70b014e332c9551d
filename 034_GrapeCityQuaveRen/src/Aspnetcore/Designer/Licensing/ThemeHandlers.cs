/*
 * Serves the theme list and single themes from the configured resources service as JSON; an empty
 * theme id returns BadRequest without calling the service.
 */
namespace GrapeCity.QuaveRen.Aspnetcore.Designer.Licensing
{
    internal static class ThemeHandlers
    {
        public static HttpResult GetThemesList(DesignerContext config)
        {
            return HttpResult.Json(config.resourcesService.GetThemesList());
        }
        public static HttpResult GetThemeContent(string themeId, DesignerContext config)
        {
            if (string.IsNullOrEmpty(themeId))
                return HttpResult.BadRequest;
            return HttpResult.Json(config.resourcesService.GetTheme(themeId));
        }
    }
}
