namespace GrapeCity.QuaveRen.Chart
{
	/// <summary>
	/// Commands start at 1, so a value of 0 is no command.
	/// </summary>
	public enum UICommand
	{
		New = 1, 
		OpenXml,
		SaveXml,
		PrintPreview,
		Copy,
		Designer,
		/// <summary>
		/// Customize has the same value as Designer, so switching on both in one statement does not
		/// compile.
		/// </summary>
		Customize = Designer, //for compatibility only, should use Designer
		Wizard,
		Clear,
		RefreshData
	}
}
