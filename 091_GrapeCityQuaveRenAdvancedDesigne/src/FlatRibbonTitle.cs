using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Viewer.Win.Controls;

namespace GrapeCity.QuaveRen.AdvancedDesigner.Controls
{
	internal partial class FlatRibbonTitle : UserControl, IColorScheme
	{
		#region Fields

		private const int menuLabelVisibleWidth = 110;
		private FlatTabsControl _tabsControl;
		private FlatToolBox _toolBox;
		private FlatRibbonContainer _ribbonContainer;

		#endregion

		#region Events

		internal event EventHandler TitleChanged;

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the ToolBox.
		/// </summary>
		/// <value>The ToolBox instance.</value>
		public FlatToolBox ToolBox
		{
			get { return _toolBox; }
			set
			{
				_toolBox = value;
				if (_toolBox != null)
				{
					// Lets the toolbox call back into this title, for example to SetMenuMode or
					// SetMenuWidth.
					_toolBox.RibbonTitle = this;
				}
			}
		}

		/// <summary>
		/// Gets or sets the RibbonContainer.
		/// </summary>
		/// <value>The RibbonContainer instance.</value>
		public FlatRibbonContainer RibbonContainer
		{
			get { return _ribbonContainer; }
			set
			{
				_ribbonContainer = value;
				if (_ribbonContainer != null)
				{
					// Subscribes StatusChanged again each time the designer changes. Assigning
					// this property more than once adds another DesignerChanged handler as well.
					_ribbonContainer.DesignerChanged += (_, __) =>
					{
						if (_ribbonContainer.ReportDesigner != null)
							_ribbonContainer.ReportDesigner.StatusChanged += DynamicPanelsEnabling;
					};
				}
			}
		}

		/// <summary>
		/// Gets or sets the file pane.
		/// </summary>
		/// <value>The FilePane instance.</value>
		public FilePanel FilePane { get; set; }

		public FlatScriptEditor ScriptEditor{ get; set; }

		/// <summary>
		/// Gets or sets the Menu Label Text.
		/// </summary>
		/// <value>The menu label.</value>
		public string MenuLabelText
		{
			get { return menuLabel.Text; }
			set { menuLabel.Text = value; }
		}

		#endregion

		#region Ctors

		/// <summary>
		/// Initializes a new instance of <see cref="FlatRibbonTitle"/> class.
		/// </summary>
		public FlatRibbonTitle()
		{
			InitializeComponent();
			// Home is the ribbon selected at start-up, matching the home ribbon being the one that
			// is shown.
			homeBtn.Active = true;

			// These three buttons open panes or toggle the toolbox instead of selecting a ribbon,
			// so their clicks are marked with blockClick.
			fileBtn.blockClick = true;
			scriptEditorBtn.blockClick = true;
			expandToolBoxBtn.blockClick = true;
			InitTabs();
			// The label starts hidden; SetMenuWidth shows it once the panel is wide enough.
			this.menuLabel.Visible = false;
			this.menuLabel.Text = Resources.Toolbox;
			this.rtbBtn.Visible = false;
		}

		/// <summary>
		/// Runs on every designer status change to keep the rich-text button in step with what the
		/// designer allows.
		/// </summary>
		private void DynamicPanelsEnabling(object sender, EventArgs e)
		{
			// The rich-text button is shown only while the current designer allows the EditAlign
			// action, and hidden when no designer is attached.
			this.rtbBtn.Visible = RibbonContainer.ReportDesigner != null && RibbonContainer.ReportDesigner.QueryActionEnabled(DesignerAction.EditAlign);
			bool rtbVisible = this.rtbBtn.Visible;
			bool rtbActive = rtbBtn.Active;
			// If the rich-text ribbon was active when its button disappears, falls back to the
			// home ribbon so that no hidden ribbon stays selected.
			if (!rtbVisible && rtbActive)
			{
				RibbonContainer.HomePanel.Visible = true;
				RibbonContainer.ReportPanel.Visible = false;
				RibbonContainer.RichTextBoxPanel.Visible = false;
				RibbonContainer.ControlsAlignmentPanel.Visible = false;
				rtbBtn.Active = layoutBtn.Active = false;
				homeBtn.Active = true;
			}
		}

		#endregion

		#region Methods

		private void InitTabs()
		{
			propertyGridTab.ClickAction += new Action<bool>(EnablePropertyGrid);
			reportExplorerTab.ClickAction += new Action<bool>(EnableReportExplorer);
			layersTab.ClickAction += new Action<bool>(EnableLayersEditor);
			groupsTab.ClickAction += new Action<bool>(EnableGroupsEditor);
			libraryTab.ClickAction += new Action<bool>(EnableLibrary);

			propertyGridTab.SetToolTip(Resources.PropertyGrid);
			reportExplorerTab.SetToolTip(Resources.ReportExplorer);
			layersTab.SetToolTip(Resources.LayersEditor);
			groupsTab.SetToolTip(Resources.GroupEditor);
			libraryTab.SetToolTip(Resources.Library);

			toolTip.SetToolTip(expandToolBoxBtn, Resources.Toolbox);
		}

