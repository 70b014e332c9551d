/*
 * Edits a clone of a theme font scheme and previews it in a small embedded spreadsheet. LoadScheme
 * must run before the dialog is shown. It clones the given scheme, or the workbook theme's scheme
 * under a generated free name, sizes a two-cell preview to the DPI scale and stores the default
 * fonts. OnShown then fills the pickers, and each picker change restyles its preview cell.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using GrapeCity.Common.Resources;
using GrapeCity.Core;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.Win.Controls;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon.Dialogs
{
    internal partial class ThemeFontsDialog : Form
    {
        private RalraNo _previewSpread;
        private RalraNo _spread;
        private string _defaultMajorFont;
        private string _defaultMinorFont;
        /// <summary>
        /// This is the clone being edited, so the scheme passed to LoadScheme is not changed
        /// through this dialog.
        /// </summary>
        private ThemeFontScheme _fontScheme;
        private System.ComponentModel.IContainer components;
        private TableLayoutPanel tlpMain;
        private Label lblHeadingFont;
        private Panel panel1;
        private Panel panel2;
        private TableLayoutPanel tableLayoutPanel2;
        private Button btnCancel;
        private Button btnOk;
        private Panel panel3;
        private TableLayoutPanel tlpName;
        private Label label1;
        private TextBox textBox1;
        private Panel pnlPreview;
        private Label lblName;
        private TextBox txtName;
        private Label lblBodyFont;
        private FpFontNameCombo fpkBody;
        private FpFontNameCombo fpkHeading;
        private Label lblSample;
        private Panel pnlSample;
        /// <summary>
        /// Holds the horizontal DPI scale recorded by ScaleControl, and stays 1 if no scaling has
        /// happened before LoadScheme reads it.
        /// </summary>
        private float scaleFactor = 1f;

        /// <summary>
        /// The sample text sits in column 1 of the first preview sheet, with column 0 kept as a
        /// narrow indent; row 0 holds the heading sample.
        /// </summary>
        private IRange CellHeading
        {
            get { return _previewSpread.Sheets[0].AsWorksheet().Cells[0, 1]; }
        }

        /// <summary>
        /// Row 1, below the heading, holds the body sample.
        /// </summary>
        private IRange CellBody
        {
            get { return _previewSpread.Sheets[0].AsWorksheet().Cells[1, 1]; }
        }

        private CultureInfo CultureInfo
        {
            get { return _spread.AsWorkbook().WorkbookSet.Culture; }
        }

        public ThemeFontScheme FontScheme
        {
            get { return _fontScheme; }
        }

        public ThemeFontsDialog()
        {
            InitializeComponent();
            this.AcceptButton = btnOk;
            this.CancelButton = btnCancel;
        }

        public void LoadScheme(ThemeFontScheme scheme, RalraNo ralraNo)
        {
            _spread = ralraNo;
            MatComponentResourceManager resources = new MatComponentResourceManager(typeof(ThemeFontsDialog));
            resources.ApplyResourcesByName(this, null);

            if ((object)scheme != null)
            {
                this.Text = resources.GetString("ThemeFontsDialog.EditText");
                _fontScheme = scheme.Clone();
            }
            else
            {
                // Assigning scheme as well means the generated name below lands on _fontScheme,
                // since both refer to the same clone; the insert index is ignored here.
                _fontScheme = scheme = _spread.AsWorkbook().Theme.FontScheme.Clone();
                string namePrefix = resources.GetString("tbName.Text") + " ";
                int indexInsert;
                scheme.Name = GenerateThemeFontSchemeName(namePrefix, out indexInsert);
            }

            // Runs after ApplyResourcesByName, so any localized button texts are already in place.
            AdjustButtonWidth();
            this.txtName.Text = _fontScheme.Name;

            _previewSpread = RalraNo.CreatePreviewSpread(null);
            this.pnlSample.Controls.Add(_previewSpread);
            _previewSpread.Dock = DockStyle.Fill;

            IRange heading = CellHeading;
            IRange body = CellBody;

            heading.Font.Size = 13d;
            heading.Value = resources.GetString("cellHeading.Text");
            heading.VerticalAlignment = VerticalAlignment.Bottom;
            // The heading row is 25 pixels at scale 1, scaled and rounded away from zero; at scale
            // 1.5, 37.5 becomes 38.
            int headingHeight = (int)Math.Round((double)(25f * scaleFactor), MidpointRounding.AwayFromZero);
            _previewSpread.ActiveSheet.Rows[heading.Row].Height = headingHeight;

            body.Font.Size = 10d;
            body.Value = resources.GetString("cellBody.Text");
            body.VerticalAlignment = VerticalAlignment.Top;
            // The body row takes the rest of the preview control's height, so the two rows fill
            // it.
            _previewSpread.ActiveSheet.Rows[body.Row].Height = _previewSpread.Height - headingHeight;

            SheetView sheet = _previewSpread.Sheets[0];
            // The indent column is 7 pixels scaled, so at scale 1.25 the width 8.75 rounds to 9;
            // column 1 gets the remaining width.
            int indentWidth = (int)Math.Round((double)(7f * scaleFactor), MidpointRounding.AwayFromZero);
            sheet.Columns[0].Width = indentWidth;
            sheet.Columns[1].Width = _previewSpread.Width - indentWidth;

            _defaultMajorFont = _fontScheme.Major.DefaultFont;
            _defaultMinorFont = _fontScheme.Minor.DefaultFont;

            // Defaults are used only when a picker is still empty here; OnShown fills the pickers
            // later.
            if (string.IsNullOrEmpty(fpkHeading.Text))
            {
                heading.Font.Name = _defaultMajorFont;
            }
            if (string.IsNullOrEmpty(fpkBody.Text))
            {
                body.Font.Name = _defaultMinorFont;
            }
        }

        protected override void ScaleControl(System.Drawing.SizeF factor, BoundsSpecified specified)
        {
            scaleFactor = factor.Width;
            base.ScaleControl(factor, specified);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            CultureInfo culture = CultureInfo;
            // The pickers show the typeface each slot resolves to for the workbook culture.
            string resolvedMajor = _fontScheme.Major.GetFont(culture).Typeface;
            string resolvedMinor = _fontScheme.Minor.GetFont(culture).Typeface;
            this.fpkHeading.Text = resolvedMajor;
            this.fpkBody.Text = resolvedMinor;
        }

        private string GetFallbackFont(string invalidFont)
        {
            var baseFont = new Font
            {
                Name = invalidFont,
            };

            return baseFont.Fallback().Name;
        }

        /// <summary>
        /// Returns the prefix plus the smallest number from 1 upward that exactly matches no custom
        /// scheme name, a case-sensitive check. With no custom list, it returns the prefix plus 1.
        /// </summary>
        internal static string GenerateThemeFontSchemeName(string name, out int indexInsert)
        {
            indexInsert = 0;
            if (RibbonBar.CustomFontSchemes == null)
            {
                return name + 1;
            }

            int number = 1;
            string candidate = name + number;
            bool nameTaken;
            do
            {
                nameTaken = false;
                int position = 0;
                foreach (ThemeFontScheme existing in RibbonBar.CustomFontSchemes)
                {
                    if (existing.Name == candidate)
                    {
                        number++;
                        candidate = name + number;
                        nameTaken = true;
                        break;
                    }
                    // For ordering, case is ignored, and indexInsert becomes one past the last
                    // name that sorts before the candidate. Example: with "Custom 1" and "Custom
                    // 2" listed and prefix "Custom ", two passes clash and the third yields
                    // "Custom 3" with indexInsert 2.
                    if (string.Compare(existing.Name, candidate, StringComparison.OrdinalIgnoreCase) < 0)
                    {
                        indexInsert = position + 1;
                    }
                    position++;
                }
            }
            while (nameTaken);

            return candidate;
        }

        private void AdjustButtonWidth()
        {
            // Both buttons get the wider button's size as their minimum, so they match; when the
            // widths are equal, Cancel's size is used.
            System.Drawing.Size size = btnOk.Size.Width > btnCancel.Width ? btnOk.Size : btnCancel.Size;
            btnOk.MinimumSize = size;
            btnCancel.MinimumSize = size;
        }

        private void fpkHeading_SelectedFontFamilyChanged(object sender, EventArgs e)
        {
            // An empty selection shows the scheme default captured in LoadScheme instead of
            // leaving the cell font unset.
            if (string.IsNullOrEmpty(fpkHeading.SelectedFontFamily))
            {
                CellHeading.Font.Name = _defaultMajorFont;
                return;
            }
            CellHeading.Font.Name = fpkHeading.SelectedFontFamily;
        }

        private void fpkBody_SelectedFontFamilyChanged(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(fpkBody.SelectedFontFamily))
            {
                CellBody.Font.Name = _defaultMinorFont;
                return;
            }
            CellBody.Font.Name = fpkBody.SelectedFontFamily;
        }
    }

    /// <summary>
    /// Stores a rectangle as four unsigned edges, with width and height derived from those edges.
    /// </summary>
    internal struct RECT
    {
        public uint left;
        public uint top;
        public uint right;
        public uint bottom;

        public PointStruct Location
        {
            get { return new PointStruct((int)left, (int)top); }
            set
            {
                // Moves the rectangle but keeps its size. For example, left 10, right 30 and new x
                // 4 give right 24, still 20 wide. The right and bottom edges shift first because
                // the shift uses the old left and top.
                right -= left - (uint)value.x;
                bottom -= top - (uint)value.y;
                left = (uint)value.x;
                top = (uint)value.y;
            }
        }

        public uint Width
        {
            get { return right - left; }
            set { right = left + value; }
        }

        public uint Height
        {
            get { return bottom - top; }
            set { bottom = top + value; }
        }

        public override string ToString()
        {
            return left + ":" + top + ":" + right + ":" + bottom;
        }
    }
}
