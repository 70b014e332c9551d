using System;
using System.ComponentModel;

namespace Infragistics.Documents.Excel
{
	/// <summary>The ways a worksheet can be viewed in Excel.</summary>
	public enum WorksheetView
	{
		/// <summary>The cells as they are edited.</summary>
		Normal = 0,

		/// <summary>The cells with the page breaks and page numbers drawn over them.</summary>
		PageBreakPreview = 1,

		/// <summary>The cells laid out on the printed pages.</summary>
		PageLayout = 2,
	}

	/// <summary>
	/// The display settings of a worksheet, shared by its own options
	/// (<see cref="WorksheetDisplayOptions"/>) and the options a custom view keeps for it
	/// (<see cref="CustomViewDisplayOptions"/>).
	/// </summary>
	public abstract partial class DisplayOptions : DisplayOptionsBase
	{
		#region Constants

		private const int ShowFormulasInCellsID = 0;
		private const int ViewID = 1;
		private const int NextID = 2;

		private static readonly ChangeInfo[] _ChangeInfos = CreateChangeInfos();

		#endregion // Constants

		#region Member Variables

		private bool showFormulasInCells;
		private WorksheetView view = WorksheetView.Normal;
		private PaneLocation activePane = PaneLocation.TopLeft;
		private WorksheetSelection selection;

		#endregion // Member Variables

		#region Constructor

		internal DisplayOptions(Worksheet worksheet)
			: base(worksheet)
		{
		}

		#endregion // Constructor

		#region Properties

		/// <summary>
		/// Gets or sets whether the cells show their formulas instead of their values. The columns
		/// show twice as wide while formulas are shown.
		/// </summary>
		public bool ShowFormulasInCells
		{
			get { return this.showFormulasInCells; }
			set
			{
				// Widths in pixels are read with the setting each time, so nothing is cached.
				if (this.showFormulasInCells != value)
					_ChangeInfos[ShowFormulasInCellsID].UpdateField(this, ref this.showFormulasInCells, value, false);
			}
		}

		/// <summary>Gets or sets the view the worksheet is shown in.</summary>
		/// <exception cref="InvalidEnumArgumentException">The value is not a <see cref="WorksheetView"/>.</exception>
		public WorksheetView View
		{
			get { return this.view; }
			set
			{
				if (this.view != value)
				{
					if (Enum.IsDefined(typeof(WorksheetView), value) == false)
						throw new InvalidEnumArgumentException("value", (int)value, typeof(WorksheetView));

					_ChangeInfos[ViewID].UpdateField(this, ref this.view, value, false);
				}
			}
		}

		/// <summary>The pane that has the focus.</summary>
		internal PaneLocation ActivePane
		{
			get { return this.activePane; }
			set { this.activePane = value; }
		}

		/// <summary>True once a selection was read or set for one of the panes.</summary>
		internal bool HasSelection
		{
			get { return this.selection != null && this.selection.PaneSelections.Count > 0; }
		}

		/// <summary>The selected cells of each pane; created when first asked for.</summary>
		internal WorksheetSelection Selection
		{
			get
			{
				if (this.selection == null)
					this.selection = new WorksheetSelection();

				return this.selection;
			}
		}

		/// <summary>The worksheet the options are for.</summary>
		internal Worksheet Worksheet
		{
			get { return (Worksheet)this.Sheet; }
		}

		#endregion // Properties

		#region Methods

		/// <summary>Copies the fields directly, so no change is recorded.</summary>
		internal override void InitializeFrom(DisplayOptionsBase displayOptionsInternal)
		{
			DisplayOptions displayOptions = displayOptionsInternal as DisplayOptions;
			if (displayOptions != null)
			{
				this.showFormulasInCells = displayOptions.showFormulasInCells;
				this.view = displayOptions.view;
				this.InitializeSettingsFrom(displayOptions);
				this.activePane = displayOptions.activePane;

				if (displayOptions.HasSelection)
				{
					this.selection = new WorksheetSelection();
					this.selection.InitializeFrom(displayOptions.selection);
				}
				else
				{
					this.selection = null;
				}
			}

			base.InitializeFrom(displayOptionsInternal);
		}

