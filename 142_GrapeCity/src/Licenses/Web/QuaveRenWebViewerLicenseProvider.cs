#if COMPRESSED

using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.Viewer.Wpf.Internal;

namespace GrapeCity.Licenses.Web
{
	/// <summary>
	/// The license provider for this licensed component.
	/// </summary>
	/// <remarks>This class is not intended to be used directly in your application.
	/// </remarks>
	[EditorBrowsable( EditorBrowsableState.Never )]
	public class QuaveRenWebViewerLicenseProvider : LicenseProvider
	{
		/// <summary>When overridden, gets a license for the instance of the component and sets
		/// whether a license is required to create a component.
		/// </summary>
		/// <param name="context">A <see cref="T:System.ComponentModel.LicenseContext"/> that specifies where you can use the licensed component. 
		/// </param>
		/// <param name="type">A <see cref="T:System.Type"/> that represents the component requesting the license. 
		/// </param>
		/// <param name="instance">An <see cref="T:System.Object"/> that requests the license. This may be null.
		/// </param>
		/// <param name="allowExceptions">true if a System.ComponentModel.LicenseException should be thrown when the component cannot be granted a license; otherwise, false.
		/// </param>
		/// <returns>
		/// A valid <see cref="T:System.ComponentModel.License"/>.
		/// </returns>
		public override License GetLicense( LicenseContext context, Type type, object instance, bool allowExceptions )
		{
			return new LicenseValidator<InitializationStatus>( Features.WebViewer ).GetLicense( context, type, instance, allowExceptions );
		}

		/// <summary>
		/// Determines whether <see cref="T:System.ComponentModel.License"/> instance is protected by Web Viewer license provider.
		/// </summary>
		/// <param name="license">The license to check.</param>
		/// <returns>true if <paramref name="license"/> is Web Viewer license; otherwise, false.</returns>
		public static bool IsLicensed( License license )
		{
			return LicenseValidator<InitializationStatus>.IsLicensed( license, Features.WebViewer );
		}
	}
}
#endif
