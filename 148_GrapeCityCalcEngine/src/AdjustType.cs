namespace GrapeCity.CalcEngine
{
	/// <summary>
	/// Members take implicit values in order from 0, so inserting one renumbers every later member.
	/// </summary>
	internal enum AdjustType
	{
		None,
		InsertRow,
		InsertColumn,
		RemoveRow,
		RemoveColumn,
		Swap,
		Copy,
		Move,
		StructuredReferenceChanged,
		SyncStructuredReferences,
		RemoveDefinedName,
		DefinedNameCreated,
		MoveWorksheet,
		RemoveWorksheet,
		CopyWorksheet,
		AddWorksheet
	}
}
