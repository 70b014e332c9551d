using System;
using System.Globalization;
using System.Windows.Forms;
using GrapeCity.Spreadsheet;
using FarPoint.Win.Spread.Dialogs;

namespace FarPoint.Win.Spread
{
    using SCAlignment = GrapeCity.Spreadsheet.Alignment;
    using SCBorder = GrapeCity.Spreadsheet.Border;
    using SCColor = GrapeCity.Spreadsheet.Color;
    using SCFont = GrapeCity.Spreadsheet.Font;
    using SCHorizontalAlignment = GrapeCity.Spreadsheet.HorizontalAlignment;
    using SCVerticalAlignment = GrapeCity.Spreadsheet.VerticalAlignment;

    /// <summary>
    /// The Format Cells dialog over a style format: a page each for the number format (with the given value shown
    /// in it), the alignment, the font and the outline border. After OK, StyleFormat holds only the parts the user
    /// changed and FormatModification names them.
    /// </summary>
    public class FormatCells : DialogForm
    {
        /// <summary>The dialog's pages; the ribbon's Number, Alignment and Font groups open the page of their name.</summary>
        public enum FormatCellsTab
        {
            Number,
            Alignment,
            Font,
            Border,
        }

        private readonly StyleFormat original;
        private readonly IWorksheet sheet;
        private readonly object value;
        private readonly TabControl tabs = new TabControl { Width = 360, Height = 260 };
        private readonly TextBox formatCode = new TextBox { Width = 200 };
        private readonly Label sample = new Label { AutoSize = true };
        private readonly ComboBox horizontal = List(typeof(SCHorizontalAlignment));
        private readonly ComboBox vertical = List(typeof(SCVerticalAlignment));
        private readonly NumericUpDown indent = new NumericUpDown { Maximum = 250 };
        private readonly NumericUpDown rotation = new NumericUpDown { Minimum = -90, Maximum = 90 };
        private readonly CheckBox wrapText = new CheckBox { Text = "WrapText", AutoSize = true };
        private readonly CheckBox shrinkToFit = new CheckBox { Text = "ShrinkToFit", AutoSize = true };
        private readonly TextBox fontName = new TextBox { Width = 200 };
        private readonly NumericUpDown fontSize = new NumericUpDown { Minimum = 1, Maximum = 409, DecimalPlaces = 1 };
        private readonly CheckBox bold = new CheckBox { Text = "Bold", AutoSize = true };
        private readonly CheckBox italic = new CheckBox { Text = "Italic", AutoSize = true };
        private readonly CheckBox strikethrough = new CheckBox { Text = "Strikethrough", AutoSize = true };
        private readonly CheckBox normalFont = new CheckBox { Text = "NormalFont", AutoSize = true };
        private readonly ComboBox lineStyle = List(typeof(BorderLineStyle));
        private readonly CheckBox left = new CheckBox { Text = "Left", AutoSize = true };
        private readonly CheckBox top = new CheckBox { Text = "Top", AutoSize = true };
        private readonly CheckBox right = new CheckBox { Text = "Right", AutoSize = true };
        private readonly CheckBox bottom = new CheckBox { Text = "Bottom", AutoSize = true };
        private bool borderChanged;

        public FormatCells(StyleFormat styleFormat, IWorksheet sheet, object value, FormatCellsTab tab) : base("FormatCells")
        {
            original = styleFormat;
            this.sheet = sheet;
            this.value = value;
            AddField(null, tabs);
            AddPage(FormatCellsTab.Number, new Control[] { formatCode, sample });
            AddPage(FormatCellsTab.Alignment, new Control[] { horizontal, vertical, indent, rotation, wrapText, shrinkToFit });
            AddPage(FormatCellsTab.Font, new Control[] { fontName, fontSize, bold, italic, strikethrough, normalFont });
            AddPage(FormatCellsTab.Border, new Control[] { lineStyle, left, top, right, bottom });
            tabs.SelectedIndex = (int)tab;

            formatCode.Text = styleFormat.NumberFormat.FormatCode;
            SCAlignment alignment = styleFormat.Alignment;
            horizontal.SelectedItem = alignment.HAlignment;
            vertical.SelectedItem = alignment.VAlignment;
            indent.Value = Math.Min(indent.Maximum, Math.Max(0, alignment.Indent));
            rotation.Value = Math.Min(rotation.Maximum, Math.Max(rotation.Minimum, alignment.TextRotation));
            wrapText.Checked = alignment.WrapText;
            shrinkToFit.Checked = alignment.ShrinkToFit;
            ShowFont(styleFormat.Font);
            SCBorder border = styleFormat.Border;
            lineStyle.SelectedItem = BorderLineStyle.Thin;
            left.Checked = Drawn(border.Left);
            top.Checked = Drawn(border.Top);
            right.Checked = Drawn(border.Right);
            bottom.Checked = Drawn(border.Bottom);
            foreach (var box in new[] { left, top, right, bottom })
                box.CheckedChanged += (s, e) => borderChanged = true;
            lineStyle.SelectedIndexChanged += (s, e) => borderChanged = true;
            formatCode.TextChanged += (s, e) => ShowSample();
            normalFont.CheckedChanged += (s, e) =>
            {
                if (normalFont.Checked && sheet != null)
                    ShowFont(((Workbook)sheet.Workbook).Styles.NormalStyle.Font);
            };
            ShowSample();
            StyleFormat = StyleFormat.Empty;
        }

