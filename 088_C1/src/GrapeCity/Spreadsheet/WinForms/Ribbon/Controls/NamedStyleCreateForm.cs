/*
 * A modal dialog that creates, duplicates or edits a named cell style of the workbook reached
 * through the RalraNo passed to the constructor. OnLoad copies the chosen style, or the Normal
 * style when no name is given, into _styleFormat, picks the name to show, sets the six category
 * check boxes from the style and only then wires the change handlers. The Format button opens the
 * FormatCells dialog and merges its result into _styleFormat. OK checks that the name is unique,
 * syncs the Applyment flags with the check boxes and runs a CellStyleCommand through the undo
 * manager.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Resources;
using System.Text;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet.Commands;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon.Controls;
internal partial class NamedStyleCreateForm : Form
{
    /// <summary>
    /// Supplies the workbook, the undo manager and the message box caption used by this form.
    /// </summary>
    private RalraNo _spread;
    /// <summary>
    /// Null or empty means a new style is being created; after OK it holds the name that was
    /// applied, which StyleName exposes.
    /// </summary>
    private string _styleName = null;
    /// <summary>
    /// When true, the named style is the source for a copy, so OK always checks the name and passes
    /// no original name to the command.
    /// </summary>
    private bool _isDuplicated = false ;

    /// <summary>
    /// Callers read this after the dialog closes; only btnOk_Click changes it, so after Cancel it
    /// still returns the name passed in.
    /// </summary>
    public String StyleName => this._styleName;
    /// <summary>
    /// Calls AsWorkbook on every access, so the form has to be built with the three-argument
    /// constructor before OnLoad or any handler runs.
    /// </summary>
    private  IWorkbook Workbook => this._spread.AsWorkbook();
    /// <summary>
    /// These six texts hold the full description of each category, built by UpdateFormatText;
    /// UpdateCheckboxContent shows one only while its check box is checked.
    /// </summary>
    private string NumberFormatText { get; set; }
    private string AlignFormatText { get; set; }
    private string FontFormatText { get; set; }
    private string BorderFormatText { get; set; }
    private string FillFormatText { get; set; }
    private string ProtectFormatText { get; set; }

    /// <summary>
    /// Only builds the controls; the spread, style name and duplicate flag stay unset.
    /// </summary>
    public NamedStyleCreateForm ( )
    {
        InitializeComponent();
    }

    /// <summary>
    /// Chains to the parameterless constructor so the controls exist before the fields are stored;
    /// isDuplicated defaults to false, meaning edit or create.
    /// </summary>
    public NamedStyleCreateForm ( RalraNo spread, String styleName , Boolean isDuplicated = false) : this()
    {
        this._spread = spread;
        this._styleName = styleName;
        this._isDuplicated = isDuplicated;
    }

    protected override void OnLoad ( EventArgs e )
    {
        base.OnLoad(e);
        // Has to be set before GetNewStyleName and UpdateFormatText run below, since both read
        // localized strings through it.
        _rsManager = new ComponentResourceManager(typeof(NamedStyleCreateForm));

        // Loads the _str label fields that UpdateFormatText and UpdateCheckboxContent build their
        // text from, so it must come before those calls.
        this.InitResources();

        // The cast gives access to the Styles members GetStyle and GetStyleFormat used on the next
        // two lines.
        Workbook workbook = (Workbook)this.Workbook;
        IStyle style = String.IsNullOrEmpty(this._styleName) ? workbook.Styles.GetStyle(BuiltInStyle.Normal) : workbook.Styles.GetStyle(this._styleName, false);
        // This working format is what the Format dialog edits and what OK passes to the command.
        this._styleFormat = workbook.Styles.GetStyleFormat(style);
        String styleName = this._styleName;
        if ( String.IsNullOrEmpty(this._styleName) || this._isDuplicated )
        {
            // If it is in the process of creating a new style or duplicating an existing style, need to update the name in a friendly manner
            styleName = this.GetNewStyleName(this._styleName);
        }
        else
        {
            // Current style is not allowed to rename if it is a built-in style
            this.txtStyleName.Enabled = !style.BuiltIn;
        }
        // Setting Text here does not run TxtStyleName_TextChanged, because AttachEvents is called
        // only at the end of OnLoad.
        this.txtStyleName.Text = styleName;
        this.txtStyleName.Focus();
        // Selecting the whole name lets the user type over a generated name such as "Good 2" at
        // once.
        this.txtStyleName.SelectAll();
        // Builds all six texts before the check boxes are set, so UpdateCheckboxContent below has
        // them ready.
        this.UpdateFormatText(this._styleFormat);
        // These assignments raise no CheckedChanged handler yet, so the boxes take the style's
        // include flags without touching _styleFormat.
        this.chkNumber.Checked = style.IncludeNumber;
        this.chkAlignment.Checked = style.IncludeAlignment;
        this.chkFont.Checked = style.IncludeFont;
        this.chkBorder.Checked = style.IncludeBorder;
        this.chkFill.Checked = style.IncludePatterns;
        this.chkProtection.Checked = style.IncludeProtection;
        // With no argument it refreshes the text of all six check boxes.
        this.UpdateCheckboxContent();

        // Runs last and once per load; calling it again would subscribe every handler a second
        // time.
        this.AttachEvents();
    }

    private void btnOk_Click ( object sender, EventArgs e )
    {
        // Leading and trailing spaces are dropped, so "  Good " is applied and checked as "Good".
        String newName = this.txtStyleName.Text.Trim();
        // Editing a style without renaming it skips the lookup, since the style would find itself;
        // duplicating always looks it up because the copy needs a free name.
        if ( newName != this._styleName || this._isDuplicated )
        {
            if ( this.Workbook.Styles[newName] != null )
            {
                // The dialog stays open and focus returns to the name box so the user can pick
                // another name.
                MessageBox.Show(this._strMsgExitError, this._spread.MessageBoxCaption,MessageBoxButtons.OK, MessageBoxIcon.Warning);
                this.txtStyleName.Focus();
                return;
            }
        }
        // Brings the Applyment flags in line with the check boxes before the format goes to the
        // command; the command then gets null as the original name when duplicating, or
        // _styleName, which is also null when creating.
        this.CorrectApplyment(ref this._styleFormat);

        // If it's creating a style or duplicating a style, the original style name passed is null
        this._spread.UndoManager.Execute(new CellStyleCommand(this.Workbook, this._isDuplicated ? null : this._styleName, this._styleFormat, newName, this.GetIncludeStyle()));
        // Stored only after the command ran, so StyleName reports the new name to the caller.
        this._styleName = newName;

        // Close after setting DialogResult lets ShowDialog return OK to the caller.
        this.DialogResult = DialogResult.OK;
        this.Close();
    }

    private void btnCancel_Click ( object sender, EventArgs e )
    {
        this.DialogResult = DialogResult.Cancel;
        this.Close();
    }

    private void TxtStyleName_TextChanged ( object sender, EventArgs e )
    {
        // OK is enabled only while the trimmed name has at least one character; typing "   "
        // disables it.
        this.btnOk.Enabled = ( ( sender as TextBox )!.Text.Trim().Length > 0 );
    }

    private void BtnFormat_Click ( object sender, EventArgs e )
    {
        // The active cell of the active sheet supplies the value the FormatCells dialog gets as
        // its sample.
        var sheet = this.Workbook.ActiveSheet;
        ((Worksheet)sheet).View.GetActiveCell(out int row, out int col);
        object obj = sheet.GetValue(row, col);
        // Normalize is called on this local before it is handed to the dialog.
        StyleFormat styleFormat = this._styleFormat;
        styleFormat.Normalize();
        var owner = this.Owner;
        // The dialog opens on its Number tab.
        FarPoint.Win.Spread.FormatCells formatCells = new ( styleFormat, sheet, obj, FormatCells.FormatCellsTab.Number);
        formatCells.ShowNormalFont = false;
        formatCells.StartPosition = FormStartPosition.CenterParent;
        if ( formatCells.ShowDialog(this) == DialogResult.OK )
        {
            var format = formatCells.StyleFormat;
            // An empty result from the dialog leaves _styleFormat and the check boxes untouched.
            if ( !format.IsEmpty() )
            {
                // FormatModification holds the categories the user changed; they are OR-ed into
                // Applyment and used below to tick the matching boxes.
                var applyment = formatCells.FormatModification;
                // The fill starts from the current one and the dialog's fill is composited on top
                // only when it is non-empty; the combined fill then replaces format.Fill before
                // the general merge.
                var fill = _styleFormat.Fill;
                if ( !format.Fill.IsEmpty() )
                {
                    Styles.CompositeCfFill(ref fill, format.Fill);
                }
                format.Fill = fill;
                // Merges the dialog's format into the working format held by the form.
                Styles.Composite(ref this._styleFormat, ref format);
                this._styleFormat.Applyment |= applyment;
                // The texts are rebuilt first so the check box handlers fired below show the new
                // descriptions.
                this.UpdateFormatText(this._styleFormat);
                this.UpdateCheckboxContent();
                // Boxes are only ever ticked here, never cleared; each tick fires
                // Checkbox_CheckedChanged, which refreshes that box's text.
                if ( ( applyment & StyleFormatApplyment.NumberFormat ) != 0)
                {
                    this.chkNumber.Checked = true;
                }
                if ( ( applyment & StyleFormatApplyment.Alignment ) != 0 )
                {
                    this.chkAlignment.Checked = true;
                }
                if ( ( applyment & StyleFormatApplyment.Font ) != 0 )
                {
                    this.chkFont.Checked = true;
                }
                if ( ( applyment & StyleFormatApplyment.Border ) != 0 )
                {
                    this.chkBorder.Checked = true;
                }
                if ( ( applyment & StyleFormatApplyment.Fill ) != 0 )
                {
                    this.chkFill.Checked = true;
                }
                if ( ( applyment & StyleFormatApplyment.Protection ) != 0 )
                {
                    this.chkProtection.Checked = true;
                }
            }
        }
    }

    private void Checkbox_CheckedChanged ( object sender, EventArgs e )
    {
        // Only the alignment and protection boxes touch _styleFormat; the other four just have
        // their text refreshed.
        if ( sender == this.chkAlignment )
        {
            if(this.chkAlignment.Checked)
            {
                // When updating alignment content afterwards, this content will no longer be processed
                var alignment = this._styleFormat.Alignment;
                alignment.HAlignment = alignment.HAlignment;
                alignment.VAlignment = alignment.VAlignment;
                this._styleFormat.Alignment = alignment;
            }
        }
        else if ( sender == this.chkProtection)
        {
            // Unlike the alignment branch, this runs on both checking and unchecking, writing
            // Locked and FormulaHidden back through their setters.
            var protect = this._styleFormat.Protection;
            protect.Locked = protect.Locked;
            protect.FormulaHidden = protect.FormulaHidden;
            this._styleFormat.Protection = protect;
        }
        // Passing the sender limits the refresh to the box that changed.
        this.UpdateCheckboxContent(sender);
    }

    /// <summary>
    /// Each check box sets or clears its own flag and leaves any other bits of Applyment as they
    /// are; for example Font|Fill with Font unchecked and Number checked becomes NumberFormat|Fill.
    /// </summary>
    private void CorrectApplyment ( ref StyleFormat styleFormat )
    {
        var applyment = styleFormat.Applyment;

        if ( this.chkNumber.Checked )
        {
            applyment |= StyleFormatApplyment.NumberFormat;
        }
        else
        {
            applyment &= ~StyleFormatApplyment.NumberFormat;
        }
        if ( this.chkAlignment.Checked )
        {
            applyment |= StyleFormatApplyment.Alignment;
        }
        else
        {
            applyment &= ~StyleFormatApplyment.Alignment;
        }
        if ( this.chkFont.Checked )
        {
            applyment |= StyleFormatApplyment.Font;
        }
        else
        {
            applyment &= ~StyleFormatApplyment.Font;
        }
        if ( this.chkBorder.Checked )
        {
            applyment |= StyleFormatApplyment.Border;
        }
        else
        {
            applyment &= ~StyleFormatApplyment.Border;
        }
        if ( this.chkFill.Checked )
        {
            applyment |= StyleFormatApplyment.Fill;
        }
        else
        {
            applyment &= ~StyleFormatApplyment.Fill;
        }
        if ( this.chkProtection.Checked )
        {
            applyment |= StyleFormatApplyment.Protection;
        }
        else
        {
            applyment &= ~StyleFormatApplyment.Protection;
        }
        styleFormat.Applyment = applyment;
    }

    /// <summary>
    /// Maps the six boxes onto the command's own flag set, starting from None, so all unchecked
    /// yields None; the Fill box maps to Patterns.
    /// </summary>
    private CellStyleCommand.IncludeStyle GetIncludeStyle ( )
    {
        CellStyleCommand.IncludeStyle includeStyle = CellStyleCommand.IncludeStyle.None;
        if ( this.chkNumber.Checked)
        {
            includeStyle |= CellStyleCommand.IncludeStyle.Number;
        }
        if ( this.chkAlignment.Checked )
        {
            includeStyle |= CellStyleCommand.IncludeStyle.Alignment;
        }
        if ( this.chkFont.Checked )
        {
            includeStyle |= CellStyleCommand.IncludeStyle.Font;
        }
        if ( this.chkBorder.Checked )
        {
            includeStyle |= CellStyleCommand.IncludeStyle.Border;
        }
        if ( this.chkFill.Checked )
        {
            includeStyle |= CellStyleCommand.IncludeStyle.Patterns;
        }
        if ( this.chkProtection.Checked )
        {
            includeStyle |= CellStyleCommand.IncludeStyle.Protection;
        }
        return includeStyle;
    }

    private void UpdateFormatText ( StyleFormat styleFormat)
    {
        // An empty number format shows just the label; General shows the localized general word;
        // any other format shows its format code after the label.
        this.NumberFormatText = styleFormat.NumberFormat.IsEmpty() ? this._strNumberFormat : $"{this._strNumberFormat}{( styleFormat.NumberFormat.Equals(NumberFormat.General) ? this._strGeneral : styleFormat.NumberFormatCode )}";
        // Joins the horizontal part, ", ", the vertical part, and the shrink-to-fit part, which
        // carries its own leading ", " when present.
        this.AlignFormatText = $"{this._strAlignFormat}{$"{this.GetAlignmentSettingText(styleFormat.Alignment)}, {this.GetAlignmentSettingText(styleFormat.Alignment, false)}{this.GetAlignmentSettingText(styleFormat.Alignment, null)}"}";
        this.FontFormatText = styleFormat.Font.IsEmpty() ? this._strFontFormat : $"{this._strFontFormat}{this.GetFontSettingText(styleFormat.Font)}";
        this.BorderFormatText = styleFormat.Border.IsEmpty() ? this._strBorderFormat : $"{this._strBorderFormat}{this.GetBordersSettingText(styleFormat.Border)}";
        // A non-empty fill shows either the no-shading or the shaded word; colors are not listed.
        this.FillFormatText = styleFormat.Fill.IsEmpty() ? this._strFillFormat : $"{this._strFillFormat}{(styleFormat.Fill.IsNoFill() ? this._strNoShading : this._strShaded  )}";
        // Only Locked decides the text; FormulaHidden is not shown.
        this.ProtectFormatText = $"{this._strProtectFormat}{( styleFormat.Protection.Locked ? this._strLocked : this._strNoProtection )}";
    }


    /// <summary>
    /// With no argument every box is refreshed; with a check box only that one. A checked box shows
    /// its full text, an unchecked box just its label.
    /// </summary>
    private void UpdateCheckboxContent(Object @object = null!)
    {
        if ( @object == null || this.chkNumber == @object )
        {
            this.chkNumber.Text = this.chkNumber.Checked ? this.NumberFormatText : $"{this._strNumberFormat}";
        }
        if ( @object == null || this.chkAlignment == @object )
        {
            this.chkAlignment.Text = this.chkAlignment.Checked? this.AlignFormatText : $"{this._strAlignFormat}";
        }
        if ( @object == null || this.chkFont == @object )
        {
            this.chkFont.Text = this.chkFont.Checked ? this.FontFormatText : $"{this._strFontFormat} ";
        }
        if ( @object == null || this.chkBorder == @object )
        {
            this.chkBorder.Text = this.chkBorder.Checked ? this.BorderFormatText : $"{this._strBorderFormat}";
        }
        if ( @object == null || this.chkFill == @object )
        {
            this.chkFill.Text = this.chkFill.Checked ? this.FillFormatText : $"{this._strFillFormat}";
        }
        if ( @object == null || this.chkProtection == @object )
        {
            this.chkProtection.Text = this.chkProtection.Checked ? this.ProtectFormatText : $"{this._strProtectFormat}";
        }
    }

    /// <summary>
    /// A new style counts from 1 on the localized base name; a duplicate counts from 2 on the
    /// existing name. Duplicating "Good" while "Good 2" exists tries "Good 2", then returns "Good
    /// 3".
    /// </summary>
    private String GetNewStyleName ( String styleName )
    {
        int index = String.IsNullOrEmpty(styleName) ? 1 : 2;
        String baseStyleName = String.IsNullOrEmpty(styleName) ? this._rsManager.GetString("Ribbon_Style_Text") : styleName;
        do
        {
            styleName = baseStyleName + " " + index.ToString();
            index++;
        } while ( this.Workbook.Styles[styleName] != null);
        return styleName;
    }

    #region Resources
    /// <summary>
    /// Working copy of the style being edited, set in OnLoad and changed by the Format dialog and
    /// the check box handlers.
    /// </summary>
    private StyleFormat _styleFormat;
    /// <summary>
    /// Created in OnLoad; the text builders and GetNewStyleName read localized strings through it.
    /// </summary>
    private ComponentResourceManager _rsManager;
    /// <summary>
    /// These fields hold localized labels loaded once by InitResources and reused whenever texts
    /// are rebuilt.
    /// </summary>
    private String _strNumberFormat;
    private String _strAlignFormat;
    private String _strFontFormat ;
    private String _strBorderFormat ;
    private String _strFillFormat ;
    private String _strProtectFormat ;
    private String _strGeneral ;
    private String _strNoShading ;
    private String _strShaded ;
    private String _strLocked;
    private String _strNoProtection ;
    private String _strMsgExitError;

    private void InitResources ( )
    {
        ResourceManager rsManagerOfRibbon = RibbonBar.GetResourceManager();
        // A separate manager for the same resources is used for the labels loaded here.
        ComponentResourceManager componentResourceManager = new ( typeof(NamedStyleCreateForm));

        this._strMsgExitError = componentResourceManager.GetString("Ribbon_Home_NamedStyle_ExistMsg");

        // The form title uses the same key that GetNewStyleName uses as the base name for a new
        // style.
        this.Text = componentResourceManager.GetString("Ribbon_Style_Text");

        this._strNumberFormat = componentResourceManager.GetString("Ribbon_Home_NamedStyle_Number");
        this._strAlignFormat = componentResourceManager.GetString("Ribbon_Home_NamedStyle_Alignment");
        this._strFontFormat = componentResourceManager.GetString("Ribbon_Home_NamedStyle_Font");
        this._strBorderFormat = componentResourceManager.GetString("Ribbon_Home_NamedStyle_Border");
        this._strFillFormat = componentResourceManager.GetString("Ribbon_Home_NamedStyle_Fill");
        this._strProtectFormat = componentResourceManager.GetString("Ribbon_Home_NamedStyle_Protection");

        this._strGeneral = componentResourceManager.GetString("Ribbon_Home_NamedStyle_Alignment_General");
        this._strNoShading = componentResourceManager.GetString("Ribbon_Home_NamedStyle_NoShading");
        this._strShaded = componentResourceManager.GetString("Ribbon_Home_NamedStyle_Shaded");
        this._strLocked = componentResourceManager.GetString("Ribbon_DiagonalDown_Locked");
        this._strNoProtection = componentResourceManager.GetString("Ribbon_DiagonalDown_NoProtection");

        this.lblStyleName.Text = componentResourceManager.GetString("Ribbon_Home_NamedStyle_StyleName");
        this.btnFormat.Text = componentResourceManager.GetString("Ribbon_Home_Format_Text");
        // The heading depends only on whether a name was passed, so a duplicate, which has a name,
        // gets the editing heading.
        this.lblStyleInclude.Text = String.IsNullOrEmpty(this._styleName) ? componentResourceManager.GetString("Ribbon_Home_NamedStyle_StyleIncludesCreate") : componentResourceManager.GetString("Ribbon_Home_NamedStyle_StyleIncludes");
        this.btnOk.Text = componentResourceManager.GetString("Ribbon_Home_NamedStyle_Ok");
        this.btnCancel.Text = componentResourceManager.GetString("Ribbon_Home_NamedStyle_Cancel");
    }

    private void AttachEvents ( )
    {
        // Only these handlers are attached here; the OK and Cancel clicks are wired in
        // InitializeComponent.
        this.txtStyleName.TextChanged += this.TxtStyleName_TextChanged;
        this.btnFormat.Click += this.BtnFormat_Click;
        this.chkNumber.CheckedChanged += this.Checkbox_CheckedChanged;
        this.chkAlignment.CheckedChanged += this.Checkbox_CheckedChanged;
        this.chkFont.CheckedChanged += this.Checkbox_CheckedChanged;
        this.chkBorder.CheckedChanged += this.Checkbox_CheckedChanged;
        this.chkFill.CheckedChanged += this.Checkbox_CheckedChanged;
        this.chkProtection.CheckedChanged += this.Checkbox_CheckedChanged;
    }

    /// <summary>
    /// isHozAlign selects the part: true gives horizontal text, false gives vertical text with wrap
    /// and rotation notes, and null gives only the shrink-to-fit note.
    /// </summary>
    private String GetAlignmentSettingText ( Alignment alignment ,Boolean? isHozAlign = true )
    {
        StringBuilder result = new ();
        if( isHozAlign == true )
        {
            var hAlignment = alignment.HAlignment;
            switch ( hAlignment )
            {
                case HorizontalAlignment.Left:
                case HorizontalAlignment.Right:
                case HorizontalAlignment.Distributed:
                    if ( hAlignment == HorizontalAlignment.Left )
                    {
                        result.Append(this._rsManager.GetString("Ribbon_Home_NamedStyle_Alignment_Left"));
                    }
                    else if ( hAlignment == HorizontalAlignment.Right )
                    {
                        result.Append(this._rsManager.GetString("Ribbon_Home_NamedStyle_Alignment_Right"));
                    }
                    else
                    {
                        result.Append(this._rsManager.GetString("Ribbon_Home_NamedStyle_Alignment_Distributed"));
                    }
                    // Indent is shown for horizontal Left, Right or Distributed only when the text
                    // is not rotated; Indent 1 uses the single format, 2 and above the multi
                    // format with the count filled in.
                    if(alignment.Indent > 0 && alignment.TextRotation == 0)
                    {
                        result.Append($" ({string.Format( alignment.Indent > 1 ? this._rsManager.GetString("Ribbon_Home_NamedStyle_Alignment_MultiIndent") : this._rsManager.GetString("Ribbon_Home_NamedStyle_Alignment_SingleIndent"), alignment.Indent)})");
                    }
                    break;
                case HorizontalAlignment.Center:
                    result.Append(this._rsManager.GetString("Ribbon_Home_NamedStyle_Alignment_Center"));
                    break;
                case HorizontalAlignment.Fill:
                    result.Append(this._rsManager.GetString("Ribbon_Home_NamedStyle_Alignment_Fill"));
                    break;
                case HorizontalAlignment.Justify:
                    result.Append(this._rsManager.GetString("Ribbon_Home_NamedStyle_Alignment_Justify"));
                    break;
                case HorizontalAlignment.CenterAcrossSelection:
                    result.Append(this._rsManager.GetString("Ribbon_Home_NamedStyle_Alignment_CenterAcrossSelection"));
                    break;
                // Any horizontal value not listed above, such as General, is described as General.
                default:
                    result.Append(this._rsManager.GetString("Ribbon_Home_NamedStyle_Alignment_General"));
                    break;
            }

            // The horizontal part returns here and never includes the wrap, rotation or shrink
            // notes.
            return result.ToString();
        }
        else if( isHozAlign == false )
        {
            var vAlignment = alignment.VAlignment;
            switch ( vAlignment )
            {
                case VerticalAlignment.Top:
                case VerticalAlignment.Bottom:
                case VerticalAlignment.Distributed:
                    if ( vAlignment == VerticalAlignment.Top )
                    {
                        result.Append(this._rsManager.GetString("Ribbon_Home_NamedStyle_Alignment_Top"));
                    }
                    else if ( vAlignment == VerticalAlignment.Bottom )
                    {
                        result.Append(this._rsManager.GetString("Ribbon_Home_NamedStyle_Alignment_Bottom"));
                    }
                    else
                    {
                        result.Append(this._rsManager.GetString("Ribbon_Home_NamedStyle_Alignment_Distributed"));
                    }
                    // For Top, Bottom or Distributed, the indent is shown only when TextRotation
                    // is 255, the value this method treats as vertical text.
                    if ( alignment.Indent > 0 && alignment.TextRotation == 255)
                    {
                        result.Append($" ({string.Format( alignment.Indent > 1 ? this._rsManager.GetString("Ribbon_Home_NamedStyle_Alignment_MultiIndent") : this._rsManager.GetString("Ribbon_Home_NamedStyle_Alignment_SingleIndent"), alignment.Indent)})");
                    }
                    break;
                case VerticalAlignment.Justify:
                    result.Append(this._rsManager.GetString("Ribbon_Home_NamedStyle_Alignment_Justify"));
                    break;
                // Any vertical value not listed, including Center, is described as Center.
                default:
                    result.Append(this._rsManager.GetString("Ribbon_Home_NamedStyle_Alignment_Center"));
                    break;
            }
            result.Append($" {this._rsManager.GetString("Ribbon_Home_NamedStyle_Alignment_Aligned")}");
            if ( alignment.WrapText )
            {
                result.Append($" ({this._rsManager.GetString("Ribbon_Home_NamedStyle_Alignment_WrapText")})");
            }
            // Rotation 255 gets the vertical note, 90 the rotated-up note with 90 filled in, and
            // any other non-zero value the rotated-down note with its absolute value, so -45 gives
            // 45.
            if(alignment.TextRotation != 0 )
            {
                if(alignment.TextRotation == 255)
                {
                    result.Append($", {string.Format( this._rsManager.GetString("Ribbon_Home_NamedStyle_Alignment_RotatedVertical"))}");
                }
                else if( alignment.TextRotation == 90 )
                {
                    result.Append($", {string.Format( this._rsManager.GetString("Ribbon_Home_NamedStyle_Alignment_RotatedUp"), alignment.TextRotation)}");
                }
                else
                {
                    result.Append($", {string.Format( this._rsManager.GetString("Ribbon_Home_NamedStyle_Alignment_RotatedDown"), Math.Abs( alignment.TextRotation) )}");
                }
            }
        }
        else
        {
            // Adds nothing when ShrinkToFit is off, so the null part may be an empty string.
            if ( alignment.ShrinkToFit )
            {
                result.Append($", {this._rsManager.GetString("Ribbon_Home_NamedStyle_Alignment_ShrinkToFit")}");
            }
        }
        return result.ToString();
    }

    /// <summary>
    /// Builds name and size, then a combined bold/italic word after ", ", then underline,
    /// strikethrough and super or subscript words each after a space, then the color.
    /// </summary>
    private String GetFontSettingText( Font font )
    {
        StringBuilder result = new ();
        string separate = ", ";
        #region Name + Size
        // Name and size fall back to the Normal style's font when this font does not set them.
        result.Append($"{( font.IsSet(FontAttributes.Name) ? font.Name : this.Workbook.Styles[BuiltInStyle.Normal].Font.Name )}");
        result.Append($" { ( font.IsSet(FontAttributes.Size) ? font.Size : this.Workbook.Styles[BuiltInStyle.Normal].Font.Size ) }");
        #endregion
        #region Bold + Italic
        if( font.Italic || font.Bold )
        {
            result.Append(separate);
            // Bold and italic together map to one combined word rather than two.
            if ( font.Italic && font.Bold)
            {
                result.Append(this._rsManager.GetString("Ribbon_Home_NamedStyle_Alignment_FontStyle_BoldItalic"));
            }
            else if ( font.Italic )
            {
                result.Append(this._rsManager.GetString("Ribbon_Home_NamedStyle_Alignment_FontStyle_Italic"));
            }
            else
            {
                result.Append(this._rsManager.GetString("Ribbon_Home_NamedStyle_Alignment_FontStyle_Bold"));
            }
        }
        #endregion
        #region Underline
        if( font.Underline != UnderlineStyle.None )
        {
            result.Append(" ");
            if( font.Underline == UnderlineStyle.Single )
            {
                result.Append(this._rsManager.GetString("Ribbon_Home_NamedStyle_Alignment_FontStyle_Underline"));
            }
            else if ( font.Underline == UnderlineStyle.Double )
            {
                result.Append(this._rsManager.GetString("Ribbon_Home_NamedStyle_Alignment_FontStyle_UnderlineDouble"));
            }
            else if( font.Underline == UnderlineStyle.SingleAccounting )
            {
                result.Append(this._rsManager.GetString("Ribbon_Home_NamedStyle_Alignment_FontStyle_SingleAccounting"));
            }
            else
            {
                result.Append(this._rsManager.GetString("Ribbon_Home_NamedStyle_Alignment_FontStyle_DoubleAccounting"));
            }
        }
        #endregion
        #region Strikethrough
        if( font.Strikethrough )
        {
            result.Append($" { this._rsManager.GetString("Ribbon_Home_NamedStyle_Alignment_FontStyle_Strikethrough")}");
        }
        #endregion
        #region Superscript + Subscript
        if(font.VerticalAlign == VerticalTextAlignment.Superscript)
        {
            result.Append($" { this._rsManager.GetString("Ribbon_Home_NamedStyle_Alignment_FontStyle_Superscript")}");
        }
        else if ( font.VerticalAlign == VerticalTextAlignment.Subscript )
        {
            result.Append($" { this._rsManager.GetString("Ribbon_Home_NamedStyle_Alignment_FontStyle_Subscript")}");
        }
        #endregion
        #region Color
        var color = font.Color;
        // Automatic color adds nothing to the text.
        if(color.Type != ColorType.Auto )
        {
            if(color.Type == ColorType.ARGB || color.Type == ColorType.Index)
            {
                if(color.Type == ColorType.ARGB)
                {
                    result.Append($"{separate}{color.ToString()}");
                }
                else
                {
                    // Indexed colors are turned into a Color and its text has the square brackets
                    // removed.
                    result.Append($"{separate}{Color.FromIndexedColor(color.ToIndexedColor(), 0).ToString().Replace("[", "").Replace("]","")}");
                }
                if(color.Tint != 0)
                {
                    // The tint is rounded to two places and shown as a percent; 0.799 gives the
                    // lighter word with 80%, -0.25 the darker word with 25%.
                    double tintValue =Math.Round(color.Tint, 2);
                    if(tintValue> 0)
                    {
                        result.Append($"{separate}{this._rsManager.GetString("Dialog_Colors_Lighter")} {( tintValue * 100 )}%");
                    }
                    else
                    {
                        result.Append($"{separate}{this._rsManager.GetString("Dialog_Colors_Darker")} {( -tintValue * 100 )}%");
                    }
                }
            }
            else
            {
                // Any other color type is resolved to ARGB through the workbook's color manager
                // and shown as RGB(r, g, b) with spaces around it; no tint is added.
                var rgb = this.Workbook.WorkbookSet.ColorManager.ToArgbColor(this.Workbook, color);
                result.Append($" RGB({rgb.R}, {rgb.G}, {rgb.B}) ");
            }
        }
        #endregion
        return result.ToString();
    }

    private String GetBordersSettingText( Border border)
    {
        StringBuilder result = new ();
        // All four sides set to None and no diagonal yields the no-border text.
        if(border.Left.Style == BorderLineStyle.None && border.Right.Style == BorderLineStyle.None
            && border.Top.Style == BorderLineStyle.None && border.Bottom.Style == BorderLineStyle.None
            && ! border.DiagonalUp && ! border.DiagonalDown
        )
        {
            result.Append($"{this._rsManager.GetString("Ribbon_NoBorder_Text")}");
        }
        else if( ! border.IsEmpty() )
        {
            // Counts the sides and diagonals in use so the final word is singular for exactly one
            // and plural otherwise.
            int index = 0;
            StringBuilder temp = new ();
            #region left
            if ( border.Left.Style != BorderLineStyle.None )
            {
                temp.Append($" {this._rsManager.GetString("Ribbon_Left_Text")},");
                ++index;
            }
            #endregion
            #region right 
            if ( border.Right.Style != BorderLineStyle.None )
            {
                temp.Append($" {this._rsManager.GetString("Ribbon_Right_Text")},");
                ++index;
            }
            #endregion
            #region top 
            if ( border.Top.Style != BorderLineStyle.None )
            {
                temp.Append($" {this._rsManager.GetString("Ribbon_Top_Text")},");
                ++index;
            }
            #endregion
            #region bottom 
            if ( border.Bottom.Style != BorderLineStyle.None )
            {
                temp.Append($" {this._rsManager.GetString("Ribbon_Bottom_Text")},");
                ++index;
            }
            #endregion
            #region diagonalUp 
            if ( border.DiagonalUp )
            {
                temp.Append($" {this._rsManager.GetString("Ribbon_DiagonalUp_Text")},");
                ++index;
            }
            #endregion
            #region diagonalDown 
            if ( border.DiagonalDown )
            {
                temp.Append($" {this._rsManager.GetString("Ribbon_DiagonalDown_Text")},");
                ++index;
            }
            #endregion
            var str = temp.ToString();
            // Each item was appended with a trailing comma; removing the last character drops the
            // final one, so Left and Top give " Left, Top" followed by the plural word.
            if ( str.Length >0 && str.LastIndexOf(',') != -1)
            {
                str = str.Substring(0, str.Length -1);
            }
            result.Append(str);
            result.Append($" {(index == 1 ? this._rsManager.GetString("Ribbon_SingleBorder_Text") : this._rsManager.GetString("Ribbon_Borders_Text"))}");
        }
        else
        {
            // Reached when some line style is not None yet the border reports itself empty; it
            // falls back to the no-border text.
            result.Append($"{this._rsManager.GetString("Ribbon_NoBorder_Text")}");
        }
        return result.ToString ();
    }
    #endregion
}
