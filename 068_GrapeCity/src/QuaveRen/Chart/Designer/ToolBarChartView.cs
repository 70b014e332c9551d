/*
 * Edits a ChartArea's projection and lighting from a toolbar made of a 3D toggle and two
 * dropdowns: one hosts a projection editor and the other a light-direction editor. InitFrom loads
 * the area into the toggle and both editors. Toggling 3D or closing either dropdown calls storeTo,
 * which writes the settings back into the same area. InitFrom must run before the user can toggle
 * or close anything, because storeTo writes to currentArea.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Chart.Designer
{
	internal class ToolBarChartView : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.ToolStrip tbarLightAndViewpoint;
		private System.Windows.Forms.ToolStripSeparator _1;
		private System.Windows.Forms.ToolStripSeparator _2;
		private System.Windows.Forms.ToolStripButton tb3D;
		private System.Windows.Forms.ToolStripSeparator _11;
		private System.Windows.Forms.ToolStripDropDownButton projectionDropDownButton;
		private System.Windows.Forms.ToolStripDropDownButton lightDropDownButton;
		/// <summary>
		/// The area that InitFrom loaded and storeTo writes to; Dispose clears it.
		/// </summary>
		private ChartArea currentArea;

		private ProjectionToolBtn dropDownProjection = new ProjectionToolBtn();
		private LightToolBtn dropDownLight = new LightToolBtn();

		public ToolBarChartView()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			LocalizeComponent();
			this.tbarLightAndViewpoint.Renderer = new Internal.RiskToolStripRenderer();
			this.Height = tbarLightAndViewpoint.Height;

			ImageList il = new ImageList();
			il.ImageSize = new System.Drawing.Size(1, 16);		
			this.tbarLightAndViewpoint.ImageList = il;

			this.projectionDropDownButton.DropDown = dropDownProjection;
			this.lightDropDownButton.DropDown = dropDownLight;
		}

		void LocalizeComponent()
		{
			this.tb3D.Text = Globalization.strings.ToolBarChartView_tb3DText;
			this.tb3D.ToolTipText = Globalization.strings.ToolBarChartView_tb3DToolTipText;
			this.projectionDropDownButton.Text = Globalization.strings.ToolBarChartView_tbProjectionText;
			this.projectionDropDownButton.ToolTipText = Globalization.strings.ToolBarChartView_tbProjectionToolTipText;
			this.lightDropDownButton.Text = Globalization.strings.ToolBarChartView_tbLightText;
			this.lightDropDownButton.ToolTipText = Globalization.strings.ToolBarChartView_tbLightToolTipText;
		}

		public void InitFrom(ChartArea ctl)
		{
			// Set first because changing the 3D toggle below can raise CheckedChanged, whose
			// handler stores into currentArea.
			this.currentArea = ctl;
			this.dropDownLight.Control.InitFrom(ctl.Light);
			this.dropDownProjection.Control.InitFrom(ctl);

			this.tb3D.Checked = ctl.Projection.ProjectionType == GrapeCity.QuaveRen.Chart.Graphics.ProjectionType.Projective;
			// The projection dropdown is usable only while the projective (3D) mode is checked.
			this.projectionDropDownButton.Enabled = this.tb3D.Checked;
		}

		/// <summary>
		/// The projection type always follows the toggle, and light settings are always stored. The
		/// projection editor's settings are stored only for a non-orthogonal projection, so they
		/// stay untouched while 3D is off.
		/// </summary>
		private void storeTo(ChartArea ctl)
		{
			Projection projection = ctl.Projection;
			projection.ProjectionType = tb3D.Checked ? GrapeCity.QuaveRen.Chart.Graphics.ProjectionType.Projective : GrapeCity.QuaveRen.Chart.Graphics.ProjectionType.Orthogonal;
			this.dropDownLight.Control.StoreTo(ctl);
			if (ctl.Projection.ProjectionType != GrapeCity.QuaveRen.Chart.Graphics.ProjectionType.Orthogonal)
				this.dropDownProjection.Control.StoreTo(ctl);
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing)
				if (this.components != null)
					this.components.Dispose();
			this.currentArea = null;

			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ToolBarChartView));
			this.tbarLightAndViewpoint = new System.Windows.Forms.ToolStrip();
			this._1 = new System.Windows.Forms.ToolStripSeparator();
			this.tb3D = new System.Windows.Forms.ToolStripButton();
			this._11 = new System.Windows.Forms.ToolStripSeparator();
			this.projectionDropDownButton = new System.Windows.Forms.ToolStripDropDownButton();
			this._2 = new System.Windows.Forms.ToolStripSeparator();
			this.lightDropDownButton = new System.Windows.Forms.ToolStripDropDownButton();
			this.tbarLightAndViewpoint.SuspendLayout();
			this.SuspendLayout();
			// 
			// tbarLightAndViewpoint
			// 
			resources.ApplyResources(this.tbarLightAndViewpoint, "tbarLightAndViewpoint");
			this.tbarLightAndViewpoint.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._1,
            this.tb3D,
            this._11,
            this.projectionDropDownButton,
            this._2,
            this.lightDropDownButton});
			this.tbarLightAndViewpoint.Name = "tbarLightAndViewpoint";
			// 
			// _1
			// 
			this._1.Name = "_1";
			resources.ApplyResources(this._1, "_1");
			// 
			// tb3D
			// 
			this.tb3D.CheckOnClick = true;
			this.tb3D.Name = "tb3D";
			resources.ApplyResources(this.tb3D, "tb3D");
			this.tb3D.CheckedChanged += new System.EventHandler(this.tb3D_CheckedChanged);
			// 
			// _11
			// 
			this._11.Name = "_11";
			resources.ApplyResources(this._11, "_11");
			// 
			// projectionDropDownButton
			// 
			this.projectionDropDownButton.Name = "projectionDropDownButton";
			resources.ApplyResources(this.projectionDropDownButton, "projectionDropDownButton");
			this.projectionDropDownButton.DropDownClosed += new System.EventHandler(this.projectionDropDownButton_DropDownClosed);
			// 
			// _2
			// 
			this._2.Name = "_2";
			resources.ApplyResources(this._2, "_2");
			// 
			// lightDropDownButton
			// 
			this.lightDropDownButton.Name = "lightDropDownButton";
			resources.ApplyResources(this.lightDropDownButton, "lightDropDownButton");
			this.lightDropDownButton.DropDownClosed += new System.EventHandler(this.lightDropDownButton_DropDownClosed);
			// 
			// ToolBarChartView
			// 
			this.Controls.Add(this.tbarLightAndViewpoint);
			this.Name = "ToolBarChartView";
			resources.ApplyResources(this, "$this");
			this.tbarLightAndViewpoint.ResumeLayout(false);
			this.tbarLightAndViewpoint.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private void tb3D_CheckedChanged(object sender, System.EventArgs e)
		{
			// Keeps the projection dropdown's enabled state in step with the toggle, then commits
			// the new projection type.
			projectionDropDownButton.Enabled = tb3D.Checked;
			tbarLightAndViewpoint.Invalidate();
			storeTo(currentArea);
		}

		private void projectionDropDownButton_DropDownClosed(object sender, System.EventArgs e)
		{
			// Edits made in the projection editor are committed when its dropdown closes, not on
			// each change.
			storeTo(currentArea);
		}

		private void lightDropDownButton_DropDownClosed(object sender, System.EventArgs e)
		{
			// Light edits are likewise committed when the light dropdown closes.
			storeTo(currentArea);
		}

		/// <summary>
		/// A dropdown whose single item hosts a ViewPointProjectionCtl; Control exposes that editor
		/// for InitFrom and StoreTo.
		/// </summary>
		private class ProjectionToolBtn : ToolStripDropDown
		{
			private ViewPointProjectionCtl control = new ViewPointProjectionCtl();
			public ViewPointProjectionCtl Control { get { return control; } }
			public ProjectionToolBtn()
			{
				this.Items.Add(new ToolStripControlHost(control));
			}
		}

		/// <summary>
		/// A dropdown whose single item hosts a LightDirCtl; Control exposes it for loading and
		/// storing the area's light.
		/// </summary>
		private class LightToolBtn : ToolStripDropDown
		{
			private LightDirCtl control = new LightDirCtl();
			public LightDirCtl Control { get { return control; } }
			public LightToolBtn()
			{
				this.Items.Add(new ToolStripControlHost(control));
			}
		}
	}
}
