namespace Infragistics.Documents.Excel
{
	/// <summary>What a sheet and its custom views show: grid lines, headers, zeros, outline symbols, the ruler, and frozen or split panes.</summary>
	public abstract partial class DisplayOptions
	{
		private const int DefaultGridlineColorIndex = 64;

		private bool showGridlines = true;
		private bool showRowAndColumnHeaders = true;
		private bool showZeroValues = true;
		private bool showOutlineSymbols = true;
		private bool showRulerInPageLayoutView = true;
		private int gridlineColorIndex = DefaultGridlineColorIndex;
		private bool panesAreFrozen;
		private FrozenPaneSettings frozenPaneSettings;
		private UnfrozenPaneSettings unfrozenPaneSettings;

		public bool ShowGridlines { get { return this.showGridlines; } set { this.showGridlines = value; } }

		public bool ShowRowAndColumnHeaders { get { return this.showRowAndColumnHeaders; } set { this.showRowAndColumnHeaders = value; } }

		public bool ShowZeroValues { get { return this.showZeroValues; } set { this.showZeroValues = value; } }

		public bool ShowOutlineSymbols { get { return this.showOutlineSymbols; } set { this.showOutlineSymbols = value; } }

		public bool ShowRulerInPageLayoutView { get { return this.showRulerInPageLayoutView; } set { this.showRulerInPageLayoutView = value; } }

		/// <summary>The palette index of the grid lines' colour; 64 is the automatic colour.</summary>
		public int GridlineColorIndex { get { return this.gridlineColorIndex; } set { this.gridlineColorIndex = value; } }

		/// <summary>True for the automatic colour of the grid lines; setting it resets the index to the automatic one.</summary>
		internal bool UseAutomaticGridlineColor
		{
			get { return this.gridlineColorIndex == DefaultGridlineColorIndex; }
			set
			{
				if (value)
					this.gridlineColorIndex = DefaultGridlineColorIndex;
			}
		}

		/// <summary>True where the panes are frozen (FrozenPaneSettings apply) rather than split (UnfrozenPaneSettings).</summary>
		public bool PanesAreFrozen { get { return this.panesAreFrozen; } set { this.panesAreFrozen = value; } }

		public FrozenPaneSettings FrozenPaneSettings
		{
			get { return this.frozenPaneSettings ?? (this.frozenPaneSettings = new FrozenPaneSettings(this)); }
		}

		public UnfrozenPaneSettings UnfrozenPaneSettings
		{
			get { return this.unfrozenPaneSettings ?? (this.unfrozenPaneSettings = new UnfrozenPaneSettings(this)); }
		}

		private void InitializeSettingsFrom(DisplayOptions displayOptions)
		{
			this.showGridlines = displayOptions.showGridlines;
			this.showRowAndColumnHeaders = displayOptions.showRowAndColumnHeaders;
			this.showZeroValues = displayOptions.showZeroValues;
			this.showOutlineSymbols = displayOptions.showOutlineSymbols;
			this.showRulerInPageLayoutView = displayOptions.showRulerInPageLayoutView;
			this.gridlineColorIndex = displayOptions.gridlineColorIndex;
			this.panesAreFrozen = displayOptions.panesAreFrozen;
			this.frozenPaneSettings = displayOptions.frozenPaneSettings == null ? null : (FrozenPaneSettings)displayOptions.frozenPaneSettings.Clone();
			this.unfrozenPaneSettings = displayOptions.unfrozenPaneSettings == null ? null : (UnfrozenPaneSettings)displayOptions.unfrozenPaneSettings.Clone();
		}

		private void ResetSettings()
		{
			this.showGridlines = this.showRowAndColumnHeaders = this.showZeroValues = this.showOutlineSymbols = this.showRulerInPageLayoutView = true;
			this.gridlineColorIndex = DefaultGridlineColorIndex;
			this.panesAreFrozen = false;
			this.frozenPaneSettings = null;
			this.unfrozenPaneSettings = null;
		}
	}

	/// <summary>What a worksheet's own view shows beside what its custom views keep: reading order, white space, outline expansion indicators, the tab colour.</summary>
	public partial class WorksheetDisplayOptions
	{
		/// <summary>True where the columns run from right to left.</summary>
		public bool OrderColumnsRightToLeft { get; set; }

		public bool ShowWhitespaceInPageLayoutView { get; set; } = true;

		/// <summary>Whether the expansion indicator of grouped rows is below them; Default is below.</summary>
		public ExcelDefaultableBoolean ShowExpansionIndicatorBelowGroupedRows { get; set; }

		internal bool ShowExpansionIndicatorBelowGroupedRowsResolved
		{
			get { return this.ShowExpansionIndicatorBelowGroupedRows != ExcelDefaultableBoolean.False; }
		}

		/// <summary>Whether the expansion indicator of grouped columns is to their right; Default is to the right.</summary>
		public ExcelDefaultableBoolean ShowExpansionIndicatorToRightOfGroupedColumns { get; set; }

		internal bool ShowExpansionIndicatorToRightOfGroupedColumnsResolved
		{
			get { return this.ShowExpansionIndicatorToRightOfGroupedColumns != ExcelDefaultableBoolean.False; }
		}

		/// <summary>The colour of the sheet's tab; null for the default.</summary>
		public WorkbookColorInfo TabColorInfo { get; set; }
	}

	/// <summary>The rows and columns that stay in view while the rest scrolls.</summary>
	public class FrozenPaneSettings : PaneSettingsBase
	{
		internal FrozenPaneSettings(DisplayOptions displayOptions)
			: base(displayOptions)
		{
		}

		/// <summary>The number of rows frozen at the top.</summary>
		public int FrozenRows { get; set; }

		/// <summary>The number of columns frozen at the left.</summary>
		public int FrozenColumns { get; set; }

		/// <summary>True where the panes were split before they were frozen, so unfreezing keeps the split.</summary>
		internal bool KeepSplitIfRemoveFreeze { get; set; }

		internal override PaneSettingsBase CreateInstance()
		{
			return new FrozenPaneSettings(this.DisplayOptions);
		}

		internal override bool HasHorizontalSplit { get { return this.FrozenRows > 0; } }

		internal override bool HasVerticalSplit { get { return this.FrozenColumns > 0; } }

		internal override void InitializeFrom(PaneSettingsBase paneSettings)
		{
			FrozenPaneSettings frozen = paneSettings as FrozenPaneSettings;
			if (frozen != null)
			{
				this.FrozenRows = frozen.FrozenRows;
				this.FrozenColumns = frozen.FrozenColumns;
			}
			base.InitializeFrom(paneSettings);
		}

		protected internal override void ResetCore()
		{
			this.FrozenRows = 0;
			this.FrozenColumns = 0;
			base.ResetCore();
		}
	}
}
