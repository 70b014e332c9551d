/*
 * Edits a LabelInfo's alignment and format string through two combo boxes. AttachObject, also
 * reached through the DisplayedObject setter, stores the label and enables the control only when a
 * label is given. It then loads that label's values into the boxes, and any later user change in
 * either box writes straight back to the stored label. The isSelectionChanging flag is raised
 * while values are loaded so that the format handlers do not write them back. An ErrorProvider
 * shows any exception the label throws when given a format it rejects.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Chart.Win.Designer.Controls;
using GrapeCity.QuaveRen.Chart.Win.Descriptors;
using Strings = GrapeCity.QuaveRen.Chart.Win.Globalization.strings;
namespace GrapeCity.QuaveRen.Chart.Win.Designer.Toolbars;
internal class ToolBarLabelInfo : UserControl, IDisplayedObjectEditor
{
	private Panel panel1;

	private FlatComboBox comboBoxAlignment;

	private Label label1;

	private Label label2;

	private ErrorProvider errorProvider1;

	private FlatComboBox fcbLabelFormat;

	private IContainer components;

	private bool isSelectionChanging = false;

	private LabelInfo currentObject;

	public ToolBarLabelInfo()
	{
		InitializeComponent();
		base.Font = DefaultFontFactory.DefaultWinFormsFont;
		LocalizeComponent();
		comboBoxAlignment.Items.Clear();
		// The nine alignments are added in reading order: top row to bottom row, and left to right
		// within each row.
		Alignment[] array = new Alignment[9]
		{
			Alignment.TopLeft,
			Alignment.Top,
			Alignment.TopRight,
			Alignment.Left,
			Alignment.Center,
			Alignment.Right,
			Alignment.BottomLeft,
			Alignment.Bottom,
			Alignment.BottomRight
		};
		foreach (Alignment alignment in array)
		{
			comboBoxAlignment.Items.Add(new ChartUtilities.EnumItem(alignment, typeof(Alignment)));
		}
		fcbLabelFormat.Items.Clear();
		fcbLabelFormat.Items.AddRange(ChartUtilities.GetStdLabelsFormats());
	}

	private void LocalizeComponent()
	{
		((Control)label1).Text = Strings.bxz;
		((Control)label2).Text = Strings.bya;
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		components = new Container();
		ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(ToolBarLabelInfo));
		panel1 = new Panel();
		fcbLabelFormat = new FlatComboBox();
		label1 = new Label();
		comboBoxAlignment = new FlatComboBox();
		label2 = new Label();
		errorProvider1 = new ErrorProvider(components);
		((Control)panel1).SuspendLayout();
		((ISupportInitialize)errorProvider1).BeginInit();
		((Control)this).SuspendLayout();
		((Control)panel1).Controls.Add((Control)(object)fcbLabelFormat);
		((Control)panel1).Controls.Add((Control)(object)label1);
		((Control)panel1).Controls.Add((Control)(object)comboBoxAlignment);
		((Control)panel1).Controls.Add((Control)(object)label2);
		componentResourceManager.ApplyResources(panel1, ResourceKeys.atk(60306));
		((Control)panel1).Name = ResourceKeys.atk(60306);
		componentResourceManager.ApplyResources(fcbLabelFormat, ResourceKeys.atk(60309));
		((Control)fcbLabelFormat).Name = ResourceKeys.atk(60309);
		((Control)fcbLabelFormat).Validating += new CancelEventHandler(fcbLabelFormat_Validating);
		fcbLabelFormat.SelectedIndexChanged += new EventHandler(fcbLabelFormat_SelectedIndexChanged);
		((Control)fcbLabelFormat).Validated += new EventHandler(fcbLabelFormat_Validated);
		componentResourceManager.ApplyResources(label1, ResourceKeys.atk(60225));
		((Control)label1).Name = ResourceKeys.atk(60225);
		comboBoxAlignment.DropDownStyle = ComboBoxStyle.DropDownList;
		componentResourceManager.ApplyResources(comboBoxAlignment, ResourceKeys.atk(60248));
		((Control)comboBoxAlignment).Name = ResourceKeys.atk(60248);
		comboBoxAlignment.SelectedIndexChanged += new EventHandler(comboBoxAlignment_SelectedIndexChanged);
		componentResourceManager.ApplyResources(label2, ResourceKeys.atk(60168));
		((Control)label2).Name = ResourceKeys.atk(60168);
		errorProvider1.ContainerControl = this;
		componentResourceManager.ApplyResources(errorProvider1, ResourceKeys.atk(60163));
		((Control)this).Controls.Add((Control)(object)panel1);
		((Control)this).Name = ResourceKeys.atk(60158);
		componentResourceManager.ApplyResources(this, ResourceKeys.atk(60111));
		((Control)panel1).ResumeLayout(false);
		((ISupportInitialize)errorProvider1).EndInit();
		((UserControl)this).AutoScaleMode = AutoScaleMode.Dpi;
		((ContainerControl)this).AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
		((Control)this).ResumeLayout(false);
	}

	public void AttachObject(LabelInfo label)
	{
		// A null label disables the whole control and skips the reload, so the boxes keep showing
		// the previous label's values.
		currentObject = label;
		((Control)this).Enabled = currentObject != null;
		if (currentObject != null)
		{
			redisplayObject();
		}
	}

	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public object DisplayedObject
	{
		get
		{
			return currentObject;
		}
		set
		{
			AttachObject(value as LabelInfo);
		}
	}

	private void redisplayObject()
	{
		// Raised so that setting the format text below does not make the format handlers write the
		// same value back into the label.
		isSelectionChanging = true;
		comboBoxAlignment.SelectedItem = new ChartUtilities.EnumItem(currentObject.Alignment, typeof(Alignment));
		((Control)fcbLabelFormat).Text = currentObject.Format;
		isSelectionChanging = false;
	}

	private void comboBoxAlignment_SelectedIndexChanged(object sender, EventArgs e)
	{
		if (currentObject != null)
		{
			ChartUtilities.EnumItem enumItem = (ChartUtilities.EnumItem)comboBoxAlignment.SelectedItem;
			currentObject.Alignment = (Alignment)enumItem.Value;
		}
	}

	private void fcbLabelFormat_SelectedIndexChanged(object sender, EventArgs e)
	{
		if (isSelectionChanging)
		{
			return;
		}
		try
		{
			// Only a pick from the list lands here; a format typed by hand is written by the
			// Validating handler when focus leaves the box.
			currentObject.Format = fcbLabelFormat.SelectedItem.ToString();
		}
		catch (Exception ex)
		{
			errorProvider1.SetError(sender as Control, ex.Message);
		}
	}

	private void fcbLabelFormat_Validating(object sender, CancelEventArgs e)
	{
		if (isSelectionChanging)
		{
			return;
		}
		try
		{
			currentObject.Format = ((Control)fcbLabelFormat).Text;
		}
		catch (Exception ex)
		{
			errorProvider1.SetError(sender as Control, ex.Message);
			// Cancelling keeps focus in the format box until the label accepts the text;
			// Validated, which clears the error, runs only after a validation that was not
			// cancelled.
			e.Cancel = true;
		}
	}

	private void fcbLabelFormat_Validated(object sender, EventArgs e)
	{
		errorProvider1.SetError(sender as Control, string.Empty);
	}
}
