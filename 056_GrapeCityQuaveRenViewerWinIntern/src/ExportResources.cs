using System.Resources;
using System.Reflection;
using System.Globalization;

namespace GrapeCity.QuaveRen.Viewer.Win.Internal.Export
{
	/// <summary>
	///    A strongly-typed resource class, for looking up localized strings, etc.
	/// </summary>
	[SmartAssembly.Attributes.DoNotObfuscate]
	class ExportResources
	{
		/// <summary>
		/// Created on first use and cached. There is no lock, so concurrent first calls may each
		/// build a manager.
		/// </summary>
		private static ResourceManager _resourceMan;
		private static CultureInfo _resourceCulture;

		/// <summary>
		///    Returns the cached ResourceManager instance used by this class.
		/// </summary>
		internal static System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if ((object.ReferenceEquals(_resourceMan, null)))
				{
					System.Resources.ResourceManager temp = new System.Resources.ResourceManager("GrapeCity.QuaveRen.Viewer.Win.Internal.Export.ExportResources", typeof(ExportResources).Assembly);
					_resourceMan = temp;
				}
				return _resourceMan;
			}
		}
		
		/// <summary>
		///    Overrides the current thread's CurrentUICulture property for all
		///    resource lookups using this strongly typed resource class.
		/// </summary>
		internal static System.Globalization.CultureInfo Culture
		{
			// Null means lookups use the current thread's CurrentUICulture.
			get
			{
				return _resourceCulture;
			}
			set
			{
				_resourceCulture = value;
			}
		}

		/// <summary>
		/// Returns null when no string with that name exists.
		/// </summary>
		internal static string GetResource(string resourceName)
		{
			return ResourceManager.GetString(resourceName, _resourceCulture);
		}
	}
}
