/*
 * Hosts a GenericExplorer tree under a toolbar with an Add drop-down (data source, data set,
 * parameter, embedded image, embedded stylesheet) and Edit, Delete, Share Data Source and Edit
 * Shared Data Source buttons. Each item stores its DdrCommands CommandID in Tag, and a click casts
 * that Tag back and passes it to ExecuteCommand. UpdateToolbarCommandsAction derives each item's
 * visibility and enabled state from the current Model and its selected item. The constructor
 * builds the controls first, then binds the model, assigns images, texts and commands, and finally
 * computes availability.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Viewer.Win.Theming;

namespace GrapeCity.QuaveRen.Design.ReportExplorer
{
	/// <summary>
	/// Class represents Report Explorer tool panel 
	/// </summary>
	[DescriptionRes("Desc_ReportExplorer")]
	[ToolboxBitmap(typeof(CommonResources), "CommonResources.ReportExplorer.bmp")]
	[ToolboxItem(true)]
	public class ReportExplorer : ReportExplorerInternal
	{

/// <summary>
/// Initializes a new instance of the <see cref="ReportExplorer"/> class
/// </summary>
		public ReportExplorer()
		{
			// InitializeComponent must run first because every later call here dereferences the
			// toolbar items it creates.
			this.InitializeComponent();
			BindToModel();
			this.InitializeToolbar();
			// Runs last so the initial button state reflects the model that has just been bound.
			this.UpdateToolbarCommandsAvailability();
		}

		/// <summary>
		/// ToolStrip.ItemClicked fires only for the strip's top-level items, so this handler serves
		/// the four buttons; the drop-down entries get their own Click handlers in
		/// InitializeToolbar.
		/// </summary>
		private void toolbarToolStrip_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			var command = (CommandID)e.ClickedItem.Tag;
			ExecuteCommand(command);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public override IEnumerable<ColorableElement> GetElements()
		{
			// Returns the drop-down's elements followed by the toolbar's, so both the Add menu and
			// the main strip are included.
			return tsddbAdd.GetComponentElements().Concat(toolbarToolStrip.GetComponentElements());
		}

		internal override void InitializeToolbar()
		{
			toolbarToolStrip.Visible = ToolbarVisible;

			tsddbAdd.Image = CommonSmartPanel.Add;
			tsddbAdd.ToolTipText = CommonResources.DataExplorerAdd;
			// The Add drop-down itself carries no command; only its menu entries do.
			tsddbAdd.Tag = null;

			addDataSetToolStripMenuItem.Image = Resources.Ddr.Resources.MakeTransparent(CommonResources.dataSet);
			addDataSetToolStripMenuItem.ToolTipText = CommonResources.DataExplorerAddDataSet;
			addDataSetToolStripMenuItem.Text = CommonResources.DataExplorerAddDataSet;
			addDataSetToolStripMenuItem.Tag = DdrCommands.DataExplorerAddDataSet;
			// Each drop-down entry reads its own Tag at click time, so reassigning Tag later
			// changes which command the click runs.
			addDataSetToolStripMenuItem.Click += (o, args) => { ExecuteCommand((CommandID)addDataSetToolStripMenuItem.Tag); };

			addDataSourceToolStripMenuItem.Image = Resources.Ddr.Resources.MakeTransparent(CommonResources.CoreDataExplorerDataSource);
			addDataSourceToolStripMenuItem.ToolTipText = CommonResources.DataExplorerAddDataSource;
			addDataSourceToolStripMenuItem.Text = CommonResources.DataExplorerAddDataSource;
			addDataSourceToolStripMenuItem.Tag = DdrCommands.DataExplorerAddDataSource;
			addDataSourceToolStripMenuItem.Click += (o, args) => { ExecuteCommand((CommandID)addDataSourceToolStripMenuItem.Tag); };

			addEmbeddedImageToolStripMenuItem.Image = Images.CmdEmbededImages;
			addEmbeddedImageToolStripMenuItem.ToolTipText = CommonResources.DataExplorerAddEmbeddedImage;
			addEmbeddedImageToolStripMenuItem.Text = CommonResources.DataExplorerAddEmbeddedImage;
			addEmbeddedImageToolStripMenuItem.Tag = DdrCommands.DataExplorerAddEmbeddedImage;
			addEmbeddedImageToolStripMenuItem.Click += (o, args) => { ExecuteCommand((CommandID)addEmbeddedImageToolStripMenuItem.Tag); };

			addEmbeddedStylesheetToolStripMenuItem.Image = CommonResources.EmbeddedStyleSheets;
			addEmbeddedStylesheetToolStripMenuItem.ToolTipText = CommonResources.DataExplorerAddEmbeddedStyleSheet;
			addEmbeddedStylesheetToolStripMenuItem.Text = CommonResources.DataExplorerAddEmbeddedStyleSheet;
			addEmbeddedStylesheetToolStripMenuItem.Tag = DdrCommands.DataExplorerAddEmbeddedStyleSheet;
			addEmbeddedStylesheetToolStripMenuItem.Click += (o, args) => { ExecuteCommand((CommandID)addEmbeddedStylesheetToolStripMenuItem.Tag); };

			addParameterToolStripMenuItem.Image = CommonResources.ReportSmartPanelParametersIconSmall;
			addParameterToolStripMenuItem.ToolTipText = CommonResources.DataExplorerAddParameter;
			addParameterToolStripMenuItem.Text = CommonResources.DataExplorerAddParameter;
			addParameterToolStripMenuItem.Tag = DdrCommands.DataExplorerAddParameter;
			addParameterToolStripMenuItem.Click += (o, args) => { ExecuteCommand((CommandID)addParameterToolStripMenuItem.Tag); };

			// Top-level buttons get no Click handler here; their Tag is read by
			// toolbarToolStrip_ItemClicked.
			this.tsbEdit.Image = CommonResources.EditDataElement;
			this.tsbEdit.ToolTipText = CommonResources.DataExplorerEdit;
			this.tsbEdit.Tag = DdrCommands.DataExplorerEdit;

			this.tsbDelete.Image = Images.CmdDelete;
			this.tsbDelete.ToolTipText = CommonResources.DataExplorerRemove;
			this.tsbDelete.Tag = DdrCommands.DataExplorerRemove;

			this.tsbShareDataSource.Image = CommonResources.SharedDataSource;
			this.tsbShareDataSource.ToolTipText = CommonResources.DataExplorerShareDataSource;
			this.tsbShareDataSource.Tag = DdrCommands.DataExplorerShareDataSource;

			this.tsbEditSharedDataSource.ToolTipText = CommonResources.DataExplorerEditSharedDataSource;
			this.tsbEditSharedDataSource.Image = CommonResources.EditSharedDataSource;
			this.tsbEditSharedDataSource.Tag = DdrCommands.DataExplorerEditSharedDataSource;
		}

		internal override void UpdateToolbarCommandsAction()
		{
			// With a DummyModel every top-level toolbar item is hidden and no per-command state is
			// computed.
			if (Model is DummyModel)
			{
				toolbarToolStrip.Items.Cast<ToolStripItem>().ForEach(item => item.Visible = false);
			}
			else
			{
				// Everything is shown first so the later assignments only need to hide or disable
				// items; Items holds only the five top-level items, so drop-down entries are not
				// reached by this loop.
				toolbarToolStrip.Items.Cast<ToolStripItem>().ForEach(item => item.Visible = true);
				addParameterToolStripMenuItem.Enabled = ParametersModifiable;

				// Shown when the selection is a data set with no SharedDataSet, or a data source
				// whose Valid is true; for example, a selected data source with Valid false hides
				// the entry.
				addDataSetToolStripMenuItem.Visible = Model.SelectedItem != null
						&& ((Model.SelectedItem.Tag is PageReportModel.IDataSet && ((PageReportModel.IDataSet)Model.SelectedItem.Tag).SharedDataSet == null)
							|| (Model.SelectedItem.Tag is PageReportModel.DataSource && Model.SelectedItem.Valid));

				// Both buttons take their state from the base class check on their own CommandID.
				this.tsbEdit.Enabled = IsCommandButtonEnabled((CommandID)this.tsbEdit.Tag);
				this.tsbDelete.Enabled = IsCommandButtonEnabled((CommandID)this.tsbDelete.Tag);
				// For a report parameter, ParametersModifiable replaces the result just computed,
				// in either direction; the null-conditional keeps an empty selection on the
				// general rule.
				if (Model.SelectedItem?.Tag is PageReportModel.ReportParameter)
				{
					this.tsbEdit.Enabled = this.tsbDelete.Enabled = ParametersModifiable;
				}

				// Evaluates to false for any model that is not a DdrExplorerModel.
				var isMasterReport = Model is DdrExplorerModel && (Model as DdrExplorerModel).IsSelectedItemFromMasterReport;

				// Visible only for a data source that does not come from the master report and
				// whose DataSourceReference is null or empty.
				this.tsbShareDataSource.Visible = Model.SelectedItem != null
						&& (Model.SelectedItem.Tag is PageReportModel.DataSource
							&& !isMasterReport
							&& (string.IsNullOrEmpty(((PageReportModel.DataSource) Model.SelectedItem.Tag).DataSourceReference)));

				this.tsbEditSharedDataSource.Visible = IsCommandButtonVisible((CommandID) this.tsbEditSharedDataSource.Tag);

				var ddrModel = Model as DdrExplorerModel;
				if (ddrModel != null)
				{
					// Only DDR models set this entry, so for other models it keeps whatever
					// visibility it had, including one set through SetAddDataSourceMenuVisibility.
					addDataSourceToolStripMenuItem.Visible = ddrModel.CanUseLocalDataSources;
				}
			}
		}

		internal override void SetToolbarVisibility(bool visible)
		{
			// Acts on the strip itself, which UpdateToolbarCommandsAction never changes, so this
			// setting persists across updates.
			toolbarToolStrip.Visible = visible;
		}

		internal override void SetAddDataSourceMenuVisibility(bool visible)
		{
			// For a DdrExplorerModel the next UpdateToolbarCommandsAction overwrites this value
			// with CanUseLocalDataSources.
			addDataSourceToolStripMenuItem.Visible = visible;
		}

		internal override void SetAddParameterMenuVisibility(bool visible)
		{
			// UpdateToolbarCommandsAction changes only Enabled on this entry, so this visibility
			// persists.
			addParameterToolStripMenuItem.Visible = visible;
		}

		internal override ArExplorerModel CreateARModel()
		{
			// Factory override that lets the base class pick the model type; the DDR counterpart
			// follows.
			return new ArExplorerModel();
		}

		internal override DdrExplorerModel CreateDDRModel()
		{
			return new DdrExplorerModel();
		}

		#region ForTests

		internal ExplorerModelBase FOR_TESTS_ONLY_CurrentModel => Model;

		internal bool FOR_TESTS_ONLY_ToolbarToolStripVisible => toolbarToolStrip.Visible;

        /// <summary>
        /// Available reports the item's own setting, while Visible also depends on whether the
        /// parent is shown, so these checks work without displaying the control.
        /// </summary>
        internal bool FOR_TESTS_ONLY_AddDataSetButtonVisible => addDataSetToolStripMenuItem.Available;

        internal bool FOR_TESTS_ONLY_AddDataSourceButtonVisible => addDataSourceToolStripMenuItem.Available;

        internal bool FOR_TESTS_ONLY_AddEmbeddedImageButtonVisible => addEmbeddedImageToolStripMenuItem.Available;

        internal bool FOR_TESTS_ONLY_AddParameterButtonVisible => addParameterToolStripMenuItem.Available;

        internal bool FOR_TESTS_ONLY_EditButtonEnabled => tsbEdit.Enabled;

        internal bool FOR_TESTS_ONLY_DeleteButtonEnabled => tsbDelete.Enabled;

        internal bool FOR_TESTS_ONLY_ShareDataSourceVisible => tsbShareDataSource.Visible;

        internal GenericExplorer FOR_TESTS_ONLY_GenericExplorer => this.explorer;

        #endregion ForTests

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			// The components container is disposed only on an explicit Dispose, not from a
			// finalizer.
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Container for designer-created components; it can remain null when none are added.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private ToolStrip toolbarToolStrip;
		private ToolStripDropDownButton tsddbAdd;
		private ToolStripMenuItem addDataSourceToolStripMenuItem;
		private ToolStripMenuItem addDataSetToolStripMenuItem;
		private ToolStripMenuItem addParameterToolStripMenuItem;
		private ToolStripMenuItem addEmbeddedImageToolStripMenuItem;
		private ToolStripButton tsbEdit;
		private ToolStripButton tsbDelete;
		private ToolStripButton tsbShareDataSource;
		private ToolStripButton tsbEditSharedDataSource;
		/// <summary>
		/// Declared last but placed fifth in the Add drop-down by InitializeComponent.
		/// </summary>
		private ToolStripMenuItem addEmbeddedStylesheetToolStripMenuItem;

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReportExplorer));
			this.explorer = new GrapeCity.QuaveRen.Design.ReportExplorer.GenericExplorer();
			this.toolbarToolStrip = new System.Windows.Forms.ToolStrip();
			this.tsddbAdd = new System.Windows.Forms.ToolStripDropDownButton();
			this.addDataSourceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.addDataSetToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.addParameterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.addEmbeddedImageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.addEmbeddedStylesheetToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.tsbEdit = new System.Windows.Forms.ToolStripButton();
			this.tsbDelete = new System.Windows.Forms.ToolStripButton();
			this.tsbShareDataSource = new System.Windows.Forms.ToolStripButton();
			this.tsbEditSharedDataSource = new System.Windows.Forms.ToolStripButton();
			this.toolbarToolStrip.SuspendLayout();
			this.SuspendLayout();
			resources.ApplyResources(this.explorer, "genericExplorer1");
			this.explorer.Name = "genericExplorer1";
			this.toolbarToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsddbAdd,
            this.tsbEdit,
            this.tsbDelete,
            this.tsbShareDataSource,
            this.tsbEditSharedDataSource});
			resources.ApplyResources(this.toolbarToolStrip, "toolbarToolStrip");
			this.toolbarToolStrip.Name = "toolbarToolStrip";
			this.toolbarToolStrip.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.toolbarToolStrip_ItemClicked);
			this.tsddbAdd.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsddbAdd.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addDataSourceToolStripMenuItem,
            this.addDataSetToolStripMenuItem,
            this.addParameterToolStripMenuItem,
            this.addEmbeddedImageToolStripMenuItem,
            this.addEmbeddedStylesheetToolStripMenuItem});
			resources.ApplyResources(this.tsddbAdd, "tsddbAdd");
			this.tsddbAdd.Name = "tsddbAdd";
			this.addDataSourceToolStripMenuItem.Name = "addDataSourceToolStripMenuItem";
			resources.ApplyResources(this.addDataSourceToolStripMenuItem, "addDataSourceToolStripMenuItem");
			this.addDataSetToolStripMenuItem.Name = "addDataSetToolStripMenuItem";
			resources.ApplyResources(this.addDataSetToolStripMenuItem, "addDataSetToolStripMenuItem");
			this.addParameterToolStripMenuItem.Name = "addParameterToolStripMenuItem";
			resources.ApplyResources(this.addParameterToolStripMenuItem, "addParameterToolStripMenuItem");
			this.addEmbeddedImageToolStripMenuItem.Name = "addEmbeddedImageToolStripMenuItem";
			resources.ApplyResources(this.addEmbeddedImageToolStripMenuItem, "addEmbeddedImageToolStripMenuItem");
			this.addEmbeddedStylesheetToolStripMenuItem.Name = "addEmbeddedStylesheetToolStripMenuItem";
			resources.ApplyResources(this.addEmbeddedStylesheetToolStripMenuItem, "addEmbeddedStylesheetToolStripMenuItem");
			this.tsbEdit.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.tsbEdit, "tsbEdit");
			this.tsbEdit.Name = "tsbEdit";
			this.tsbDelete.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.tsbDelete, "tsbDelete");
			this.tsbDelete.Name = "tsbDelete";
			this.tsbShareDataSource.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.tsbShareDataSource, "tsbShareDataSource");
			this.tsbShareDataSource.Name = "tsbShareDataSource";
			this.tsbEditSharedDataSource.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.tsbEditSharedDataSource, "tsbEditSharedDataSource");
			this.tsbEditSharedDataSource.Name = "tsbEditSharedDataSource";
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.explorer);
			this.Controls.Add(this.toolbarToolStrip);
			this.Name = "ReportExplorer";
			this.toolbarToolStrip.ResumeLayout(false);
			this.toolbarToolStrip.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
