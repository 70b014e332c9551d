/*
 * Reads the display name from the WPF resource table on each access, using the key given to the
 * constructor.
 */
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Viewer.Wpf
{
	internal class DisplayNameFromResourceAttribute : DisplayNameAttribute
	{
		#region Fields
		private readonly string _resourceName;
		#endregion

		#region Constructors
		public DisplayNameFromResourceAttribute(string resourceName)
		{
			_resourceName = resourceName;
		}
		#endregion


		#region Overrides of DisplayNameAttribute
		public override string DisplayName
		{
			get { return WpfResources.ResourceManager.GetString(_resourceName); }
		}
		#endregion
	}
}
