/*
 * A designer panel that shows one chart axis in tabbed controls and writes each edit straight back
 * to that axis. The host calls OnSelectionChange, which runs attach to copy the axis properties
 * into the controls while _isSelectionChanging is set, so the change events raised by that copying
 * do not write back. After that, the control handlers (CheckedChanged, SelectedIndexChanged,
 * TextChanged, Validating or Validated) push their values onto _currentAxis. Numeric combo boxes
 * go through validateDoubleValue, and errors are shown by errorProvider1. attach adds the
 * custom-axis tab for a CustomAxis and removes it for any other non-null axis.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using GrapeCity.QuaveRen.Chart.Win.Designer.Controls;
using GrapeCity.QuaveRen.Chart.Win.Designer.Toolbars;

namespace GrapeCity.QuaveRen.Chart.Win.Designer
{
	/// <summary>
	/// Implements the designer host interface so the collection editor can hand it the selected
	/// axis; it edits only the one axis held in _currentAxis.
	/// </summary>
	internal class AxisEditor : System.Windows.Forms.UserControl, Support.IDesignerItemHost
	{
		#region C O N S T A N T S
		/// <summary>
		/// Bounds the scale list to powers of ten from -12 to 12, giving 25 entries.
		/// </summary>
		const int MAX_SCALE_POW = 12;
		/// <summary>
		/// Used with a bare "\n" when splitting the labels text box, so both line-ending styles end
		/// a label.
		/// </summary>
		const string CRLF = "\r\n";
		const string PARENTAXIS_NONE = "(none)";
		#endregion

		private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.TabControlEx tabControl1;
		private System.Windows.Forms.TabPage tabCommon;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.CheckBox cbVisible;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Toolbars.ToolBarLineStyle tbarAxisLine;
		private System.Windows.Forms.RadioButton rbNumeric;
		private System.Windows.Forms.RadioButton rbCategories;
		private System.Windows.Forms.TabPage tabLabels;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatNumericUpDown nudLabelsGap;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatTextBox txtLabels;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Toolbars.ToolBarFont tbarLabelsFont;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatTextBox txtLabelsFormat;
		private System.Windows.Forms.CheckBox cbLabelsVisible;
		private System.Windows.Forms.TabPage tabTickmarks;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Toolbars.ToolBarFont tbatTitleFont;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatTextBox txtTitle;
		private System.Windows.Forms.TabPage tabCustomAxis;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label label9;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatComboBox cmbParentAxis;
		private System.Windows.Forms.CheckBox cbCustomAxisDeriveMin;
		private System.Windows.Forms.CheckBox cbCustomAxisDeriveMax;
		private AxisTickEditor minorTickEditor;
		private System.Windows.Forms.Label label6;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatComboBox comboBoxArrowStyle;
		private System.Windows.Forms.RadioButton rbLogarithmic;
		private System.Windows.Forms.CheckBox cbSmartLabels;
		private AxisTickEditor majorTickEditor;
		private System.Windows.Forms.ErrorProvider errorProvider1;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label10;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatComboBox cmbScale;
		private System.Windows.Forms.CheckBox cbDisplayScaleInTitle;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.CheckBox cbDrawAxisInside;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Panel panelCustomLabelsProp;
		private System.Windows.Forms.Label label12;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatComboBox comboBoxAxisPos;
		private System.Windows.Forms.Label label13;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatComboBox comboBoxTickOffset;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatComboBox comboBoxMin;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatComboBox comboBoxMax;
		private System.Windows.Forms.CheckBox checkBoxStaggerLabels;
		private Designer.Controls.YaPanel panelAxisType;
		private Designer.Controls.YaPanel yaPanelMajorTick;
		private Designer.Controls.YaPanel yaPanel2;
		private Designer.Controls.YaPanel yaPanel1;
		private Designer.Controls.YaPanel yaPanel3;
		private Designer.Controls.YaPanel yaPanel4;
		private Designer.Controls.FlatComboBox cmbCustomAxisLength;
		private Designer.Controls.FlatComboBox cmbCustomAxisLocation;
		private System.Windows.Forms.CheckBox cbLabelsAtBottom;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Set through CollMgr; txtTitle_Validated calls it to refresh the item's name, so it must
		/// be set before titles are edited.
		/// </summary>
		private CollectionEditor			collMgr;
		/// <summary>
		/// The axis every handler writes to; null while nothing is selected, in which case attach
		/// disables the whole control.
		/// </summary>
		private AxisBase					_currentAxis;
		/// <summary>
		/// True only while attach copies axis values into controls; every write-back handler
		/// returns early while it is set, so filling controls does not modify the axis.
		/// </summary>
		private bool						_isSelectionChanging;

		public AxisEditor()
		{
			// Controls must exist before LocalizeComponent and the list fills below touch them.
			InitializeComponent();

			LocalizeComponent();

			cmbScale.Sorted = false;
			// Discards the designer's resource entries and rebuilds the list so each entry carries
			// its exponent as a NamedValue.
			cmbScale.Items.Clear();
			for (int pow=-MAX_SCALE_POW; pow<=MAX_SCALE_POW; pow++)
			{
				// The text is built from the absolute power; for negative powers it is then
				// reshaped below.
				double val = Math.Pow(10, Math.Abs(pow));
				string s = val.ToString(Support.ResourceLookup.LookupValue(54778));
				if (pow<0)
				{				
					// For negative powers the formatted characters are reversed and the character
					// at position 2 of the reversed text is dropped, keeping the two before it and
					// everything after it.
					char[] chs = s.ToCharArray();
					Array.Reverse(chs);
					StringBuilder sb = new StringBuilder(chs.Length);
					sb.Append(chs, 0, 2);
					sb.Append(chs, 3, chs.Length-3);
					s = sb.ToString();
				}
				s = Math.Pow(10, pow).ToString(Support.ResourceLookup.LookupValue(54752)) + Support.ResourceLookup.LookupValue(54760) + s;		
				// The stored value is the exponent, not the factor; index 0 holds -12 and index 24
				// holds 12, so exponent 3 sits at index 15.
				cmbScale.Items.Add(new Support.NamedValue(s, pow));
			}
			cmbParentAxis.Items.Clear();

			comboBoxArrowStyle.Items.Clear();
			// Only these three arrow types are offered; attach selects one by building an equal
			// wrapper for the axis value.
			foreach(ArrowType at in new ArrowType[] {ArrowType.None, ArrowType.Lines, ArrowType.Triangle})
			{
				comboBoxArrowStyle.Items.Add(new Support.UiHelpers.TypedValueWrapper(at, typeof(ArrowType)));
			}
		}

		/// <summary>
		/// Overwrites the texts applied from resources in InitializeComponent with localized
		/// strings.
		/// </summary>
		private void LocalizeComponent()
		{
			yaPanel1.Text = Globalization.strings.AxisEditor_yaPanel1;
			yaPanel2.Text = Globalization.strings.AxisEditor_yaPanel2;
			yaPanel3.Text = Globalization.strings.AxisEditor_yaPanel3;
			yaPanel4.Text = Globalization.strings.AxisEditor_yaPanel4;
			label1.Text = Globalization.strings.AxisEditor_label1;
			label2.Text = Globalization.strings.AxisEditor_label2;
			label3.Text = Globalization.strings.AxisEditor_label3;
			label4.Text = Globalization.strings.AxisEditor_label4;
			label5.Text = Globalization.strings.AxisEditor_label5;
			label6.Text = Globalization.strings.AxisEditor_label6;
			label7.Text = Globalization.strings.AxisEditor_label7;
			label8.Text = Globalization.strings.AxisEditor_label8;
			label9.Text = Globalization.strings.AxisEditor_label9;
			label10.Text = Globalization.strings.AxisEditor_label10;
			label11.Text = Globalization.strings.AxisEditor_label11;
			label12.Text = Globalization.strings.AxisEditor_label12;
			label13.Text = Globalization.strings.AxisEditor_label13;

			rbNumeric.Text = Globalization.strings.AxisEditor_rbNumeric;
			rbCategories.Text = Globalization.strings.AxisEditor_rbCategories;
			rbLogarithmic.Text = Globalization.strings.AxisEditor_rbLogarithmic;
			panelAxisType.Text = Globalization.strings.AxisEditor_panelAxisType;
			cbLabelsAtBottom.Text = Globalization.strings.AxisEditor_cbLabelsAtBottom;
			cbDrawAxisInside.Text = Globalization.strings.AxisEditor_cbDrawAxisInside;

			cbVisible.Text = Globalization.strings.AxisEditor_cbVisible;
			tabCommon.Text = Globalization.strings.AxisEditor_tabCommon;
			cbDisplayScaleInTitle.Text = Globalization.strings.AxisEditor_cbDisplayScaleInTitle;
			cbLabelsVisible.Text = Globalization.strings.AxisEditor_cbLabelsVisible;
			cbSmartLabels.Text = Globalization.strings.AxisEditor_cbSmartLabels;
			checkBoxStaggerLabels.Text = Globalization.strings.AxisEditor_checkBoxStaggerLabels;
			tabLabels.Text = Globalization.strings.AxisEditor_tabLabels;
			yaPanelMajorTick.Text = Globalization.strings.AxisEditor_yaPanelMajorTick;
			tabTickmarks.Text = Globalization.strings.AxisEditor_tabTickmarks;
			cbCustomAxisDeriveMin.Text = Globalization.strings.AxisEditor_cbCustomAxisDeriveMin;
			cbCustomAxisDeriveMax.Text = Globalization.strings.AxisEditor_cbCustomAxisDeriveMax;
			tabCustomAxis.Text = Globalization.strings.AxisEditor_tabCustomAxis;
		}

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

				// Drops the axis reference so the disposed editor does not keep the chart object
				// alive.
				_currentAxis = null;
			}

			collMgr = null;

			base.Dispose( disposing );
		}

		/// <summary>
		/// Shows NaN as the combo box's first list item and any other value as plain text;
		/// validateDoubleValue maps a selected list item back to NaN, so the first item stands for
		/// NaN in both directions.
		/// </summary>
		private void displayValueToCombo(double value, ComboBox comboBox)
		{
			if (double.IsNaN(value))
			{
				comboBox.SelectedIndex = 0;
				comboBox.Text = comboBox.SelectedItem.ToString();
			}
			else
			{
				comboBox.Text = value.ToString();
			}
		}

		/// <summary>
		/// Copies every property of the axis into the controls; a null axis clears the line and
		/// font toolbars and disables the control.
		/// </summary>
		private void attach(AxisBase axis) 
		{
			_isSelectionChanging = true;

			_currentAxis = axis;
			if (axis != null) 
			{
				cbVisible.Checked = axis.Visible;
				// Any axis type other than Categorical or Numerical is shown as logarithmic.
				RadioButton rb = axis.AxisType == AxisType.Categorical ? rbCategories :
					axis.AxisType == AxisType.Numerical? rbNumeric : rbLogarithmic;
				rb.Checked = true;

				comboBoxArrowStyle.SelectedItem = new Support.UiHelpers.TypedValueWrapper(axis.Arrow, typeof(ArrowType));

				cbDrawAxisInside.Checked = axis.LabelsInside;
				cbLabelsAtBottom.Checked = axis.LabelsAtBottom;
				cbDisplayScaleInTitle.Checked = axis.DisplayScale;

				txtTitle.Text = axis.Title;
				tbatTitleFont.InitFrom(axis.TitleFont);

				tbarLabelsFont.InitFrom(axis.LabelFont);
				txtLabelsFormat.Text = axis.LabelFormat;
				tbarAxisLine.AttachObject(axis.Line);

				cbLabelsVisible.Checked = axis.LabelsVisible;
				checkBoxStaggerLabels.Checked = axis.StaggerLabels;
				cbSmartLabels.Checked = axis.SmartLabels;
				nudLabelsGap.Value = axis.LabelsGap;

				majorTickEditor.InitFromTickInfo(axis.MajorTick);
				minorTickEditor.InitFromTickInfo(axis.MinorTick);

				displayValueToCombo(axis.Min, comboBoxMin);
				displayValueToCombo(axis.Max, comboBoxMax);
				displayValueToCombo(axis.Position, comboBoxAxisPos);
				displayValueToCombo(axis.TickOffset, comboBoxTickOffset);

				#region S C A L E
				// Walks from the last entry down and stops at the first exact match of Scale with
				// 10^exponent; for example Scale 1000 matches exponent 3 and selects index 15.
				int scaleIndex = -1;
				for (int index=cmbScale.Items.Count-1; 
						index >= 0 && scaleIndex < 0; index--)
				{
					Support.NamedValue si = cmbScale.Items[index] as Support.NamedValue;
					if (axis.Scale == Math.Pow(10, si.Value))
					{
						scaleIndex = index;
					}
				}
				if (scaleIndex < 0)
				{
					// A scale that is not an exact power of ten in range is shown as its number
					// text instead of a selection.
					cmbScale.Text = axis.Scale.ToString();
				}
				else
				{
					cmbScale.SelectedIndex = scaleIndex;
				}

				#endregion // S C A L E
				#region L A B E L S
				// Each label is prefixed with the separator string and the leading separator is
				// then cut off; labels A and B become A, separator, B.
				StringBuilder sb = new StringBuilder();
				foreach (string label in axis.Labels)
				{
					sb.Append(Support.ResourceLookup.LookupValue(54764));
					sb.Append(label);
				}
				
				if (sb.Length > 0)
				{
					txtLabels.Text 
						= sb.ToString(Support.ResourceLookup.LookupValue(54764).Length, sb.Length-Support.ResourceLookup.LookupValue(54764).Length);
				}
				else
				{
					txtLabels.Text = string.Empty;
				}
				#endregion // L A B E L S
				#region C U S T O M   A X I S
				CustomAxis ca = axis as CustomAxis;
				if (ca != null)
				{
					cbCustomAxisDeriveMin.Checked = ca.MinDerived;
					cbCustomAxisDeriveMax.Checked = ca.MaxDerived;

					displayValueToCombo(ca.PlacementLength, cmbCustomAxisLength);
					displayValueToCombo(ca.PlacementLocation, cmbCustomAxisLocation);

					cmbParentAxis.Items.Clear();
					// The Axis type converter supplies the candidate parent axes, with the
					// context's Instance telling it which custom axis is asking.
					TypeConverter tc = TypeDescriptor.GetConverter(typeof(Axis));
					MyTypeDescriptorContext tdc = new MyTypeDescriptorContext();
					tdc.Instance = ca;
					foreach (AxisBase al in tc.GetStandardValues(tdc))
					{
						if (al != null)
						{
							cmbParentAxis.Items.Add(al);
						}
						else
						{
							// A null candidate is shown as a placeholder string; choosing it later
							// sets Parent to null because the string is not an Axis.
							cmbParentAxis.Items.Add(Support.ResourceLookup.LookupValue(54767));
						}
					}
					cmbParentAxis.SelectedItem = ca.Parent;

					// Guards against adding the tab twice when consecutive selections are both
					// custom axes.
					if (!tabControl1.TabPages.Contains(tabCustomAxis))
					{
						tabControl1.TabPages.Add(tabCustomAxis);
					}
				}
				else
				{
					tabControl1.TabPages.Remove(tabCustomAxis);
				}

				// Always returns to the first tab, since the previously selected tab may have just
				// been removed.
				tabControl1.SelectedIndex = 0;
				#endregion // C U S T O M   A X I S
			}
			else
			{
				tbarAxisLine.AttachObject(null);
				tbarLabelsFont.InitFrom((FontInfo)null);
			}
			this.Enabled = (axis != null);
			
			_isSelectionChanging = false;
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AxisEditor));
			this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
			this.tabControl1 = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.TabControlEx();
			this.tabCommon = new System.Windows.Forms.TabPage();
			this.yaPanel4 = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.YaPanel();
			this.tbatTitleFont = new GrapeCity.QuaveRen.Chart.Win.Designer.Toolbars.ToolBarFont();
			this.txtTitle = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatTextBox();
			this.yaPanel3 = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.YaPanel();
			this.comboBoxArrowStyle = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatComboBox();
			this.label6 = new System.Windows.Forms.Label();
			this.tbarAxisLine = new GrapeCity.QuaveRen.Chart.Win.Designer.Toolbars.ToolBarLineStyle();
			this.panelAxisType = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.YaPanel();
			this.rbNumeric = new System.Windows.Forms.RadioButton();
			this.rbCategories = new System.Windows.Forms.RadioButton();
			this.rbLogarithmic = new System.Windows.Forms.RadioButton();
			this.comboBoxAxisPos = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatComboBox();
			this.cbLabelsAtBottom = new System.Windows.Forms.CheckBox();
			this.cbDrawAxisInside = new System.Windows.Forms.CheckBox();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.cbVisible = new System.Windows.Forms.CheckBox();
			this.label12 = new System.Windows.Forms.Label();
			this.label13 = new System.Windows.Forms.Label();
			this.comboBoxTickOffset = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatComboBox();
			this.comboBoxMin = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatComboBox();
			this.comboBoxMax = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatComboBox();
			this.tabLabels = new System.Windows.Forms.TabPage();
			this.label5 = new System.Windows.Forms.Label();
			this.panelCustomLabelsProp = new System.Windows.Forms.Panel();
			this.txtLabels = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatTextBox();
			this.label10 = new System.Windows.Forms.Label();
			this.label11 = new System.Windows.Forms.Label();
			this.cmbScale = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatComboBox();
			this.cbDisplayScaleInTitle = new System.Windows.Forms.CheckBox();
			this.txtLabelsFormat = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatTextBox();
			this.label7 = new System.Windows.Forms.Label();
			this.cbLabelsVisible = new System.Windows.Forms.CheckBox();
			this.nudLabelsGap = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatNumericUpDown();
			this.cbSmartLabels = new System.Windows.Forms.CheckBox();
			this.label4 = new System.Windows.Forms.Label();
			this.tbarLabelsFont = new GrapeCity.QuaveRen.Chart.Win.Designer.Toolbars.ToolBarFont();
			this.checkBoxStaggerLabels = new System.Windows.Forms.CheckBox();
			this.tabTickmarks = new System.Windows.Forms.TabPage();
			this.yaPanel1 = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.YaPanel();
			this.majorTickEditor = new GrapeCity.QuaveRen.Chart.Win.Designer.AxisTickEditor();
			this.yaPanelMajorTick = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.YaPanel();
			this.minorTickEditor = new GrapeCity.QuaveRen.Chart.Win.Designer.AxisTickEditor();
			this.tabCustomAxis = new System.Windows.Forms.TabPage();
			this.panel2 = new System.Windows.Forms.Panel();
			this.cbCustomAxisDeriveMin = new System.Windows.Forms.CheckBox();
			this.cmbParentAxis = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.cbCustomAxisDeriveMax = new System.Windows.Forms.CheckBox();
			this.yaPanel2 = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.YaPanel();
			this.cmbCustomAxisLocation = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatComboBox();
			this.cmbCustomAxisLength = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatComboBox();
			this.label8 = new System.Windows.Forms.Label();
			this.label9 = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
			this.tabControl1.SuspendLayout();
			this.tabCommon.SuspendLayout();
			this.yaPanel4.SuspendLayout();
			this.yaPanel3.SuspendLayout();
			this.panelAxisType.SuspendLayout();
			this.tabLabels.SuspendLayout();
			this.panelCustomLabelsProp.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.nudLabelsGap)).BeginInit();
			this.tabTickmarks.SuspendLayout();
			this.yaPanel1.SuspendLayout();
			this.yaPanelMajorTick.SuspendLayout();
			this.tabCustomAxis.SuspendLayout();
			this.panel2.SuspendLayout();
			this.yaPanel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// errorProvider1
			// 
			this.errorProvider1.ContainerControl = this;
			resources.ApplyResources(this.errorProvider1, "errorProvider1");
			// 
			// tabControl1
			// 
			this.tabControl1.ActiveFrameColor = System.Drawing.Color.AliceBlue;
			this.tabControl1.Controls.Add(this.tabCommon);
			this.tabControl1.Controls.Add(this.tabLabels);
			this.tabControl1.Controls.Add(this.tabTickmarks);
			this.tabControl1.Controls.Add(this.tabCustomAxis);
			resources.ApplyResources(this.tabControl1, "tabControl1");
			this.tabControl1.InactiveColor = System.Drawing.Color.FromArgb(((int)(((byte)(125)))), ((int)(((byte)(165)))), ((int)(((byte)(224)))));
			this.tabControl1.InactiveFrameColor = System.Drawing.Color.FromArgb(((int)(((byte)(202)))), ((int)(((byte)(225)))), ((int)(((byte)(252)))));
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.OutlineColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(45)))), ((int)(((byte)(150)))));
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.TextColor = System.Drawing.Color.Black;
			// 
			// tabCommon
			// 
			this.tabCommon.BackColor = System.Drawing.Color.AliceBlue;
			this.tabCommon.Controls.Add(this.yaPanel4);
			this.tabCommon.Controls.Add(this.yaPanel3);
			this.tabCommon.Controls.Add(this.panelAxisType);
			this.tabCommon.Controls.Add(this.comboBoxAxisPos);
			this.tabCommon.Controls.Add(this.cbLabelsAtBottom);
			this.tabCommon.Controls.Add(this.cbDrawAxisInside);
			this.tabCommon.Controls.Add(this.label3);
			this.tabCommon.Controls.Add(this.label2);
			this.tabCommon.Controls.Add(this.cbVisible);
			this.tabCommon.Controls.Add(this.label12);
			this.tabCommon.Controls.Add(this.label13);
			this.tabCommon.Controls.Add(this.comboBoxTickOffset);
			this.tabCommon.Controls.Add(this.comboBoxMin);
			this.tabCommon.Controls.Add(this.comboBoxMax);
			resources.ApplyResources(this.tabCommon, "tabCommon");
			this.tabCommon.Name = "tabCommon";
			// 
			// yaPanel4
			// 
			resources.ApplyResources(this.yaPanel4, "yaPanel4");
			this.yaPanel4.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(45)))), ((int)(((byte)(150)))));
			this.yaPanel4.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.yaPanel4.BorderWidth = 1;
			this.yaPanel4.Controls.Add(this.tbatTitleFont);
			this.yaPanel4.Controls.Add(this.txtTitle);
			this.yaPanel4.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(3)))), ((int)(((byte)(56)))), ((int)(((byte)(147)))));
			this.yaPanel4.Expandable = false;
			this.yaPanel4.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.yaPanel4.Name = "yaPanel4";
			this.yaPanel4.PanelState = GrapeCity.QuaveRen.Chart.Win.Designer.Controls.PanelState.Open;
			this.yaPanel4.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(135)))), ((int)(((byte)(214)))));
			this.yaPanel4.TabStop = false;
			this.yaPanel4.TitleColor = System.Drawing.Color.White;
			this.yaPanel4.TitleFont = new System.Drawing.Font("Calibri", 8F);
			// 
			// tbatTitleFont
			// 
			resources.ApplyResources(this.tbatTitleFont, "tbatTitleFont");
			this.tbatTitleFont.IsStyleAvailable = true;
			this.tbatTitleFont.Name = "tbatTitleFont";
			// 
			// txtTitle
			// 
			resources.ApplyResources(this.txtTitle, "txtTitle");
			this.txtTitle.Name = "txtTitle";
			this.txtTitle.TextChanged += new System.EventHandler(this.txtTitle_TextChanged);
			this.txtTitle.Validated += new System.EventHandler(this.txtTitle_Validated);
			// 
			// yaPanel3
			// 
			resources.ApplyResources(this.yaPanel3, "yaPanel3");
			this.yaPanel3.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(45)))), ((int)(((byte)(150)))));
			this.yaPanel3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.yaPanel3.BorderWidth = 1;
			this.yaPanel3.Controls.Add(this.comboBoxArrowStyle);
			this.yaPanel3.Controls.Add(this.label6);
			this.yaPanel3.Controls.Add(this.tbarAxisLine);
			this.yaPanel3.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(3)))), ((int)(((byte)(56)))), ((int)(((byte)(147)))));
			this.yaPanel3.Expandable = false;
			this.yaPanel3.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.yaPanel3.Name = "yaPanel3";
			this.yaPanel3.PanelState = GrapeCity.QuaveRen.Chart.Win.Designer.Controls.PanelState.Open;
			this.yaPanel3.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(135)))), ((int)(((byte)(214)))));
			this.yaPanel3.TabStop = false;
			this.yaPanel3.TitleColor = System.Drawing.Color.White;
			this.yaPanel3.TitleFont = new System.Drawing.Font("Calibri", 8F);
			// 
			// comboBoxArrowStyle
			// 
			resources.ApplyResources(this.comboBoxArrowStyle, "comboBoxArrowStyle");
			this.comboBoxArrowStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxArrowStyle.Name = "comboBoxArrowStyle";
			this.comboBoxArrowStyle.SelectedIndexChanged += new System.EventHandler(this.comboBoxArrowStyle_SelectedIndexChanged);
			// 
			// label6
			// 
			resources.ApplyResources(this.label6, "label6");
			this.label6.Name = "label6";
			// 
			// tbarAxisLine
			// 
			resources.ApplyResources(this.tbarAxisLine, "tbarAxisLine");
			this.tbarAxisLine.IsStyleAvailable = true;
			this.tbarAxisLine.Name = "tbarAxisLine";
			// 
			// panelAxisType
			// 
			this.panelAxisType.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(45)))), ((int)(((byte)(150)))));
			this.panelAxisType.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelAxisType.BorderWidth = 1;
			this.panelAxisType.Controls.Add(this.rbNumeric);
			this.panelAxisType.Controls.Add(this.rbCategories);
			this.panelAxisType.Controls.Add(this.rbLogarithmic);
			this.panelAxisType.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(3)))), ((int)(((byte)(56)))), ((int)(((byte)(147)))));
			this.panelAxisType.Expandable = false;
			this.panelAxisType.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			resources.ApplyResources(this.panelAxisType, "panelAxisType");
			this.panelAxisType.Name = "panelAxisType";
			this.panelAxisType.PanelState = GrapeCity.QuaveRen.Chart.Win.Designer.Controls.PanelState.Open;
			this.panelAxisType.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(135)))), ((int)(((byte)(214)))));
			this.panelAxisType.TabStop = false;
			this.panelAxisType.TitleColor = System.Drawing.Color.White;
			this.panelAxisType.TitleFont = new System.Drawing.Font("Calibri", 8F);
			// 
			// rbNumeric
			// 
			resources.ApplyResources(this.rbNumeric, "rbNumeric");
			this.rbNumeric.Name = "rbNumeric";
			this.rbNumeric.Validating += new System.ComponentModel.CancelEventHandler(this.axisType_Validating);
			this.rbNumeric.CheckedChanged += new System.EventHandler(this.axisType_CheckedChanged);
			// 
			// rbCategories
			// 
			resources.ApplyResources(this.rbCategories, "rbCategories");
			this.rbCategories.Name = "rbCategories";
			this.rbCategories.Validating += new System.ComponentModel.CancelEventHandler(this.axisType_Validating);
			this.rbCategories.CheckedChanged += new System.EventHandler(this.axisType_CheckedChanged);
			// 
			// rbLogarithmic
			// 
			resources.ApplyResources(this.rbLogarithmic, "rbLogarithmic");
			this.rbLogarithmic.Name = "rbLogarithmic";
			this.rbLogarithmic.Validating += new System.ComponentModel.CancelEventHandler(this.axisType_Validating);
			this.rbLogarithmic.CheckedChanged += new System.EventHandler(this.axisType_CheckedChanged);
			// 
			// comboBoxAxisPos
			// 
			resources.ApplyResources(this.comboBoxAxisPos, "comboBoxAxisPos");
			this.comboBoxAxisPos.Items.AddRange(new object[] {
            resources.GetString("comboBoxAxisPos.Items")});
			this.comboBoxAxisPos.Name = "comboBoxAxisPos";
			this.comboBoxAxisPos.Validating += new System.ComponentModel.CancelEventHandler(this.comboBoxAxisPos_Validating);
			this.comboBoxAxisPos.Validated += new System.EventHandler(this.field_Validated);
			// 
			// cbLabelsAtBottom
			// 
			resources.ApplyResources(this.cbLabelsAtBottom, "cbLabelsAtBottom");
			this.cbLabelsAtBottom.Name = "cbLabelsAtBottom";
			this.cbLabelsAtBottom.CheckedChanged += new System.EventHandler(this.cbLabelsAtBottom_CheckedChanged);
			// 
			// cbDrawAxisInside
			// 
			resources.ApplyResources(this.cbDrawAxisInside, "cbDrawAxisInside");
			this.cbDrawAxisInside.Name = "cbDrawAxisInside";
			this.cbDrawAxisInside.CheckedChanged += new System.EventHandler(this.cbDrawAxisInside_CheckedChanged);
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// cbVisible
			// 
			resources.ApplyResources(this.cbVisible, "cbVisible");
			this.cbVisible.Name = "cbVisible";
			this.cbVisible.CheckedChanged += new System.EventHandler(this.cbVisible_CheckedChanged);
			// 
			// label12
			// 
			resources.ApplyResources(this.label12, "label12");
			this.label12.Name = "label12";
			// 
			// label13
			// 
			resources.ApplyResources(this.label13, "label13");
			this.label13.Name = "label13";
			// 
			// comboBoxTickOffset
			// 
			resources.ApplyResources(this.comboBoxTickOffset, "comboBoxTickOffset");
			this.comboBoxTickOffset.Items.AddRange(new object[] {
            resources.GetString("comboBoxTickOffset.Items")});
			this.comboBoxTickOffset.Name = "comboBoxTickOffset";
			this.comboBoxTickOffset.Validating += new System.ComponentModel.CancelEventHandler(this.comboBoxTickOffset_Validating);
			this.comboBoxTickOffset.Validated += new System.EventHandler(this.field_Validated);
			// 
			// comboBoxMin
			// 
			resources.ApplyResources(this.comboBoxMin, "comboBoxMin");
			this.comboBoxMin.Items.AddRange(new object[] {
            resources.GetString("comboBoxMin.Items")});
			this.comboBoxMin.Name = "comboBoxMin";
			this.comboBoxMin.Validating += new System.ComponentModel.CancelEventHandler(this.comboBoxMin_Validating);
			this.comboBoxMin.Validated += new System.EventHandler(this.field_Validated);
			// 
			// comboBoxMax
			// 
			resources.ApplyResources(this.comboBoxMax, "comboBoxMax");
			this.comboBoxMax.Items.AddRange(new object[] {
            resources.GetString("comboBoxMax.Items")});
			this.comboBoxMax.Name = "comboBoxMax";
			this.comboBoxMax.Validating += new System.ComponentModel.CancelEventHandler(this.comboBoxMax_Validating);
			this.comboBoxMax.Validated += new System.EventHandler(this.field_Validated);
			// 
			// tabLabels
			// 
			this.tabLabels.BackColor = System.Drawing.Color.AliceBlue;
			this.tabLabels.Controls.Add(this.label5);
			this.tabLabels.Controls.Add(this.panelCustomLabelsProp);
			this.tabLabels.Controls.Add(this.cbLabelsVisible);
			this.tabLabels.Controls.Add(this.nudLabelsGap);
			this.tabLabels.Controls.Add(this.cbSmartLabels);
			this.tabLabels.Controls.Add(this.label4);
			this.tabLabels.Controls.Add(this.tbarLabelsFont);
			this.tabLabels.Controls.Add(this.checkBoxStaggerLabels);
			resources.ApplyResources(this.tabLabels, "tabLabels");
			this.tabLabels.Name = "tabLabels";
			// 
			// label5
			// 
			resources.ApplyResources(this.label5, "label5");
			this.label5.Name = "label5";
			// 
			// panelCustomLabelsProp
			// 
			resources.ApplyResources(this.panelCustomLabelsProp, "panelCustomLabelsProp");
			this.panelCustomLabelsProp.Controls.Add(this.txtLabels);
			this.panelCustomLabelsProp.Controls.Add(this.label10);
			this.panelCustomLabelsProp.Controls.Add(this.label11);
			this.panelCustomLabelsProp.Controls.Add(this.cmbScale);
			this.panelCustomLabelsProp.Controls.Add(this.cbDisplayScaleInTitle);
			this.panelCustomLabelsProp.Controls.Add(this.txtLabelsFormat);
			this.panelCustomLabelsProp.Controls.Add(this.label7);
			this.panelCustomLabelsProp.Name = "panelCustomLabelsProp";
			// 
			// txtLabels
			// 
			this.txtLabels.AcceptsReturn = true;
			resources.ApplyResources(this.txtLabels, "txtLabels");
			this.txtLabels.Name = "txtLabels";
			this.txtLabels.Validated += new System.EventHandler(this.txtLabels_Validated);
			// 
			// label10
			// 
			resources.ApplyResources(this.label10, "label10");
			this.label10.Name = "label10";
			// 
			// label11
			// 
			resources.ApplyResources(this.label11, "label11");
			this.label11.Name = "label11";
			// 
			// cmbScale
			// 
			resources.ApplyResources(this.cmbScale, "cmbScale");
			this.cmbScale.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbScale.Items.AddRange(new object[] {
            resources.GetString("cmbScale.Items"),
            resources.GetString("cmbScale.Items1"),
            resources.GetString("cmbScale.Items2"),
            resources.GetString("cmbScale.Items3"),
            resources.GetString("cmbScale.Items4"),
            resources.GetString("cmbScale.Items5"),
            resources.GetString("cmbScale.Items6"),
            resources.GetString("cmbScale.Items7"),
            resources.GetString("cmbScale.Items8"),
            resources.GetString("cmbScale.Items9"),
            resources.GetString("cmbScale.Items10"),
            resources.GetString("cmbScale.Items11"),
            resources.GetString("cmbScale.Items12")});
			this.cmbScale.Name = "cmbScale";
			this.cmbScale.SelectedIndexChanged += new System.EventHandler(this.cmbScale_SelectedIndexChanged);
			// 
			// cbDisplayScaleInTitle
			// 
			resources.ApplyResources(this.cbDisplayScaleInTitle, "cbDisplayScaleInTitle");
			this.cbDisplayScaleInTitle.Name = "cbDisplayScaleInTitle";
			this.cbDisplayScaleInTitle.CheckedChanged += new System.EventHandler(this.cbDisplayScaleInTitle_CheckedChanged);
			// 
			// txtLabelsFormat
			// 
			resources.ApplyResources(this.txtLabelsFormat, "txtLabelsFormat");
			this.txtLabelsFormat.Name = "txtLabelsFormat";
			this.txtLabelsFormat.Validated += new System.EventHandler(this.field_Validated);
			this.txtLabelsFormat.Validating += new System.ComponentModel.CancelEventHandler(this.txtLabelsFormat_Validating);
			// 
			// label7
			// 
			resources.ApplyResources(this.label7, "label7");

			this.label7.Name = "label7";
			// 
			// cbLabelsVisible
			// 
			resources.ApplyResources(this.cbLabelsVisible, "cbLabelsVisible");
			this.cbLabelsVisible.Name = "cbLabelsVisible";
			this.cbLabelsVisible.CheckedChanged += new System.EventHandler(this.cbLabelsVisible_CheckedChanged);
			// 
			// nudLabelsGap
			// 
			resources.ApplyResources(this.nudLabelsGap, "nudLabelsGap");
			this.nudLabelsGap.Name = "nudLabelsGap";
			this.nudLabelsGap.ValueChanged += new System.EventHandler(this.nudLabelsGap_ValueChanged);
			this.nudLabelsGap.Validated += new System.EventHandler(this.nudLabelsGap_ValueChanged);
			// 
			// cbSmartLabels
			// 
			resources.ApplyResources(this.cbSmartLabels, "cbSmartLabels");
			this.cbSmartLabels.Name = "cbSmartLabels";
			this.cbSmartLabels.CheckedChanged += new System.EventHandler(this.cbSmartLabels_CheckedChanged);
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// tbarLabelsFont
			// 
			resources.ApplyResources(this.tbarLabelsFont, "tbarLabelsFont");
			this.tbarLabelsFont.IsStyleAvailable = false;
			this.tbarLabelsFont.Name = "tbarLabelsFont";
			// 
			// checkBoxStaggerLabels
			// 
			resources.ApplyResources(this.checkBoxStaggerLabels, "checkBoxStaggerLabels");
			this.checkBoxStaggerLabels.Name = "checkBoxStaggerLabels";
			this.checkBoxStaggerLabels.CheckedChanged += new System.EventHandler(this.checkBoxStaggerLabels_CheckedChanged);
			// 
			// tabTickmarks
			// 
			this.tabTickmarks.BackColor = System.Drawing.Color.AliceBlue;
			this.tabTickmarks.Controls.Add(this.yaPanel1);
			this.tabTickmarks.Controls.Add(this.yaPanelMajorTick);
			resources.ApplyResources(this.tabTickmarks, "tabTickmarks");
			this.tabTickmarks.Name = "tabTickmarks";
			// 
			// yaPanel1
			// 
			resources.ApplyResources(this.yaPanel1, "yaPanel1");
			this.yaPanel1.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(45)))), ((int)(((byte)(150)))));
			this.yaPanel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.yaPanel1.BorderWidth = 1;
			this.yaPanel1.Controls.Add(this.majorTickEditor);
			this.yaPanel1.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(3)))), ((int)(((byte)(56)))), ((int)(((byte)(147)))));
			this.yaPanel1.Expandable = false;
			this.yaPanel1.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.yaPanel1.Name = "yaPanel1";
			this.yaPanel1.PanelState = GrapeCity.QuaveRen.Chart.Win.Designer.Controls.PanelState.Open;
			this.yaPanel1.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(135)))), ((int)(((byte)(214)))));
			this.yaPanel1.TabStop = false;
			this.yaPanel1.TitleColor = System.Drawing.Color.White;
			this.yaPanel1.TitleFont = new System.Drawing.Font("Calibri", 8F);
			// 
			// majorTickEditor
			// 
			resources.ApplyResources(this.majorTickEditor, "majorTickEditor");
			this.majorTickEditor.Name = "majorTickEditor";
			// 
			// yaPanelMajorTick
			// 
			resources.ApplyResources(this.yaPanelMajorTick, "yaPanelMajorTick");
			this.yaPanelMajorTick.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(45)))), ((int)(((byte)(150)))));
			this.yaPanelMajorTick.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.yaPanelMajorTick.BorderWidth = 1;
			this.yaPanelMajorTick.Controls.Add(this.minorTickEditor);
			this.yaPanelMajorTick.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(3)))), ((int)(((byte)(56)))), ((int)(((byte)(147)))));
			this.yaPanelMajorTick.Expandable = false;
			this.yaPanelMajorTick.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.yaPanelMajorTick.Name = "yaPanelMajorTick";
			this.yaPanelMajorTick.PanelState = GrapeCity.QuaveRen.Chart.Win.Designer.Controls.PanelState.Open;
			this.yaPanelMajorTick.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(135)))), ((int)(((byte)(214)))));
			this.yaPanelMajorTick.TabStop = false;
			this.yaPanelMajorTick.TitleColor = System.Drawing.Color.White;
			this.yaPanelMajorTick.TitleFont = new System.Drawing.Font("Calibri", 8F);
			// 
			// minorTickEditor
			// 
			resources.ApplyResources(this.minorTickEditor, "minorTickEditor");
			this.minorTickEditor.Name = "minorTickEditor";
			// 
			// tabCustomAxis
			// 
			this.tabCustomAxis.BackColor = System.Drawing.Color.AliceBlue;
			this.tabCustomAxis.Controls.Add(this.panel2);
			resources.ApplyResources(this.tabCustomAxis, "tabCustomAxis");
			this.tabCustomAxis.Name = "tabCustomAxis";
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.cbCustomAxisDeriveMin);
			this.panel2.Controls.Add(this.cmbParentAxis);
			this.panel2.Controls.Add(this.label1);
			this.panel2.Controls.Add(this.cbCustomAxisDeriveMax);
			this.panel2.Controls.Add(this.yaPanel2);
			resources.ApplyResources(this.panel2, "panel2");
			this.panel2.Name = "panel2";
			// 
			// cbCustomAxisDeriveMin
			// 
			resources.ApplyResources(this.cbCustomAxisDeriveMin, "cbCustomAxisDeriveMin");
			this.cbCustomAxisDeriveMin.Name = "cbCustomAxisDeriveMin";
			this.cbCustomAxisDeriveMin.CheckedChanged += new System.EventHandler(this.cbCustomAxisDeriveMin_CheckedChanged);
			// 
			// cmbParentAxis
			// 
			resources.ApplyResources(this.cmbParentAxis, "cmbParentAxis");
			this.cmbParentAxis.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbParentAxis.Items.AddRange(new object[] {
            resources.GetString("cmbParentAxis.Items"),
            resources.GetString("cmbParentAxis.Items1"),
            resources.GetString("cmbParentAxis.Items2")});
			this.cmbParentAxis.Name = "cmbParentAxis";
			this.cmbParentAxis.SelectedIndexChanged += new System.EventHandler(this.cmbParentAxis_SelectedIndexChanged);
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// cbCustomAxisDeriveMax
			// 
			resources.ApplyResources(this.cbCustomAxisDeriveMax, "cbCustomAxisDeriveMax");
			this.cbCustomAxisDeriveMax.Name = "cbCustomAxisDeriveMax";
			this.cbCustomAxisDeriveMax.CheckedChanged += new System.EventHandler(this.cbCustomAxisDeriveMax_CheckedChanged);
			// 
			// yaPanel2
			// 
			this.yaPanel2.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(45)))), ((int)(((byte)(150)))));
			this.yaPanel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.yaPanel2.BorderWidth = 1;
			this.yaPanel2.Controls.Add(this.cmbCustomAxisLocation);
			this.yaPanel2.Controls.Add(this.cmbCustomAxisLength);
			this.yaPanel2.Controls.Add(this.label8);
			this.yaPanel2.Controls.Add(this.label9);
			this.yaPanel2.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(3)))), ((int)(((byte)(56)))), ((int)(((byte)(147)))));
			this.yaPanel2.Expandable = false;
			this.yaPanel2.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			resources.ApplyResources(this.yaPanel2, "yaPanel2");
			this.yaPanel2.Name = "yaPanel2";
			this.yaPanel2.PanelState = GrapeCity.QuaveRen.Chart.Win.Designer.Controls.PanelState.Open;
			this.yaPanel2.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(135)))), ((int)(((byte)(214)))));
			this.yaPanel2.TabStop = false;
			this.yaPanel2.TitleColor = System.Drawing.Color.White;
			this.yaPanel2.TitleFont = new System.Drawing.Font("Calibri", 8F);
			// 
			// cmbCustomAxisLocation
			// 
			resources.ApplyResources(this.cmbCustomAxisLocation, "cmbCustomAxisLocation");
			this.cmbCustomAxisLocation.Items.AddRange(new object[] {
            resources.GetString("cmbCustomAxisLocation.Items")});
			this.cmbCustomAxisLocation.Name = "cmbCustomAxisLocation";
			this.cmbCustomAxisLocation.Validating += new System.ComponentModel.CancelEventHandler(this.cmbCustomAxisLocation_Validating);
			// 
			// cmbCustomAxisLength
			// 
			resources.ApplyResources(this.cmbCustomAxisLength, "cmbCustomAxisLength");
			this.cmbCustomAxisLength.Items.AddRange(new object[] {
            resources.GetString("cmbCustomAxisLength.Items")});
			this.cmbCustomAxisLength.Name = "cmbCustomAxisLength";
			this.cmbCustomAxisLength.Validating += new System.ComponentModel.CancelEventHandler(this.cmbCustomAxisLength_Validating);
			// 
			// label8
			// 
			resources.ApplyResources(this.label8, "label8");
			this.label8.Name = "label8";
			// 
			// label9
			// 
			resources.ApplyResources(this.label9, "label9");
			this.label9.Name = "label9";
			// 
			// AxisEditor
			// 
			this.Controls.Add(this.tabControl1);
			this.Name = "AxisEditor";
			resources.ApplyResources(this, "$this");
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
			this.tabControl1.ResumeLayout(false);
			this.tabCommon.ResumeLayout(false);
			this.tabCommon.PerformLayout();
			this.yaPanel4.ResumeLayout(false);
			this.yaPanel4.PerformLayout();
			this.yaPanel3.ResumeLayout(false);
			this.panelAxisType.ResumeLayout(false);
			this.tabLabels.ResumeLayout(false);
			this.tabLabels.PerformLayout();
			this.panelCustomLabelsProp.ResumeLayout(false);
			this.panelCustomLabelsProp.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.nudLabelsGap)).EndInit();
			this.tabTickmarks.ResumeLayout(false);
			this.yaPanel1.ResumeLayout(false);
			this.yaPanelMajorTick.ResumeLayout(false);
			this.tabCustomAxis.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.yaPanel2.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

        /// <summary>
        /// The title as currently typed, which may differ from the axis title only until the text
        /// change handler runs.
        /// </summary>
        public string Title { get { return txtTitle.Text; } }
		public AxisBase CurrentItem {get {return _currentAxis; }}


		#region TitleBindableControl event handlers
		/// <summary>
		/// TextChanged already writes the title on every keystroke; this runs once focus leaves so
		/// the collection editor's item name is refreshed.
		/// </summary>
		private void txtTitle_Validated(object sender, System.EventArgs e)
		{
			if (_isSelectionChanging) return;
			
			_currentAxis.Title = txtTitle.Text; 
			collMgr.UpdateItemName(_currentAxis);
		}
		#endregion

		#region CommonAxisUI_Event handlers
		private void cbVisible_CheckedChanged(object sender, System.EventArgs e)
		{
			if (_isSelectionChanging) return;

			_currentAxis.Visible = (sender as CheckBox).Checked;
		}

		private void cbDisplayScaleInTitle_CheckedChanged(object sender, System.EventArgs e)
		{
			if (_isSelectionChanging) return;

			_currentAxis.DisplayScale = (sender as CheckBox).Checked;
		}

		/// <summary>
		/// A selected entry gives 10^exponent (index 15 gives 1000); otherwise non-blank text is
		/// parsed, and blank text resets the scale to 1.
		/// </summary>
		private void cmbScale_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (_isSelectionChanging) return;

			double scale = 1;
			if (cmbScale.SelectedIndex >= 0)
			{
				Support.NamedValue si = cmbScale.Items[cmbScale.SelectedIndex] as Support.NamedValue;
				scale = Math.Pow(10, si.Value);
			}
			else if (cmbScale.Text.Trim() != string.Empty)
			{
				scale = double.Parse(cmbScale.Text);
			}

			_currentAxis.Scale = scale;
		}

		private void axisType_Validating(object sender, CancelEventArgs e)
		{
		}

		/// <summary>
		/// The type is taken from which radio button raised the event; if the axis rejects it, the
		/// exception message is shown on that button instead of propagating.
		/// </summary>
		private void axisType_CheckedChanged(object sender, EventArgs e)
		{
			if (_isSelectionChanging) return;

			// Clears errors left on all three buttons before trying the new type.
			errorProvider1.SetError(rbCategories, string.Empty);
			errorProvider1.SetError(rbNumeric, string.Empty);
			errorProvider1.SetError(rbLogarithmic, string.Empty);

			AxisType at = sender == rbCategories? AxisType.Categorical :
				sender == rbNumeric? AxisType.Numerical : AxisType.Logarithmic;
			
			try
			{
				_currentAxis.AxisType = at;
			}
			catch (Exception ex)
			{
				errorProvider1.SetError(sender as Control,ex.Message);
			}
		}
		#endregion // CommonAxisUI_Event handlers
	
		#region Axis_Event handlers
		private void txtTitle_TextChanged(object sender, System.EventArgs e)
		{
			if (_isSelectionChanging) return;

			_currentAxis.Title = txtTitle.Text;		
		}

		private void cbDrawAxisInside_CheckedChanged(object sender, System.EventArgs e)
		{
			if (_isSelectionChanging) return;

			_currentAxis.LabelsInside = (sender as CheckBox).Checked;
		}

		private void cbLabelsAtBottom_CheckedChanged(object sender, System.EventArgs e)
		{
			if (_isSelectionChanging) return;

			_currentAxis.LabelsAtBottom = (sender as CheckBox).Checked;
		}

		/// <summary>
		/// The extra null check lets a selection change made before any axis is attached pass
		/// without touching an axis.
		/// </summary>
		private void comboBoxArrowStyle_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (_isSelectionChanging) return;
			if (_currentAxis == null)
				return;
			
			Support.UiHelpers.TypedValueWrapper ldlItem = (Support.UiHelpers.TypedValueWrapper) comboBoxArrowStyle.SelectedItem;
			_currentAxis.Arrow = (ArrowType)ldlItem.Value;
		}
		#endregion // Axis_Event handlers

		#region CustomLabels event handlers
		/// <summary>
		/// Replaces the whole label list; each line becomes one label, so blank lines, including a
		/// trailing one, become empty labels.
		/// </summary>
		private void txtLabels_Validated(object sender, System.EventArgs e)
		{
			if (_isSelectionChanging) return;

			_currentAxis.Labels.Clear();
			_currentAxis.Labels.AddRange(txtLabels.Text.Split(new string []{CRLF, "\n"}, StringSplitOptions.None));
		}

		private void cbLabelsVisible_CheckedChanged(object sender, System.EventArgs e)
		{
			if (_isSelectionChanging) return;

			_currentAxis.LabelsVisible = cbLabelsVisible.Checked;
		}

		/// <summary>
		/// Also wired to Validated; the decimal value is truncated to an int, so 2.7 becomes 2.
		/// </summary>
		private void nudLabelsGap_ValueChanged(object sender, System.EventArgs e)
		{
			if (_isSelectionChanging) return;

			_currentAxis.LabelsGap = (int)nudLabelsGap.Value;
		}

		/// <summary>
		/// The axis setter decides whether a format is acceptable; if it throws, the message is
		/// shown and validation is cancelled so focus stays in the box until the text is fixed or
		/// accepted.
		/// </summary>
		private void txtLabelsFormat_Validating(object sender, CancelEventArgs e)
		{
			if (_isSelectionChanging) return;

			try
			{
				_currentAxis.LabelFormat = txtLabelsFormat.Text;
			}
			catch (Exception ex)
			{
				errorProvider1.SetError(sender as Control, ex.Message);
				e.Cancel = true;
			}
		}

		/// <summary>
		/// Custom label text, format and scale only apply without smart labels, so their panel is
		/// disabled while smart labels are on.
		/// </summary>
		private void cbSmartLabels_CheckedChanged(object sender, System.EventArgs e)
		{
			if (_isSelectionChanging) return;

			_currentAxis.SmartLabels = (sender as CheckBox).Checked;
			panelCustomLabelsProp.Enabled = !_currentAxis.SmartLabels;
		}

		#endregion // CustomLabels event handlers

		/// <summary>
		/// Runs only after Validating did not cancel, so clearing the error here removes a message
		/// set by a previous failed attempt.
		/// </summary>
		private void field_Validated(object sender, System.EventArgs e)
		{
			errorProvider1.SetError(sender as Control, string.Empty);
		}

		private void comboBoxAxisPos_Validating(object sender, CancelEventArgs e)
		{
			if (_isSelectionChanging) return;

			double val = 0.0;
			if (validateDoubleValue(sender as Control, e, ref val))
			{
				_currentAxis.Position = val;
			}
		}

		private void comboBoxTickOffset_Validating(object sender, CancelEventArgs e)
		{
			if (_isSelectionChanging) return;

			double val = 0.0;
			if (validateDoubleValue(sender as Control, e, ref val))
			{
				_currentAxis.TickOffset = val;
			}
		}

		/// <summary>
		/// Returns true with NaN when a list item is selected, true with the parsed number when the
		/// text parses, and false after cancelling validation and setting an error when it does
		/// not; "12.50" is stored as 12.5 and redisplayed by ToString.
		/// </summary>
		private bool validateDoubleValue(Control sender, CancelEventArgs e, ref double value)
		{
			if (sender == null)
			{
				return false;
			}
			if (sender is ComboBox)
			{
				// The only list item in these combo boxes stands for an unset value, so selecting
				// it yields NaN.
				if ((sender as ComboBox).SelectedIndex >= 0)
				{
					value = double.NaN;
					return true;	
				}
			}

			try
			{
				value = double.Parse(sender.Text);
				// Rewrites the text in the number's own formatting so the box shows exactly what
				// was stored.
				sender.Text = value.ToString();
			}
			catch (Exception ex)
			{
				e.Cancel = true;
				errorProvider1.SetError(sender, ex.Message);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Min, Max, Position and TickOffset all share this pattern: the axis is updated only when
		/// validateDoubleValue succeeds, otherwise focus stays and the old value remains.
		/// </summary>
		private void comboBoxMin_Validating(object sender, CancelEventArgs e)
		{
			if (_isSelectionChanging) return;

			double val = 0.0;
			if (validateDoubleValue(sender as Control, e, ref val))
			{
				_currentAxis.Min = val;
			}
		}

		private void comboBoxMax_Validating(object sender, CancelEventArgs e)
		{
			if (_isSelectionChanging) return;

			double val = 0.0;
			if (validateDoubleValue(sender as Control, e, ref val))
			{
				_currentAxis.Max = val;
			}
		}

		private void checkBoxStaggerLabels_CheckedChanged(object sender, EventArgs e)
		{
			if (_isSelectionChanging) return;

			_currentAxis.StaggerLabels = (sender as CheckBox).Checked;
		}

		#region CustomAxis Tab event handlers

		/// <summary>
		/// The handlers in this region cast _currentAxis to CustomAxis; they are reached only from
		/// controls on the custom-axis tab, which attach keeps only for custom axes.
		/// </summary>
		private void cmbParentAxis_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (_isSelectionChanging) return;

			(_currentAxis as CustomAxis).Parent = cmbParentAxis.SelectedItem as Axis;
		}

		private void cbCustomAxisDeriveMin_CheckedChanged(object sender, System.EventArgs e)
		{
			if (_isSelectionChanging) return;

			(_currentAxis as CustomAxis).MinDerived = cbCustomAxisDeriveMin.Checked;
		}

		private void cbCustomAxisDeriveMax_CheckedChanged(object sender, System.EventArgs e)
		{
			if (_isSelectionChanging) return;

			(_currentAxis as CustomAxis).MaxDerived = cbCustomAxisDeriveMax.Checked;
		}

		private void cmbCustomAxisLocation_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (_isSelectionChanging) return;

			double val = 0.0;
			if (validateDoubleValue(sender as Control, e, ref val))
			{
				(_currentAxis as CustomAxis).PlacementLocation = val;
			}
		}

		private void cmbCustomAxisLength_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (_isSelectionChanging) return;

			double val = 0.0;
			if (validateDoubleValue(sender as Control, e, ref val))
			{
				(_currentAxis as CustomAxis).PlacementLength = val;
			}
		}
		#endregion // CustomAxis Tab event handlers

		#region IDesignerItemHost members
		/// <summary>
		/// This editor never activates items itself, so the host falls back to its own handling.
		/// </summary>
		public bool ActivateItem(ArrayList parentCollection)
		{
			return false;
		}

		public ChartDesignerForm Form
		{
			set {} // don't really need.
		}

		public SharpGraph Control
		{
			set {} // don't really need.
		}

		public CollectionEditor CollMgr
		{
			set {collMgr = value;}
		}

		public void OnCollectionChange(CollectionType type)
		{	// do nothing
		}

		/// <summary>
		/// The entry point from the collection editor; anything that is not an AxisBase attaches
		/// null and disables the editor.
		/// </summary>
		public void OnSelectionChange(object selectedItem)
		{
			attach(selectedItem as AxisBase);
		}

		/// <summary>
		/// Creating new axes is not offered here, so the out value is always null.
		/// </summary>
		public void OnItemAddEvent(out object newItem)
		{
			newItem = null;
		}

		#endregion IDesignerItemHost members

		#region Nested Classes
		/// <summary>
		/// A minimal type-descriptor context whose only data is Instance, letting the type
		/// converter know which object it serves; it offers no services, container or property
		/// descriptor.
		/// </summary>
		internal sealed class MyTypeDescriptorContext : ITypeDescriptorContext, IServiceProvider
		{
			private object instance = null;
			public bool OnComponentChanging()
			{
				return true;
			}
			public void OnComponentChanged()
			{
			}
			public IContainer Container
			{
				get { return null; }
			}
			public object Instance
			{
				get { return instance; }
				set { instance = value; }
			}
			public PropertyDescriptor PropertyDescriptor
			{
				get { return null; }
			}
			public object GetService(Type serviceType)
			{
				return null;
			}
		}
		#endregion // Nested Classes

    }
}
