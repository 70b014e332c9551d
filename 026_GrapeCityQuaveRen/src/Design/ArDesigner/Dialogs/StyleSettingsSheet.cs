/*
 * Edits a working copy of a section report's style sheet in a designer dialog page and writes it
 * back to the report only when Apply is called. FillStyleSheet builds the copy from the report, or
 * from an imported file. Selecting a style in the list loads its own values, or its parent's where
 * it has none, into the editor controls. Each editor's change handler writes to the selected style
 * in the copy unless bSkipOverrideProcessing is set, which the code raises while it fills controls
 * itself. For styles with a parent, check boxes mark which properties the style sets itself, and
 * the script list comes from a GDI enumeration of the chosen font's character sets.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.QuaveRen.Design.Services;
using System.ComponentModel.Design;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Dialogs
{
	/// <summary>
	/// Hosts the editor controls. The constructor reads the designer host from the report's site,
	/// so the report passed in must be sited.
	/// </summary>
	internal class StyleSettingsSheet : System.Windows.Forms.UserControl
	{
		#region Windows controls

		private System.Windows.Forms.Button btnNewStyle;
		private System.Windows.Forms.Button btnDeleteStyle;
		private System.Windows.Forms.ListBox styleListBox;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container _components = null;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.ComboBox cbFontName;
		private System.Windows.Forms.ComboBox cbFontSize;
		private System.Windows.Forms.ComboBox cbBold;
		private System.Windows.Forms.ComboBox cbHAlign;
		private System.Windows.Forms.ComboBox cbVAlign;
		private System.Windows.Forms.CheckBox ovFontName;
		private System.Windows.Forms.CheckBox ovFontSize;
		private System.Windows.Forms.CheckBox ovBackColor;
		private System.Windows.Forms.CheckBox ovForeColor;
		private System.Windows.Forms.CheckBox ovHAlign;
		private System.Windows.Forms.CheckBox ovVAlign;
		private System.Windows.Forms.ComboBox cbItalic;
		private System.Windows.Forms.ComboBox cbUnderline;
		private System.Windows.Forms.ComboBox cbStrikeThrough;

		#endregion

		#region Private variables

		/// <summary>
		/// Preset sizes offered in the font size list. The box also accepts typed text, which
		/// cbFontSize_TextChanged parses.
		/// </summary>
		private int[] _fontSizes = new int[] { 8, 9, 10, 11, 12, 14, 16, 18, 20, 24, 30, 36, 48 };
		/// <summary>
		/// Starts true so that the constructor's ShowOverrideBoxes(false) call passes the early
		/// return and really hides the boxes. The value handlers also read it to decide whether to
		/// tick an override box.
		/// </summary>
		private bool _overrideVisible = true;
		/// <summary>
		/// Raised while the code itself sets control values, so the value handlers and
		/// OverrideCheckedChanged do not write those values into the style.
		/// </summary>
		bool bSkipOverrideProcessing = false;
		/// <summary>
		/// The report being edited; FillStyleSheet reads it and only Apply changes it.
		/// </summary>
		SectionReport _report = null;

		#endregion

		private System.Windows.Forms.CheckBox ovTextDeco;
		private System.Windows.Forms.CheckBox ovFontBold;
		private System.Windows.Forms.CheckBox ovFontItalic;
		private System.Windows.Forms.ComboBox comboBoxScript;
		private System.Windows.Forms.Label labelScript;
		/// <summary>
		/// Working copy of the styles. Positions in styleListBox match indexes in this sheet one to
		/// one, and every handler relies on that.
		/// </summary>
		private StyleSheet _styleSheet;
		/// <summary>
		/// Character set keys in the same order as the comboBoxScript items, so a combo index maps
		/// straight to its key.
		/// </summary>
		ArrayList listCharacterSets;
		private Button bExport;
		private Button bImport;

		/// <summary>
		/// Maps each character set key to its script name, as FontEnum.Perform fills it for the
		/// font currently shown.
		/// </summary>
		private Hashtable _characterSets;
		private TableLayoutPanel tableLayoutPanel1;
		private DDColorDropDown backColorDropDownButton;
		private DDColorDropDown foreColorDropDownButton;

		public StyleSettingsSheet(SectionReport report)
		{
			_report = report;
			InitializeComponent();
			LocalizeComponent();

            // Reads the designer host from the report's site. If the host or the color editor
            // service is missing, no editor is set on the color drop-downs here.
            IDesignerHost designerHost = ((IComponent)_report).Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
            if (designerHost != null)
            {
                IColorEditorService colorEditorService = designerHost.GetService(typeof(IColorEditorService)) as IColorEditorService;
                if (colorEditorService != null)
                    this.backColorDropDownButton.Editor = this.foreColorDropDownButton.Editor = colorEditorService.Editor;
            }

            // The boxes start hidden; the selection handler shows them only for styles with a
            // parent.
            ShowOverrideBoxes(false);
			// Fills the copy and selects the first style, which loads the controls before the
			// color handlers below are attached.
			FillStyleSheet(report);

			this.foreColorDropDownButton.ColorChanged += OnItemForeColorChanged;
			this.backColorDropDownButton.ColorChanged += OnItemBackColorChanged;
			UpdateComboScripts();	
			UpdateScriptSelection();
		}

		/// <summary>
		/// Sets control texts from resources after InitializeComponent has applied the form
		/// resources, so these texts replace the ones set there.
		/// </summary>
		private void LocalizeComponent()
		{
			btnNewStyle.Text = Resources.StyleSettingsSheet_btnNewStyleText;
			btnDeleteStyle.Text = Resources.StyleSettingsSheet_btnDeleteStyleText;
			label1.Text = Resources.StyleSettingsSheet_label1Text;
			label2.Text = Resources.StyleSettingsSheet_label2Text;
			label3.Text = Resources.StyleSettingsSheet_label3Text;
			label4.Text = Resources.StyleSettingsSheet_label4Text;
			label5.Text = Resources.StyleSettingsSheet_label5Text;
			label6.Text = Resources.StyleSettingsSheet_label6Text;
			label7.Text = Resources.StyleSettingsSheet_label7Text;
			label8.Text = Resources.StyleSettingsSheet_label8Text;
			label9.Text = Resources.StyleSettingsSheet_label9Text;
			label10.Text = Resources.StyleSettingsSheet_label10Text;
			labelScript.Text = Resources.StyleSettingsSheet_labelScriptText;
			bExport.Text = Resources.StyleSettingsSheet_bExportText;
			bImport.Text = Resources.StyleSettingsSheet_bImportText;
		}

		/// <summary>
		/// A new report's style sheet serves as the template; FillStyleSheet keeps at most its
		/// first style.
		/// </summary>
		private static StyleSheet CreateDefaultStyleSheet()
		{
			SectionReport tempReport = new SectionReport();
			return tempReport.StyleSheet;
		}

		/// <summary>
		/// Returns the working copy itself, including edits that are not yet applied to the report.
		/// </summary>
		public StyleSheet GetStyleSheet()
		{
			return _styleSheet;
		}

		private void FillStyleSheet(SectionReport report)
		{

			_styleSheet = CreateDefaultStyleSheet();

			// When the source has no styles, the template's first style is kept so the list is
			// never empty. Otherwise every template style is removed, so copied style i lands at
			// index i. Example: with three template styles and an empty report, indexes 2 and 1
			// are removed and 0 stays. The loop counts down so removals do not shift the indexes
			// still to visit.
			bool hasDefaultStyle = (report.StyleSheet.Count == 0);

			// Need to leave first style if no style exists in report
			for (int i = _styleSheet.Count; i-- > 0; )
			{
				if (!hasDefaultStyle || i != 0)
					_styleSheet.Remove(i);
			}

			// Copies each style by name and parent name in source order, then its Value.
			for (int i = 0; i < report.StyleSheet.Count; i++)
			{
				Style style = report.StyleSheet[i];

				if (style.Parent == null)
				{
					_styleSheet.Add(style.Name);
				}
				else
				{
					_styleSheet.Add(style.Name, style.Parent.Name);
				}

				_styleSheet[i].Value = style.Value;
			}

			// Items must exist before a style is selected, because the DropDownList font box can
			// only show a name that is among its items.
			foreach (FontFamily ff in FontFamily.Families)
			{
				cbFontName.Items.Add(ff.Name);
			}

			foreach (int index in _fontSizes)
			{
				cbFontSize.Items.Add(index);
			}

			styleListBox.Items.Clear();
			for (int i = 0; i < _styleSheet.Count; i++)
				styleListBox.Items.Add(_styleSheet[i].Name);

			// Selecting index 0 raises styleListBox_SelectedIndexChanged, which loads that style
			// into the controls.
			if (_styleSheet.Count != 0)
				styleListBox.SelectedIndex = 0;
		}

		private void UpdateComboScripts()
		{
			// Both loops walk the same unchanged table, so item n of comboBoxScript and entry n of
			// listCharacterSets refer to the same key.
			comboBoxScript.Items.Clear();
			FontEnum fontEnum = new FontEnum();
			fontEnum.Perform(cbFontName.Text, out _characterSets);
			listCharacterSets = new ArrayList();
			foreach (byte key in _characterSets.Keys)
			{
				comboBoxScript.Items.Add(_characterSets[key]);
				listCharacterSets.Add(key);
			}
		}

		private void UpdateScriptSelection()
		{
			// The same value Perform puts in lfCharSet; it is used when the style has no character
			// set of its own.
			byte characterSet = 1;
			if (styleListBox.SelectedIndex >= 0)
			{
				Style style = _styleSheet[styleListBox.SelectedIndex];
				if (style != null && style.CharacterSet != null)
					characterSet = (byte)style.CharacterSet;
			}
			int i = 0;
			int selectedIndex = 0;
			// Finds the combo position of the style's key by walking the keys in the order
			// UpdateComboScripts used. If the key is absent, the first item is selected.
			foreach (byte key in _characterSets.Keys)
			{
				if (characterSet == key)
					selectedIndex = i;
				i++;
			}
			comboBoxScript.SelectedIndex = selectedIndex;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The component container is disposed only on an explicit Dispose, not during
			// finalization.
			if( disposing )
			{
				if(_components != null)
					_components.Dispose();
			}
			base.Dispose( disposing );
		}
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StyleSettingsSheet));
			this.styleListBox = new System.Windows.Forms.ListBox();
			this.btnNewStyle = new System.Windows.Forms.Button();
			this.btnDeleteStyle = new System.Windows.Forms.Button();
			this.cbFontName = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.cbFontSize = new System.Windows.Forms.ComboBox();
			this.cbBold = new System.Windows.Forms.ComboBox();
			this.label7 = new System.Windows.Forms.Label();
			this.label8 = new System.Windows.Forms.Label();
			this.label9 = new System.Windows.Forms.Label();
			this.label10 = new System.Windows.Forms.Label();
			this.cbHAlign = new System.Windows.Forms.ComboBox();
			this.cbVAlign = new System.Windows.Forms.ComboBox();
			this.ovFontName = new System.Windows.Forms.CheckBox();
			this.ovFontSize = new System.Windows.Forms.CheckBox();
			this.ovTextDeco = new System.Windows.Forms.CheckBox();
			this.ovBackColor = new System.Windows.Forms.CheckBox();
			this.ovForeColor = new System.Windows.Forms.CheckBox();
			this.ovHAlign = new System.Windows.Forms.CheckBox();
			this.ovVAlign = new System.Windows.Forms.CheckBox();
			this.cbItalic = new System.Windows.Forms.ComboBox();
			this.cbUnderline = new System.Windows.Forms.ComboBox();
			this.cbStrikeThrough = new System.Windows.Forms.ComboBox();
			this.ovFontBold = new System.Windows.Forms.CheckBox();
			this.ovFontItalic = new System.Windows.Forms.CheckBox();
			this.comboBoxScript = new System.Windows.Forms.ComboBox();
			this.labelScript = new System.Windows.Forms.Label();
			this.bExport = new System.Windows.Forms.Button();
			this.bImport = new System.Windows.Forms.Button();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.backColorDropDownButton = new GrapeCity.QuaveRen.Design.ArDesigner.Dialogs.DDColorDropDown();
			this.foreColorDropDownButton = new GrapeCity.QuaveRen.Design.ArDesigner.Dialogs.DDColorDropDown();
			this.tableLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// styleListBox
			// 
			resources.ApplyResources(this.styleListBox, "styleListBox");
			this.styleListBox.ForeColor = System.Drawing.SystemColors.ControlText;
			this.styleListBox.Name = "styleListBox";
			this.styleListBox.SelectedIndexChanged += new System.EventHandler(this.styleListBox_SelectedIndexChanged);
			// 
			// btnNewStyle
			// 
			resources.ApplyResources(this.btnNewStyle, "btnNewStyle");
			this.btnNewStyle.Name = "btnNewStyle";
			this.btnNewStyle.Click += new System.EventHandler(this.btnNewStyle_Click);
			// 
			// btnDeleteStyle
			// 
			resources.ApplyResources(this.btnDeleteStyle, "btnDeleteStyle");
			this.btnDeleteStyle.Name = "btnDeleteStyle";
			this.btnDeleteStyle.Click += new System.EventHandler(this.btnDeleteStyle_Click);
			// 
			// cbFontName
			// 
			resources.ApplyResources(this.cbFontName, "cbFontName");
			this.cbFontName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbFontName.Name = "cbFontName";
			this.cbFontName.SelectedIndexChanged += new System.EventHandler(this.cbFontName_TextChanged);
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.BackColor = System.Drawing.Color.Transparent;
			this.label1.Name = "label1";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// label5
			// 
			resources.ApplyResources(this.label5, "label5");
			this.label5.Name = "label5";
			// 
			// label6
			// 
			resources.ApplyResources(this.label6, "label6");
			this.label6.Name = "label6";
			// 
			// cbFontSize
			// 
			resources.ApplyResources(this.cbFontSize, "cbFontSize");
			this.cbFontSize.Name = "cbFontSize";
			this.cbFontSize.TextChanged += new System.EventHandler(this.cbFontSize_TextChanged);
			// 
			// cbBold
			// 
			resources.ApplyResources(this.cbBold, "cbBold");
			this.cbBold.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbBold.Items.AddRange(new object[] {
            resources.GetString("cbBold.Items"),
            resources.GetString("cbBold.Items1")});
			this.cbBold.Name = "cbBold";
			this.cbBold.SelectedIndexChanged += new System.EventHandler(this.cbBold_SelectedIndexChanged);
			// 
			// label7
			// 
			resources.ApplyResources(this.label7, "label7");
			this.label7.Name = "label7";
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
			// label10
			// 
			resources.ApplyResources(this.label10, "label10");
			this.label10.Name = "label10";
			// 
			// cbHAlign
			// 
			resources.ApplyResources(this.cbHAlign, "cbHAlign");
			this.cbHAlign.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbHAlign.Items.AddRange(new object[] {
            resources.GetString("cbHAlign.Items"),
            resources.GetString("cbHAlign.Items1"),
            resources.GetString("cbHAlign.Items2"),
            resources.GetString("cbHAlign.Items3")});
			this.cbHAlign.Name = "cbHAlign";
			this.cbHAlign.SelectedIndexChanged += new System.EventHandler(this.cbHAlign_SelectedIndexChanged);
			// 
			// cbVAlign
			// 
			resources.ApplyResources(this.cbVAlign, "cbVAlign");
			this.cbVAlign.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbVAlign.Items.AddRange(new object[] {
            resources.GetString("cbVAlign.Items"),
            resources.GetString("cbVAlign.Items1"),
            resources.GetString("cbVAlign.Items2")});
			this.cbVAlign.Name = "cbVAlign";
			this.cbVAlign.SelectedIndexChanged += new System.EventHandler(this.cbVAlign_SelectedIndexChanged);
			// 
			// ovFontName
			// 
			resources.ApplyResources(this.ovFontName, "ovFontName");
			this.ovFontName.Name = "ovFontName";
			this.ovFontName.CheckedChanged += new System.EventHandler(this.OverrideCheckedChanged);
			// 
			// ovFontSize
			// 
			resources.ApplyResources(this.ovFontSize, "ovFontSize");
			this.ovFontSize.Name = "ovFontSize";
			this.ovFontSize.CheckedChanged += new System.EventHandler(this.OverrideCheckedChanged);
			// 
			// ovTextDeco
			// 
			resources.ApplyResources(this.ovTextDeco, "ovTextDeco");
			this.ovTextDeco.Name = "ovTextDeco";
			this.ovTextDeco.CheckedChanged += new System.EventHandler(this.OverrideCheckedChanged);
			this.tableLayoutPanel1.SetRowSpan(this.ovTextDeco, 2);
			// 
			// ovBackColor
			// 
			resources.ApplyResources(this.ovBackColor, "ovBackColor");
			this.ovBackColor.Name = "ovBackColor";
			this.ovBackColor.CheckedChanged += new System.EventHandler(this.OverrideCheckedChanged);
			// 
			// ovForeColor
			// 
			resources.ApplyResources(this.ovForeColor, "ovForeColor");
			this.ovForeColor.Name = "ovForeColor";
			this.ovForeColor.CheckedChanged += new System.EventHandler(this.OverrideCheckedChanged);
			// 
			// ovHAlign
			// 
			resources.ApplyResources(this.ovHAlign, "ovHAlign");
			this.ovHAlign.Name = "ovHAlign";
			this.ovHAlign.CheckedChanged += new System.EventHandler(this.OverrideCheckedChanged);
			// 
			// ovVAlign
			// 
			resources.ApplyResources(this.ovVAlign, "ovVAlign");
			this.ovVAlign.Name = "ovVAlign";
			this.ovVAlign.CheckedChanged += new System.EventHandler(this.OverrideCheckedChanged);
			// 
			// cbItalic
			// 
			resources.ApplyResources(this.cbItalic, "cbItalic");
			this.cbItalic.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbItalic.Items.AddRange(new object[] {
            resources.GetString("cbItalic.Items"),
            resources.GetString("cbItalic.Items1")});
			this.cbItalic.Name = "cbItalic";
			this.cbItalic.SelectedIndexChanged += new System.EventHandler(this.cbItalic_SelectedIndexChanged);
			// 
			// cbUnderline
			// 
			resources.ApplyResources(this.cbUnderline, "cbUnderline");
			this.cbUnderline.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbUnderline.Items.AddRange(new object[] {
            resources.GetString("cbUnderline.Items"),
            resources.GetString("cbUnderline.Items1")});
			this.cbUnderline.Name = "cbUnderline";
			this.cbUnderline.SelectedIndexChanged += new System.EventHandler(this.textDeco_SelectedIndexChanged);
			// 
			// cbStrikeThrough
			// 
			resources.ApplyResources(this.cbStrikeThrough, "cbStrikeThrough");
			this.cbStrikeThrough.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbStrikeThrough.Items.AddRange(new object[] {
            resources.GetString("cbStrikeThrough.Items"),
            resources.GetString("cbStrikeThrough.Items1")});
			this.cbStrikeThrough.Name = "cbStrikeThrough";
			this.cbStrikeThrough.SelectedIndexChanged += new System.EventHandler(this.textDeco_SelectedIndexChanged);
			// 
			// ovFontBold
			// 
			resources.ApplyResources(this.ovFontBold, "ovFontBold");
			this.ovFontBold.Name = "ovFontBold";
			this.ovFontBold.CheckedChanged += new System.EventHandler(this.OverrideCheckedChanged);
			// 
			// ovFontItalic
			// 
			resources.ApplyResources(this.ovFontItalic, "ovFontItalic");
			this.ovFontItalic.Name = "ovFontItalic";
			this.ovFontItalic.CheckedChanged += new System.EventHandler(this.OverrideCheckedChanged);
			// 
			// comboBoxScript
			// 
			resources.ApplyResources(this.comboBoxScript, "comboBoxScript");
			this.comboBoxScript.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxScript.Name = "comboBoxScript";
			this.comboBoxScript.SelectedIndexChanged += new System.EventHandler(this.comboBoxScript_SelectedIndexChanged);
			// 
			// labelScript
			// 
			resources.ApplyResources(this.labelScript, "labelScript");
			this.labelScript.Name = "labelScript";
			// 
			// bExport
			// 
			resources.ApplyResources(this.bExport, "bExport");
			this.bExport.Name = "bExport";
			this.bExport.UseVisualStyleBackColor = true;
			this.bExport.Click += new System.EventHandler(this.bExport_Click);
			// 
			// bImport
			// 
			resources.ApplyResources(this.bImport, "bImport");
			this.bImport.Name = "bImport";
			this.bImport.UseVisualStyleBackColor = true;
			this.bImport.Click += new System.EventHandler(this.bImport_Click);
			// 
			// tableLayoutPanel1
			// 
			resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
			this.tableLayoutPanel1.Controls.Add(this.label1, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.ovFontName, 1, 0);
			this.tableLayoutPanel1.Controls.Add(this.cbFontName, 2, 0);
			this.tableLayoutPanel1.Controls.Add(this.comboBoxScript, 2, 11);
			this.tableLayoutPanel1.Controls.Add(this.labelScript, 0, 11);
			this.tableLayoutPanel1.Controls.Add(this.label2, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.ovFontSize, 1, 1);
			this.tableLayoutPanel1.Controls.Add(this.cbStrikeThrough, 2, 6);
			this.tableLayoutPanel1.Controls.Add(this.ovHAlign, 1, 9);
			this.tableLayoutPanel1.Controls.Add(this.cbHAlign, 2, 9);
			this.tableLayoutPanel1.Controls.Add(this.cbFontSize, 2, 1);
			this.tableLayoutPanel1.Controls.Add(this.ovForeColor, 1, 8);
			this.tableLayoutPanel1.Controls.Add(this.cbUnderline, 2, 5);
			this.tableLayoutPanel1.Controls.Add(this.ovBackColor, 1, 7);
			this.tableLayoutPanel1.Controls.Add(this.cbItalic, 2, 4);
			this.tableLayoutPanel1.Controls.Add(this.ovFontBold, 1, 2);
			this.tableLayoutPanel1.Controls.Add(this.label3, 0, 2);
			this.tableLayoutPanel1.Controls.Add(this.label8, 0, 8);
			this.tableLayoutPanel1.Controls.Add(this.ovTextDeco, 1, 5);
			this.tableLayoutPanel1.Controls.Add(this.cbBold, 2, 2);
			this.tableLayoutPanel1.Controls.Add(this.label4, 0, 4);
			this.tableLayoutPanel1.Controls.Add(this.label7, 0, 7);
			this.tableLayoutPanel1.Controls.Add(this.ovFontItalic, 1, 4);
			this.tableLayoutPanel1.Controls.Add(this.label5, 0, 5);
			this.tableLayoutPanel1.Controls.Add(this.label6, 0, 6);
			this.tableLayoutPanel1.Controls.Add(this.label9, 0, 9);
			this.tableLayoutPanel1.Controls.Add(this.label10, 0, 10);
			this.tableLayoutPanel1.Controls.Add(this.ovVAlign, 1, 10);
			this.tableLayoutPanel1.Controls.Add(this.cbVAlign, 2, 10);
			this.tableLayoutPanel1.Controls.Add(this.backColorDropDownButton, 2, 7);
			this.tableLayoutPanel1.Controls.Add(this.foreColorDropDownButton, 2, 8);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			// 
			// backColorDropDownButton
			// 
			this.backColorDropDownButton.Color = System.Drawing.Color.Empty;
			resources.ApplyResources(this.backColorDropDownButton, "backColorDropDownButton");
			this.backColorDropDownButton.Name = "backColorDropDownButton";
			// 
			// foreColorDropDownButton
			// 
			this.foreColorDropDownButton.Color = System.Drawing.Color.Empty;
			resources.ApplyResources(this.foreColorDropDownButton, "foreColorDropDownButton");
			this.foreColorDropDownButton.Name = "foreColorDropDownButton";
			// 
			// StyleSettingsSheet
			// 
			this.Controls.Add(this.tableLayoutPanel1);
			this.Controls.Add(this.bImport);
			this.Controls.Add(this.bExport);
			this.Controls.Add(this.btnDeleteStyle);
			this.Controls.Add(this.btnNewStyle);
			this.Controls.Add(this.styleListBox);
			this.Name = "StyleSettingsSheet";
			resources.ApplyResources(this, "$this");
			this.TextChanged += new System.EventHandler(this.cbFontName_TextChanged);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#region Event handlers

		/// <summary>
		/// Returns early when the boxes are already in the requested state. Layout is suspended so
		/// the nine visibility changes are laid out only once.
		/// </summary>
		private void ShowOverrideBoxes(bool show)
		{
			if (show == _overrideVisible)
				return;

			this.SuspendLayout();

			this.ovFontName.Visible =
			this.ovFontSize.Visible =
			this.ovFontBold.Visible =
			this.ovFontItalic.Visible =
			this.ovTextDeco.Visible =
			this.ovForeColor.Visible = 
			this.ovBackColor.Visible =
			this.ovHAlign.Visible =
			this.ovVAlign.Visible = show;

			this.ResumeLayout(true);
			_overrideVisible = show;
		}

		private void styleListBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (styleListBox.SelectedIndex == -1)
				return;

			// Stays set for the whole load, so the programmatic control changes below neither
			// write into the style nor tick override boxes.
			bSkipOverrideProcessing = true;

			Style style = _styleSheet[styleListBox.SelectedIndex];

			// Override boxes are visible only for styles with a parent, and this is what lets
			// OverrideCheckedChanged read style.Parent.
			ShowOverrideBoxes(style.Parent != null);

			// Font names are stored wrapped in double quotes, and the quotes are stripped for
			// display. Example: a stored "Arial" with its quotes is shown as Arial. A style
			// without its own name shows the parent's.
			string fontName = style.FontName as string;
			string fontNameParentStyle = style.Parent == null ? null : style.Parent.FontName as string;
			if (fontName == null)
				fontName = fontNameParentStyle;

			string text = fontName;
			if (text != null)
			{
				if (text.StartsWith("\""))
					text = text.Substring(1, text.Length - 1);
				if (text.EndsWith("\""))
					text = text.Substring(0, text.Length - 1);
			}

			cbFontName.Text = text;
			// Compares the stored name with the parent's stored name, both keeping their
			// quotes.
			ovFontName.Checked = fontName != fontNameParentStyle;

			// Each property below follows one pattern. The override box is ticked when the style
			// sets the value itself. The control shows the style's value, else the parent's, else
			// a default, which is 10 for the size.
			ovFontSize.Checked = style.FontSize != null;
			if (style.FontSize != null)
			{
				float fontSize = (float)style.FontSize;
				cbFontSize.Text = fontSize.ToString();
			}
			else if (style.Parent != null && style.Parent.FontSize != null)
				cbFontSize.Text = ((float)(style.Parent.FontSize)).ToString();
			else
				cbFontSize.Text = "10";

			ovFontBold.Checked = style.FontBold != null;
			bool boldValue = false;
			if (style.FontBold != null)
				boldValue = (bool)style.FontBold;
			else if (style.Parent != null)
			{
				if (style.Parent.FontBold == null)
					boldValue = false;
				else
					boldValue = (bool)style.Parent.FontBold;
			}
			// In the yes/no combos, index 0 means true and index 1 false; the handlers read them
			// back the same way.
			cbBold.SelectedIndex = boldValue ? 0 : 1;

			// Underline and strike-through share one override box, which is keyed on whether the
			// style sets underline.
			ovTextDeco.Checked = style.FontUnderline != null;
			bool underlineValue = false;
			bool strikethoughValue = false;
			if (style.FontUnderline != null)
			{
				underlineValue = (bool)style.FontUnderline;
				strikethoughValue = (bool)style.FontStrikeThrough;
			}
			else if (style.Parent != null)
			{
				underlineValue = style.Parent.FontUnderline != null && (bool)style.Parent.FontUnderline;
				strikethoughValue = style.Parent.FontStrikeThrough != null && (bool)style.Parent.FontStrikeThrough;
			}

			cbUnderline.SelectedIndex = underlineValue ? 0 : 1;
			cbStrikeThrough.SelectedIndex = strikethoughValue ? 0 : 1;

			ovFontItalic.Checked = style.FontItalic != null;
			bool italicValue = false;
			if (style.FontItalic != null)
				italicValue = (bool)style.FontItalic;
			else if (style.Parent != null)
				italicValue = style.Parent.FontItalic != null && (bool)style.Parent.FontItalic;

			cbItalic.SelectedIndex = italicValue ? 0 : 1;

			ovBackColor.Checked = style.BackColor != null;
			if (style.BackColor != null)
				backColorDropDownButton.Color = (Color)style.BackColor;
			else if (style.Parent != null)
			{
				if (style.Parent.BackColor != null)
					backColorDropDownButton.Color = (Color)style.Parent.BackColor;
				else
					backColorDropDownButton.Color = Color.Empty;
			}
			else
				backColorDropDownButton.Color = Color.Empty;

			ovForeColor.Checked = style.ForeColor != null;
			if (style.ForeColor != null)
				foreColorDropDownButton.Color = (Color)style.ForeColor;
			else if (style.Parent != null)
			{
				if (style.Parent.ForeColor != null)
					foreColorDropDownButton.Color = (Color)style.Parent.ForeColor;
				else
					foreColorDropDownButton.Color = Color.Empty;
			}
			else
				foreColorDropDownButton.Color = Color.Empty;

			ovHAlign.Checked = style.Alignment != null;
			// The alignment's numeric value is used directly as the list index, so the item order
			// 0 to 3 must match the enum.
			if (style.Alignment != null)
				cbHAlign.SelectedIndex = (int)(byte)style.Alignment;
			else if (style.Parent != null)
			{
				if (style.Parent.Alignment != null)
					cbHAlign.SelectedIndex = (int)(byte)style.Parent.Alignment;
			}
			else
				cbHAlign.SelectedIndex = 0;

			ovVAlign.Checked = style.VerticalAlignment != null;
			if (style.VerticalAlignment != null)
				cbVAlign.SelectedIndex = (int)(byte)style.VerticalAlignment;
			else if (style.Parent != null)
			{
				if (style.Parent.VerticalAlignment != null)
					cbVAlign.SelectedIndex = (int)(byte)style.Parent.VerticalAlignment;
			}
			else
				cbVAlign.SelectedIndex = 0;

			// The first style in the list cannot be deleted.
			btnDeleteStyle.Enabled = (styleListBox.SelectedIndex != 0);

			// Cleared after the script list is rebuilt and its selection set, so neither change
			// writes a character set into the style.
			UpdateComboScripts();
			UpdateScriptSelection();
			bSkipOverrideProcessing = false;
		}

		/// <summary>
		/// Runs for each override box. A box is enabled only while ticked, so the user can only
		/// untick it; editing a value ticks it again through the value handlers.
		/// </summary>
		private void OverrideCheckedChanged(object sender, System.EventArgs e)
		{
			var cb = (System.Windows.Forms.CheckBox)sender;
			cb.Enabled = cb.Checked;

			// Only a user untick with a style selected is processed. Unticking clears the style's
			// own value so it inherits from the parent. The control is then reset to the parent's
			// value under the skip flag, so its handler does not write that value back as an
			// override.
			if (!cb.Checked && !bSkipOverrideProcessing && styleListBox.SelectedIndex != -1)
			{
				Style style = _styleSheet[styleListBox.SelectedIndex];

				if (cb.Equals(ovFontName))
				{
					style.FontName = null;
					bSkipOverrideProcessing = true;
					// The parent's stored name keeps its quotes, so they are trimmed for display.
					cbFontName.Text = style.Parent.FontName == null ? null : ((string)style.Parent.FontName).Trim('"');
					bSkipOverrideProcessing = false;
				}

				if (cb.Equals(ovFontSize))
				{
					style.FontSize = null;
					bSkipOverrideProcessing = true;
					// Falls back to 10 when the parent has no size, the same default the selection
					// handler uses.
					cbFontSize.Text = style.Parent.FontSize != null ? ((float)(style.Parent.FontSize)).ToString() : "10";
					bSkipOverrideProcessing = false;
				}

				if (cb.Equals(ovFontBold))
				{
					style.FontBold = null;
					bSkipOverrideProcessing = true;
					cbBold.SelectedIndex = style.Parent.FontBold != null && (bool)style.Parent.FontBold ? 0 : 1;
					bSkipOverrideProcessing = false;
				}

				if (cb.Equals(ovFontItalic))
				{
					style.FontItalic = null;
					bSkipOverrideProcessing = true;
					cbItalic.SelectedIndex = style.Parent.FontItalic != null && (bool)style.Parent.FontItalic ? 0 : 1;
					bSkipOverrideProcessing = false;
				}

				if (cb.Equals(ovTextDeco))
				{
					// Only underline is cleared here, but the strike-through combo is still reset
					// to the parent's value.
					style.FontUnderline = null;
					bSkipOverrideProcessing = true;
					cbUnderline.SelectedIndex = style.Parent.FontUnderline != null && (bool)style.Parent.FontUnderline ? 0 : 1;
					cbStrikeThrough.SelectedIndex = style.Parent.FontStrikeThrough != null && (bool)style.Parent.FontStrikeThrough ? 0 : 1;
					bSkipOverrideProcessing = false;
				}

				if (cb.Equals(ovForeColor))
				{
					style.ForeColor = null;
					bSkipOverrideProcessing = true;
					if (style.Parent.ForeColor == null)
						foreColorDropDownButton.Color = Color.Empty;
					else
						foreColorDropDownButton.Color = (Color)style.Parent.ForeColor;
					bSkipOverrideProcessing = false;
				}

				if (cb.Equals(ovBackColor))
				{
					style.BackColor = null;
					bSkipOverrideProcessing = true;
					if (style.Parent.BackColor == null)
						backColorDropDownButton.Color = Color.Empty;
					else
						backColorDropDownButton.Color = (Color)style.Parent.BackColor;
					bSkipOverrideProcessing = false;
				}

				if (cb.Equals(ovHAlign))
				{
					style.Alignment = null;
					bSkipOverrideProcessing = true;
					// A parent without alignment shows as Left. The switch maps Left, Center,
					// Right and Justify to items 0 to 3, the reverse of
					// cbHAlign_SelectedIndexChanged.
					GrapeCity.QuaveRen.Drawing.TextAlignment textAlignment = style.Parent.Alignment == null ? GrapeCity.QuaveRen.Drawing.TextAlignment.Left : (GrapeCity.QuaveRen.Drawing.TextAlignment)style.Parent.Alignment;
					switch (textAlignment)
					{
						case GrapeCity.QuaveRen.Drawing.TextAlignment.Left:
							cbHAlign.SelectedIndex = 0; break;
						case GrapeCity.QuaveRen.Drawing.TextAlignment.Center:
							cbHAlign.SelectedIndex = 1; break;
						case GrapeCity.QuaveRen.Drawing.TextAlignment.Right:
							cbHAlign.SelectedIndex = 2; break;
						case GrapeCity.QuaveRen.Drawing.TextAlignment.Justify:
							cbHAlign.SelectedIndex = 3; break;
					}
					bSkipOverrideProcessing = false;
				}

				if (cb.Equals(ovVAlign))
				{
					style.VerticalAlignment = null;
					bSkipOverrideProcessing = true;
					// A parent without vertical alignment shows as Top, at item 0.
					GrapeCity.QuaveRen.Drawing.VerticalTextAlignment textAlignment = style.Parent.VerticalAlignment == null ? GrapeCity.QuaveRen.Drawing.VerticalTextAlignment.Top : (GrapeCity.QuaveRen.Drawing.VerticalTextAlignment)style.Parent.VerticalAlignment;
					switch (textAlignment)
					{
						case GrapeCity.QuaveRen.Drawing.VerticalTextAlignment.Top:
							cbVAlign.SelectedIndex = 0; break;
						case GrapeCity.QuaveRen.Drawing.VerticalTextAlignment.Middle:
							cbVAlign.SelectedIndex = 1; break;
						case GrapeCity.QuaveRen.Drawing.VerticalTextAlignment.Bottom:
							cbVAlign.SelectedIndex = 2; break;
					}
					bSkipOverrideProcessing = false;
				}
			}
		}

		/// <summary>
		/// Also wired to the control's own TextChanged. Adds a quote at each end that lacks one, so
		/// Arial is stored as Arial in quotes, and a name already quoted is left as it is.
		/// </summary>
		private void cbFontName_TextChanged(object sender, System.EventArgs e)
		{
			if (!bSkipOverrideProcessing)
			{
				Style style = _styleSheet[styleListBox.SelectedIndex];
				string t = cbFontName.Text;
				if (!t.StartsWith("\""))
					t = "\"" + t;
				if (!t.EndsWith("\""))
					t = t + "\"";
				style.FontName = t;
				if (_overrideVisible)
					ovFontName.Checked = true;
			}

			// Runs even under the skip flag, so the script list always follows the shown font.
			// Selecting item 0 raises comboBoxScript_SelectedIndexChanged, which outside the skip
			// flag sets the style's character set to the first script of the new font.
			UpdateComboScripts();
			if (comboBoxScript.Items.Count > 0)
				comboBoxScript.SelectedIndex = 0;
		}
		
		private void cbFontSize_TextChanged(object sender, System.EventArgs e)
		{
			if (!bSkipOverrideProcessing)
			{
				Style style = _styleSheet[styleListBox.SelectedIndex];

				object oldFontSize = style.FontSize;
				try
				{
					// Text that does not parse keeps the old size: 12.5 is stored as 12.5, while
					// abc leaves the previous value. The override box is ticked either way.
					style.FontSize = float.Parse(cbFontSize.Text);
				}
				catch (Exception)
				{
					style.FontSize = oldFontSize;
				}

				if (_overrideVisible)
					ovFontSize.Checked = true;
			}
		}

		private void cbBold_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (!bSkipOverrideProcessing)
			{
				Style style = _styleSheet[styleListBox.SelectedIndex];
				// Item 0 means bold; any other selection stores false.
				style.FontBold = cbBold.SelectedIndex == 0;

				if (_overrideVisible)
					ovFontBold.Checked = true;
			}
		}

		private void cbItalic_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (!bSkipOverrideProcessing)
			{
				Style style = _styleSheet[styleListBox.SelectedIndex];
				style.FontItalic = (cbItalic.SelectedIndex == 0);

				if (_overrideVisible)
					ovFontItalic.Checked = true;
			}
		}

		private void textDeco_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (!bSkipOverrideProcessing)
			{
				Style style = _styleSheet[styleListBox.SelectedIndex];

				// Both flags are written together from either combo, so changing one also stores
				// the other as the style's own value.
				style.FontUnderline = cbUnderline.SelectedIndex == 0;
				style.FontStrikeThrough = cbStrikeThrough.SelectedIndex == 0;

				if (_overrideVisible)
					ovTextDeco.Checked = true;
			}
		}

		private void OnItemForeColorChanged(object sender, EventArgs e)
		{
			if (!bSkipOverrideProcessing)
			{
				// Stores the picked color as the style's own value, even when it is Color.Empty.
				_styleSheet[styleListBox.SelectedIndex].ForeColor = this.foreColorDropDownButton.Color;
				if (_overrideVisible)
					ovForeColor.Checked = true;
			}
		}

		private void OnItemBackColorChanged(object sender, EventArgs e)
		{
			if (!bSkipOverrideProcessing)
			{
				_styleSheet[styleListBox.SelectedIndex].BackColor = this.backColorDropDownButton.Color;
				if (_overrideVisible)
					ovBackColor.Checked = true;
			}
		}

		private void cbHAlign_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (!bSkipOverrideProcessing)
			{
				Style style = _styleSheet[styleListBox.SelectedIndex];

				// Items 0 to 3 map to Left, Center, Right and Justify. Any other index leaves the
				// alignment unchanged but still ticks the override box.
				switch (cbHAlign.SelectedIndex)
				{
					case 0: style.Alignment = GrapeCity.QuaveRen.Drawing.TextAlignment.Left; break;
					case 1: style.Alignment = GrapeCity.QuaveRen.Drawing.TextAlignment.Center; break;
					case 2: style.Alignment = GrapeCity.QuaveRen.Drawing.TextAlignment.Right; break;
					case 3: style.Alignment = GrapeCity.QuaveRen.Drawing.TextAlignment.Justify; break;
				}

				if (_overrideVisible)
					ovHAlign.Checked = true;
			}
		}

		private void cbVAlign_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (!bSkipOverrideProcessing)
			{
				Style style = _styleSheet[styleListBox.SelectedIndex];

				// Items 0 to 2 map to Top, Middle and Bottom, the same order the selection handler
				// uses for display.
				switch (cbVAlign.SelectedIndex)
				{
					case 0: style.VerticalAlignment = GrapeCity.QuaveRen.Drawing.VerticalTextAlignment.Top; break;
					case 1: style.VerticalAlignment = GrapeCity.QuaveRen.Drawing.VerticalTextAlignment.Middle; break;
					case 2: style.VerticalAlignment = GrapeCity.QuaveRen.Drawing.VerticalTextAlignment.Bottom; break;
				}

				if (_overrideVisible)
					ovVAlign.Checked = true;
			}
		}

		private void btnDeleteStyle_Click(object sender, System.EventArgs e)
		{
			// Removes the style from the copy and from the list at the same index, then selects
			// the same position or the new last one. Example: deleting index 2 of three leaves two
			// items, so index 1 is selected.
			int currentStyleIndex = styleListBox.SelectedIndex;
			_styleSheet.Remove(currentStyleIndex);
			styleListBox.Items.RemoveAt(currentStyleIndex);
			if (currentStyleIndex >= styleListBox.Items.Count)
				styleListBox.SelectedIndex = styleListBox.Items.Count - 1;
			else
				styleListBox.SelectedIndex = currentStyleIndex;
		}

		private void btnNewStyle_Click(object sender, System.EventArgs e)
		{
			// The dialog receives the copy, and a null StyleName after it closes means no style is
			// created.
			NewStyleDialog newStyleDlg = new NewStyleDialog(_styleSheet);

			newStyleDlg.ShowDialog(this);
			if (newStyleDlg.StyleName != null)
			{
				try
				{
					if (newStyleDlg.ParentStyleName != null)
						_styleSheet.Add(newStyleDlg.StyleName, newStyleDlg.ParentStyleName);
					else
						_styleSheet.Add(newStyleDlg.StyleName);
					// Reached only when Add on the sheet does not throw, so a rejected style is
					// kept out of both the sheet and the list.
					int index = styleListBox.Items.Add(newStyleDlg.StyleName);
					styleListBox.SelectedIndex = index;
				}
				catch (Exception)
				{
				}
			}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Applies changes to the report.
		/// </summary>
		/// <param name="dth">A design-time helper that records the change.</param>
		/// <returns>True on successful completion.</returns>
		public bool Apply(DesignTimeHelper2 dth)
		{
			// The report's styles are replaced inside the helper's UpdateCollection callback,
			// which is given the report and the StyleSheet property name.
			dth.UpdateCollection(_report, "StyleSheet", delegate(PropertyDescriptor descriptor)
			{
				//remove all styles from actual style sheets
				int index = _report.StyleSheet.Count;
				// Removes from the end so the indexes still to be removed do not shift.
				while ((index = index - 1) >= 0)
				{
					_report.StyleSheet.Remove(index);
				}

  			int styleSheetCount = _styleSheet.Count;
				// Rebuilds in the copy's order, so report style i matches copied style i when its
				// Value is assigned.
				for (int i = 0; i < styleSheetCount; i++)
				{
					if (_styleSheet[i].Parent == null)
						_report.StyleSheet.Add(_styleSheet[i].Name);
					else
						_report.StyleSheet.Add(_styleSheet[i].Name, _styleSheet[i].Parent.Name);
					
          _report.StyleSheet[i].Value = _styleSheet[i].Value;
				}
			});
      // Called after the collection has been replaced; the method returns true unconditionally.
      _report.InvalidateStyles();
			return true;
		}

		private void comboBoxScript_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!bSkipOverrideProcessing)
			{
				// Maps the combo index to its character set key through listCharacterSets. Nothing
				// is written while the code fills controls or when either list has no selection.
				if (comboBoxScript.SelectedIndex >= 0 && styleListBox.SelectedIndex >= 0)
				{
					Style style = _styleSheet[styleListBox.SelectedIndex];
					style.CharacterSet = listCharacterSets[comboBoxScript.SelectedIndex];
				}
			}
		}

		private void bExport_Click(object sender, EventArgs e)
		{
			SaveFileDialog saveFileDialog = new SaveFileDialog();
			saveFileDialog.Filter = GrapeCity.QuaveRen.Design.Resources.CommonResources.InsertStyleDialogFilter;
			saveFileDialog.FilterIndex = 1;
			saveFileDialog.OverwritePrompt = true;

			if (DialogResult.OK == saveFileDialog.ShowDialog())
			{
				// A new report starts with the template styles. They are removed so that only the
				// edited styles are saved, and with the sheet empty, index i of the export matches
				// index i of the copy.
				SectionReport sectionReport = new SectionReport();
				while (sectionReport.StyleSheet.Count > 0)
				  sectionReport.StyleSheet.Remove(0);

				for (int i = 0; i < _styleSheet.Count; i++)
				{
					if (_styleSheet[i].Parent == null)
						sectionReport.StyleSheet.Add(_styleSheet[i].Name);
					else
						sectionReport.StyleSheet.Add(_styleSheet[i].Name, _styleSheet[i].Parent.Name);

					sectionReport.StyleSheet[i].Value = _styleSheet[i].Value;
				}

				sectionReport.SaveStyles(saveFileDialog.FileName);
			}
		}

		private void bImport_Click(object sender, EventArgs e)
		{
			// Goes on only after the user answers Yes to the warning.
			if (DialogResult.Yes != MessageBox.Show(GrapeCity.QuaveRen.Design.Resources.CommonResources.InsertStyleText,
												GrapeCity.QuaveRen.Design.Resources.CommonResources.WarningCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Warning))    
				return;

			using (OpenFileDialog fileDialog = new OpenFileDialog())
			{
				fileDialog.Filter = GrapeCity.QuaveRen.Design.Resources.CommonResources.InsertStyleDialogFilter;
				fileDialog.FilterIndex = 1;
				fileDialog.CheckFileExists = true;

				if (DialogResult.OK == fileDialog.ShowDialog(this))
				{
					SectionReport sectionReport = new SectionReport();
					try
					{
						sectionReport.LoadStyles(fileDialog.FileName);
						// The loaded styles replace the working copy and the first one is
						// selected; the report itself changes only on Apply. A load or fill
						// failure is shown as a warning instead.
						FillStyleSheet(sectionReport);
					}
					catch (Exception objException)
					{
						MessageBox.Show(this, objException.Message, GrapeCity.QuaveRen.Design.Resources.CommonResources.WarningCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
						return;
					}
				}			
			}
		}
		#endregion

		#region Font enumeration class.

		/// <summary>
		/// Nested class whose job is to get the character sets of a given font.
		/// </summary>
		class FontEnum
		{
			/// <summary>
			/// Filled by CallbackFunc during Perform and handed out through Perform's out
			/// parameter.
			/// </summary>
			private Hashtable _characterSets;

			public FontEnum()
			{
			}

			// Defining the LogFont structure: Note that we cannot use System.Drawing.Font as we need some extended values
			[StructLayout(LayoutKind.Sequential)]
			private class LogFont
			{
				/// <summary>
				/// Field order and sizes follow the native LOGFONT layout, which sequential layout
				/// passes to GDI as declared. Reordering them would misplace the character set and
				/// the face name.
				/// </summary>
				internal int lfHeight = 0;
				internal int lfWidth = 0;
				internal int lfEscapement = 0;
				internal int lfOrientation = 0;
				internal int lfWeight = 0;
				internal byte lfItalic = 0;
				internal byte lfUnderline = 0;
				internal byte lfStrikeOut = 0;
				internal byte lfCharSet = 0;
				internal byte lfOutPrecision = 0;
				internal byte lfClipPrecision = 0;
				internal byte lfQuality = 0;
				internal byte lfPitchAndFamily = 0;
				/// <summary>
				/// The face name is marshaled as a fixed buffer of 32 characters.
				/// </summary>
				[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
				internal string lfFaceName = "";
			}

			[StructLayout(LayoutKind.Sequential)]
			private class ENUMLOGFONTEX
			{
				/// <summary>
				/// The embedded font record comes first, then fixed buffers for full name, style
				/// and script, in the native extended structure's order.
				/// </summary>
				internal LogFont elfLogFont = null;
				[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
				internal string elfFullName = "";
				[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
				internal byte[] elfStyle;
				[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
				internal byte[] elfScript;
			}

			/// <summary>
			/// Callback shape that EnumFontFamiliesEx calls once for each matching font entry.
			/// </summary>
			private delegate int FONTENUMPROC(ENUMLOGFONTEX f, int lpntme, int FontType, int lParam);

			[DllImport("gdi32", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
			private static extern int EnumFontFamiliesEx(IntPtr hDC, [MarshalAs(UnmanagedType.LPStruct)] LogFont lf, FONTENUMPROC proc, int LParam, int DW);

			public void Perform(string name, out Hashtable characterSets)
			{
				// A small bitmap supplies a Graphics whose device context the enumeration can use.
				using (Bitmap b = new Bitmap(10, 10))
				{
					using (Graphics g = Graphics.FromImage(b))
					{
						// The return value is platform specific HDC
						IntPtr hdc = g.GetHdc();

						// A fresh table for each call, so results from an earlier font are not
						// kept.
						_characterSets = new Hashtable();

						LogFont lf = new LogFont();
						// The character set and face name chosen here select which fonts are
						// enumerated.
						lf.lfCharSet = 1;
						lf.lfFaceName = name;
						// The enumeration runs all its callbacks before returning, so the delegate
						// is needed only during this call. The context is released before the
						// Graphics is disposed.
						EnumFontFamiliesEx(hdc, lf, new FONTENUMPROC(CallbackFunc), 0, 0);
						g.ReleaseHdc(hdc);
					}
				}
				characterSets = _characterSets;
			}

			private int CallbackFunc(ENUMLOGFONTEX f, int a, int b, int LParam)
			{
				// Decodes the script name from the fixed byte buffer with the system default
				// encoding. Entries are keyed by character set, so a set reported more than once
				// keeps the last name.
				string scriptName = new string(System.Text.Encoding.Default.GetChars(f.elfScript));
				_characterSets[f.elfLogFont.lfCharSet] = scriptName;
				// A nonzero return tells the enumeration to continue with the next font.
				return 1;
			}
		}
		#endregion
	}
}
