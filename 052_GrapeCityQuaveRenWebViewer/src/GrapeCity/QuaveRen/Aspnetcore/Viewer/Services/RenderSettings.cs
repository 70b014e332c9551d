using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Aspnetcore.Viewer.Services
{
	/// <summary>
	/// Helper class for document render.
	/// </summary>
	public class RenderSettings
	{
		///<summary>
		///A set of parameters for report document
		///</summary>
		public Dictionary<string, object[]> Parameters { get; set; }
		///<summary>
		///A set of settings for report
		///</summary>
		public Dictionary<string, string> Settings { get; set; }
		///<summary>
		///An array of report actions to render
		///</summary>
		public string[] InteractiveActions { get; set; }
	}
}
