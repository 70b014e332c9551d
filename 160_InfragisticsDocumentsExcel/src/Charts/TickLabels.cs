using Infragistics.Documents.Excel.Serialization;
using Infragistics.Documents.Excel.Serialization.OpenXml;

namespace Infragistics.Documents.Excel.Charts
{
	/// <summary>
	/// Options which control how the tick labels are displayed.
	/// </summary>
	public class TickLabels : ChartObject
	{
		#region Constants

		internal const TickLabelAlignment DefaultAlignment = TickLabelAlignment.Center;
		internal const bool DefaultMultiLevel = true;
		internal const bool DefaultNumberFormatLinked = true;
		internal const int DefaultOffset = 0;
		internal const ReadingOrder DefaultReadingOrder = ReadingOrder.Context;
		internal const double DefaultRotation = 0d;
		internal const TextDirection DefaultTextDirection = TextDirection.Horizontal;

		#endregion // Constants

		#region Member vars

		TickLabelAlignment	_alignment	= DefaultAlignment;
		ChartFillBase		_fill;
		IWorkbookFont		_font;
		/// <summary>
		/// Created on first use of FontResolved; never exposed, it only supplies the fallback
		/// values under the user font.
		/// </summary>
		WorkbookFontProxy	_fontUltimateDefaults;
		bool				_multiLevel = DefaultMultiLevel;
		string				_numberFormat;
		bool				_numberFormatLinked = DefaultNumberFormatLinked;
		/// <summary>
		/// Starts at 0 through the default for int rather than DefaultOffset; both are zero.
		/// </summary>
		int					_offset;
		ReadingOrder		_readingOrder = DefaultReadingOrder;
		double				_rotation;
		/// <summary>
		/// Starts at the enum default rather than DefaultTextDirection, which
		/// ShouldSerializeTextProperties compares against.
		/// </summary>
		TextDirection		_textDirection;

		#endregion // Member vars

		#region Constructor

		internal TickLabels(IChartObject owner) : base(owner)
		{
		}

		#endregion // Constructor

		#region Base class overrides

		#region GetChangeInfo

		internal override ChangeInfo GetChangeInfo(int index)
		{
			return _ChangeInfos[index];
		}

		#endregion // GetChangeInfo

		#endregion // Base class overrides

		#region Properties

		#region Alignment

		/// <summary>
		/// Gets/sets the alignment of the text in the labels.
		/// </summary>
		/// <seealso cref="Alignment"/>
		public TickLabelAlignment Alignment
		{
			get { return _alignment; }
			set
			{
				if (value != _alignment)
					this.SetEnumProperty(this, AlignmentID, ref _alignment, value);
			}
		}
		#endregion // Alignment

		#region Font

		/// <summary>
		/// Gets the <see cref="IWorkbookFont"/> which specifies the character properties for the tick label text.
		/// </summary>
		/// <seealso cref="IWorkbookFont"/>
		public IWorkbookFont Font
		{
			get
			{
				// Font is created on first read, so reading it on a detached object returns null
				// until a workbook is available.
				this.CreateFont(this.Workbook);
				return _font;
			}
		}

		internal override WorkbookFontProxy CreateFont(Workbook wb)
		{
			// Returns null if _font is an IWorkbookFont that is not a proxy.
			if (_font != null)
				return _font as WorkbookFontProxy;
			
			// The owning workbook wins over the one passed in; the argument is only a fallback for
			// objects not yet attached.
			Workbook workbook = this.Workbook != null ? this.Workbook : wb;
			if (workbook == null)
				return null;

			this._font = this.GetWorkbookFont(workbook, true);
			return _font as WorkbookFontProxy;
		}

		internal WorkbookColorInfo FontColorResolved
		{
			get { return Utilities.ResolveFontColor(_font, WorkbookThemeColorType.Dark1); }
		}

		internal IWorkbookFont FontResolved
		{
			get
			{
				Workbook workbook = this.Workbook;
				if (_fontUltimateDefaults == null)
				{
					_fontUltimateDefaults = this.GetWorkbookFont(workbook, false);
					// Font height is in twentieths of a point, so 9 * 20 = 180 means 9pt.
					_fontUltimateDefaults.Height = 9 * 20; // 9pt is the app-wide default
				}

				// The user font is listed first, so its set values override the defaults.
				return Utilities.MergeWorkbookFont(new IWorkbookFont[] { _font, _fontUltimateDefaults }, workbook);
			}
		}

		#endregion // Font

		#region Fill

