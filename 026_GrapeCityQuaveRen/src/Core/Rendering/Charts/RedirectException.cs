/*
 * Rendering exceptions whose messages come from the renderer's resource table:
 * TileRequestException carries the invalid Bing key text, and TileConfigurationException the
 * invalid CloudMade key text.
 */
namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	// GrapeCity.QuaveRen.Resources (the section engine's table) would hide the renderer's messages.
	using Resources = GrapeCity.QuaveRen.Rendering.Properties.Resources;

	internal class TileRequestException : RenderingException
	{
		public TileRequestException()
			: base(string.Format(Resources.BingMapsKeyIsInvalid))
		{ }
	}

	internal class TileConfigurationException : RenderingException
	{
		public TileConfigurationException()
			: base(string.Format(Resources.CloudMadeMapsKeyIsInvalid))
		{ }
	}
}