		protected override void ResetCore()
		{
			this.showFormulasInCells = false;
			this.view = WorksheetView.Normal;
			this.ResetSettings();
			this.activePane = PaneLocation.TopLeft;
			this.selection = null;

			base.ResetCore();
		}

		private static ChangeInfo CreateChangeInfo<TValue>(string name, Func<DisplayOptions, TValue> getter, Action<DisplayOptions, TValue> setter)
		{
			return new ChangeInfo<DisplayOptions, TValue>(
				name, ExcelChangeAction.DisplayOptions, getter, setter, null, false, WorksheetPermissions.None, false, null, null);
		}

		private static ChangeInfo[] CreateChangeInfos()
		{
			ChangeInfo[] changeInfos = new ChangeInfo[NextID];

			ChangeInfo.PopulateArray(changeInfos, ShowFormulasInCellsID, CreateChangeInfo(
				"ShowFormulasInCells", d => d.ShowFormulasInCells, (d, v) => d.ShowFormulasInCells = v));

			ChangeInfo.PopulateArray(changeInfos, ViewID, CreateChangeInfo(
				"View", d => d.View, (d, v) => d.View = v));

			return changeInfos;
		}

		#endregion // Methods
	}

	/// <summary>
	/// The display settings of a <see cref="Worksheet"/>, with the magnification kept for each of
	/// the views.
	/// </summary>
	public partial class WorksheetDisplayOptions : DisplayOptions
	{
		#region Constants

		private const int MagnificationInNormalViewID = 0;
		private const int MagnificationInPageBreakViewID = 1;
		private const int MagnificationInPageLayoutViewID = 2;
		private const int NextID = 3;

		private const int DefaultMagnificationInNormalView = 100;
		private const int DefaultMagnificationInPageBreakView = 60;
		private const int DefaultMagnificationInPageLayoutView = 100;

		private static readonly ChangeInfo[] _ChangeInfos = CreateChangeInfos();

		#endregion // Constants

		#region Member Variables

		private readonly bool isSheetOptions;
		private int magnificationInNormalView = DefaultMagnificationInNormalView;
		private int magnificationInPageBreakView = DefaultMagnificationInPageBreakView;
		private int magnificationInPageLayoutView = DefaultMagnificationInPageLayoutView;

		#endregion // Member Variables

		#region Constructor

		/// <param name="worksheet">The worksheet the options are for.</param>
		/// <param name="isSheetOptions">True for the worksheet's own options; false for a copy.</param>
		internal WorksheetDisplayOptions(Worksheet worksheet, bool isSheetOptions)
			: base(worksheet)
		{
			this.isSheetOptions = isSheetOptions;
		}

		#endregion // Constructor

		#region Properties

		/// <summary>The magnification of the normal view, from 10 to 400 percent.</summary>
		public int MagnificationInNormalView
		{
			get { return this.magnificationInNormalView; }
			set { this.SetMagnification(MagnificationInNormalViewID, ref this.magnificationInNormalView, value); }
		}

		/// <summary>The magnification of the page break preview, from 10 to 400 percent.</summary>
		public int MagnificationInPageBreakView
		{
			get { return this.magnificationInPageBreakView; }
			set { this.SetMagnification(MagnificationInPageBreakViewID, ref this.magnificationInPageBreakView, value); }
		}

		/// <summary>The magnification of the page layout view, from 10 to 400 percent.</summary>
		public int MagnificationInPageLayoutView
		{
			get { return this.magnificationInPageLayoutView; }
			set { this.SetMagnification(MagnificationInPageLayoutViewID, ref this.magnificationInPageLayoutView, value); }
		}