		/// <summary>
		/// Gets/sets the fill used to paint background of the label text.
		/// </summary>
		/// <seealso cref="ChartShapePropertiesBase.Fill"/>
		public ChartFillBase Fill
		{
			get { return _fill; }
			set
			{
				if (value != _fill)
				{
					// A new fill is owner-checked and attached before the old one is detached, so
					// a failed check leaves the current fill in place.
					if (value != null)
					{
						VerifyOwner(value.Owner, this.Owner);
						value.Initialize(this);
					}

					if (_fill != null)
						_fill.Initialize(null);

					this.SetProperty(this, FillID, ref _fill, value, null);
				}
			}
		}

		internal ChartFillBase FillResolved
		{
			get
			{
				if (_fill != null)
					return _fill;

				WorksheetChart chart = this.Chart;
				// With no chart, a new empty fill is returned on each call.
				return chart != null ? chart.EmptyFill : new ChartEmptyFill();
			}
		}

		#endregion // Fill

		#region MultiLevel

		/// <summary>
		/// Gets/sets a boolean indicating whether multi-level category labels are allowed. This affects the ability of Excel to linewrap text in the tick label area if it cannot all fit on the same line.
		/// </summary>
		public bool MultiLevel
		{
			get { return _multiLevel; }
			set
			{
				if (value != _multiLevel)
					this.SetProperty(this, MultiLevelID, ref _multiLevel, value, null);
			}
		}
		#endregion // MultiLevel

		#region NumberFormat

		/// <summary>
		/// Gets/sets the number format to apply to the tick labels.
		/// </summary>
		public string NumberFormat
		{
			get { return _numberFormat; }
			set
			{
				if (value != _numberFormat)
					this.SetProperty(this, NumberFormatID, ref _numberFormat, value, null);
			}
		}
		#endregion // NumberFormat

		#region NumberFormatLinked

		/// <summary>
		/// Gets/sets a boolean that indicates on whether of not the number format should be linked to the number format used in the source spreadsheet.
		/// </summary>
		public bool NumberFormatLinked
		{
			get { return _numberFormatLinked; }
			set
			{
				if (value != _numberFormatLinked)
					this.SetProperty(this, NumberFormatLinkedID, ref _numberFormatLinked, value, null);
			}
		}
		#endregion // NumberFormatLinked

		#region Offset

		/// <summary>
		/// Gets/sets an offset value that indicates where the tick labels should be placed relative to the tick marks.
		/// </summary>
		public int Offset
		{
			get { return _offset; }
			set
			{
				if (value != _offset)
					this.SetProperty(this, OffsetID, ref _offset, value, null);
			}
		}

		#endregion // Offset

		#region ReadingOrder

		/// <summary>
		/// Gets/sets the reading order for the labels.
		/// </summary>
		public ReadingOrder ReadingOrder
		{
			get { return _readingOrder; }
			set
			{
                // Like the other setters this goes through SetEnumProperty, so the change raises a
                // change event and records an undo step under ReadingOrderID.
				if (value != _readingOrder)
					this.SetEnumProperty(this, ReadingOrderID, ref _readingOrder, value);
			}
		}
		#endregion // ReadingOrder

		#region Rotation

		/// <summary>
		/// Gets/sets the rotation of of the tick labels.
		/// </summary>
		public double Rotation
		{
			get { return _rotation; }
			set
			{
				if (value != _rotation)
					this.SetProperty(this, RotationID, ref _rotation, value, null);
			}
		}

		#endregion // Rotation

		#region TextDirection

		/// <summary>
		/// Gets/sets the <see cref="Charts.TextDirection"/> for the text in the labels.
		/// </summary>
		/// <seealso cref="TextDirection"/>
		public TextDirection TextDirection
		{
			get { return _textDirection; }
			set
			{
				if (value != _textDirection)
					this.SetEnumProperty(this, TextDirectionID, ref _textDirection, value);
			}
		}

		#endregion // TextDirection

		#endregion // Properties

		#region Methods

		#region ShouldSerializeTextProperties

		internal bool ShouldSerializeTextProperties()
		{
			// Only text-related settings are checked; fill, multi-level, number format and offset
			// are not part of this test.
			if (_alignment != DefaultAlignment)
				return true;

			WorkbookFontProxy proxy = _font as WorkbookFontProxy;
			if (proxy != null && proxy.ShouldSerialize())
				return true;

			if (_readingOrder != DefaultReadingOrder)
				return true;

			if (_rotation != DefaultRotation)
				return true;

			if (_textDirection != DefaultTextDirection)
				return true;

			return false;
		}

		#endregion // ShouldSerializeTextProperties

		#endregion // Methods

		#region ChangeInfos

		#region CreateChangeInfo

