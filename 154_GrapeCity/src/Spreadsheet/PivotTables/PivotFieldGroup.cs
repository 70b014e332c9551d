/*
 * Keeps the grouping defined on a pivot cache field and decides which group each cache item falls
 * into. It supports numeric ranges, date-part buckets (seconds through years) and explicit
 * discrete mappings. Import and Export read and write the fieldGroup element with its rangePr,
 * discretePr and groupItems children. GetGroupIndexForItemIndex answers for one item.
 * GetIndexBitmap and IsVisible share a per-group cache of merged record indexes, which is built
 * lazily on first use and dropped by ClearCache. UpdateGroupItems clears that cache before it
 * regenerates or extends the group items, so the cache always matches the current group positions.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.IO.OpenXml;
using System;
using System.Xml;

namespace GrapeCity.Spreadsheet.PivotTables
{
  /// <summary>
  /// FieldGroup: fieldGroup.
  /// </summary>
  sealed class PivotFieldGroup : ICloneable<PivotFieldGroup>
  {
    #region Definitions

    /// <summary>
    /// Date buckets put any date whose year is below this in group 1, and year numbering never
    /// starts earlier than this year.
    /// </summary>
    internal const int MIN_YEAR_OF_DATE = 1900;

    #endregion
    #region Fields

    int _parent;         // Indicates the field with which grouping is associated ;
    int _fieldBase;      // Index of base field all values are based on: pivotCacheDefinition.fields[n]
    /// <summary>
    /// NaN means unset; Export writes rangePr for Range grouping only when this holds a number.
    /// </summary>
    double _start;        // The starting point.
    double _end;          // The ending point.
    /// <summary>
    /// DateTime.MinValue means unset; for non-Range grouping, Export writes rangePr only when this
    /// differs from it.
    /// </summary>
    DateTime _startDate;  // The starting point.
    DateTime _endDate;    // The ending point.
    double _groupInterval; // Grouping interval.
    bool _autoStart;      // Grouping start auto calculation.
    bool _autoEnd;        // Grouping end auto calculation.
    PivotGroupBy _groupBy;      // The type of grouping being applied to the field.
    /// <summary>
    /// Indexed by cache item position, and each value is a position in _groupItems. When non-null,
    /// Range lookups use it directly instead of the numeric bounds.
    /// </summary>
    int[] _mappingIndexes;  // Representing the mapping of items in the field to the grouping items
    PivotValue[] _groupItems;   // The items within this grouping.
    (DynamicArray<int> MergedItemIndexes,
     bool ContainsCalculatedItemIndexes,
     DynamicArray<int> CalcuatedItemIndexes)[] _cachedIndexBitmaps;
    #endregion
    #region Constructor

    /// <summary>
    /// Constructor
    /// </summary>
    internal PivotFieldGroup()
    {
      // NaN bounds, MinValue dates and -1 indexes act as the "not set" markers that Export and the
      // bucketing code test for.
      _start = _end = double.NaN;
      _startDate = _endDate = DateTime.MinValue;
      _autoStart = _autoEnd = true;
      _parent = _fieldBase = -1;
    }

    /// <summary>
    /// Crate instance for User
    /// </summary>
    /// <param name="fieldBase"></param>
    /// <param name="start"></param>
    /// <param name="end"></param>
    /// <param name="autoStart"></param>
    /// <param name="autoEnd"></param>
    /// <param name="interval"></param>
    /// <param name="groupItems"></param>
    internal PivotFieldGroup(int fieldBase, double start, double end,
      bool autoStart, bool autoEnd, double interval, PivotValue[] groupItems)
    {
      // Numeric-range form: dates stay at MinValue, so Export's rangePr test depends on _start not
      // being NaN.
      _fieldBase = fieldBase;
      _start = start;
      _end = end;
      _autoStart = autoStart;
      _autoEnd = autoEnd;
      _groupInterval = interval;
      _startDate = _endDate = DateTime.MinValue;
      _groupItems = groupItems;
      _parent = -1;
    }

    /// <summary>
    /// Constructor for user.
    /// </summary>
    /// <param name="fieldBase"></param>
    /// <param name="start"></param>
    /// <param name="end"></param>
    /// <param name="autoStart"></param>
    /// <param name="autoEnd"></param>
    /// <param name="interval"></param>
    /// <param name="groupItems"></param>
    internal PivotFieldGroup(int fieldBase,DateTime start, DateTime end,
      bool autoStart, bool autoEnd, double interval, PivotValue[] groupItems,PivotGroupBy groupBy)
    {
      // Date form: the numeric bounds stay NaN and only the date bounds and grouping kind carry
      // the range.
      _start = _end = double.NaN;
      _fieldBase = fieldBase;
      _autoStart = autoStart;
      _autoEnd = autoEnd;
      _groupInterval = interval;
      _startDate = start;
      _endDate = end;
      _groupItems = groupItems;
      _parent = -1;
      _groupBy = groupBy;
    }

    /// <summary>
    /// Only the parent link is set; every other field keeps the defaults from the parameterless
    /// constructor.
    /// </summary>
    internal PivotFieldGroup(int parent)
      : this()
    {
      _parent = parent;
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="fieldBase"></param>
    /// <param name="parent"></param>
    /// <param name="groupItems"></param>
    /// <param name="mappingIndicates"></param>
    internal PivotFieldGroup(int fieldBase, int parent, PivotValue[] groupItems, int[] mappingIndicates)
    {
      // Discrete form: the mapping array decides the group of each base item, while bounds and
      // auto flags keep their defaults.
      _start = _end = double.NaN;
      _startDate = _endDate = DateTime.MinValue;
      _autoStart = _autoEnd = true;
      _fieldBase = fieldBase;
      _groupItems = groupItems;
      _parent = parent;
      MappingIndexes = mappingIndicates;
    }
    #endregion
    #region Property
    /// <summary>
    /// Reads the length of _groupItems directly; IsAvailable reports whether that array exists.
    /// </summary>
    internal int Count => _groupItems.Length;

    internal int Parent
    {
      get { return _parent; }
      set { _parent = value; }
    }

    /// <summary>
    /// Gets or sets the base field all values are based on: pivotCacheDefinition.fields[n]
    /// </summary>
    public int BaseField
    {
      get { return _fieldBase; }
      set { _fieldBase = value; }
    } // for User

    /// <summary>
    /// Get and set mapping indicates
    /// </summary>
    internal int[] MappingIndexes
    {
      get { return _mappingIndexes; }
      set { _mappingIndexes = value; }
    }

    /// <summary>
    /// Read-only here; Import_RangePr and the date constructor are what set it.
    /// </summary>
    internal PivotGroupBy GroupBy
    {
      get { return _groupBy; }
    }

    internal bool AutoEnd
    {
      get { return _autoEnd; }
    }

    internal double Start
    {
      get { return _start; }
    }

    internal double End
    {
      get { return _end; }
    }

    internal double Interval
    {
      get { return _groupInterval; }
    }
    #endregion

    #region Method

    /// <summary>
    /// The index is a group position, running from 0 to Count - 1.
    /// </summary>
    internal PivotValue this[int index] => _groupItems[index];

    /// <summary>
    /// Resolves the cache field that _fieldBase points to; with the default -1, the lookup depends
    /// on how the definition's indexer treats it.
    /// </summary>
    PivotCacheField GetFieldBase(PivotCacheDefinition pivotCacheDefinition) =>
      pivotCacheDefinition[_fieldBase];

    /// <summary>
    /// Import
    /// </summary>
    /// <param name="reader"></param>
    internal void Import(XmlReader reader, Spreadsheet.IO.OpenXml.ImportContext context)
    {
      // Captured before moving to attributes, because once the reader sits on an attribute,
      // IsEmptyElement no longer describes the element.
      bool isEmptyElement = reader.IsEmptyElement;
      if (reader.MoveToFirstAttribute())
      {
        do
        {
          string strAttrName = reader.LocalName;
          switch (strAttrName)
          {
            case OpenXmlConstants.ELEMENT_PAR:  // (Parent Item) [Optional]
                                                // Specifies that this group belongs to another field
              _parent = int.Parse(reader.Value);
              break;
            case OpenXmlConstants.ELEMENT_BASE: // (Base Item) [Optional]
                                                // Specifies the base field that resulted in grouping
              _fieldBase = int.Parse(reader.Value);
              break;
          }
        } while (reader.MoveToNextAttribute());
      }

      // For a self-closing fieldGroup there are no children to read, and reading on would consume
      // the following sibling.
      if (!isEmptyElement)
      {
        // Reads only the child elements of _Level
        while (reader.Read() && reader.NodeType == XmlNodeType.Element)
        {
          string localName = reader.LocalName;
          // Unknown child elements are skipped without being consumed further. The loop stops at
          // the first node that is not an element, normally the closing tag.
          switch (localName)
          {
            case OpenXmlConstants.ELEMENT_RANGEPR:
              Import_RangePr(reader); // <rangePr>
              break;
            case OpenXmlConstants.ELEMENT_DISCRETEPR:
              Import_DiscretePr(reader); // <discretePr>
              break;
            case OpenXmlConstants.ELEMENT_GROUPITEMS: // Item items within this grouping.
              Import_GroupItems(reader); // <groupItems>
              break;
          }
        }
      }

      return;
    }

    #region Import

    /// <summary>
    /// for Range Grouping
    /// </summary>
    /// <param name="reader"></param>
    void Import_RangePr(XmlReader reader)
    {
      // Saved before the attribute walk for the same reason as in Import: after
      // MoveToFirstAttribute the flag no longer refers to the element.
      bool isEmptyElement = reader.IsEmptyElement;

      if (reader.MoveToFirstAttribute())
      {
        do
        {
          switch (reader.LocalName)
          {
            case OpenXmlConstants.ELEMENT_AUTOSTART:    // (Start Point Automatic) [Optional]
                                                        // Specifies whether the beginning of the group is automatic
              _autoStart = OpenXmlHelper.ReadAttributeAsBoolean(reader);
              break;
            case OpenXmlConstants.ELEMENT_AUTOEND:      // (End Point Automatic) [Optional]
                                                        // Specifies whether the end of the group is automatic
              _autoEnd = OpenXmlHelper.ReadAttributeAsBoolean(reader);
              break;
            case OpenXmlConstants.ELEMENT_GROUPBY:      // (Grouping By Range) [Optional]
                                                        // Specifies the type of grouping being applied to the field
              string val = reader.Value;
              switch (val[0])
              {
                case 'r':
                  _groupBy = PivotGroupBy.Range;
                  break;
                case 's':
                  _groupBy = PivotGroupBy.Seconds;
                  break;
                case 'm':
                  _groupBy = val[1] == 'i' ? PivotGroupBy.Minutes : PivotGroupBy.Months;
                  break;
                case 'h':
                  _groupBy = PivotGroupBy.Hours;
                  break;
                case 'd':
                  _groupBy = PivotGroupBy.Days;
                  break;
                case 'q':
                  _groupBy = PivotGroupBy.Quarters;
                  break;
                case 'y':
                  _groupBy = PivotGroupBy.Years;
                  break;
              }
              break;
            case OpenXmlConstants.ELEMENT_STARTNUM:     // (Range Starting Point) [Optional]
                                                        // Specifies the start point for range grouping   
              _start = double.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo);
              break;
            case OpenXmlConstants.ELEMENT_ENDNUM:       // (Range Ending Point) [Optional]
                                                        // Specifies the end point for range grouping
              _end = double.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo);
              break;
            case OpenXmlConstants.ELEMENT_STARTDATE:    // (Start Date) [Optional]
                                                        // Specifies the start date for range grouping
              _startDate = XmlConvert.ToDateTime(reader.Value, XmlDateTimeSerializationMode.Local);
              break;
            case OpenXmlConstants.ELEMENT_ENDDATE:      // (End Date) [Optional]
                                                        // Specifies the end date for range grouping
              _endDate = XmlConvert.ToDateTime(reader.Value, XmlDateTimeSerializationMode.Local);
              break;
            case OpenXmlConstants.ELEMENT_GROUPINTERVAL:// (Group Interval)
                                                        // Specifies the interval for range grouping
              _groupInterval = double.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo);
              break;
          }
        } while (reader.MoveToNextAttribute());
      }
      // A non-empty rangePr is expected to have no content to skip, so a single Read advances past
      // it to its end tag.
      if (isEmptyElement)
        return;

      reader.Read();
    }

    /// <summary>
    /// for Discrete Grouping
    /// </summary>
    /// <param name="reader"></param>
    void Import_DiscretePr(XmlReader reader)
    {
      // Collects the v attribute of each child element, in document order, as the group index of
      // the matching base item.
      var ints = new DynamicArray<int>(0);
      // Reads only the child elements of _Level
      while (reader.Read() && reader.NodeType == XmlNodeType.Element)
      {
        // Checked before MoveToAttribute, because that call repositions the reader on the
        // attribute.
        bool isEmptyElement = reader.IsEmptyElement;
        reader.MoveToAttribute(OpenXmlConstants.ELEMENT_V);
        // If a child lacks the v attribute, the reader stays on the element and parsing its Value
        // is what fails.
        ints.Add(int.Parse(reader.Value));
        if (!isEmptyElement)
          reader.Read();
      }
      // The collected list replaces any existing mapping outright instead of being merged with it.
      MappingIndexes = ints.ToArray();
    }

    void Import_GroupItems(XmlReader reader)
    {
      bool isEmptyElement = reader.IsEmptyElement;
      // A missing count attribute defaults to 1, which is only a sizing hint passed to
      // ImportPivotValues.
      int count = reader.MoveToAttribute(OpenXmlConstants.ATTR_COUNT)
        ? int.Parse(reader.Value)
        : 1;
      // A self-closing groupItems leaves _groupItems as it was, possibly null.
      if (!isEmptyElement)
      {
        _groupItems = PivotCacheRecords.ImportPivotValues(reader, count);
      }
    }

    #endregion
    #region Export

    /// <summary>
    /// Export this instance into XML.
    /// </summary>
    /// <param name="writer"></param>
    internal void Export(XmlWriter writer)
    {
      // All numbers below are written with the invariant culture so that Import's invariant
      // parsing reads them back exactly.
      var invt = SpreadsheetHelper.InvariantCultureInfo;

      writer.WriteStartElement(OpenXmlConstants.ELEMENT_FIELDGROUP);
      
      // Negative values are the -1 "unset" marker, so par and base are omitted instead of being
      // written as -1.
      if (_parent >= 0)
        writer.WriteAttributeString(
          OpenXmlConstants.ATTR_PAR, _parent.ToString(invt));
      if (_fieldBase >= 0)
        writer.WriteAttributeString(
          OpenXmlConstants.ATTR_BASE, _fieldBase.ToString(invt));

      // Range grouping uses the numeric start to decide whether bounds exist, and date groupings
      // use the start date. Without bounds the whole rangePr element is skipped.
      if (_groupBy == PivotGroupBy.Range ?
        !double.IsNaN(_start) : _startDate != DateTime.MinValue)
      {
        writer.WriteStartElement(OpenXmlConstants.ELEMENT_RANGEPR);

        // The enum name is lower-cased, for example Minutes becomes "minutes". This matches the
        // first-letter dispatch in Import_RangePr.
        writer.WriteAttributeString(
          OpenXmlConstants.ATTR_GROUPBY, _groupBy.ToString().ToLower());

        // autoStart and autoEnd are written only when false, so a true value is implied by
        // omission, which matches the constructor defaults of true.
        if (!_autoStart)
          writer.WriteAttributeString(
            OpenXmlConstants.ATTR_AUTOSTART, "0");
        if (!_autoEnd)
          writer.WriteAttributeString(
            OpenXmlConstants.ATTR_AUTOEND, "0");

        if (_groupBy == PivotGroupBy.Range)
        {
          writer.WriteAttributeString(
            OpenXmlConstants.ATTR_STARTNUM, _start.ToString(invt));
          writer.WriteAttributeString(
            OpenXmlConstants.ATTR_ENDNUM, _end.ToString(invt));
        }
        else
        {
          // Formats to whole seconds with no fraction or offset, for example 2020-03-01T00:00:00.
          writer.WriteAttributeString(
            OpenXmlConstants.ATTR_STARTDATE, XmlConvert.ToString(_startDate, "yyyy-MM-ddTHH:mm:ss"));
          writer.WriteAttributeString(
            OpenXmlConstants.ATTR_ENDDATE, XmlConvert.ToString(_endDate, "yyyy-MM-ddTHH:mm:ss"));
        }

        // Zero or negative intervals are omitted, and the bucketing code then treats them as "one
        // unit per group".
        if (_groupInterval > 0)
          writer.WriteAttributeString(
            OpenXmlConstants.ATTR_GROUPINTERVAL, _groupInterval.ToString(invt));

        writer.WriteEndElement();
      }

      // discretePr is written only for a non-empty mapping, one x child per base item carrying its
      // group index in v.
      if (_mappingIndexes != null && _mappingIndexes.Length != 0)
      {
        int length = _mappingIndexes.Length;

        writer.WriteStartElement(OpenXmlConstants.ELEMENT_DISCRETEPR);
        writer.WriteAttributeString(
          OpenXmlConstants.ATTR_COUNT, length.ToString(invt));
        for (int i = 0; i < length; i++)
        {
          writer.WriteStartElement(OpenXmlConstants.ELEMENT_X); // x
          writer.WriteAttributeString(
            OpenXmlConstants.ATTR_V, _mappingIndexes[i].ToString(invt));
          writer.WriteEndElement();
        }
        writer.WriteEndElement();
      }

      // Each group item writes its own element, and count lets Import_GroupItems size its array.
      if (_groupItems != null && _groupItems.Length != 0)
      {
        writer.WriteStartElement(OpenXmlConstants.ELEMENT_GROUPITEMS);
        writer.WriteAttributeString(
          OpenXmlConstants.ATTR_COUNT, _groupItems.Length.ToString(invt));
        for (int i = 0, c = _groupItems.Length; i < c; i++)
          _groupItems[i].Export(writer);
        writer.WriteEndElement();
      }

      writer.WriteEndElement();
    }
    #endregion

    #region IndexBitmap Utit

    /// <summary>
    /// Fills _cachedIndexBitmaps with one slot per group item. Each slot holds the sorted record
    /// indexes of every base item in that group, a flag for calculated items, and those calculated
    /// items' indexes. Index 0 collects empty values and values before the start, and the last
    /// index collects values after the end.
    /// </summary>
    void BuildIndexBitmaps(PivotCacheDefinition pivotCache)
    {
      var groupItemCount = _groupItems.Length;
      _cachedIndexBitmaps =
        new (DynamicArray<int>, bool, DynamicArray<int>)[groupItemCount];
      // Every slot starts from a tuple of two empty DynamicArray<int> and false. Slots keep those
      // values if the method returns early.
      ArrayHelper.Fill(_cachedIndexBitmaps,
        (new DynamicArray<int>(0), false, new DynamicArray<int>(0)), 0, groupItemCount);

      var groupInterval = _groupInterval;
      var groupBy = _groupBy;
      var fieldBase = GetFieldBase(pivotCache);

      DateTime groupStartDate, groupEndDate;
      if (groupBy == PivotGroupBy.Range)
      {
        groupStartDate = groupEndDate = DateTime.MinValue;
      }
      else
      {
        // Auto bounds come from the field's shared-item min and max as OLE automation dates. If
        // either is NaN the method stops, leaving every group empty and unsorted.
        var (min, max) = fieldBase.GetSharedItemMinMaxValue();
        if (_autoStart)
        {
          if (double.IsNaN(min))
            return;
          groupStartDate = DateTime.FromOADate(min);
        }
        else
        {
          groupStartDate = _startDate;
        }
        if (_autoEnd)
        {
          if (double.IsNaN(max))
            return;
          groupEndDate = DateTime.FromOADate(max);
        }
        else
        {
          groupEndDate = _endDate;
        }
      }

      switch (groupBy)
      {
        case PivotGroupBy.Range:
          {
            // Discrete mapping wins over numeric bounds: each base item goes to
            // mappingIndexes[index].
            var mappingIndexes = _mappingIndexes;
            if (mappingIndexes != null)
            {
              for (int index = 0; index < mappingIndexes.Length; index++)
              {
                var grpIndex = mappingIndexes[index];
                // Calculated items have no records of their own, so only their item index is kept
                // and the group is flagged.
                if (fieldBase.IsCalculatedItem(index))
                {
                  _cachedIndexBitmaps[grpIndex].ContainsCalculatedItemIndexes = true;
                  _cachedIndexBitmaps[grpIndex].CalcuatedItemIndexes.Add(index);
                  continue;
                }
                if (fieldBase.GetValue(index).IsUnusedItem)
                  continue;
                var bitmap = fieldBase.GetSharedItemsIndexBitmap(pivotCache, index);
                var intArray = bitmap._innerArray;
                // An item whose bitmap has no backing array is treated like a calculated item. Its
                // index is recorded and the group is flagged, so IsVisible still reports the
                // group.
                if (intArray == null)
                {
                  _cachedIndexBitmaps[grpIndex].ContainsCalculatedItemIndexes = true;
                  _cachedIndexBitmaps[grpIndex].CalcuatedItemIndexes.Add(index);
                  continue;
                }
                _cachedIndexBitmaps[grpIndex].MergedItemIndexes.Add(bitmap._innerArray, 0, bitmap._size);
              }
            }
            else
            {
              var attributes = fieldBase.GetPivotSharedItemsAttributes(pivotCache);
              var start = _start;
              var end = _end;
              // With mixed or semi-mixed types, empty values go to group 0, numbers to
              // GetRangeIndex, and any other type to the last group.
              if (attributes.HasFlag(PivotSharedItemsAttributes.SemiMixedTypes) ||
                  attributes.HasFlag(PivotSharedItemsAttributes.MixedType))
              {
                for (int index = 0, c = fieldBase.ItemCount; index < c; index++)
                {
                  var item = fieldBase.GetSharedItemValue(index);
                  if (item.IsUnusedItem)
                    continue;
                  int grpIndex;
                  switch (item.Type)
                  {
                    case PivotValueType.Empty:
                      grpIndex = 0;
                      break;
                    case PivotValueType.Number:
                      grpIndex = GetRangeIndex(item.Number);
                      break;
                    default:
                      grpIndex = groupItemCount - 1;
                      break;
                  }
                  var indexBitap = fieldBase.GetSharedItemsIndexBitmap(pivotCache, index);
                  _cachedIndexBitmaps[grpIndex].MergedItemIndexes.Add(ref indexBitap);
                }
              }
              else // assumes all Number
              {
                // In this branch every used item is passed to GetRangeIndex as a number, without
                // checking its type.
                for (int index = 0, c = fieldBase.ItemCount; index < c; index++)
                {
                  var item = fieldBase.GetSharedItemValue(index);
                  if (item.IsUnusedItem)
                    continue;
                  var grpIndex = GetRangeIndex(item.Number);
                  var indexBitap = fieldBase.GetSharedItemsIndexBitmap(pivotCache, index);
                  _cachedIndexBitmaps[grpIndex].MergedItemIndexes.Add(ref indexBitap);
                }
              }
            }
            break;
          }
        case PivotGroupBy.Seconds:
          {
            // An interval of zero or less means one group per second, so second 0 lands in group 1
            // and second 59 in group 60. With interval 15, second 40 gives 40 / 15 = 2.67, which
            // truncates to 2, plus 1 is group 3.
            var is_integer = groupInterval <= 0;
            for (int index = 0, c = fieldBase.ItemCount; index < c; index++)
            {
              var item = fieldBase.GetSharedItemValue(index);
              if (item.IsUnusedItem)
                continue;
              int grpIndex;
              switch (item.Type)
              {
                case PivotValueType.Empty:
                  grpIndex = 0;
                  break;
                case PivotValueType.DateTime:
                  var datetime = item.DateTime;
                  if (datetime < groupStartDate)
                    grpIndex = 0;
                  else if (datetime > groupEndDate)
                    grpIndex = groupItemCount - 1;
                  else
                  {
                    var value = datetime.Second;
                    if (is_integer)
                      grpIndex = (int)value + 1;
                    else
                      grpIndex = (int)(value / groupInterval) + 1;
                  }
                  break;
                default:
                  // Non-date, non-empty items are left out of every group.
                  continue;
              }
              var indexBitmap = fieldBase.GetSharedItemsIndexBitmap(pivotCache, index);
              _cachedIndexBitmaps[grpIndex].MergedItemIndexes.Add(ref indexBitmap);
            }
            break;
          }
        case PivotGroupBy.Minutes:
          {
            // Same scheme as seconds, using the minute: minute 30 with no interval lands in group
            // 31.
            var is_integer = groupInterval <= 0;
            for (int index = 0, c = fieldBase.ItemCount; index < c; index++)
            {
              var item = fieldBase.GetSharedItemValue(index);
              if (item.IsUnusedItem)
                continue;
              int grpIndex;
              switch (item.Type)
              {
                case PivotValueType.Empty:
                  grpIndex = 0;
                  break;
                case PivotValueType.DateTime:
                  var datetime = item.DateTime;
                  if (datetime < groupStartDate)
                    grpIndex = 0;
                  else if (datetime > groupEndDate)
                    grpIndex = groupItemCount - 1;
                  else
                  {
                    var value = datetime.Minute;
                    if (is_integer)
                      grpIndex = (int)value + 1;
                    else
                      grpIndex = (int)(value / groupInterval) + 1;
                  }
                  break;
                default:
                  continue;
              }
              var indexBitmap = fieldBase.GetSharedItemsIndexBitmap(pivotCache, index);
              _cachedIndexBitmaps[grpIndex].MergedItemIndexes.Add(ref indexBitmap);
            }
            break;
          }
        case PivotGroupBy.Hours:
          {
            // Same scheme using the hour: hour 13 with interval 6 gives 13 / 6 = 2.17, which
            // truncates to 2, plus 1 is group 3.
            var is_integer = groupInterval <= 0;
            for (int index = 0, c = fieldBase.ItemCount; index < c; index++)
            {
              var item = fieldBase.GetSharedItemValue(index);
              if (item.IsUnusedItem)
                continue;
              int grpIndex;
              switch (item.Type)
              {
                case PivotValueType.Empty:
                  grpIndex = 0;
                  break;
                case PivotValueType.DateTime:
                  var datetime = item.DateTime;
                  if (datetime < groupStartDate)
                    grpIndex = 0;
                  else if (datetime > groupEndDate)
                    grpIndex = groupItemCount - 1;
                  else
                  {
                    var value = datetime.Hour;
                    if (is_integer)
                      grpIndex = (int)value + 1;
                    else
                      grpIndex = (int)(value / groupInterval) + 1;
                  }
                  break;
                default:
                  continue;
              }
              var indexBitmap = fieldBase.GetSharedItemsIndexBitmap(pivotCache, index);
              _cachedIndexBitmaps[grpIndex].MergedItemIndexes.Add(ref indexBitmap);
            }
            break;
          }
        case PivotGroupBy.Days:
          {
            var is_integer = groupInterval <= 0;
            for (int index = 0, c = fieldBase.ItemCount; index < c; index++)
            {
              var item = fieldBase.GetSharedItemValue(index);
              if (item.IsUnusedItem)
                continue;
              int grpIndex;
              switch (item.Type)
              {
                case PivotValueType.Empty:
                  grpIndex = 0;
                  break;
                case PivotValueType.DateTime:
                  var datetime = item.DateTime;
                  if (datetime < groupStartDate)
                    grpIndex = 0;
                  else if (datetime > groupEndDate)
                    grpIndex = groupItemCount - 1;
                  else if (datetime.Year < MIN_YEAR_OF_DATE)
                    grpIndex = 1;
                  else
                  {
                    // With no interval, the day of year is placed on a 366-day layout: from March
                    // on, non-leap years add one. So 1 March 2021 (day 60) becomes 61, the same
                    // slot as 1 March 2020.
                    if (is_integer)
                    {
                      grpIndex = CalcHelper.ToDate(datetime.ToOADate(), false, true).DayOfYear;
                      if (datetime.Month >= 3 && !CalcHelper.IsLeapYearExcelCompatible(datetime.Year))
                        grpIndex++;
                    }
                    else
                    {
                      // With an interval, days are counted from midnight of the start date. Ten
                      // days after it with interval 7 gives 10 / 7 = 1.43, which truncates to 1,
                      // plus 1 is group 2.
                      var value = datetime.Subtract(groupStartDate.Date).TotalDays;
                      grpIndex = (int)(value / groupInterval) + 1;
                    }
                  }
                  break;
                default:
                  continue;
              }
              var indexBitmap = fieldBase.GetSharedItemsIndexBitmap(pivotCache, index);
              _cachedIndexBitmaps[grpIndex].MergedItemIndexes.Add(ref indexBitmap);
            }
            break;
          }
        case PivotGroupBy.Months:
          for (int index = 0, c = fieldBase.ItemCount; index < c; index++)
          {
            var item = fieldBase.GetSharedItemValue(index);
            if (item.IsUnusedItem)
              continue;
            int grpIndex;
            switch (item.Type)
            {
              case PivotValueType.Empty:
                grpIndex = 0;
                break;
              case PivotValueType.DateTime:
                var datetime = item.DateTime;
                // Within bounds the month number is the group itself, so January is 1 and December
                // is 12, leaving index 0 and the last index for the outer buckets.
                grpIndex = datetime < groupStartDate ?
                  0 : datetime > groupEndDate ?
                  groupItemCount - 1 : item.DateTime.Year < MIN_YEAR_OF_DATE ?
                  1 : item.DateTime.Month;
                break;
              default:
                continue;
            }
            var indexBitmap = fieldBase.GetSharedItemsIndexBitmap(pivotCache, index);
            _cachedIndexBitmaps[grpIndex].MergedItemIndexes.Add(ref indexBitmap);
          }
          break;
        case PivotGroupBy.Quarters:
          for (int index = 0, c = fieldBase.ItemCount; index < c; index++)
          {
            var item = fieldBase.GetSharedItemValue(index);
            if (item.IsUnusedItem)
              continue;
            int grpIndex;
            switch (item.Type)
            {
              case PivotValueType.Empty:
                grpIndex = 0;
                break;
              case PivotValueType.DateTime:
                var datetime = item.DateTime;
                // The quarter comes from (Month - 1) / 3 + 1, so May gives 4 / 3 = 1, plus 1 is
                // quarter 2.
                grpIndex = datetime < groupStartDate ?
                  0 : datetime > groupEndDate ?
                  groupItemCount - 1 : item.DateTime.Year < MIN_YEAR_OF_DATE ?
                  1 : (item.DateTime.Month - 1) / 3 + 1;
                break;
              default:
                continue;
            }
            var indexBitmap = fieldBase.GetSharedItemsIndexBitmap(pivotCache, index);
            _cachedIndexBitmaps[grpIndex].MergedItemIndexes.Add(ref indexBitmap);
          }
          break;
        case PivotGroupBy.Years: // Years group is completely intervalless !
          {
            // Year groups count from the stored start year, raised to at least MIN_YEAR_OF_DATE.
            // With start year 2018, the year 2020 gives 2020 - 2018 + 1 = 3.
            var startYear = _startDate.Year;
            var adjustedStartYear = Math.Max(MIN_YEAR_OF_DATE, startYear);
            for (int index = 0, c = fieldBase.ItemCount; index < c; index++)
            {
              var item = fieldBase.GetSharedItemValue(index);
              if (item.IsUnusedItem)
                continue;
              int grpIndex;
              switch (item.Type)
              {
                case PivotValueType.Empty:
                  grpIndex = 0;
                  break;
                case PivotValueType.DateTime:
                  var datetime = item.DateTime;
                  grpIndex = datetime < groupStartDate ?
                    0 : datetime > groupEndDate ?
                    groupItemCount - 1 : item.DateTime.Year < MIN_YEAR_OF_DATE ?
                    1 : item.DateTime.Year - adjustedStartYear + 1;
                  break;
                default:
                  continue;
              }
              var indexBitmap = fieldBase.GetSharedItemsIndexBitmap(pivotCache, index);
              _cachedIndexBitmaps[grpIndex].MergedItemIndexes.Add(ref indexBitmap);
            }
            break;
          }
        default:
          break;
      }

      // Each group's record indexes are sorted so that callers receive them in ascending order,
      // whatever order the base items were visited in.
      for (int i = 0, c = _cachedIndexBitmaps.Length; i < c; i++)
        _cachedIndexBitmaps[i].MergedItemIndexes.Sort();
    }

    /// <summary>
    /// Returns the group position of one base item without building the cache. It gives -1 for
    /// unused items, for mapping indexes out of range, and for non-date, non-empty items in date
    /// groupings.
    /// </summary>
    internal int GetGroupIndexForItemIndex(
      PivotCacheDefinition pivotCache, int itemIndex)
    {
      var fieldBase = GetFieldBase(pivotCache);
      var groupBy = _groupBy;
      var intv = _groupInterval;
      var grpC = _groupItems.Length;

      switch (groupBy)
      {
        case PivotGroupBy.Range:
          {
            if (_mappingIndexes is not null)
            {
              if (0 <= itemIndex && itemIndex < _mappingIndexes.Length)
              {
                // With a discrete mapping the answer is the stored entry; no value lookup is
                // needed.
                return _mappingIndexes[itemIndex];
              }
              return -1;
            }
            var attrs = fieldBase.GetPivotSharedItemsAttributes(pivotCache);
            var start = _start;
            var end = _end;
            var item = fieldBase.GetSharedItemValue(itemIndex);
            if (item.IsUnusedItem)
              return -1;
            switch (item.Type)
            {
              case PivotValueType.Empty:
                return 0;
              case PivotValueType.Number:
                return GetRangeIndex(item.Number);
              default:
                return grpC - 1;
            }
          }
        case PivotGroupBy.Seconds:
          {
            // Date bounds here are the stored _startDate and _endDate as they are, not min and max
            // values derived from the auto flags.
            var start_date = _startDate;
            var end_date = _endDate;
            var is_integer = intv <= 0;
            var item = fieldBase.GetSharedItemValue(itemIndex);
            if (item.IsUnusedItem)
              return -1;
            switch (item.Type)
            {
              case PivotValueType.Empty:
                return 0;
              case PivotValueType.DateTime:
                var datetime = item.DateTime;
                if (datetime < start_date)
                  return 0;
                if (datetime > end_date)
                  return grpC - 1;
                var value = datetime.Second;
                // Same arithmetic as the cache build: no interval gives second + 1, otherwise
                // second / interval truncated, plus 1.
                return is_integer ?
                  (int)value + 1 : (int)(value / intv) + 1;
              default:
                return -1;
            }
          }
        case PivotGroupBy.Minutes:
          {
            var start_date = _startDate;
            var end_date = _endDate;
            var is_integer = intv <= 0;
            var item = fieldBase.GetSharedItemValue(itemIndex);
            if (item.IsUnusedItem)
              return -1;
            switch (item.Type)
            {
              case PivotValueType.Empty:
                return 0;
              case PivotValueType.DateTime:
                var datetime = item.DateTime;
                if (datetime < start_date)
                  return 0;
                if (datetime > end_date)
                  return grpC - 1;
                var value = datetime.Minute;
                return is_integer ?
                  (int)value + 1 : (int)(value / intv) + 1;
              default:
                return -1;
            }
          }
        case PivotGroupBy.Hours:
          {
            var start_date = _startDate;
            var end_date = _endDate;
            var is_integer = intv <= 0;
            var item = fieldBase.GetSharedItemValue(itemIndex);
            if (item.IsUnusedItem)
              return -1;
            switch (item.Type)
            {
              case PivotValueType.Empty:
                return 0;
              case PivotValueType.DateTime:
                var datetime = item.DateTime;
                if (datetime < start_date)
                  return 0;
                if (datetime > end_date)
                  return grpC - 1;
                var value = datetime.Hour;
                return is_integer ?
                  (int)value + 1 : (int)(value / intv) + 1;
              default:
                return -1;
            }
          }
        case PivotGroupBy.Days:
          {
            var start_date = _startDate;
            var end_date = _endDate;
            var is_integer = intv <= 0;
            var item = fieldBase.GetSharedItemValue(itemIndex);
            if (item.IsUnusedItem)
              return -1;
            switch (item.Type)
            {
              case PivotValueType.Empty:
                return 0;
              case PivotValueType.DateTime:
                var datetime = item.DateTime;
                if (datetime < start_date)
                  return 0;
                if (datetime > end_date)
                  return grpC - 1;
                // Dates before MIN_YEAR_OF_DATE return their day number minus 30 instead of a
                // day-of-year position.
                if (datetime.Year < MIN_YEAR_OF_DATE)
                  return datetime.Day - 30;
                if (is_integer)
                {
                  var dayOfYear = datetime.DayOfYear;
                  // Add one day to March and later months in non-leap years
                  if (datetime.Month >= 3 && !CalcHelper.IsLeapYearExcelCompatible(datetime.Year))
                    dayOfYear++;
                  return dayOfYear;
                }
                else
                {
                  // Counted from the exact start date and time, so a time of day on the start date
                  // shifts where each interval boundary falls.
                  var value = datetime.Subtract(start_date).TotalDays;
                  return (int)(value / intv) + 1;
                }
              default:
                return -1;
            }
          }
        case PivotGroupBy.Months:
          {
            var start_date = _startDate;
            var end_date = _endDate;
            var item = fieldBase.GetSharedItemValue(itemIndex);
            if (item.IsUnusedItem)
              return -1;
            switch (item.Type)
            {
              case PivotValueType.Empty:
                return 0;
              case PivotValueType.DateTime:
                var datetime = item.DateTime;
                if (datetime < start_date)
                  return 0;
                if (datetime > end_date)
                  return grpC - 1;
                // Early dates collapse into group 1, matching the cache build.
                if (datetime.Year < MIN_YEAR_OF_DATE)
                  return 1;
                return datetime.Month;
              default:
                return -1;
            }
          }
        case PivotGroupBy.Quarters:
          {
            var start_date = _startDate;
            var end_date = _endDate;
            var item = fieldBase.GetSharedItemValue(itemIndex);
            if (item.IsUnusedItem)
              return -1;
            switch (item.Type)
            {
              case PivotValueType.Empty:
                return 0;
              case PivotValueType.DateTime:
                var datetime = item.DateTime;
                // 1	Quarter 1 (Jan. 1 - Mar. 31)
                // 2	Quarter 2 (Apr. 1 - Jun. 30)
                // 3	Quarter 3 (Jul. 1 - Sep. 30)
                // 4	Quarter 4 (Oct. 1 - Dec. 31)
                if (datetime < start_date)
                  return 0;
                if (datetime > end_date)
                  return grpC - 1;
                if (datetime.Year < MIN_YEAR_OF_DATE)
                  return 1;
                return (datetime.Month - 1) / 3 + 1;
              default:
                return -1;
            }
          }
        case PivotGroupBy.Years:
          {
            var start_date = _startDate;
            var end_date = _endDate;
            var startYear = _startDate.Year;
            var adjustedStartYear = Math.Max(MIN_YEAR_OF_DATE, startYear);
            var item = fieldBase.GetSharedItemValue(itemIndex);
            if (item.IsUnusedItem)
              return -1;
            switch (item.Type)
            {
              case PivotValueType.Empty:
                return 0;
              case PivotValueType.DateTime:
                var datetime = item.DateTime;
                if (datetime < start_date)
                  return 0;
                if (datetime > end_date)
                  return grpC - 1;
                if (datetime.Year < MIN_YEAR_OF_DATE)
                  return 1;
                // Uses the start year raised to at least MIN_YEAR_OF_DATE, so a start in 1890
                // numbers 1900 as group 1.
                return datetime.Year - adjustedStartYear + 1;
              default:
                return -1;
            }
          }
      }
      // Reached only for grouping kinds that none of the cases handle.
      return -1;
    }

    internal (DynamicArray<int> MergedItemIndexes,
     bool ContainsCalculatedItemIndexes,
     DynamicArray<int> CalcuatedItemIndexes)
      GetIndexBitmap(PivotCacheDefinition pivotCache, int valueIndex)
    {
      // Built once on first request. Later calls reuse the slots until ClearCache or
      // UpdateGroupItems drops them. valueIndex is a group position.
      if (_cachedIndexBitmaps is null)
        BuildIndexBitmaps(pivotCache);
      return _cachedIndexBitmaps[valueIndex];
    }

    internal bool IsVisible(PivotCacheDefinition pivotCache, int itemIndex)
    {
      if (_cachedIndexBitmaps is null)
        BuildIndexBitmaps(pivotCache);
      var (indexBitmap, containsCalculatedIndex, _) = _cachedIndexBitmaps[itemIndex];
      // A group counts as visible if it has calculated items, has at least one record index, or
      // its merged array has no backing storage.
      return containsCalculatedIndex || indexBitmap._size != 0
             || indexBitmap._innerArray is null;
    }

    #endregion
    #region ICloneable member

    /// <summary>
    /// Group items are null until import, a constructor or UpdateGroupItems supplies them. Count,
    /// the indexer and the bucketing code dereference them directly.
    /// </summary>
    internal bool IsAvailable() => _groupItems is not null;

    public PivotFieldGroup Clone()
    {
      // Starts from the parameterless constructor, so any field not copied below keeps its
      // default. The bitmap cache is not copied, so the clone builds its own on first use.
      var clone = new PivotFieldGroup();
      clone._autoEnd = _autoEnd;
      clone._autoStart = _autoStart;
      clone._end = _end;
      clone._endDate = _endDate;
      clone._fieldBase = _fieldBase;
      clone._groupBy = _groupBy;
      clone._groupInterval = _groupInterval;
      clone._groupItems = ArrayHelper.Clone(_groupItems);
      // A null mapping is left null in the clone instead of being cloned.
      if (_mappingIndexes != null)
        clone._mappingIndexes = ArrayHelper.Clone(_mappingIndexes);
      clone._parent = _parent;
      clone._start = _start;
      clone._startDate = _startDate;
      return clone;
    }

    #endregion

    #region Group items

    /// <summary>
    /// Updates the group items of the PivotFieldGroup object.
    /// </summary>
    /// <param name="oldFieldIndexesMapping"></param>
    /// <param name="minDate"></param>
    /// <param name="maxDate"></param>
    /// <returns>Returns the count of changed group items. E.g. -2 means two items have been removed; 2 means two items have been added.</returns>
    internal int UpdateGroupItems(
      PivotCacheDefinition pivotCache,
      PivotCacheField pivotCacheField, int[] oldFieldIndexesMapping,
      double minDate, double maxDate,
      out bool numFmtChanged, out bool languageChanged)
    {
      // Both flags stay false unless the date-part branch at the end compares old and new labels.
      numFmtChanged = languageChanged = false;

      // The cache is dropped first because every branch below may change group positions, which
      // the cached slots are indexed by.
      ClearCache();

      {
        PivotValue[] generatedItems;
        switch (_groupBy)
        {
          case PivotGroupBy.Range:
            int addCount = 0;
            // oldFieldIndexesMapping[i] is the new position of old base item i, and that item
            // keeps its group. New positions with no old item each get a fresh group copied from
            // the field value. Example: old items at new positions 0, 2 and 3 of 4 leave position
            // 1 unmatched, so it gets group index Count and the method returns 1.
            if (oldFieldIndexesMapping != null && oldFieldIndexesMapping.Length > 0)
            {
              int oldLength = oldFieldIndexesMapping.Length;
              int newLength = pivotCacheField.Count;
              var oldMappingIndexes = _mappingIndexes;
              var newMappingIndexes = new int[newLength];
              var isOldNewMatch = new bool[newLength];
              for (int i = 0; i < oldLength; i++)
              {
                var mappedIdx = oldFieldIndexesMapping[i];
                newMappingIndexes[mappedIdx] = oldMappingIndexes[i];
                isOldNewMatch[mappedIdx] = true;
              }
              MappingIndexes = newMappingIndexes;

              var newGroupItems = new DynamicArray<PivotValue>(_groupItems);
              for (int i = 0; i < newLength; i++)
              {
                if (!isOldNewMatch[i])
                {
                  newMappingIndexes[i] = newGroupItems.Length;
                  newGroupItems.Add(pivotCacheField.GetValue(i));
                  addCount++;
                }
              }
              _groupItems = newGroupItems.ToArray();
              return addCount;
            }
            // Auto bounds take the supplied min and max; otherwise the stored bounds are kept. An
            // interval of 0 is passed as 1, and the generator reports the interval it actually
            // used.
            var start = _autoStart ? minDate : _start;
            var end = _autoEnd ? maxDate : _end;
            _groupItems = PivotCacheDefinition.GenerateGroupNumberItems(
              pivotCache,
              pivotCacheField.BaseField, _autoStart, _autoEnd, start, end,
              Math.Abs(maxDate), out var addedInterval, _groupInterval == 0 ? 1 : _groupInterval);
            // Compared before the fields are overwritten below, so a change in bounds or interval
            // is still seen and the tables' field items are rebuilt.
            if (_start != start || _end != end || _groupInterval != addedInterval)
              pivotCache.RebuildTablesFieldItems(pivotCacheField, false);
            _start = start;
            _end = end;
            _groupInterval = addedInterval;
            return addCount;

          case PivotGroupBy.Years:
            int count = (_groupItems == null ? 0 : _groupItems.Length);
            // NaN minDate leaves no dates to group, so items are cleared and the negative old
            // count reports how many were removed.
            if (double.IsNaN(minDate))
            {
              _groupItems = null;
              return -count;
            }

            _groupItems = pivotCache.GenerateGroupYearsItems(
              _autoStart ? minDate : _startDate.ToOADate(),
              _autoEnd ? maxDate : _endDate.ToOADate());
            // The difference between the new and old counts is positive when years were added and
            // negative when they were removed.
            return _groupItems.Length - count;

          case PivotGroupBy.Months:
            generatedItems = SpreadsheetPivotCacheField.GenerateCacheMonthGroupItems();
            break;

          case PivotGroupBy.Quarters:
            generatedItems = SpreadsheetPivotCacheField.GenerateCacheQuarterGroupItems();
            break;

          case PivotGroupBy.Days:
            // With an interval above 1, day groups are left untouched and 0 is returned.
            if (_groupInterval <= 1)
            {
              generatedItems = SpreadsheetPivotCacheField.GenerateCacheDaysGroupItems();
            }
            else return 0;
            break;

          case PivotGroupBy.Hours:
            generatedItems = pivotCache.GenerateCacheHoursGroupItems();
            break;

          case PivotGroupBy.Minutes:
            generatedItems = SpreadsheetPivotCacheField.GenerateCacheMinutesGroupItems();
            break;

          case PivotGroupBy.Seconds:
            generatedItems = SpreadsheetPivotCacheField.GenerateCacheSecondsGroupItems();
            break;

          default:
            return 0;
        }

        // Each fixed list of generated items is wrapped with a leading and a trailing label built
        // from the effective bounds, which fill group 0 and the last group.
        var (firstItemStr, lastItemStr) = pivotCache.GetDateFieldMinMaxString(
          _autoStart ? minDate : _startDate.ToOADate(),
          _autoEnd ? maxDate : _endDate.ToOADate());
        var items = new DynamicArray<PivotValue>(0);
        items.Add(new PivotValue(firstItemStr));
        items.AddRange(generatedItems);
        items.Add(new PivotValue(lastItemStr));
        // Item 1 is the first generated label, so a change in its text is reported as a language
        // change. A change in the leading label is reported as a number-format change. Both
        // compare against the old _groupItems, which must already hold at least two items.
        languageChanged = items._innerArray[1].Text != _groupItems[1].Text;
        numFmtChanged = firstItemStr != _groupItems[0].Text;
        _groupItems = items.ToArray();
      }
      return 0;
    }

    internal bool AutoStart => _autoStart;

    internal PivotValue[] GroupItems => _groupItems;

    #endregion
    #region Utility

    /// <summary>
    /// Maps a number to its range group. Below start gives 0 and above end gives the last index,
    /// while a value equal to end joins the last real range. Otherwise the position is (number -
    /// start) / interval + 1. With start 0, end 100 and interval 10, the value 25 gives 2, plus 1
    /// is group 3, and 100 gives len - 2.
    /// </summary>
    int GetRangeIndex(double number)
    {
      var start = _start;
      if (number < start)
        return 0;

      var len = _groupItems.Length;

      var end = _end;
      if (number > end)
        return len - 1;
      if (number == end)
        return len - 2;

      var interval = _groupInterval;
      // An interval of 0 is treated as 1, the same default UpdateGroupItems passes on.
      if (interval == 0)
        interval = 1;
      // Scales all four values by 10 until the interval reaches 1. The ratio is unchanged, so 0.6
      // with interval 0.25 becomes 6 / 2.5 = 2.4, which truncates to 2, plus 1 is group 3.
      while (interval < 1)
      {
        interval *= 10;
        start *= 10;
        number *= 10;
        end *= 10;
      }
      return (int)((number - start) / interval) + 1;
    }

    /// <summary>
    /// Gets start value and end value of group at given index
    /// </summary>
    /// <param name="cacheItemIndex"></param>
    /// <returns></returns>
    internal (PivotValue StartValue, PivotValue EndValue) GetGroupFindingValueRange(
      int cacheItemIndex, PivotValueType preferValueType)
    {
      // Gives the value span used to search for group cacheItemIndex. When no numeric span
      // applies, the group item itself is returned with an empty end.
      switch (_groupBy)
      {
        case PivotGroupBy.Range:
          // With start 0 and interval 10, group 3 starts at 20. The span is returned only when
          // that start lies within the stored bounds; otherwise it falls through to the stored
          // item.
          var start = _start + (cacheItemIndex - 1) * _groupInterval;
          if (_start <= start && start <= _end)
            return (new PivotValue(start), PivotValue.Empty);
          break;
        case PivotGroupBy.Seconds:
        case PivotGroupBy.Minutes:
        case PivotGroupBy.Hours:
          // Time parts run from 0 while groups run from 1, so group 1 spans 0 to 1.
          if (preferValueType == PivotValueType.Number)
            return (new PivotValue(cacheItemIndex - 1),
                    new PivotValue(cacheItemIndex));
          break;
        case PivotGroupBy.Days:
          if (preferValueType == PivotValueType.Number)
          {
            var groupIntv = _groupInterval;
            var is_integer = groupIntv <= 0;
            // With no interval, group n spans n to n + 1 on the day-of-year layout. With an
            // interval, the span is the start date plus (n - 1) intervals, as an OLE automation
            // date, extended by one interval.
            if (is_integer)
              return (new PivotValue(cacheItemIndex),
                      new PivotValue(cacheItemIndex + 1));
            var date = _startDate.AddDays((cacheItemIndex - 1) * _groupInterval);
            var value = date.ToOADate();
            return (new PivotValue(value),
                    new PivotValue(value + _groupInterval));
          }
          break;
        case PivotGroupBy.Months:
        case PivotGroupBy.Quarters:
          // Month and quarter groups are numbered from 1, so group n spans n to n + 1.
          if (preferValueType == PivotValueType.Number)
            return (new PivotValue(cacheItemIndex),
                    new PivotValue(cacheItemIndex + 1));
          break;
        case PivotGroupBy.Years:
          if (preferValueType == PivotValueType.Number)
          {
            // Uses the raw start year, so with start year 2018, group 3 spans 2020 to 2021.
            var start_year = _startDate.Year;
            var value = start_year + (cacheItemIndex - 1);
            return (new PivotValue(value),
                    new PivotValue(value + 1));
          }
          break;
      }
      // Reached for Range groups outside the bounds, for non-Number preferences, and for any other
      // grouping kind.
      return (_groupItems[cacheItemIndex], PivotValue.Empty);
    }

    /// <summary>
    /// Date-part groupings compare by whole value, so 3.7 becomes 3; Range grouping keeps the value
    /// as it is.
    /// </summary>
    internal double GetComparedValue(double findingDblValue)
    {
      switch (_groupBy)
      {
        case PivotGroupBy.Seconds:
        case PivotGroupBy.Minutes:
        case PivotGroupBy.Hours:
        case PivotGroupBy.Days:
        case PivotGroupBy.Months:
        case PivotGroupBy.Quarters:
        case PivotGroupBy.Years:
          return Math.Truncate(findingDblValue);
        default:
          return findingDblValue;
      }
    }

    #endregion
    /// <summary>
    /// The next GetIndexBitmap or IsVisible call rebuilds the slots from the current items and
    /// mapping.
    /// </summary>
    internal void ClearCache() => _cachedIndexBitmaps = null;

    /// <summary>
    /// Shifts the items after groupItemIndex left by one and shrinks the array. With 5 items,
    /// removing index 1 copies 3 items starting at index 2 and resizes the array to 4. The mapping
    /// indexes and the bitmap cache are not touched here.
    /// </summary>
    internal void RemoveAt(int groupItemIndex)
    {
      var oldSize = _groupItems.Length - 1;
      Array.Copy(_groupItems, groupItemIndex + 1,
                 _groupItems, groupItemIndex,
                 oldSize - groupItemIndex);
      Array.Resize(ref _groupItems, oldSize);
    }
    #endregion
  } // class PivotFieldGroup
}
