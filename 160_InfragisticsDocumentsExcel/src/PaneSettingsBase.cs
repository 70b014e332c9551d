using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Infragistics.Documents.Excel.Serialization;
namespace Infragistics.Documents.Excel
{
#pragma warning disable 1584,1711,1572,1581,1580

	/// <summary> 
	/// The base class of <see cref="FrozenPaneSettings"/> and <see cref="SplitPaneSettings"/> classes
	/// </summary>
	public abstract class PaneSettingsBase : IChangeInfoContext, IWorkbookProvider, ISheetProvider, INotifyPropertyChanged, IRaisePropChangeEvent
	{
		#region Private Members

		private DisplayOptions displayOptions;

		#region First Column In Right Pane

		private int firstColumnInRightPane = 0;

		#endregion // First Column In Right Pane

		#region First Row In Bottom Pane

		private int firstRowInBottomPane = 0;

		#endregion // First Row In Bottom Pane

		private const int ResetID = 0;

		#region ChangeInfo

		private const int FirstColumnInRightPaneID = 1;
		private const int FirstRowInBottomPaneID = 2;

		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "There are several Change objects that all cause this warning.")]
		private const int NextID = 3;

		/// <summary>
		/// Each entry sits at the index given by its ID constant. A new tracked property needs an
		/// ID below NextID, and NextID must be raised to keep the array large enough.
		/// </summary>
		private static readonly ChangeInfo[] _ChangeInfos = CreateChangeInfos();

		private static ChangeInfo CreateChangeInfo<TValue>(
			string name,
			Func<PaneSettingsBase, TValue> getter,
			Action<PaneSettingsBase, TValue> setter,
			Action<PaneSettingsBase, TValue> setterCore = null,
			bool isUndoable = false,
			WorksheetPermissions permissionsRequired = WorksheetPermissions.None)
		{
			// Every entry is reported under the DisplayOptions change action, whatever property it
			// tracks.
			return new ChangeInfo<PaneSettingsBase, TValue>(name, ExcelChangeAction.DisplayOptions, getter, setter, setterCore, isUndoable, permissionsRequired);
		}

		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "There are several Change objects that all cause this warning.")]
		private static ChangeInfo[] CreateChangeInfos()
		{
			ChangeInfo[] changeInfos = new ChangeInfo[NextID];

			// The Reset entry's getter returns the instance itself. Its setter receives the stored
			// snapshot and hands it to UndoReset rather than assigning a field.
			ChangeInfo.PopulateArray(
				changeInfos,
				ResetID,
				CreateChangeInfo<PaneSettingsBase>(
				"Reset",
				delegate(PaneSettingsBase d) { return d; },
				delegate(PaneSettingsBase d, PaneSettingsBase v) { d.UndoReset(v); })
			);

			ChangeInfo.PopulateArray(
				changeInfos,
				FirstColumnInRightPaneID,
				CreateChangeInfo(
				"FirstColumnInRightPane",
				delegate(PaneSettingsBase d) { return d.FirstColumnInRightPane; },
				delegate(PaneSettingsBase d, int v) { d.FirstColumnInRightPane = v; }
				)
			);

			ChangeInfo.PopulateArray(
				changeInfos,
				FirstRowInBottomPaneID,
				CreateChangeInfo(
				"FirstRowInBottomPane",
				delegate(PaneSettingsBase d) { return d.FirstRowInBottomPane; },
				delegate(PaneSettingsBase d, int v) { d.FirstRowInBottomPane = v; }
				)
			);

			return changeInfos;
		}
		#endregion // ChangeInfo
		#endregion // Private Members

		#region Constructor

		internal PaneSettingsBase(DisplayOptions displayOptions)
		{
			this.displayOptions = displayOptions;
		}
		#endregion	// Constructor

		#region Methods

		#region Public Methods

		/// <summary>
		/// Restores the default settings
		/// </summary>
		/// <value>For default settings, see: 
		/// <see cref="PaneSettingsBase.FirstRowInBottomPane"/>,
		/// <see cref="PaneSettingsBase.FirstColumnInRightPane"/></value>
		public void Reset()
		{
			// This is the most efficient way. Reseting manually requires validation and generates
			// several history items when the current settings are created with not standard xSplit, 
			// ySplit or activePane values
			PaneSettingsBase oldSettings = this.Clone() as PaneSettingsBase;
			// Fields are cleared directly in ResetCore, so no index validation runs and no
			// per-property change is recorded. The whole reset becomes one change entry. The
			// snapshot is taken before this call so that entry holds the old values.
			this.ResetCore();
			((ChangeInfo<PaneSettingsBase, PaneSettingsBase>)_ChangeInfos[ResetID]).OnChange(this, oldSettings, this);
		}

		/// <summary>
		/// Reserved for internal use. 
		/// </summary>
		protected internal virtual void ResetCore()
		{
			// These defaults must match the field initializers and ShouldSerialize. With both at
			// zero, nothing is frozen or split and the settings are not serialized.
			this.firstColumnInRightPane = 0;
			this.firstRowInBottomPane = 0;
		}

		#endregion	// Public Methods

		#endregion	// Methods

		#region Properties

		#region Public Properties

		#region FirstColumnInRightPane

		/// <summary>
		/// Gets or sets the the column to be the first visible column in the right pane of a vertically split pane.
		/// </summary>
		/// <remarks>
		/// Used for displaying both split panes as well as frozen panes. If both this property and the 
		/// <see cref="PaneSettingsBase.FirstRowInBottomPane"/> contain zero then no rows and columns are frozen.
		/// </remarks>
		/// <seealso cref="PaneSettingsBase.Reset"/>
		public int FirstColumnInRightPane
		{
			get { return this.firstColumnInRightPane; }
			set
			{
				// Assigning the current value returns early, so it skips validation and records no
				// change.
				if (this.firstColumnInRightPane != value)
				{
					// Validation runs before UpdateField, so a rejected index leaves the field
					// untouched and records nothing.
					Infragistics.Documents.Excel.Utilities.VerifyColumnIndex(this.displayOptions.Worksheet, value, "value");
					_ChangeInfos[FirstColumnInRightPaneID].UpdateField(this, ref firstColumnInRightPane, value);
				}
			}
		}

		#endregion // FirstColumnInRightPane

		#region FirstRowInBottomPane

		/// <summary>
		/// Gets or sets the row to be the first visible row in the bottom pane of a horizontally split pane.
		/// </summary>
		/// <remarks>
		/// Used for displaying both split panes as well as frozen panes. If both this property and the 
		/// <see cref="PaneSettingsBase.FirstColumnInRightPane"/> contain zero then no rows and columns are frozen.
		/// </remarks>
		/// <seealso cref="PaneSettingsBase.Reset"/>
		public int FirstRowInBottomPane
		{
			get { return this.firstRowInBottomPane; }
			set
			{
				if (this.firstRowInBottomPane != value)
				{
					// Rows are checked against the same worksheet the column setter uses.
					Infragistics.Documents.Excel.Utilities.VerifyRowIndex(this.displayOptions.Worksheet, value, "value");
					_ChangeInfos[FirstRowInBottomPaneID].UpdateField(this, ref firstRowInBottomPane, value);
				}
			}
		}
		#endregion	// FirstRowInBottomPane

		#endregion	// Public Properties

		#region Internal Properties

		internal DisplayOptions DisplayOptions
		{
			get { return this.displayOptions; }
		}

		#endregion	// Internal Properties

		#region Internal Abstract Properties

		internal abstract bool HasHorizontalSplit { get; }
		internal abstract bool HasVerticalSplit { get; }

		#endregion 	// Internal Abstract Properties
		#endregion	// Properties

		#region Methods

		#region Internal Methods

		internal PaneSettingsBase Clone()
		{
			// CreateInstance keeps the derived type, and the virtual InitializeFrom lets derived
			// classes copy their own state too.
			PaneSettingsBase clone = this.CreateInstance();
			clone.InitializeFrom(this);
			return clone;
		}

		#region CreateInstance

		internal abstract PaneSettingsBase CreateInstance();

		#endregion	// CreateInstance

		/// <summary>
		/// Fields are copied without validation or change records. Derived overrides should call
		/// this base so both indexes are copied.
		/// </summary>
		internal virtual void InitializeFrom(PaneSettingsBase paneSettings)
		{
			this.firstColumnInRightPane = paneSettings.firstColumnInRightPane;
			this.firstRowInBottomPane = paneSettings.firstRowInBottomPane;
		}

		#region OnCurrentFormatChanged

		internal virtual void OnCurrentFormatChanged() { }

		#endregion	// OnCurrentFormatChanged

		#region RaisePropertyChanged

		private void RaisePropertyChanged(string propname)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propname));
			}
		}
		#endregion // RaisePropertyChanged

		#region ShouldSerialize

		internal virtual bool ShouldSerialize()
		{
			// False only when both indexes are zero, the default state.
			return firstColumnInRightPane != 0 || firstRowInBottomPane != 0;
		}

		#endregion // ShouldSerialize

		#region Undo methods

		internal void UndoReset(PaneSettingsBase oldSettings)
		{
			PaneSettingsBase newSettings = this.Clone() as PaneSettingsBase;

			// The current state is copied before the old settings are restored and is recorded as
			// the prior value. Undoing this change again therefore swaps back to the reset state.
			this.InitializeFrom(oldSettings);
			((ChangeInfo<PaneSettingsBase, PaneSettingsBase>)_ChangeInfos[ResetID]).OnChange(this, newSettings, this);
		}
		#endregion // Undo methods

		#endregion	// Internal Methods

		#region Explicit Interface Implementations

		#region IWorkbookProvider

		Workbook IWorkbookProvider.Workbook
		{
			get
			{
				Worksheet worksheet = this.displayOptions.Worksheet;
				// With no worksheet attached there is no workbook, so null is returned.
				return worksheet != null ? worksheet.Workbook : null;
			}
		}

		#endregion	// IWorkbookProvider

		#region ISheetProvider

		Sheet ISheetProvider.Sheet
		{
			get { return this.displayOptions.Worksheet; }
		}
		#endregion	// ISheetProvider

		#region IChangeInfoContext

		object IChangeInfoContext.Source
		{
			get { return this; }
		}

		#endregion // IChangeInfoContext

		#region IRaisePropChangeEvent

		void IRaisePropChangeEvent.RaisePropertyChanged(string property)
		{
			this.RaisePropertyChanged(property);
		}
		#endregion // IRaisePropChangeEvent

		#endregion	// Explicit Interface Implementations

		#endregion	// Methods

		#region Events

		/// <summary>
		/// Occurs after the value of a pane settings setting has changed.
		/// </summary>
		/// <seealso cref="PaneSettingsBase.Reset"/>
		public event PropertyChangedEventHandler PropertyChanged;


		#endregion	// Events
	}

#pragma warning restore 1584,1711,1572,1581,1580
}
