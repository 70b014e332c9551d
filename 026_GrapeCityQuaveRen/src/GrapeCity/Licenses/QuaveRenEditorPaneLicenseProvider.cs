/*
 * Licenses the EditorPane feature for WinForms use; IsLicensed reports whether the given license
 * includes that feature.
 */
using GrapeCity.QuaveRen.Licensing;
using System.ComponentModel;

namespace GrapeCity.Licenses
{
	/// <summary>
	/// アプリケーション上でEditorPaneをライセンスします。
	/// </summary>
	internal sealed class QuaveRenEditorPaneLicenseProvider : WinFormLicenseProvider
	{
		internal override Features FeatureRequired => Features.EditorPane;

		/// <summary>
		/// EditorPaneが利用可能化どうかをチェックします。
		/// </summary>
		/// <returns>利用可能ならば true。</returns>
		public static bool IsLicensed(License lic)
		{
			return lic.IsLicensed(Features.EditorPane);
		}

	}
}
