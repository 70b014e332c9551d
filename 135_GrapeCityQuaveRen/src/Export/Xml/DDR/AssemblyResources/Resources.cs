using System.Resources;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;

namespace GrapeCity.QuaveRen.Export.Xml.DDR.AssemblyResources
{
	/// <summary>
	/// The XML, CSV and text exports' text table (read by the settings' attributes and messages). Its texts are not in
	/// the sources: each reads as its key. Written from its callers.
	/// </summary>
	internal static class Resources
	{
		internal static ResourceManager ResourceManager { get; } =
			new KeyResourceManager("GrapeCity.QuaveRen.Export.Xml.DDR.AssemblyResources.Resources", typeof(Resources).Assembly);

		internal static string Invalid_Size_Value_Exception => ResourceManager.GetString(nameof(Invalid_Size_Value_Exception));
	}
}