		/// <summary>The magnification of the view the worksheet is shown in.</summary>
		internal int CurrentMagnificationLevel
		{
			get
			{
				switch (this.View)
				{
					case WorksheetView.PageBreakPreview:
						return this.magnificationInPageBreakView;

					case WorksheetView.PageLayout:
						return this.magnificationInPageLayoutView;

					default:
						return this.magnificationInNormalView;
				}
			}
		}

		internal override bool IsSheetOptions
		{
			get { return this.isSheetOptions; }
		}

		#endregion // Properties

		#region Methods

		internal override DisplayOptionsBase CreateInstance()
		{
			return new WorksheetDisplayOptions(this.Worksheet, false);
		}

		internal override void InitializeFrom(DisplayOptionsBase displayOptionsInternal)
		{
			WorksheetDisplayOptions displayOptions = displayOptionsInternal as WorksheetDisplayOptions;
			if (displayOptions != null)
			{
				this.magnificationInNormalView = displayOptions.magnificationInNormalView;
				this.magnificationInPageBreakView = displayOptions.magnificationInPageBreakView;
				this.magnificationInPageLayoutView = displayOptions.magnificationInPageLayoutView;
			}
			else
			{
				// A custom view keeps one magnification, the one of its view.
				CustomViewDisplayOptions customViewOptions = displayOptionsInternal as CustomViewDisplayOptions;
				if (customViewOptions != null)
				{
					switch (customViewOptions.View)
					{
						case WorksheetView.PageBreakPreview:
							this.magnificationInPageBreakView = customViewOptions.MagnificationInCurrentView;
							break;

						case WorksheetView.PageLayout:
							this.magnificationInPageLayoutView = customViewOptions.MagnificationInCurrentView;
							break;

						default:
							this.magnificationInNormalView = customViewOptions.MagnificationInCurrentView;
							break;
					}
				}
			}

			base.InitializeFrom(displayOptionsInternal);
		}

		protected override void ResetCore()
		{
			this.magnificationInNormalView = DefaultMagnificationInNormalView;
			this.magnificationInPageBreakView = DefaultMagnificationInPageBreakView;
			this.magnificationInPageLayoutView = DefaultMagnificationInPageLayoutView;

			base.ResetCore();
		}

		private void SetMagnification(int changeInfoId, ref int field, int value)
		{
			if (field == value)
				return;

			if (value < 10 || 400 < value)
				throw Utilities.CreateArgumentOutOfRangeException("value", value, Utilities.GetString("LE_ArgumentOutOfRangeException_MagnificationLevel"));

			_ChangeInfos[changeInfoId].UpdateField(this, ref field, value, false);
		}

		private static ChangeInfo CreateChangeInfo(string name, Func<WorksheetDisplayOptions, int> getter, Action<WorksheetDisplayOptions, int> setter)
		{
			return new ChangeInfo<WorksheetDisplayOptions, int>(
				name, ExcelChangeAction.Zoom, getter, setter, null, false, WorksheetPermissions.None, false, null, null);
		}

		private static ChangeInfo[] CreateChangeInfos()
		{
			ChangeInfo[] changeInfos = new ChangeInfo[NextID];

			ChangeInfo.PopulateArray(changeInfos, MagnificationInNormalViewID, CreateChangeInfo(
				"MagnificationInNormalView", d => d.MagnificationInNormalView, (d, v) => d.MagnificationInNormalView = v));

			ChangeInfo.PopulateArray(changeInfos, MagnificationInPageBreakViewID, CreateChangeInfo(
				"MagnificationInPageBreakView", d => d.MagnificationInPageBreakView, (d, v) => d.MagnificationInPageBreakView = v));

			ChangeInfo.PopulateArray(changeInfos, MagnificationInPageLayoutViewID, CreateChangeInfo(
				"MagnificationInPageLayoutView", d => d.MagnificationInPageLayoutView, (d, v) => d.MagnificationInPageLayoutView = v));

			return changeInfos;
		}

		#endregion // Methods
	}
}
