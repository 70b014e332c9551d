namespace GrapeCity.Spreadsheet.PivotTables;

using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.Localization;

internal sealed class PivotTableCollection : KeyedCollection2<SpreadsheetPivotTable>, IPivotTables
{
	private Worksheet _worksheet;
	public PivotTableCollection(Worksheet worksheet) : base(ignoreCase: true)
	{
		_worksheet = worksheet;
	}

	IPivotTable IPivotTables.this[int index] => this[index];

	protected override KeyedCollection2<SpreadsheetPivotTable> CreateInstance(bool ignoreCase)
	{
		return new PivotTableCollection(_worksheet);
	}

	internal void Import(ImportContext context, SpreadsheetPivotTable pivotTable)
	{
		TryAdd(pivotTable);
		// Registers the table's number formats in the workbook style storage.
		pivotTable.UpdateNumFmtRefCount(context, context.Workbook._styles._workbookStyleStorage);
	}

	IPivotTable IPivotTables.this[string name] => this[name];

	/// <summary>
	/// Adds a table whose name the caller made unique (a copied table renamed, a new table with a
	/// generated name).
	/// </summary>
	internal void Add(SpreadsheetPivotTable pivotTable) => Append(pivotTable);

	internal void AddInternal(SpreadsheetPivotTable pivotTable) => Append(pivotTable);

	/// <summary>
	/// Takes the table out of the collection only; its cache and action range are the caller's.
	/// </summary>
	internal void RemovePrivateTable(string name) => RemoveByName(name);

	/// <summary>
	/// Takes the table's range out of the worksheet's action manager (the table stays listed), so
	/// clearing its cells is not stopped as an edit to a pivot table.
	/// </summary>
	internal void RemoveActionNode(string name)
	{
		var pivotTable = this[name];
		var tableRange = pivotTable.GetTableRange();
		_worksheet._actionManager.RemoveRange(ref tableRange, pivotTable);
	}

	/// <summary>
	/// The delete's undo: the cache has given the table its range back (AddPivotTable); this lists
	/// it again unless it was never taken out.
	/// </summary>
	internal void UndoRemoveActionNode(SpreadsheetPivotTable pivotTable) => TryAdd(pivotTable);

	internal bool IsValid(string oldName, string newName, out string errorMsg)
	{
		// An unchanged name always passes, even though the table itself holds that name.
		if (oldName != newName && this[newName] is not null)
		{
			errorMsg = Localizer.Exceptions.GetLocalizedText("PivotTable.NameNotUnique", null);
			return false;
		}
		errorMsg = null;
		return true;
	}

	internal void UpdatePivotTableName(string oldName, string newName, out string errorMsg)
	{
		if (IsValid(oldName, newName, out errorMsg) && oldName != newName)
		{
			var currentPivotTable = this[oldName];
			// The collection is keyed by name, so the table is removed under its old name before
			// _name changes and then re-added under the new one. Changing _name first would leave
			// it filed under a stale key.
			RemoveByName(oldName);
			currentPivotTable._name = newName;
			TryAdd(currentPivotTable);
		}
	}
}
