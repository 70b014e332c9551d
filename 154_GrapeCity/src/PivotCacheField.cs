/*
 * Models one field of a pivot cache: its distinct shared values, an optional grouping over a base
 * field, a calculated-field formula, calculated items, and per-value lists of record indexes.
 * Import reads the cacheField element's attributes and its sharedItems and fieldGroup children,
 * and the base Export writes only formula and databaseField. Group-dependent queries delegate to
 * the PivotFieldGroup and often to the base field, reached through the PivotCacheDefinition
 * indexer, so callers pass the definition in. Several lazily filled caches (_indexBitmaps,
 * _containsCalculatedItem, _expression and CalculatedItemIndexes on the shared items) are reset by
 * the mutating methods that would make them stale. LoadPivotSharedItemsIfNull builds shared items
 * and record bitmaps from the records when they are absent.
 */
using GrapeCity.Spreadsheet.IO.OpenXml; using System; using System.Diagnostics; using System.Globalization; using System.Xml; using GrapeCity.CalcEngine; using EngineHelper = GrapeCity.CalcEngine.ArrayHelper; using System.Collections.Generic; using GrapeCity.Spreadsheet.PivotTables.CalcEngine; namespace GrapeCity.Spreadsheet.PivotTables {
/// <summary>
/// Represents a field in the PivotCache that is based on external data (also referred to as source data) or that contains parameters for
/// the PivotTable report.
/// </summary>
[DebuggerDisplay("PivotCacheField: {Name}, Index: {FieldIndex}, Items: {ItemCount}")]
internal abstract class PivotCacheField : ICloneable<PivotCacheField> {
/// <summary>
/// The field's distinct values, which records may refer to by index; null until a sharedItems
/// element is imported or LoadSharedItems creates it.
/// </summary>
private protected PivotSharedItems _sharedItems;
// for group field
private protected PivotFieldGroup _fieldGroup;

/// <summary>
/// One list per shared item index, holding the indexes of the records whose value is that item. The
/// lists are ascending when LoadCachedItems builds them. Null until built or set.
/// </summary>
internal DynamicArray<int>[] _indexBitmaps;

/// <summary>
/// Starts at -1, and Clone copies it.
/// </summary>
internal int CalculatedItemIndex { get; set; } = -1;

/// <summary>
/// Defaults to a database field, so a field imported without a databaseField attribute counts as
/// one.
/// </summary>
internal PivotCacheField() { _databaseField = true; }

internal PivotCacheField(bool databaseField) { _databaseField = databaseField; }

public abstract PivotCacheField Clone();

/// <summary>
/// Copies state from the given field into this one. The field group and shared items are copied
/// through their own Clone. The bitmap array gets a new outer array through Array.Clone.
/// </summary>
internal void Clone(PivotCacheField pvCacheField) {
	_databaseField = pvCacheField._databaseField;
	_containsCalculatedItem = pvCacheField._containsCalculatedItem;
	_expression = pvCacheField._expression;
	if (pvCacheField._fieldGroup != null) {
		_fieldGroup = pvCacheField._fieldGroup.Clone();
	}

	_formula = pvCacheField._formula;
	if (pvCacheField._indexBitmaps != null) {
		_indexBitmaps = (DynamicArray<int>[])pvCacheField._indexBitmaps.Clone();
	}

	if (pvCacheField._sharedItems != null) {
		_sharedItems = pvCacheField._sharedItems.Clone();
	}

	FieldIndex = pvCacheField.FieldIndex;
	CalculatedItemIndex = pvCacheField.CalculatedItemIndex;
}

/// <summary>
/// If the field has no fieldGroup sub-element, this attribute represents the name of the field;
/// otherwise, this attribute represents the name of the PivotTable field containing the list of grouped items.
/// If this attribute is not specified, the base field of the PivotCacheField element's fieldGroup sub-element is the name of this field.
/// This value is calculated if it is not specified.
/// </summary>
protected internal string Name { get; set; }

/// <summary>
/// This attribute represents the index of the cache field in the PivotCache.
/// </summary>
internal int FieldIndex { get; set; }

/// <summary>
/// This attribute represents an MDX formula for the PivotTable cache field.
/// </summary>
internal string Formula {
	get => _formula;
	// Null or empty values are ignored, so this setter cannot clear a formula. A new formula drops
	// the parsed expression so GetExpression parses again.
	set {
		if (!string.IsNullOrEmpty(value)) {
			_formula = value;
			_expression = null;
		}
	}
}

/// <summary>
/// This attribute represents the number of shared item elements in this cache field.
/// </summary>
internal int ItemCount {
	// Counts only this field's own shared items and returns 0 when they or their array are
	// missing. Group items are counted by Count instead.
	get {
		if (_sharedItems == null) {
			return 0;
		} else {
			PivotValue[] items = _sharedItems._items;
			return items != null ? items.Length : 0;
		}
	}
}

private bool _databaseField;

/// <summary>
/// This attribute represents whether this cache field is in the PivotCache external data set.
/// </summary>
internal bool IsDatabaseField => _databaseField;

private string _formula;

/// <summary>
/// Tri-state cache: null means not yet computed. ContainsCalculatedItem fills it, AddCalculatedItem
/// sets it to true, and RemoveCalculatedItem resets it.
/// </summary>
private bool? _containsCalculatedItem;

/// <summary>
/// Parsed form of _formula, cached by GetExpression.
/// </summary>
private Expression _expression;

/// <summary>
/// Removes the field grouping on the given fields.
/// </summary>
internal void ClearFieldGroup() { _fieldGroup = null; }

/// <summary>
/// Add a field grouping to current field.
/// </summary>
/// <param name="fieldGroup"></param>
internal void AddFieldGroup(PivotFieldGroup fieldGroup) { _fieldGroup = fieldGroup; }

/// <summary>
/// Specifies if the current field has the PivotSharedItemsAttributes on its parentFields.
/// </summary>
/// <param name="pivotCache"></param>
/// <param name="attribute"></param>
/// <returns></returns>
internal bool GetPivotSharedItemsAttributes(PivotCacheDefinition pivotCache, PivotSharedItemsAttributes attribute) {
	// Every bit of the mask must be set. A group field without its own shared items asks its base
	// field, so nested groups recurse until a field with shared items is found, and false comes
	// back when there is neither.
	if (_sharedItems != null) {
		return (_sharedItems.Attributes & attribute) == attribute;
	}

	return _fieldGroup != null && pivotCache[_fieldGroup.BaseField].GetPivotSharedItemsAttributes(pivotCache, attribute);
}

/// <summary>
/// Same lookup as the overload above, but it returns the whole flag set, or None when neither
/// shared items nor a group exist.
/// </summary>
internal PivotSharedItemsAttributes GetPivotSharedItemsAttributes(PivotCacheDefinition pivotCache) {
	if (_sharedItems != null) {
		return _sharedItems.Attributes;
	}

	if (_fieldGroup != null) {
		return pivotCache[_fieldGroup.BaseField].GetPivotSharedItemsAttributes(pivotCache);
	}

	return PivotSharedItemsAttributes.None;
}

/// <summary>
/// Specifies whether the cache field is group field.
/// </summary>
internal bool IsGroupField => _fieldGroup != null && _fieldGroup.IsAvailable();

/// <summary>
/// True for a usable group that has no mapping array while the field still keeps shared items of
/// its own.
/// </summary>
internal bool IsGroupFieldFilteredByValue() => IsGroupField && GetMappingIndexes() == null && IsUsingSharedItems();

/// <summary>
/// Specifies whether the cache field is calculated field.
/// </summary>
internal bool IsCalculatedField => !string.IsNullOrEmpty(_formula);

/// <summary>
/// Returns the number of items of the cache field. Whether the cache field is group field or not.
/// </summary>
internal int Count => IsGroupField ? _fieldGroup.Count : ItemCount;

internal PivotFieldGroup FieldGroup => _fieldGroup;

/// <summary>
/// Both accessors dereference _fieldGroup, so this property is valid only on fields that have a
/// group.
/// </summary>
public int BaseField { get => _fieldGroup.BaseField; set => _fieldGroup.BaseField = value; }

/// <summary>
/// Number format id.
/// </summary>
public virtual int NumberFormatId { get => -1; internal set { } }

/// <summary>
/// Returns int.MinValue when the shared items carry MaxDateTime, directly or through the base
/// field. Otherwise it returns NumberFormatId, which is -1 unless a subclass overrides it.
/// </summary>
internal int GetDisplayNumberFormatId(PivotCacheDefinition pivotCache) =>
	GetPivotSharedItemsAttributes(pivotCache, PivotSharedItemsAttributes.MaxDateTime) ? int.MinValue
		: NumberFormatId;

/// <summary>
/// Returns -1 if this grouping is not recursive.
/// </summary>
internal int ParentField {
	// Reads -1 when there is no group. The setter needs a group to exist.
	get => _fieldGroup != null ? _fieldGroup.Parent : -1;
	set => _fieldGroup.Parent = value;
}

/// <summary>
/// The index of the last group item.
/// </summary>
public int LastGroupItemIndex => _fieldGroup.Count - 1;

internal bool HasCachedBitmap() => _indexBitmaps != null;

/// <summary>
/// Get the group index for the item with the item index from the <see cref="PivotCacheRecords"/>.
/// </summary>
/// <param name="pivotCache"></param>
/// <param name="index"></param>
/// <returns></returns>
internal int GetGroupIndexForItemIndex(PivotCacheDefinition pivotCache, int index) =>
	IsGroupField ? _fieldGroup.GetGroupIndexForItemIndex(pivotCache, index) : index;

internal PivotValue GetSharedItemValue(int index) => _sharedItems._items[index];

/// <summary>
/// Returns a (NaN, NaN) pair when the field has no shared items. Date bounds come back as OLE
/// Automation numbers, see Import.
/// </summary>
internal (double, double) GetSharedItemMinMaxValue() => _sharedItems != null
	? (_sharedItems.MinValue, _sharedItems.MaxValue)
	: (double.NaN, double.NaN);

/// <summary>
/// Gets the <see cref="PivotValue"/> of the field at the specified index.
/// </summary>
/// <param name="index"></param>
/// <returns></returns>
internal PivotValue GetValue(int index) => IsGroupField ? _fieldGroup[index] : _sharedItems._items[index];

/// <summary>
/// Needs a group; the group does the lookup.
/// </summary>
internal (PivotValue start, PivotValue end) GetGroupFindingValueRange(int cacheItemIndex,
	PivotValueType preferValueType) => _fieldGroup.GetGroupFindingValueRange(cacheItemIndex, preferValueType);

internal double GetComparedValue(double findingDblValue) => _fieldGroup.GetComparedValue(findingDblValue);

internal bool IsUsingSharedItems() => _sharedItems != null && _sharedItems._items != null;

/// <summary>
/// Returns specified whether the item should be show.
/// </summary>
/// <param name="cacheItemIndex"></param>
/// <returns></returns>
internal bool IsVisible(PivotCacheDefinition pivotCache, int cacheItemIndex, bool showItemWithNoData) {
	// For group fields, visibility comes from the group unless showItemWithNoData forces true. The
	// flag has no effect on plain fields.
	if (IsGroupField) {
		return showItemWithNoData || _fieldGroup.IsVisible(pivotCache, cacheItemIndex);
	}

	// if normal cache field isn't using the shareditems, so it has a item uniquely contained in the cache fields
	if (IsUsingSharedItems()) {
		PivotValue[] items = _sharedItems._items;
		PivotValue value = items[cacheItemIndex];
		// Unused items are hidden. A calculated item is shown only when the cache definition
		// resolves it to a calculated item index.
		if (value.IsUnusedItem) {
			return false;
		} else {
			return !value.IsCalculatedItem || TryGetCalculatedItemIndex(pivotCache, cacheItemIndex, out int _);
		}
	}

	// Fields without shared items treat every index as visible.
	return true;
}

/// <summary>
/// Resolves a shared item to its calculated item number through a lazily built cache on the shared
/// items, where int.MinValue means "not asked yet" and -1 means "asked, none found". Example with 5
/// items where item 3 is calculated: the first call allocates int[5] filled with int.MinValue, asks
/// pivotCache.GetPivotCalculatedItemIndex, stores its answer (say 2) and returns true. Later calls
/// read 2 directly, and a stored -1 returns false without asking again.
/// </summary>
internal bool TryGetCalculatedItemIndex(PivotCacheDefinition pivotCache, int cacheItemIndex,
	out int calculatedItemIndex) {
	if (_sharedItems != null) {
		PivotValue[] items = _sharedItems._items;
		int count = items.Length;
		if (cacheItemIndex < count) {
			if (items[cacheItemIndex].IsCalculatedItem) {
				// The array is reallocated and fully reset when it is missing or shorter than the
				// item count, for example after AddCalculatedItem appends an item.
				if (_sharedItems.CalculatedItemIndexes == null || _sharedItems.CalculatedItemIndexes.Length < count) {
					_sharedItems.CalculatedItemIndexes = new int[count];
					EngineHelper.Fill(_sharedItems.CalculatedItemIndexes, int.MinValue, 0, count);
				}

				calculatedItemIndex = _sharedItems.CalculatedItemIndexes[cacheItemIndex];
				return calculatedItemIndex == int.MinValue
					? (_sharedItems.CalculatedItemIndexes[cacheItemIndex] = calculatedItemIndex =
						pivotCache.GetPivotCalculatedItemIndex(this, cacheItemIndex)) != -1
					: calculatedItemIndex != -1;
			}
		}
	}

	calculatedItemIndex = -1;
	return false;
}

/// <summary>
/// Linear search that returns the first match or -1. Text compares ordinally ignoring case. Numbers
/// compare against itemName parsed once with double.TryParse in the current culture. Empty items
/// match only the literal "(blank)", and other value types never match. A name that does not parse
/// becomes NaN, which equals no number.
/// </summary>
internal int IndexOfItem(string itemName) {
	bool parsed = false;
	double dblNullable = double.NaN;
	for (int i = 0, count = _sharedItems._items.Length; i < count; i++) {
		PivotValue item = _sharedItems._items[i];
		switch (item.Type) {
			case PivotValueType.Text:
				if (string.Equals(item.Text, itemName, StringComparison.OrdinalIgnoreCase)) {
					return i;
				}

				break;

			case PivotValueType.Number:
				// The name is parsed at most once, and only when a numeric item is reached.
				if (!parsed) {
					dblNullable = double.TryParse(itemName, out double d) ? d : double.NaN;
					parsed = true;
				}

				if (dblNullable == item.Number) {
					return i;
				}

				break;

			case PivotValueType.Empty:
				if (itemName == "(blank)") {
					return i;
				}

				break;
		}
	}

	return -1;
}

/// <summary>
/// Returns the indexes of this shared item value.
/// </summary>
/// <param name="pivotCache"></param>
/// <param name="valueIndex"></param>
/// <returns></returns>
internal DynamicArray<int> GetSharedItemsIndexBitmap(PivotCacheDefinition pivotCache, int valueIndex) {
	// Returns default for an index past the end. _indexBitmaps must already exist.
	if (valueIndex >= _indexBitmaps.Length) {
		return default;
	}

	return _indexBitmaps[valueIndex];
}

/// <summary>
/// Returns the indexes of this value.
/// </summary>
/// <param name="pivotCache"></param>
/// <param name="cacheItemIndex"></param>
/// <returns></returns>
internal (DynamicArray<int> indexes, bool containsCalculatedItem, DynamicArray<int> calculatedItemIndexes)
	GetIndexBitmap(PivotCacheDefinition pivotCache, int cacheItemIndex) {
	// Database fields first make sure that shared items and bitmaps are loaded.
	if (IsDatabaseField) {
		LoadPivotSharedItemsIfNull(pivotCache);
	}

	// Group fields answer from the group, which may also report calculated items.
	if (IsGroupField) {
		return _fieldGroup.GetIndexBitmap(pivotCache, cacheItemIndex);
	}

	// Plain fields return their record list, or default when no bitmaps exist or the index lies
	// beyond them. They never report calculated items and pass an empty list as the third element.
	return (_indexBitmaps == null || cacheItemIndex >= _indexBitmaps.Length
		? default
		: _indexBitmaps[cacheItemIndex], false, new DynamicArray<int>(0));
}

/// <summary>
/// Walks 0..Count-1. For a group field with a base field, IsCalculatedItem is always false, so the
/// result is empty.
/// </summary>
internal DynamicArray<int> GetCalculatedItemIndexes() {
	var indexes = new DynamicArray<int>(0);
	for (int i = 0, count = Count; i < count; i++) {
		if (IsCalculatedItem(i)) {
			indexes.Add(i);
		}
	}

	return indexes;
}

/// <summary>
/// A missing or too-short array is replaced by a new one of ItemCount slots, which drops earlier
/// entries. For example, after shared items grow from 4 to 5, the first call allocates 5 slots and
/// keeps only this index. valueIndex must be below the array length.
/// </summary>
internal void SetIndexBitmap(int valueIndex, DynamicArray<int> indexes) {
	var indexBitmaps = _indexBitmaps;
	if (indexBitmaps == null || indexBitmaps.Length < ItemCount) {
		_indexBitmaps = indexBitmaps = new DynamicArray<int>[ItemCount];
	}

	indexBitmaps[valueIndex] = indexes;
}

/// <summary>
/// Drops cached calculated item lookups and needs shared items to exist.
/// </summary>
internal void ClearCache() { _sharedItems.CalculatedItemIndexes = null; }

internal void ClearGroupCacheBitmap() => _fieldGroup.ClearCache();

/// <summary>
/// Hook for subclass attributes, called with the reader on each attribute that Import does not
/// handle itself.
/// </summary>
private protected virtual void ImportAttribute(XmlReader reader) { }

/// <summary>
/// Expects the reader on a cacheField element. IsEmptyElement is captured before moving to the
/// attributes because afterwards it no longer describes the element. Child elements are read until
/// the first non-element node.
/// </summary>
internal void Import(XmlReader reader, ImportContext context) {
	bool empty = reader.IsEmptyElement;
	if (reader.MoveToFirstAttribute()) {
		do {
			string name = reader.LocalName;
			switch (name) {
				case "name":
					// The name is XML-unescaped, while the formula is stored as read.
					Name = reader.Value.UnescapeXml();
					break;

				case "databaseField":
					_databaseField = reader.ReadAttributeAsBoolean();
					break;

				case "formula":
					_formula = reader.Value;
					break;

				default:
					ImportAttribute(reader);
					break;
			}
		} while (reader.MoveToNextAttribute());
	}

	if (!empty) {
		// Relies on each child reader leaving the reader where the next Read reaches the following
		// sibling.
		while (reader.Read() && reader.NodeType == XmlNodeType.Element) {
			int count;
			string name = reader.LocalName;
			switch (name) {
				case "sharedItems":
					_sharedItems = new PivotSharedItems();
					// Reuses empty for the sharedItems element itself.
					empty = reader.IsEmptyElement;

					// Defaults to 1 when no count attribute is present, and is passed to
					// ImportPivotValues as the expected number of values.
					count = 1;
					if (reader.MoveToFirstAttribute()) {
						do {
							switch (reader.LocalName) {
								case "containsSemiMixedTypes":
									_sharedItems.ContainsSemiMixedTypes = reader.ReadAttributeAsBoolean();
									break;

								case "containsNonDate":
									_sharedItems.ContainsNonDate = reader.ReadAttributeAsBoolean();
									break;

								case "containsDate":
									_sharedItems.ContainsDate = reader.ReadAttributeAsBoolean();
									break;

								case "containsString":
									_sharedItems.ContainsString = reader.ReadAttributeAsBoolean();
									break;

								case "containsBlank":
									_sharedItems.ContainsBlank = reader.ReadAttributeAsBoolean();
									break;

								case "containsMixedTypes":
									_sharedItems.ContainsMixedTypes = reader.ReadAttributeAsBoolean();
									break;

								case "containsNumber":
									_sharedItems.ContainsNumber = reader.ReadAttributeAsBoolean();
									break;

								case "containsInteger":
									_sharedItems.ContainsInteger = reader.ReadAttributeAsBoolean();
									break;

								case "minValue":
									// Number and date bounds share the same two fields. Dates
									// become OLE Automation serials read in local time, so
									// 2000-01-01 is stored as 36526.
									_sharedItems._minValue = double.Parse(reader.Value, CultureInfo.InvariantCulture);
									break;

								case "maxValue":
									_sharedItems._maxValue = double.Parse(reader.Value, CultureInfo.InvariantCulture);
									break;

								case "minDate":
									_sharedItems._minValue = XmlConvert.ToDateTime(reader.Value,
										XmlDateTimeSerializationMode.Local).ToOADate();
									break;

								case "maxDate":
									_sharedItems._maxValue = XmlConvert.ToDateTime(reader.Value,
										XmlDateTimeSerializationMode.Local).ToOADate();
									break;

								case "count":
									count = int.Parse(reader.Value);
									break;

								case "longText":
									_sharedItems.LongText = reader.ReadAttributeAsBoolean();
									break;
							}
						} while (reader.MoveToNextAttribute());
					}

					if (!empty) {
						// An empty sharedItems element leaves _items null, so IsUsingSharedItems
						// is false and ItemCount is 0.
						_sharedItems._items = PivotCacheRecords.ImportPivotValues(reader, count);
					}

					break;

				// Any earlier group is replaced by the newly imported one.
				case "fieldGroup":
					var fieldGroup = new PivotFieldGroup();
					fieldGroup.Import(reader, context);
					_fieldGroup = fieldGroup;
					break;

				default:
					// Unknown child elements are skipped.
					reader.IgnoreReadingElement();
					break;
			}
		}
	}
}

/// <summary>
/// Writes attributes only, so the caller must have the element open. databaseField is written only
/// when false, as "0".
/// </summary>
protected internal virtual void Export(XmlWriter writer) {
	if (!string.IsNullOrEmpty(_formula)) {
		writer.WriteAttributeString("formula", _formula);
	}

	if (!_databaseField) {
		writer.WriteAttributeString("databaseField", "0");
	}
}

/// <summary>
/// Parses _formula once and caches the result. A failed parse caches a #VALUE! error expression, so
/// later calls also skip parsing until ClearExpression or a new Formula resets it.
/// </summary>
internal Expression GetExpression(PivotTableFormulaEngine formulaEngine) =>
	_expression ?? (!formulaEngine.Parse(_formula, out _expression, false)
		? _expression = ErrorExpression.Get(CalcError.Value)
		: _expression);

/// <summary>
/// Checks the cached field-level answer first. For a group with a base field, a group item counts
/// as calculated when any base item mapped to it is calculated. For example, with mapping
/// [0,1,1,0], base item 2 calculated and cacheItemIndex 1, the result is true. Without a mapping
/// the result is false. Plain fields check their own item.
/// </summary>
internal bool ContainsCalculatedItem(PivotCacheDefinition pivotCache, int cacheItemIndex) {
	if (ContainsCalculatedItem(pivotCache)) {
		PivotFieldGroup fieldGroupBase = _fieldGroup;
		if (fieldGroupBase != null && fieldGroupBase.BaseField >= 0) {
			PivotCacheField fieldBase = pivotCache[fieldGroupBase.BaseField];
			int[] mapping = fieldGroupBase.MappingIndexes;
			if (mapping != null) {
				for (int i = 0; i < mapping.Length; i++) {
					if (mapping[i] == cacheItemIndex) {
						if (fieldBase.GetValue(i).IsCalculatedItem) {
							return true;
						}
					}
				}
			}

			return false;
		} else {
			return IsUsingSharedItems() && _sharedItems._items[cacheItemIndex].IsCalculatedItem;
		}
	}

	return false;
}

/// <summary>
/// Only base items within the mapping's length are examined for groups. False results are cached
/// too, so the flag must be reset or set when items change, as AddCalculatedItem and
/// RemoveCalculatedItem do.
/// </summary>
internal bool ContainsCalculatedItem(PivotCacheDefinition pivotCache) {
	if (_containsCalculatedItem == null) {
		PivotFieldGroup fieldGroupBase = _fieldGroup;
		if (fieldGroupBase != null && fieldGroupBase.BaseField >= 0) {
			PivotCacheField fieldBase = pivotCache[fieldGroupBase.BaseField];
			int[] mapping = fieldGroupBase.MappingIndexes;
			if (mapping != null) {
				for (int i = 0; i < mapping.Length; i++) {
					if (fieldBase.GetValue(i).IsCalculatedItem) {
						_containsCalculatedItem = true;
						return true;
					}
				}
			}
		} else if (IsUsingSharedItems()) {
			for (int i = 0, count = _sharedItems._items.Length; i < count; i++) {
				if (_sharedItems._items[i].IsCalculatedItem) {
					_containsCalculatedItem = true;
					return true;
				}
			}
		}

		_containsCalculatedItem = false;
		return false;
	} else {
		return _containsCalculatedItem.Value;
	}
}

internal bool IsCalculatedItem(int cacheItemIndex) {
	PivotFieldGroup fieldGroupBase = _fieldGroup;
	// Group fields with a base field never mark their own items as calculated.
	if (fieldGroupBase != null && fieldGroupBase.BaseField >= 0) {
		return false;
	} else {
		return IsUsingSharedItems() && _sharedItems._items[cacheItemIndex].IsCalculatedItem;
	}
}

internal int[] GetMappingIndexes() => _fieldGroup?.MappingIndexes;

#region Pivot functions

/// <summary>
/// Decides whether a child field's item falls inside this field's group item. Both must share a
/// base: the child's base if it is grouped, otherwise its own index. With a mapping the answer is
/// direct. Otherwise the group item's index list is compared with the child's.
/// </summary>
internal bool BelongToGroup(PivotCacheDefinition pivotCache, int groupItemIndex, PivotCacheField childCacheField,
	int childCacheItemIndex) {
	var groupField = _fieldGroup;
	if (groupField != null) {
		if (groupField.BaseField == (childCacheField.IsGroupField
			    ? childCacheField.BaseField
			    : childCacheField.FieldIndex)) {
			var mapping = groupField.MappingIndexes;

			// If this group uses mappings
			if (mapping != null) {
				return mapping[childCacheItemIndex] == groupItemIndex;
			}

			var (groupIndexes, _, _) = groupField.GetIndexBitmap(pivotCache, groupItemIndex);
			if (childCacheField.IsGroupField) {
				var childGroupField = childCacheField._fieldGroup;

				mapping = childGroupField.MappingIndexes;
				if (mapping != null) {
					// The child's mapping entry is searched in the group's index list, which must
					// be sorted for BinarySearch.
					return groupIndexes.BinarySearch(mapping[childCacheItemIndex]) >= 0;
				}

				// The first and last group items with an empty list match only the child's first
				// or last item holding an equal value.
				var issFirst = groupItemIndex == 0;
				if (issFirst || groupItemIndex == Count - 1) {
					if (groupIndexes.IsEmpty()) {
						if (issFirst ? childCacheItemIndex == 0 : childCacheItemIndex == childCacheField.Count - 1) {
							var parentValue = GetValue(groupItemIndex);
							var childValue = childCacheField.GetValue(childCacheItemIndex);
							if (parentValue.Equals(childValue)) {
								return true;
							}
						}

						return false;
					}
				}

				var childIndexes = childGroupField.GetIndexBitmap(pivotCache, childCacheItemIndex)
					.MergedItemIndexes;
				// True when the two index lists share any entry. The inner arrays are passed with
				// their used sizes.
				return EngineHelper.IsIntersected(groupIndexes._innerArray, groupIndexes._size,
					childIndexes._innerArray, childIndexes._size);
			} else {
				var (childIndexes, _, _) = childCacheField
					.GetIndexBitmap(pivotCache, childCacheItemIndex);
				return EngineHelper.IsIntersected(groupIndexes._innerArray, groupIndexes._size,
					childIndexes._innerArray, childIndexes._size);
			}
		}
	}

	return false;
}

/// <summary>
/// Only database fields load. Shared items are created through LoadSharedItems with forced loading,
/// and if they still hold no values, LoadCachedItems fills them from the records and sets
/// _indexBitmaps.
/// </summary>
internal void LoadPivotSharedItemsIfNull(PivotCacheDefinition pivotCache) {
	if (IsDatabaseField) {
		if (_sharedItems == null) {
			LoadSharedItems(pivotCache, true);
		}

		if (_sharedItems.Count == 0) {
			_sharedItems._items = LoadCachedItems(pivotCache, out _indexBitmaps);
		}
	}
}

internal abstract bool LoadSharedItems(PivotCacheDefinition pivotCache, bool? foreLoad);

/// <summary>
/// Removes the group mapping index at the index.
/// </summary>
/// <param name="index"></param>
internal void RemoveMapIndex(int index) {
	// Shifts later entries left and then shrinks the array. For [4,5,6,7] with index 1, two
	// entries are copied to give [4,6,7,7], then resized to [4,6,7]. Needs a group with a mapping
	// and an index in range.
	int[] mapping = _fieldGroup.MappingIndexes;
	int newLength = mapping.Length - 1;
	Array.Copy(mapping, index + 1, mapping, index, newLength - index);
	Array.Resize(ref mapping, newLength);
	_fieldGroup.MappingIndexes = mapping;
}

/// <summary>
/// The group recomputes its items for the new bounds and reports whether the lower or upper
/// boundary item changed. Every pivot table on the cache then resizes this field's items, and
/// default-sorted fields that have items are re-sorted by sort keys built from each item's
/// CacheItemIndex.
/// </summary>
internal void UpdateGroupItems(PivotCacheDefinition pivotCache, PivotCacheField baseField,
	int[] oldIndexesMapping, double min, double max) {
	var newCountOfGroupItems = _fieldGroup.UpdateGroupItems(pivotCache, baseField, oldIndexesMapping, min, max,
		out bool minfiedChanged, out bool maxfiedChanged);
	for (int ti = 0, tiCount = pivotCache.Count; ti < tiCount; ti++) {
		var pivotTable = pivotCache.GetPivotTable(ti);
		var pivotField = pivotTable.GetField(FieldIndex);

		pivotField.UpdateGroupFieldItems(newCountOfGroupItems);

		// update sortItems
		if (pivotField.SortType == FieldSortType.Default) {
			if ((minfiedChanged || maxfiedChanged) && pivotField.Count > 0) {
				var groupItemCount = _fieldGroup.Count;
				var sortItems = new PivotValue[groupItemCount];

				// Update sorting items.
				// Reset the items as the old sorting items, and then sort them by comparer.
				if (maxfiedChanged) {
					// When both bounds changed, the key is the cache item index itself.
					if (minfiedChanged) {
						for (int index = 0; index < sortItems.Length; index++) {
							sortItems[index] = new PivotValue((double)pivotField.GetFieldItem(index).CacheItemIndex);
						}
					} else {
						// When only the upper bound changed, index 0 keeps key 0, the last index
						// gets 1, and the others get index+1. With 5 items, indexes 0..4 map to
						// keys 0,2,3,4,1.
						for (int i = 0; i < sortItems.Length; i++) {
							var itemIndex = pivotField.GetFieldItem(i).CacheItemIndex;
							if (itemIndex == 0) {
								sortItems[i] = new PivotValue((double)0);
							} else {
								if (groupItemCount - 1 == itemIndex) {
									sortItems[i] = new PivotValue((double)1);
								} else {
									sortItems[i] = new PivotValue((double)(itemIndex + 1));
								}
							}
						}
					}
				} else {
					// When only the lower bound changed, index 0 gets n-2, the last index keeps
					// its own value, and the others get index-1. With 5 items, indexes 0..4 map to
					// keys 3,0,1,2,4.
					for (int i = 0; i < sortItems.Length; i++) {
						var itemIndex = pivotField.GetFieldItem(i).CacheItemIndex;
						if (itemIndex == 0) {
							sortItems[i] = new PivotValue((double)(groupItemCount - 2));
						} else {
							if (groupItemCount - 1 == itemIndex) {
								sortItems[i] = new PivotValue((double)itemIndex);
							} else {
								sortItems[i] = new PivotValue((double)(itemIndex - 1));
							}
						}
					}
				}

				pivotField.SortItems(new PivotFieldItemValueComparer(sortItems, true));
			}
		}
	}
}

/// <summary>
/// Allowed only on a database field that is not grouped recursively and has no item already
/// matching the name through IndexOfItem. The new formula-flagged value is appended, and its index
/// is the old length. The cache definition registers the formula without a leading "=", and each
/// pivot table's field gets the item. For example, with 3 items and "=A*2", the new index is 3 and
/// "A*2" is stored. Returns -1 when refused.
/// </summary>
internal int AddCalculatedItem(PivotCacheDefinition pivotCacheDefinition, string name, string formula) {
	if (IsDatabaseField && ParentField < 0 && IndexOfItem(name) < 0) // check the validation of name
	{
		var sharedItemValue = new PivotValue(name, formulaValue: true);
		int calcFieldIndex = _sharedItems._items.Length;
		_sharedItems.Add(sharedItemValue);
		pivotCacheDefinition.AddCalculatedItem(formula.StartsWith("=") ? formula.Substring(1) : formula, FieldIndex,
			calcFieldIndex);
		for (int i = 0, count = pivotCacheDefinition.Count; i < count; i++) {
			pivotCacheDefinition.GetPivotTable(i).GetField(FieldIndex).AddCalculatedItem(calcFieldIndex);
		}

		_containsCalculatedItem = true;
		return calcFieldIndex;
	}

	return -1;
}

/// <summary>
/// True as soon as any pivot table on the cache has at least one item for this field.
/// </summary>
internal bool HasMappingItems(PivotCacheDefinition pivotCache) {
	for (int ti = 0, tiCount = pivotCache.Count; ti < tiCount; ti++) {
		var pivotTable = pivotCache.GetPivotTable(ti);
		var pivotField = pivotTable.GetField(FieldIndex);
		if (pivotField.GetFieldItemCount() > 0) {
			return true;
		}
	}

	return false;
}

/// <summary>
/// Invalidates the lookup cache and the field-level flag, since both depend on item positions.
/// </summary>
internal void RemoveCalculatedItem(int cacheItemIndex) {
	_sharedItems.RemoveAt(cacheItemIndex);
	_sharedItems.CalculatedItemIndexes = null;
	_containsCalculatedItem = null;
}

/// <summary>
/// After calculated item N is removed from the definition, cached numbers at or above N drop by
/// one. For example, with N=2, [int.MinValue, -1, 3] becomes [int.MinValue, -1, 2].
/// </summary>
internal void OnRemoveCalculatedItem(int calculatedItemIndex) {
	var indexes = _sharedItems.CalculatedItemIndexes;
	if (indexes != null) {
		for (int i = 0; i < indexes.Length; i++) {
			if (indexes[i] >= calculatedItemIndex) {
				indexes[i]--;
			}
		}
	}
}

/// <summary>
/// If the first record already holds a shared index for this field, the current items and bitmaps
/// are returned unchanged. Otherwise values are deduplicated: sharedValues stays sorted for
/// BinarySearch, sharedValueIndexes holds each value's first-appearance number in the same order,
/// and each record is rewritten in place to a shared index. For values B, A, B: B gets 0, A gets 1,
/// and the second B is found as 0. The items become [B, A] with bitmaps [[0,2],[1]].
/// </summary>
protected PivotValue[] LoadCachedItems(PivotCacheDefinition pivotCache, out DynamicArray<int>[] indexBitmaps) {
	var cacheRecords = pivotCache.Records;
	int recordCount = cacheRecords.Count;
	int cacheFieldIndex = FieldIndex;
	indexBitmaps = _indexBitmaps;
	if (cacheRecords.Count > 0) {
		// Only the first record is checked.
		if (cacheRecords[0][cacheFieldIndex].Type == PivotValueType.SharedIndex) {
			return _sharedItems._items;
		}
	}

	var groupedValues = new DynamicArray<PivotValue>(0);
	var sharedValues = new DynamicArray<PivotValue>(0);
	var sharedValueIndexes = new DynamicArray<int>(0);
	for (int i = 0; i < recordCount; i++) {
		var value = cacheRecords[i][cacheFieldIndex];
		int sharedValueIndex = sharedValues.BinarySearch(value);
		if (sharedValueIndex >= 0) {
			var sharedValueIndex2 = sharedValueIndexes._innerArray[sharedValueIndex];
			cacheRecords[i].SetPivotValue(cacheFieldIndex, PivotValue.CreateSharedIndexValue(sharedValueIndex2));
		} else {
			int newSharedValueIndex = sharedValues.Length;
			groupedValues.Add(value);
			// The complement of a negative BinarySearch result is the insertion point that keeps
			// the list sorted.
			sharedValues.Insert(~sharedValueIndex, value);
			sharedValueIndexes.Insert(~sharedValueIndex, newSharedValueIndex);
			cacheRecords[i].SetPivotValue(cacheFieldIndex,
				PivotValue.CreateSharedIndexValue(newSharedValueIndex));
		}
	}

	int newSharedValuesCount = groupedValues.Length;
	indexBitmaps = new DynamicArray<int>[newSharedValuesCount];
	for (int index = 0; index < newSharedValuesCount; index++) {
		indexBitmaps[index] = new DynamicArray<int>(0);
	}

	// Records are scanned in order, so each list is ascending.
	for (int recordIndex = 0; recordIndex < recordCount; recordIndex++) {
		int sharedItemIndex = cacheRecords[recordIndex][cacheFieldIndex].SharedItemIndex;
		indexBitmaps[sharedItemIndex].Add(recordIndex);
	}

	return groupedValues.ToArray();
}

internal PivotValue[] GroupItems => _fieldGroup.GroupItems;

internal PivotValue[] SharedItemValues => _sharedItems._items;

/// <summary>
/// Any grouping other than Range counts as a date grouping. The result is false without a group.
/// </summary>
internal bool IsGroupOfDate => _fieldGroup != null && _fieldGroup.GroupBy != GrapeCity.Spreadsheet.PivotTables.PivotGroupBy.Range;

/// <summary>
/// Walks the ParentField chain from the base field up to this field and returns the field just
/// below it. For example, if base 0 has parent 5, 5 has parent 7 and this field is 7, the result is
/// 5. The chain must lead to this field's index.
/// </summary>
internal int GetChildField(PivotCacheDefinition pivotCache) {
	if (IsGroupField) {
		var baseField = pivotCache[BaseField];
		int pri = FieldIndex;
		int groupingFieldIndex = baseField.ParentField;
		int finalFieldIndex = baseField.FieldIndex;
		while (groupingFieldIndex != pri) {
			finalFieldIndex = groupingFieldIndex;
			groupingFieldIndex = pivotCache[groupingFieldIndex].ParentField;
		}

		return finalFieldIndex;
	}

	return -1;
}

internal void ClearExpression() => _expression = null;

/// <summary>
/// Group numbers above the removed one shift down, then the group item is removed. For example,
/// mapping [0,2,1,2] with 1 removed becomes [0,1,1,1].
/// </summary>
internal void RemoveGroupValue(int groupItemIndex) {
	var mappingIndexes = GetMappingIndexes();
	for (int i = 0; i < mappingIndexes.Length; i++) {
		if (mappingIndexes[i] > groupItemIndex) {
			mappingIndexes[i]--;
		}
	}

	_fieldGroup.RemoveAt(groupItemIndex);
}

/// <summary>
/// Returns whether the field is using the same cache field of this.
/// </summary>
/// <param name="cacheField"></param>
/// <returns></returns>
internal bool IsSameChildField(PivotCacheField cacheField) =>
	BaseField == (cacheField.IsGroupField ? cacheField.BaseField : cacheField.FieldIndex);

#endregion
}
}
