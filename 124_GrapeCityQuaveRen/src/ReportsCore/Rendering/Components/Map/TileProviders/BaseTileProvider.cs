using System;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.Rendering.Properties;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Map.TileProviders
{
	internal abstract class BaseTileProvider
	{
		private string GetCopyright()
		{
			string langPack = GetType().Name + "_TileProviderCopyright";
			string str = Resources.ResourceManager.GetString(langPack);
			// A missing resource, or one equal to its key, yields empty; {0} in the text receives
			// the current year.
			return (!string.IsNullOrEmpty(str) && str != langPack) ? string.Format(str, DateTime.Now.Year) : string.Empty;
		}

		/// <summary>
		/// Returns the localized copyright of the tile provider with the current year filled in.
		/// </summary>
		public virtual string Copyright => GetCopyright();
	}
}
