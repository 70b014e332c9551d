using System;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.ReportExplorer
{
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	[System.ComponentModel.ToolboxItem(false)]
	public partial class FlatReportExplorer : ReportExplorerInternal
	{
		internal override ArExplorerModel CreateARModel()
		{
			return new ArFlatExplorerModel();
		}

		internal override DdrExplorerModel CreateDDRModel()
		{
			return new DdrFlatExplorerModel();
		}

		private void InitTooltips()
		{
			toolTip.SetToolTip(bAdd, Resources.CommonResources.AddReportIntoLibraryFromFile);
			toolTip.SetToolTip(bEdit, Resources.CommonResources.Edit);
			toolTip.SetToolTip(bRemove, Resources.CommonResources.DataExplorerRemove);
			toolTip.SetToolTip(bShareDS, Resources.CommonResources.ShareDataSource);
			toolTip.SetToolTip(bEditSharedDS, Resources.CommonResources.DataExplorerEditSharedDataSource);
			toolTip.SetToolTip(bDelete, Resources.CommonResources.ExplorerTreeViewDelete);
		}

		internal override void InitializeToolbar()
		{
			bEdit.Tag = DdrDesigner.Services.Infrastructure.DdrCommands.DataExplorerEdit;
			bRemove.Tag = DdrDesigner.Services.Infrastructure.DdrCommands.DataExplorerRemove;
			bAdd.Tag = null;
			bShareDS.Tag = DdrDesigner.Services.Infrastructure.DdrCommands.DataExplorerShareDataSource;
			bEditSharedDS.Tag = DdrDesigner.Services.Infrastructure.DdrCommands.DataExplorerEditSharedDataSource;
			bAdd.Click += bAdd_Click;
			bEdit.Click += ExecuteButtonCommand;
			bRemove.Click += ExecuteButtonCommand;
			bShareDS.Click += ExecuteButtonCommand;
			bEditSharedDS.Click += ExecuteButtonCommand;
			bDelete.Click += DeleteExplorerItem;
		}

		internal override void UpdateToolbarCommandsAction()
		{
			if(Model is DummyModel)
				return;
			_addPanel.UpdateModel(Model);
			_addDropDown = new Viewer.Win.Controls.PopUpDropDown(_addPanel, addPanelVerticalOffset, addPanelHorizontalOffset);
			_addDropDown.IsDropDown = true;
			_addPanel.ClickAction += () => _addDropDown.Close();
			bAdd.Visible = !(Model is DummyModel) && ContentsVisible;
			bEdit.Visible = bRemove.Visible = ToolbarVisible;
			SetButtonEnabling(bEdit);
			SetButtonEnabling(bRemove);

			var arModel = Model as ArFlatExplorerModel;
			bDelete.Visible = arModel != null;
			if(arModel?.SelectedItem != null)
			{
				bDelete.Enabled = arModel.CanDelete(arModel.SelectedItem);
			}

			if(Model.SelectedItem?.Tag is PageReportModel.ReportParameter)
			{
				bEdit.Enabled = bRemove.Enabled = bDelete.Enabled = ParametersModifiable;
			}
			bShareDS.Visible = Model is DdrExplorerModel && Model.SelectedItem != null
				&& Model.SelectedItem.Tag is PageReportModel.DataSource
				&& !(Model as DdrExplorerModel).IsSelectedItemFromMasterReport
				&& string.IsNullOrEmpty(((PageReportModel.DataSource)Model.SelectedItem.Tag).DataSourceReference);
			SetButtonVisibility(bEditSharedDS);
		}

		private void bAdd_Click(object sender, System.EventArgs e)
		{
			if (_addDropDown != null)
				_addDropDown.Show(bAdd);
		}

		private void ExecuteButtonCommand(object sender, EventArgs e)
		{
			var but = sender as Button;
			if(but == null)
				return;
			ExecuteCommand((CommandID)but.Tag);
		}

		private void SetButtonVisibility(Button button)
		{
			var cmdId = (CommandID)button.Tag;
			if(cmdId == null)
				return;
			button.Visible = IsCommandButtonVisible(cmdId);
		}

		private void SetButtonEnabling(Button button)
		{
			var cmdId = (CommandID)button.Tag;
			if(cmdId == null)
				return;
			button.Enabled = IsCommandButtonEnabled(cmdId);
		}

		private void DeleteExplorerItem(object sender, EventArgs e)
		{
			var arModel = Model as ArFlatExplorerModel;
			if(arModel?.SelectedItem != null)
			{
				arModel.DeleteItem(arModel.SelectedItem);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			toolTip = new System.Windows.Forms.ToolTip(this.components);
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FlatReportExplorer));
			this.explorer = new FlatExplorer();
			this.toolbarPanel = new Win.Controls.TooltipPanel(toolTip);
			this.bRemove = new Viewer.Win.Controls.HoverButton();
			this.bDelete = new Viewer.Win.Controls.HoverButton();
			this.bEdit = new Viewer.Win.Controls.HoverButton();
			this.bAdd = new Viewer.Win.Controls.HoverButton();
			this.bShareDS = new Viewer.Win.Controls.HoverButton();
			this.bEditSharedDS = new Viewer.Win.Controls.HoverButton();
			this.toolbarPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// genericExplorer1
			// 
			this.explorer.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
			resources.ApplyResources(this.explorer, "genericExplorer1");
			this.explorer.InvertIcon = null;
			this.explorer.Name = "genericExplorer1";
			this.explorer.ReApplyColors = null;
			// 
			// toolbarPanel
			// 
			resources.ApplyResources(this.toolbarPanel, "toolbarPanel");
			this.toolbarPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
			this.toolbarPanel.Controls.Add(this.bDelete);
			this.toolbarPanel.Controls.Add(this.bEditSharedDS);
			this.toolbarPanel.Controls.Add(this.bShareDS);
			this.toolbarPanel.Controls.Add(this.bRemove);
			this.toolbarPanel.Controls.Add(this.bEdit);
			this.toolbarPanel.Controls.Add(this.bAdd);
			this.toolbarPanel.Name = "toolbarPanel";
			// 
			// bRemove
			// 
			this.bRemove.Active = false;
			this.bRemove.ActiveColor = System.Drawing.Color.Empty;
			this.bRemove.ActiveFontColor = System.Drawing.Color.Empty;
			resources.ApplyResources(this.bRemove, "bRemove");
			this.bRemove.FlatAppearance.BorderSize = 0;
			this.bRemove.HoverColor = System.Drawing.Color.Empty;
			this.bRemove.HoverFontColor = System.Drawing.Color.Empty;
			this.bRemove.IsTextShown = false;
			this.bRemove.Name = "bRemove";
			this.bRemove.NonActiveColor = System.Drawing.Color.Empty;
			this.bRemove.NonActiveFontColor = System.Drawing.Color.Empty;
			this.bRemove.UseVisualStyleBackColor = false;
			// 
			// bEdit
			// 
			this.bEdit.Active = false;
			this.bEdit.ActiveColor = System.Drawing.Color.Empty;
			this.bEdit.ActiveFontColor = System.Drawing.Color.Empty;
			resources.ApplyResources(this.bEdit, "bEdit");
			this.bEdit.FlatAppearance.BorderSize = 0;
			this.bEdit.HoverColor = System.Drawing.Color.Empty;
			this.bEdit.HoverFontColor = System.Drawing.Color.Empty;
			this.bEdit.IsTextShown = false;
			this.bEdit.Name = "bEdit";
			this.bEdit.NonActiveColor = System.Drawing.Color.Empty;
			this.bEdit.NonActiveFontColor = System.Drawing.Color.Empty;
			this.bEdit.UseVisualStyleBackColor = false;
			// 
			// bAdd
			// 
			this.bAdd.Active = false;
			this.bAdd.ActiveColor = System.Drawing.Color.Empty;
			this.bAdd.ActiveFontColor = System.Drawing.Color.Empty;
			resources.ApplyResources(this.bAdd, "bAdd");
			this.bAdd.FlatAppearance.BorderSize = 0;
			this.bAdd.HoverColor = System.Drawing.Color.Empty;
			this.bAdd.HoverFontColor = System.Drawing.Color.Empty;
			this.bAdd.IsTextShown = false;
			this.bAdd.Name = "bAdd";
			this.bAdd.NonActiveColor = System.Drawing.Color.Empty;
			this.bAdd.NonActiveFontColor = System.Drawing.Color.Empty;
			this.bAdd.UseVisualStyleBackColor = false;
			// 
			// bShareDS
			// 
			this.bShareDS.Active = false;
			this.bShareDS.ActiveColor = System.Drawing.Color.Empty;
			this.bShareDS.ActiveFontColor = System.Drawing.Color.Empty;
			resources.ApplyResources(this.bShareDS, "bShareDS");
			this.bShareDS.FlatAppearance.BorderSize = 0;
			this.bShareDS.HoverColor = System.Drawing.Color.Empty;
			this.bShareDS.HoverFontColor = System.Drawing.Color.Empty;
			this.bShareDS.IsTextShown = false;
			this.bShareDS.Name = "bShareDS";
			this.bShareDS.NonActiveColor = System.Drawing.Color.Empty;
			this.bShareDS.NonActiveFontColor = System.Drawing.Color.Empty;
			this.bShareDS.UseVisualStyleBackColor = false;
			// 
			// bEditSharedDS
			// 
			this.bEditSharedDS.Active = false;
			this.bEditSharedDS.ActiveColor = System.Drawing.Color.Empty;
			this.bEditSharedDS.ActiveFontColor = System.Drawing.Color.Empty;
			resources.ApplyResources(this.bEditSharedDS, "bEditSharedDS");
			this.bEditSharedDS.FlatAppearance.BorderSize = 0;
			this.bEditSharedDS.HoverColor = System.Drawing.Color.Empty;
			this.bEditSharedDS.HoverFontColor = System.Drawing.Color.Empty;
			this.bEditSharedDS.IsTextShown = false;
			this.bEditSharedDS.Name = "bEditSharedDS";
			this.bEditSharedDS.NonActiveColor = System.Drawing.Color.Empty;
			this.bEditSharedDS.NonActiveFontColor = System.Drawing.Color.Empty;
			this.bEditSharedDS.UseVisualStyleBackColor = false;
			// 
			// bDelete
			// 
			this.bDelete.Active = false;
			this.bDelete.ActiveColor = System.Drawing.Color.Empty;
			this.bDelete.ActiveFontColor = System.Drawing.Color.Empty;
			resources.ApplyResources(this.bDelete, "bDelete");
			this.bDelete.FlatAppearance.BorderSize = 0;
			this.bDelete.HoverColor = System.Drawing.Color.Empty;
			this.bDelete.HoverFontColor = System.Drawing.Color.Empty;
			this.bDelete.IsTextShown = false;
			this.bDelete.Name = "bDelete";
			this.bDelete.NonActiveColor = System.Drawing.Color.Empty;
			this.bDelete.NonActiveFontColor = System.Drawing.Color.Empty;
			this.bDelete.UseVisualStyleBackColor = false;
			// 
			// FlatReportExplorer
			//
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
			this.Controls.Add(this.explorer);
			this.Controls.Add(this.toolbarPanel);
			this.Name = "FlatReportExplorer";
			this.toolbarPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		GrapeCity.QuaveRen.Viewer.Win.Controls.PopUpDropDown _addDropDown;
		FlatReportExplorerAddPopupPanel _addPanel;
		private System.ComponentModel.IContainer components;
		private Win.Controls.TooltipPanel toolbarPanel;
		private Viewer.Win.Controls.HoverButton bAdd;
		private Viewer.Win.Controls.HoverButton bEdit;
		private Viewer.Win.Controls.HoverButton bRemove;
		private Viewer.Win.Controls.HoverButton bDelete;
		private System.Windows.Forms.ToolTip toolTip;
		private Viewer.Win.Controls.HoverButton bEditSharedDS;
		private Viewer.Win.Controls.HoverButton bShareDS;

		#region GetDC
		[System.Runtime.InteropServices.DllImport("User32.dll")]
		internal static extern IntPtr GetDCEx(IntPtr hWnd, IntPtr hRgn, int flags);
		[System.Runtime.InteropServices.DllImport("User32.dll")]
		internal static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);
		#endregion

		#region Paint Border

		private void OnPaint(object sender, PaintEventArgs e)
		{
			var lineColor = Color.FromArgb(224, 224, 224);
			var flags = DeviceContextValues.LockWindowUpdate | DeviceContextValues.Cache | DeviceContextValues.Window;
			var handle = Handle;
			var region = IntPtr.Zero;
			var hdc = GetDCEx(handle, region, (int)flags);
			using(var graphics = Graphics.FromHdc(hdc))
			using(var pen = new Pen(lineColor, 1f))
				graphics.DrawLine(pen,
				new Point(toolbarPanel.Left + 4, toolbarPanel.Bottom - 1),
				new Point(toolbarPanel.Right - 2, toolbarPanel.Bottom - 1));
			ReleaseDC(handle, hdc);
		}
		#endregion
	}
}
