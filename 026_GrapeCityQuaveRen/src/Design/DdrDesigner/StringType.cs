namespace GrapeCity.QuaveRen.Design.DdrDesigner
{
	/// <summary>
	/// Which text of a command to fetch, from button label to localized canonical name.
	/// </summary>
	internal enum StringType
	{
		ButtonText, 
		ToolTipText, 
		MenuText,
		CommandName,
		CanonicalName,
		LocCanonicalName,
		/// <summary>The text of a command, as its button shows it (the resolver reads this name).</summary>
		CommandText = ButtonText
	}
}
