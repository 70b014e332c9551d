/*
 * Flips the hide-detail flag of one pivot item as an undoable command. It stores only the field
 * and item indexes, so the item is looked up in the pivot table again on each run. Execute and
 * Undo both invert whatever the flag currently is. Undo therefore only restores the earlier state
 * if nothing else changed the flag in between.
 */
using System;
using GrapeCity.Spreadsheet.PivotTables;
using GrapeCity.Spreadsheet.Localization;

namespace GrapeCity.Spreadsheet.Commands.PivotTables
{
	internal class ToggleDetailFieldItemCommand : PivotTableCommand
	{
		/// <summary>
		/// Index of the field, later resolved with GetFieldCore.
		/// </summary>
		private int _fieldIndex;
		private int _itemIndex;

		internal ToggleDetailFieldItemCommand(IPivotItem pivotItem)
			: base(pivotItem.Field.PivotTable)
		{
			_fieldIndex = pivotItem.Field.Index;
			_itemIndex = pivotItem.Index;
		}

		protected internal override void ExecuteCore(ref CommandResult commandResult, bool redo)
		{
			var pivotTable = this.PivotTable;
			var pivotField = pivotTable.GetFieldCore(_fieldIndex);
			pivotField.SetHideDetail(_itemIndex, !pivotField.GetFieldItem(_itemIndex).HideDetail);
			this.PivotTable.NotifyUI(true);
		}

		public override CommandResult Undo(bool fireEvent = true)
		{
			var pivotTable = this.PivotTable;
			var pivotField = pivotTable.GetFieldCore(_fieldIndex);
			pivotField.SetHideDetail(_itemIndex, !pivotField.GetFieldItem(_itemIndex).HideDetail);
			// The flag is inverted before the base undo runs, and the UI is refreshed last.
			CommandResult result = base.Undo(fireEvent);
			this.PivotTable.NotifyUI(true);
			return result;
		}

		public override string ToString()
		{
			return Localizer.ResourceStrings.GetLocalizedText("Action.Description.Data.Outline.ShowHideDetail");
		}
	}
}
