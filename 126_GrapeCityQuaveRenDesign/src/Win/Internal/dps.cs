using System.ComponentModel;
using GrapeCity.Licenses;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
	/// <summary>
	/// LicenseProvider for EditorPane component.
	/// </summary>
	internal sealed class dps : dpu
	{
		/// <summary>
		/// Checks only the EditorPane feature, with no app-tools fallback.
		/// </summary>
		internal override Features FeatureRequired => Features.EditorPane;

		/// <summary>
		/// Determines whether the specified <see cref="License"/> instance is a valid license.
		/// </summary>
		/// <param name="lic">The <see cref="License"/> instance to check for validity.</param>
		/// <returns><b>true</b> if the license is valid; otherwise, <b>false</b>.</returns>
		public static bool IsLicensed(License lic) => dox.IsLicensed(lic, Features.EditorPane);
	}
}
