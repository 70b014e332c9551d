/*
 * Attribute that resolves its display name from a resource key through the WPF resource manager.
 */
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Viewer.Wpf.Internal
{
	internal class DescriptionKeyAttribute : DisplayNameAttribute
	{
		private readonly string _resourceName;

		public DescriptionKeyAttribute(string resourceName)
		{
			_resourceName = resourceName;
		}

		/// <summary>
		/// The lookup runs on every read, so it uses the current UI culture.
		/// </summary>
		public override string DisplayName => WpfResources.ResourceManager.GetString(_resourceName);
	}
}
