using GrapeCity.QuaveRen.Rendering.Properties;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// Raised for every HTTP protocol error from Bing requests, always with the invalid-key
	/// message.
	/// </summary>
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
