/*
 * Holds the visibility setting shared by sheet display options and sends each change through a
 * static table of ChangeInfo entries so that edits can be recorded. Setting Visibility validates
 * the value, writes it through the Visibility entry, then notifies the owning sheet. Reset
 * snapshots the current state, opens an undo block, restores defaults through ResetCore and
 * records the snapshot, which UndoReset later copies back. Derived classes supply CreateInstance
 * and IsSheetOptions, which Clone and the sheet notification rely on.
 */
using System;
using System.ComponentModel;

namespace Infragistics.Documents.Excel
{
	/// <summary>
	/// Base abstract class for display options in a <see cref="Sheet"/>.
	/// </summary>
	/// <seealso cref="Infragistics.Documents.Excel.DisplayOptionsBase" />
	public abstract class DisplayOptionsBase : IChangeInfoContext, IWorkbookProvider, ISheetProvider, INotifyPropertyChanged, IRaisePropChangeEvent
	{

        #region Member Variables

        /// <summary>
        /// Indexes into _ChangeInfos; NextID sizes that array, so any new entry needs its own ID
        /// below a raised NextID.
        /// </summary>
        private const int ResetID = 0;
        private const int VisibilityID = 1;
        private const int NextID = 2;

        /// <summary>
        /// Built once and shared by every instance; each slot holds the entry for the matching ID.
        /// </summary>
        private static readonly ChangeInfo[] _ChangeInfos = CreateChangeInfos();

        private Sheet _sheet;

        private WorksheetVisibility _visibility;

        #endregion //Member Variables

        /// <summary>
        /// Returns a fresh object of the concrete subtype, which Clone then fills, so clones keep
        /// the caller's type.
        /// </summary>
        internal abstract DisplayOptionsBase CreateInstance();

        #region Constructor

        internal DisplayOptionsBase(Sheet sheet)
        {
            _sheet = sheet;
        }
		#endregion //Constructor

		#region Public Properties

		#region Visibility

		/// <summary>
		/// Gets or sets the visibility for the <see cref="Sheet"/>.
		/// </summary>
		/// <exception cref="System.ComponentModel.InvalidEnumArgumentException">
		/// The specified value is not a valid <see cref="WorksheetVisibility"/> enumeration.
		/// </exception>
		/// <value>
		/// One of the <see cref="WorksheetVisibility"/> enumeration values; 
		/// <see cref="WorksheetVisibility.Visible"/> if unspecified.
		/// </value>
		public WorksheetVisibility Visibility
		{
			get { return _visibility; }
			set
			{
				// An equal value returns at once, so no change is recorded and no notification
				// fires.
				if (_visibility != value)
				{
					if (false == Enum.IsDefined(typeof(WorksheetVisibility), value))
						throw new InvalidEnumArgumentException("value", (int)value, typeof(WorksheetVisibility));

					// Captured before UpdateField overwrites the field, so the notification
					// receives both the old and new values.
					WorksheetVisibility oldValue = _visibility;
					_ChangeInfos[VisibilityID].UpdateField(this, ref _visibility, value, false);
					OnVisibilityChanged(oldValue, value);
				}
			}
		}
		#endregion //Visibility
		#endregion //Public Properties

		#region Methods

		#region Reset method

		/// <summary>
		/// Resets the display options back to their default state.
		/// </summary>
		public void Reset()
		{
			// Make a copy in order in order to build the undo action
			DisplayOptionsBase old = this.Clone();

			ChangeInfo<DisplayOptionsBase, DisplayOptionsBase> ci = (ChangeInfo<DisplayOptionsBase, DisplayOptionsBase>)_ChangeInfos[ResetID];
			// The returned block may be null; the closing OnAfterChange call below is skipped in
			// that case.
			object undoBlock = ci.OnBeforeChange(this.Sheet.Workbook, this.Sheet, ci.Name);

			// Runs after the snapshot, so old still holds the pre-reset values for the recorded
			// change.
			this.ResetCore();

			// Save the undo
			ci.OnChange(this, old, this);
			if (undoBlock != null)
				ci.OnAfterChange(this.Sheet.Workbook, undoBlock);
		}

		/// <summary>
		/// Resets the specific display options back to their default state.
		/// </summary>
		protected virtual void ResetCore()
		{
			WorksheetVisibility oldVisibility = _visibility;
			_visibility = WorksheetVisibility.Visible;
			if (oldVisibility != _visibility)
				this.OnVisibilityChanged(oldVisibility, _visibility);

			// Tab color lives on the sheet itself and is cleared only for sheet-level options.
			if (this.IsSheetOptions)
				this.Sheet.TabColorInfo = null;
		}


		#endregion //Reset method

		#region Clone method

		/// <summary>
		/// Derived InitializeFrom overrides can copy their own fields onto the new instance.
		/// </summary>
		internal DisplayOptionsBase Clone()
		{
			DisplayOptionsBase newOptions = CreateInstance();
			newOptions.InitializeFrom(this);
			return newOptions;
		}

