/*
 * Display-name attribute that keeps a resource name and looks the shown name up in the resource
 * manager on every read.
 */
using System.ComponentModel;
using System.Text;

namespace GrapeCity.QuaveRen
{
	internal class DisplayNameFromResourceAttribute : DisplayNameAttribute
	{
		private readonly string _resourceName;

		public DisplayNameFromResourceAttribute(string resourceName)
		{
			_resourceName = resourceName;
		}

		public override string DisplayName
		{
			get
			{
				return Resources.ResourceManager.GetString(_resourceName);
			}
		}
	}
}
