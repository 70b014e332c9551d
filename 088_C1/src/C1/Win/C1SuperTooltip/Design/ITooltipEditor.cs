namespace C1.Win.C1SuperTooltip.Design
{
	/// <summary>
	/// The tooltip text editor (TooltipBaseEditorForm): the text being edited.
	/// </summary>
	interface ITooltipEditor
	{
		object EditValue { get; set; }
	}
}
