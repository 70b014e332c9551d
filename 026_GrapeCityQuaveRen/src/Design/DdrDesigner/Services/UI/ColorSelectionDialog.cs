/*
 * A fixed-size modal form showing a ColorDropDown that fills the area above a bottom panel with a
 * Cancel button. Picking a color on a non-custom page stores it, sets DialogResult to OK and
 * closes the form. Callers then read the choice through Color.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI
{
	using Tools;
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using System.ComponentModel;
	using Design.Resources;
	using GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes;
	using ReportViewerWinForms.UI.Controls;
	using ITheme = GrapeCity.QuaveRen.Expressions.ITheme;

	internal class ColorSelectionDialog : Form
	{
		private Panel panel1;
		private ButtonEx btnCancel;
		private Color color;
		private ColorDropDown colorPanel;
		private readonly IServiceProvider serviceProvider;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private readonly Container components = null;

		/// <summary>
		/// Both fields must be set before InitializeComponent, which reads them to build the
		/// drop-down around the initial color.
		/// </summary>
		internal ColorSelectionDialog(Color selectedColor, IServiceProvider provider)
		{
			this.serviceProvider = provider;
			this.color = selectedColor;
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			panel1 = new DesignerActionUI.Controls.PanelEx();
			ITheme theme = this.serviceProvider.GetService(typeof(ITheme)) as ITheme;
			colorPanel = new ColorDropDown(theme, color, this.serviceProvider, true, false, false);
			btnCancel = new ButtonEx(this.serviceProvider, null);
			panel1.SuspendLayout();
			SuspendLayout();
			// panel1
			panel1.Controls.Add(this.btnCancel);
			panel1.Dock = DockStyle.Bottom;
			panel1.Location = new System.Drawing.Point(0, 226);
			panel1.Name = "panel1";
			panel1.Size = new System.Drawing.Size(214, 40);
			panel1.TabIndex = 0;
			// btnCancel
			btnCancel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
			btnCancel.DialogResult = DialogResult.Cancel;
			btnCancel.Location = new System.Drawing.Point(120, 9);
			btnCancel.Name = "btnCancel";
			btnCancel.Size = new Size(80, 23);
			btnCancel.TabIndex = 1;
			btnCancel.Text = CommonResources.ColorDialogButtonCancel;
			// colorPanel
			colorPanel.Dock = DockStyle.Fill;
			colorPanel.SelectedColorChanged += this.OnSelectedColorChanged;
			// ColorSelectionDialog
			CancelButton = this.btnCancel;
			AutoScaleBaseSize = new Size(5, 13);
			ClientSize = new Size(214, panel1.Height + colorPanel.Height);
			Controls.Add(panel1);
			Controls.Add(colorPanel);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "ColorSelectionDialog";
			ShowInTaskbar = false;
			SizeGripStyle = SizeGripStyle.Hide;
			StartPosition = FormStartPosition.CenterParent;
			Text = CommonResources.ColorDialogTitle;
			TopMost = true;
			panel1.ResumeLayout(false);
			colorPanel.BringToFront();
			Width = 208;
			ResumeLayout(false);
		}

		internal Color Color
		{
			get { return color; }
		}

		private void OnSelectedColorChanged(object sender, EventArgs e)
		{
			// While the custom page is open, changes are ignored and the dialog stays open.
			if (colorPanel.IsCustomPageShown)
			{
				return;
			}

			color = colorPanel.SelectedColor;
			DialogResult = DialogResult.OK;
			Close();
		}
	}
}
