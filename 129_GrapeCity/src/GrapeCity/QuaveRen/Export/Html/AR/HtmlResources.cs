using System.Resources;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;

namespace GrapeCity.QuaveRen.Export.Html.AR
{
	/// <summary>
	/// The section HTML export's text table (read by its attributes). Its texts are not in the sources: each reads as
	/// its key. Written from its callers.
	/// </summary>
	internal static class HtmlResources
	{
		internal static ResourceManager ResourceManager { get; } =
			new KeyResourceManager("GrapeCity.QuaveRen.Export.Html.AR.HtmlResources", typeof(HtmlResources).Assembly);
	}
}
