/*
 * Dialog for editing the text and font of four gauge labels, kept in the order target, current,
 * min, max. The constructor keeps the caller's arrays and fills the font pickers with defaults,
 * and Load then overwrites those defaults from Labels and Fonts. Load also tags each control with
 * a bit number and hooks a shared handler, which records edits in ChangedFlags. OnFormClosing
 * copies flagged label text back into Labels and rebuilds Fonts from the controls, so callers read
 * Labels, Fonts and ChangedFlags once the dialog has closed.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using System.Resources;

namespace GrapeCity.Spreadsheet.DataVisualization.Dialogs
{
	using Color = System.Drawing.Color;
	using Font = System.Drawing.Font;
	using FontStyle = System.Drawing.FontStyle;
	[EditorBrowsable( EditorBrowsableState.Never )]
	public class GaugeKPISparklineLabelSettingForm : InputFormulaForm
	{
		/// <summary>
		/// Bit mask of edited controls: bits 5 to 8 (32, 64, 128, 256) stand for the target,
		/// current, min and max label boxes, and bit 9 (512) is shared by every font control, so it
		/// shows that some font changed but not which row.
		/// </summary>
		internal int ChangedFlags = 0;
		internal GrapeCity.Spreadsheet.Font[] Fonts;
		internal string[] Labels;
		/// <summary>
		/// Sizes offered in every size picker, also used as fallbacks; index 3 is 11, index 6 is 16
		/// and index 1 is 9.
		/// </summary>
		private int[] fontSize = new int[15] { 8, 9, 10, 11, 12, 14, 16, 18, 20, 24, 26, 28, 36, 48, 72 };

		/// <summary>
		/// 初始化GaugeKPISparkLineSettingForm
		/// </summary>
		public GaugeKPISparklineLabelSettingForm( RalraNo spread, string[] labels, GrapeCity.Spreadsheet.Font[] fonts )
			: base( spread )
		{
			// The caller's array itself is kept, so OnFormClosing writes edited labels straight
			// into it; it needs at least four elements because Load reads indexes 0 to 3.
			Labels = labels;
			Fonts = fonts;
			this.Load += new EventHandler( GageKPISparkLineSettingForm_Load );
			// Works on the combo boxes created in InitializeComponent, and sets defaults that Load
			// may later overwrite.
			InitializeFontSetting();
			base.SetIsFormulaSparklineCheckBox( false, false, true );
		}

		protected override string FunctionName
		{
			get
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// Creates the designer controls and hands the table panel back as the dialog's main
		/// content.
		/// </summary>
		protected override Control InitializeMainControl()
		{
			InitializeComponent();
			return this.tableLayoutPanel1;
		}

		/// <summary>
		/// Runs after the constructor's defaults are in place, so only data passed in replaces
		/// them; a null or empty Fonts keeps every default row.
		/// </summary>
		private void GageKPISparkLineSettingForm_Load( object sender, EventArgs e )
		{
			// Localization
			FarPoint.MultilingualResourcesManager rm = new FarPoint.MultilingualResourcesManager( typeof( GaugeKPISparklineLabelSettingForm ) );
			lbCurrent.Text = rm.GetString( "txtCurrentVLabel" );
			lbMax.Text = rm.GetString( "txtMaxVLabel" );
			lbMin.Text = rm.GetString( "txtMinVLabel" );
			lbTarget.Text = rm.GetString( "txtTargetVLabel" );
			Text = rm.GetString( "txtGaugeKPISparklineLabelOption" );
			// control for Labels
			mtbTarget.Text = Labels[0];
			mtbCurrent.Text = Labels[1];
			mtbMin.Text = Labels[2];
			mtbMax.Text = Labels[3];
			if ( Fonts != null && Fonts.Length != 0 )
			{
				// With fewer than four fonts the later rows keep their defaults; any entry past
				// index 3 lands in the default case, which rereads Fonts[3].
				for ( int i = 0; i < Fonts.Length; i++ )
				{
					switch ( i )
					{
						case 0:
							cbFontNameTargetV.Text = ToListFontName( Fonts[0].Name );
							cbFontSizeTargetV.Text = Fonts[0].Size.ToString();
							tbTargetBold.IsToggled = Fonts[0].Bold;
							tbTargetItalic.IsToggled = Fonts[0].Italic;
							break;
						case 1:
							cbFontNameCurrentV.Text = ToListFontName( Fonts[1].Name );
							cbFontSizeCurrentV.Text = Fonts[1].Size.ToString();
							tbCurrentBold.IsToggled = Fonts[1].Bold;
							tbCurrentItalic.IsToggled = Fonts[1].Italic;
							break;
						case 2:
							cbFontNameMinV.Text = ToListFontName( Fonts[2].Name );
							cbFontSizeMinV.Text = Fonts[2].Size.ToString();
							tbMinBold.IsToggled = Fonts[2].Bold;
							tbMinItalic.IsToggled = Fonts[2].Italic;
							break;
						case 3:
						default:
							cbFontNameMaxV.Text = ToListFontName( Fonts[3].Name );
							cbFontSizeMaxV.Text = Fonts[3].Size.ToString();
							tbMaxBold.IsToggled = Fonts[3].Bold;
							tbMaxItalic.IsToggled = Fonts[3].Italic;
							break;
					}
				}
			}
			// Add EventHandler
			mtbTarget.TextBox.Tag = 5;
			mtbCurrent.TextBox.Tag = 6;
			mtbMin.TextBox.Tag = 7;
			mtbMax.TextBox.Tag = 8;
			// Label Font Controls
			cbFontNameTargetV.Tag = 9;
			cbFontNameCurrentV.Tag = 9;
			cbFontNameMinV.Tag = 9;
			cbFontNameMaxV.Tag = 9;
			cbFontSizeTargetV.Tag = 9;
			cbFontSizeCurrentV.Tag = 9;
			cbFontSizeMinV.Tag = 9;
			cbFontSizeMaxV.Tag = 9;
			tbTargetBold.Tag = 9;
			tbTargetItalic.Tag = 9;
			tbCurrentBold.Tag = 9;
			tbCurrentItalic.Tag = 9;
			tbMinBold.Tag = 9;
			tbMinItalic.Tag = 9;
			tbMaxBold.Tag = 9;
			tbMaxItalic.Tag = 9;
			// Handlers are attached only after all controls hold their loaded values, so filling
			// them does not set any bit in ChangedFlags.
			mtbTarget.TextBox.TextChanged += this.ValueControl_TextChanged_Or_Click;
			mtbCurrent.TextBox.TextChanged += this.ValueControl_TextChanged_Or_Click;
			mtbMin.TextBox.TextChanged += this.ValueControl_TextChanged_Or_Click;
			mtbMax.TextBox.TextChanged += this.ValueControl_TextChanged_Or_Click;
			cbFontNameCurrentV.TextChanged += this.ValueControl_TextChanged_Or_Click;
			cbFontNameTargetV.TextChanged += this.ValueControl_TextChanged_Or_Click;
			cbFontNameMinV.TextChanged += this.ValueControl_TextChanged_Or_Click;
			cbFontNameMaxV.TextChanged += this.ValueControl_TextChanged_Or_Click;
			cbFontSizeCurrentV.TextChanged += this.ValueControl_TextChanged_Or_Click;
			cbFontSizeTargetV.TextChanged += this.ValueControl_TextChanged_Or_Click;
			cbFontSizeMinV.TextChanged += this.ValueControl_TextChanged_Or_Click;
			cbFontSizeMaxV.TextChanged += this.ValueControl_TextChanged_Or_Click;
			tbTargetBold.Click += this.ValueControl_TextChanged_Or_Click;
			tbTargetItalic.Click += this.ValueControl_TextChanged_Or_Click;
			tbCurrentBold.Click += this.ValueControl_TextChanged_Or_Click;
			tbCurrentItalic.Click += this.ValueControl_TextChanged_Or_Click;
			tbMinBold.Click += this.ValueControl_TextChanged_Or_Click;
			tbMinItalic.Click += this.ValueControl_TextChanged_Or_Click;
			tbMaxBold.Click += this.ValueControl_TextChanged_Or_Click;
			tbMaxItalic.Click += this.ValueControl_TextChanged_Or_Click;
			ActiveControl = mtbTarget;
		}

		/// <summary>
		/// Turns the sender's Tag into a bit: a tag of 6 sets 1 &lt;&lt; 6 = 64. The Tag must be a
		/// boxed int, which is why the label boxes tag their inner TextBox, the control that raises
		/// TextChanged.
		/// </summary>
		private void ValueControl_TextChanged_Or_Click( object sender, EventArgs e )
		{
			int index = (int)( sender as Control ).Tag;
			this.ChangedFlags |= 1 << index;
		}

		/// <summary>
		/// Maps a stored font name to list form: a name in the list, or null, is returned as is,
		/// otherwise hyphens become spaces, so "Times-New-Roman" becomes "Times New Roman".
		/// OnFormClosing does the reverse.
		/// </summary>
		private string ToListFontName( string name )
		{
			if ( name == null || cbFontNameTargetV.Items.Contains( name ) )
				return name;
			return name.Replace( "-", " " );
		}

		protected override void OnShown( EventArgs e )
		{
			base.OnShown( e );
		}

		protected override void OnClosed( EventArgs e )
		{
			base.OnClosed( e );
		}

		/// <summary>
		/// Runs on every close; nothing here checks the dialog result, so edits are written back
		/// whichever way the form is closed.
		/// </summary>
		protected override void OnFormClosing( FormClosingEventArgs e )
		{
			// Get Labels
			if ( ( ChangedFlags & 32 ) != 0 )
				Labels[0] = base.GetRangeAsText( mtbTarget );
			// Each mask (32, 64, 128, 256) matches a tag (5 to 8) set in Load; an unedited label
			// keeps the caller's value.
			if ( ( ChangedFlags & 64 ) != 0 )
				Labels[1] = base.GetRangeAsText( mtbCurrent );
			if ( ( ChangedFlags & 128 ) != 0 )
				Labels[2] = base.GetRangeAsText( mtbMin );
			if ( ( ChangedFlags & 256 ) != 0 )
				Labels[3] = base.GetRangeAsText( mtbMax );
			// Get The Label FontSetting
			Fonts = new GrapeCity.Spreadsheet.Font[4];
			// Fonts now points to a new array, so the array passed to the constructor is left
			// untouched and callers must read this field. Fonts are rebuilt whether or not bit 9
			// was set, and spaces in names become hyphens.
			for ( int i = 0; i < 4; i++ )
			{
				switch ( i )
				{
					case 0:
						Fonts[0].Name = cbFontNameTargetV.Text.Replace( " ", "-" );
						// Text that is empty or not an integer falls back to the row's default
						// size, 11 for target.
						if ( Int32.TryParse( cbFontSizeTargetV.Text, out int result1 ) )
							Fonts[0].Size = result1;
						else
							Fonts[0].Size = fontSize[3];
						Fonts[0].Bold = tbTargetBold.IsToggled;
						Fonts[0].Italic = tbTargetItalic.IsToggled;
						break;
					case 1:
						Fonts[1].Name = cbFontNameCurrentV.Text.Replace( " ", "-" );
						// The fallback for the current row is 16.
						if ( Int32.TryParse( cbFontSizeCurrentV.Text, out int result2 ) )
							Fonts[1].Size = result2;
						else
							Fonts[1].Size = fontSize[6];
						Fonts[1].Bold = tbCurrentBold.IsToggled;
						Fonts[1].Italic = tbCurrentItalic.IsToggled;
						break;
					case 2:
						Fonts[2].Name = cbFontNameMinV.Text.Replace( " ", "-" );
						// The fallback for min and max is 9.
						if ( Int32.TryParse( cbFontSizeMinV.Text, out int result3 ) )
							Fonts[2].Size = result3;
						else
							Fonts[2].Size = fontSize[1];
						Fonts[2].Bold = tbMinBold.IsToggled;
						Fonts[2].Italic = tbMinItalic.IsToggled;
						break;
					case 3:
					default:
						Fonts[3].Name = cbFontNameMaxV.Text.Replace( " ", "-" );
						if ( Int32.TryParse( cbFontSizeMaxV.Text, out int result4 ) )
							Fonts[3].Size = result4;
						else
							Fonts[3].Size = fontSize[1];
						Fonts[3].Bold = tbMaxBold.IsToggled;
						Fonts[3].Italic = tbMaxItalic.IsToggled;
						break;
				}
			}
			// The base handler runs only after Labels and Fonts are written.
			base.OnFormClosing( e );
		}

		/// <summary>
		/// Every name picker gets the same list of installed font families, and every size picker
		/// gets the same sizes, before the defaults are chosen.
		/// </summary>
		private void InitializeFontSetting()
		{
			this.cbFontNameTargetV.Items.Clear();
			this.cbFontNameMinV.Items.Clear();
			this.cbFontNameMaxV.Items.Clear();
			this.cbFontNameCurrentV.Items.Clear();
			this.cbFontSizeTargetV.Items.Clear();
			this.cbFontSizeMinV.Items.Clear();
			this.cbFontSizeMaxV.Items.Clear();
			this.cbFontSizeCurrentV.Items.Clear();
			string item;
			foreach ( System.Drawing.FontFamily fonts in System.Drawing.FontFamily.Families )
			{
				item = fonts.Name;
				this.cbFontNameTargetV.Items.Add( item );
				this.cbFontNameMinV.Items.Add( item );
				this.cbFontNameMaxV.Items.Add( item );
				this.cbFontNameCurrentV.Items.Add( item );
			}
			// Calibri is the starting name in all four rows.
			this.cbFontNameTargetV.Text = "Calibri";
			this.cbFontNameMinV.Text = "Calibri";
			this.cbFontNameMaxV.Text = "Calibri";
			this.cbFontNameCurrentV.Text = "Calibri";
			for ( int i = 0; i < fontSize.Length; i++ )
			{
				this.cbFontSizeTargetV.Items.Add( fontSize[i] );
				this.cbFontSizeMinV.Items.Add( fontSize[i] );
				this.cbFontSizeMaxV.Items.Add( fontSize[i] );
				this.cbFontSizeCurrentV.Items.Add( fontSize[i] );
			}
			// The index picks the default: 3 gives 11 for target, 6 gives 16 for current, and 1
			// gives 9 for min and max. These match the fallbacks in OnFormClosing.
			this.cbFontSizeTargetV.SelectedIndex = 3;
			this.cbFontSizeCurrentV.SelectedIndex = 6;
			this.cbFontSizeMaxV.SelectedIndex = 1;
			this.cbFontSizeMinV.SelectedIndex = 1;
			// Only the current row starts bold.
			this.tbCurrentBold.IsToggled = true;
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Disposes the designer container only on an explicit dispose, then lets the base form
			// release the rest.
			if ( disposing )
			{
				if ( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Four rows of six columns: caption, label box, font name, size, bold and italic.
		/// </summary>
		private TableLayoutPanel tableLayoutPanel1;
		private Label lbTarget;
		private Label lbCurrent;
		private Label lbMin;
		private Label lbMax;
		private ModelessTextBox mtbTarget;
		private ModelessTextBox mtbCurrent;
		private ModelessTextBox mtbMin;
		private ModelessTextBox mtbMax;
		private ComboBox cbFontNameCurrentV;
		private ComboBox cbFontNameTargetV;
		private ComboBox cbFontNameMaxV;
		private ComboBox cbFontNameMinV;
		private ComboBox cbFontSizeCurrentV;
		private ComboBox cbFontSizeTargetV;
		private ComboBox cbFontSizeMaxV;
		private ComboBox cbFontSizeMinV;
		private ToggleFlatButton tbTargetBold;
		private ToggleFlatButton tbTargetItalic;
		private ToggleFlatButton tbCurrentBold;
		private ToggleFlatButton tbCurrentItalic;
		private ToggleFlatButton tbMinBold;
		private ToggleFlatButton tbMinItalic;
		private ToggleFlatButton tbMaxBold;
		private ToggleFlatButton tbMaxItalic;

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.tableLayoutPanel1 = new TableLayoutPanel();
			this.lbTarget = new Label();
			this.lbCurrent = new Label();
			this.lbMin = new Label();
			this.lbMax = new Label();
			this.mtbTarget = new FarPoint.Win.Spread.ModelessTextBox();
			this.mtbCurrent = new FarPoint.Win.Spread.ModelessTextBox();
			this.mtbMin = new FarPoint.Win.Spread.ModelessTextBox();
			this.mtbMax = new FarPoint.Win.Spread.ModelessTextBox();
			this.cbFontNameTargetV = new System.Windows.Forms.ComboBox();
			this.cbFontNameCurrentV = new System.Windows.Forms.ComboBox();
			this.cbFontNameMinV = new System.Windows.Forms.ComboBox();
			this.cbFontNameMaxV = new System.Windows.Forms.ComboBox();
			this.cbFontSizeTargetV = new System.Windows.Forms.ComboBox();
			this.cbFontSizeCurrentV = new System.Windows.Forms.ComboBox();
			this.cbFontSizeMinV = new System.Windows.Forms.ComboBox();
			this.cbFontSizeMaxV = new System.Windows.Forms.ComboBox();
			this.tbTargetBold = new ToggleFlatButton();
			this.tbTargetItalic = new ToggleFlatButton();
			this.tbCurrentBold = new ToggleFlatButton();
			this.tbCurrentItalic = new ToggleFlatButton();
			this.tbMinBold = new ToggleFlatButton();
			this.tbMinItalic = new ToggleFlatButton();
			this.tbMaxBold = new ToggleFlatButton();
			this.tbMaxItalic = new ToggleFlatButton();
			this.tableLayoutPanel1.SuspendLayout();
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.ColumnCount = 6;
			this.tableLayoutPanel1.ColumnStyles.Add( new ColumnStyle( SizeType.AutoSize ) );
			this.tableLayoutPanel1.ColumnStyles.Add( new ColumnStyle( SizeType.Percent, 60F ) );
			this.tableLayoutPanel1.ColumnStyles.Add( new ColumnStyle( SizeType.Percent, 40F ) );
			this.tableLayoutPanel1.ColumnStyles.Add( new ColumnStyle( SizeType.Absolute, 80F ) );
			this.tableLayoutPanel1.ColumnStyles.Add( new ColumnStyle( SizeType.Absolute, 36F ) );
			this.tableLayoutPanel1.ColumnStyles.Add( new ColumnStyle( SizeType.Absolute, 38F ) );
			this.tableLayoutPanel1.Controls.Add( this.lbTarget, 0, 0 );
			this.tableLayoutPanel1.Controls.Add( this.lbCurrent, 0, 1 );
			this.tableLayoutPanel1.Controls.Add( this.lbMin, 0, 2 );
			this.tableLayoutPanel1.Controls.Add( this.lbMax, 0, 3 );
			this.tableLayoutPanel1.Controls.Add( this.mtbTarget, 1, 0 );
			this.tableLayoutPanel1.Controls.Add( this.mtbCurrent, 1, 1 );
			this.tableLayoutPanel1.Controls.Add( this.mtbMin, 1, 2 );
			this.tableLayoutPanel1.Controls.Add( this.mtbMax, 1, 3 );
			this.tableLayoutPanel1.Controls.Add( this.cbFontNameTargetV, 2, 0 );
			this.tableLayoutPanel1.Controls.Add( this.cbFontNameCurrentV, 2, 1 );
			this.tableLayoutPanel1.Controls.Add( this.cbFontNameMinV, 2, 2 );
			this.tableLayoutPanel1.Controls.Add( this.cbFontNameMaxV, 2, 3 );
			this.tableLayoutPanel1.Controls.Add( this.cbFontSizeTargetV, 3, 0 );
			this.tableLayoutPanel1.Controls.Add( this.cbFontSizeCurrentV, 3, 1 );
			this.tableLayoutPanel1.Controls.Add( this.cbFontSizeMinV, 3, 2 );
			this.tableLayoutPanel1.Controls.Add( this.cbFontSizeMaxV, 3, 3 );
			this.tableLayoutPanel1.Controls.Add( this.tbTargetBold, 4, 0 );
			this.tableLayoutPanel1.Controls.Add( this.tbTargetItalic, 5, 0 );
			this.tableLayoutPanel1.Controls.Add( this.tbCurrentBold, 4, 1 );
			this.tableLayoutPanel1.Controls.Add( this.tbCurrentItalic, 5, 1 );
			this.tableLayoutPanel1.Controls.Add( this.tbMinBold, 4, 2 );
			this.tableLayoutPanel1.Controls.Add( this.tbMinItalic, 5, 2 );
			this.tableLayoutPanel1.Controls.Add( this.tbMaxBold, 4, 3 );
			this.tableLayoutPanel1.Controls.Add( this.tbMaxItalic, 5, 3 );
			this.tableLayoutPanel1.Location = new System.Drawing.Point( 0, 0 );
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 4;
			this.tableLayoutPanel1.RowStyles.Add( new RowStyle( SizeType.Absolute, 29F ) );
			this.tableLayoutPanel1.RowStyles.Add( new RowStyle( SizeType.Absolute, 29F ) );
			this.tableLayoutPanel1.RowStyles.Add( new RowStyle( SizeType.Absolute, 29F ) );
			this.tableLayoutPanel1.RowStyles.Add( new RowStyle( SizeType.Absolute, 29F ) );
			this.tableLayoutPanel1.Size = new System.Drawing.Size( 563, 122 );
			this.tableLayoutPanel1.TabIndex = 0;
			// 
			// lbTarget
			// 
			this.lbTarget.Anchor = ( (AnchorStyles)( ( AnchorStyles.Left | AnchorStyles.Right ) ) );
			this.lbTarget.AutoSize = true;
			this.lbTarget.Location = new System.Drawing.Point( 3, 11 );
			this.lbTarget.Name = "lbTarget";
			this.lbTarget.Padding = new Padding( 10, 0, 10, 0 );
			this.lbTarget.Size = new System.Drawing.Size( 123, 13 );
			this.lbTarget.TabIndex = 0;
			this.lbTarget.Text = "Target Value Label:";
			// 
			// lbCurrent
			// 
			this.lbCurrent.Anchor = ( (AnchorStyles)( ( AnchorStyles.Left | AnchorStyles.Right ) ) );
			this.lbCurrent.AutoSize = true;
			this.lbCurrent.Location = new System.Drawing.Point( 3, 47 );
			this.lbCurrent.Name = "lbCurrent";
			this.lbCurrent.Padding = new Padding( 10, 0, 10, 0 );
			this.lbCurrent.Size = new System.Drawing.Size( 123, 13 );
			this.lbCurrent.TabIndex = 6;
			this.lbCurrent.Text = "Current Value Label:";
			// 
			// lbMin
			// 
			this.lbMin.Anchor = ( (AnchorStyles)( ( AnchorStyles.Left | AnchorStyles.Right ) ) );
			this.lbMin.AutoSize = true;
			this.lbMin.Location = new System.Drawing.Point( 3, 83 );
			this.lbMin.Name = "lbMin";
			this.lbMin.Padding = new Padding( 10, 0, 10, 0 );
			this.lbMin.Size = new System.Drawing.Size( 123, 13 );
			this.lbMin.TabIndex = 12;
			this.lbMin.Text = "Min Value Label:";
			// 
			// lbMax
			// 
			this.lbMax.Anchor = ( (AnchorStyles)( ( AnchorStyles.Left | AnchorStyles.Right ) ) );
			this.lbMax.AutoSize = true;
			this.lbMax.Location = new System.Drawing.Point( 3, 119 );
			this.lbMax.Name = "lbMax";
			this.lbMax.Padding = new Padding( 10, 0, 10, 0 );
			this.lbMax.Size = new System.Drawing.Size( 123, 13 );
			this.lbMax.TabIndex = 18;
			this.lbMax.Text = "Max Value Label:";
			// 
			// mtbTarget
			// 
			this.mtbTarget.Anchor = ( (AnchorStyles)( ( AnchorStyles.Left | AnchorStyles.Right ) ) );
			this.mtbTarget.AutoExcludeSheetName = true;
			this.mtbTarget.DisableText = "";
			this.mtbTarget.FormulaAsRelative = true;
			this.mtbTarget.IsCompact = false;
			this.mtbTarget.LastText = "";
			this.mtbTarget.Location = new System.Drawing.Point( 132, 7 );
			this.mtbTarget.Name = "mtbTarget";
			this.mtbTarget.Size = new System.Drawing.Size( 162, 22 );
			this.mtbTarget.TabIndex = 1;
			// 
			// mtbCurrent
			// 
			this.mtbCurrent.Anchor = ( (AnchorStyles)( ( AnchorStyles.Left | AnchorStyles.Right ) ) );
			this.mtbCurrent.AutoExcludeSheetName = true;
			this.mtbCurrent.DisableText = "";
			this.mtbCurrent.FormulaAsRelative = true;
			this.mtbCurrent.IsCompact = false;
			this.mtbCurrent.LastText = "";
			this.mtbCurrent.Location = new System.Drawing.Point( 132, 43 );
			this.mtbCurrent.Name = "mtbCurrent";
			this.mtbCurrent.Size = new System.Drawing.Size( 162, 22 );
			this.mtbCurrent.TabIndex = 7;
			// 
			// mtbMin
			// 
			this.mtbMin.Anchor = ( (AnchorStyles)( ( AnchorStyles.Left | AnchorStyles.Right ) ) );
			this.mtbMin.AutoExcludeSheetName = true;
			this.mtbMin.DisableText = "";
			this.mtbMin.FormulaAsRelative = true;
			this.mtbMin.IsCompact = false;
			this.mtbMin.LastText = "";
			this.mtbMin.Location = new System.Drawing.Point( 132, 79 );
			this.mtbMin.Name = "mtbMin";
			this.mtbMin.Size = new System.Drawing.Size( 162, 22 );
			this.mtbMin.TabIndex = 13;
			// 
			// mtbMax
			// 
			this.mtbMax.Anchor = ( (AnchorStyles)( ( AnchorStyles.Left | AnchorStyles.Right ) ) );
			this.mtbMax.AutoExcludeSheetName = true;
			this.mtbMax.DisableText = "";
			this.mtbMax.FormulaAsRelative = true;
			this.mtbMax.IsCompact = false;
			this.mtbMax.LastText = "";
			this.mtbMax.Location = new System.Drawing.Point( 132, 115 );
			this.mtbMax.Name = "mtbMax";
			this.mtbMax.Size = new System.Drawing.Size( 162, 22 );
			this.mtbMax.TabIndex = 19;
			// 
			// cbFontNameTargetV
			// 
			this.cbFontNameTargetV.Anchor = ( (AnchorStyles)( ( AnchorStyles.Left | AnchorStyles.Right ) ) );
			this.cbFontNameTargetV.FormattingEnabled = true;
			this.cbFontNameTargetV.Location = new System.Drawing.Point( 300, 7 );
			this.cbFontNameTargetV.Name = "cbFontNameTargetV";
			this.cbFontNameTargetV.Size = new System.Drawing.Size( 106, 21 );
			this.cbFontNameTargetV.TabIndex = 2;
			this.cbFontNameTargetV.DropDownStyle = ComboBoxStyle.DropDownList;
			// 
			// cbFontNameCurrentV
			// 
			this.cbFontNameCurrentV.Anchor = ( (AnchorStyles)( ( AnchorStyles.Left | AnchorStyles.Right ) ) );
			this.cbFontNameCurrentV.FormattingEnabled = true;
			this.cbFontNameCurrentV.Location = new System.Drawing.Point( 300, 43 );
			this.cbFontNameCurrentV.Name = "cbFontNameCurrentV";
			this.cbFontNameCurrentV.Size = new System.Drawing.Size( 106, 21 );
			this.cbFontNameCurrentV.TabIndex = 8;
			this.cbFontNameCurrentV.DropDownStyle = ComboBoxStyle.DropDownList;
			// 
			// cbFontNameMinV
			// 
			this.cbFontNameMinV.Anchor = ( (AnchorStyles)( ( AnchorStyles.Left | AnchorStyles.Right ) ) );
			this.cbFontNameMinV.FormattingEnabled = true;
			this.cbFontNameMinV.Location = new System.Drawing.Point( 300, 79 );
			this.cbFontNameMinV.Name = "cbFontNameMinV";
			this.cbFontNameMinV.Size = new System.Drawing.Size( 106, 21 );
			this.cbFontNameMinV.TabIndex = 14;
			this.cbFontNameMinV.DropDownStyle = ComboBoxStyle.DropDownList;
			// 
			// cbFontNameMaxV
			// 
			this.cbFontNameMaxV.Anchor = ( (AnchorStyles)( ( AnchorStyles.Left | AnchorStyles.Right ) ) );
			this.cbFontNameMaxV.FormattingEnabled = true;
			this.cbFontNameMaxV.Location = new System.Drawing.Point( 300, 115 );
			this.cbFontNameMaxV.Name = "cbFontNameMaxV";
			this.cbFontNameMaxV.Size = new System.Drawing.Size( 106, 21 );
			this.cbFontNameMaxV.TabIndex = 20;
			this.cbFontNameMaxV.DropDownStyle = ComboBoxStyle.DropDownList;
			// 
			// cbFontSizeTargetV
			// 
			this.cbFontSizeTargetV.Anchor = ( (AnchorStyles)( ( AnchorStyles.Left | AnchorStyles.Right ) ) );
			this.cbFontSizeTargetV.FormattingEnabled = true;
			this.cbFontSizeTargetV.Location = new System.Drawing.Point( 412, 7 );
			this.cbFontSizeTargetV.Name = "cbFontSizeTargetV";
			this.cbFontSizeTargetV.Size = new System.Drawing.Size( 74, 21 );
			this.cbFontSizeTargetV.TabIndex = 3;
			this.cbFontSizeTargetV.DropDownStyle = ComboBoxStyle.DropDownList;
			// 
			// cbFontSizeCurrentV
			// 
			this.cbFontSizeCurrentV.Anchor = ( (AnchorStyles)( ( AnchorStyles.Left | AnchorStyles.Right ) ) );
			this.cbFontSizeCurrentV.FormattingEnabled = true;
			this.cbFontSizeCurrentV.Location = new System.Drawing.Point( 412, 43 );
			this.cbFontSizeCurrentV.Name = "cbFontSizeCurrentV";
			this.cbFontSizeCurrentV.Size = new System.Drawing.Size( 74, 21 );
			this.cbFontSizeCurrentV.TabIndex = 9;
			this.cbFontSizeCurrentV.DropDownStyle = ComboBoxStyle.DropDownList;
			// 
			// cbFontSizeMinV
			// 
			this.cbFontSizeMinV.Anchor = ( (AnchorStyles)( ( AnchorStyles.Left | AnchorStyles.Right ) ) );
			this.cbFontSizeMinV.FormattingEnabled = true;
			this.cbFontSizeMinV.Location = new System.Drawing.Point( 412, 79 );
			this.cbFontSizeMinV.Name = "cbFontSizeMinV";
			this.cbFontSizeMinV.Size = new System.Drawing.Size( 74, 21 );
			this.cbFontSizeMinV.TabIndex = 15;
			this.cbFontSizeMinV.DropDownStyle = ComboBoxStyle.DropDownList;
			// 
			// cbFontSizeMaxV
			// 
			this.cbFontSizeMaxV.Anchor = ( (AnchorStyles)( ( AnchorStyles.Left | AnchorStyles.Right ) ) );
			this.cbFontSizeMaxV.FormattingEnabled = true;
			this.cbFontSizeMaxV.Location = new System.Drawing.Point( 412, 115 );
			this.cbFontSizeMaxV.Name = "cbFontSizeMaxV";
			this.cbFontSizeMaxV.Size = new System.Drawing.Size( 74, 21 );
			this.cbFontSizeMaxV.TabIndex = 21;
			this.cbFontSizeMaxV.DropDownStyle = ComboBoxStyle.DropDownList;
			// 
			// tbTargetBold
			// 
			this.tbTargetBold.IsToggled = false;
			this.tbTargetBold.Dock = DockStyle.Fill;
			this.tbTargetBold.FlatAppearance.BorderSize = 0;
			this.tbTargetBold.FlatAppearance.MouseDownBackColor = Color.LightGray;
			this.tbTargetBold.FlatAppearance.MouseOverBackColor = Color.LightGray;
			this.tbTargetBold.FlatStyle = FlatStyle.Flat;
			this.tbTargetBold.Font = new Font( "Microsoft Sans Serif", 11F, ( (FontStyle)( ( FontStyle.Bold ) ) ), ( (GraphicsUnit)( ( GraphicsUnit.Point ) ) ), ( (byte)( ( 0 ) ) ) );
			this.tbTargetBold.ForeColor = SystemColors.Highlight;
			this.tbTargetBold.Location = new System.Drawing.Point( 492, 3 );
			this.tbTargetBold.Name = "tbTargetBold";
			this.tbTargetBold.Size = new System.Drawing.Size( 30, 30 );
			this.tbTargetBold.TabIndex = 4;
			this.tbTargetBold.Text = "B";
			this.tbTargetBold.TextAlign = ContentAlignment.MiddleLeft;
			this.tbTargetBold.UseVisualStyleBackColor = true;
			// 
			// tbTargetItalic
			// 
			this.tbTargetItalic.IsToggled = false;
			this.tbTargetItalic.Dock = DockStyle.Fill;
			this.tbTargetItalic.FlatAppearance.BorderSize = 0;
			this.tbTargetItalic.FlatAppearance.MouseDownBackColor = Color.LightGray;
			this.tbTargetItalic.FlatAppearance.MouseOverBackColor = Color.LightGray;
			this.tbTargetItalic.FlatStyle = FlatStyle.Flat;
			this.tbTargetItalic.Font = new Font( "Book Antiqua", 11F, ( (FontStyle)( ( FontStyle.Italic ) ) ), ( (GraphicsUnit)( ( GraphicsUnit.Point ) ) ), ( (byte)( ( 0 ) ) ) );
			this.tbTargetItalic.ForeColor = SystemColors.Highlight;
			this.tbTargetItalic.Location = new System.Drawing.Point( 528, 3 );
			this.tbTargetItalic.Name = "tbTargetItalic";
			this.tbTargetItalic.Size = new System.Drawing.Size( 32, 30 );
			this.tbTargetItalic.TabIndex = 5;
			this.tbTargetItalic.Text = "I";
			this.tbTargetItalic.UseVisualStyleBackColor = true;
			// 
			// tbCurrentBold
			// 
			this.tbCurrentBold.IsToggled = false;
			this.tbCurrentBold.Dock = DockStyle.Fill;
			this.tbCurrentBold.FlatAppearance.BorderSize = 0;
			this.tbCurrentBold.FlatAppearance.MouseDownBackColor = Color.LightGray;
			this.tbCurrentBold.FlatAppearance.MouseOverBackColor = Color.LightGray;
			this.tbCurrentBold.FlatStyle = FlatStyle.Flat;
			this.tbCurrentBold.Font = new Font( "Microsoft Sans Serif", 11F, ( (FontStyle)( ( FontStyle.Bold ) ) ), ( (GraphicsUnit)( ( GraphicsUnit.Point ) ) ), ( (byte)( ( 0 ) ) ) );
			this.tbCurrentBold.ForeColor = SystemColors.Highlight;
			this.tbCurrentBold.Location = new System.Drawing.Point( 492, 39 );
			this.tbCurrentBold.Name = "tbCurrentBold";
			this.tbCurrentBold.Size = new System.Drawing.Size( 30, 30 );
			this.tbCurrentBold.TabIndex = 10;
			this.tbCurrentBold.Text = "B";
			this.tbCurrentBold.TextAlign = ContentAlignment.MiddleLeft;
			this.tbCurrentBold.UseVisualStyleBackColor = true;
			// 
			// tbCurrentItalic
			// 
			this.tbCurrentItalic.IsToggled = false;
			this.tbCurrentItalic.Dock = DockStyle.Fill;
			this.tbCurrentItalic.FlatAppearance.BorderSize = 0;
			this.tbCurrentItalic.FlatAppearance.MouseDownBackColor = Color.LightGray;
			this.tbCurrentItalic.FlatAppearance.MouseOverBackColor = Color.LightGray;
			this.tbCurrentItalic.FlatStyle = FlatStyle.Flat;
			this.tbCurrentItalic.Font = new Font( "Book Antiqua", 11F, ( (FontStyle)( ( FontStyle.Italic ) ) ), ( (GraphicsUnit)( ( GraphicsUnit.Point ) ) ), ( (byte)( ( 0 ) ) ) );
			this.tbCurrentItalic.ForeColor = SystemColors.Highlight;
			this.tbCurrentItalic.Location = new System.Drawing.Point( 528, 39 );
			this.tbCurrentItalic.Name = "tbCurrentItalic";
			this.tbCurrentItalic.Size = new System.Drawing.Size( 32, 30 );
			this.tbCurrentItalic.TabIndex = 11;
			this.tbCurrentItalic.Text = "I";
			this.tbCurrentItalic.UseVisualStyleBackColor = true;
			// 
			// tbMinBold
			// 
			this.tbMinBold.IsToggled = false;
			this.tbMinBold.Dock = DockStyle.Fill;
			this.tbMinBold.FlatAppearance.BorderSize = 0;
			this.tbMinBold.FlatAppearance.MouseDownBackColor = Color.LightGray;
			this.tbMinBold.FlatAppearance.MouseOverBackColor = Color.LightGray;
			this.tbMinBold.FlatStyle = FlatStyle.Flat;
			this.tbMinBold.Font = new Font( "Microsoft Sans Serif", 11F, ( (FontStyle)( ( FontStyle.Bold ) ) ), ( (GraphicsUnit)( ( GraphicsUnit.Point ) ) ), ( (byte)( ( 0 ) ) ) );
			this.tbMinBold.ForeColor = SystemColors.Highlight;
			this.tbMinBold.Location = new System.Drawing.Point( 492, 75 );
			this.tbMinBold.Name = "tbMinBold";
			this.tbMinBold.Size = new System.Drawing.Size( 30, 30 );
			this.tbMinBold.TabIndex = 16;
			this.tbMinBold.Text = "B";
			this.tbMinBold.TextAlign = ContentAlignment.MiddleLeft;
			this.tbMinBold.UseVisualStyleBackColor = true;
			// 
			// tbMinItalic
			// 
			this.tbMinItalic.IsToggled = false;
			this.tbMinItalic.Dock = DockStyle.Fill;
			this.tbMinItalic.FlatAppearance.BorderSize = 0;
			this.tbMinItalic.FlatAppearance.MouseDownBackColor = Color.LightGray;
			this.tbMinItalic.FlatAppearance.MouseOverBackColor = Color.LightGray;
			this.tbMinItalic.FlatStyle = FlatStyle.Flat;
			this.tbMinItalic.Font = new Font( "Book Antiqua", 11F, ( (FontStyle)( ( FontStyle.Italic ) ) ), ( (GraphicsUnit)( ( GraphicsUnit.Point ) ) ), ( (byte)( ( 0 ) ) ) );
			this.tbMinItalic.ForeColor = SystemColors.Highlight;
			this.tbMinItalic.Location = new System.Drawing.Point( 528, 75 );
			this.tbMinItalic.Name = "tbMinItalic";
			this.tbMinItalic.Size = new System.Drawing.Size( 32, 30 );
			this.tbMinItalic.TabIndex = 17;
			this.tbMinItalic.Text = "I";
			this.tbMinItalic.UseVisualStyleBackColor = true;
			// 
			// tbMaxBold
			// 
			this.tbMaxBold.IsToggled = false;
			this.tbMaxBold.Dock = DockStyle.Fill;
			this.tbMaxBold.FlatAppearance.BorderSize = 0;
			this.tbMaxBold.FlatAppearance.MouseDownBackColor = Color.LightGray;
			this.tbMaxBold.FlatAppearance.MouseOverBackColor = Color.LightGray;
			this.tbMaxBold.FlatStyle = FlatStyle.Flat;
			this.tbMaxBold.Font = new Font( "Microsoft Sans Serif", 11F, ( (FontStyle)( ( FontStyle.Bold ) ) ), ( (GraphicsUnit)( ( GraphicsUnit.Point ) ) ), ( (byte)( ( 0 ) ) ) );
			this.tbMaxBold.ForeColor = SystemColors.Highlight;
			this.tbMaxBold.Location = new System.Drawing.Point( 492, 111 );
			this.tbMaxBold.Name = "tbMaxBold";
			this.tbMaxBold.Size = new System.Drawing.Size( 30, 30 );
			this.tbMaxBold.TabIndex = 22;
			this.tbMaxBold.Text = "B";
			this.tbMaxBold.TextAlign = ContentAlignment.MiddleLeft;
			this.tbMaxBold.UseVisualStyleBackColor = true;
			// 
			// tbMaxItalic
			// 
			this.tbMaxItalic.IsToggled = false;
			this.tbMaxItalic.Dock = DockStyle.Fill;
			this.tbMaxItalic.FlatAppearance.BorderSize = 0;
			this.tbMaxItalic.FlatAppearance.MouseDownBackColor = Color.LightGray;
			this.tbMaxItalic.FlatAppearance.MouseOverBackColor = Color.LightGray;
			this.tbMaxItalic.FlatStyle = FlatStyle.Flat;
			this.tbMaxItalic.Font = new Font( "Book Antiqua", 11F, ( (FontStyle)( ( FontStyle.Italic ) ) ), ( (GraphicsUnit)( ( GraphicsUnit.Point ) ) ), ( (byte)( ( 0 ) ) ) );
			this.tbMaxItalic.ForeColor = SystemColors.Highlight;
			this.tbMaxItalic.Location = new System.Drawing.Point( 528, 111 );
			this.tbMaxItalic.Name = "tbMaxItalic";
			this.tbMaxItalic.Size = new System.Drawing.Size( 32, 30 );
			this.tbMaxItalic.TabIndex = 23;
			this.tbMaxItalic.Text = "I";
			this.tbMaxItalic.UseVisualStyleBackColor = true;
			this.tableLayoutPanel1.ResumeLayout( false );
			this.tableLayoutPanel1.PerformLayout();
		}
		#endregion
	}
}
