/*
 * Loads a GAUGEKPISPARKLINE call from the active cell into a dialog, lets the user edit it, and
 * gives each argument back as text for the rebuilt formula. The Load handler parses the cell's
 * formula and fills the controls. It also fills the fields that hold the label texts, label fonts
 * and colour ranges, and keeps each argument's original text in _paramStrings. The two buttons
 * open child dialogs that change those fields and set ModifyFlags bits. GetParameter then chooses,
 * for each argument index, either the value rebuilt from the controls or the text it kept,
 * depending on whether bit (1 << index) of ModifyFlags is set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using FarPoint;
using GrapeCity.Core;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.DataVisualization.Dialogs;

namespace GrapeCity.Spreadsheet.DataVisualization.Dialogs
{
    // inside the namespace: 154's GrapeCity.Spreadsheet.CalcEngine would hide the engine's (148) CalcEngine
    using CalcEngine = GrapeCity.CalcEngine;
    [EditorBrowsable( EditorBrowsableState.Never )]
    public partial class GaugeKPISparklineSettingForm : InputFormulaForm
    {
        /// <summary>
        /// Original argument text, indexed by argument position. Indices 0 to 13 hold single
        /// arguments, and index 14 holds every colour-range argument joined by commas. GetParameter
        /// returns this text for any argument whose ModifyFlags bit is clear.
        /// </summary>
        private string[] _paramStrings;
        /// <summary>
        /// Label fonts read from argument 9. They are passed to the label dialog and written back
        /// when that dialog sets bit 512.
        /// </summary>
        private GrapeCity.Spreadsheet.Font[] _labelFonts;
        /// <summary>
        /// Four label texts taken from arguments 5 to 8, in order. A missing argument leaves an
        /// empty string in its slot.
        /// </summary>
        private string[] _labelFontStrings;
        /// <summary>
        /// Colour ranges read from arguments 14 and later, or taken from the style dialog.
        /// GetParameter writes them back as argument 14.
        /// </summary>
        private VisualFunctions.GaugeKPISparklineFunction.ColorRange[] _valueRanges;

        /// <summary>
        /// Name of the sparkline function this dialog edits. It matches the prefix that the Load
        /// handler checks for.
        /// </summary>
        protected override string FunctionName
        {
            get
            {
                return "GAUGEKPISPARKLINE";
            }
        }
        /// <summary>
        /// Sets the argument limit and sizes _paramStrings to that limit before Load runs, because
        /// the Load handler loops over all MaxArgs indices.
        /// </summary>
        public GaugeKPISparklineSettingForm(FarPoint.Win.Spread.RalraNo spread)
            : base(spread)
        {
            this.MaxArgs = 255;
            _paramStrings = new string[MaxArgs];
            this.Load += new EventHandler(GaugeKPISparklineSettingForm_Load);
        }

        /// <summary>
        /// Builds the designer controls and hands the table panel back as the dialog's main
        /// content.
        /// </summary>
        protected override Control InitializeMainControl()
        {
            InitializeComponent();
            return this.tableLayoutPanel1;
        }

        /// <summary>
        /// Sets localized captions, control ranges and defaults first. Then, if the active cell
        /// holds this function, it overwrites those defaults with the parsed arguments.
        /// </summary>
        void GaugeKPISparklineSettingForm_Load(object sender, EventArgs e)
        {
            SetIsFormulaSparklineCheckBox( false, false, false );
            GrapeCity.Spreadsheet.Workbook book = (GrapeCity.Spreadsheet.Workbook)spread.AsWorkbook();
            GrapeCity.Spreadsheet.Worksheet sheet = book.ActiveSheet;
            btnLabelOpt.Click += btnLabelOption_Click;

            MultilingualResourcesManager rm = new MultilingualResourcesManager( typeof( GaugeKPISparklineSettingForm ) );
            this.Text = rm.GetString( "txtGaugeKPISparklineSetting" );
            this.lblTargetV.Text = rm.GetString( "txtTargetV" );
            this.lblCurrentV.Text = rm.GetString( "txtCurrentV" );
            this.lblMinV.Text = rm.GetString( "txtMinV" );
            this.lblMaxV.Text = rm.GetString( "txtMaxV" );
            this.lblShow.Text = rm.GetString( "txtShow" );
            this.cbShowLabel.Text = rm.GetString( "txtShowLabel" );
            this.btnLabelOpt.Text = rm.GetString( "txtLabelOption" );
            this.lblGraphType.Text = rm.GetString( "txtGraphType" );
            this.lblMinA.Text = rm.GetString( "txtMinA" );
            this.lblMaxA.Text = rm.GetString( "txtMaxA" );
            this.lblRadiusRatio.Text = rm.GetString( "txtRadiusRatio" );
            this.lblStyle.Text = rm.GetString( "txtStyle" );
            this.lblValue.Text = rm.GetString( "txtValue" );
            this.btnColorRanges.Text = rm.GetString( "txtColorRanges" );

            // The radius ratio is edited as a whole percentage from 0 to 100. The formula stores
            // it as a fraction, so 75 here means 0.75.
            this.nuRadiusRatio.MinimumValue = 0;
            this.nuRadiusRatio.MaximumValue = 100;
            this.nuRadiusRatio.Increment = 1;
            this.nuRadiusRatio.DecimalPlaces = 0;

            this.nuMinA.Minimum = -180;
            this.nuMinA.Maximum = 180;
            this.nuMaxA.Minimum = -180;
            this.nuMaxA.Maximum = 180;
            this.nuMaxA.Value = 90;
            this.nuMinA.Value = -90;

            // The item order sets the style code: circle is 0, vertical bar is 1 and horizontal
            // bar is 2. Argument 13 and GetParameter both use this index.
            this.cbGraphType.Items.AddRange( new object[] { 
                rm.GetString( "txtCircle" ), 
                rm.GetString( "txtVerticalBar" ), 
                rm.GetString( "txtHorizontalBar" ) } );
            this.cbGraphType.DropDownStyle = ComboBoxStyle.DropDownList;
            // The handler is attached before SelectedIndex is set. Setting the index therefore
            // runs it once, and that first run lays out the angle and radius rows for the circle
            // style.
            this.cbGraphType.SelectedIndexChanged += new EventHandler( cbGraphType_SelectedIndexChanged );
            this.cbGraphType.SelectedIndex = 0;
            this.cbShowLabel.Checked = true;
            // Nested arguments are evaluated with the active cell as the calculation context.
            // ExitContext in the finally block restores that context even if parsing or evaluation
            // throws.
            var context = book.WorkbookSet.CalculationEngine.EvaluationContext;
            var range = sheet.ActiveCell;
            if ( range != null )
            {   
                int row, col;
                sheet.View.GetActiveCell( out row, out col );
                context.EnterContext( sheet, row, col );
                try
                {
                    // The same notation flag drives reading, parsing and unparsing. Argument text
                    // therefore comes back in the sheet's own A1 or R1C1 style.
                    bool UseA1ReferentStyle = spread.ActiveSheet.ReferenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.A1;
                    string formula = UseA1ReferentStyle ? range.Formula : range.FormulaR1C1;
                    _labelFontStrings = new string[4];
                    // The prefix match is exact. A cell holding any other formula keeps the
                    // defaults set above and only becomes the target cell.
                    if ( formula.StartsWith( "GAUGEKPISPARKLINE(" ) )
                    {
                        var formulaRoot = sheet.ParseFormula( formula, row, col, UseA1ReferentStyle, false );
                        // If parsing gives no root, the count is 0, so every index takes the
                        // absent-argument path below.
                        int paramCount = ( formulaRoot == null ) ? 0 : formulaRoot.NodeCount;
                        var parameter = "";
                        CalcEngine.Expression parameterNode = null;
                        CalcEngine.IValue iValue = null;
                        bool isError;
                        CalcEngine.IValuesArray arr;

                        var valueRanges = new List<VisualFunctions.GaugeKPISparklineFunction.ColorRange>();
                        var valueRanges_paraStr = new List<string>();
                        // Each index up to MaxArgs is visited. Indices past the real argument
                        // count act as error values with empty text, so their cases apply the
                        // defaults again.
                        for ( int index = 0; index < MaxArgs; index++ )
                        {
                            if ( index < paramCount )
                            {
                                parameterNode = formulaRoot.GetNode( index );
                                parameter = sheet.UnparseFormula( parameterNode, row, col, UseA1ReferentStyle );
                                // Indices 0 to 13 each keep their own text. Any later argument is
                                // a colour range and is collected for joining into slot 14.
                                if ( index < 14 )
                                    _paramStrings[index] = parameter;
                                else
                                {
                                    valueRanges_paraStr.Add( parameter );
                                }
                                // The font array (index 9) and the colour ranges keep their
                                // array or reference (read by ToFontArray / CreateColorRange); the
                                // other arguments are read as values and fall back to defaults on errors.
                                sheet.Evaluate( row, col, parameterNode, out iValue, preferRawValue: index == 9 || index >= 14 );
                                isError = iValue.ValueType == CalcEngine.ValueType.Error;
                            }
                            else
                            {
                                parameter = string.Empty;
                                isError = true;
                                iValue = null;
                            }

                            switch ( index )
                            {
                                case 0:
                                    this.mtbTargetV.Text = parameter;
                                    break;
                                case 1:
                                    this.mtbCurrentV.Text = parameter;
                                    break;
                                case 2:
                                    this.mtbMinV.Text = parameter;
                                    break;
                                case 3:
                                    this.mtbMaxV.Text = parameter;
                                    break;
                                case 4:
                                    if ( !isError )
                                        cbShowLabel.Checked = iValue.GetLogical( context, true );
                                    break;
                                case 5:
                                    _labelFontStrings[0] = parameter;
                                    break;
                                case 6:
                                    _labelFontStrings[1] = parameter;
                                    break;
                                case 7:
                                    _labelFontStrings[2] = parameter;
                                    break;
                                case 8:
                                    _labelFontStrings[3] = parameter;
                                    break;
                                case 9:
                                    if ( !isError )
                                    {
                                        arr = iValue.GetValuesArray();
                                        if ( arr != null )
                                            _labelFonts = VisualFunctions.SparklineFunction.ToFontArray( context, iValue );
                                    }
                                    break;
                                case 10:
                                    if ( !isError && iValue.ValueType == CalcEngine.ValueType.Number )
                                    {
                                        // Truncates the number and reduces it modulo 360, then
                                        // folds it into the range -180 to 180. For example, 270
                                        // gives -90, -200 gives 160, and 45.7 gives 45.
                                        int val = (int)( iValue.GetNumber( context, true ) % 360 );
                                        if ( val <= 180 && val >= -180 )
                                            this.nuMinA.Value = val;
                                        else
                                            this.nuMinA.Value = val > 180 ? val - 360 : val + 360;
                                    }
                                    else
                                        this.nuMinA.Value = -90;
                                    break;
                                case 11:
                                    if ( !isError && iValue.ValueType == CalcEngine.ValueType.Number )
                                    {
                                        int val = (int)( iValue.GetNumber( context, true ) % 360 );
                                        if ( val <= 180 && val >= -180 )
                                            this.nuMaxA.Value = val;
                                        else
                                            this.nuMaxA.Value = val > 180 ? val - 360 : val + 360;
                                    }
                                    else
                                        this.nuMaxA.Value = 90;
                                    break;
                                case 12:
                                    if ( !isError && iValue.ValueType == CalcEngine.ValueType.Number )
                                    {
                                        double val_rr = iValue.GetNumber( context, true );
                                        // A fraction from 0 to 1 becomes a percentage, so 0.35
                                        // gives 35. A value outside that range, like 1.5, or a
                                        // non-number resets it to 0.
                                        if ( val_rr <= 1 && val_rr >= 0 )
                                            this.nuRadiusRatio.Value = Convert.ToDecimal( val_rr * 100 );
                                        else
                                            this.nuRadiusRatio.Value = 0;
                                    }
                                    else
                                        this.nuRadiusRatio.Value = 0;
                                    break;
                                case 13:
                                    if ( !isError && iValue.ValueType == CalcEngine.ValueType.Number )
                                    {
                                        int style = (int)iValue.GetNumber( context, true );
                                        // Only codes 0, 1 and 2 match an item in the combo box.
                                        // Any other number, or a non-number, selects the circle
                                        // style.
                                        if ( style > -1 && style < 3 )
                                            cbGraphType.SelectedIndex = style;
                                        else
                                            cbGraphType.SelectedIndex = 0;
                                    }
                                    else
                                        cbGraphType.SelectedIndex = 0;
                                    break;

                                default:
                                    if ( index >= 14 )
                                        if ( iValue != null )
                                        {
                                            // A range whose values are not numbers is dropped. The
                                            // others are copied into new ColorRange entries.
                                            var oneValueRange = VisualFunctions.GaugeKPISparklineFunction.CreateColorRange( context, iValue );
                                            if ( !oneValueRange.IsNotANumber() )
                                                valueRanges.Add( new VisualFunctions.GaugeKPISparklineFunction.ColorRange( oneValueRange.Start, oneValueRange.End, oneValueRange.Color ) );
                                        }
                                    break;
                            }
                        }
                        this._valueRanges = valueRanges.ToArray();
                        // Joining the range texts with commas lets the unmodified case write them
                        // all back as one string in argument position 14.
                        if ( valueRanges_paraStr.Count > 0 )
                            _paramStrings[14] = string.Join( ",", valueRanges_paraStr.ToArray() );
                    }
                }
                finally
                {
                    context.ExitContext();
                }
                // The target cell is the active cell whether or not it held this function.
                this.TargetCell = new CellReference( row, col );
            }
            // The label option button is usable only while labels are shown. The click handler
            // keeps the two in step after this.
            this.btnLabelOpt.Enabled = cbShowLabel.Checked;
            cbShowLabel.Click += ( o, arg ) => this.btnLabelOpt.Enabled = cbShowLabel.Checked;
            // The arguments are in parameter-index order from 0 to 13. The nulls fill positions 5
            // to 9, whose values come from the label dialog rather than from a control here.
            AttachValueChangedEvent( this.mtbTargetV, this.mtbCurrentV, this.mtbMinV, this.mtbMaxV, cbShowLabel,
                null, null, null, null, null, this.nuMinA, this.nuMaxA, this.nuRadiusRatio, this.cbGraphType );
        }

        /// <summary>
        /// Only the circle style (index 0) uses the angle and radius rows, 5 and 6. Other styles
        /// hide them by setting their height to 0.
        /// </summary>
        void cbGraphType_SelectedIndexChanged( object sender, EventArgs e )
        {
            if ( cbGraphType.SelectedIndex == 0 )
            {
                lblMinA.Visible = true;
                lblMaxA.Visible = true;
                lblRadiusRatio.Visible = true;
                nuMaxA.Visible = true;
                nuMinA.Visible = true;
                nuRadiusRatio.Visible = true;
                // The height checks keep the form from growing or shrinking twice. With the
                // designer's 29-pixel rows, a switch away from circle removes 58 pixels, and a
                // switch back adds 58 only if row 5 was collapsed.
                if ( tableLayoutPanel1.RowStyles[5].Height == 0 )
                    Height += (int)( 2 * tableLayoutPanel1.RowStyles[1].Height );
                tableLayoutPanel1.RowStyles[5].Height = tableLayoutPanel1.RowStyles[1].Height;
                tableLayoutPanel1.RowStyles[6].Height = tableLayoutPanel1.RowStyles[1].Height;
            }
            else
            {
                lblMinA.Visible = false;
                lblMaxA.Visible = false;
                lblRadiusRatio.Visible = false;
                nuMaxA.Visible = false;
                nuMinA.Visible = false;
                nuRadiusRatio.Visible = false;
                if ( tableLayoutPanel1.RowStyles[6].Height > 0 )
                    Height -= (int)( 2 * tableLayoutPanel1.RowStyles[1].Height );
                tableLayoutPanel1.RowStyles[5].Height = 0;
                tableLayoutPanel1.RowStyles[6].Height = 0;
            }
        }

        /// <summary>
        /// Hides this dialog and opens the label dialog without blocking, owned by the spread's
        /// top-level window. The FormClosed handler applies the result and shows this dialog again.
        /// </summary>
        void btnLabelOption_Click( object sender, EventArgs e )
        {
            var lblOption = new GaugeKPISparklineLabelSettingForm( spread, this._labelFontStrings, this._labelFonts );
            this.Hide();
            lblOption.Show( (IWin32Window)spread.TopLevelControl );
            lblOption.FormClosed += lblOption_FormClosed;
        }

        /// <summary>
        /// Each flag bit matches an argument index: 32 is argument 5, 64 through 256 are arguments
        /// 6 to 8, and 512 is the font array, argument 9. All changed bits are merged into
        /// ModifyFlags so GetParameter rebuilds those arguments.
        /// </summary>
        void lblOption_FormClosed( object sender, FormClosedEventArgs e )
        {
            var lblOption = (GaugeKPISparklineLabelSettingForm)sender;
            if ( lblOption.DialogResult == DialogResult.OK )
            {
                if ( ( lblOption.ChangedFlags & 32 ) != 0 )
                    this._labelFontStrings[0] = lblOption.Labels[0];
                if ( ( lblOption.ChangedFlags & 64 ) != 0 )
                    this._labelFontStrings[1] = lblOption.Labels[1];
                if ( ( lblOption.ChangedFlags & 128 ) != 0 )
                    this._labelFontStrings[2] = lblOption.Labels[2];
                if ( ( lblOption.ChangedFlags & 256 ) != 0 )
                    this._labelFontStrings[3] = lblOption.Labels[3];
                if ( ( lblOption.ChangedFlags & 512 ) != 0 )
                    this._labelFonts = lblOption.Fonts;
                this.ModifyFlags |= lblOption.ChangedFlags;
            }
            // Runs on every close, including cancel, so the hidden dialog always comes back.
            this.Show();
        }

        /// <summary>
        /// Returns the text for one argument position and reports whether it has any. An empty
        /// result returns false.
        /// </summary>
        protected override bool GetParameter( int index, out string param )
        {
            param = string.Empty;
            // Bit (1 << index) marks an argument as edited. For example, index 10 checks 1024.
            // When the bit is clear, the text read at load is returned unchanged.
            if ( ( this.ModifyFlags & ( 1 << index ) ) != 0 )
            {
                switch ( index )
                {
                    case 0:
                        param = GetRangeAsText( this.mtbTargetV );
                        break;
                    case 1:
                        param = GetRangeAsText( this.mtbCurrentV );
                        break;
                    case 2:
                        param = GetRangeAsText( this.mtbMinV );
                        break;
                    case 3:
                        param = GetRangeAsText( this.mtbMaxV );
                        break;
                    case 4:
                        param = cbShowLabel.Checked ? "true" : "false";
                        break;
                    case 5:
                        param = _labelFontStrings[0];
                        break;
                    case 6:
                        param = _labelFontStrings[1];
                        break;
                    case 7:
                        param = _labelFontStrings[2];
                        break;
                    case 8:
                        param = _labelFontStrings[3];
                        break;

                    case 9:
                        // When labels are off, the font array is left empty and is reported as
                        // absent.
                        if(!cbShowLabel.Checked)
                            break;
                        string[] parameters = new string[4];
                        // Each font becomes a quoted "style weight size name" string. For example,
                        // a bold 14-point Arial font gives "normal bold 14 Arial", and the four
                        // strings are wrapped as an array constant in braces.
                        var template1 = "\"{0} {1} {2} {3}\"";
                        for(int index1 = 0; index1 < 4; index1++)
                        {
                            GrapeCity.Spreadsheet.Font font = this._labelFonts[index1];
                            // An empty font slot uses that slot's fixed default, Calibri at sizes
                            // 16, 22, 12 and 12 for slots 0 to 3.
                            if(font.IsEmpty())
                            {
                                switch(index1)
                                {
                                    case 0:
                                        parameters[0] = string.Format(template1, "normal", "normal", 16, "Calibri");
                                        break;
                                    case 1:
                                        parameters[1] = string.Format(template1, "normal", "normal", 22, "Calibri");
                                        break;
                                    case 2:
                                        parameters[2] = string.Format(template1, "normal", "normal", 12, "Calibri");
                                        break;
                                    default:
                                        parameters[3] = string.Format(template1, "normal", "normal", 12, "Calibri");
                                        break;
                                }
                                continue;
                            }
                            parameters[index1] = string.Format( template1, font.Italic ? "italic" : "normal", font.Bold ? "bold" : "normal", font.Size, font.Name );
                        }
                        param = "{" + string.Join( ",", parameters ) +"}";
                        break;
                    case 10:
                        param = nuMinA.Value.ToString();
                        break;
                    case 11:
                        param = nuMaxA.Value.ToString();
                        break;
                    case 12:
                        // Converts the percentage back to a fraction, so 35 gives 0.35. Invariant
                        // culture keeps the decimal point a period.
                        param = ( nuRadiusRatio.Value / 100 ).ToString( System.Globalization.CultureInfo.InvariantCulture );
                        break;
                    case 13:
                        // The selected index is the style code, as set up in the Load handler.
                        param = cbGraphType.SelectedIndex.ToString();
                        break;

                    // Each range becomes an array constant: {start,end}, or {start,end,color} when
                    // it has a non-default colour. The ranges are joined with commas into one
                    // argument string.
                    case 14:
                        string[] valueRangeStrs = new string[_valueRanges.Length];
                        for ( int i = 0; i < _valueRanges.Length; i++ )
                        {
                            var range1 = _valueRanges[i];
                            if ( range1.Color.IsDefault() )
                                valueRangeStrs[i] = "{" + string.Format( "{0},{1}", range1.Start, range1.End ) + "}";
                            else
                                valueRangeStrs[i] = "{" + string.Format( "{0},{1},{2}", range1.Start, range1.End,
                                ColorConvertBack( spread.AsWorkbook(), spread.AsWorkbook().WorkbookSet.ColorManager.ToArgbColor( spread.AsWorkbook(), range1.Color ) ) ) + "}";
                        }
                        param = string.Join( ",", valueRangeStrs );
                        break;
                }
            }
            else
                param = _paramStrings[index];
            return !string.IsNullOrEmpty( param );

        }

        /// <summary>
        /// Shared by the Value, Show and Style headings. It draws a gray rule from 5 pixels after
        /// the heading text to the label's right edge, at the label's vertical middle.
        /// </summary>
        private void lblValue_Paint( object sender, PaintEventArgs e )
        {
            Label l0 = sender as Label;
            Graphics g = e.Graphics;
            SizeF x = g.MeasureString( l0.Text, l0.Font );
            float left = l0.Padding.Left;
            left += x.Width + 5;
            float top = l0.Height / 2 + l0.Padding.Top;
            g.DrawLine( Pens.Gray, new PointF( left, top ), new PointF( l0.Width - 1, top ) );
        }
        /// <summary>
        /// With no ranges yet, it seeds the style dialog with one range. That range runs from the
        /// min to the max value, read from the first cell each text box refers to, and a missing or
        /// non-numeric cell counts as 0.
        /// </summary>
        private void btnColorRanges_Click( object sender, EventArgs e )
        {
            GaugeKPISparklineStyleSettingForm style;
            if (this._valueRanges == null || this._valueRanges.Length == 0)
            {
                GrapeCity.Spreadsheet.Workbook book = (GrapeCity.Spreadsheet.Workbook)spread.AsWorkbook();
                GrapeCity.Spreadsheet.Worksheet sheet = book.ActiveSheet;
                var context = book.WorkbookSet.CalculationEngine.EvaluationContext;               
                var cell = CalcEngine.CellValue.Invalid;
                var refs = GetReferences( context, this.mtbMinV.Text );
                double minV = 0; double maxV = 0;
                if(refs.Length != 0)
                {
                    sheet.GetValue( context, refs[0].Row, refs[0].Column, ref cell );
                    if(cell.Type2 == CalcEngine.ValueType.Number)
                        minV = cell.GetNumber( context );
                }

                refs = GetReferences( context, this.mtbMaxV.Text );
                if(refs.Length != 0)
                {
                    sheet.GetValue( context, refs[0].Row, refs[0].Column, ref cell );
                    if(cell.Type2 == CalcEngine.ValueType.Number)
                        maxV = cell.GetNumber( context );
                }

                var valueRange = new VisualFunctions.GaugeKPISparklineFunction.ColorRange(
                    minV, maxV, SchemeColor.CreatePresetColor( 95 ));
                style = new GaugeKPISparklineStyleSettingForm(spread,new VisualFunctions.GaugeKPISparklineFunction.ColorRange[] { valueRange });
            }
            else
                style = new GaugeKPISparklineStyleSettingForm(spread,this._valueRanges.ToArray());

            // The dialog is modal. Ranges are replaced, and bit 16384 (1 << 14, argument 14) is
            // set, only when the user confirms and the dialog reports a change.
            if ( style.ShowDialog() == DialogResult.OK )
            {
                if ( style.IsDirty )
                {
                    this._valueRanges = style.GaugeColorRange;
                    ModifyFlags |= 16384;
                }
            }
        }
    }
}
