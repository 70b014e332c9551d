using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.Win.Internal;

namespace GrapeCity.Licenses.Web
{
	/// <summary>
	/// Licensing information for the <see cref="QuaveRen.Web.WebFormsViewer"/> control.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class QuaveRenWebFormsViewerLicenseProvider : LicenseProvider
	{
		/// <summary>
		/// Returns a <see cref="License"/> for the specified object.
		/// </summary>
		/// <param name="context">A <see cref="LicenseContext"/> specifying the environment in which the license instance is being requested.</param>
		/// <param name="type">The type whose license is being requested.</param>
		/// <param name="instance">An object for which to obtain a <b>License</b>, or <see cref="LicenseManager.CurrentContext"/> to obtain the license for all objects.</param>
		/// <param name="allowExceptions">true to indicate that creation of a valid License should succeed; otherwise, false
		/// </param>
		public override License GetLicense(LicenseContext context, Type type, object instance,
			bool allowExceptions) =>
			new dpq(Features.WebFormsViewer)
				.GetLicense(context, type, instance, allowExceptions);

		/// <summary>
		/// Determines whether the specified <see cref="License"/> instance is a valid license.
		/// </summary>
		/// <param name="license">The <see cref="License"/> instance to check for validity.</param>
		/// <returns><b>true</b> if the license is valid; otherwise, <b>false</b>.</returns>
		public static bool IsLicensed(License license) => dox.IsLicensed(license, Features.WebFormsViewer);
	}
}