		/// <summary>
		/// Activates the specific tab.
		/// </summary>
		/// <param name="activeTab">Activate Tab</param>
		public void ActivateTab(ActiveTab activeTab)
		{
			// Tabs other than these three are ignored, but TitleChanged is still raised.
			switch (activeTab)
			{
				case ActiveTab.PropertyGrid:
					propertyGridTab.ActivateTab();
					break;
				case ActiveTab.LayersEditor:
					layersTab.ActivateTab();
					break;
				case ActiveTab.LibraryEditor:
					libraryTab.ActivateTab();
					break;
			}

			TitleChanged?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Updates the expand ToolBox button UI and tooltip.
		/// </summary>
		/// <param name="isActive">If set to <c>true</c>, mehu visible on the expand button.</param>
		public void SetMenuMode(bool isActive)
		{
			// Shows a close icon while the menu is open and a menu icon while it is closed, with
			// the tooltip changed to match.
			expandToolBoxBtn.Image = isActive ? Resources.close_thin_fill : Resources.menu_thin_fill;
			toolTip.SetToolTip(expandToolBoxBtn, isActive ? Resources.Close : Resources.Toolbox);
		}

		/// <summary>
		/// Sets the width of the menu.
		/// </summary>
		/// <param name="width">The width.</param>
		public void SetMenuWidth(int width)
		{
			toolBoxPanel.Width = width;
			// The label is shown only at widths of 110 or more, so the toolbox caption is not
			// clipped in a narrow panel.
			menuLabel.Visible = width >= menuLabelVisibleWidth;
		}

		/// <summary>
		/// Every side tab must share this control so that their clicks reach the same panels. Call
		/// this before any tab is clicked, otherwise the Enable* handlers do nothing.
		/// </summary>
		internal void SetTabsControl(FlatTabsControl tabsControl)
		{
			_tabsControl = tabsControl;
			propertyGridTab.TabsControl = _tabsControl;
			reportExplorerTab.TabsControl = _tabsControl;
			layersTab.TabsControl = _tabsControl;
			groupsTab.TabsControl = _tabsControl;
			libraryTab.TabsControl = _tabsControl;
		}

		/// <summary>
		/// Gets the maximum width of the ToolBox panel.
		/// In fact it is a minimum of the panel width according to a width of ToolBox panel buttons
		/// and buttons of the other visible controls of the panel.
		/// </summary>
		/// <returns>Minimal value of the panel width</returns>
		internal int GetMaxToolBoxPanelWidth()
		{
			// Treats visible HoverButtons as the right edge of the left-hand button group; with
			// none visible, the toolbox panel's right edge is used instead.
			var rightmostButtons = tabPanel.Controls.OfType<HoverButton>()
				.Where(x => x.Visible);
			var rightValue = rightmostButtons.Any()
				? rightmostButtons.Max(x => x.Right)
				: toolBoxPanel.Right;

			// Treats the leftmost visible FlatRibbonTab as the left edge of the side tabs; with no
			// tab visible, the tab panel's right edge is used.
			var tabs = tabPanel.Controls.OfType<FlatRibbonTab>().Where(x => x.Visible);
			var leftValue = tabs.Any()
				? tabs.Min(x => x.Left)
				: tabPanel.Right;

			// Returns the current toolbox width plus the free gap between the button group and the
			// tabs. For example, width 200 with tabs starting at 900 and buttons ending at 700
			// gives 400.
			return toolBoxPanel.Width + leftValue - rightValue;
		}

		/// <summary>
		/// Handles the Click event of the fileBtn control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void fileBtn_Click(object sender, EventArgs e)
		{
			if (FilePane != null)
				FilePane.EnablePanel(true);
		}

		/// <summary>
		/// Handles the Click event of the homeBtn control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void homeBtn_Click(object sender, EventArgs e)
		{
			// Exactly one of the four ribbon panels is shown at a time. Each ribbon button hides
			// the other three and clears the other buttons' Active state.
			RibbonContainer.HomePanel.Visible = true;
			RibbonContainer.ReportPanel.Visible = false;
			RibbonContainer.RichTextBoxPanel.Visible = false;
			RibbonContainer.ControlsAlignmentPanel.Visible = false;
			// Unlike reportBtn_Click, this leaves homeBtn.Active untouched and only clears the
			// others.
			rtbBtn.Active = layoutBtn.Active = reportBtn.Active = false;
		}

		/// <summary>
		/// Handles the Click event of the reportBtn control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void reportBtn_Click(object sender, EventArgs e)
		{
			RibbonContainer.HomePanel.Visible = false;
			RibbonContainer.ReportPanel.Visible = true;
			RibbonContainer.RichTextBoxPanel.Visible = false;
			RibbonContainer.ControlsAlignmentPanel.Visible = false;
			rtbBtn.Active = layoutBtn.Active = homeBtn.Active = false;
		}

		public void ShowPropertyGrid()
		{
			propertyGridTab.ActivateTabClick(this, EventArgs.Empty);
			TitleChanged?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Enables the property grid.
		/// </summary>
		/// <param name="active">If set to <c>true</c>, property grid visible.</param>
		private void EnablePropertyGrid(bool active)
		{
			// A click on a tab works like a radio choice: the chosen panel is enabled, and every
			// other tab is deactivated.
			if (_tabsControl != null)
			{
				_tabsControl.EnablePropertyGrid(active);
			}

			reportExplorerTab.Deactivate();
			layersTab.Deactivate();
			libraryTab.Deactivate();
			groupsTab.Deactivate();

			// Only the property grid and library handlers raise TitleChanged; the explorer, layers
			// and groups handlers do not.
			TitleChanged?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Enables the report explorer.
		/// </summary>
		/// <param name="active">If set to <c>true</c> explorer visible.</param>
		private void EnableReportExplorer(bool active)
		{
			if (_tabsControl != null)
			{
				_tabsControl.EnableReportExplorer(active);
			}

			propertyGridTab.Deactivate();
			layersTab.Deactivate();
			libraryTab.Deactivate();
			groupsTab.Deactivate();
		}

		/// <summary>
		/// Enables the layers editor.
		/// </summary>
		/// <param name="active">If set to <c>true</c> layers editor visible.</param>
		private void EnableLayersEditor(bool active)
		{
			if (_tabsControl != null)
			{
				_tabsControl.EnableLayersPanel(active);
			}

			propertyGridTab.Deactivate();
			reportExplorerTab.Deactivate();
			libraryTab.Deactivate();
			groupsTab.Deactivate();
		}

		/// <summary>
		/// Enables the library.
		/// </summary>
		private void EnableLibrary(bool active)
		{
			if (_tabsControl != null)
			{
				_tabsControl.EnableLibraryPanel(active);
			}

			propertyGridTab.Deactivate();
			layersTab.Deactivate();
			reportExplorerTab.Deactivate();
			groupsTab.Deactivate();

			TitleChanged?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Enables the Groups Editor.
		/// </summary>
		private void EnableGroupsEditor(bool active)
		{
			if (_tabsControl != null)
			{
				_tabsControl.EnableGroupsPanel(active);
			}

			propertyGridTab.Deactivate();
			layersTab.Deactivate();
			libraryTab.Deactivate();
			reportExplorerTab.Deactivate();
		}

		/// <summary>
		/// Handles the Click event of the expandToolBoxBtn control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void expandToolBoxBtn_Click(object sender, EventArgs e)
		{
			// Requires ToolBox to be assigned before the button is clicked. SetMenuMode is the
			// place that updates the icon for the new state.
			ToolBox.IsMaximized = !ToolBox.IsMaximized;
		}

		public void SetReportTypeTabs(DesignerReportType type)
		{
			// Hides the whole tabs control for section reports while the layers editor is visible.
			// Other report types leave it unchanged, and _tabsControl must already be set through
			// SetTabsControl.
			if ((type == DesignerReportType.Section) && (_tabsControl.IsLayersEditorVisible))
				_tabsControl.Visible = false;
		}

		public void SetColor(Color color)
		{
			tabPanel.BackColor = color;
			propertyGridTab.SetColor(color);
			reportExplorerTab.SetColor(color);
			layersTab.SetColor(color);
			groupsTab.SetColor(color);
			libraryTab.SetColor(color);
			reportBtn.SetColor(color);
			homeBtn.SetColor(color);
			scriptEditorBtn.SetColor(color);
			fileBtn.SetColor(color);
			rtbBtn.SetColor(color);
			layoutBtn.SetColor(color);
			expandToolBoxBtn.SetColor(color);
		}

		#endregion

		private void scriptEditorBtn_Click(object sender, EventArgs e)
		{
			if (ScriptEditor != null)
			{
				// Shows a wait cursor while scripting is being enabled. If EnableScripting throws,
				// the cursor is not restored.
				Cursor = Cursors.WaitCursor;
				((FlatScriptEditor) ScriptEditor).EnableScripting(true);
				Cursor = Cursors.Default;
			}
		}


		private void RtbBtn_Click(object sender, EventArgs e)
		{
			RibbonContainer.HomePanel.Visible = false;
			RibbonContainer.ReportPanel.Visible = false;
			RibbonContainer.RichTextBoxPanel.Visible = true;
			RibbonContainer.ControlsAlignmentPanel.Visible = false;
			// rtbBtn and layoutBtn are not cleared here, so both can stay Active together.
			homeBtn.Active = reportBtn.Active = false;
		}

		private void aligmentBtn_Click(object sender, EventArgs e)
		{
			RibbonContainer.HomePanel.Visible = false;
			RibbonContainer.ReportPanel.Visible = false;
			RibbonContainer.RichTextBoxPanel.Visible = false;
			RibbonContainer.ControlsAlignmentPanel.Visible = true;
			homeBtn.Active = reportBtn.Active = rtbBtn.Active = false;
		}
	}
}
