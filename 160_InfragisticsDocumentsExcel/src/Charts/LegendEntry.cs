using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

using Infragistics.Collections;
using Infragistics.Documents.Excel.Serialization;

namespace Infragistics.Documents.Excel.Charts
{
    #region LegendEntryProxy class

    /// <summary>
    /// Flattened, read-only view of how one series or one data point looks in the legend. Create
    /// returns null when no series can be found, so callers must handle a missing proxy.
    /// </summary>
    internal class LegendEntryProxy : ILegendEntry
    {
        #region Private Members

        private string[]		_names;
        private IWorkbookFont	_font;
        private ChartFillBase	_fill;
        private ChartFillBase	_fontFill;
        private ChartFillBase	_borderFill;

        #endregion Private Members

        #region Constructor

        private LegendEntryProxy()
        {
        }

        #endregion Constructor

        #region Methods

        #region Public Methods

        #region Create

        /// <summary>
        /// Builds the proxy for a series-level legend entry. The entry's position in LegendEntries
        /// picks the series, so entry order must follow SeriesCollection order.
        /// </summary>
        public static LegendEntryProxy Create(LegendEntry legendEntry)
        {
            int sIndex = -1;
            // sIndex stays -1 when no series matches; the null check below returns before it is
            // used.
            Series series = legendEntry.GetSeries(out sIndex);

            if (series == null)
                return null;

            LegendEntryProxy proxy = new LegendEntryProxy();

            // An unnamed series is labelled by its 1-based position, e.g. the third series (sIndex
            // 2) shows as "3".
            if (series.Name != null)
                proxy._names    = series.Name.GetNames();
            else
                proxy._names    = new string[] { (sIndex + 1).ToString() };
        
            proxy._font         = legendEntry.FontResolved;
            proxy._fontFill     = legendEntry.FontFillResolved;
            proxy._borderFill   = series.Border != null ? series.Border.FillResolved : null;

            // Line-type series are drawn in the legend with their line fill, not their area fill,
            // so the chart type decides which resolver runs.
            bool isLineChart = WorksheetChart.IsLineChart(series.ChartType, ChartTypeContext.Series);

            proxy._fill = isLineChart ? series.GetResolvedLineFill(sIndex) : series.GetResolvedFill(sIndex);

            return proxy;
        }

        /// <summary>
        /// Builds the proxy for one data point, such as a pie slice, where index is the point's
        /// zero-based position in the series.
        /// </summary>
        public static LegendEntryProxy Create(DataPoint dataPoint, int index)
        {
            Series series = dataPoint.Series;

            if (series == null)
                return null;

            WorksheetChart chart = series.Chart;
            LegendEntryProxy proxy = new LegendEntryProxy();
            
            // The label comes from the matching X (category) value. With no X values, or an index
            // past their end, it falls back to the 1-based position, e.g. index 4 gives "5".
            object[] values = series.XValues != null ? (object[])series.XValues.GetValues() : null;
            object value = values != null && index < values.Length ? values[index] : null;
            string name = value != null ? value.ToString() : (index + 1).ToString();

            proxy._names = new string[] { name };
            // Data point entries have no LegendEntry of their own, so they always take the
            // legend's default font and font fill.
            proxy._font = chart.Legend.DefaultFont;
            proxy._fontFill = chart.Legend.DefaultFontFill;

            ChartBorder border = dataPoint.BorderResolved;
            // With no border on the point or its series, the chart's empty fill is used, so
            // BorderFill is non-null here as long as a chart is present.
            proxy._borderFill = border != null ? border.FillResolved : chart.EmptyFill;
            proxy._fill = dataPoint.GetResolvedFill(index);

            return proxy;
        }

        #endregion Create

        #endregion Public Methods

        #region ILegendEntry Interface

        #region BorderFill

        ChartFillBase ILegendEntry.BorderFill
        {
            get { return this._borderFill; }
        }

        #endregion BorderFill

        #region Fill
    
        ChartFillBase ILegendEntry.Fill
        {
            get { return this._fill; }
        }

        #endregion Fill

        #region FontFill

        ChartFillBase ILegendEntry.FontFill
        {
            get { return this._fontFill; }
        }

        #endregion FontFill

        #region Font

        IWorkbookFont ILegendEntry.Font
        {
            get { return this._font; }
        }

        #endregion Font

        #region Names

        string[] ILegendEntry.Names
        {
            get { return this._names; }
        }

        #endregion Names

        #endregion ILegendEntry Interface

        #endregion Methods
    }

    #endregion LegendEntryProxy class

    #region LegendEntries class