        /// <summary>Whether the Font page offers the box that brings back the Normal style's font.</summary>
        public bool ShowNormalFont
        {
            get { return normalFont.Visible; }
            set { normalFont.Visible = value; }
        }

        /// <summary>After OK: the parts the user changed (empty when none).</summary>
        public StyleFormat StyleFormat { get; private set; }

        /// <summary>After OK: the parts of StyleFormat that were changed.</summary>
        public StyleFormatApplyment FormatModification { get; private set; }

        protected override bool Apply()
        {
            StyleFormat result = StyleFormat.Empty;
            StyleFormatApplyment changed = StyleFormatApplyment.None;
            if (formatCode.Text != original.NumberFormat.FormatCode)
            {
                result.NumberFormatCode = formatCode.Text;
                changed |= StyleFormatApplyment.NumberFormat;
            }
            SCAlignment a = original.Alignment;
            if (!Equals(horizontal.SelectedItem, a.HAlignment) || !Equals(vertical.SelectedItem, a.VAlignment) || (int)indent.Value != a.Indent
                || (int)rotation.Value != a.TextRotation || wrapText.Checked != a.WrapText || shrinkToFit.Checked != a.ShrinkToFit)
            {
                SCAlignment alignment = SCAlignment.Empty;
                alignment.HAlignment = (SCHorizontalAlignment)horizontal.SelectedItem;
                alignment.VAlignment = (SCVerticalAlignment)vertical.SelectedItem;
                alignment.Indent = (int)indent.Value;
                alignment.TextRotation = (int)rotation.Value;
                alignment.WrapText = wrapText.Checked;
                alignment.ShrinkToFit = shrinkToFit.Checked;
                result.Alignment = alignment;
                changed |= StyleFormatApplyment.Alignment;
            }
            SCFont f = original.Font;
            if (fontName.Text != (f.Name ?? string.Empty) || (double)fontSize.Value != f.Size || bold.Checked != f.Bold || italic.Checked != f.Italic || strikethrough.Checked != f.Strikethrough)
            {
                SCFont font = SCFont.Empty;
                if (fontName.Text.Length > 0)
                    font.Name = fontName.Text;
                font.Size = (double)fontSize.Value;
                font.Bold = bold.Checked;
                font.Italic = italic.Checked;
                font.Strikethrough = strikethrough.Checked;
                result.Font = font;
                changed |= StyleFormatApplyment.Font;
            }
            if (borderChanged)
            {
                BorderLine on = new BorderLine((BorderLineStyle)lineStyle.SelectedItem, SCColor.FromArgb(unchecked((int)0xFF000000)));
                BorderLine off = new BorderLine(BorderLineStyle.None, SCColor.FromArgb(unchecked((int)0xFF000000)));
                SCBorder border = SCBorder.Empty;
                border.Left = left.Checked ? on : off;
                border.Top = top.Checked ? on : off;
                border.Right = right.Checked ? on : off;
                border.Bottom = bottom.Checked ? on : off;
                result.Border = border;
                changed |= StyleFormatApplyment.Border;
            }
            StyleFormat = result;
            FormatModification = changed;
            if (changed != StyleFormatApplyment.None)
                ApplyTo?.Invoke(result);
            return true;
        }

        /// <summary>Where the built-in dialogs send the changed parts on OK (a range, a comment's box); none for other callers.</summary>
        internal Action<StyleFormat> ApplyTo { get; set; }

