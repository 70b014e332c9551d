/*
 * Edits the properties of one chart axis on a tabbed WinForms page. The host calls
 * OnSelectionChange, which passes the item to attach. attach fills every control from the axis
 * while _isSelectionChanging is set, so the change events those assignments raise do not write
 * back. After that, each control's handler writes its value straight to _currentAxis: check boxes
 * and lists on change, typed fields on Validating or Validated, where parse or setter errors
 * appear through errorProvider1. The Custom tab is shown only for CustomAxis instances, and
 * CollMgr must be set before a title is validated.
 */
using System;
using GrapeCity.QuaveRen.Chart.Win.Descriptors;
using System.Windows.Forms;
using System.Collections;
using System.Text;
using GrapeCity.QuaveRen.Chart.Win.Designer.Controls;

namespace GrapeCity.QuaveRen.Chart.Win.Designer
{
	internal class AxisEditor : System.Windows.Forms.UserControl, IDesignerPage
	{
		private Designer.Controls.TabControlEx tabControl1;
		private System.Windows.Forms.TabPage tabCommon;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.CheckBox cbVisible;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		
		/// <summary>
		/// The scale list runs from 10^-12 to 10^12, so the constructor builds 2*12+1 = 25 entries.
		/// </summary>
		const	int		MAX_SCALE_POW = 12;
		const	string	CRLF = "\r\n";
		/// <summary>
		/// Shown in the parent-axis list for each null value returned by the type converter;
		/// selecting it casts to a null Axis, which clears the parent.
		/// </summary>
		const	string	PARENTAXIS_NONE = "(none)";

		Toolbars.ToolBarLineStyle tbarAxisLine;
		private System.Windows.Forms.RadioButton rbNumeric;
		private System.Windows.Forms.RadioButton rbCategories;
		private System.Windows.Forms.TabPage tabLabels;
		private Designer.Controls.FlatNumericUpDown nudLabelsGap;
		private Designer.Controls.FlatTextBox txtLabels;
		private Designer.Toolbars.ToolBarFont tbarLabelsFont;
		private Designer.Controls.FlatTextBox txtLabelsFormat;
		private System.Windows.Forms.CheckBox cbLabelsVisible;
		private System.Windows.Forms.TabPage tabTickmarks;
		private Designer.Toolbars.ToolBarFont tbatTitleFont;
		private Designer.Controls.FlatTextBox txtTitle;
		private System.Windows.Forms.TabPage tabCustomAxis;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label label9;
		private Designer.Controls.FlatComboBox cmbParentAxis;
		private System.Windows.Forms.CheckBox cbCustomAxisDeriveMin;
		private System.Windows.Forms.CheckBox cbCustomAxisDeriveMax;
		private AxisTickEditor minorTickEditor;
		private System.Windows.Forms.Label label6;
		private Designer.Controls.FlatComboBox comboBoxArrowStyle;
		private System.Windows.Forms.RadioButton rbLogarithmic;
		private System.Windows.Forms.CheckBox cbSmartLabels;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.Label label13;

		/// <summary>
		/// Supplied through the CollMgr setter; txtTitle_Validated calls UpdateItemName on it, so
		/// it must be set before a title edit is validated.
		/// </summary>
		private CollectionEditor collMgr;
		/// <summary>
		/// The axis every handler writes to; null when nothing is selected, in which case attach
		/// disables the whole control.
		/// </summary>
		private AxisBase _currentAxis;
		private AxisTickEditor majorTickEditor;
		private System.Windows.Forms.ErrorProvider errorProvider1;

		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label10;
		private Designer.Controls.FlatComboBox cmbScale;
		private System.Windows.Forms.CheckBox cbDisplayScaleInTitle;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.CheckBox cbDrawAxisInside;
		private System.Windows.Forms.Label label4;

		/// <summary>
		/// True only while attach is copying axis values into the controls; every handler that
		/// writes to the axis returns early while it is set.
		/// </summary>
		private bool _isSelectionChanging;
		private Controls.FlatComboBox comboBoxAxisPos;
		private Controls.FlatComboBox comboBoxTickOffset;
		private Controls.FlatComboBox comboBoxMin;
		private Controls.FlatComboBox comboBoxMax;
		private System.Windows.Forms.CheckBox checkBoxStaggerLabels;
		private System.Windows.Forms.Panel panelCustomLabelsProp;
		private Controls.YaPanel yaPanel4;
		private Controls.YaPanel yaPanel3;
		private Controls.YaPanel panelAxisType;
		private Controls.YaPanel yaPanelMajorTick;
		private Controls.YaPanel yaPanel2;
		private Controls.YaPanel yaPanel1;
		private Controls.FlatComboBox cmbCustomAxisLength;
		private Controls.FlatComboBox cmbCustomAxisLocation;
		private System.Windows.Forms.CheckBox cbLabelsAtBottom;

