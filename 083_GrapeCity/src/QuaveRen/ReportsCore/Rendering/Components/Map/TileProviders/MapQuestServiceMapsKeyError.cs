/*
 * An exception whose message is the localized resource text for an invalid MapQuest maps key.
 */
using GrapeCity.QuaveRen.ReportsCore.AssemblyResources;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Map.TileProviders
{
    class MapQuestServiceMapsKeyError : TileProviderException
    {
        public MapQuestServiceMapsKeyError()
            : base(DdrResources.GetString(DdrResources.ResourceKey.MapQuestMapsKeyIsInvalid, "12"))
        {
        }
    }
}