		private static ChangeInfo CreateChangeInfo<TValue>(
			string name,
			ExcelChangeAction changeType,
			System.Func<TickLabels, TValue> getter,
			System.Action<TickLabels, TValue> setter,
			System.Action<TickLabels, TValue> setterCore = null,
			bool isUndoable = true,
			WorksheetPermissions permissionsRequired = WorksheetPermissions.FormatCells)
		{
			// The false argument marks these property changes as non-transactional.
			return new ChangeInfo<TickLabels, TValue>(
				name,
				changeType,
				getter,
				setter,
				setterCore,
				isUndoable,
				permissionsRequired,
				false,
				null,
				null);
		}

		#endregion // CreateChangeInfo

		#region CreateChangeInfos

		private static ChangeInfo[] CreateChangeInfos()
		{
			// Sized by NextID, so every ID constant below must stay contiguous from zero or
			// PopulateArray will write out of range.
			ChangeInfo[] infos = new ChangeInfo[NextID];

			ChangeInfo.PopulateArray(infos, AlignmentID, CreateChangeInfo("Alignment", ExcelChangeAction.ChartModify, (d) => d.Alignment, (d, v) => d.Alignment = v));
			ChangeInfo.PopulateArray(infos, FillID, CreateChangeInfo("Fill", ExcelChangeAction.ChartModify, (d) => d.Fill, (d, v) => d.Fill = v));
			ChangeInfo.PopulateArray(infos, MultiLevelID, CreateChangeInfo("MultiLevel", ExcelChangeAction.ChartModify, (d) => d.MultiLevel, (d, v) => d.MultiLevel = v));
			ChangeInfo.PopulateArray(infos, NumberFormatID, CreateChangeInfo("NumberFormat", ExcelChangeAction.ChartModify, (d) => d.NumberFormat, (d, v) => d.NumberFormat = v));
			ChangeInfo.PopulateArray(infos, NumberFormatLinkedID, CreateChangeInfo("NumberFormatLinked", ExcelChangeAction.ChartModify, (d) => d.NumberFormatLinked, (d, v) => d.NumberFormatLinked = v));
			ChangeInfo.PopulateArray(infos, OffsetID, CreateChangeInfo("Offset", ExcelChangeAction.ChartModify, (d) => d.Offset, (d, v) => d.Offset = v));
			ChangeInfo.PopulateArray(infos, ReadingOrderID, CreateChangeInfo("ReadingOrder", ExcelChangeAction.ChartModify, (d) => d.ReadingOrder, (d, v) => d.ReadingOrder = v));
			ChangeInfo.PopulateArray(infos, RotationID, CreateChangeInfo("Rotation", ExcelChangeAction.ChartModify, (d) => d.Rotation, (d, v) => d.Rotation = v));
			ChangeInfo.PopulateArray(infos, TextDirectionID, CreateChangeInfo("TextDirection", ExcelChangeAction.ChartModify, (d) => d.TextDirection, (d, v) => d.TextDirection = v));

			return infos;
		}

		#endregion // CreateChangeInfos

		/// <summary>
		/// Declared after CreateChangeInfos but before the ID constants; constants are compile-time
		/// values, so the order of static initialization does not matter for them.
		/// </summary>
		private static readonly ChangeInfo[] _ChangeInfos = CreateChangeInfos();

		#endregion ChangeInfos

		#region Constants

		#region AlignmentID

		internal const int AlignmentID = 0;

		#endregion // AlignmentID

		#region FillID

		internal const int FillID = AlignmentID + 1;

		#endregion // FillID

		#region MultiLevelID

		internal const int MultiLevelID = FillID + 1;

		#endregion // MultiLevelID

		#region NumberFormatID

		internal const int NumberFormatID = MultiLevelID + 1;

		#endregion // NumberFormatID

		#region NumberFormatLinkedID

		internal const int NumberFormatLinkedID = NumberFormatID + 1;

		#endregion // NumberFormatLinkedID

		#region OffsetID

		internal const int OffsetID = NumberFormatLinkedID + 1;

		#endregion // OffsetID

		#region ReadingOrderID

		internal const int ReadingOrderID = OffsetID + 1;

		#endregion // ReadingOrderID

		#region RotationID

		internal const int RotationID = ReadingOrderID + 1;

		#endregion // RotationID

		#region TextDirectionID

		internal const int TextDirectionID = RotationID + 1;

		#endregion // TextDirectionID

		#region NextID

		/// <summary>
		/// One past the last ID; it sizes the change info array, so a new ID must come before it.
		/// </summary>
		internal const int NextID = TextDirectionID + 1;

		#endregion // NextID

		#endregion // Constants
	}
}
