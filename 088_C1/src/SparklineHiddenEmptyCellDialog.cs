/*
 * A dialog where the user picks how sparklines show empty cells (gaps, zero or a connecting line)
 * and whether data in hidden rows and columns is plotted. The constructor builds and localizes the
 * controls, then sets them from the group's Excel setting. On OK, the choices go into a sparkline
 * command on the active sheet's selections, run through the spread's undo manager. The spread and
 * group are kept in fields from construction until the click.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FarPoint;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;
using FarPoint.Win.Spread.Chart;
using GrapeCity.Spreadsheet.Commands;

internal class SparklineHiddenEmptyCellDialog : Form
{
	private RalraNo _spread;

	private System.ComponentModel.Container _components;

	protected Button OkButton;

	protected new Button CancelButton;

	internal Label EmptyCellsLabel;

	internal RadioButton GapsRadio;

	internal RadioButton ZeroRadio;

	internal RadioButton ConnectRadio;

	internal CheckBox ShowHiddenCheck;

	protected ExcelSparklineGroup SparklineGroup;

	private void ApplyLocalizedText()
	{
		MultilingualResourcesManager manager = new MultilingualResourcesManager(typeof(SparklineHiddenEmptyCellDialog));
		Text = manager.GetString("ChartEmptyCellSetting.Title");
		EmptyCellsLabel.Text = manager.GetString("Label.ShowEmptyCellAs");
		GapsRadio.Text = manager.GetString("RadioButton.Gap");
		ZeroRadio.Text = manager.GetString("RadioButton.Zero");
		ConnectRadio.Text = manager.GetString("RadioButton.Connect");
		ShowHiddenCheck.Text = manager.GetString("CheckBox.ShowHiddenData");
		OkButton.Text = manager.GetString("Button.OK");
		CancelButton.Text = manager.GetString("Button.Cancel");
	}
	private void OkButton_Click(object sender, EventArgs e)
	{
		if (SparklineGroup == null)
		{
			return;
		}
		ExcelSparklineSetting excelSetting = SparklineGroup.GetExcelSetting();
		if (excelSetting == null)
		{
			return; 
		}
		DisplayBlanksAs displayBlanksAs;
		// With Connect checked, neither earlier branch matches, so the else gives Interpolated.
		if (GapsRadio.Checked)
		{
			displayBlanksAs = DisplayBlanksAs.NotPlotted;
		}
		else if (ZeroRadio.Checked)
		{
			displayBlanksAs = DisplayBlanksAs.Zero;
		}
		else
		{
			displayBlanksAs = DisplayBlanksAs.Interpolated;
		}
		var spread = _spread;
		var worksheet = (Worksheet)spread.ActiveSheet.AsWorksheet();
		// The change applies to the worksheet's current selections rather than only to
		// SparklineGroup, and running it through UndoManager makes it undoable.
		var command = SparklineCommand.ChangeDisplayEmpty(worksheet, worksheet.View.GetSelections(true), displayBlanksAs, ShowHiddenCheck.Checked);
		spread.UndoManager.Execute(command);
	}

	public SparklineHiddenEmptyCellDialog(RalraNo spread, ExcelSparklineGroup sparklineGroup)
	{
		InitializeComponent();
		// This must follow InitializeComponent, because the controls it writes to are null until
		// then.
		ApplyLocalizedText();
		if (sparklineGroup == null || sparklineGroup == null)
		{
			return;
		}
		SparklineGroup = sparklineGroup;
		// Only a line renderer allows the Connect option; other renderers disable it.
		if (SparklineGroup.Renderer is LineSparklineRenderer)
		{
			ConnectRadio.Enabled = true;
		}
		else
		{
			ConnectRadio.Enabled = false;
		}
		ExcelSparklineSetting excelSetting = SparklineGroup.GetExcelSetting();
		if (excelSetting == null)
		{
			return;
		}
		// If the stored style is none of the three, the designer default, Gaps, stays checked.
		if (excelSetting.DisplayEmptyCellsAs == EmptyValueStyle.Line)
		{
			ConnectRadio.Checked = true;
		}
		else if (excelSetting.DisplayEmptyCellsAs == EmptyValueStyle.Gap)
		{
			GapsRadio.Checked = true;
		}
		else if (excelSetting.DisplayEmptyCellsAs == EmptyValueStyle.Zero)
		{
			ZeroRadio.Checked = true;
		}
		ShowHiddenCheck.Checked = excelSetting.DisplayHidden;
		// This is reached only when the group and its setting are non-null; otherwise _spread
		// stays null.
		_spread = spread;
	}

	protected override void Dispose(bool disposing)
	{
		try
		{
			// _components is never assigned here, so this null check guards the call.
			if (disposing && this._components != null)
			{
				((IDisposable)_components).Dispose();
			}
		}
		finally
		{
			base.Dispose(disposing);
		}
	}

	[System.Diagnostics.DebuggerStepThrough]
	private void InitializeComponent()
	{
		OkButton = new Button();
		OkButton.Click += new System.EventHandler(OkButton_Click);
		CancelButton = new Button();
		EmptyCellsLabel = new Label();
		GapsRadio = new RadioButton();
		ZeroRadio = new RadioButton();
		ConnectRadio = new RadioButton();
		ShowHiddenCheck = new CheckBox();
		base.SuspendLayout();
		OkButton.DialogResult = DialogResult.OK;
		OkButton.Location = new Point(113, 101);
		OkButton.Name = "btnOk";
		OkButton.Size = new Size(80, 24);
		OkButton.TabIndex = 0;
		OkButton.Text = "OK";
		OkButton.UseVisualStyleBackColor = true;
		CancelButton.DialogResult = DialogResult.Cancel;
		CancelButton.Location = new Point(199, 101);
		CancelButton.Name = "btnCancel";
		CancelButton.Size = new Size(80, 24);
		CancelButton.TabIndex = 1;
		CancelButton.Text = "Cancel";
		CancelButton.UseVisualStyleBackColor = true;
		EmptyCellsLabel.AutoSize = true;
		EmptyCellsLabel.Location = new Point(9, 9);
		EmptyCellsLabel.Name = "Label1";
		EmptyCellsLabel.Size = new Size(106, 13);
		EmptyCellsLabel.TabIndex = 2;
		EmptyCellsLabel.Text = "Show empty cells as:";
		GapsRadio.AutoSize = true;
		GapsRadio.Checked = true;
		GapsRadio.Location = new Point(121, 9);
		GapsRadio.Name = "RadioButton1";
		GapsRadio.Size = new Size(50, 17);
		GapsRadio.TabIndex = 3;
		GapsRadio.TabStop = true;
		GapsRadio.Text = "&Gaps";
		GapsRadio.UseVisualStyleBackColor = true;
		ZeroRadio.AutoSize = true;
		ZeroRadio.Location = new Point(121, 32);
		ZeroRadio.Name = "RadioButton2";
		ZeroRadio.Size = new Size(47, 17);
		ZeroRadio.TabIndex = 4;
		ZeroRadio.Text = "&Zero";
		ZeroRadio.UseVisualStyleBackColor = true;
		ConnectRadio.AutoSize = true;
		ConnectRadio.Location = new Point(121, 55);
		ConnectRadio.Name = "RadioButton3";
		ConnectRadio.Size = new Size(161, 17);
		ConnectRadio.TabIndex = 5;
		ConnectRadio.Text = "&Connect data points with line";
		ConnectRadio.UseVisualStyleBackColor = true;
		ShowHiddenCheck.AutoSize = true;
		ShowHiddenCheck.Location = new Point(12, 78);
		ShowHiddenCheck.Name = "CheckBox1";
		ShowHiddenCheck.Size = new Size(211, 17);
		ShowHiddenCheck.TabIndex = 6;
		ShowHiddenCheck.Text = "Show data in &hidden rows and columns";
		ShowHiddenCheck.UseVisualStyleBackColor = true;
		base.AcceptButton = OkButton;
		base.AutoScaleDimensions = new SizeF(6f, 13f);
		base.AutoScaleMode = AutoScaleMode.Font;
		base.CancelButton = CancelButton;
		base.ClientSize = new Size(291, 134);
		base.Controls.Add(ShowHiddenCheck);
		base.Controls.Add(ConnectRadio);
		base.Controls.Add(ZeroRadio);
		base.Controls.Add(GapsRadio);
		base.Controls.Add(EmptyCellsLabel);
		base.Controls.Add(CancelButton);
		base.Controls.Add(OkButton);
		base.FormBorderStyle = FormBorderStyle.FixedDialog;
		base.KeyPreview = true;
		base.MaximizeBox = false;
		base.MinimizeBox = false;
		base.Name = "SparklineHiddenEmptyCellSetting";
		base.ShowInTaskbar = false;
		base.StartPosition = FormStartPosition.CenterParent;
		Text = "Hidden and Empty Cell Settings";
		base.ResumeLayout(false);
		base.PerformLayout();
	}
}
