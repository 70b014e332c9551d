/*
 * Shows a popup panel with three mouse-mode buttons for the viewer: pan, selection and snapshot. A
 * click sends the chosen MouseMode to the toolbar view model's SetMouseMode command and then calls
 * ClickAction, which the owner may set. Each button's Active flag is bound to the toolbar's
 * MouseMode, so the highlight follows the view model rather than the click itself. The constructor
 * must build the controls before it scales and binds them.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Common.Internal;
using GrapeCity.QuaveRen.Viewer.Win.Behaviors;
using GrapeCity.QuaveRen.Viewer.Win.Internal;
using GrapeCity.QuaveRen.Viewer.Win.Properties;
using GrapeCity.Viewer.Common.Model;
using ToolStrip = System.Windows.Forms.ToolStrip;
using DpiScaling = GrapeCity.QuaveRen.Viewer.Win.Internal.u;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
	internal class MouseModePopUpPanel : PopUpPanel
	{
		public MouseModePopUpPanel(Viewer viewer)
		{
			_viewer = viewer;
			InitializeComponent();

			Font = DefaultFontFactory.DefaultWinFormsFont;

			panModeBtn.blockClick = true;
			selectionModeBtn.blockClick = true;
			snapshotModeBtn.blockClick = true;

			// Scale has to run after InitializeComponent because it rewrites the designer's pixel
			// values in place, and a second call would scale the already scaled values again.
			Scale();

			// Each binding sets Active to true only when the current mode matches that button, so
			// at most one of the three buttons is shown as active at a time.
			panModeBtn.Bind(_viewer.ViewModel.Toolbar, m => m.MouseMode, (btn, mode) => btn.Active = mode == MouseMode.Pan);
			snapshotModeBtn.Bind(_viewer.ViewModel.Toolbar, m => m.MouseMode, (btn, mode) => btn.Active = mode == MouseMode.Snapshot);
			selectionModeBtn.Bind(_viewer.ViewModel.Toolbar, m => m.MouseMode,
				(btn, mode) => btn.Active = mode == MouseMode.Selection);
		}

		private void Scale()
		{
			panModeBtn.ImageSize = DpiScaling.ScaleToCurrentDpi(panModeBtn.ImageSize);
			// X and Y go through separate helpers, so the designer's (10, 7) image position is
			// converted one axis at a time.
			panModeBtn.ImagePosition = new Point(DpiScaling.ScaleToCurrentDpiX(panModeBtn.ImagePosition.X), DpiScaling.ScaleToCurrentDpiY(panModeBtn.ImagePosition.Y));
			panModeBtn.HorizontalTextOffset = DpiScaling.ScaleToCurrentDpiX(panModeBtn.HorizontalTextOffset);

			selectionModeBtn.ImageSize = DpiScaling.ScaleToCurrentDpi(selectionModeBtn.ImageSize);
			selectionModeBtn.ImagePosition = new Point(DpiScaling.ScaleToCurrentDpiX(selectionModeBtn.ImagePosition.X), DpiScaling.ScaleToCurrentDpiY(selectionModeBtn.ImagePosition.Y));
			selectionModeBtn.HorizontalTextOffset = DpiScaling.ScaleToCurrentDpiX(selectionModeBtn.HorizontalTextOffset);

			snapshotModeBtn.ImageSize = DpiScaling.ScaleToCurrentDpi(snapshotModeBtn.ImageSize);
			snapshotModeBtn.ImagePosition = new Point(DpiScaling.ScaleToCurrentDpiX(snapshotModeBtn.ImagePosition.X), DpiScaling.ScaleToCurrentDpiY(snapshotModeBtn.ImagePosition.Y));
			snapshotModeBtn.HorizontalTextOffset = DpiScaling.ScaleToCurrentDpiX(snapshotModeBtn.HorizontalTextOffset);
		}

		private void panModeBtn_Click(object sender, EventArgs e)
		{
			_viewer.ViewModel.Toolbar.SetMouseMode.Execute(MouseMode.Pan);
			// ClickAction runs only after the mode command has been executed, and the
			// null-conditional call still lets the mode change when no owner has set a handler.
			ClickAction?.Invoke();
		}

		private void selectionModeBtn_Click(object sender, EventArgs e)
		{
			_viewer.ViewModel.Toolbar.SetMouseMode.Execute(MouseMode.Selection);
			ClickAction?.Invoke();
		}

		private void snapshotModeBtn_Click(object sender, EventArgs e)
		{
			_viewer.ViewModel.Toolbar.SetMouseMode.Execute(MouseMode.Snapshot);
			ClickAction?.Invoke();
		}

		#region Disposable members

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#endregion

		private void InitializeComponent()
		{
			var resources = new ComponentResourceManager(typeof(MouseModePopUpPanel));
			this.panel1 = new Panel();
			this.snapshotModeBtn = new ToolHoverButton();
			this.selectionModeBtn = new ToolHoverButton();
			this.panModeBtn = new ToolHoverButton();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
			this.panel1.Controls.Add(this.snapshotModeBtn);
			this.panel1.Controls.Add(this.selectionModeBtn);
			this.panel1.Controls.Add(this.panModeBtn);
			this.panel1.Name = "panel1";
			// 
			// snapshotModeBtn
			// 
			this.snapshotModeBtn.Active = false;
			this.snapshotModeBtn.Image = Resources.CmdIcon_FlatMouseModeSnapshot;
			this.snapshotModeBtn.ActiveColor = System.Drawing.Color.FromArgb(((int)(((byte)(175)))), ((int)(((byte)(175)))), ((int)(((byte)(175)))));
			this.snapshotModeBtn.ActiveFontColor = System.Drawing.Color.Empty;
			resources.ApplyResources(this.snapshotModeBtn, "snapshotModeBtn");
			this.snapshotModeBtn.FlatAppearance.BorderSize = 0;
			this.snapshotModeBtn.HoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(216)))), ((int)(((byte)(216)))), ((int)(((byte)(216)))));
			this.snapshotModeBtn.IsTextShown = true;
			this.snapshotModeBtn.Name = "snapshotModeBtn";
			this.snapshotModeBtn.NonActiveColor = System.Drawing.Color.Empty;
			this.snapshotModeBtn.NonActiveFontColor = System.Drawing.Color.Empty;
			this.snapshotModeBtn.UseVisualStyleBackColor = true;
			this.snapshotModeBtn.HorizontalTextOffset = 40;
			this.snapshotModeBtn.ImagePosition = new System.Drawing.Point(10, 7);
			this.snapshotModeBtn.ImageSize = new System.Drawing.Size(24, 24);
			this.snapshotModeBtn.Click += new System.EventHandler(snapshotModeBtn_Click);
			// 
			// selectionModeBtn
			// 
			this.selectionModeBtn.Active = false;
			this.selectionModeBtn.Image = Resources.CmdIcon_FlatMouseModeCopySelect;
			this.selectionModeBtn.ActiveColor = System.Drawing.Color.FromArgb(((int)(((byte)(175)))), ((int)(((byte)(175)))), ((int)(((byte)(175)))));
			this.selectionModeBtn.ActiveFontColor = System.Drawing.Color.Empty;
			resources.ApplyResources(this.selectionModeBtn, "selectionModeBtn");
			this.selectionModeBtn.FlatAppearance.BorderSize = 0;
			this.selectionModeBtn.HoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(216)))), ((int)(((byte)(216)))), ((int)(((byte)(216)))));
			this.selectionModeBtn.IsTextShown = true;
			this.selectionModeBtn.Name = "selectionModeBtn";
			this.selectionModeBtn.NonActiveColor = System.Drawing.Color.Empty;
			this.selectionModeBtn.NonActiveFontColor = System.Drawing.Color.Empty;
			this.selectionModeBtn.UseVisualStyleBackColor = true;
			this.selectionModeBtn.HorizontalTextOffset = 40;
			this.selectionModeBtn.ImagePosition = new System.Drawing.Point(10, 7);
			this.selectionModeBtn.ImageSize = new System.Drawing.Size(24, 24);
			this.selectionModeBtn.Click += new System.EventHandler(selectionModeBtn_Click);
			// 
			// panModeBtn
			// 
			this.panModeBtn.Active = false;
			this.panModeBtn.Image = Resources.CmdIcon_FlatMouseModePan;
			this.panModeBtn.ActiveColor = System.Drawing.Color.FromArgb(((int)(((byte)(175)))), ((int)(((byte)(175)))), ((int)(((byte)(175)))));
			this.panModeBtn.ActiveFontColor = System.Drawing.Color.Empty;
			resources.ApplyResources(this.panModeBtn, "panModeBtn");
			this.panModeBtn.FlatAppearance.BorderSize = 0;
			this.panModeBtn.HoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(216)))), ((int)(((byte)(216)))), ((int)(((byte)(216)))));
			this.panModeBtn.IsTextShown = true;
			this.panModeBtn.Name = "panModeBtn";
			this.panModeBtn.NonActiveColor = System.Drawing.Color.Empty;
			this.panModeBtn.NonActiveFontColor = System.Drawing.Color.Empty;
			this.panModeBtn.UseVisualStyleBackColor = true;
			this.panModeBtn.HorizontalTextOffset = 40;
			this.panModeBtn.ImagePosition = new System.Drawing.Point(10, 7);
			this.panModeBtn.ImageSize = new System.Drawing.Size(24, 24);
			this.panModeBtn.Click += new System.EventHandler(panModeBtn_Click);
			// 
			// MouseModePopUpPanel
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			resources.ApplyResources(this, "$this");
			this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
			this.Controls.Add(this.panel1);
			this.Name = "MouseModePopUpPanel";
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// The owner sets this delegate, and each of the three click handlers calls it after
		/// changing the mouse mode.
		/// </summary>
		internal Action ClickAction;
		private Viewer _viewer;
		private System.ComponentModel.IContainer components;
		private Panel panel1;
		private ToolHoverButton snapshotModeBtn;
		private ToolHoverButton selectionModeBtn;
		private ToolHoverButton panModeBtn;
	}
}
