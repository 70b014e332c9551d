/*
 * Holds one filter of a pivot table and serves both as the owner of its PivotTableAutoFilter and
 * as the public IPivotFilter view of it. The public filter kind is built from the stored kind in
 * _type, together with the operator of the auto filter's first condition. Condition values come
 * either from the caption labels or from the auto filter's active filter. Export writes the
 * settings as a filter element, with the auto filter nested inside and an optional extension for
 * the whole-day flag. Applying and cloning both work through the auto filter, which Clone rebuilds
 * for the new owner.
 */
using System;
using System.Globalization;
using System.Xml;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.PivotTables.API;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.PivotTables
{
	/// <summary>
	/// Implements IAutoFilterOwner only in part: three of its callbacks throw
	/// NotSupportedException, so auto filter code must not reach them through a pivot filter.
	/// </summary>
	internal sealed class PivotFilter : IAutoFilterOwner, IPivotFilter
	{
        /// <summary>
        /// Written as the uri of the ext element that carries the whole-day flag in Export.
        /// </summary>
        internal const string EXT_PIVOT_FILTER_GUILD = "{0605FD5F-26C8-4aeb-8148-2DB25E43C511}";

		//-----------------------------------
		// Fields (Internal)
		//-----------------------------------
		internal PivotTable _pivotTable;
		internal string _name;
		internal string _description;
		/// <summary>
		/// First caption condition value. Value1 returns it for caption kinds, and Export writes it
		/// as stringValue1 when it is non-empty and an auto filter exists.
		/// </summary>
		internal string _label;
		/// <summary>
		/// Second caption value, used for the caption between kinds. Value2 returns it, and Export
		/// writes it as stringValue2 under the same conditions as _label.
		/// </summary>
		internal string _label2;
		/// <summary>
		/// May be null; Export and Clone skip it then. FilterType, Value1, Value2, Apply and
		/// ApplyValueFilter read it directly, so they require it to be set.
		/// </summary>
		internal PivotTableAutoFilter _autoFilter;
		/// <summary>
		/// Index of the pivot field this filter is on. It is written as fld and passed to
		/// GetFieldCore by PivotField.
		/// </summary>
		int _field;
		internal int _memberPropField;
		/// <summary>
		/// Starts at -1 and is written to evalOrder as it is, so an order that was never set is
		/// exported as "-1".
		/// </summary>
		internal int _evalOrder;
		internal int _id;
		internal int _measureIndex;
		/// <summary>
		/// -1 means no measure field: IsValueFilter is then false, Export omits iMeasureFld and
		/// DataField returns null. Otherwise it indexes the pivot table's data fields.
		/// </summary>
		internal int _measureField;
		/// <summary>
		/// Chooses the type attribute in Export, the public kind in FilterType, and where Value1
		/// and Value2 take their values from.
		/// </summary>
		internal BasePivotFilterType _type;
        /// <summary>
        /// Has no attribute of its own; Export writes it only through the x15 extension, and only
        /// when true.
        /// </summary>
        internal bool _useWholeDay;
		//-----------------------------------
		// Constructors (Internal)
		//-----------------------------------
		internal PivotFilter(PivotTable pivotTable) 
		{
			_pivotTable = pivotTable;
			// Marks the filter as not a value filter until a measure field is assigned.
			_measureField = -1;
			_evalOrder = -1;
		}

		//-----------------------------------
		// Methods (Internal)
		//-----------------------------------
		internal int Field 
		{
			get { return _field; }
			set 
			{
				_field =value;
			}
		}

		internal bool IsValueFilter(PivotTable pivotTable)
		{
			// A filter counts as a value filter exactly when it has a measure field index of 0 or
			// more.
			return _measureField>=0;
		}

		Worksheet IAutoFilterOwner.Worksheet
		{
			// Always null for a pivot filter.
			get { return null; }
		}

		bool IAutoFilterOwner.ShowDropDownButton
		{
			// Drop-down buttons follow the pivot table's ShowDataDropDown option rather than a
			// per-filter setting.
			get { return (_pivotTable.Options & PivotTableOptions.ShowDataDropDown)!=0; }
		}

		AutoFilter IAutoFilterOwner.AutoFilter
		{
			// Returns the stored filter, which may be null.
			get {return _autoFilter; }
		}

		AutoFilter IAutoFilterOwner.CreateAutoFilter(Worksheet worksheet, int row, int column, int row2, int column2)
		{
			// The range arguments are ignored. The new filter is owned by this pivot filter but is
			// not stored in _autoFilter here, so the caller decides where it is kept.
			return new PivotTableAutoFilter(this);
		}

		YesNoGuess IAutoFilterOwner.DefaultSortHeader
		{
			get { return YesNoGuess.Yes; }
		}

		/// <summary>
		/// This callback and the next two throw, so any auto filter code path that calls them for a
		/// pivot filter fails with NotSupportedException.
		/// </summary>
		void IAutoFilterOwner.NotifyFilterButtonHiddenChanged(bool hidden)
		{
			throw new NotSupportedException();
		}

		void IAutoFilterOwner.RemoveFilter()
		{
			throw new NotSupportedException();
		}

		void IAutoFilterOwner.OnAutoFilterChanged(int column, int row, int row2)
		{
			throw new NotSupportedException();
		}

		internal void Export(XmlWriter writer, ExportContext context)
		{
			// Numbers are written with the invariant culture, so the XML does not depend on the
			// current locale.
			CultureInfo ci = SpreadsheetHelper.InvariantCultureInfo;
			writer.WriteStartElement("filter");
			writer.WriteAttributeString("fld", _field.ToString(ci));
			writer.WriteAttributeString("id",_id.ToString(ci));
			// The value comes from PivotFilterTypeToString; kinds with no mapping are written as
			// "unknown".
			writer.WriteAttributeString("type",PivotFilterTypeToString(_type));
			writer.WriteAttributeString("evalOrder",_evalOrder.ToString(ci));
			// iMeasureFld appears only for value filters, that is, when _measureField is 0 or
			// more.
			if(_measureField>=0)
			{
				writer.WriteAttributeString("iMeasureFld", _measureField.ToString(ci));
			}
			// The string values are attributes of filter, so they must be written before
			// WriteAutoFilter is called, because an XmlWriter cannot add attributes to an element
			// once its content has started. They appear only when an auto filter exists and the
			// label is non-empty.
			if(_autoFilter!=null)
			{
				if(!string.IsNullOrEmpty(_label))
				{
					writer.WriteAttributeString("stringValue1",_label);
				}
				if(!string.IsNullOrEmpty(_label2))
				{
					writer.WriteAttributeString("stringValue2",_label2);
				}
				OpenXmlHelper.WriteAutoFilter(writer,_autoFilter, context);
			}
            // When false, nothing beyond the auto filter is written. When true, the flag goes in
            // an extLst/ext/x15:pivotFilter chain.
            if(_useWholeDay)
            {
                writer.WriteStartElement("extLst");
                writer.WriteStartElement("ext", null);
                writer.WriteAttributeString("uri", EXT_PIVOT_FILTER_GUILD);
                // Declares the x15 prefix on ext before the child below is started with that
                // prefix and a null namespace, so the prefix is in scope for the writer to
                // resolve.
                writer.WriteAttributeString("xmlns", "x15", null, "http://schemas.microsoft.com/office/spreadsheetml/2010/11/main");
                writer.WriteStartElement("x15", "pivotFilter", null);
                writer.WriteAttributeString("useWholeDay", "1");
                // Closes x15:pivotFilter, ext and extLst, in that order.
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
			// Closes filter after any auto filter and extension content.
			writer.WriteEndElement();
		}

		IPivotField IPivotFilter.PivotField
		{
			// Builds a new wrapper on each access, around the pivot field at index _field.
			get { return new PivotFieldImpl(_pivotTable.GetFieldCore(_field)); }
		}

		PivotFilterType IPivotFilter.FilterType
		{
			get 
			{
				// Top and bottom are not stored in _type; they are read from the first condition's
				// operator. Because this read happens before the switch, every kind, caption kinds
				// included, requires _autoFilter to be set.
				IFilter filter = ((IFilters)_autoFilter)[0];
				switch(_type)
				{
					// Example: _type Count with operator Top10Items gives TopCount, and any other
					// operator gives BottomCount.
					case BasePivotFilterType.Count:
					{
						if(filter.Operator!=AutoFilterOperator.Top10Items)
						{
							return PivotFilterType.BottomCount;
						}
						else
						{
							return PivotFilterType.TopCount;
						}
					}
					case BasePivotFilterType.Percent:
					{
						if(filter.Operator!=AutoFilterOperator.Top10Percent)
						{
							return PivotFilterType.BottomPercent;
						}
						else
						{
							return PivotFilterType.TopPercent;
						}
					}
					// Sum also tests for Top10Items, not Top10Percent.
					case BasePivotFilterType.Sum:
					{
						if(filter.Operator!=AutoFilterOperator.Top10Items)
						{
							return PivotFilterType.BottomSum;
						}
						else
						{
							return PivotFilterType.TopSum;
						}
					}
					// The remaining kinds map one to one and do not depend on the operator.
					case BasePivotFilterType.CaptionEqual:
						return PivotFilterType.CaptionEquals;
					case BasePivotFilterType.CaptionNotEqual:
						return PivotFilterType.CaptionDoesNotEqual;
					case BasePivotFilterType.CaptionBeginsWith:
						return PivotFilterType.CaptionBeginsWith;
					case BasePivotFilterType.CaptionNotBeginsWith:
						return PivotFilterType.CaptionDoesNotBeginWith;
					case BasePivotFilterType.CaptionEndsWith:
						return PivotFilterType.CaptionEndsWith;
					case BasePivotFilterType.CaptionNotEndsWith:
						return PivotFilterType.CaptionDoesNotEndWith;
					case BasePivotFilterType.CaptionContains:
						return PivotFilterType.CaptionContains;
					case BasePivotFilterType.CaptionNotContains:
						return PivotFilterType.CaptionDoesNotContain;
					case BasePivotFilterType.CaptionGreaterThan:
						return PivotFilterType.CaptionIsGreaterThan;
					case BasePivotFilterType.CaptionGreaterThanOrEqual:
						return PivotFilterType.CaptionIsGreaterThanOrEqualTo;
					case BasePivotFilterType.CaptionLessThan:
						return PivotFilterType.CaptionIsLessThan;
					case BasePivotFilterType.CaptionLessThanOrEqual:
						return PivotFilterType.CaptionIsLessThanOrEqualTo;
					case BasePivotFilterType.CaptionBetween:
						return PivotFilterType.CaptionIsBetween;
					case BasePivotFilterType.CaptionNotBetween:
						return PivotFilterType.CaptionIsNotBetween;
					case BasePivotFilterType.ValueEqual:
						return PivotFilterType.ValueEquals;
					case BasePivotFilterType.ValueNotEqual:
						return PivotFilterType.ValueDoesNotEqual;
					case BasePivotFilterType.ValueGreaterThan:
						return PivotFilterType.ValueIsGreaterThan;
					case BasePivotFilterType.ValueGreaterThanOrEqual:
						return PivotFilterType.ValueIsGreaterThanOrEqualTo;
					case BasePivotFilterType.ValueLessThan:
						return PivotFilterType.ValueIsLessThan;
					case BasePivotFilterType.ValueLessThanOrEqual:
						return PivotFilterType.ValueIsLessThanOrEqualTo;
					case BasePivotFilterType.ValueBetween:
						return PivotFilterType.ValueIsBetween;
					case BasePivotFilterType.ValueNotBetween:
						return PivotFilterType.ValueIsNotBetween;
					case BasePivotFilterType.DateEqual:
						return PivotFilterType.SpecificDate;
					case BasePivotFilterType.DateNotEqual:
						return PivotFilterType.NotSpecificDate;
					// Date comparisons take the public Before and After names: DateOlderThan
					// becomes Before and DateNewerThan becomes After.
					case BasePivotFilterType.DateOlderThan:
						return PivotFilterType.Before;
					case BasePivotFilterType.DateNewerThan:
						return PivotFilterType.After;
					case BasePivotFilterType.DateBetween:
						return PivotFilterType.DateBetween;
					case BasePivotFilterType.DateNotBetween:
						return PivotFilterType.DateNotBetween;
					case BasePivotFilterType.DateOlderThanOrEqual:
						return PivotFilterType.BeforeOrEqualTo;
					case BasePivotFilterType.DateNewerThanOrEqual:
						return PivotFilterType.AfterOrEqualTo;
					case BasePivotFilterType.Tomorrow:
						return PivotFilterType.DateTomorrow;
					case BasePivotFilterType.Today:
						return PivotFilterType.DateToday;
					case BasePivotFilterType.Yesterday:
						return PivotFilterType.DateYesterday;
					case BasePivotFilterType.NextWeek:
						return PivotFilterType.DateNextWeek;
					case BasePivotFilterType.ThisWeek:
						return PivotFilterType.DateThisWeek;
					case BasePivotFilterType.LastWeek:
						return PivotFilterType.DateLastWeek;
					case BasePivotFilterType.NextMonth:
						return PivotFilterType.DateNextMonth;
					case BasePivotFilterType.ThisMonth:
						return PivotFilterType.DateThisMonth;
					case BasePivotFilterType.LastMonth:
						return PivotFilterType.DateLastMonth;
					case BasePivotFilterType.NextQuarter:
						return PivotFilterType.DateNextQuarter;
					case BasePivotFilterType.ThisQuarter:
						return PivotFilterType.DateThisQuarter;
					case BasePivotFilterType.LastQuarter:
						return PivotFilterType.DateLastQuarter;
					case BasePivotFilterType.NextYear:
						return PivotFilterType.DateNextYear;
					case BasePivotFilterType.ThisYear:
						return PivotFilterType.DateThisYear;
					case BasePivotFilterType.LastYear:
						return PivotFilterType.DateLastYear;
					case BasePivotFilterType.YearToDate:
						return PivotFilterType.YearToDate;
					case BasePivotFilterType.Q1:
						return PivotFilterType.AllDatesInPeriodQuarter1;
					case BasePivotFilterType.Q2:
						return PivotFilterType.AllDatesInPeriodQuarter2;
					case BasePivotFilterType.Q3:
						return PivotFilterType.AllDatesInPeriodQuarter3;
					case BasePivotFilterType.Q4:
						return PivotFilterType.AllDatesInPeriodQuarter4;
					case BasePivotFilterType.M1:
						return PivotFilterType.AllDatesInPeriodJanuary;
					case BasePivotFilterType.M2:
						return PivotFilterType.AllDatesInPeriodFebruary;
					case BasePivotFilterType.M3:
						return PivotFilterType.AllDatesInPeriodMarch;
					case BasePivotFilterType.M4:
						return PivotFilterType.AllDatesInPeriodApril;
					case BasePivotFilterType.M5:
						return PivotFilterType.AllDatesInPeriodMay;
					case BasePivotFilterType.M6:
						return PivotFilterType.AllDatesInPeriodJune;
					case BasePivotFilterType.M7:
						return PivotFilterType.AllDatesInPeriodJuly;
					case BasePivotFilterType.M8:
						return PivotFilterType.AllDatesInPeriodAugust;
					case BasePivotFilterType.M9:
						return PivotFilterType.AllDatesInPeriodSeptember;
					case BasePivotFilterType.M10:
						return PivotFilterType.AllDatesInPeriodOctober;
					case BasePivotFilterType.M11:
						return PivotFilterType.AllDatesInPeriodNovember;
					case BasePivotFilterType.M12:
						return PivotFilterType.AllDatesInPeriodDecember;
					// Any kind without a case above falls back to CaptionEquals.
					default:	
						return PivotFilterType.CaptionEquals;
				}
			}
		}

		internal PivotFilter Clone(PivotTable pivotTable)
		{	
			// The copy belongs to the given table, and its auto filter is built with the copy as
			// owner.
			PivotFilter filter = new PivotFilter(pivotTable);
			// Each scalar field is copied as it is. Only _pivotTable comes from the argument, and
			// _autoFilter is rebuilt below rather than shared.
			filter._name = this._name;
			filter._description = this._description;
			filter._label = this._label;
			filter._label2 = this._label2;
			filter._field = this._field;
			filter._memberPropField = this._memberPropField;
			filter._evalOrder = this._evalOrder;
			filter._id = this._id;
			filter._measureIndex = this._measureIndex;
			filter._measureField = this._measureField;
			filter._type = this._type;
            filter._useWholeDay = this._useWholeDay;
			// When the source has no auto filter, the copy's auto filter also stays null.
			if(_autoFilter!=null)
			{
				filter._autoFilter = new PivotTableAutoFilter(filter);
				this._autoFilter.CopyTo(filter._autoFilter);
			}
			return filter;
		}

		/// <summary>
		/// Maps each kind to its type attribute value, mostly camelCase forms of the enum names.
		/// For example, DateOlderThanOrEqual becomes "dateOlderThanOrEqual", while the period kinds
		/// keep names such as "Q3" and "M10".
		/// </summary>
		string PivotFilterTypeToString(BasePivotFilterType type)
		{
			switch(type)
			{
				case BasePivotFilterType.Count:
					return "count";
				case BasePivotFilterType.Percent:
					return "percent";
				case BasePivotFilterType.Sum:
					return "sum";
				case BasePivotFilterType.CaptionEqual:
					return "captionEqual";
				case BasePivotFilterType.CaptionNotEqual:
					return "captionNotEqual";
				case BasePivotFilterType.CaptionBeginsWith:
					return "captionBeginsWith";
				case BasePivotFilterType.CaptionNotBeginsWith:
					return "captionNotBeginsWith";
				case BasePivotFilterType.CaptionEndsWith:
					return "captionEndsWith";
				case BasePivotFilterType.CaptionNotEndsWith:
					return "captionNotEndsWith";
				case BasePivotFilterType.CaptionContains:
					return "captionContains";
				case BasePivotFilterType.CaptionNotContains:
					return "captionNotContains";
				case BasePivotFilterType.CaptionGreaterThan:
					return "captionGreaterThan";
				case BasePivotFilterType.CaptionGreaterThanOrEqual:
					return "captionGreaterThanOrEqual";
				case BasePivotFilterType.CaptionLessThan:
					return "captionLessThan";
				case BasePivotFilterType.CaptionLessThanOrEqual:
					return "captionLessThanOrEqual";
				case BasePivotFilterType.CaptionBetween:
					return "captionBetween";
				case BasePivotFilterType.CaptionNotBetween:
					return "captionNotBetween";
				case BasePivotFilterType.ValueEqual:
					return "valueEqual";
				case BasePivotFilterType.ValueNotEqual:
					return "valueNotEqual";
				case BasePivotFilterType.ValueGreaterThan:
					return "valueGreaterThan";
				case BasePivotFilterType.ValueGreaterThanOrEqual:
					return "valueGreaterThanOrEqual";
				case BasePivotFilterType.ValueLessThan:
					return "valueLessThan";
				case BasePivotFilterType.ValueLessThanOrEqual:
					return "valueLessThanOrEqual";
				case BasePivotFilterType.ValueBetween:
					return "valueBetween";
				case BasePivotFilterType.ValueNotBetween:
					return "valueNotBetween";
				case BasePivotFilterType.DateEqual:
					return "dateEqual";
				case BasePivotFilterType.DateNotEqual:
					return "dateNotEqual";
				case BasePivotFilterType.DateOlderThan:
					return "dateOlderThan";
				case BasePivotFilterType.DateOlderThanOrEqual:
					return "dateOlderThanOrEqual";
				case BasePivotFilterType.DateNewerThan:
					return "dateNewerThan";
				case BasePivotFilterType.DateNewerThanOrEqual:
					return "dateNewerThanOrEqual";
				case BasePivotFilterType.DateBetween:
					return "dateBetween";
				case BasePivotFilterType.DateNotBetween:
					return "dateNotBetween";
				case BasePivotFilterType.Tomorrow:
					return "tomorrow";
				case BasePivotFilterType.Today:
					return "today";
				case BasePivotFilterType.Yesterday:
					return "yesterday";
				case BasePivotFilterType.NextWeek:
					return "nextWeek";
				case BasePivotFilterType.ThisWeek:
					return "thisWeek";
				case BasePivotFilterType.LastWeek:
					return "lastWeek";
				case BasePivotFilterType.NextMonth:
					return "nextMonth";
				case BasePivotFilterType.ThisMonth:
					return "thisMonth";
				case BasePivotFilterType.LastMonth:
					return "lastMonth";
				case BasePivotFilterType.NextQuarter:
					return "nextQuarter";
				case BasePivotFilterType.ThisQuarter:
					return "thisQuarter";
				case BasePivotFilterType.LastQuarter:
					return "lastQuarter";
				case BasePivotFilterType.NextYear:
					return "nextYear";
				case BasePivotFilterType.ThisYear:
					return "thisYear";
				case BasePivotFilterType.LastYear:
					return "lastYear";
				case BasePivotFilterType.YearToDate:
					return "yearToDate";
				case BasePivotFilterType.Q1:
					return "Q1";
				case BasePivotFilterType.Q2:
					return "Q2";
				case BasePivotFilterType.Q3:
					return "Q3";
				case BasePivotFilterType.Q4:
					return "Q4";
				case BasePivotFilterType.M1:
					return "M1";
				case BasePivotFilterType.M2:
					return "M2";
				case BasePivotFilterType.M3:
					return "M3";
				case BasePivotFilterType.M4:
					return "M4";
				case BasePivotFilterType.M5:
					return "M5";
				case BasePivotFilterType.M6:
					return "M6";
				case BasePivotFilterType.M7:
					return "M7";
				case BasePivotFilterType.M8:
					return "M8";
				case BasePivotFilterType.M9:
					return "M9";
				case BasePivotFilterType.M10:
					return "M10";
				case BasePivotFilterType.M11:
					return "M11";
				case BasePivotFilterType.M12:
					return "M12";
			}
			// Reached only for kinds without a case above.
			return "unknown";
		}
 
		internal bool ApplyValueFilter(PivotCacheDefinition pivotCache, PivotLayout pivotLayout, PivotLayoutNode[] nodes, int count)
		{
			// Delegates to the auto filter and passes this filter as context; the result is
			// whatever the auto filter reports. _autoFilter must be non-null.
			return _autoFilter.ApplyValueFilter(this, pivotCache, pivotLayout, nodes, count);
		}

		internal void Apply(PivotField pivotField)
		{
			// Delegates to the auto filter with the field first, so _autoFilter must be non-null.
			_autoFilter.Apply(pivotField, this);
		}
                                                
        bool IPivotFilter.WholeDayFilter
        {
            get { return _useWholeDay; }
            set
            {
                // Only a real change updates the field and calls NotifyUI, so setting the same
                // value again makes no further call.
                if (_useWholeDay != value)
                {
                    _useWholeDay = value;
                    _pivotTable.NotifyUI(false);
                }
            }
        }
        IPivotField IPivotFilter.DataField
        {
            get 
            {
                // Without a measure field there is no data field to wrap, so null is returned.
                // Otherwise a new wrapper is built on each access.
                if (_measureField >= 0)
                {
                    return new PivotDataFieldImpl(this._pivotTable.GetDataField(_measureField), this._pivotTable);
                }
                return null;
            }
        }

        /// <summary>
        /// Returns null when the criteria has no operator. A text value flagged with
        /// _useTextAsNumeric is replaced by a value built from _dStringValue, and any other value
        /// is returned unchanged.
        /// </summary>
        IReadonlyPrimitiveValue GetValue(CustomFilterCriteria criteria)
        {
            if (criteria.Operator != CustomFilterOperator.None)
            {
                IReadonlyPrimitiveValue v = criteria.Value;
                PrimitiveValueType valueType = v.ValueType;
                if (valueType == PrimitiveValueType.Text
                    && criteria._criteria._useTextAsNumeric)
                {
                    return new PrimitiveValue(criteria._criteria._dStringValue);
                }
                else
                {
                    return v;
                }
            }
            return null;
        }

        IReadonlyPrimitiveValue IPivotFilter.Value1
        {
            get
            {
                // Caption kinds keep their first value in _label rather than in the auto filter,
                // so it is wrapped directly.
                switch (_type)
                {
                    case BasePivotFilterType.CaptionBeginsWith:
                    case BasePivotFilterType.CaptionBetween:
                    case BasePivotFilterType.CaptionContains:
                    case BasePivotFilterType.CaptionEndsWith:
                    case BasePivotFilterType.CaptionEqual:
                    case BasePivotFilterType.CaptionGreaterThan:
                    case BasePivotFilterType.CaptionGreaterThanOrEqual:
                    case BasePivotFilterType.CaptionLessThan:
                    case BasePivotFilterType.CaptionLessThanOrEqual:
                    case BasePivotFilterType.CaptionNotBeginsWith:
                    case BasePivotFilterType.CaptionNotBetween:
                    case BasePivotFilterType.CaptionNotContains:
                    case BasePivotFilterType.CaptionNotEndsWith:
                    case BasePivotFilterType.CaptionNotEqual:
                        {
                            return new PrimitiveValue(_label);
                        }
                }
                // Every other kind reads its first value from the active filter of the first
                // filter column, and gets null when that column has none.
                Filter f = _autoFilter._filterColumns[0].ActiveFilter;
                if (f != null)
                {
                    return f.GetPrimitiveValue1();
                }
                return null;
            }
        }

        IReadonlyPrimitiveValue IPivotFilter.Value2
        {
            get
            {
                // Only the range kinds have a second value. Value and date ranges read it from the
                // active filter, and caption ranges read it from _label2.
                switch (_type)
                {
                    case BasePivotFilterType.ValueBetween:
                    case BasePivotFilterType.ValueNotBetween:
                    case BasePivotFilterType.DateBetween:
                    case BasePivotFilterType.DateNotBetween:
                        {
                            Filter f = _autoFilter._filterColumns[0].ActiveFilter;
                            if (f != null)
                            {
                                return f.GetPrimitiveValue2();
                            }
                            return null;
                        }
                    case BasePivotFilterType.CaptionBetween:
                    case BasePivotFilterType.CaptionNotBetween:
                        {
                            return new PrimitiveValue(_label2);
                        }
                }
                // Single-value kinds have no second value.
                return null;
            }
        }
	}
}
