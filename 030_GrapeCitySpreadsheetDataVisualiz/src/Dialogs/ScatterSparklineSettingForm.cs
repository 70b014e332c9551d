/*
 * Dialog that edits the arguments of a SCATTERSPARKLINE formula in the active cell. On load it
 * parses the cell's existing formula, puts each argument's text into a text box, evaluates the
 * flag arguments into check boxes and resolves the color arguments into two color pickers. When
 * the formula is rebuilt, GetParameter is asked for each argument by index: arguments whose modify
 * bit is clear keep their original text from args, and changed ones are read back from their
 * controls. IsValidFormula checks the point ranges before the result is accepted.
 * InitializeMainControl builds the controls before Load fills them, and change handlers are
 * attached only after filling.
 */
namespace GrapeCity.Spreadsheet.DataVisualization.Dialogs
{
    using System.ComponentModel;
    using System.Windows.Forms;
    using FarPoint.Win.Spread;
    using FarPoint.Win.Spread.Controls;
    using GrapeCity.CalcEngine;

    [EditorBrowsable( EditorBrowsableState.Never )]
    public class ScatterSparklineSettingForm : InputFormulaForm
    {
        /// <summary>
        /// Workbook view of the spread, set once in the constructor; supplies the active sheet and
        /// is passed to the color pickers and the color conversions.
        /// </summary>
        private Workbook bg;
        /// <summary>
        /// Unparsed text of each argument of the existing formula, indexed by parameter position;
        /// stays null when the active cell held no usable formula, and then GetParameter starts
        /// every argument from an empty string.
        /// </summary>
        private string[] args;
        private IContainer components;
        private TableLayoutPanel tblMain;
        private Label lblVLine;
        private Label lblPoints1;
        private Label lblMinX;
        private Label lblMaxX;
        private Label lblHLine;
        private Label lblXMinZone;
        private Label lblXMaxZone;
        private Label lblColor1;
        private Label lblPoints2;
        private Label lblMinY;
        private Label lblMaxY;
        private Label lblYMinZone;
        private Label lblYMaxZone;
        private Label lblColor2;
        private CheckBox chkTags;
        private CheckBox chkDrawSymbol;
        private CheckBox chkDrawLines;
        private CheckBox chkDashLine;
        private TextBox txtYMaxZone;
        private TextBox txtXMaxZone;
        private TextBox txtYMinZone;
        private TextBox txtXMinZone;
        private TextBox txtVLine;
        private TextBox txtHLine;
        private TextBox txtMaxY;
        private TextBox txtMaxX;
        private TextBox txtMinY;
        private TextBox txtMinX;
        private ColorPicker cboColor2;
        private ColorPicker cboColor1;
        /// <summary>
        /// Range inputs for the point data; GetParameter reads them through GetRangeAsText rather
        /// than raw Text.
        /// </summary>
        private ModelessTextBox txtPoints1;
        private ModelessTextBox txtPoints2;
        private TableLayoutPanel tableLayoutPanel1;

        /// <summary>
        /// Name of the worksheet function whose arguments this dialog edits.
        /// </summary>
        protected override string FunctionName
        {
            get
            {
                return "SCATTERSPARKLINE";
            }
        }

        /// <summary>
        /// Casts the spread's workbook view to Workbook once and keeps it for the life of the
        /// dialog.
        /// </summary>
        public ScatterSparklineSettingForm( RalraNo spread )
            : base( spread )
        {
            this.bg = (Workbook)spread.AsWorkbook();
        }

        /// <summary>
        /// Builds the designer controls, then replaces their captions with localized strings, and
        /// hands back the panel that holds every input.
        /// </summary>
        protected override Control InitializeMainControl()
        {
            this.InitializeComponent();
            this.MultiLanguageControl();
            return this.tblMain;
        }

        /// <summary>
        /// Fills values before attaching handlers: setting Text or Checked in code raises the
        /// controls' change events, which would otherwise also reach the attached handlers.
        /// </summary>
        private void ScatterSparklineSettingForm_Load( object sender, System.EventArgs e )
        {
            this.InitializeControlValues();
            this.AttachHandler();
            this.txtPoints1.Focus();
        }

        /// <summary>
        /// Resource keys match the control names, except the form title, which uses "this.Text";
        /// every caption set in InitializeComponent is overwritten here.
        /// </summary>
        private void MultiLanguageControl()
        {
            var resp = new FarPoint.MultilingualResourcesManager( typeof( ScatterSparklineSettingForm ) );
            this.Text = resp.GetString( "this.Text" );
            this.lblPoints1.Text = resp.GetString( "lblPoints1" );
            this.lblPoints2.Text = resp.GetString( "lblPoints2" );
            this.lblMinX.Text = resp.GetString( "lblMinX" );
            this.lblMinY.Text = resp.GetString( "lblMinY" );
            this.lblMaxX.Text = resp.GetString( "lblMaxX" );
            this.lblMaxY.Text = resp.GetString( "lblMaxY" );
            this.lblHLine.Text = resp.GetString( "lblHLine" );
            this.lblVLine.Text = resp.GetString( "lblVLine" );
            this.lblXMinZone.Text = resp.GetString( "lblXMinZone" );
            this.lblYMinZone.Text = resp.GetString( "lblYMinZone" );
            this.lblXMaxZone.Text = resp.GetString( "lblXMaxZone" );
            this.lblYMaxZone.Text = resp.GetString( "lblYMaxZone" );
            this.lblColor1.Text = resp.GetString( "lblColor1" );
            this.lblColor2.Text = resp.GetString( "lblColor2" );
            this.chkTags.Text = resp.GetString( "chkTags" );
            this.chkDrawSymbol.Text = resp.GetString( "chkDrawSymbol" );
            this.chkDrawLines.Text = resp.GetString( "chkDrawLines" );
            this.chkDashLine.Text = resp.GetString( "chkDashLine" );
        }

