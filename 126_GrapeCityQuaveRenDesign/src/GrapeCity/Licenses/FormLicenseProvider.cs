using System;

namespace GrapeCity.Licenses
{
	/// <summary>
	/// This class is used to validate QuaveRen license.
	/// </summary>
	internal abstract class FormLicenseProvider : QuaveRenLicenseProvider
	{
		/// <summary>
		/// The component type is ignored. Every form-based provider shows the same about box.
		/// </summary>
		internal override void ShowAboutBox(Type componentType)
		{
			AboutBox.Show();
		}
	}
}
