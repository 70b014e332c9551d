namespace Infragistics.Documents.Excel
{
	using System;

	/// <summary>
	/// Represents the pane settings for a worksheet which has unfrozen panes.
	/// </summary>
	public class UnfrozenPaneSettings : PaneSettingsBase
	{
		#region Constants

		/// <summary>
		/// These are indexes into _ChangeInfos, which has NextID entries. A new property needs the
		/// next free index, and NextID must move up with it.
		/// </summary>
		private const int FirstColumnInLeftPaneID = 0;
		private const int FirstRowInTopPaneID = 1;
		private const int LeftPaneWidthID = 2;
		private const int TopPaneHeightID = 3;
		private const int NextID = 4;

		#endregion // Constants

		#region Static members

		#region CreateChangeInfo

		private static ChangeInfo CreateChangeInfo<TValue>(string name, 
			Func<UnfrozenPaneSettings, TValue> getter, 
			Action<UnfrozenPaneSettings, TValue> setter, 
			Action<UnfrozenPaneSettings, TValue> setterCore = null, 
			bool isUndoable = false, 
			WorksheetPermissions permissionsRequired = WorksheetPermissions.None)
		{
			return new ChangeInfo<UnfrozenPaneSettings, TValue>(name, ExcelChangeAction.DisplayOptions, getter, setter, setterCore, 
				isUndoable: isUndoable, permissionsRequired: permissionsRequired);
		}

		#endregion // CreateChangeInfo

		#region CreateChangeInfos

		private static ChangeInfo[] CreateChangeInfos()
		{
			ChangeInfo[] arr = new ChangeInfo[NextID];

			ChangeInfo.PopulateArray(arr, FirstColumnInLeftPaneID, 
				CreateChangeInfo<int>("FirstColumnInLeftPane", 
				(uPS) => uPS.FirstColumnInLeftPane, 
				(uPS, val) => uPS.FirstColumnInLeftPane = val));

			ChangeInfo.PopulateArray(arr, FirstRowInTopPaneID, 
				CreateChangeInfo<int>("FirstRowInTopPane", 
				(uPS) => uPS.FirstRowInTopPane, 
				(uPS, val) => uPS.FirstRowInTopPane = val));

			// Width and height pass SetWidthOrHeight as the core setter, so any change made
			// through them drops the cached zoom extents. The first column and first row have no
			// core setter and keep the cache.
			ChangeInfo.PopulateArray(arr, LeftPaneWidthID, 
				CreateChangeInfo<int>("LeftPaneWidth", 
				(uPS) => uPS.LeftPaneWidth, 
				(uPS, val) => uPS.LeftPaneWidth = val, 
				(uPS, val) => uPS.SetWidthOrHeight(ref uPS.leftPaneWidth, val)));

			ChangeInfo.PopulateArray(arr, TopPaneHeightID, 
				CreateChangeInfo<int>("TopPaneHeight", 
				(uPS) => uPS.TopPaneHeight, 
				(uPS, val) => uPS.TopPaneHeight = val, 
				(uPS, val) => uPS.SetWidthOrHeight(ref uPS.topPaneHeight, val)));

			return arr;
		}

		#endregion // CreateChangeInfos

		#region _ChangeInfos

		private static readonly ChangeInfo[] _ChangeInfos = CreateChangeInfos();

		#endregion // _ChangeInfos

		#endregion // Static members

		#region Member variables

		private int leftPaneWidth;	
		private int topPaneHeight;
		private int firstColumnInLeftPane;
		private int firstRowInTopPane;

		// A tuple containing the old zoom value, the left pane width value and the top pane height value.
		// Used to cache the initial values when zooming from the GUI.
		private Tuple<int, int, int> cachedZoomExtents;

		#endregion // Member variables

		#region Constructor

		internal UnfrozenPaneSettings(DisplayOptions displayOptions)
			: base(displayOptions)
		{
		}

		#endregion // Constructor

		#region Base class overrides

		#region CreateInstance

		internal override PaneSettingsBase CreateInstance()
		{
			return new UnfrozenPaneSettings(this.DisplayOptions);
		}

		#endregion // CreateInstance

		#region HasHorizontalSplit

		internal override bool HasHorizontalSplit
		{
			get
			{
				return (this.topPaneHeight > 0);
			}
		}

		#endregion // HasHorizontalSplit

		#region HasVerticalSplit

		internal override bool HasVerticalSplit
		{
			get
			{
				return (this.leftPaneWidth > 0);
			}
		}

		#endregion // HasVerticalSplit

		#region InitializeFrom

		internal override void InitializeFrom(PaneSettingsBase paneSettings)
		{
			base.InitializeFrom(paneSettings);

			// Throws InvalidCastException unless the source is also an UnfrozenPaneSettings.
			var sp = (UnfrozenPaneSettings)paneSettings;
			this.leftPaneWidth = sp.leftPaneWidth;
			this.topPaneHeight = sp.topPaneHeight;
			this.firstColumnInLeftPane = sp.firstColumnInLeftPane;
			this.firstRowInTopPane = sp.firstRowInTopPane;

			// Always clear the cachedZoomExtents and let it be recreated with the correct information.
			this.cachedZoomExtents = null;
		}

		#endregion // InitializeFrom

		#region OnCurrentFormatChanged

		internal override void OnCurrentFormatChanged()
		{
			// Runs when the format changes, for example from 2007 to 97-2003, where extents are
			// capped at 65535. The fields are clamped directly, so this bypasses the range check,
			// the change infos and the cache reset. It happens before the base handler runs.
			if (this.LeftPaneWidth > this.MaxExtent)
			{
				this.leftPaneWidth = this.MaxExtent;
			}

			if (this.TopPaneHeight > this.MaxExtent)
			{
				this.topPaneHeight = this.MaxExtent;
			}

			base.OnCurrentFormatChanged();
		}

		#endregion // OnCurrentFormatChanged

		#region ResetCore

		internal protected override void ResetCore()
		{
			base.ResetCore();

			this.leftPaneWidth = 0;
			this.topPaneHeight = 0;
			this.firstColumnInLeftPane = 0;
			this.firstRowInTopPane = 0;

			this.cachedZoomExtents = null;
		}

		#endregion // ResetCore

		#endregion // Base class overrides

		#region Public

		#region FirstColumnInLeftPane

		/// <summary>
		/// Gets and sets the index of the first visible column in each of the left panes.
		/// </summary>
		/// <remarks>
		/// <para class="body">
		/// <b>FirstColumnInLeftPane</b> indicates the column index of the first visible cell in all of the left panes 
		/// of the worksheet, the left pane is visible when the <see cref="LeftPaneWidth"/> is a value greater than 0.
		/// <p class="note"><b>Alert:</b> This value will only become set on a worksheet when it is actually saved 
		/// to a workbook.  Currently, it is serialized to the xls format.</p>
		/// </para>
		/// </remarks>
		/// <exception cref="ArgumentOutOfRangeException">
		/// <p class="body">The specified value is lower than <b>0</b> or greater than or equal to <b>255</b> while the worksheet is using the pre 2007 format.</p>
		/// <p class="body">OR</p>
		/// <p class="body"> The specified value is lower than <b>0</b> or greater than or equal to <b>16384</b> while the worksheet is using a 2007 format.</p>
		/// </exception>
		public int FirstColumnInLeftPane
		{
			get { return this.firstColumnInLeftPane; }
			set
			{
				// Assigning the current value returns early and is not validated.
				if (this.firstColumnInLeftPane != value)
				{
					Utilities.VerifyColumnIndex(this.DisplayOptions.Worksheet, value, "value");
					_ChangeInfos[FirstColumnInLeftPaneID].UpdateField(this, ref firstColumnInLeftPane, value);
				}
			}
		}

		#endregion FirstColumnInLeftPane

		#region FirstRowInTopPane

		/// <summary>
		/// Gets and sets the index of the first visible row in each of the top panes.
		/// </summary>
		/// <remarks>
		/// <para class="body"><b>FirstRowInTopPane</b> indicates the row index of the first visible cell in all of the top panes 
		/// of the worksheet, the top pane is visible when <see cref="TopPaneHeight"/> is a value greater than 0.
		/// <p class="note"><b>Alert:</b> This value will only become set on a worksheet when it is actually saved to a 
		/// workbook.  Currently, it is serialized to the xls format.</p>
		/// </para>
		/// </remarks>
		/// <exception cref="ArgumentOutOfRangeException">
		/// <p class="body">The specified value is lower than <b>0</b> or greater than or equal to <b>65536</b> while the worksheet is using the pre 2007 format.</p>
		/// <p class="body">OR</p>
		/// <p class="body"> The specified value is lower than <b>0</b> or greater than or equal to <b>1048576</b> while the worksheet is using a 2007 format.</p>
		/// </exception>
		/// <seealso cref="TopPaneHeight"/>
		public int FirstRowInTopPane
		{
			get { return this.firstRowInTopPane; }
			set
			{
				if (this.firstRowInTopPane != value)
				{
					Utilities.VerifyRowIndex(this.DisplayOptions.Worksheet, value, "value");
					_ChangeInfos[FirstRowInTopPaneID].UpdateField(this, ref firstRowInTopPane, value);
				}
			}
		}

		#endregion FirstRowInTopPane

		#region LeftPaneWidth

		/// <summary>
		/// Gets or sets the width of the left pane or panes. If this value is greater than 0, 
		/// all cells to the right of the current cell reference (as specified in the pane) 
		/// are shown.
		/// </summary>
		/// <remarks>
		/// <para class="body">
		/// This value specifies the width of each left pane when displayed in the host application in 
		/// 1/20th of a point.  A value of 0 indicates that no left pane exists in the current pane settings.
		/// <p class="note"><b>Alert:</b> This value will only become set on a worksheet when it is actually saved 
		/// to a workbook.  Currently, it is serialized to the xls format.</p>
		/// </para>
		/// </remarks>
		/// <exception cref="ArgumentOutOfRangeException">
		/// <p class="body">The specified value is lower than <b>0</b> or greater than <b>65535</b> while the worksheet is using the pre 2007 format.</p>
		/// </exception>
		public int LeftPaneWidth
		{
			get { return this.leftPaneWidth; }
			set
			{
				if (this.leftPaneWidth != value)
				{
					// The lower bound is always 0. The upper bound depends on the format, so the
					// same value can be valid in one format and rejected in another.
					int maxExtent = this.MaxExtent;
					if (value < 0 ||
						maxExtent < value)
					{
						throw Utilities.CreateArgumentOutOfRangeException("value", value,
							Utilities.GetString("LE_ArgumentOutOfRangeException_LeftPaneWidth",
							(ushort)0, maxExtent));
					}

					_ChangeInfos[LeftPaneWidthID].UpdateProperty(this, value);
				}
			}
		}

		#endregion LeftPaneWidth

		internal int MaxExtent
		{
			get
			{
				// A detached settings object with no sheet or workbook is treated as 97-2003, so
				// the 65535 cap applies to it.
				Sheet sheet = this.DisplayOptions != null ? this.DisplayOptions.Sheet : null;
				Workbook workbook = sheet != null ? sheet.Workbook : null;
				int maxExtent = GetMaxExtent(workbook != null ? workbook.CurrentFormat : WorkbookFormat.Excel97To2003);

				return maxExtent;
			}
		}

		

		private int GetMaxExtent(WorkbookFormat format)
		{
			// Only the 2003 format limits extents. Other formats allow any non-negative int.
			if (!Utilities.Is2003Format(format))
				return int.MaxValue;

			return 65535;
		}

		#region TopPaneHeight

		/// <summary>
		/// Gets or sets the height of the top pane or panes. If this value is greater than 0, all cells below 
		/// the current cell reference (as specified in the pane)
		/// </summary>
		/// <remarks>
		/// <para class="body">
		/// This value specifies the height of each top pane when displayed in the host application in 
		/// 1/20th of a point.  A value of 0 indicates that no top pane exists in the current pane settings.
		/// <p class="note"><b>Alert:</b> This value will only become set on a worksheet when it is actually saved 
		/// to a workbook.  Currently, it is serialized to the xls format.</p>
		/// </para>
		/// </remarks>
		/// <exception cref="ArgumentOutOfRangeException">
		/// <p class="body">The specified value is lower than <b>0</b> or greater than <b>65535</b> while the worksheet is using the pre 2007 format.</p>
		/// </exception>
		public int TopPaneHeight
		{
			get { return this.topPaneHeight; }
			set
			{
				if (this.topPaneHeight != value)
				{
					int maxExtent = this.MaxExtent;
					if (value < 0 ||
						maxExtent < value)
					{
						throw Utilities.CreateArgumentOutOfRangeException("value", value,
							Utilities.GetString("LE_ArgumentOutOfRangeException_TopPaneHeight",
							(ushort)0, maxExtent));
					}

					_ChangeInfos[TopPaneHeightID].UpdateProperty(this, value);
				}
			}
		}

		#endregion TopPaneHeight

		#endregion // Public

		#region Non-public

		#region SetWidthOrHeight

		/// <summary>
		/// Sets the cachedZoomExtents to null before setting the member value.
		/// </summary>
		/// <param name="member"></param>
		/// <param name="newValue"></param>
		private void SetWidthOrHeight(ref int member, int newValue)
		{
			// Any direct size change starts a new zoom baseline. Without this reset, the next zoom
			// would scale from stale values.
			this.cachedZoomExtents = null;
			member = newValue;
		}

		#endregion // SetWidthOrHeight

		internal override bool ShouldSerialize()
		{
			// Any non-zero extent or start cell, or anything the base class needs, means the pane
			// has to be written out.
			return 
				base.ShouldSerialize() ||

				// If the width/height/firstrow/firstcolumn is non-zero then we need to serialize the pane.
				//
				this.leftPaneWidth != 0 || this.topPaneHeight != 0 ||
				this.firstColumnInLeftPane != 0 || this.firstRowInTopPane != 0;
		}

		#region UpdateExtentsForZoomChange

		/// <summary>
		/// Updates the width and height of the panes in the UnfrozenPaneSettings in respect to the new zoom level.
		/// </summary>
		/// <param name="oldZoom">The old zoom level of the worksheet.</param>
		/// <param name="newZoom">The new zoom level of the worksheet.</param>
		/// <remarks>We need to manually compute the new values for the panes when we change the zoom level from the GUI.
		/// For doing this we have to first store the initial values for the panes when the worksheet is loaded.
		/// On consecutive zoom changes we need to calculate the new pane sizes with the following formula: <br />
		/// OldPaneValue / OldZoom * NewZoom</remarks>
		internal void UpdateExtentsForZoomChange(int oldZoom, int newZoom)
		{
			// Each zoom step is computed from the extents captured at the first zoom, not from the
			// last result. This stops rounding from adding up. Example: a width of 1001 at zoom
			// 100 goes to 330 at zoom 33 (330.33 rounded). Going back to 100 uses the cached 1001,
			// not 330 / 33 * 100 = 1000.
			int cachedOldZoom = oldZoom;			
			int cachedOldLeftPaneWidth = this.leftPaneWidth;
			int cachedOldTopPaneHeight = this.topPaneHeight;
			Tuple<int, int, int> zoomExtents = this.cachedZoomExtents;

			// Will be null when this is called for the first time.
			if (zoomExtents == null)
			{ 
				// The first call records the current zoom and extents as the baseline.
				zoomExtents = Tuple.Create(oldZoom, cachedOldLeftPaneWidth, cachedOldTopPaneHeight);
			}
			else // Otherwise use the cached values
			{ 
				cachedOldZoom = zoomExtents.Item1;
				cachedOldLeftPaneWidth = zoomExtents.Item2;
				cachedOldTopPaneHeight = zoomExtents.Item3;
			} 
			
			// Calculate the new height and clamp it.
			int newTopPaneHeight = 
				(int)Math.Min(65535d, MathUtilities.MidpointRoundingAwayFromZero((double)cachedOldTopPaneHeight / (double)cachedOldZoom * newZoom));

			int newLeftPaneWidth =
				(int)Math.Min(65535d, MathUtilities.MidpointRoundingAwayFromZero((double)cachedOldLeftPaneWidth / (double)cachedOldZoom * newZoom));

			// These setters go through SetWidthOrHeight, which clears cachedZoomExtents. That is
			// why the baseline is stored again only after both assignments.
			this.TopPaneHeight = newTopPaneHeight;
			this.LeftPaneWidth = newLeftPaneWidth;
			
			// Restore the cached values
			this.cachedZoomExtents = zoomExtents;
			
		}

		#endregion // UpdateExtentsForZoomChange

		#endregion // Non-public
	}
}
