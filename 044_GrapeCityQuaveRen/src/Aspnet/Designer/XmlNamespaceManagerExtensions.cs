using System.Xml;

namespace GrapeCity.QuaveRen.Aspnet.Designer
{
	/// <summary>
	/// Lets a namespace manager be filled by a collection initializer of prefix and URI pairs.
	/// </summary>
	internal static class XmlNamespaceManagerExtensions
	{
		public static void Add(this XmlNamespaceManager manager, string prefix, string uri)
		{
			manager.AddNamespace(prefix, uri);
		}
	}
}
