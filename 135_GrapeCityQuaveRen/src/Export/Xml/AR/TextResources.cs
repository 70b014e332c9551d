using System.Resources;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;

namespace GrapeCity.QuaveRen.Export.Xml.AR
{
	/// <summary>
	/// The section text export's text table (read by its property attributes). Its texts are not in the sources: each
	/// reads as its key. Written from its callers.
	/// </summary>
	internal static class TextResources
	{
		internal static ResourceManager ResourceManager { get; } =
			new KeyResourceManager("GrapeCity.QuaveRen.Export.Xml.AR.TextResources", typeof(TextResources).Assembly);
	}
}