        /// <summary>
        /// The category of the ribbon's number format list a format belongs to: the predefined format of that
        /// category (with 0 to 30 decimals where it has any) in the workbook's culture has the same code.
        /// </summary>
        public static bool TryGetNumberFormatCategory(NumberFormat numberFormat, IWorkbook workbook, out PredefinedNumberFormats category)
        {
            string code = numberFormat.FormatCode ?? string.Empty;
            CultureInfo culture = workbook?.WorkbookSet?.Culture;
            foreach (PredefinedNumberFormats kind in Enum.GetValues(typeof(PredefinedNumberFormats)))
                for (int decimals = 0; decimals <= 30; decimals++)
                    if (string.Equals(BuiltInNumberFormats.GetPredefinedNumberFormat(kind, culture, decimals).FormatCode ?? string.Empty, code, StringComparison.Ordinal))
                    {
                        category = kind;
                        return true;
                    }
            category = PredefinedNumberFormats.General;
            return false;
        }

        /// <summary>
        /// More accounting formats: the dialog on its Number page proposing the accounting format (two decimals in the
        /// workbook's culture); on OK its changes go to the active sheet's selection.
        /// </summary>
        public static void AccountingFormat(RalraNo spread)
        {
            IWorkbook workbook = spread.AsWorkbook();
            IRange selection = workbook.ActiveSheet.Selection;
            using (Form form = BuiltInDialogs.FormatCells(selection, FormatCellsTab.Number))
            {
                var formatCells = (FormatCells)form;
                formatCells.formatCode.Text = BuiltInNumberFormats.GetPredefinedNumberFormat(PredefinedNumberFormats.Accounting, workbook.WorkbookSet.Culture, 2).FormatCode;
                form.ShowDialog(spread.TopLevelControl);
            }
        }

        private void AddPage(FormatCellsTab tab, Control[] controls)
        {
            var page = new TabPage(tab.ToString()) { Name = tab.ToString() };
            var flow = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, Padding = new Padding(6) };
            foreach (Control control in controls)
            {
                if (!(control is CheckBox) && !(control is Label))
                    flow.Controls.Add(new Label { Text = control == formatCode ? "FormatCode" : control == horizontal ? "Horizontal" : control == vertical ? "Vertical" : control == indent ? "Indent"
                        : control == rotation ? "TextRotation" : control == fontName ? "FontName" : control == fontSize ? "Size" : "LineStyle", AutoSize = true });
                flow.Controls.Add(control);
            }
            page.Controls.Add(flow);
            tabs.TabPages.Add(page);
        }

        private void ShowFont(SCFont font)
        {
            fontName.Text = font.Name ?? string.Empty;
            fontSize.Value = (decimal)Math.Min(409.0, Math.Max(1.0, font.Size > 0 ? font.Size : 11.0));
            bold.Checked = font.Bold;
            italic.Checked = font.Italic;
            strikethrough.Checked = font.Strikethrough;
        }

        /// <summary>The given value as the number format shows it.</summary>
        private void ShowSample()
        {
            if (value == null || sheet == null)
            {
                sample.Text = string.Empty;
                return;
            }
            try
            {
                var workbook = (Workbook)sheet.Workbook;
                sample.Text = new NumberFormat(formatCode.Text).GetFormatter(workbook, workbook.WorkbookSet.Culture).Format(value).ToString();
            }
            catch (Exception)
            {
                sample.Text = string.Empty;
            }
        }

        private static bool Drawn(BorderLine line) => line.Style != BorderLineStyle.None && line.Style != BorderLineStyle.Unset;

        private static ComboBox List(Type enumType)
        {
            var box = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 160 };
            foreach (object item in Enum.GetValues(enumType))
                box.Items.Add(item);
            return box;
        }
    }
}

namespace FarPoint.Win.Spread.Dialogs
{
    using GrapeCity.Spreadsheet;

    public static partial class BuiltInDialogs
    {
        /// <summary>
        /// The Format Cells dialog for a range, on the given page, showing the format of the range's first cell and
        /// its value; on OK the changed parts go to the range.
        /// </summary>
        public static Form FormatCells(IRange selection, FarPoint.Win.Spread.FormatCells.FormatCellsTab tab)
        {
            var worksheet = (Worksheet)selection.Worksheet;
            StyleFormat styleFormat = worksheet.GetStyleFormat(selection.Row, selection.Column);
            var form = new FarPoint.Win.Spread.FormatCells(styleFormat, worksheet, worksheet.GetValue(selection.Row, selection.Column), tab);
            form.ApplyTo = result => selection.ApplyStyleFormat(ref result);
            return form;
        }
    }
}
