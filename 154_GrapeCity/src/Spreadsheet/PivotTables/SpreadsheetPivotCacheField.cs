/*
 * Holds the cacheField attributes of one pivot cache field, reads them one attribute at a time on
 * import and writes the whole cacheField element on export, with its sharedItems and field group.
 * Static helpers build the label arrays for date grouping by day, year, month, quarter, hour,
 * minute and second from localized format strings. LoadSharedItems scans this field's column of
 * the cache records to derive type flags and a min/max range. It then either stores those alone or
 * reloads the item values and passes any index remapping to the pivot table fields and to the
 * group fields based on this one. The three Update*SharedAttribute helpers fold each record's type
 * into the flag set, so the result depends on record order.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Xml;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.Localization;

namespace GrapeCity.Spreadsheet.PivotTables
{
	internal sealed class SpreadsheetPivotCacheField : PivotCacheField
	{
		/// <summary>
		/// Raw values of the cacheField attributes of the same names, filled by ImportAttribute and
		/// written back by Export only when they differ from their defaults.
		/// </summary>
		internal string _caption;
		internal string _propertyName;
		private int _numFmtId;
		internal int _sqlType;
		internal int _hierarchy;
		internal int _level;
		internal int _mappingCount;
		internal bool _serverField;
		internal bool _uniqueList;
		internal bool _memberPropertyField;

		/// <summary>
		/// Every constructor sets _uniqueList to true, so Export writes uniqueList only when a file
		/// or caller turned it off.
		/// </summary>
		internal SpreadsheetPivotCacheField() => _uniqueList = true;
		internal SpreadsheetPivotCacheField(bool databaseField) : base(databaseField) => _uniqueList = true;
		internal SpreadsheetPivotCacheField(int index) : this() => FieldIndex = index;

		/// <summary>
		/// A negative value keeps Export from writing numFmtId; zero is still written.
		/// </summary>
		public override int NumberFormatId { get => _numFmtId; internal set => _numFmtId = value; }

		/// <summary>
		/// Called once per attribute with the reader positioned on it; names not listed here are
		/// ignored by this override, and the integer attributes go through int.Parse, which throws
		/// on text that is not an integer.
		/// </summary>
		private protected override void ImportAttribute(XmlReader reader)
		{
			var n = reader.LocalName;
			if (n == "caption")
			{
				_caption = reader.Value;
				return;
			}
			if (n == "propertyName")
			{
				_propertyName = reader.Value;
				return;
			}
			if (n == "serverField")
			{
				_serverField = OpenXmlHelper.ReadAttributeAsBoolean(reader);
				return;
			}
			if (n == "uniqueList")
			{
				_uniqueList = OpenXmlHelper.ReadAttributeAsBoolean(reader);
				return;
			}
			if (n == "numFmtId")
			{
				_numFmtId = int.Parse(reader.Value);
				return;
			}
			if (n == "sqlType")
			{
				_sqlType = int.Parse(reader.Value);
				return;
			}
			if (n == "hierarchy")
			{
				_hierarchy = int.Parse(reader.Value);
				return;
			}
			if (n == "level")
			{
				_level = int.Parse(reader.Value);
				return;
			}
			if (n == "mappingCount")
			{
				_mappingCount = int.Parse(reader.Value);
				return;
			}
			if (n == "memberPropertyField")
			{
				_memberPropertyField = OpenXmlHelper.ReadAttributeAsBoolean(reader);
				return;
			}
		}

		/// <summary>
		/// XmlWriter needs all attributes written before any child element, so the base attributes
		/// sit between this class's two groups of attributes, and sharedItems and the field group
		/// come last.
		/// </summary>
		protected internal override void Export(XmlWriter writer)
		{
			var culture = SpreadsheetHelper.InvariantCultureInfo;
			writer.WriteStartElement("cacheField");
			if (!string.IsNullOrEmpty(Name))
				writer.WriteAttributeString("name", OpenXmlHelper.EscapeXml(Name));
			if (!string.IsNullOrEmpty(_caption))
				writer.WriteAttributeString("caption", _caption);
			if (!string.IsNullOrEmpty(_propertyName))
				writer.WriteAttributeString("propertyName", _propertyName);
			if (_serverField)
				writer.WriteAttributeString("serverField", "1");
			if (!_uniqueList)
				writer.WriteAttributeString("uniqueList", "0");
			if (_numFmtId >= 0)
				writer.WriteAttributeString("numFmtId", _numFmtId.ToString(culture));

			base.Export(writer);

			if (_sqlType != 0)
				writer.WriteAttributeString("sqlType", _sqlType.ToString(culture));
			if (_hierarchy != 0)
				writer.WriteAttributeString("hierarchy", _hierarchy.ToString(culture));
			if (_level != 0)
				writer.WriteAttributeString("level", _level.ToString(culture));
			if (_mappingCount != 0)
				writer.WriteAttributeString("mappingCount", _mappingCount.ToString(culture));
			if (_memberPropertyField)
				writer.WriteAttributeString("memberPropertyField", "1");

			if (_sharedItems != null)
			{
				var count = _sharedItems._items != null ? _sharedItems._items.Length : 0;
				writer.WriteStartElement("sharedItems");
				if (count != 0)
					writer.WriteAttributeString("count", count.ToString(culture));
				// Flags that default to true are written only as "0" and flags that default to
				// false only as "1", so only departures from the defaults appear.
				if (!_sharedItems.ContainsSemiMixedTypes)
					writer.WriteAttributeString("containsSemiMixedTypes", "0");
				if (!_sharedItems.ContainsNonDate)
					writer.WriteAttributeString("containsNonDate", "0");
				if (_sharedItems.ContainsDate)
					writer.WriteAttributeString("containsDate", "1");
				if (!_sharedItems.ContainsString)
					writer.WriteAttributeString("containsString", "0");
				if (_sharedItems.ContainsBlank)
					writer.WriteAttributeString("containsBlank", "1");
				if (_sharedItems.ContainsMixedTypes)
					writer.WriteAttributeString("containsMixedTypes", "1");
				if (_sharedItems.ContainsNumber)
					writer.WriteAttributeString("containsNumber", "1");
				if (_sharedItems.ContainsInteger)
					writer.WriteAttributeString("containsInteger", "1");
				// Date ranges are kept as OLE Automation numbers and written as dateTime text
				// without fractions, e.g. 45292.5 becomes 2024-01-01T12:00:00; NaN means no value
				// was seen, since LoadSharedItems starts min and max at NaN.
				if (_sharedItems.ContainsDate)
				{
					if (!CoreRT.IsInfinityOrNaN(_sharedItems._minValue))
					{
						var date = DateTime.FromOADate(_sharedItems._minValue);
						writer.WriteAttributeString("minDate", XmlConvert.ToString(date, "yyyy-MM-ddTHH:mm:ss"));
					}
					if (!CoreRT.IsInfinityOrNaN(_sharedItems._maxValue))
					{
						var date = DateTime.FromOADate(_sharedItems._maxValue);
						writer.WriteAttributeString("maxDate", XmlConvert.ToString(date, "yyyy-MM-ddTHH:mm:ss"));
					}
				}
				else
				{
					if (!CoreRT.IsInfinityOrNaN(_sharedItems._minValue))
						writer.WriteAttributeString("minValue", _sharedItems._minValue.ToString(culture));
					if (!CoreRT.IsInfinityOrNaN(_sharedItems._maxValue))
						writer.WriteAttributeString("maxValue", _sharedItems._maxValue.ToString(culture));
				}
				if (_sharedItems.LongText)
					writer.WriteAttributeString("longText", "1");
				if (count > 0)
				{
					for (int i = 0; i < count; i++)
						_sharedItems._items[i].Export(writer);
				}
				writer.WriteEndElement();
			}
			if (_fieldGroup != null)
				_fieldGroup.Export(writer);
			writer.WriteEndElement();
		}

		internal static PivotValue[] GenerateCacheDaysGroupItems()
		{
			// A leap year gives February 29 its own slot; index moves past each month's days.
			var groupItems = new PivotValue[366]; //all days of a leap year.
			int index = 0;
			string dateFmt = Localization.Localizer.ResourceStrings.GetLocalizedText("PivotCacheField.DateGroupDayFormat");
			const int year = 2024;
			for (int month = 1; month <= 12; month++)
			{
				// Month length: April gives true ^ false = 30, July gives true ^ true = false =
				// 31, August gives false ^ false = 31, September gives false ^ true = 30.
				int dayInMonth = month == 2 ? 29 : (month < 8 ^ month % 2 == 1) ? 30 : 31;
				for (int i = 0; i < dayInMonth; i++) //all days in a month
				{
					groupItems[index + i] = new PivotValue(new DateTime(year, month, i + 1).ToString(dateFmt));
				}
				index += dayInMonth;
			}
			return groupItems;
		}
		/// <summary>
		/// One label per year from the clamped start year to the clamped end year, at index year -
		/// minYear; e.g. 2019 to 2021 gives three labels.
		/// </summary>
		internal static PivotValue[] GenerateCacheYearsGroupItems(Workbook workbook, DateTime startDate, DateTime endDate)
		{
			var culture = workbook.WorkbookSet.Culture;
			var yearFmt = Localization.Localizer.ResourceStrings.GetLocalizedText("PivotCacheField.DateGroupYearFormat");
			var valueFormat = (new NumberFormat(yearFmt)).GetFormatter(workbook, culture);
			int minYear = Math.Max(1900, startDate.Year); //years before 1900 are treated as 1900.
			int maxYear = Math.Max(1900, endDate.Year);

			PivotValue[] groupItems = new PivotValue[maxYear - minYear + 1];
			bool bDate1904 = workbook._date1904;
			// Labels follow the workbook's 1904 date system when it is set.
			FormatOptions options = bDate1904 ? FormatOptions.Date1904 | FormatOptions.ExcelCompatible : FormatOptions.ExcelCompatible;

			for (int year = minYear; year <= maxYear; year++)
			{
				var dateTime = new DateTime(year, 1, 1);
				groupItems[year - minYear] = new PivotValue(valueFormat.Format(dateTime, options).Text);
			}
			return groupItems;
		}

		/// <summary>
		/// Twelve labels; index 0 is the first month.
		/// </summary>
		internal static PivotValue[] GenerateCacheMonthGroupItems()
		{
			//Can be localized in Excel.
			return new PivotValue[] {
				new PivotValue(Localization.Localizer.ResourceStrings.GetLocalizedText("PivotCacheField.DateGroupMonth1Format")),
				new PivotValue(Localization.Localizer.ResourceStrings.GetLocalizedText("PivotCacheField.DateGroupMonth2Format")),
				new PivotValue(Localization.Localizer.ResourceStrings.GetLocalizedText("PivotCacheField.DateGroupMonth3Format")),
				new PivotValue(Localization.Localizer.ResourceStrings.GetLocalizedText("PivotCacheField.DateGroupMonth4Format")),
				new PivotValue(Localization.Localizer.ResourceStrings.GetLocalizedText("PivotCacheField.DateGroupMonth5Format")),
				new PivotValue(Localization.Localizer.ResourceStrings.GetLocalizedText("PivotCacheField.DateGroupMonth6Format")),
				new PivotValue(Localization.Localizer.ResourceStrings.GetLocalizedText("PivotCacheField.DateGroupMonth7Format")),
				new PivotValue(Localization.Localizer.ResourceStrings.GetLocalizedText("PivotCacheField.DateGroupMonth8Format")),
				new PivotValue(Localization.Localizer.ResourceStrings.GetLocalizedText("PivotCacheField.DateGroupMonth9Format")),
				new PivotValue(Localization.Localizer.ResourceStrings.GetLocalizedText("PivotCacheField.DateGroupMonth10Format")),
				new PivotValue(Localization.Localizer.ResourceStrings.GetLocalizedText("PivotCacheField.DateGroupMonth11Format")),
				new PivotValue(Localization.Localizer.ResourceStrings.GetLocalizedText("PivotCacheField.DateGroupMonth12Format")),
			};
		}

		internal static PivotValue[] GenerateCacheQuarterGroupItems()
		{
			//Can be localized in Excel.
			return new PivotValue[] {
				new PivotValue(Localization.Localizer.ResourceStrings.GetLocalizedText("PivotCacheField.DateGroupQuarter1Format")),
				new PivotValue(Localization.Localizer.ResourceStrings.GetLocalizedText("PivotCacheField.DateGroupQuarter2Format")),
				new PivotValue(Localization.Localizer.ResourceStrings.GetLocalizedText("PivotCacheField.DateGroupQuarter3Format")),
				new PivotValue(Localization.Localizer.ResourceStrings.GetLocalizedText("PivotCacheField.DateGroupQuarter4Format")),
			};
		}

		/// <summary>
		/// Returns 24 labels indexed by hour.
		/// </summary>
		internal static PivotValue[] GenerateCacheHoursGroupItems(CultureInfo cultureInfo)
		{
			PivotValue[] groupItems = new PivotValue[24]; //the number of every possible hour groupItem values.
			var timeFmt = Localization.Localizer.ResourceStrings.GetLocalizedText("PivotCacheField.DateGroupHourFormat");
			if (string.IsNullOrEmpty(timeFmt))
			{
				//derive the hour format from the culture's long time pattern.
				var shortTimeFmt = cultureInfo.DateTimeFormat.LongTimePattern;
				// Takes the first hour specifier in the pattern: "HH:mm:ss" gives "HH", "h:mm:ss
				// tt" gives "%h tt"; the % lets a single letter act as a custom specifier. If
				// neither letter occurs, timeFmt stays empty.
				for(int i = 0; i < shortTimeFmt.Length; i++)
				{
					if(shortTimeFmt[i] == 'H')
					{
						timeFmt = (++i < shortTimeFmt.Length && shortTimeFmt[i] == 'H') ? "HH" : "%H";
						break;
					}
					if(shortTimeFmt[i] == 'h')
					{
						timeFmt = (++i < shortTimeFmt.Length && shortTimeFmt[i] == 'h') ? "hh tt" : "%h tt";
						break;
					}
				}
			}

			for (int i = 0; i < 24; i++)
				groupItems[i] = new PivotValue(new System.DateTime(2025, 1, 1, i, 0, 0).ToString(timeFmt));
			return groupItems;
		}
		/// <summary>
		/// Returns 60 labels indexed by second.
		/// </summary>
		internal static PivotValue[] GenerateCacheSecondsGroupItems()
		{
			var secFmt = Localization.Localizer.ResourceStrings.GetLocalizedText("PivotCacheField.DateGroupSecondFormat");
			PivotValue[] groupItems = new PivotValue[60]; //there are 60 seconds totally.
			for (int i = 0; i < 60; i++)
				groupItems[i] = new PivotValue(new System.DateTime(2025, 1, 1, 0, 0, i).ToString(secFmt));
			return groupItems;
		}

		/// <summary>
		/// Returns 60 labels indexed by minute.
		/// </summary>
		internal static PivotValue[] GenerateCacheMinutesGroupItems()
		{
			var minFmt = Localization.Localizer.ResourceStrings.GetLocalizedText("PivotCacheField.DateGroupMinuteFormat");
			PivotValue[] groupItems = new PivotValue[60]; //there are 60 minutes totally.
			for (int i = 0; i < 60; i++)
				groupItems[i] = new PivotValue(new System.DateTime(2025, 1, 1, 0, i, 0).ToString(minFmt));
			return groupItems;
		}

		public override PivotCacheField Clone()
		{
			var clone = new SpreadsheetPivotCacheField();
			// Base state is copied first; the fields of this class follow.
			clone.Clone(this);
			clone.Name = this.Name;
			clone._caption = this._caption;
			clone._hierarchy = this._hierarchy;
			clone._level = this._level;
			clone._mappingCount = this._mappingCount;
			clone._serverField = this._serverField;
			clone._propertyName = this._propertyName;
			clone._numFmtId = this._numFmtId;
			clone._sqlType = this._sqlType;
			clone._uniqueList = this._uniqueList;
			clone._memberPropertyField = this._memberPropertyField;
			return clone;
		}

		/// <summary>
		/// Returns false when item values were loaded or refreshed and true when loading was
		/// skipped.
		/// </summary>
		internal override bool LoadSharedItems(PivotCacheDefinition pivotCache, bool? foreLoad)
		{
			PivotSharedItemsAttributes attributes = PivotSharedItemsAttributes.None;
			// Starts with Integer and loses it for good once a fractional number is seen, so later
			// whole numbers cannot add it back.
			PivotSharedItemsAttributes numberAttributes = PivotSharedItemsAttributes.NonDateTime
				| PivotSharedItemsAttributes.Number | PivotSharedItemsAttributes.Integer;

			var cacheRecords = pivotCache.Records;
			int index = base.FieldIndex;
			double min = double.NaN, max = double.NaN;
			for (int i = 0, count = cacheRecords.Count; i < count; i++)
			{
				var value = cacheRecords[i][index];
				switch (value.Type)
				{
					// Other value types add nothing to the flags or the range.
					default: continue;
					case PivotValueType.Empty:
						attributes |= PivotSharedItemsAttributes.SemiMixedTypes | PivotSharedItemsAttributes.Blank;
						continue;
					case PivotValueType.DateTime:
						// Dates go into the same min/max as numbers, as OLE Automation values.
						var dateTime = value.DateTime.ToOADate();
						min = double.IsNaN(min) ? dateTime : Math.Min(min, dateTime);
						max = double.IsNaN(max) ? dateTime : Math.Max(max, dateTime);
						UpdateDatetimeSharedAttribute(ref attributes);
						continue;
					case PivotValueType.Number:
						var num = value.Number;
						min = double.IsNaN(min) ? num : Math.Min(min, num);
						max = double.IsNaN(max) ? num : Math.Max(max, num);
						UpdateNumberSharedAttribute(num, ref attributes, ref numberAttributes);
						continue;
					case PivotValueType.Text:
					case PivotValueType.Error:
						UpdateTextSharedAttribute(ref attributes);
						continue;
				}
			}
			// When dates are present and max falls at midnight, max becomes max + 1 so the range
			// covers that whole day: 45292.0 becomes 45293.0, while 45292.5 stays.
			var sharedItems = new PivotSharedItems(null, attributes, min,
				((attributes & PivotSharedItemsAttributes.DateTime) != 0 && (max - Math.Truncate(max)) < double.Epsilon)
				? (max + 1) : max);
			bool load;
			// With no explicit choice, items load when the field has a parent field or any pivot
			// table shows it in a non-hidden orientation or uses it as a data field.
			if (foreLoad.HasValue)
			{
				load = foreLoad.Value;
			}
			else
			{
				load = (ParentField >= 0);
				if (!load)
				{
					for (int i = 0, count = pivotCache.Count; i < count; i++)
					{
						var pt = pivotCache.GetPivotTable(i);
						var field = pt.GetField(FieldIndex);
						if (field.Orientation != PivotFieldOrientation.Hidden ||
								(field.Options & PivotFieldOptions.DataField) != 0)
						{
							load = true;
							break;
						}
					}
				}
			}
			if (load)
			{
				// Only a field that already holds items reloads values; LoadCachedItems also fills
				// _indexBitmaps.
				if (_sharedItems != null && _sharedItems.Count > 0)
				{
					var items = LoadCachedItems(pivotCache, out _indexBitmaps);
					sharedItems._items = items;
					int[] oldIndexMapping;
					// A group field replaces its items outright and clears its group cache,
					// passing no mapping; other fields merge, producing oldIndexMapping for the
					// updates below.
					if (IsGroupField)
					{
						_sharedItems = sharedItems;
						_fieldGroup.ClearCache(); //now clearing the group attributes.
						oldIndexMapping = null;
					}
					else
					{
						_sharedItems.Merge(sharedItems, out oldIndexMapping);
					}
					for (int i = 0, count = pivotCache.Count; i < count; i++)
					{
						var pt = pivotCache.GetPivotTable(i);
						var field = pt.GetField(index);
						field.UpdateFieldItems(this, oldIndexMapping);
					}

					int parentField = ParentField;
					// Group fields based on this field are rebuilt with the new range when this
					// field has a parent or is itself a group field based on itself.
					if (parentField >= 0 || (IsGroupField && BaseField == index))
					{
						for (int i = 0, count = pivotCache.FieldCount; i < count; i++)
						{
							var field = pivotCache[i];
							if (field.IsGroupField && field.BaseField == index)
								field.UpdateGroupItems(pivotCache, this, oldIndexMapping, sharedItems.MinValue, sharedItems.MaxValue);
						}
					}
				}
				else
				{
					// No earlier items: only the flags and range are kept, with no item values.
					_sharedItems = sharedItems;
				}
				return false;
			}
			else
			{
				// A forced skip stores the flags and range and clears this field's items in every
				// pivot table; when no choice was given, nothing is changed.
				if (foreLoad.HasValue)
				{
					_sharedItems = sharedItems;
					for (int i = 0, count = pivotCache.Count; i < count; i++)
						pivotCache.GetPivotTable(i).GetField(FieldIndex).ClearFieldItems();
				}
				return true;
			}
		}

		/// <summary>
		/// Text and errors mark the field as non-date text, and as mixed if a date or number came
		/// earlier.
		/// </summary>
		private void UpdateTextSharedAttribute(ref PivotSharedItemsAttributes sharedItemsAttr)
		{
			sharedItemsAttr |= PivotSharedItemsAttributes.SemiMixedTypes |
				PivotSharedItemsAttributes.NonDateTime | PivotSharedItemsAttributes.Text;
			if ((sharedItemsAttr & (PivotSharedItemsAttributes.DateTime | PivotSharedItemsAttributes.Number)) != 0)
				sharedItemsAttr |= PivotSharedItemsAttributes.MixedType;
		}
		/// <summary>
		/// With no date seen, a number adds the current number flags and marks mixed types after
		/// text; after a date it adds only NonDateTime and MixedType.
		/// </summary>
		private void UpdateNumberSharedAttribute(double number, ref PivotSharedItemsAttributes sharedItemsAttr,
			ref PivotSharedItemsAttributes numberAttr)
		{
			if ((sharedItemsAttr & PivotSharedItemsAttributes.DateTime) == 0)
			{
				if ((sharedItemsAttr & PivotSharedItemsAttributes.Text) != 0)
					sharedItemsAttr |= PivotSharedItemsAttributes.MixedType;

				sharedItemsAttr |= numberAttr;
			}
			else
				sharedItemsAttr |= PivotSharedItemsAttributes.NonDateTime | PivotSharedItemsAttributes.MixedType;

			// Any non-zero fractional part beyond this threshold clears Integer from both sets:
			// 3.0 keeps it, 2.5 clears it.
			if (Math.Abs(number % 1) > 4.94e-322)
			{
				sharedItemsAttr &= ~(PivotSharedItemsAttributes.Integer);
				numberAttr &= ~(PivotSharedItemsAttributes.Integer);
			}
		}
		/// <summary>
		/// A date after text or a number clears NonDateTime and SemiMixedTypes, but a number after
		/// a date sets NonDateTime again, so number-then-date and date-then-number give different
		/// flags.
		/// </summary>
		private void UpdateDatetimeSharedAttribute(ref PivotSharedItemsAttributes sharedItemsAttr)
		{
			if ((sharedItemsAttr & (PivotSharedItemsAttributes.Text | PivotSharedItemsAttributes.Number)) != 0)
			{
				sharedItemsAttr &= ~(PivotSharedItemsAttributes.NonDateTime | PivotSharedItemsAttributes.SemiMixedTypes);
				sharedItemsAttr |= PivotSharedItemsAttributes.MixedType;
			}
			sharedItemsAttr |= PivotSharedItemsAttributes.DateTime;
		}
	}
}