	/// <summary>
	/// An <see cref="Infragistics.Documents.Excel.Charts.ChartObject"/> that represents a list of
	/// <see cref="Infragistics.Documents.Excel.Charts.LegendEntry"/> objects. With this list, certain entries in the
	/// legend can be customized or removed.
	/// </summary>
	public class LegendEntries : ChartObject, IEnumerable<LegendEntry>
	{
		#region Private Members

		/// <summary>
		/// Order matters: GetSeries maps an entry to a series by its index in this list.
		/// </summary>
		private List<LegendEntry>	_entries = new List<LegendEntry>();

		#endregion Private Members

		#region Constructor

        internal LegendEntries(IChartObject owner)
            : base(owner)
        {
        }

        #endregion Constructor

		#region Methods

		/// <summary>
		/// Only the list is emptied; the removed entries keep their owner.
		/// </summary>
		internal void Clear()
		{
			this._entries.Clear();
		}

		#region IndexOf

		/// <summary>
		/// Returns the index of the specified <see cref="LegendEntry"/> object if it exists in the collection;
		/// otherwise, -1.
		/// </summary>
		/// <param name="item">The <see cref="LegendEntry"/> object whose index is requested.</param>
		public int IndexOf(LegendEntry item)
		{
			return this._entries.IndexOf(item);
		}

		#endregion IndexOf

		#region Insert

		/// <summary>
		/// Creates a new entry owned by this list. Inserting shifts the series mapping of every
		/// later entry by one.
		/// </summary>
		internal LegendEntry Insert(int index)
		{
			LegendEntry entry = new LegendEntry(this);

			this._entries.Insert(index, entry);

			return entry;
		}

		/// <summary>
		/// Re-parents an existing entry before adding it. The entry is not removed from any list it
		/// already belongs to.
		/// </summary>
		internal void Insert(int index, LegendEntry entry)
		{
			entry.Initialize(this);

			this._entries.Insert(index, entry);
		}

		#endregion Insert

		#region RemoveAt

		internal void RemoveAt(int index)
		{
			this._entries.RemoveAt(index);
		}

		#endregion RemoveAt

		#region ReplaceEntries

		/// <summary>
		/// Replaces the entire list, re-parenting each new entry. Null clears the list. A null
		/// element in the array would throw partway through and leave the list partly filled.
		/// </summary>
		internal void ReplaceEntries(LegendEntry[] newEntries)
		{
			this._entries.Clear();

			if (newEntries != null)
			{
				for (int i = 0; i < newEntries.Length; i++)
				{
					LegendEntry entry = newEntries[i];

					entry.Initialize(this);
					this._entries.Add(entry);
				}
			}
		}

		#endregion ReplaceEntries

        #region ToArray

        internal LegendEntry[] ToArray()
        {
            return this._entries.ToArray();
        }

        #endregion ToArray

		#endregion Methods

		#region Properties

		#region Item

		/// <summary>
		/// Returns the <see cref="LegendEntry"/> object at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index of the <see cref="LegendEntry"/> object being requested.</param>
		public LegendEntry this[int index]
		{
			get { return this._entries[index]; }
		}

		#endregion Item

		#region Count

		/// <summary>
		/// Returns the number of <see cref="LegendEntry"/> objects in this collection.
		/// </summary>
		public int Count
		{
			get { return this._entries.Count; }
		}

		#endregion Count

		#endregion Properties

		#region IEnumerable Members

		#region GetEnumerator

		/// <summary>
		/// Returns an enumerator for this collection.
		/// </summary>
		public IEnumerator<LegendEntry> GetEnumerator()
		{
			return this._entries.GetEnumerator();
		}

		#endregion GetEnumerator

		#region Contains

		/// <summary>
		/// Returns true if the specified <see cref="LegendEntry"/> object exists in this collection; otherwise,
		/// false.
		/// </summary>
		/// <param name="item">The <see cref="LegendEntry"/> object to locate in this collection.</param>
		public bool Contains(LegendEntry item)
		{
			return this._entries.Contains(item);
		}

		#endregion Contains

		#endregion IEnumerable Members

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this._entries.GetEnumerator();
        }

