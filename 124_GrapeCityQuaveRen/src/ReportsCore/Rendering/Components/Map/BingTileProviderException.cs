/*
 * Two parameterless exceptions report a rejected map service key, each taking its message from a
 * localized resource string. The Bing one is raised on HTTP protocol errors.
 */
using GrapeCity.QuaveRen.Rendering.Properties;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Map
{
	internal class BingServiceMapsKeyError : TileProviderException
	{
		public BingServiceMapsKeyError() :
			base(string.Format(Resources.BingMapsKeyIsInvalid))
		{
		}
	}

	internal class MapQuestServiceMapsKeyError : TileProviderException
	{
		public MapQuestServiceMapsKeyError() :
			base(string.Format(Resources.MapQuestMapsKeyIsInvalid))
		{
		}
	}
}