		public AxisEditor()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			this.LocalizeComponent();
			// Sorting is turned off so that index order follows the loop, from 10^-12 at index 0
			// to 10^12 at index 24. The reverse search in attach and the Items lookup in
			// cmbScale_SelectedIndexChanged both rely on each item carrying its own exponent.
			this.cmbScale.Sorted			= false;
			// Drops the resource-supplied placeholder entries that InitializeComponent added, so
			// only the generated NamedValue items remain.
			this.cmbScale.Items.Clear();
			for( int i = -MAX_SCALE_POW; i <= MAX_SCALE_POW; i++ )
			{
				double scale = Math.Pow(10, Math.Abs(i) );
				string txtScale = scale.ToString("N5");
				// For a negative power, the label text is built from the N5 text of the positive
				// power: its characters are reversed and the third one is dropped.
				if( i < 0 )
				{
					char[] chars = txtScale.ToCharArray();
					System.Array.Reverse(chars);
					StringBuilder sb = new StringBuilder(chars.Length);
					sb.Append(chars, 0, 2);
					sb.Append(chars, 3, chars.Length - 3);
					txtScale = sb.ToString();
					
				}
				// Prefixes the exponential form. For example, with an en-US culture, i = 3 gives
				// "1.000000E+003: 1,000.00000". The NamedValue keeps the exponent i, not the
				// scale.
				txtScale = Math.Pow(10, i).ToString("E") + ": " + txtScale;
				this.cmbScale.Items.Add( new NamedValue(txtScale, i) );
			}
			this.cmbParentAxis.Items.Clear();
			
			this.comboBoxArrowStyle.Items.Clear();
			// Only these three arrow types are offered, so an axis holding any other ArrowType has
			// no matching list entry.
			foreach( ArrowType at in new ArrowType[]{ArrowType.None,ArrowType.Arrow1,ArrowType.Arrow2} )
				this.comboBoxArrowStyle.Items.Add(new ChartUtilities.EnumItem(at, typeof(ArrowType)));
		}