        #endregion IEnumerable Members
    }

	#endregion LegendEntries class

    #region LegendEntry class

	/// <summary>
	/// An element in a <see cref="Infragistics.Documents.Excel.Charts.LegendEntries"/> object that describes how a
	/// series is represented in the legend in a worksheet chart.
	/// </summary>
	/// <remarks>
	/// <p class="body"><see cref="Infragistics.Documents.Excel.ExcelLibrary.CreateChart"/></p>
	/// </remarks>
    public class LegendEntry : ChartObject
    {
        #region Member Variables

        // IMPORTANT : These must stay sequential to match the ChangeInfo
        // indices set in the CreateChangeInfo method.
        private const int FontFillID	= 0;
        /// <summary>
        /// These IDs index _ChangeInfos directly, so NextID must stay one past the last ID, since
        /// it sizes the array.
        /// </summary>
        private const int IsDeletedID	= 1;
        private const int NextID		= 2;

        private WorkbookFontProxy	_font;
		private ChartFillBase		_fontFill;
		private bool				_isDeleted;
        
		#endregion Member Variables

        #region Constructor

        internal LegendEntry(IChartObject owner)
            : base(owner)
        {
        }

        #endregion Constructor

        #region Methods

		#region CreateFont

        /// <summary>
        /// Creates the font once and caches it. The chart's own workbook wins over wb, and with
        /// neither available the result is null and nothing is cached, so a later call can try
        /// again.
        /// </summary>
        internal override WorkbookFontProxy CreateFont(Workbook wb)
        {
            if (this._font != null)
                return this._font;

            Workbook workbook = this.Workbook;
            workbook = workbook != null ? workbook : wb;

            if (workbook == null)
                return null;

            this._font = this.GetWorkbookFont(workbook, true);

            return this._font;
        }

        #endregion CreateFont

		#region Delete

        /// <summary>
        /// Deletes a <see cref="LegendEntry"/>, so the legend entry row/column does not appear in the legend, but the
        /// series continues to appear in the chart. Identical to doing <see cref="IsDeleted"/> = true.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public void Delete()
        {
            this.IsDeleted = true;
        }

		#endregion Delete

		#region GetSeries

		/// <summary>
		/// Maps this entry to the series at the same index. Returns null, with index set to the
		/// position or -1, when the entry is detached, has no chart, or sits past the last series.
		/// </summary>
		internal Series GetSeries(out int index)
		{
			index = -1;

			LegendEntries		legendEntries = this.Owner as LegendEntries;
			WorksheetChart		chart = this.Chart;
			SeriesCollection	series = chart != null ? chart.SeriesCollection : null;

			if (series == null || legendEntries == null)
				return null;

			index = legendEntries.IndexOf(this);

			return (index < 0 || index >= series.Count) ? null : series[index];
		}

		#endregion GetSeries

		#region ShouldSerialize

        /// <summary>
        /// True when any property differs from its default: a font with settings, an explicit font
        /// fill, or the deleted flag.
        /// </summary>
        internal bool ShouldSerialize()
        {
			WorkbookFontProxy font = this._font;

			// font is copied from _font, so this branch is never taken.
			if (font == null && this._font != null)
				return true;

			if (font != null && font.ShouldSerialize())
				return true;

			if (this._fontFill != null)
				return true;

			if (this._isDeleted)
				return true;

			return false;
        }

        #endregion ShouldSerialize

        #region GetChangeInfo

        /// <summary>
        /// index must be one of the ID constants above; any other value throws
        /// IndexOutOfRangeException.
        /// </summary>
        internal override ChangeInfo GetChangeInfo(int index)
        {
            return _ChangeInfos[index];
        }

        #region CreateChangeInfo

        private static ChangeInfo CreateChangeInfo<TValue>(
            string name,
            ExcelChangeAction changeType,
            Func<LegendEntry, TValue> getter,
            Action<LegendEntry, TValue> setter,
            Action<LegendEntry, TValue> setterCore = null,
            bool isUndoable = true,
            WorksheetPermissions permissionsRequired = WorksheetPermissions.FormatCells)
        {
            return new ChangeInfo<LegendEntry, TValue>(
                name,
                changeType,
                getter,
                setter,
                setterCore,
                isUndoable,
                permissionsRequired);
        }

        #endregion CreateChangeInfo

        #region CreateChangeInfos

        /// <summary>
        /// Each slot is filled at its ID so generic code such as copy/paste and Export can read and
        /// write the properties by index.
        /// </summary>
        private static ChangeInfo[] CreateChangeInfos()
        {
            ChangeInfo[] changeInfos = new ChangeInfo[NextID];

            // NOTE : Set each of the items in the array to the information about that item. This
            // will enable the item to be copied and pasted and support operations that read/write
            // properties like Export().

            ChangeInfo.PopulateArray(changeInfos, FontFillID, CreateChangeInfo<ChartFillBase>(
                "FontFill",
                ExcelChangeAction.CumulativeStyle,
                delegate(LegendEntry d) { return d.FontFill; },
                delegate(LegendEntry d, ChartFillBase v) { d.FontFill = v; }));

            ChangeInfo.PopulateArray(changeInfos, IsDeletedID, CreateChangeInfo<bool>(
                "IsDeleted",
                ExcelChangeAction.CumulativeStyle,
                delegate(LegendEntry d) { return d.IsDeleted; },
                delegate(LegendEntry d, bool v) { d.IsDeleted = v; }));

            return changeInfos;
        }

        #endregion CreateChangeInfos

        #region Member Variables

        /// <summary>
        /// Declared after CreateChangeInfos but still runs in static initialization, before any
        /// GetChangeInfo call.
        /// </summary>
        private static readonly ChangeInfo[] _ChangeInfos = CreateChangeInfos();

        #endregion Member Variables

        #endregion GetChangeInfo

        #endregion Methods

        #region Properties

		#region Font

		/// <summary>
		/// Gets the <see cref="IWorkbookFont"/> that defines font formatting for this <see cref="LegendEntry"/>.
		/// </summary>
		public IWorkbookFont Font
        {
            // Reading Font creates the font as a side effect. After that, ShouldSerialize depends
            // on whether the font has settings.
            get 
			{
				this.CreateFont(this.Workbook);

				return this._font;
			}
		}

		#endregion Font

		#region FontResolved

		/// <summary>
		/// Merges this entry's font over the legend default font. Earlier array elements take
		/// priority, and a null element stands for "not set".
		/// </summary>
		internal IWorkbookFont FontResolved
		{
			get
			{
				Legend entries = this.Legend;
				IWorkbookFont legendFont = entries != null ? entries.DefaultFontResolved : null;
				IWorkbookFont[] fonts = new IWorkbookFont[] { this._font, legendFont };
				IWorkbookFont font = Utilities.MergeWorkbookFont(fonts, this.Workbook);

				return font;
			}
		}

		#endregion FontResolved

		#region FontColorResolved
	
		/// <summary>
		/// Dark1 is the last fallback when neither the entry nor the legend sets a color.
		/// </summary>
		internal WorkbookColorInfo FontColorResolved
		{
			get
			{
				// This accounts for defaults at the Legend and Excel (e.g. Black).
				return Utilities.ResolveFontColor(this.FontResolved, WorkbookThemeColorType.Dark1);
			}
		}

		#endregion FontColorResolved

		#region FontFill

		/// <summary>
		/// Gets or sets the <see cref="ChartFillBase"/> that defines the text fill for this <see cref="LegendEntry"/>.
		/// </summary>
		public ChartFillBase FontFill
		{
			get { return this._fontFill; }
			// The new fill is adopted before the old one is released, and VerifyOwner rejects a
			// fill that belongs to a different chart tree. Setting null only releases the old
			// fill.
			set
			{
				if (value != this._fontFill)
				{
                    if (value != null)
                    {
                        ChartObject.VerifyOwner(value.Owner, this.Owner);
                        value.Initialize(this);
                    }

					if (this._fontFill != null)
						this._fontFill.Initialize(null);

					this.SetProperty(FontFillID, ref this._fontFill, value);
				}
			}
		}

		#endregion FontFill

		#region FontFillResolved
	
		/// <summary>
		/// Lookup order: this entry's fill, then the legend default, then the chart's Dark1 solid
		/// fill. A detached entry gets a new Dark1 fill on every call.
		/// </summary>
		internal ChartFillBase FontFillResolved
		{
			get
			{
				ChartFillBase fill = this.FontFill;

				if (fill != null)
					return fill;

				Legend entries = this.Legend;

				if (entries != null && entries.DefaultFontFill != null)
					return entries.DefaultFontFill;

				// Always true here, because a non-null fill returned above.
				if (fill == null)
				{
					WorksheetChart chart = this.Chart;
					fill = chart != null ? chart.SolidFill_Dark1 : new ChartSolidFill(new WorkbookColorInfo(WorkbookThemeColorType.Dark1));
				}

                return fill;
			}
		}

		#endregion FontFillResolved

		#region IsDeleted

		/// <summary>
		/// Gets or sets a boolean value indicating whether this <see cref="LegendEntry"/> is deleted.
		/// </summary>
		public bool IsDeleted
		{
			get { return this._isDeleted; }
			set 
			{
				if (value != this._isDeleted)
					this.SetProperty(IsDeletedID, ref this._isDeleted, value);
			}
		}

		#endregion IsDeleted

		#region Legend

		/// <summary>
		/// Walks up two levels (entry, then list, then legend). Returns null when the entry is
		/// detached.
		/// </summary>
		internal Legend Legend
		{
			get 
			{
				LegendEntries entries = this.Owner as LegendEntries;

				return entries != null ? entries.Owner as Legend : null;
			}
		}

		#endregion Legend

		#endregion Properties
    }

	#endregion LegendEntry class
}
