/*
 * Holds the window-level display settings of a workbook: how objects show, which scroll bars and
 * sheet tabs appear, the tab bar width and the selected sheet. Each public setter validates its
 * value, then routes the field change through a shared static table of ChangeInfo entries indexed
 * by the private ID constants. Reading SelectedSheet first runs VerifySelectedSheet, which moves
 * the selection off a sheet that is no longer visible. Subclasses supply the per-sheet display
 * options, decide whether a null selection is allowed and define how the selection is reset.
 */
namespace Infragistics.Documents.Excel
{
	using System;
	using Shared;
	using System.ComponentModel;

	/// <summary>
	/// Represents options that control how a window displays information.
	/// </summary>
	public abstract class WindowOptions : IChangeInfoContext,
		IWorkbookProvider, ISheetProvider, INotifyPropertyChanged, IRaisePropChangeEvent
	{
		#region Member Variables

		/// <summary>
		/// Default tab bar width in thousandths of the pane width, so 600 gives the tabs 60% of it;
		/// Reset restores this value.
		/// </summary>
		internal const int defaultTabBarWidth = 600;

		/// <summary>
		/// Slot indexes into _ChangeInfos; NextID is one past the last slot and sizes that array,
		/// so a new setting needs an ID before NextID and a matching entry in CreateChangeInfos.
		/// </summary>
		private const int ResetID = 0;
		private const int ObjectDisplayStyleID = 1;
		private const int ScrollBarsID = 2;
		private const int SelectedSheetID = 3;
		private const int TabBarVisibleID = 4;
		private const int TabBarWidthID = 5;
		private const int NextID = 6;

		private Workbook workbook;
		private ObjectDisplayStyle objectDisplayStyle;
		/// <summary>
		/// These initialisers match what Reset assigns, except that objectDisplayStyle starts at
		/// the enum's default value here and Reset sets ShowAll; selectedSheet starts null.
		/// </summary>
		private ScrollBars scrollBars = ScrollBars.Both;
		private Sheet selectedSheet;
		private bool tabBarVisible = true;
		private int tabBarWidth = defaultTabBarWidth;

		#endregion //Member Variables

		#region Constructors

		/// <summary>
		/// Only stores the owning workbook; the selected sheet stays null until it is set, copied
		/// by InitializeFrom or assigned by Reset.
		/// </summary>
		internal WindowOptions(Workbook workbook)
		{
			this.workbook = workbook;
		} 

		#endregion //Constructors

		#region Properties

		/// <summary>
		/// Represents how objects (embedded charts, pictures, and buttons) are displayed.
		/// </summary>
		public ObjectDisplayStyle ObjectDisplayStyle
		{
			get { return this.objectDisplayStyle; }
			set
			{
				// The equality test comes before validation, so assigning the current value does
				// nothing and never reaches the change entry.
				if (this.objectDisplayStyle != value)
				{
					// Rejects a value that is not a declared enum member, such as a cast integer
					// with no matching name, before any state changes.
					if (false == Enum.IsDefined( typeof( ObjectDisplayStyle ), value ))
						throw new InvalidEnumArgumentException("value", (int)value, typeof(ObjectDisplayStyle));

					// The field is passed by reference to the ObjectDisplayStyle entry of the
					// shared table instead of being assigned here.
					_ChangeInfos[ObjectDisplayStyleID].UpdateField<WindowOptions, ObjectDisplayStyle>( this, ref this.objectDisplayStyle, value, false );
				}
			}
		}

		/// <summary>
		/// Controls whether or not any scroll bars are visible.
		/// </summary>
		public ScrollBars ScrollBars
		{
			get { return this.scrollBars; }
			set
			{
				if (this.scrollBars != value)
				{
					if (false == Enum.IsDefined( typeof( ScrollBars ), value ))
						throw new InvalidEnumArgumentException("value", (int)value, typeof(ScrollBars));

					_ChangeInfos[ScrollBarsID].UpdateField<WindowOptions, ScrollBars>( this, ref this.scrollBars, value, false );
				}
			}
		}

		/// <summary>
		/// Returns or sets the selected sheet
		/// </summary>
		public Sheet SelectedSheet
		{
			get
			{
				// May replace a hidden sheet with a nearby visible one before returning, so two
				// reads can differ if visibility changed between them.
				VerifySelectedSheet();
				return this.selectedSheet;
			}
			set
			{
				this.SetSelectedSheet( value, true );
			}
		}

		/// <summary>
		/// Returns the raw field without running VerifySelectedSheet, so it can still yield a
		/// hidden or removed sheet.
		/// </summary>
		internal Sheet SelectedSheetInternal
		{
			get { return this.selectedSheet; }
		}

		/// <summary>
		/// Returns or sets the selected worksheet object.
		/// </summary>
		public Worksheet SelectedWorksheet
		{
			get
			{
				// If the selected sheet is not a Worksheet, this returns null even though
				// SelectedSheet is not null.
				return this.SelectedSheet as Worksheet;
			}
			set
			{
				// Goes through SelectedSheet, so the same checks apply and the existing selection
				// is cleared via ResetSelection.
				this.SelectedSheet = value;
			}
		}

		/// <summary>
		/// Gets/sets if the - sheet - tabs should be visible
		/// </summary>
		public bool TabBarVisible
		{
			get
			{
				return this.tabBarVisible;
			}
			set
			{
				if ( value != this.tabBarVisible )
				{
					_ChangeInfos[TabBarVisibleID].UpdateField<WindowOptions, bool>( this, ref this.tabBarVisible, value, false );
				}
			}
		}

		/// <summary>
		/// Gets/sets the width of the sheet tabs
		/// </summary>
		/// <remarks>
		/// <p class="body">
		/// Specifies the width of the tab bar in 1/1000 of the available width of the pane. Valid range is 0 (no 
		/// tab bar visible) to 1000 (the tab bar has the full width of the pane) inclusive
		/// </p>
		/// </remarks>
		public int TabBarWidth
		{
			get
			{
				return this.tabBarWidth;
			}
			set
			{
				if ( value != this.tabBarWidth )
				{
					// Both ends are allowed: 0 and 1000 pass, while -1 or 1001 throw before the
					// change entry is touched.
					if (value < 0 || value > 1000)
						throw Utilities.CreateArgumentOutOfRangeException("value", value, Utilities.GetString("LE_ArgumentOutOfRangeException_TabBarWidth"));

					_ChangeInfos[TabBarWidthID].UpdateField<WindowOptions, int>( this, ref this.tabBarWidth, value, false );
				}
			}
		}

		internal Workbook Workbook
		{
			get
			{
				return this.workbook;
			}
		}

		Workbook IWorkbookProvider.Workbook
		{
			get
			{
				return this.Workbook;
			}
		}

		Sheet ISheetProvider.Sheet
		{
			get
			{
				// Returns null: these options belong to the workbook, so no single sheet is
				// reported.
				return null;
			}
		}

		object IChangeInfoContext.Source
		{
			get { return this; }
		}

		#endregion //Properties

		#region Methods

		#region CreateChangeInfo

		/// <summary>
		/// Wraps a getter and setter into a ChangeInfo tagged with ExcelChangeAction.WindowOptions;
		/// every call in this class leaves setterCore null, isUndoable false and permissions at
		/// None.
		/// </summary>
		private static ChangeInfo CreateChangeInfo<TValue>(
			string name,
			System.Func<WindowOptions, TValue> getter,
			System.Action<WindowOptions, TValue> setter,
			System.Action<WindowOptions, TValue> setterCore = null,
			bool isUndoable = false,
			WorksheetPermissions permissionsRequired = WorksheetPermissions.None )
		{
			return new ChangeInfo<WindowOptions, TValue>(
				name,
				ExcelChangeAction.WindowOptions,
				getter, setter, setterCore,
				isUndoable,
				permissionsRequired );
		}


		private static ChangeInfo[] CreateChangeInfos()
		{
			// Sized by NextID, which is 6, so slots 0 to 5 each receive one entry below.
			ChangeInfo[] changeInfos = new ChangeInfo[NextID];
			// The Reset entry reads back the options object itself and its setter does nothing;
			// Reset uses it only to call OnChange.
			ChangeInfo.PopulateArray(
				changeInfos,
				ResetID,
				WindowOptions.CreateChangeInfo<WindowOptions>(
				"Reset",
				delegate( WindowOptions d )
				{
					return d;
				},
				delegate( WindowOptions d, WindowOptions v ) { }
			) );
			ChangeInfo.PopulateArray(
				changeInfos,
				ObjectDisplayStyleID,
				WindowOptions.CreateChangeInfo<ObjectDisplayStyle>(
				"ObjectDisplayStyle",
				delegate( WindowOptions d )
				{
					return d.ObjectDisplayStyle;
				},
				delegate( WindowOptions d, ObjectDisplayStyle v )
				{
					d.ObjectDisplayStyle = v;
				}
			) );
			ChangeInfo.PopulateArray(
				changeInfos,
				ScrollBarsID,
				WindowOptions.CreateChangeInfo<ScrollBars>(
				"ScrollBars",
				delegate( WindowOptions d )
				{
					return d.ScrollBars;
				},
				delegate( WindowOptions d, ScrollBars v )
				{
					d.ScrollBars = v;
				}
			) );
			// The setters in these entries assign through the public properties, so replaying a
			// change runs the same validation; for SelectedSheet that means SetSelectedSheet with
			// clearing on.
			ChangeInfo.PopulateArray(
				changeInfos,
				SelectedSheetID,
				WindowOptions.CreateChangeInfo<Sheet>(
				"SelectedSheet",
				delegate( WindowOptions d )
				{
					return d.SelectedSheet;
				},
				delegate( WindowOptions d, Sheet v )
				{
					d.SelectedSheet = v;
				}
			) );
			ChangeInfo.PopulateArray(
				changeInfos,
				TabBarVisibleID,
				WindowOptions.CreateChangeInfo<bool>(
				"TabBarVisible",
				delegate( WindowOptions d )
				{
					return d.TabBarVisible;
				},
				delegate( WindowOptions d, bool v )
				{
					d.TabBarVisible = v;
				}
			) );
			ChangeInfo.PopulateArray(
				changeInfos,
				TabBarWidthID,
				WindowOptions.CreateChangeInfo<int>(
				"TabBarWidth",
				delegate( WindowOptions d )
				{
					return d.TabBarWidth;
				},
				delegate( WindowOptions d, int v )
				{
					d.TabBarWidth = v;
				}
			) );
			return changeInfos;
		}

		#endregion //CreateChangeInfo

		/// <summary>
		/// Built once for the type and shared by every instance; each delegate receives the
		/// instance it acts on as its first argument.
		/// </summary>
		private static readonly ChangeInfo[] _ChangeInfos = WindowOptions.CreateChangeInfos();




		#region RaisePropertyChanged


		private void RaisePropertyChanged(string propname)
		{
			// With no handlers attached nothing is raised, including the extra SelectedWorksheet
			// notice.
			if (this.PropertyChanged != null)
			{
				// Raises SelectedWorksheet through a recursive call before SelectedSheet itself,
				// so listeners see the two events in that order; the recursion stops because the
				// second name differs.
				if (propname == "SelectedSheet")
				{
					// Raise both SelectedSheet and SelectedWorksheet
					this.RaisePropertyChanged("SelectedWorksheet");
				}

				this.PropertyChanged(this, new PropertyChangedEventArgs(propname));
			}
		}

		#endregion //RaisePropertyChanged

		#region VerifySelectedSheet

		/// <summary>
		/// Leaves a null selection, a visible one or one without display options alone; otherwise
		/// the nearest visible sheet after it wins, then the nearest before it. For sheets 0 to 4
		/// with sheet 2 hidden, it checks 3 and 4, then 1 and 0. It writes the field directly, so
		/// neither the change table nor OnSelectedChanged is involved.
		/// </summary>
		private void VerifySelectedSheet()
		{
            // If the sheet isn't being shown, select the nearest visible sheet instead.
            //
            if (this.selectedSheet == null)
                return;

	        DisplayOptionsBase displayOptions = this.GetDisplayOptionsForSheet( this.selectedSheet );
			if ( displayOptions == null || displayOptions.Visibility == WorksheetVisibility.Visible )
				return;

            // A negative index is treated as a sheet no longer in the workbook; if no sheets
            // remain, the selection becomes null.
            int sheetIndex = selectedSheet.SheetIndex;
            
            // If the sheet is no longer in the workbook and there are no sheets,
            // clear the selected sheet
            if (sheetIndex < 0 && this.workbook.Sheets.Count == 0)
	        {
	            this.selectedSheet = null;
	            return;
	        }

			// With sheetIndex at -1 this loop starts at 0 and scans every sheet, and the backward
			// loop then does nothing.
			for ( int i = sheetIndex + 1; i < this.workbook.Sheets.Count; i++ )
	        {
	            Sheet sheet = this.workbook.Sheets[i];
	            displayOptions = this.GetDisplayOptionsForSheet( sheet );
				if ( displayOptions.Visibility == WorksheetVisibility.Visible )
	            {
	                this.selectedSheet = sheet;
	                return;
	            }
	        }

			// If neither loop finds a visible sheet, the hidden selection is kept as it is.
			for ( int i = sheetIndex - 1; i >= 0; i-- )
	        {
	            Sheet sheet = this.workbook.Sheets[i];
	            displayOptions = this.GetDisplayOptionsForSheet( sheet );
				if ( displayOptions.Visibility == WorksheetVisibility.Visible )
	            {
	                this.selectedSheet = sheet;
	                return;
	            }
	        }
		}

		#endregion //VerifySelectedSheet

		/// <summary>
		/// Can return null; callers here treat null as having no visibility restriction.
		/// </summary>
		internal abstract DisplayOptionsBase GetDisplayOptionsForSheet( Sheet sheet );

		/// <summary>
		/// Copies the four plain settings straight into the fields, bypassing validation and the
		/// change table. The selected sheet is copied only when allowed and set in the source,
		/// followed by ResetSelection; otherwise the current selection stays.
		/// </summary>
		internal void InitializeFrom( WindowOptions windowOptions, bool canCopySelectedWorksheet )
		{
			this.objectDisplayStyle = windowOptions.objectDisplayStyle;
			this.scrollBars = windowOptions.scrollBars;
			this.tabBarVisible = windowOptions.tabBarVisible;
			this.tabBarWidth = windowOptions.tabBarWidth;

			if ( canCopySelectedWorksheet && windowOptions.selectedSheet != null )
			{
				this.selectedSheet = windowOptions.selectedSheet;
				this.ResetSelection();
			}
		}

		/// <summary>
		/// Decides whether SetSelectedSheet accepts null and whether Reset clears the selection or
		/// picks the first sheet.
		/// </summary>
		internal abstract bool AllowNullSelectedSheet { get; }

		

		#region Reset

		/// <summary>
		/// Resets all window options to their default value.
		/// </summary>
		public virtual void Reset()
		{
			// Fields are assigned directly, so the per-property entries see no changes; the single
			// OnChange call on the Reset entry at the end, with this instance for every argument,
			// covers all of them.
			this.objectDisplayStyle = ObjectDisplayStyle.ShowAll;
			this.scrollBars = ScrollBars.Both;
			this.tabBarVisible = true;
            this.tabBarWidth = WindowOptions.defaultTabBarWidth;

			// When null is not allowed, the first sheet in the workbook becomes selected, whatever
			// its visibility.
			if ( this.AllowNullSelectedSheet )
				this.selectedSheet = null;
			else
				this.selectedSheet = this.workbook.Sheets[0];

			((ChangeInfo<WindowOptions, WindowOptions>)_ChangeInfos[ResetID]).OnChange( this, this, this );
		}

		/// <summary>
		/// The base version does nothing; an override runs after SetSelectedSheet changes the
		/// selection with clearing on, and after InitializeFrom copies a selected sheet.
		/// </summary>
		internal virtual void ResetSelection()
		{
		}

		#endregion //Reset

		#region SetSelectedSheet
		/// <summary>
		/// Changes the selection only when the value differs, and checks everything first, so a
		/// thrown exception leaves the old selection in place.
		/// </summary>
		internal void SetSelectedSheet( Sheet value, bool clearExistingSelection )
		{
			if ( this.selectedSheet != value )
			{
				if ( value == null && false == this.AllowNullSelectedSheet )
					throw new ArgumentNullException("value", Utilities.GetString("LE_ArgumentNullException_SelectedWorksheet"));

				if ( value != null )
				{
					// A sheet from another workbook is refused even if it is visible.
					if ( value.Workbook != this.workbook )
						throw new ArgumentException(Utilities.GetString("LE_ArgumentException_SelectedWorksheetFromOtherWorkbook"), "value");

					DisplayOptionsBase displayOptions = this.GetDisplayOptionsForSheet( value );

					// Null display options skip the hidden check, so such a sheet can still be
					// selected.
					if ( displayOptions != null && displayOptions.Visibility != WorksheetVisibility.Visible )
						throw new InvalidOperationException(Utilities.GetString("LE_InvalidOperationException_HiddenWorksheetCannotBeSelected"));
				}

				// Kept so both the sheet losing and the sheet gaining the selection get
				// OnSelectedChanged, the old one first.
				Sheet oldSelectedSheet = this.selectedSheet;

				_ChangeInfos[SelectedSheetID].UpdateField<WindowOptions, Sheet>( this, ref this.selectedSheet, value, false );

				if ( oldSelectedSheet != null )
					oldSelectedSheet.OnSelectedChanged();

                // Reads the field after the update, so when the new value is null only the old
                // sheet is notified.
                if (this.selectedSheet != null)
                {
                    this.selectedSheet.OnSelectedChanged(); 
                }

				// The SelectedSheet setter passes true; passing false changes the sheet without
				// calling ResetSelection.
				if ( clearExistingSelection )
					this.ResetSelection();
			}
		}
		#endregion //SetSelectedSheet

		#endregion //Methods

		#region Events

		#region IRaisePropChangeEvent Members

		/// <summary>
		/// Forwards to the private raiser, so the SelectedSheet special case also applies to calls
		/// made through this interface.
		/// </summary>
		void IRaisePropChangeEvent.RaisePropertyChanged(string property)
		{
			this.RaisePropertyChanged(property);
		}
		#endregion //IRaisePropChangeEvent Members

		#region INotifyPropertyChanged Members

		/// <summary>
		/// See <see cref="INotifyPropertyChanged.PropertyChanged"/>
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		#endregion

		#endregion //Events
	}
}