		private void LocalizeComponent()
		{
			this.yaPanel1.Text = Globalization.strings.AXISEDITOR_RANGE_OPTIONS; //"Range Options";
			this.yaPanel2.Text = Globalization.strings.AXISEDITOR_TICKMARK_OPTIONS; //"Tickmark Options";
			this.yaPanel3.Text = Globalization.strings.AXISEDITOR_LABELS_OPTIONS; //"Labels Options";
			yaPanel4.Text = Globalization.strings.AXISEDITOR_AXIS_LINE_OPTIONS; //"Axis Line Options";
			label1.Text      = Globalization.strings.AXISEDITOR_SCALE; //"Scale";
			this.label2.Text = Globalization.strings.AXISEDITOR_TITLE; //"Title:";
			this.label3.Text = Globalization.strings.AXISEDITOR_COMMON_LABELS; //"Common Labels:";
			label4.Text      = Globalization.strings.AXISEDITOR_DISPLAY_OPTIONS; //"Display Options:";
			this.label5.Text = Globalization.strings.ITEMEDITOR_TYPE; //"Type:";
			label6.Text      = Globalization.strings.AXISEDITOR_ARROW_STYLE; //"Arrow Style:";
			label7.Text      = Globalization.strings.FONT_APPEARANCE; //Font/Appearance
			label8.Text      = Globalization.strings.AXISEDITOR_SCALE_LOCATION; //"Scale Location";
			label9.Text      = Globalization.strings.AXISEDITOR_SCALE_LENGTH; //"Scale Length";
			label10.Text     = Globalization.strings.AXISEDITOR_FORMAT; //"Format:";
			label11.Text     = Globalization.strings.AXISEDITOR_AXIS_TITLE; //"Axis Title";
			label12.Text     = Globalization.strings.AXISEDITOR_AXIS_POSITION; //"Axis Position:";
			label13.Text     = Globalization.strings.AXISEDITOR_AXIS_TICK_OFFSET; //"Tick Offset:";
			this.rbNumeric.Text     = Globalization.strings.AXISEDITOR_NUMERIC; //"Numeric";
			this.rbCategories.Text  = Globalization.strings.AXISEDITOR_CATEGORIES; //"Categories";
			this.rbLogarithmic.Text = Globalization.strings.AXISEDITOR_LOGARITHMIC; //"Logarithmic";
			panelAxisType.Text = Globalization.strings.AXISEDITOR_AXIS_TYPE; //"Axis Type";
			cbLabelsAtBottom.Text = Globalization.strings.AXISEDITOR_DRAW_LABELS_AT_BOTTOM; //"Draw labels at bottom (categories only)";
			cbDrawAxisInside.Text = Globalization.strings.AXISEDITOR_DRAW_AXIS_INSIDE; //"Draw Axis Inside Plot";
			cbVisible.Text = Globalization.strings.AXISEDITOR_VISIBLE; //"Visible";
			tabCommon.Text  = Globalization.strings.AXISEDITOR_COMMON; //"Common";
			cbDisplayScaleInTitle.Text = Globalization.strings.AXISEDITOR_DISPLAY_SCALE_TITLE; //"Display Scale In Axis Title";
			cbLabelsVisible.Text = Globalization.strings.AXISEDITOR_LABELS_VISIBLE; //"Labels Visible";
			cbSmartLabels.Text = Globalization.strings.AXISEDITOR_SMART_LABELS; //"Smart Labels When Space Is Limited";
			checkBoxStaggerLabels.Text = Globalization.strings.AXISEDITOR_STAGGER_LABELS; //"Stagger Labels";
			tabLabels.Text  = Globalization.strings.AXISEDITOR_LABELS; //"Labels";
			yaPanelMajorTick.Text = Globalization.strings.AXISEDITOR_MAJOR_TICK_OPTIONS; //"Major Tick Options";
			tabTickmarks.Text  = Globalization.strings.AXISEDITOR_TICKMARK; //"Tickmark";
			cbCustomAxisDeriveMin.Text = Globalization.strings.AXISEDITOR_DERIVE_MINUMUM; //"Derive Minumum from Parent Axis";
			cbCustomAxisDeriveMax.Text = Globalization.strings.AXISEDITOR_DERIVE_MAXIMUM; //"Derive Maximum from Parent Axis";
			tabCustomAxis.Text = Globalization.strings.AXISEDITOR_CUSTOM; //"Custom";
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

				// collMgr below is cleared on every Dispose call, whether or not disposing is
				// true.
				_currentAxis = null;
			}
			collMgr		 = null;
			base.Dispose( disposing );
		}

		/// <summary>
		/// NaN is shown by selecting the combo's first item, so each combo passed here must already
		/// hold at least one item. Any other value is shown as typed text. validateDoubleValue
		/// reads it back the same way: a selected item means NaN.
		/// </summary>
		void displayValueToCombo(double value, ComboBox comboBox)
		{
			if( Double.IsNaN(value) )
			{
				comboBox.SelectedIndex = 0;
				comboBox.Text = comboBox.SelectedItem.ToString();
			}
			else
				comboBox.Text = value.ToString();
		}

		/// <summary>
		/// Loads every control from the axis, or clears the toolbars and disables the page when
		/// axis is null. The flag set first suppresses write-back from the events these assignments
		/// raise; it is reset at the end.
		/// </summary>
		void attach(AxisBase axis)
		{
			this._isSelectionChanging = true;
			this._currentAxis = axis;
			if( axis == null )
			{
				this.tbarAxisLine.AttachObject(null);
				this.tbarLabelsFont.InitFrom((FontInfo)null);
			}
			else
			{
				this.cbVisible.Checked	= axis.Visible;
				(axis.AxisType == AxisType.Categories ? this.rbCategories :
					axis.AxisType == AxisType.Numeric ? this.rbNumeric : this.rbLogarithmic).Checked = true;
				// Selects by a new EnumItem built from the axis arrow value instead of by index.
				comboBoxArrowStyle.SelectedItem = new ChartUtilities.EnumItem((object)axis.Arrow,typeof(ArrowType));
				this.cbDrawAxisInside.Checked = axis.LabelsInside;
				this.cbLabelsAtBottom.Checked = axis.LabelsAtBottom;

				this.cbDisplayScaleInTitle.Checked	= axis.DisplayScale;

				this.txtTitle.Text			= axis.Title;
				this.tbatTitleFont.InitFrom(axis.TitleFont);
				
				this.tbarLabelsFont.InitFrom(axis.LabelFont);
				this.txtLabelsFormat.Text			= axis.LabelFormat;

				this.tbarAxisLine.AttachObject(axis.Line);
                
				this.cbLabelsVisible.Checked = axis.LabelsVisible;
				this.checkBoxStaggerLabels.Checked	= axis.StaggerLabels;
				this.cbSmartLabels.Checked	= axis.SmartLabels;
				// The int gap is widened to decimal for the up-down control;
				// nudLabelsGap_ValueChanged truncates back to int.
				this.nudLabelsGap.Value				= (decimal)axis.LabelsGap;


				this.majorTickEditor.InitFromTickInfo(axis.MajorTick);
				this.minorTickEditor.InitFromTickInfo(axis.MinorTick);

				displayValueToCombo(axis.Min, this.comboBoxMin);
				displayValueToCombo(axis.Max, this.comboBoxMax);
				displayValueToCombo(axis.Position, this.comboBoxAxisPos);
				displayValueToCombo(axis.TickOffset, this.comboBoxTickOffset);

				int i			= -1;

				#region оценка значения "log-десятка масштаба" по числу, задающему масштаб
				// Searches from the last item down and stops at the first item whose 10^exponent
				// equals the axis scale exactly. A scale with no exact match, such as 250, falls
				// through to plain text.
				int selectedIndex = this.cmbScale.Items.Count;
				while(--selectedIndex >= 0 && i < 0)
				{
					NamedValue item = this.cmbScale.Items[selectedIndex] as NamedValue;
					if( axis.Scale == Math.Pow(10, item.Value))
						i = selectedIndex;
				}
				if( i < 0 )
				{
					this.cmbScale.Text = axis.Scale.ToString();
				}
				else
				{
					this.cmbScale.SelectedIndex = i;
				}
				#endregion

				#region Display custom labels
				// Each label is prefixed with CRLF and the leading CRLF is then cut off, so
				// ["A","B"] becomes "A\r\nB". txtLabels_Validated splits this text back into the
				// list.
				StringBuilder sb = new StringBuilder();
				foreach(string s in axis.Labels)
				{
					sb.Append(CRLF);
					sb.Append(s);
				}
				if( sb.Length > 0)
					this.txtLabels.Text = sb.ToString(CRLF.Length, sb.Length - CRLF.Length);
				else
					this.txtLabels.Text = string.Empty;
				#endregion

				#region обработка собственно CustomAxis
				CustomAxis	customAxis = axis as CustomAxis;
				// A plain axis gets no Custom tab. A CustomAxis gets it re-added at the end of the
				// tab list if an earlier plain axis removed it.
				if( customAxis == null )
					this.tabControl1.TabPages.Remove(this.tabCustomAxis);
				else
				{
					this.cbCustomAxisDeriveMin.Checked	= customAxis.MinDerived;
					this.cbCustomAxisDeriveMax.Checked	= customAxis.MaxDerived;
					this.displayValueToCombo(customAxis.PlacementLength, this.cmbCustomAxisLength);
					this.displayValueToCombo(customAxis.PlacementLocation, this.cmbCustomAxisLocation);

					// The candidate parents come from the Axis type converter's standard values,
					// with a context whose Instance is the axis being edited.
					System.ComponentModel.TypeConverter tp = System.ComponentModel.TypeDescriptor.GetConverter(typeof(Axis));
					MyTypeDescriptorContext ctxt = new MyTypeDescriptorContext();
					ctxt.Instance = customAxis;

					this.cmbParentAxis.Items.Clear();
					foreach(AxisBase ab in tp.GetStandardValues( ctxt ))
					{
						if( ab != null )
							this.cmbParentAxis.Items.Add(ab);
						else
							this.cmbParentAxis.Items.Add(PARENTAXIS_NONE);
					}
					this.cmbParentAxis.SelectedItem = customAxis.Parent;
					if( !this.tabControl1.TabPages.Contains(this.tabCustomAxis) )
						this.tabControl1.TabPages.Add(this.tabCustomAxis);
				}
				// Returns to the first tab so a removed Custom tab is never left selected.
				this.tabControl1.SelectedIndex = 0;
				#endregion
			}
			this.Enabled = (axis != null);
			this._isSelectionChanging = false;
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
			this.tabControl1.InactiveColor = System.Drawing.Color.FromArgb(((byte)(125)), ((byte)(165)), ((byte)(224)));
			this.tabControl1.InactiveFrameColor = System.Drawing.Color.FromArgb(((byte)(202)), ((byte)(225)), ((byte)(252)));
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.OutlineColor = System.Drawing.Color.FromArgb(((byte)(0)), ((byte)(45)), ((byte)(150)));
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.TabFont = new System.Drawing.Font("Times New Roman", 8F);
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
			this.yaPanel4.BorderColor = System.Drawing.Color.FromArgb(((byte)(0)), ((byte)(45)), ((byte)(150)));
			this.yaPanel4.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.yaPanel4.BorderWidth = 1;
			this.yaPanel4.Controls.Add(this.tbatTitleFont);
			this.yaPanel4.Controls.Add(this.txtTitle);
			this.yaPanel4.EndColor = System.Drawing.Color.FromArgb(((byte)(3)), ((byte)(56)), ((byte)(147)));
			this.yaPanel4.Expandable = false;
			this.yaPanel4.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.yaPanel4.Name = "yaPanel4";
			this.yaPanel4.PanelState = GrapeCity.QuaveRen.Chart.Win.Designer.Controls.PanelState.Expanded;
			this.yaPanel4.StartColor = System.Drawing.Color.FromArgb(((byte)(89)), ((byte)(135)), ((byte)(214)));
			this.yaPanel4.TabStop = false;
			this.yaPanel4.TitleColor = System.Drawing.Color.White;
			this.yaPanel4.TitleFont = new System.Drawing.Font("Verdana", 8F);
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
			this.yaPanel3.BorderColor = System.Drawing.Color.FromArgb(((byte)(0)), ((byte)(45)), ((byte)(150)));
			this.yaPanel3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.yaPanel3.BorderWidth = 1;
			this.yaPanel3.Controls.Add(this.comboBoxArrowStyle);
			this.yaPanel3.Controls.Add(this.label6);
			this.yaPanel3.Controls.Add(this.tbarAxisLine);
			this.yaPanel3.EndColor = System.Drawing.Color.FromArgb(((byte)(3)), ((byte)(56)), ((byte)(147)));
			this.yaPanel3.Expandable = false;
			this.yaPanel3.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.yaPanel3.Name = "yaPanel3";
			this.yaPanel3.PanelState = GrapeCity.QuaveRen.Chart.Win.Designer.Controls.PanelState.Expanded;
			this.yaPanel3.StartColor = System.Drawing.Color.FromArgb(((byte)(89)), ((byte)(135)), ((byte)(214)));
			this.yaPanel3.TabStop = false;
			this.yaPanel3.TitleColor = System.Drawing.Color.White;
			this.yaPanel3.TitleFont = new System.Drawing.Font("Verdana", 8F);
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
			this.panelAxisType.BorderColor = System.Drawing.Color.FromArgb(((byte)(0)), ((byte)(45)), ((byte)(150)));
			this.panelAxisType.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelAxisType.BorderWidth = 1;
			this.panelAxisType.Controls.Add(this.rbNumeric);
			this.panelAxisType.Controls.Add(this.rbCategories);
			this.panelAxisType.Controls.Add(this.rbLogarithmic);
			this.panelAxisType.EndColor = System.Drawing.Color.FromArgb(((byte)(3)), ((byte)(56)), ((byte)(147)));
			this.panelAxisType.Expandable = false;
			resources.ApplyResources(this.panelAxisType, "panelAxisType");
			this.panelAxisType.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.panelAxisType.Name = "panelAxisType";
			this.panelAxisType.PanelState = GrapeCity.QuaveRen.Chart.Win.Designer.Controls.PanelState.Expanded;
			this.panelAxisType.StartColor = System.Drawing.Color.FromArgb(((byte)(89)), ((byte)(135)), ((byte)(214)));
			this.panelAxisType.TabStop = false;
			this.panelAxisType.TitleColor = System.Drawing.Color.White;
			this.panelAxisType.TitleFont = new System.Drawing.Font("Verdana", 8F);
			// 
			// rbNumeric
			// 
			resources.ApplyResources(this.rbNumeric, "rbNumeric");
			this.rbNumeric.Name = "rbNumeric";
			this.rbNumeric.CheckedChanged += new System.EventHandler(this.axisType_CheckedChanged);
			this.rbNumeric.Validating += new System.ComponentModel.CancelEventHandler(this.axisType_Validating);
			// 
			// rbCategories
			// 
			resources.ApplyResources(this.rbCategories, "rbCategories");
			this.rbCategories.Name = "rbCategories";
			this.rbCategories.CheckedChanged += new System.EventHandler(this.axisType_CheckedChanged);
			this.rbCategories.Validating += new System.ComponentModel.CancelEventHandler(this.axisType_Validating);
			// 
			// rbLogarithmic
			// 
			resources.ApplyResources(this.rbLogarithmic, "rbLogarithmic");
			this.rbLogarithmic.Name = "rbLogarithmic";
			this.rbLogarithmic.CheckedChanged += new System.EventHandler(this.axisType_CheckedChanged);
			this.rbLogarithmic.Validating += new System.ComponentModel.CancelEventHandler(this.axisType_Validating);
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
			this.txtLabelsFormat.Validating += new System.ComponentModel.CancelEventHandler(this.txtLabelsFormat_Validating);
			this.txtLabelsFormat.Validated += new System.EventHandler(this.field_Validated);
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
			this.yaPanel1.BorderColor = System.Drawing.Color.FromArgb(((byte)(0)), ((byte)(45)), ((byte)(150)));
			this.yaPanel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.yaPanel1.BorderWidth = 1;
			this.yaPanel1.Controls.Add(this.majorTickEditor);
			this.yaPanel1.EndColor = System.Drawing.Color.FromArgb(((byte)(3)), ((byte)(56)), ((byte)(147)));
			this.yaPanel1.Expandable = false;
			this.yaPanel1.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.yaPanel1.Name = "yaPanel1";
			this.yaPanel1.PanelState = GrapeCity.QuaveRen.Chart.Win.Designer.Controls.PanelState.Expanded;
			this.yaPanel1.StartColor = System.Drawing.Color.FromArgb(((byte)(89)), ((byte)(135)), ((byte)(214)));
			this.yaPanel1.TabStop = false;
			this.yaPanel1.TitleColor = System.Drawing.Color.White;
			this.yaPanel1.TitleFont = new System.Drawing.Font("Verdana", 8F);
			// 
			// majorTickEditor
			// 
			resources.ApplyResources(this.majorTickEditor, "majorTickEditor");
			this.majorTickEditor.Name = "majorTickEditor";
			// 
			// yaPanelMajorTick
			// 
			resources.ApplyResources(this.yaPanelMajorTick, "yaPanelMajorTick");
			this.yaPanelMajorTick.BorderColor = System.Drawing.Color.FromArgb(((byte)(0)), ((byte)(45)), ((byte)(150)));
			this.yaPanelMajorTick.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.yaPanelMajorTick.BorderWidth = 1;
			this.yaPanelMajorTick.Controls.Add(this.minorTickEditor);
			this.yaPanelMajorTick.EndColor = System.Drawing.Color.FromArgb(((byte)(3)), ((byte)(56)), ((byte)(147)));
			this.yaPanelMajorTick.Expandable = false;
			this.yaPanelMajorTick.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.yaPanelMajorTick.Name = "yaPanelMajorTick";
			this.yaPanelMajorTick.PanelState = GrapeCity.QuaveRen.Chart.Win.Designer.Controls.PanelState.Expanded;
			this.yaPanelMajorTick.StartColor = System.Drawing.Color.FromArgb(((byte)(89)), ((byte)(135)), ((byte)(214)));
			this.yaPanelMajorTick.TabStop = false;
			this.yaPanelMajorTick.TitleColor = System.Drawing.Color.White;
			this.yaPanelMajorTick.TitleFont = new System.Drawing.Font("Verdana", 8F);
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
			this.yaPanel2.BorderColor = System.Drawing.Color.FromArgb(((byte)(0)), ((byte)(45)), ((byte)(150)));
			this.yaPanel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.yaPanel2.BorderWidth = 1;
			this.yaPanel2.Controls.Add(this.cmbCustomAxisLocation);
			this.yaPanel2.Controls.Add(this.cmbCustomAxisLength);
			this.yaPanel2.Controls.Add(this.label8);
			this.yaPanel2.Controls.Add(this.label9);
			this.yaPanel2.EndColor = System.Drawing.Color.FromArgb(((byte)(3)), ((byte)(56)), ((byte)(147)));
			this.yaPanel2.Expandable = false;
			resources.ApplyResources(this.yaPanel2, "yaPanel2");
			this.yaPanel2.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.yaPanel2.Name = "yaPanel2";
			this.yaPanel2.PanelState = GrapeCity.QuaveRen.Chart.Win.Designer.Controls.PanelState.Expanded;
			this.yaPanel2.StartColor = System.Drawing.Color.FromArgb(((byte)(89)), ((byte)(135)), ((byte)(214)));
			this.yaPanel2.TabStop = false;
			this.yaPanel2.TitleColor = System.Drawing.Color.White;
			this.yaPanel2.TitleFont = new System.Drawing.Font("Verdana", 8F);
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
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Controls.Add(this.tabControl1);
			this.Name = "AxisEditor";
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
			this.tabControl1.ResumeLayout(false);
			this.tabCommon.ResumeLayout(false);
			this.tabCommon.PerformLayout();
			this.yaPanel4.ResumeLayout(false);
			this.yaPanel4.PerformLayout();
			this.yaPanel3.ResumeLayout(false);
			this.panelAxisType.ResumeLayout(false);
			this.panelAxisType.PerformLayout();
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
		/// Returns the text currently in the title box, which may be newer than what was last
		/// validated into the axis.
		/// </summary>
		public string Title
		{
			get
			{
				return this.txtTitle.Text;
			}
		}




		public AxisBase CurrentItem
		{
			get
			{
				return this._currentAxis;
			}
		}

		/// <summary>
		/// Writes the title again on validation and then asks the collection editor to refresh the
		/// item's displayed name. TextChanged only updates the axis.
		/// </summary>
		private void txtTitle_Validated(object sender, System.EventArgs e)
		{
			if( this._isSelectionChanging )
				return;
			this._currentAxis.Title = this.txtTitle.Text;
			this.collMgr.UpdateItemName(this._currentAxis);
		}

		private void cbVisible_CheckedChanged(object sender, System.EventArgs e)
		{
			if( this._isSelectionChanging )
				return;
			this._currentAxis.Visible = ( sender as System.Windows.Forms.CheckBox ).Checked;
		}

		private void cbDisplayScaleInTitle_CheckedChanged(object sender, System.EventArgs e)
		{
			if( this._isSelectionChanging )
				return;
			this._currentAxis.DisplayScale = ( sender as System.Windows.Forms.CheckBox ).Checked;
		}

		/// <summary>
		/// A list selection gives 10^exponent, for example an item holding 3 gives 1000. With no
		/// selection, blank text gives 1 and any other text is parsed as a double.
		/// </summary>
		private void cmbScale_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if( this._isSelectionChanging )
				return;
			double _scale = 1;
			_scale = this.cmbScale.SelectedIndex >= 0
				? Math.Pow(10, ( this.cmbScale.Items[this.cmbScale.SelectedIndex] as NamedValue ).Value)
				: this.cmbScale.Text.Trim() == string.Empty
					? 1
					: Double.Parse(this.cmbScale.Text);
			this._currentAxis.Scale = _scale;

		}

		private void axisType_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
		}

		/// <summary>
		/// Clears earlier errors on all three buttons first, so only the button whose type the axis
		/// setter rejects shows the setter's exception message.
		/// </summary>
		private void axisType_CheckedChanged(object sender, System.EventArgs e)
		{
			if( this._isSelectionChanging )
				return;
			this.errorProvider1.SetError(this.rbCategories, string.Empty);
			this.errorProvider1.SetError(this.rbNumeric, string.Empty);
			this.errorProvider1.SetError(this.rbLogarithmic, string.Empty);
			// The axis type is chosen from which radio button raised the event; any sender other
			// than Categories or Numeric maps to Logarithmic.
			AxisType newType = sender == this.rbCategories ? AxisType.Categories
				: sender == this.rbNumeric ? AxisType.Numeric
				: AxisType.Logarithmic;
			try
			{
				this._currentAxis.AxisType = newType;
			}
			catch(Exception ee)
			{
				this.errorProvider1.SetError(sender as Control, ee.Message);
			}
		}

		/// <summary>
		/// Copies the title on every keystroke; the item name in the collection editor is refreshed
		/// only in txtTitle_Validated.
		/// </summary>
		private void txtTitle_TextChanged(object sender, System.EventArgs e)
		{
			if( this._isSelectionChanging )
				return;
			this._currentAxis.Title = this.txtTitle.Text;
		}


		private void cbDrawAxisInside_CheckedChanged(object sender, System.EventArgs e)
		{
			if( this._isSelectionChanging )
				return;
			this._currentAxis.LabelsInside = ( sender as System.Windows.Forms.CheckBox ).Checked;
		}

		private void cbLabelsAtBottom_CheckedChanged(object sender, System.EventArgs e)
		{
			if( this._isSelectionChanging )
				return;
			this._currentAxis.LabelsAtBottom = ( sender as System.Windows.Forms.CheckBox ).Checked;
		}

		private void comboBoxArrowStyle_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Also skips when no axis is attached, because clearing the list can raise this event
			// with nothing to write to.
			if( this._isSelectionChanging || this._currentAxis == null )
				return;
			ChartUtilities.EnumItem p = (ChartUtilities.EnumItem)comboBoxArrowStyle.SelectedItem;
			this._currentAxis.Arrow = (ArrowType)p.Value;
		}

		private void txtLabels_Validated(object sender, EventArgs e)
		{
			if( this._isSelectionChanging )
				return;
			this._currentAxis.Labels.Clear();
			// Carriage returns are removed and the text is split on line feeds, so both CRLF and
			// bare LF line breaks work. An empty box produces one empty label.
			this._currentAxis.Labels.AddRange(this.txtLabels.Text.Replace("\r", string.Empty).Split('\n'));
		}

		private void cbLabelsVisible_CheckedChanged(object sender, EventArgs e)
		{
			if( this._isSelectionChanging )
				return;
			this._currentAxis.LabelsVisible = this.cbLabelsVisible.Checked;
		}

		private void nudLabelsGap_ValueChanged(object sender, EventArgs e)
		{
			if( this._isSelectionChanging )
				return;
			// Registered for both ValueChanged and Validated, so a typed value is written even if
			// ValueChanged did not fire; the decimal is truncated to int.
			this._currentAxis.LabelsGap = (int)this.nudLabelsGap.Value;
		}

		/// <summary>
		/// If the axis setter throws for the format text, the message is shown and Cancel keeps
		/// focus in the box. field_Validated clears the error once a value is accepted.
		/// </summary>
		private void txtLabelsFormat_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if( this._isSelectionChanging )
				return;
			try
			{
				this._currentAxis.LabelFormat = this.txtLabelsFormat.Text;
			}
			catch(Exception ee)
			{
				this.errorProvider1.SetError(sender as System.Windows.Forms.Control, ee.Message);
				e.Cancel = true;
			}
		}

		private void cbSmartLabels_CheckedChanged(object sender, System.EventArgs e)
		{
			if( this._isSelectionChanging )
				return;
			this._currentAxis.SmartLabels = (sender as System.Windows.Forms.CheckBox).Checked;
			// With smart labels on, the custom labels, scale and format panel is disabled.
			panelCustomLabelsProp.Enabled = !_currentAxis.SmartLabels;
		}

		/// <summary>
		/// Shared Validated handler that clears any error left by a Validating handler once the
		/// field passes.
		/// </summary>
		private void field_Validated(object sender, System.EventArgs e)
		{
			this.errorProvider1.SetError(sender as Control, string.Empty);
		}

		private void comboBoxAxisPos_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if(this._isSelectionChanging)
				return;
			double value = 0;
			if(validateDoubleValue(sender as Control, e, ref value))
				this._currentAxis.Position = value;
		}

		private void comboBoxTickOffset_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if(this._isSelectionChanging)
				return;
			double value = 0;
			if(validateDoubleValue(sender as Control, e, ref value))
				this._currentAxis.TickOffset = value;
		}

		/// <summary>
		/// Returns true with NaN when a combo has a list item selected, and true with the parsed
		/// number otherwise, rewriting the text in its normalized ToString form. Returns false on a
		/// null sender, or on a parse failure, which also cancels validation and shows the
		/// exception message.
		/// </summary>
		private bool validateDoubleValue(Control sender, System.ComponentModel.CancelEventArgs e, ref double value)
		{
			if(sender == null)
				return false;
			try
			{
				if(sender is ComboBox &&  (sender as ComboBox).SelectedIndex >= 0)
					value = Double.NaN;
				else
				{
					value = double.Parse(sender.Text);
					sender.Text = value.ToString();
				}
				return true;
			}
			catch(Exception ee)
			{
				e.Cancel = true;
				this.errorProvider1.SetError(sender, ee.Message);
				return false;
			}
		}

		private void comboBoxMin_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if(this._isSelectionChanging)
				return;
			double value = 0;
			if(this.validateDoubleValue(sender as Control, e, ref value))
				this._currentAxis.Min = value;
		}

		private void comboBoxMax_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if(this._isSelectionChanging)
				return;
			double value = 0;
			if(validateDoubleValue(sender as Control, e, ref value))
				this._currentAxis.Max = value;
		}

		private void checkBoxStaggerLabels_CheckedChanged(object sender, EventArgs e)
		{
			if(this._isSelectionChanging)
				return;
			this._currentAxis.StaggerLabels = ((CheckBox)sender).Checked;
		}

		/// <summary>
		/// A selected "(none)" string is not an Axis, so the cast gives null and the parent is
		/// cleared.
		/// </summary>
		private void cmbParentAxis_SelectedIndexChanged(object sender, EventArgs e)
		{
			if(this._isSelectionChanging)
				return;
			((CustomAxis)_currentAxis).Parent = this.cmbParentAxis.SelectedItem as Axis;
		}

		/// <summary>
		/// These custom-axis handlers cast without a check; they are reached only from the Custom
		/// tab, which attach shows just for CustomAxis.
		/// </summary>
		private void cbCustomAxisDeriveMin_CheckedChanged(object sender, EventArgs e)
		{
			if(this._isSelectionChanging)
				return;
			((CustomAxis)_currentAxis).MinDerived = this.cbCustomAxisDeriveMin.Checked;
		}

		private void cbCustomAxisDeriveMax_CheckedChanged(object sender, EventArgs e)
		{
			if(this._isSelectionChanging)
				return;
			((CustomAxis)_currentAxis).MaxDerived = this.cbCustomAxisDeriveMax.Checked;
		}

		/// <summary>
		/// The typed or selected value goes through validateDoubleValue, so selecting the list
		/// entry stores NaN, matching how displayValueToCombo shows NaN.
		/// </summary>
		private void cmbCustomAxisLocation_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if(this._isSelectionChanging)
				return;
			double value = 0;
			if(validateDoubleValue(sender as Control, e, ref value))
				((CustomAxis)_currentAxis).PlacementLocation = value;
		}

		private void cmbCustomAxisLength_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if(this._isSelectionChanging)
				return;
			double value = 0;
			if(validateDoubleValue(sender as Control, e, ref value))
				((CustomAxis)_currentAxis).PlacementLength = value;
		}


		#region IDesignerPage Members

		/// <summary>
		/// This page has no sub-items to activate and always reports false.
		/// </summary>
		public bool ActivateItem(ArrayList parentCollection)
		{
			return false;
		}

		/// <summary>
		/// The form and chart control passed in are ignored; the page works only through CollMgr
		/// and the selected item.
		/// </summary>
		public Designer.ChartDesignerForm Form
		{
			set
			{
			}
		}

		public SharpGraph Control
		{
			set
			{
			}
		}

		public CollectionEditor CollMgr
		{
			set
			{
				collMgr = value;
			}
		}

		public void OnCollectionChange(CollectionType type)
		{
		}

		/// <summary>
		/// Any selection that is not an AxisBase becomes null in attach, which disables the page.
		/// </summary>
		public void OnSelectionChange(object selectedItem)
		{
			attach(selectedItem as AxisBase);
		}

		/// <summary>
		/// New items are never created from this page; the caller always gets null.
		/// </summary>
		public void OnItemAddEvent(out object newItem)
		{
			newItem = null;
		}
		#endregion

		#region MyTypeDescriptorContext
		/// <summary>
		/// Minimal context that only carries the instance for GetStandardValues; container,
		/// property descriptor and services are all null, and change notifications do nothing.
		/// </summary>
		internal sealed class MyTypeDescriptorContext : System.ComponentModel.ITypeDescriptorContext 
		{
			#region ITypeDescriptorContext Members
			private object instance;
			public bool OnComponentChanging()
			{
				return true;
			}

			public void OnComponentChanged()
			{
			}

			public System.ComponentModel.IContainer Container
			{
				get
				{
					return null;
				}
			}

			public object Instance
			{
				get
				{
					return this.instance;
				}
				set
				{
					this.instance = value;
				}
			}

			public System.ComponentModel.PropertyDescriptor PropertyDescriptor
			{
				get
				{
					return null;
				}
			}
			#endregion
			#region IServiceProvider Members

			public object GetService(System.Type serviceType)
			{
				return null;
			}

			#endregion
		}
		#endregion
	}
}
