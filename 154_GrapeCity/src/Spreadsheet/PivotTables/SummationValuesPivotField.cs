using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Localization;

namespace GrapeCity.Spreadsheet.PivotTables;

internal sealed class SummationValuesPivotField : PivotField
{
	/// <summary>
	/// Cached Options value; null means it is rebuilt from the table's options on the next read.
	/// </summary>
	private PivotFieldOptions? _options;

	public override int Count => PivotTable.DataFieldCount;

	internal override PivotFieldOptions Options
	{
		get
		{
			if (_options.HasValue)
			{
				return _options.Value;
			}
			// Example: a table with CompactData but not OutlineData yields DragToRow | DragToCol |
			// SummationValues | Compact.
			PivotFieldOptions pivotFieldOptions = PivotFieldOptions.DragToRow | PivotFieldOptions.DragToCol | PivotFieldOptions.SummationValues;
			PivotTableOptions options = PivotTable.Options;
			if ((options & PivotTableOptions.CompactData) != 0)
			{
				pivotFieldOptions |= PivotFieldOptions.Compact;
			}
			if ((options & PivotTableOptions.OutlineData) != 0)
			{
				pivotFieldOptions |= PivotFieldOptions.Outline;
			}
			_options = pivotFieldOptions;
			return pivotFieldOptions;
		}
		set
		{
			// The assigned value is discarded; setting only clears the cache, so the next read
			// reflects the table's current options.
			_options = null;
		}
	}

	internal override string Caption => PivotTable.GetSummationCaption();

	/// <summary>
	/// Follows the table's OutlineData flag, so the setter has no effect.
	/// </summary>
	internal override bool IsOutlineForm
	{
		get
		{
			return (PivotTable.Options & PivotTableOptions.OutlineData) != 0;
		}
		set
		{
		}
	}

	internal override bool IsCompactLayout
	{
		get
		{
			return PivotTable.IsCompactLayout;
		}
		set
		{
		}
	}

	public override string Name
	{
		get
		{
			// Falls back to the localized summation name until a name is assigned.
			return base.Name ?? Localizer.ResourceStrings.GetLocalizedText("PivotTable.SummationName");
		}
		set
		{
			base.Name = value;
		}
	}

	internal override string SourceName => Localizer.ResourceStrings.GetLocalizedText("PivotTable.SummationName");

	internal override bool InsertBlankRow
	{
		get
		{
			return (PivotTable.Options & PivotTableOptions.InsertBlankRowDefault) != 0;
		}
		set
		{
		}
	}

	public SummationValuesPivotField(PivotTable pivotTable)
		: base(null)
	{
		// Passes null to the base constructor and marks the field with index -2.
		PivotTable = pivotTable;
		FieldIndex = -2;
	}

	internal SummationValuesPivotField Clone(PivotTable pivotTable)
	{
		// The new instance is bound to the target table before CopyTo copies the base state into
		// it.
		SummationValuesPivotField summationValuesPivotField = new SummationValuesPivotField(pivotTable);
		CopyTo(summationValuesPivotField);
		return summationValuesPivotField;
	}

	public override int GetFieldItemCount()
	{
		return PivotTable.DataFieldCount;
	}

	internal override bool ContainsCalculatedItem()
	{
		return false;
	}

	internal override bool IsVisible(PivotCacheDefinition pivotCache, int fieldItemIndex)
	{
		return true;
	}

	/// <summary>
	/// Items are built on demand with no bounds check; the index is only resolved against the data
	/// fields when a value is requested.
	/// </summary>
	internal override PivotFieldItem this[int index] => new PivotFieldItem(PivotItemType.Data, index);

	public override int GetDataFieldItemCount()
	{
		return PivotTable.DataFieldCount;
	}

	public override PivotFieldItem GetFieldItem(int index)
	{
		return new PivotFieldItem(PivotItemType.Data, index);
	}

	internal override int[] GetFilterIndexBitmap()
	{
		return null;
	}

	internal override void SetVisible(int index, bool value)
	{
	}

	internal override void SetHideDetail(int index, bool value)
	{
	}

	internal override void SetCaption(int index, string value)
	{
	}

	internal override PivotValue GetValue(int itemIndex)
	{
		return GetFieldNameAsValue(itemIndex);
	}

	internal override PivotValue GetCaption(int itemIndex)
	{
		return GetFieldNameAsValue(itemIndex);
	}

	internal override PivotValue GetSharedItemValue(int sharedItemIndex)
	{
		return GetFieldNameAsValue(sharedItemIndex);
	}

	/// <summary>
	/// Value, caption and shared item all resolve here, returning the name of
	/// PivotTable.GetDataField(index).
	/// </summary>
	private PivotValue GetFieldNameAsValue(int index)
	{
		return new PivotValue(PivotTable.GetDataField(index).Name);
	}

	internal override (DynamicArray<int>, bool, DynamicArray<int>) GetIndexBitmap(PivotCacheDefinition pivotCache, int itemIndex)
	{
		// Returns a default tuple: both arrays default and the flag false.
		return default((DynamicArray<int>, bool, DynamicArray<int>));
	}

	internal override bool IsCollapsed(int itemIndex)
	{
		return false;
	}

	internal override bool IsCalculatedItem(int fieldItemIndex)
	{
		return false;
	}

	internal override void UpdateFieldItems(PivotCacheField pivotCacheField, int[] oldIndexesMapping)
	{
	}

	internal override bool ContainsHiddenItem()
	{
		return false;
	}
}