        /// <summary>
        /// Shared helper: binds the picker to the workbook, fills it with a standard palette, and
        /// adds each color the user selects to the picker's recent-colors list.
        /// </summary>
        internal static void InitializeColorPicker( ColorPicker picker, Workbook bg )
        {
            picker.Attach( bg );
            picker.GenerateStandardItems( ColorPicker.StandardColorSet.ColorPal311 );
            picker.ColorSelected += ( s, e ) =>
            {
                var iPicker = (ColorPicker)s;
                iPicker.AddRecentSelectedColor( (Spreadsheet.Color)( e.Result ) );
            };
        }

        /// <summary>
        /// Reads the active cell's formula, if any, back into the controls; when there is none, or
        /// it cannot be used, the controls keep their designer defaults and the pickers get the two
        /// default colors.
        /// </summary>
        private void InitializeControlValues()
        {
            var ws = this.bg.ActiveSheet;

            InitializeColorPicker( this.cboColor1, bg );
            InitializeColorPicker( this.cboColor2, bg );

            this.SetIsFormulaSparklineCheckBox( false, false, false );

            // Default line colors, used when the formula has no color argument or its value does
            // not resolve to a defined color.
            var color1 = Color.FromArgb( -6908266 );
            var color2 = Color.FromArgb( -3473408 );

            var resolver = ws.WorkbookSet.CalculationEngine.EvaluationContext;

            var selectedRange = ws.ActiveCell;
            if( selectedRange != null )
            {
                int row, col;
                ws.View.GetActiveCell( out row, out col );
                // Evaluation is positioned at the active cell so relative references inside the
                // arguments resolve against it; the finally block always exits the context, even
                // on the early return or an exception.
                resolver.EnterContext( ws, row, col );
                try
                {
                    this.TargetCell = new CellReference( row, col );
                    var hasFormula = selectedRange.HasFormula;
                    var isA1Style = this.spread.ActiveSheet.ReferenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.A1;
                    // The formula is taken in the sheet's current reference style, so the argument
                    // texts shown in the boxes use the same style.
                    var formula = isA1Style ? selectedRange.Formula : selectedRange.FormulaR1C1;
                    if( hasFormula == true && !string.IsNullOrEmpty( formula ) )
                    {
                        var expr = ws.ParseFormula( formula, row, col, isA1Style, false );
                        var nodeCount = ( expr != null ) ? expr.NodeCount : 0;
                        // NodeCount is treated as the argument count, so nodeCount - 1 is the
                        // highest argument index; a formula with no nodes or with an index past
                        // DrawDashLine is left alone. This return also skips the color assignments
                        // at the end, so the pickers keep their current colors.
                        if( ( nodeCount == 0 ) || ( ( nodeCount - 1 ) > (int)ScatterSparklineParameter.DrawDashLine ) )
                        {
                            return;
                        }

                        // Holds up to 18 argument texts; indices beyond the formula's last
                        // argument stay null, which GetParameter later reads as an absent
                        // argument.
                        this.args = new string[18];
                        // Each argument is handled in its own try, so one that fails to unparse or
                        // evaluate leaves its control unchanged and the rest are still loaded.
                        for( int i = nodeCount - 1; i >= 0; --i )
                        {
                            try
                            {
                                var param = expr.GetNode( i );
                                this.args[i] = ws.UnparseFormula( param, row, col, isA1Style );
                                // Arguments are matched by position: the node index is cast
                                // straight to the parameter enum.
                                switch( (ScatterSparklineParameter)i )
                                {
                                    case ScatterSparklineParameter.Points1:
                                        this.txtPoints1.Text = this.args[i] ?? "";
                                        break;

                                    case ScatterSparklineParameter.Points2:
                                        this.txtPoints2.Text = this.args[i] ?? "";
                                        break;

                                    case ScatterSparklineParameter.MinX:
                                        this.txtMinX.Text = this.args[i] ?? "";
                                        break;

                                    case ScatterSparklineParameter.MaxX:
                                        this.txtMaxX.Text = this.args[i] ?? "";
                                        break;

                                    case ScatterSparklineParameter.MinY:
                                        this.txtMinY.Text = this.args[i] ?? "";
                                        break;

                                    case ScatterSparklineParameter.MaxY:
                                        this.txtMaxY.Text = this.args[i] ?? "";
                                        break;

                                    case ScatterSparklineParameter.HLine:
                                        this.txtHLine.Text = this.args[i] ?? "";
                                        break;

                                    case ScatterSparklineParameter.VLine:
                                        this.txtVLine.Text = this.args[i] ?? "";
                                        break;

                                    case ScatterSparklineParameter.XMinZone:
                                        this.txtXMinZone.Text = this.args[i] ?? "";
                                        break;

                                    case ScatterSparklineParameter.YMinZone:
                                        this.txtYMinZone.Text = this.args[i] ?? "";
                                        break;

                                    case ScatterSparklineParameter.XMaxZone:
                                        this.txtXMaxZone.Text = this.args[i] ?? "";
                                        break;

                                    case ScatterSparklineParameter.YMaxZone:
                                        this.txtYMaxZone.Text = this.args[i] ?? "";
                                        break;

                                    case ScatterSparklineParameter.ShowTags:
                                        IValue val;
                                        ws.Evaluate( row, col, param, out val, false );
                                        // An empty argument unchecks the box; any other value is
                                        // converted to a logical through the resolver.
                                        this.chkTags.Checked = val.ValueType != GrapeCity.CalcEngine.ValueType.Empty && ( (IReadonlyPrimitiveValue)val ).GetLogical( resolver, true );
                                        break;

                                    case ScatterSparklineParameter.ShowSymbol:
                                        ws.Evaluate( row, col, param, out val, false );
                                        // Unlike the other flags, an empty argument checks this
                                        // box, matching the designer default where chkDrawSymbol
                                        // starts checked.
                                        this.chkDrawSymbol.Checked = ( val.ValueType == GrapeCity.CalcEngine.ValueType.Empty ) || ( (IReadonlyPrimitiveValue)val ).GetLogical( resolver, true );
                                        break;

                                    case ScatterSparklineParameter.DrawLines:
                                        ws.Evaluate( row, col, param, out val, false );
                                        this.chkDrawLines.Checked = val.ValueType != GrapeCity.CalcEngine.ValueType.Empty && ( (IReadonlyPrimitiveValue)val ).GetLogical( resolver, true );
                                        break;

                                    case ScatterSparklineParameter.LineColor1:
                                    case ScatterSparklineParameter.LineColor2:
                                        // Both color arguments share one conversion; the index
                                        // decides which default is replaced, and an undefined
                                        // color keeps the default.
                                        var color = this.ColorConvert( this.bg, selectedRange, param, resolver );
                                        if( !color.IsNoDefinedColor() )
                                        {
                                            if( i == (int)ScatterSparklineParameter.LineColor1 )
                                            {
                                                color1 = color;
                                            }
                                            else
                                            {
                                                color2 = color;
                                            }
                                        }
                                        break;

                                    case ScatterSparklineParameter.DrawDashLine:
                                        ws.Evaluate( row, col, param, out val, false );
                                        this.chkDashLine.Checked = val.ValueType != GrapeCity.CalcEngine.ValueType.Empty && ( (IReadonlyPrimitiveValue)val ).GetLogical( resolver, true );
                                        break;
                                }
                            }
                            catch
                            {
                            }
                        }

                        // MaxArgs is raised to 18 only when an existing formula was parsed.
                        this.MaxArgs = 18;
                    }
                }
                finally
                {
                    resolver.ExitContext();
                }
            }

            // Colors are applied once, after the loop, so a color argument found anywhere in the
            // formula wins over the default.
            this.cboColor1.Color = color1;
            this.cboColor2.Color = color2;
        }

