/*
 * A designer toolbar that edits a ChartArea's 3D projection and lighting. It holds a 3D toggle
 * button and two drop-down buttons, each hosting an editor control. InitFrom binds the toolbar to
 * an area and loads the editors from it. Later edits are written back through storeTo when the
 * toggle changes or a drop-down closes. InitFrom therefore has to run before the user touches any
 * button.
 */
namespace GrapeCity.QuaveRen.Chart.Win.Designer.Toolbars
{
	internal class ToolBarChartView : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.Container components;
		private System.Windows.Forms.ToolStrip tbarLightAndViewpoint;
		private System.Windows.Forms.ToolStripSeparator _1;
		private System.Windows.Forms.ToolStripSeparator _2;
		private System.Windows.Forms.ToolStripButton tb3D;
		private System.Windows.Forms.ToolStripSeparator _11;
		private System.Windows.Forms.ToolStripDropDownButton projectionDropDownButton;
		private System.Windows.Forms.ToolStripDropDownButton lightDropDownButton;
		/// <summary>
		/// Created at field initialisation so the constructor can attach them as the drop-down
		/// panels of their buttons.
		/// </summary>
		private ToolBarChartView.ProjectionToolBtn dropDownProjection = new ToolBarChartView.ProjectionToolBtn();
		private ToolBarChartView.LightToolBtn dropDownLight = new ToolBarChartView.LightToolBtn();
		/// <summary>
		/// The area that every handler writes edits back into; it is set by InitFrom and cleared on
		/// dispose.
		/// </summary>
		private ChartArea currentArea;
		public ToolBarChartView()
		{
			this.InitializeComponent();
			this.Font = GrapeCity.QuaveRen.Chart.Win.DefaultFontFactory.DefaultWinFormsFont;
			this.LocalizeComponent();
			this.tbarLightAndViewpoint.Renderer = new GrapeCity.QuaveRen.Chart.Win.Descriptors.ToolBarRenderer();
			// Sizes the user control to exactly the height of the strip it contains.
			base.Height = this.tbarLightAndViewpoint.Height;
			System.Windows.Forms.ImageList imageList = new System.Windows.Forms.ImageList();
			imageList.ImageSize = new System.Drawing.Size(1, 16);
			this.tbarLightAndViewpoint.ImageList = imageList;
			this.projectionDropDownButton.DropDown = this.dropDownProjection;
			this.lightDropDownButton.DropDown = this.dropDownLight;
		}
		/// <summary>
		/// Passes the same factory to both hosted editors, which take it from the drop-downs.
		/// </summary>
		internal void SetCanvasFactory(System.Func<System.Drawing.Graphics, GrapeCity.QuaveRen.Chart.Graphics.Canvas> canvasFactory)
		{
			this.dropDownProjection.SetCanvasFactory(canvasFactory);
			this.dropDownLight.SetCanvasFactory(canvasFactory);
		}
		private void LocalizeComponent()
		{
			this.tb3D.Text = Globalization.strings.bwz;
			this.tb3D.Font = this.Font;
			this.tb3D.ToolTipText = Globalization.strings.bxa;
			this.tb3D.Font = this.Font;
			this.projectionDropDownButton.Text = Globalization.strings.bxd;
			this.projectionDropDownButton.Font = this.Font;
			this.projectionDropDownButton.ToolTipText = Globalization.strings.bxe;
			this.projectionDropDownButton.Font = this.Font;
			this.lightDropDownButton.Text = Globalization.strings.bxb;
			this.lightDropDownButton.Font = this.Font;
			this.lightDropDownButton.ToolTipText = Globalization.strings.bxc;
			this.lightDropDownButton.Font = this.Font;
		}
		public void InitFrom(ChartArea ctl)
		{
			// Set first because assigning tb3D.Checked below can raise CheckedChanged, which
			// immediately calls storeTo on currentArea.
			this.currentArea = ctl;
			this.dropDownLight.Control.InitFrom(ctl.Light);
			this.dropDownProjection.Control.InitFrom(ctl);
			// Any projection type other than Classic counts as 3D, so the toggle is on for any
			// such type.
			this.tb3D.Checked = ctl.Projection.ProjectionType != GrapeCity.QuaveRen.Chart.Graphics.ProjectionType.Classic;
			this.projectionDropDownButton.Enabled = this.tb3D.Checked;
		}
		/// <summary>
		/// Copies the editors' state into the area; the toggle alone decides the projection type,
		/// Custom when on and Classic when off.
		/// </summary>
		private void storeTo(ChartArea ctl)
		{
			// An area loaded with some other non-Classic type is stored back as Custom.
			ctl.Projection.ProjectionType = (this.tb3D.Checked ? GrapeCity.QuaveRen.Chart.Graphics.ProjectionType.Custom : GrapeCity.QuaveRen.Chart.Graphics.ProjectionType.Classic);
			this.dropDownLight.Control.StoreTo(ctl);
			// Projection editor values are written only in 3D mode; in Classic mode the area's
			// existing viewpoint settings are left untouched.
			if (ctl.Projection.ProjectionType != GrapeCity.QuaveRen.Chart.Graphics.ProjectionType.Classic)
			{
				this.dropDownProjection.Control.StoreTo(ctl);
			}
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (this.components != null)
				{
					this.components.Dispose();
				}
				// Drops the reference so the toolbar does not keep the chart area reachable after
				// disposal.
				this.currentArea = null;
			}
			base.Dispose(disposing);
		}
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GrapeCity.QuaveRen.Chart.Win.Designer.Toolbars.ToolBarChartView));
			this.tbarLightAndViewpoint = new System.Windows.Forms.ToolStrip();
			this._1 = new System.Windows.Forms.ToolStripSeparator();
			this.tb3D = new System.Windows.Forms.ToolStripButton();
			this._11 = new System.Windows.Forms.ToolStripSeparator();
			this.projectionDropDownButton = new System.Windows.Forms.ToolStripDropDownButton();
			this._2 = new System.Windows.Forms.ToolStripSeparator();
			this.lightDropDownButton = new System.Windows.Forms.ToolStripDropDownButton();
			this.tbarLightAndViewpoint.SuspendLayout();
			base.SuspendLayout();
			resources.ApplyResources(this.tbarLightAndViewpoint, GrapeCity.QuaveRen.Chart.Win.Descriptors.ResourceKeys.GetString(57612));
			this.tbarLightAndViewpoint.Items.AddRange(new System.Windows.Forms.ToolStripItem[]
			{
				this._1,
				this.tb3D,
				this._11,
				this.projectionDropDownButton,
				this._2,
				this.lightDropDownButton
			});
			this.tbarLightAndViewpoint.Name = GrapeCity.QuaveRen.Chart.Win.Descriptors.ResourceKeys.GetString(57612);
			this._1.Name = GrapeCity.QuaveRen.Chart.Win.Descriptors.ResourceKeys.GetString(57574);
			resources.ApplyResources(this._1, GrapeCity.QuaveRen.Chart.Win.Descriptors.ResourceKeys.GetString(57574));
			this.tb3D.CheckOnClick = true;
			this.tb3D.Name = GrapeCity.QuaveRen.Chart.Win.Descriptors.ResourceKeys.GetString(57541);
			resources.ApplyResources(this.tb3D, GrapeCity.QuaveRen.Chart.Win.Descriptors.ResourceKeys.GetString(57541));
			this.tb3D.CheckedChanged += new System.EventHandler(this.tb3D_CheckedChanged);
			this._11.Name = GrapeCity.QuaveRen.Chart.Win.Descriptors.ResourceKeys.GetString(57511);
			resources.ApplyResources(this._11, GrapeCity.QuaveRen.Chart.Win.Descriptors.ResourceKeys.GetString(57511));
			this.projectionDropDownButton.Name = GrapeCity.QuaveRen.Chart.Win.Descriptors.ResourceKeys.GetString(57531);
			resources.ApplyResources(this.projectionDropDownButton, GrapeCity.QuaveRen.Chart.Win.Descriptors.ResourceKeys.GetString(57531));
			this.projectionDropDownButton.DropDownClosed += new System.EventHandler(this.projectionDropDownButton_DropDownClosed);
			this._2.Name = GrapeCity.QuaveRen.Chart.Win.Descriptors.ResourceKeys.GetString(57489);
			resources.ApplyResources(this._2, GrapeCity.QuaveRen.Chart.Win.Descriptors.ResourceKeys.GetString(57489));
			this.lightDropDownButton.Name = GrapeCity.QuaveRen.Chart.Win.Descriptors.ResourceKeys.GetString(57458);
			resources.ApplyResources(this.lightDropDownButton, GrapeCity.QuaveRen.Chart.Win.Descriptors.ResourceKeys.GetString(57458));
			this.lightDropDownButton.DropDownClosed += new System.EventHandler(this.lightDropDownButton_DropDownClosed);
			base.Controls.Add(this.tbarLightAndViewpoint);
			base.Name = GrapeCity.QuaveRen.Chart.Win.Descriptors.ResourceKeys.GetString(57425);
			resources.ApplyResources(this, GrapeCity.QuaveRen.Chart.Win.Descriptors.ResourceKeys.GetString(57382));
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			base.AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
			this.tbarLightAndViewpoint.ResumeLayout(false);
			this.tbarLightAndViewpoint.PerformLayout();
			base.ResumeLayout(false);
			base.PerformLayout();
		}
		/// <summary>
		/// Projection settings only make sense in 3D, so their drop-down follows the toggle, and
		/// the change is committed at once.
		/// </summary>
		private void tb3D_CheckedChanged(object sender, System.EventArgs e)
		{
			this.projectionDropDownButton.Enabled = this.tb3D.Checked;
			this.tbarLightAndViewpoint.Invalidate();
			this.storeTo(this.currentArea);
		}
		/// <summary>
		/// Edits made inside the drop-down are committed only when it closes.
		/// </summary>
		private void projectionDropDownButton_DropDownClosed(object sender, System.EventArgs e)
		{
			this.storeTo(this.currentArea);
		}
		private void lightDropDownButton_DropDownClosed(object sender, System.EventArgs e)
		{
			this.storeTo(this.currentArea);
		}

		/// <summary>
		/// A drop-down panel that hosts a LightDirCtl through a ToolStripControlHost and exposes it
		/// through Control.
		/// </summary>
		private class LightToolBtn : System.Windows.Forms.ToolStripDropDown
		{
			private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.LightDirCtl control = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.LightDirCtl();

			public LightToolBtn()
			{
				this.Items.Add(new System.Windows.Forms.ToolStripControlHost(this.control));
			}

			internal void SetCanvasFactory(System.Func<System.Drawing.Graphics, GrapeCity.QuaveRen.Chart.Graphics.Canvas> canvasFactory)
			{
				this.control.SetCanvasFactory(canvasFactory);
			}

			public GrapeCity.QuaveRen.Chart.Win.Designer.Controls.LightDirCtl Control
			{
				get
				{
					return this.control;
				}
			}
		}


		/// <summary>
		/// A drop-down panel that hosts a ViewPointProjectionCtl in the same way, for the
		/// projection button.
		/// </summary>
		private class ProjectionToolBtn : System.Windows.Forms.ToolStripDropDown
		{
			private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.ViewPointProjectionCtl control = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.ViewPointProjectionCtl();

			public ProjectionToolBtn()
			{
				this.Items.Add(new System.Windows.Forms.ToolStripControlHost(this.control));
			}

			internal void SetCanvasFactory(System.Func<System.Drawing.Graphics, GrapeCity.QuaveRen.Chart.Graphics.Canvas> canvasFactory)
			{
				this.control.SetCanvasFactory(canvasFactory);
			}

			public GrapeCity.QuaveRen.Chart.Win.Designer.Controls.ViewPointProjectionCtl Control
			{
				get
				{
					return this.control;
				}
			}
		}
	}
}
