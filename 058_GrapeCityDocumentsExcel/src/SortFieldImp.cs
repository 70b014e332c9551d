/*
 * Implements sort keys over AutoFilterColumn2 records. Each SortFieldBase subclass holds one
 * record plus its worksheet and maps its public settings onto record fields: IsValueFilter holds
 * descending order and Position holds zero-based priority. SortFieldCollection lists the column
 * records of an AutoFilter and wraps each one on demand in the subclass chosen by the record's
 * FilterOn, caching wrappers by record. Each field turns itself into a SortCondition through
 * ToCriteria.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace GrapeCity.Documents.Excel
{
    internal class SortFieldCollection : ISortFields
    {
        private readonly Worksheet2 worksheet;
        private readonly AutoFilter info;
        /// <summary>
        /// Keyed by column record, so repeated lookups of one record return the same wrapper
        /// object.
        /// </summary>
        private readonly WeakDictionary<AutoFilterColumn2, SortFieldBase> cache = new WeakDictionary<AutoFilterColumn2, SortFieldBase>();

        public ISortField this[int index]
        {
            get
            {
                // Bounds are checked against the live column count, because records can be added
                // or removed directly on the AutoFilter.
                if (index < 0 || index >= this.Count)
                {
                    throw new System.IndexOutOfRangeException();
                }
                return this.GetOrCreateField(info.Columns[index]);
            }
        }

        private SortFieldBase GetOrCreateField(AutoFilterColumn2 column)
        {
            SortFieldBase field;
            if (!cache.TryGetValue(column, out field))
            {
                field = CreateField(column);
                cache.Add(column, field);
            }
            return field;
        }

        /// <summary>
        /// The wrapper type follows the record's FilterOn; any value outside the four sort kinds
        /// throws, with that value appended to the message.
        /// </summary>
        private SortFieldBase CreateField(AutoFilterColumn2 column)
        {
            switch (column.FilterOn)
            {
                case SortOnType.Values:
                    return new ValueSortField(column, worksheet);
                case SortOnType.CellColor:
                    return new CellColorSortField(column, worksheet);
                case SortOnType.FontColor:
                    return new FontColorSortField(column, worksheet);
                case SortOnType.CellIcon:
                    return new IconSortField(column, worksheet);
                default:
                    throw new ArgumentException(GrapeCity.Documents.Excel.Resources.ResourceStrings.ExceptionInvalidArgument2 + column.FilterOn);
            }
        }

        public int Count
        {
            get { return this.info.Columns.Count; }
        }

        public SortFieldCollection(ISort sort, AutoFilter info, Worksheet2 worksheet)
        {
            this.info = info;
            this.worksheet = worksheet;
        }

        /// <summary>
        /// Inserts only the record; no wrapper is cached here, so one is created on the first index
        /// access.
        /// </summary>
        internal void InsertField(int index, SortFieldBase sortField)
        {
            this.info.Columns.Insert(index, sortField.Data);
        }

        /// <summary>
        /// Appends the record and caches the given wrapper unless one already exists for that
        /// record, so later index reads return this same object.
        /// </summary>
        public void Add(ISortField sortField)
        {
            SortFieldBase sortFieldBase = (SortFieldBase)sortField;
            this.info.Columns.Add(sortFieldBase.Data);
            if (!cache.ContainsKey(sortFieldBase.Data))
            {
                cache.Add(sortFieldBase.Data, sortFieldBase);
            }
        }

        /// <summary>
        /// Removes the record only; a cached wrapper for it stays in the cache.
        /// </summary>
        public bool Remove(ISortField sortField)
        {
            return info.Columns.Remove(((SortFieldBase)sortField).Data);
        }

        public void Clear()
        {
            this.info.Columns.Clear();
        }

        /// <summary>
        /// Compares the wrapper at each index with Equals; a field that is not found also yields 0,
        /// the same as the first position.
        /// </summary>
        internal int IndexOf(SortFieldBase sortField)
        {
            for (int i = 0; i < Count; i++)
            {
                if (this[i].Equals(sortField)) return i;
            }
            return 0;
        }
    }

    /// <summary>
    /// 排序字段抽象父类。
    /// </summary>
    public abstract class SortFieldBase : ISortField
    {
        /// <summary>
        /// Backing record shared with the collection; all public settings of the subclasses read
        /// and write this object.
        /// </summary>
        internal AutoFilterColumn2 fieldData;
        internal AutoFilterColumn2 Data { get { return this.fieldData; } set { this.fieldData = value; } }
        internal Worksheet2 sheet;
        private readonly SortOnType sortOnType;

        protected SortFieldBase()
        {
        }

        /// <summary>
        /// 获取排序的单元格区域。
        /// </summary>
        public IRange Key
        {
            // Builds a new range over the record's stored area on every read.
            get
            {
                return new CellRange(sheet, this.Data.Range, ResizeUnit.Cell);
            }
        }

        /// <summary>
        /// 获取或设置该排序字段优先级别。
        /// </summary>
        public int Priority
        {
            // Public priority is one-based over a zero-based Position: setting Priority 1 stores
            // 0, and a Position of 2 reads as 3.
            get
            {
                return this.Data.Position + 1;
            }
            set
            {
                this.Data.Position = value - 1;
            }
        }

        /// <summary>
        /// 获取要进行排序的字段属性，例如颜色或图标。
        /// </summary>
        public virtual SortOnType SortOn { get { return sortOnType; } }
        internal abstract SortCondition ToCriteria();
    }

    /// <summary>
    /// 数据值排序字段类。
    /// </summary>
    public class ValueSortField : SortFieldBase, IValueSortField
    {
        /// <summary>
        /// 获取或设置使用与列表数据关联的数据选项。
        /// </summary>
        public SortDataOption DataOption { get; set; }

        /// <summary>
        /// 获取或设置排序顺序。
        /// </summary>
        public SortOrder Order
        {
            // IsValueFilter set means descending; cleared means ascending.
            get
            {
                if (!this.Data.IsValueFilter) return SortOrder.Ascending;
                return SortOrder.Descending;
            }
            set
            {
                this.Data.IsValueFilter = (value == SortOrder.Descending);
            }
        }

        /// <summary>
        /// 获取或设置要作为自定义排序次序的值的列表。
        /// </summary>
        public string CustomValues
        {
            // The custom order round-trips through a comma-separated string: values a, b and c
            // read back as "a,b,c", and that string splits back into three values.
            get
            {
                return StringHelper.JoinValues(this.Data.Values, ",");
            }
            set
            {
                this.Data.Values = StringHelper.SplitValues(value, ',');
            }
        }

        /// <summary>
        /// 要进行排序的字段属性为Values。
        /// </summary>
        public override SortOnType SortOn
        {
            get
            {
                return SortOnType.Values;
            }
        }

        /// <summary>
        /// ValueSortField 实例
        /// </summary>
        public ValueSortField(IRange key, SortOrder order = SortOrder.Ascending)
        {
            // Only the first area of a multi-area key is kept.
            this.sheet = key.Worksheet as Worksheet2;
            this.fieldData = new AutoFilterColumn2();
            this.fieldData.Range = ((CellRange)key).AreaRanges.First();
            this.fieldData.IsValueFilter = (order == SortOrder.Descending);
        }

        /// <summary>
        /// Only the first area of the key is kept, and the custom list is split on commas into the
        /// record.
        /// </summary>
        public ValueSortField(IRange key, string customValues)
        {
            this.sheet = key.Worksheet as Worksheet2;
            this.fieldData = new AutoFilterColumn2();
            this.fieldData.Range = ((CellRange)key).AreaRanges.First();
            this.fieldData.Values = StringHelper.SplitValues(customValues, ',');

        }
        /// <summary>
        /// Wraps an existing record as it is; the collection uses this when it builds wrappers from
        /// FilterOn.
        /// </summary>
        internal ValueSortField(AutoFilterColumn2 info, Worksheet2 worksheet)
        {
            this.sheet = worksheet;
            this.fieldData = info;
        }

        /// <summary>
        /// Order is cast straight to SortOrder2, so the two enums must keep matching values; the
        /// range is the first cell range of Key.
        /// </summary>
        internal override SortCondition ToCriteria()
        {
            return new SortCondition()
            {
                Option = this.DataOption,
                Range = ((CellRange)this.Key).CellRanges[0],
                Order = (SortOrder2)this.Order,
                Values = StringHelper.SplitValues(this.CustomValues, ','),
            };
        }
    }

    /// <summary>
    /// 单元格颜色排序字段类。
    /// </summary>
    public class CellColorSortField : SortFieldBase, ICellColorSortField
    {
        /// <summary>
        /// 获取或设置排序顺序
        /// </summary>
        public SortOrder Order
        {
            get
            {
                if (!this.Data.IsValueFilter) return SortOrder.Ascending;
                return SortOrder.Descending;
            }
            set
            {
                this.Data.IsValueFilter = (value == SortOrder.Descending);
            }
        }

        /// <summary>
        /// 获取颜色排序所依据的单元格颜色。
        /// </summary>
        public IInterior Interior
        {
            get
            {
                // Builds a new interior view over the record's Parent format on each read, bound
                // to the workbook document.
                return new InteriorFormat(new FormatRecordTarget(Data.Parent, sheet.Book.WorkbookModel as WorkbookDocument));
            }
        }
        public override SortOnType SortOn
        {
            get
            {
                return SortOnType.CellColor;
            }
        }

        /// <summary>
        /// 实例化CellColorSortField类的新实例。
        /// </summary>
        /// <param name="key">要排序的单元格区域。</param>
        /// <param name="interior">指示颜色排序依据的单元格颜色。</param>
        /// <param name="order">指示排序顺序。默认为升序排序。 </param>
        public CellColorSortField(IRange key, IInterior interior, SortOrder order = SortOrder.Ascending)
        {
            // Stores the interior's own format record as Parent; the interior must be an
            // InteriorFormat, or the cast throws.
            this.sheet = key.Worksheet as Worksheet2;
            this.fieldData = new AutoFilterColumn2();
            this.fieldData.Range = ((CellRange)key).AreaRanges.First();
            this.fieldData.FilterOn = SortOnType.CellColor;
            this.fieldData.Parent = ((InteriorFormat)interior).Record;
            this.fieldData.IsValueFilter = (order == SortOrder.Descending);
        }

        internal CellColorSortField(AutoFilterColumn2 info, Worksheet2 worksheet)
        {
            this.sheet = worksheet;
            this.fieldData = info;
        }

        /// <summary>
        /// The fill is read back from the Parent format through a fresh Interior view.
        /// </summary>
        internal override SortCondition ToCriteria()
        {
            var ssi = new SortCondition();
            ssi.Range = ((CellRange)this.Key).CellRanges[0];
            ssi.Order = (SortOrder2)this.Order;
            ssi.SortOn = this.SortOn;
            ssi.SortOn = this.SortOn;
            ssi.CellColor = ((InteriorFormat)this.Interior).GetFill();
            return ssi;
        }
    }

    /// <summary>
    /// 字体颜色排序字段类。
    /// </summary>
    public class FontColorSortField : SortFieldBase, IFontColorSortField
    {
        /// <summary>
        /// 获取排序顺序。
        /// </summary>
        public SortOrder Order
        {
            // Read-only here, so the order is fixed when the field is built.
            get
            {
                if (!this.Data.IsValueFilter) return SortOrder.Ascending;
                return SortOrder.Descending;
            }
        }

        /// <summary>
        /// 获取颜色排序所依据的字体颜色。
        /// </summary>
        public System.Drawing.Color Color
        {
            get
            {
                // Converts the Parent format's font color into a Color through the workbook.
                return (System.Drawing.Color)sheet.Book.GetFontInfo(Data.Parent.Font.Color);
            }
        }

        public override SortOnType SortOn
        {
            get
            {
                return SortOnType.FontColor;
            }
        }

        /// <summary>
        /// 实例化FontColorSortField类的新实例。。
        /// </summary>
        /// <param name="key">要排序的区域</param>
        /// <param name="color">指示颜色排序依据的字体颜色。</param>
        /// <param name="order">指示排序顺序。</param>
        public FontColorSortField(IRange key, System.Drawing.Color color, SortOrder order = SortOrder.Ascending)
        {
            this.sheet = key.Worksheet as Worksheet2;
            this.fieldData = new AutoFilterColumn2();
            this.fieldData.Range = ((CellRange)key).AreaRanges.First();
            this.fieldData.FilterOn = SortOnType.FontColor;
            // Builds a standalone format that holds only the font color, stored as ARGB with all
            // color parts set, then calls ResetDefaults on it before the order is recorded.
            this.fieldData.Parent = new CellFormat3();
            this.fieldData.Parent.Font = new FontStyle2();
            this.fieldData.Parent.Font.Color = new ExcelColor() { Kind = ColorKind.RGB, Value = color.ToArgb(), Flags = ColorParts.All };
            this.fieldData.Parent.ResetDefaults();
            this.fieldData.IsValueFilter = (order == SortOrder.Descending);
        }

        internal FontColorSortField(AutoFilterColumn2 info, Worksheet2 worksheet)
        {
            this.sheet = worksheet;
            this.fieldData = info;
        }

        internal override SortCondition ToCriteria()
        {
            var ssi = new SortCondition();
            ssi.Range = ((CellRange)this.Key).CellRanges[0];
            ssi.Order = (SortOrder2)this.Order;
            ssi.SortOn = this.SortOn;
            ssi.SortOn = this.SortOn;
            ssi.FontColor = (Color2)this.Color;
            return ssi;
        }
    }

    /// <summary>
    /// 图标排序字段类。
    /// </summary>
    public class IconSortField : SortFieldBase, IIconSortField
    {
        /// <summary>
        /// 获取排序顺序。
        /// </summary>
        public SortOrder Order
        {
            get
            {
                if (!this.Data.IsValueFilter) return SortOrder.Ascending;
                return SortOrder.Descending;
            }
        }

        /// <summary>
        /// 获取要排序的图标。
        /// </summary>
        public IIcon Icon
        {
            get
            {
                // Rebuilt from the record on each read: Children holds the icon set and ChildLists
                // the index within it, as the constructor stores them.
                return new IconItem(Data.Children, Data.ChildLists);
            }
        }

        public override SortOnType SortOn
        {
            get
            {
                return SortOnType.CellIcon;
            }
        }

        /// <summary>
        /// 实例化IconSortField类的新实例。
        /// </summary>
        public IconSortField(IRange key, IIcon icon, SortOrder order = SortOrder.Ascending)
        {
            this.sheet = key.Worksheet as Worksheet2;
            this.fieldData = new AutoFilterColumn2();
            this.fieldData.Range = ((CellRange)key).AreaRanges.First();
            this.fieldData.FilterOn = SortOnType.CellIcon;
            // The icon's index goes to ChildLists and its set type to Children; Icon reads them
            // back in the same pairing.
            this.fieldData.ChildLists = ((IconItem)icon).Index;
            this.fieldData.Children = ((IconItem)icon).SetType;
            this.fieldData.IsValueFilter = (order == SortOrder.Descending);
        }

        internal IconSortField(AutoFilterColumn2 info, Worksheet2 worksheet)
        {
            this.sheet = worksheet;
            this.fieldData = info;
        }

        /// <summary>
        /// Icon is rebuilt twice here, once for the set and once for the index; both reads use the
        /// same record.
        /// </summary>
        internal override SortCondition ToCriteria()
        {
            return new SortCondition()
            {
                Range = ((CellRange)this.Key).CellRanges[0],
                Order = (SortOrder2)this.Order,
                SortOn = this.SortOn,
                CellIcon = new IconSetSelection()
                {
                    IconSet = ((IconItem)Icon).SetType,
                    IconIndex = Icon.Index
                }
            };
        }
    }
}
