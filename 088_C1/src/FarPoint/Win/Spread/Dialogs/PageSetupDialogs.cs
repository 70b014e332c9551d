using System;
using System.Windows.Forms;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Printing;

namespace FarPoint.Win.Spread.PageSetup
{
    using DialogForm = FarPoint.Win.Spread.Dialogs.DialogForm;

    /// <summary>
    /// Page Setup over a worksheet's page setup: orientation, zoom and fit to pages; the margins (inches) and centring;
    /// the print area, grid lines, headings, black and white and draft. OK writes them back.
    /// </summary>
    public class PageSetupForm : DialogForm
    {
        private readonly IWorksheet worksheet;
        private readonly IPageSetup setup;
        private readonly TabControl tabs = new TabControl { Width = 340, Height = 300 };
        private readonly ComboBox orientation = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly NumericUpDown zoom = new NumericUpDown { Minimum = 10, Maximum = 400 };
        private readonly CheckBox fitToPages = new CheckBox { Text = "FitToPages", AutoSize = true };
        private readonly NumericUpDown wide = new NumericUpDown { Minimum = 0, Maximum = 32767 }, tall = new NumericUpDown { Minimum = 0, Maximum = 32767 };
        private readonly NumericUpDown top = Margin(), bottom = Margin(), left = Margin(), right = Margin(), header = Margin(), footer = Margin();
        private readonly CheckBox centerHorizontally = new CheckBox { Text = "CenterHorizontally", AutoSize = true }, centerVertically = new CheckBox { Text = "CenterVertically", AutoSize = true };
        private readonly TextBox printArea = new TextBox { Width = 160 };
        private readonly CheckBox gridlines = new CheckBox { Text = "PrintGridlines", AutoSize = true }, headings = new CheckBox { Text = "PrintHeadings", AutoSize = true };
        private readonly CheckBox blackAndWhite = new CheckBox { Text = "BlackAndWhite", AutoSize = true }, draft = new CheckBox { Text = "Draft", AutoSize = true };

        public PageSetupForm(IWorksheet worksheet, PageSetupTab tab) : base("PageSetup")
        {
            this.worksheet = worksheet;
            setup = worksheet.PageSetup;
            foreach (PageOrientation value in Enum.GetValues(typeof(PageOrientation)))
                orientation.Items.Add(value);
            orientation.SelectedItem = setup.Orientation;
            zoom.Value = Math.Min(400, Math.Max(10, setup.Zoom));
            fitToPages.Checked = setup.FitToPages;
            wide.Value = Math.Max(0, setup.FitToPagesWide);
            tall.Value = Math.Max(0, setup.FitToPagesTall);
            top.Value = (decimal)setup.TopMargin;
            bottom.Value = (decimal)setup.BottomMargin;
            left.Value = (decimal)setup.LeftMargin;
            right.Value = (decimal)setup.RightMargin;
            header.Value = (decimal)setup.HeaderMargin;
            footer.Value = (decimal)setup.FooterMargin;
            centerHorizontally.Checked = setup.CenterHorizontally;
            centerVertically.Checked = setup.CenterVertically;
            Reference area = setup.PrintArea;
            printArea.Text = area.IsEmpty() ? string.Empty : worksheet.Range(area).Address();
            gridlines.Checked = setup.PrintGridlines;
            headings.Checked = setup.PrintHeadings;
            blackAndWhite.Checked = setup.BlackAndWhite;
            draft.Checked = setup.Draft;
            AddField(null, tabs);
            AddPage(PageSetupTab.Page, ("Orientation", orientation), ("Zoom", zoom), (null, fitToPages), ("FitToPagesWide", wide), ("FitToPagesTall", tall));
            AddPage(PageSetupTab.Margin, ("TopMargin", top), ("BottomMargin", bottom), ("LeftMargin", left), ("RightMargin", right), ("HeaderMargin", header), ("FooterMargin", footer),
                (null, centerHorizontally), (null, centerVertically));
            AddPage(PageSetupTab.Sheet, ("PrintArea", printArea), (null, gridlines), (null, headings), (null, blackAndWhite), (null, draft));
            tabs.SelectedIndex = (int)tab;
        }

        protected override bool Apply()
        {
            setup.Orientation = (PageOrientation)orientation.SelectedItem;
            setup.Zoom = (int)zoom.Value;
            setup.FitToPages = fitToPages.Checked;
            setup.FitToPagesWide = (int)wide.Value;
            setup.FitToPagesTall = (int)tall.Value;
            setup.TopMargin = (double)top.Value;
            setup.BottomMargin = (double)bottom.Value;
            setup.LeftMargin = (double)left.Value;
            setup.RightMargin = (double)right.Value;
            setup.HeaderMargin = (double)header.Value;
            setup.FooterMargin = (double)footer.Value;
            setup.CenterHorizontally = centerHorizontally.Checked;
            setup.CenterVertically = centerVertically.Checked;
            if (printArea.Text.Trim().Length == 0)
                setup.PrintArea = Reference.Empty;
            else
            {
                IRange area = worksheet.Range(printArea.Text.Trim());
                setup.PrintArea = new Reference(area.Row, area.Column, area.Row2, area.Column2);
            }
            setup.PrintGridlines = gridlines.Checked;
            setup.PrintHeadings = headings.Checked;
            setup.BlackAndWhite = blackAndWhite.Checked;
            setup.Draft = draft.Checked;
            return true;
        }

        private void AddPage(PageSetupTab tab, params (string Label, Control Control)[] fields)
        {
            var page = new TabPage(tab.ToString()) { Name = tab.ToString() };
            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, Padding = new Padding(6) };
            foreach (var field in fields)
            {
                if (field.Label == null)
                {
                    table.Controls.Add(field.Control);
                    table.SetColumnSpan(field.Control, 2);
                    continue;
                }
                table.Controls.Add(new Label { Text = field.Label, AutoSize = true, Anchor = AnchorStyles.Left });
                table.Controls.Add(field.Control);
            }
            page.Controls.Add(table);
            tabs.TabPages.Add(page);
        }

        private static NumericUpDown Margin() => new NumericUpDown { Minimum = 0, Maximum = 50, DecimalPlaces = 2, Increment = 0.1m };
    }
}

namespace FarPoint.Win.Spread.Dialogs
{
    public static partial class BuiltInDialogs
    {
        /// <summary>Page Setup of the active sheet, on the given page.</summary>
        public static Form PageSetup(RalraNo spread, FarPoint.Win.Spread.PageSetup.PageSetupTab tab)
        {
            return new FarPoint.Win.Spread.PageSetup.PageSetupForm(spread.AsWorkbook().ActiveSheet, tab);
        }
    }
}
