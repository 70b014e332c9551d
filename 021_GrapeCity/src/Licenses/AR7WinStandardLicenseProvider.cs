namespace GrapeCity.Licenses
{
	/// <summary>
	/// QuaveRen の Windows フォーム用スタンダードコンポーネントのライセンスプロバイダを表します。
	/// </summary>
	class AR7WinStandardLicenseProvider : WinFormLicenseProvider{
		#region "プロパティ"
		/// <summary>
		/// Always false, marking this provider's components as not professional.
		/// </summary>
		internal override bool ProfessionalComponent{
			get{return false;}
		}
		#endregion
	}
}
