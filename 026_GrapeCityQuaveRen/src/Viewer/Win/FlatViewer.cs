using System;
using GrapeCity.QuaveRen.Viewer.Win.Controls;

namespace GrapeCity.QuaveRen.Viewer.Win
{

#pragma warning disable SA1001
	/// <include file='Doc/Examples.xml' path='doc/example[@name="FlatViewer"]/*'/>
	/// <summary>
	/// FlatViewer control implements Flat design for <see cref="Viewer"/> in AR DIE.
	/// </summary>
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	[System.ComponentModel.ToolboxItem(false)]
	public class FlatViewer : System.Windows.Forms.UserControl
	{
		private Viewer _viewer;
		/// <summary>
		/// This public field is invoked by CloseViewer before the control is hidden.
		/// </summary>
		public Action? BackButtonAction = null;

		/// <include file='Doc/Examples.xml' path='doc/event[@name="ExportButtonClicked"]/*'/>
		/// <summary>
		/// The event occurs when Export button is clicked in the viewer.
		/// </summary>
		public event EventHandler? ExportButtonClicked;

		/// <include file='Doc/Examples.xml' path='doc/prop[@name="ReportViewer"]/*'/>
		public Viewer ReportViewer
		{
			get
			{
				return _viewer;
			}

			set
			{
				// Null is ignored and leaves the current viewer in place. Each non-null assignment
				// adds the viewer to viewerPanel and restyles it.
				if (value == null)
					return;
				if (_viewer != null && _viewer != value)
					viewerPanel.Controls.Remove(_viewer);
				_viewer = value;
				// The viewer's own tool strip is hidden because toolStripContainer supplies the
				// toolbar here.
				_viewer.ToolStripVisibility = false;
				var contextMenuStrip = new FlatMouseModeContextMenu { Name = "contextMenuStrip" };
				_viewer.ContextMenuStrip = contextMenuStrip;
				_viewer.SetFlatDesignerStyle();
				// The context menu is bound to the viewer's toolbar model, so it reflects the same
				// commands as that toolbar.
				contextMenuStrip.BindToModel(_viewer.ViewModel.Toolbar);
				viewerPanel.Controls.Add(_viewer);
				_viewer.Dock = System.Windows.Forms.DockStyle.Fill;
				_viewer.BackColor = System.Drawing.Color.FromArgb(224, 224, 224);
				_viewer.PagesBackColor = System.Drawing.Color.FromArgb(224, 224, 224);
				_viewer.Font = new System.Drawing.Font("Segoe UI", 9F,
					System.Drawing.FontStyle.Regular, 
					System.Drawing.GraphicsUnit.Point, ((byte)(204)));
				// Set last, after the viewer is fully configured.
				toolStripContainer.FlatViewer = this;
			}
		}

		/// <summary>
		///  Initializes a new instance of the FlatViewer class.
		/// </summary>
		public FlatViewer()
		{
			InitializeComponent();
			// Export requests from the tool strip surface as ExportButtonClicked. CallExportReport
			// goes through the same action.
			toolStripContainer.ExportAction += () =>
			{
				ExportButtonClicked?.Invoke(this,EventArgs.Empty);
			};
		}

		/// <summary>
		/// Determines, if Export button is enabled.
		/// </summary>
		/// <returns>True, if export button is enabled.</returns>
		public bool ExportEnabled()
		{
			return toolStripContainer.ExportButtonEnabled();
		}

		/// <include file='Doc/Examples.xml' path='doc/method[@name="EnableViewer"]/*'/>
		/// <summary>
		/// Enables or disables viewer.
		/// </summary>
		/// <param name="isEnable">Whether the viewer is enabled or not.</param>
		public void EnableViewer(bool isEnable)
		{
			this.Visible = isEnable;
			// ReportViewer must be set before enabling; otherwise _viewer is null here.
			if (isEnable)
			{
				_viewer.FocusPrimaryView();
			}
		}

		/// <include file='Doc/Examples.xml' path='doc/method[@name="CallExportReport"]/*'/>
		public void CallExportReport()
		{
			toolStripContainer.ExportAction?.Invoke();
		}

		/// <summary>
		/// Closes viewer.
		/// </summary>
		public void CloseViewer()
		{
			// The wait cursor is shown while the back action runs, then the viewer is hidden.
			this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
			BackButtonAction?.Invoke();
			EnableViewer(false);
			this.Cursor = System.Windows.Forms.Cursors.Default;
		}

		/// <summary>
		/// Releases the unmanaged resources used by the FlatViewer and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.viewerPanel = new System.Windows.Forms.Panel();
			this.toolStripContainer = new GrapeCity.QuaveRen.Viewer.Win.Controls.FlatToolStripContainer();
			this.SuspendLayout();
			// 
			// viewerPanel
			// 
			this.viewerPanel.BackColor = System.Drawing.Color.FromArgb(241, 241, 241);
			this.viewerPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.viewerPanel.Location = new System.Drawing.Point(0, 50);
			this.viewerPanel.Name = "viewerPanel";
			this.viewerPanel.Size = new System.Drawing.Size(1019, 701);
			this.viewerPanel.TabIndex = 1;
			// 
			// toolStripContainer
			// 
			this.toolStripContainer.Dock = System.Windows.Forms.DockStyle.Top;
			this.toolStripContainer.Location = new System.Drawing.Point(0, 0);
			this.toolStripContainer.Name = "toolStripContainer";
			this.toolStripContainer.FlatViewer = null;
			this.toolStripContainer.Size = new System.Drawing.Size(1019, 40);
			this.toolStripContainer.TabIndex = 0;
			// 
			// FlatViewer
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.viewerPanel);
			this.Controls.Add(this.toolStripContainer);
			this.Name = "FlatViewer";
			this.Size = new System.Drawing.Size(1019, 751);
			this.ResumeLayout(false);

		}
		#endregion

		#region Fields

		private System.Windows.Forms.Panel viewerPanel;
		private System.ComponentModel.IContainer components;

		private GrapeCity.QuaveRen.Viewer.Win.Controls.FlatToolStripContainer toolStripContainer;
		#endregion
	}
#pragma warning restore SA1001

}
