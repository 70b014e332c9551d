/// <summary>
/// Preview layout of the border editor (BorderPreview.BorderStyle). The value is the index of the preview
/// sheet in BorderEditorForm.SpreadView (one cell, two rows, two columns, four cells), so the order stays.
/// The _a to _d names are the same four layouts; the _inner names classify a selection by the layout it
/// maps to (one cell, one column of several rows, one row of several columns, a block); a whole sheet
/// has its own value.
/// </summary>
internal enum BorderPattern
{
	Single,
	Rows,
	Columns,
	Grid,
	_entireSheet,
	_a = Single,
	_b = Rows,
	_c = Columns,
	_d = Grid,
	_innerCell = Single,
	_innerRow = Rows,
	_innerCol = Columns,
	_innerRows = Grid
}