        /// <summary>
        /// When NeedProcessKey accepts the key for the active control, C opens the first color
        /// drop-down and R the second; these match the mnemonic letters in the designer captions
        /// "&amp;Color 1:" and "Colo&amp;r 2:". All other keys go to the base.
        /// </summary>
        protected override bool ProcessCmdKey( ref Message msg, Keys keyData )
        {
            if( NeedProcessKey( keyData, this.ActiveControl ) )
            {
                switch( keyData & Keys.KeyCode )
                {
                    case Keys.C:
                        this.cboColor1.ShowDropDown();
                        return true;
                    case Keys.R:
                        this.cboColor2.ShowDropDown();
                        return true;
                }
            }
            return base.ProcessCmdKey( ref msg, keyData );
        }

        /// <summary>
        /// Points1 is always validated against the active cell's position; Points2 is checked only
        /// when it is not blank. textBox tracks which field failed, so the warning returns focus to
        /// that box.
        /// </summary>
        public override bool IsValidFormula()
        {
            var textBox = this.txtPoints1;
            var value = this.txtPoints1.Text.Trim();
            var worksheet = this.spread.AsWorkbook().ActiveSheet;
            var range = worksheet.ActiveCell;
            var row = range.Row;
            var column = range.Column;
            var isValid = this.IsValidValueArrayFormula( value, row, column );

            if( isValid && !string.IsNullOrWhiteSpace( this.txtPoints2.Text ) )
            {
                value = this.txtPoints2.Text.Trim();
                isValid = this.IsValidValueArrayFormula( value, row, column );
                textBox = this.txtPoints2;
            }

            if( !isValid )
            {
                MessageBox.Show( this, this.ResourceManager.GetString( "InvalidRange" ), this.spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning );
                textBox.Focus();
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Starts from the original argument text and replaces it only when the bit for this index
        /// is set in ModifyFlags; for example index 3 tests mask 1 &lt;&lt; 3 = 8. Flags map the
        /// check state to text, and colors are converted back through the workbook.
        /// </summary>
        protected override bool GetParameter( int index, out string param )
        {
            param = this.args == null ? "" : this.args[index];

            if( ( this.ModifyFlags & ( 1 << index ) ) != 0 )
            {
                switch( (ScatterSparklineParameter)index )
                {
                    case ScatterSparklineParameter.Points1:
                        param = this.GetRangeAsText( this.txtPoints1 );
                        break;

                    case ScatterSparklineParameter.Points2:
                        param = this.GetRangeAsText( this.txtPoints2 );
                        break;

                    case ScatterSparklineParameter.MinX:
                        param = this.txtMinX.Text.Trim();
                        break;

                    case ScatterSparklineParameter.MaxX:
                        param = this.txtMaxX.Text.Trim();
                        break;

                    case ScatterSparklineParameter.MinY:
                        param = this.txtMinY.Text.Trim();
                        break;

                    case ScatterSparklineParameter.MaxY:
                        param = this.txtMaxY.Text.Trim();
                        break;

                    case ScatterSparklineParameter.HLine:
                        param = this.txtHLine.Text.Trim();
                        break;

                    case ScatterSparklineParameter.VLine:
                        param = this.txtVLine.Text.Trim();
                        break;

                    case ScatterSparklineParameter.XMinZone:
                        param = this.txtXMinZone.Text.Trim();
                        break;

                    case ScatterSparklineParameter.YMinZone:
                        param = this.txtYMinZone.Text.Trim();
                        break;

                    case ScatterSparklineParameter.XMaxZone:
                        param = this.txtXMaxZone.Text.Trim();
                        break;

                    case ScatterSparklineParameter.YMaxZone:
                        param = this.txtYMaxZone.Text.Trim();
                        break;

                    case ScatterSparklineParameter.ShowTags:
                        param = this.GetParamTextByCheckState( this.chkTags.CheckState );
                        break;

                    case ScatterSparklineParameter.ShowSymbol:
                        param = this.GetParamTextByCheckState( this.chkDrawSymbol.CheckState );
                        break;

                    case ScatterSparklineParameter.DrawLines:
                        param = this.GetParamTextByCheckState( this.chkDrawLines.CheckState );
                        break;

                    case ScatterSparklineParameter.LineColor1:
                        param = this.ColorConvertBack( this.bg, this.cboColor1.Color );
                        break;

                    case ScatterSparklineParameter.LineColor2:
                        param = this.ColorConvertBack( this.bg, this.cboColor2.Color );
                        break;

                    case ScatterSparklineParameter.DrawDashLine:
                        param = this.GetParamTextByCheckState( this.chkDashLine.CheckState );
                        break;
                }
            }

            // An empty result reports the argument as absent, e.g. a blank optional text box or an
            // index that had no original argument.
            return !string.IsNullOrEmpty( param );
        }

        /// <summary>
        /// In full mode the Points1 text is passed on with '=' trimmed from both ends before the
        /// base handles the show.
        /// </summary>
        protected override void OnShown( System.EventArgs e )
        {
            if( this.spread != null && !this.CompactMode )
            {
                this.OnActivatingTextBoxEnter( this.txtPoints1.Text.Trim( '=' ) );
            }

            base.OnShown( e );
        }

        /// <summary>
        /// Switching CompactMode moves focus back to the text box that was last active.
        /// </summary>
        protected override void OnPropertyChanged( System.ComponentModel.PropertyChangedEventArgs e )
        {
            if( e.PropertyName == "CompactMode" )
            {
                this.ActiveTextBox.Focus();
            }

            base.OnPropertyChanged( e );
        }

        protected override void OnClosed( System.EventArgs e )
        {
            base.OnClosed( e );
        }

        /// <summary>
        /// Registers value-changed tracking for the 18 argument controls, listed in parameter
        /// order.
        /// </summary>
        private void AttachHandler()
        {
            this.AttachValueChangedEvent(
                new Control[]
                {
                    this.txtPoints1, this.txtPoints2, this.txtMinX, this.txtMaxX, this.txtMinY,
                    this.txtMaxY, this.txtHLine, this.txtVLine, this.txtXMinZone, this.txtXMaxZone,
                    this.txtYMinZone, this.txtYMaxZone, this.chkTags, this.chkDrawSymbol, this.chkDrawLines,
                    this.cboColor1, this.cboColor2, this.chkDashLine
                }
            );
        }

        /// <summary>
        /// Disposes the designer container when present, then lets the base release the rest.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Lays out an 8-row by 4-column table with labels in columns 0 and 2 and inputs in columns
        /// 1 and 3; the last row spans all four columns and holds an inner 7-column panel with the
        /// four check boxes in the even columns, separated by percent-sized spacer columns. It also
        /// wires the Load handler.
        /// </summary>
        private void InitializeComponent()
        {
            this.tblMain = new TableLayoutPanel();
            this.txtPoints1 = new ModelessTextBox();
            this.txtPoints2 = new ModelessTextBox();
            this.cboColor2 = new ColorPicker();
            this.cboColor1 = new ColorPicker();
            this.txtYMaxZone = new TextBox();
            this.txtXMaxZone = new TextBox();
            this.txtYMinZone = new TextBox();
            this.txtXMinZone = new TextBox();
            this.txtVLine = new TextBox();
            this.txtHLine = new TextBox();
            this.txtMaxY = new TextBox();
            this.txtMaxX = new TextBox();
            this.txtMinY = new TextBox();
            this.txtMinX = new TextBox();
            this.lblPoints1 = new Label();
            this.lblMinX = new Label();
            this.lblMaxX = new Label();
            this.lblHLine = new Label();
            this.lblXMinZone = new Label();
            this.lblXMaxZone = new Label();
            this.lblColor1 = new Label();
            this.lblVLine = new Label();
            this.lblPoints2 = new Label();
            this.lblMinY = new Label();
            this.lblMaxY = new Label();
            this.lblYMinZone = new Label();
            this.lblYMaxZone = new Label();
            this.lblColor2 = new Label();
            this.chkDrawSymbol = new CheckBox();
            this.chkTags = new CheckBox();
            this.chkDrawLines = new CheckBox();
            this.chkDashLine = new CheckBox();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.tblMain.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            // 
            // tblMain
            // 
            this.tblMain.ColumnCount = 4;
            this.tblMain.ColumnStyles.Add( new ColumnStyle() );
            this.tblMain.ColumnStyles.Add( new ColumnStyle( SizeType.Percent, 50F ) );
            this.tblMain.ColumnStyles.Add( new ColumnStyle() );
            this.tblMain.ColumnStyles.Add( new ColumnStyle( SizeType.Percent, 50F ) );
            this.tblMain.Controls.Add( this.txtPoints1, 1, 0 );
            this.tblMain.Controls.Add( this.txtPoints2, 3, 0 );
            this.tblMain.Controls.Add( this.cboColor2, 3, 6 );
            this.tblMain.Controls.Add( this.cboColor1, 1, 6 );
            this.tblMain.Controls.Add( this.txtYMaxZone, 3, 5 );
            this.tblMain.Controls.Add( this.txtXMaxZone, 1, 5 );
            this.tblMain.Controls.Add( this.txtYMinZone, 3, 4 );
            this.tblMain.Controls.Add( this.txtXMinZone, 1, 4 );
            this.tblMain.Controls.Add( this.txtVLine, 3, 3 );
            this.tblMain.Controls.Add( this.txtHLine, 1, 3 );
            this.tblMain.Controls.Add( this.txtMaxY, 3, 2 );
            this.tblMain.Controls.Add( this.txtMaxX, 1, 2 );
            this.tblMain.Controls.Add( this.txtMinY, 3, 1 );
            this.tblMain.Controls.Add( this.txtMinX, 1, 1 );
            this.tblMain.Controls.Add( this.lblPoints1, 0, 0 );
            this.tblMain.Controls.Add( this.lblMinX, 0, 1 );
            this.tblMain.Controls.Add( this.lblMaxX, 0, 2 );
            this.tblMain.Controls.Add( this.lblHLine, 0, 3 );
            this.tblMain.Controls.Add( this.lblXMinZone, 0, 4 );
            this.tblMain.Controls.Add( this.lblXMaxZone, 0, 5 );
            this.tblMain.Controls.Add( this.lblColor1, 0, 6 );
            this.tblMain.Controls.Add( this.lblVLine, 2, 3 );
            this.tblMain.Controls.Add( this.lblPoints2, 2, 0 );
            this.tblMain.Controls.Add( this.lblMinY, 2, 1 );
            this.tblMain.Controls.Add( this.lblMaxY, 2, 2 );
            this.tblMain.Controls.Add( this.lblYMinZone, 2, 4 );
            this.tblMain.Controls.Add( this.lblYMaxZone, 2, 5 );
            this.tblMain.Controls.Add( this.lblColor2, 2, 6 );
            this.tblMain.Controls.Add( this.tableLayoutPanel1, 0, 7 );
            this.tblMain.Location = new System.Drawing.Point( 0, 0 );
            this.tblMain.Name = "tblMain";
            this.tblMain.RowCount = 8;
            this.tblMain.RowStyles.Add( new RowStyle( SizeType.Absolute, 29F ) );
            this.tblMain.RowStyles.Add( new RowStyle( SizeType.Absolute, 29F ) );
            this.tblMain.RowStyles.Add( new RowStyle( SizeType.Absolute, 29F ) );
            this.tblMain.RowStyles.Add( new RowStyle( SizeType.Absolute, 29F ) );
            this.tblMain.RowStyles.Add( new RowStyle( SizeType.Absolute, 29F ) );
            this.tblMain.RowStyles.Add( new RowStyle( SizeType.Absolute, 29F ) );
            this.tblMain.RowStyles.Add( new RowStyle( SizeType.Absolute, 29F ) );
            this.tblMain.RowStyles.Add( new RowStyle( SizeType.Absolute, 29F ) );
            this.tblMain.Size = new System.Drawing.Size( 430, 238 );
            this.tblMain.TabIndex = 0;
            // 
            // txtPoints1
            // 
            this.txtPoints1.AutoExcludeSheetName = true;
            this.txtPoints1.AutoIncludeEqualSign = true;
            this.txtPoints1.DisableText = "";
            this.txtPoints1.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.txtPoints1.FormulaAsRelative = true;
            this.txtPoints1.IsCompact = false;
            this.txtPoints1.LastText = "";
            this.txtPoints1.Location = new System.Drawing.Point( 66, 0 );
            this.txtPoints1.Margin = new Padding( 0 );
            this.txtPoints1.Name = "txtPoints1";
            this.txtPoints1.Size = new System.Drawing.Size( 143, 22 );
            this.txtPoints1.TabIndex = 2;
            // 
            // txtPoints2
            // 
            this.txtPoints2.AutoExcludeSheetName = true;
            this.txtPoints2.AutoIncludeEqualSign = true;
            this.txtPoints2.DisableText = "";
            this.txtPoints2.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.txtPoints2.FormulaAsRelative = true;
            this.txtPoints2.IsCompact = false;
            this.txtPoints2.LastText = "";
            this.txtPoints2.Location = new System.Drawing.Point( 284, 0 );
            this.txtPoints2.Margin = new Padding( 0 );
            this.txtPoints2.Name = "txtPoints2";
            this.txtPoints2.Size = new System.Drawing.Size( 143, 22 );
            this.txtPoints2.TabIndex = 4;
            // 
            // cboColor2
            // 
            this.cboColor2.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.cboColor2.BackColor = System.Drawing.Color.White;
            this.cboColor2.Margin = new Padding( 0 );
            this.cboColor2.Name = "cboColor2";
            this.cboColor2.Size = new System.Drawing.Size( 143, 21 );
            this.cboColor2.TabIndex = 28;
            // 
            // cboColor1
            // 
            this.cboColor1.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.cboColor1.BackColor = System.Drawing.Color.White;
            this.cboColor1.Margin = new Padding( 0 );
            this.cboColor1.Name = "cboColor1";
            this.cboColor1.Size = new System.Drawing.Size( 143, 21 );
            this.cboColor1.TabIndex = 26;
            // 
            // txtYMaxZone
            // 
            this.txtYMaxZone.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.txtYMaxZone.Location = new System.Drawing.Point( 284, 149 );
            this.txtYMaxZone.Margin = new Padding( 0 );
            this.txtYMaxZone.Name = "txtYMaxZone";
            this.txtYMaxZone.TabIndex = 24;
            // 
            // txtXMaxZone
            // 
            this.txtXMaxZone.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.txtXMaxZone.Location = new System.Drawing.Point( 66, 149 );
            this.txtXMaxZone.Margin = new Padding( 0 );
            this.txtXMaxZone.Name = "txtXMaxZone";
            this.txtXMaxZone.TabIndex = 22;
            // 
            // txtYMinZone
            // 
            this.txtYMinZone.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.txtYMinZone.Location = new System.Drawing.Point( 284, 120 );
            this.txtYMinZone.Margin = new Padding( 0 );
            this.txtYMinZone.Name = "txtYMinZone";
            this.txtYMinZone.TabIndex = 20;
            // 
            // txtXMinZone
            // 
            this.txtXMinZone.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.txtXMinZone.Location = new System.Drawing.Point( 66, 120 );
            this.txtXMinZone.Margin = new Padding( 0 );
            this.txtXMinZone.Name = "txtXMinZone";
            this.txtXMinZone.TabIndex = 18;
            // 
            // txtVLine
            // 
            this.txtVLine.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.txtVLine.Location = new System.Drawing.Point( 284, 91 );
            this.txtVLine.Margin = new Padding( 0 );
            this.txtVLine.Name = "txtVLine";
            this.txtVLine.TabIndex = 16;
            // 
            // txtHLine
            // 
            this.txtHLine.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.txtHLine.Location = new System.Drawing.Point( 66, 91 );
            this.txtHLine.Margin = new Padding( 0 );
            this.txtHLine.Name = "txtHLine";
            this.txtHLine.TabIndex = 14;
            // 
            // txtMaxY
            // 
            this.txtMaxY.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.txtMaxY.Location = new System.Drawing.Point( 284, 62 );
            this.txtMaxY.Margin = new Padding( 0 );
            this.txtMaxY.Name = "txtMaxY";
            this.txtMaxY.TabIndex = 12;
            // 
            // txtMaxX
            // 
            this.txtMaxX.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.txtMaxX.Location = new System.Drawing.Point( 66, 62 );
            this.txtMaxX.Margin = new Padding( 0 );
            this.txtMaxX.Name = "txtMaxX";
            this.txtMaxX.TabIndex = 10;
            // 
            // txtMinY
            // 
            this.txtMinY.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.txtMinY.Location = new System.Drawing.Point( 284, 33 );
            this.txtMinY.Margin = new Padding( 0 );
            this.txtMinY.Name = "txtMinY";
            this.txtMinY.TabIndex = 8;
            // 
            // txtMinX
            // 
            this.txtMinX.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.txtMinX.Location = new System.Drawing.Point( 66, 33 );
            this.txtMinX.Margin = new Padding( 0 );
            this.txtMinX.Name = "txtMinX";
            this.txtMinX.TabIndex = 6;
            // 
            // lblPoints1
            // 
            this.lblPoints1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.lblPoints1.AutoSize = true;
            this.lblPoints1.Location = new System.Drawing.Point( 0, 0 );
            this.lblPoints1.Margin = new Padding( 0, 0, 3, 0 );
            this.lblPoints1.Name = "lblPoints1";
            this.lblPoints1.TabIndex = 1;
            this.lblPoints1.Text = "&Points 1:";
            this.lblPoints1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblMinX
            // 
            this.lblMinX.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.lblMinX.AutoSize = true;
            this.lblMinX.Location = new System.Drawing.Point( 0, 29 );
            this.lblMinX.Margin = new Padding( 0, 0, 3, 0 );
            this.lblMinX.Name = "lblMinX";
            this.lblMinX.TabIndex = 5;
            this.lblMinX.Text = "&Min x:";
            this.lblMinX.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblMaxX
            // 
            this.lblMaxX.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.lblMaxX.AutoSize = true;
            this.lblMaxX.Location = new System.Drawing.Point( 0, 58 );
            this.lblMaxX.Margin = new Padding( 0, 0, 3, 0 );
            this.lblMaxX.Name = "lblMaxX";
            this.lblMaxX.TabIndex = 9;
            this.lblMaxX.Text = "M&ax x:";
            this.lblMaxX.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblHLine
            // 
            this.lblHLine.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.lblHLine.AutoSize = true;
            this.lblHLine.Location = new System.Drawing.Point( 0, 87 );
            this.lblHLine.Margin = new Padding( 0, 0, 3, 0 );
            this.lblHLine.Name = "lblHLine";
            this.lblHLine.TabIndex = 13;
            this.lblHLine.Text = "&HLine:";
            this.lblHLine.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblXMinZone
            // 
            this.lblXMinZone.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.lblXMinZone.AutoSize = true;
            this.lblXMinZone.Location = new System.Drawing.Point( 0, 116 );
            this.lblXMinZone.Margin = new Padding( 0, 0, 3, 0 );
            this.lblXMinZone.Name = "lblXMinZone";
            this.lblXMinZone.TabIndex = 17;
            this.lblXMinZone.Text = "XM&in zone:";
            this.lblXMinZone.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblXMaxZone
            // 
            this.lblXMaxZone.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.lblXMaxZone.AutoSize = true;
            this.lblXMaxZone.Location = new System.Drawing.Point( 0, 145 );
            this.lblXMaxZone.Margin = new Padding( 0, 0, 3, 0 );
            this.lblXMaxZone.Name = "lblXMaxZone";
            this.lblXMaxZone.TabIndex = 21;
            this.lblXMaxZone.Text = "XMax &zone:";
            this.lblXMaxZone.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblColor1
            // 
            this.lblColor1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.lblColor1.AutoSize = true;
            this.lblColor1.Location = new System.Drawing.Point( 0, 174 );
            this.lblColor1.Margin = new Padding( 0, 0, 3, 0 );
            this.lblColor1.Name = "lblColor1";
            this.lblColor1.TabIndex = 25;
            this.lblColor1.Text = "&Color 1:";
            this.lblColor1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblVLine
            // 
            this.lblVLine.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.lblVLine.AutoSize = true;
            this.lblVLine.Location = new System.Drawing.Point( 221, 87 );
            this.lblVLine.Margin = new Padding( 10, 0, 0, 0 );
            this.lblVLine.Name = "lblVLine";
            this.lblVLine.TabIndex = 15;
            this.lblVLine.Text = "&VLine:";
            this.lblVLine.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblPoints2
            // 
            this.lblPoints2.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.lblPoints2.AutoSize = true;
            this.lblPoints2.Location = new System.Drawing.Point( 221, 0 );
            this.lblPoints2.Margin = new Padding( 10, 0, 0, 0 );
            this.lblPoints2.Name = "lblPoints2";
            this.lblPoints2.TabIndex = 3;
            this.lblPoints2.Text = "P&oints 2:";
            this.lblPoints2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblMinY
            // 
            this.lblMinY.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.lblMinY.AutoSize = true;
            this.lblMinY.Location = new System.Drawing.Point( 221, 29 );
            this.lblMinY.Margin = new Padding( 10, 0, 0, 0 );
            this.lblMinY.Name = "lblMinY";
            this.lblMinY.TabIndex = 7;
            this.lblMinY.Text = "Mi&n y:";
            this.lblMinY.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblMaxY
            // 
            this.lblMaxY.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.lblMaxY.AutoSize = true;
            this.lblMaxY.Location = new System.Drawing.Point( 221, 58 );
            this.lblMaxY.Margin = new Padding( 10, 0, 0, 0 );
            this.lblMaxY.Name = "lblMaxY";
            this.lblMaxY.TabIndex = 11;
            this.lblMaxY.Text = "Ma&x y:";
            this.lblMaxY.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblYMinZone
            // 
            this.lblYMinZone.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.lblYMinZone.AutoSize = true;
            this.lblYMinZone.Location = new System.Drawing.Point( 221, 116 );
            this.lblYMinZone.Margin = new Padding( 10, 0, 0, 0 );
            this.lblYMinZone.Name = "lblYMinZone";
            this.lblYMinZone.TabIndex = 19;
            this.lblYMinZone.Text = "&YMin zone:";
            this.lblYMinZone.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblYMaxZone
            // 
            this.lblYMaxZone.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.lblYMaxZone.AutoSize = true;
            this.lblYMaxZone.Location = new System.Drawing.Point( 221, 145 );
            this.lblYMaxZone.Margin = new Padding( 10, 0, 0, 0 );
            this.lblYMaxZone.Name = "lblYMaxZone";
            this.lblYMaxZone.TabIndex = 23;
            this.lblYMaxZone.Text = "YMax zon&e:";
            this.lblYMaxZone.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblColor2
            // 
            this.lblColor2.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.lblColor2.AutoSize = true;
            this.lblColor2.Location = new System.Drawing.Point( 221, 174 );
            this.lblColor2.Margin = new Padding( 10, 0, 0, 0 );
            this.lblColor2.Name = "lblColor2";
            this.lblColor2.TabIndex = 27;
            this.lblColor2.Text = "Colo&r 2:";
            this.lblColor2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // chkDrawSymbol
            // 
            this.chkDrawSymbol.Anchor = AnchorStyles.Left;
            this.chkDrawSymbol.AutoSize = true;
            this.chkDrawSymbol.Checked = true;
            this.chkDrawSymbol.CheckState = CheckState.Checked;
            this.chkDrawSymbol.Location = new System.Drawing.Point( 97, 6 );
            this.chkDrawSymbol.Margin = new Padding( 3, 0, 0, 0 );
            this.chkDrawSymbol.Name = "chkDrawSymbol";
            this.chkDrawSymbol.Padding = new Padding( 0, 0, 3, 0 );
            this.chkDrawSymbol.Size = new System.Drawing.Size( 115, 17 );
            this.chkDrawSymbol.TabIndex = 30;
            this.chkDrawSymbol.Text = "シンボルの描画(S)";
            this.chkDrawSymbol.UseVisualStyleBackColor = true;
            // 
            // chkTags
            // 
            this.chkTags.Anchor = AnchorStyles.Left;
            this.chkTags.AutoSize = true;
            this.chkTags.Location = new System.Drawing.Point( 3, 6 );
            this.chkTags.Margin = new Padding( 3, 0, 0, 0 );
            this.chkTags.Name = "chkTags";
            this.chkTags.Padding = new Padding( 0, 0, 3, 0 );
            this.chkTags.Size = new System.Drawing.Size( 53, 17 );
            this.chkTags.TabIndex = 29;
            this.chkTags.Text = "&Tags";
            this.chkTags.UseVisualStyleBackColor = true;
            // 
            // chkDrawLines
            // 
            this.chkDrawLines.Anchor = AnchorStyles.Left;
            this.chkDrawLines.AutoSize = true;
            this.chkDrawLines.Location = new System.Drawing.Point( 238, 6 );
            this.chkDrawLines.Margin = new Padding( 3, 0, 0, 0 );
            this.chkDrawLines.Name = "chkDrawLines";
            this.chkDrawLines.Padding = new Padding( 0, 0, 3, 0 );
            this.chkDrawLines.Size = new System.Drawing.Size( 78, 17 );
            this.chkDrawLines.TabIndex = 31;
            this.chkDrawLines.Text = "Draw &lines";
            this.chkDrawLines.UseVisualStyleBackColor = true;
            // 
            // chkDashLine
            // 
            this.chkDashLine.Anchor = AnchorStyles.Right;
            this.chkDashLine.AutoSize = true;
            this.chkDashLine.Location = new System.Drawing.Point( 351, 6 );
            this.chkDashLine.Margin = new Padding( 3, 0, 0, 0 );
            this.chkDashLine.Name = "chkDashLine";
            this.chkDashLine.Padding = new Padding( 0, 0, 3, 0 );
            this.chkDashLine.Size = new System.Drawing.Size( 73, 17 );
            this.chkDashLine.TabIndex = 32;
            this.chkDashLine.Text = "&Dask line";
            this.chkDashLine.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 7;
            this.tblMain.SetColumnSpan( this.tableLayoutPanel1, 4 );
            this.tableLayoutPanel1.ColumnStyles.Add( new ColumnStyle() );
            this.tableLayoutPanel1.ColumnStyles.Add( new ColumnStyle( SizeType.Percent, 33.33333F ) );
            this.tableLayoutPanel1.ColumnStyles.Add( new ColumnStyle() );
            this.tableLayoutPanel1.ColumnStyles.Add( new ColumnStyle( SizeType.Percent, 33.33333F ) );
            this.tableLayoutPanel1.ColumnStyles.Add( new ColumnStyle() );
            this.tableLayoutPanel1.ColumnStyles.Add( new ColumnStyle( SizeType.Percent, 33.33333F ) );
            this.tableLayoutPanel1.ColumnStyles.Add( new ColumnStyle() );
            this.tableLayoutPanel1.Controls.Add( this.chkTags, 0, 0 );
            this.tableLayoutPanel1.Controls.Add( this.chkDashLine, 6, 0 );
            this.tableLayoutPanel1.Controls.Add( this.chkDrawLines, 4, 0 );
            this.tableLayoutPanel1.Controls.Add( this.chkDrawSymbol, 2, 0 );
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point( 3, 217 );
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add( new RowStyle( SizeType.Absolute, 29F ) );
            this.tableLayoutPanel1.Size = new System.Drawing.Size( 424, 29 );
            this.tableLayoutPanel1.TabIndex = 29;
            // 
            // ScatterSparklineSettingForm
            // 
            this.Load += new System.EventHandler( this.ScatterSparklineSettingForm_Load );
            this.tblMain.ResumeLayout( false );
            this.tblMain.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout( false );
            this.tableLayoutPanel1.PerformLayout();
        }
    }
}