		internal virtual void InitializeFrom(DisplayOptionsBase displayOptionsInternal)
		{
			// Writes the field directly rather than through the setter, so no change entry is
			// recorded here, but the visibility notification still fires when the value differs.
			WorksheetVisibility oldVisibility = _visibility;
			_visibility = displayOptionsInternal.Visibility;

			if (oldVisibility != this.Visibility)
				this.OnVisibilityChanged(oldVisibility, this.Visibility);
		}
		#endregion //Clone method

		#region IsSheetOptions Property
		internal abstract bool IsSheetOptions { get; }
		#endregion //IsSheetOptions Property

		#region OnCurrentFormatChanged method

		internal virtual void OnCurrentFormatChanged()
		{
		}


		#endregion //OnCurrentFormatChanged method

		#region OnVisibilityChanged method

		/// <summary>
		/// Forwards to the sheet only when one is attached and these options belong to it.
		/// </summary>
		internal virtual void OnVisibilityChanged(WorksheetVisibility oldValue, WorksheetVisibility newValue)
		{
			if (_sheet != null && this.IsSheetOptions)
				_sheet.OnVisibilityChanged(oldValue, newValue);
		}
		#endregion //OnVisibilityChanged method

		#region UndoReset method

		/// <summary>
		/// Setter of the Reset entry: snapshots the current state, restores oldOptions, then
		/// records that restore so it can in turn be reversed.
		/// </summary>
		internal void UndoReset(DisplayOptionsBase oldOptions)
		{
			DisplayOptionsBase oldClone = this.Clone();

			this.InitializeFrom(oldOptions);

			((ChangeInfo<DisplayOptionsBase, DisplayOptionsBase>)_ChangeInfos[ResetID]).OnChange(this, oldClone, this);
		}
		#endregion // UndoReset method

		#region VerifyFolatLimits method

		internal virtual void VerifyFormatLimits(FormatLimitErrors limitErrors, WorkbookFormat testFormat)
		{
		}
		#endregion //VerifyFolatLimits method
		#endregion //Methods

		#region Static Functions
		#region CreateChangeInfo
		/// <summary>
		/// Every entry uses the DisplayOptions change action and is non-undoable unless isUndoable
		/// is passed.
		/// </summary>
		private static ChangeInfo CreateChangeInfo<TValue>(
			string name,
			Func<DisplayOptionsBase, TValue> getter,
			Action<DisplayOptionsBase, TValue> setter,
			Action<DisplayOptionsBase, TValue> setterCore = null,
			bool isUndoable = false,
			WorksheetPermissions permissionsRequired = WorksheetPermissions.None)
		{
			return new ChangeInfo<DisplayOptionsBase, TValue>(
				name,
				ExcelChangeAction.DisplayOptions,
				getter,
				setter,
				setterCore,
				isUndoable,
				permissionsRequired,
				false,
				null,
				null);
		}
		#endregion //CreateChangeInfo

		#region CreateChangeInfos
		private static ChangeInfo[] CreateChangeInfos()
		{
			ChangeInfo[] changeInfos = new ChangeInfo[NextID];

			// The getter returns the options object itself, and the setter restores a stored
			// snapshot through UndoReset.
			ChangeInfo.PopulateArray(changeInfos, ResetID, CreateChangeInfo<DisplayOptionsBase>(
				"Reset",
				(d) => { return d; },
				(d, v) => d.UndoReset(v),
				isUndoable: true));

			ChangeInfo.PopulateArray(changeInfos, VisibilityID, CreateChangeInfo<WorksheetVisibility>(
				"Visibility",
				(d) => { return d.Visibility; },
				(d, v) => d.Visibility = v));

			return changeInfos;
		}
		#endregion //CreateChangeInfos
		#endregion //Static Functions

		#region Interfaces
		#region IWorkbookProvider
		Workbook IWorkbookProvider.Workbook
		{
			get
			{
				Sheet sheet = this.Sheet;
				// Yields null when the options have no sheet.
				return sheet == null ? null : sheet.Workbook;
			}
		}
		#endregion //IWorkbookProvider

		#region ISheetProvider
		Sheet ISheetProvider.Sheet { get { return this.Sheet; } }
		#endregion //ISheetProvider

		#region IChangeInfoContext
		object IChangeInfoContext.Source { get { return this; } }
		#endregion //IChangeInfoContext

		#endregion //Interfaces

		#region INotifyPropertyChanged
		/// <summary>
		/// Occurs when a property value changes.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		private void RaisePropertyChanged(string propname)
		{
			// Copied to a local so the handler list cannot change between the null check and the
			// call.
			var pc = PropertyChanged;

			if (pc != null)
				pc(this, new PropertyChangedEventArgs(propname));
		}
		void IRaisePropChangeEvent.RaisePropertyChanged(string property)
		{
			this.RaisePropertyChanged(property);
		}

		#endregion //INotifyPropertyChanged

		internal Sheet Sheet
		{
			get { return _sheet; }
		}
	}
}
