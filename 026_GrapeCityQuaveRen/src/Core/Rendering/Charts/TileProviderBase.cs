using GrapeCity.QuaveRen.Rendering.Properties;
using System;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// Base class for map tile providers. 
	/// Defines basic properties to handle copyright labels.
	/// </summary>
	internal abstract class TileProviderBase
	{
		/// <summary>
		/// Gets copyright message for tile provider implementation. 
		/// </summary>
		/// <value>
		/// Copyright message string.
		/// </value>
		private string GetCopyright()
		{
			// The resource key is the runtime type name plus a suffix, e.g.
			// "BingTileProvider_TileProviderCopyright".
			var name = GetType().Name + "_TileProviderCopyright";
			var tileProviderCopyright = Resources.ResourceManager.GetString(name);
			if (!string.IsNullOrEmpty(tileProviderCopyright) && tileProviderCopyright != name)
			{
				return string.Format(tileProviderCopyright, DateTime.Now.Year);
			}

			return string.Empty;
		}

		/// <summary>
		/// Gets copyright message for tile provider implementation. 
		/// </summary>
		/// <value>
		/// Copyright message string.
		/// </value>
		public virtual string Copyright => GetCopyright();
	}
}
