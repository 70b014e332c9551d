/*
 * Edits a spreadsheet focus indicator in a dialog, using two grids: an editor grid whose cells act
 * as pixels of a square pattern, and a 10 by 10 preview grid that draws the indicator being built.
 * The caller sets FocusRenderer, and the preview gets a separate copy from CreateRender. Picker
 * colors, loaded images and thickness changes write into the editor grid's cell colors.
 * Update4CustomFocusIndicatorRenderer turns those colors into a bitmap-based renderer on the
 * preview. OK stores the preview's renderer back in _FocusIndicatorRenderer; Cancel and Reset
 * rebuild both grids from the stored renderer.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon.Dialogs
{
    using Color = System.Drawing.Color; // not GrapeCity.Spreadsheet.Color
    using CellRange = FarPoint.Win.Spread.Model.CellRange; // not 154's global CellRange
    using IBorder = FarPoint.Win.IBorder;
    /// <summary>
    /// Summary description for FocusEditorForm.
    /// </summary>
    internal class FocusEditorForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// The picker currently shown; ShowColorPicker replaces it with a new instance each time,
        /// and Picker_ColorChanged removes it from Controls.
        /// </summary>
        private ColorPicker picker;
        /// <summary>
        /// Cell the picker was opened for; Picker_ColorChanged colors only this cell when the
        /// editor grid has no selection.
        /// </summary>
        private int _row;
        private int _column;
        /// <summary>
        /// Side length in pixels shared by the editor grid's cells; it is divided by the thickness
        /// to get each cell's width and height.
        /// </summary>
        private const int FocusColorGridDimension = 160;

        /// <summary>
        /// Renderer passed in by the caller and returned after OK; the preview only ever holds a
        /// copy of it until OK assigns the preview's renderer here.
        /// </summary>
        private IFocusIndicatorRenderer _FocusIndicatorRenderer = null;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        protected System.Windows.Forms.Button btnOK;
        protected System.Windows.Forms.Button btnCancel;
        /// <summary>
        /// Editor grid holding one cell per pixel of the square pattern; its row and column counts
        /// track the thickness spinner.
        /// </summary>
        internal FarPoint.Win.Spread.RalraNo GridEditorControl;
        internal FarPoint.Win.Spread.SheetView FocusColorGrid_Sheet1;
        internal System.Windows.Forms.GroupBox FocusEditor_GBPreview;
        /// <summary>
        /// Preview grid whose FocusRenderer is swapped as the user edits, so its focused cell shows
        /// the current indicator.
        /// </summary>
        internal FarPoint.Win.Spread.RalraNo GridPreviewControl;
        internal FarPoint.Win.Spread.SheetView FocusPreview_Sheet1;
        internal System.Windows.Forms.NumericUpDown FocusThicknessSpin;
        internal System.Windows.Forms.Label FocusEditor_ThicknessLabel;
        internal System.Windows.Forms.Button FocusEditor_LoadImageBtn;
        internal System.Windows.Forms.Button FocusEditor_ResetBtn;
        internal System.Windows.Forms.Button FocusEditor_ClearBtn;

        public FocusEditorForm()
        {
            InitializeComponent();
            // Applied after InitializeComponent because it sets text on controls by name, and
            // those controls must exist first.
            MatComponentResourceManager resources = new MatComponentResourceManager(typeof(FocusEditorForm));
            // Localize fonts in Form
            // setup labels and buttons resources
            resources.ApplyResourcesByName(this, null);

        }

        private void FocusEditor_Load( object sender, System.EventArgs e )
        {
            // Attached here rather than in the designer code, so Value changes made before the
            // form loads do not run the thickness handler.
            this.FocusThicknessSpin.ValueChanged += new EventHandler(FocusThicknessSpin_ValueChanged);

            // Setup the preview spread control
            GridPreviewControl.VerticalScrollBarPolicy = ScrollBarPolicy.AsNeeded;
            GridPreviewControl.HorizontalScrollBarPolicy = ScrollBarPolicy.AsNeeded;
            GridPreviewControl.ActiveSheet.ColumnCount = 10;
            GridPreviewControl.ActiveSheet.RowCount = 10;

            InputMap im = null;
            im = GridPreviewControl.GetInputMap(InputMapMode.WhenAncestorOfFocused);
            // Tab, Shift+Tab, Escape and Return are mapped to no action in both input maps of both
            // grids, so the grids do nothing when those keys are pressed.
            im.Put(new Keystroke(Keys.Tab, Keys.None), SpreadActions.None);
            im.Put(new Keystroke(Keys.Tab, Keys.Shift), SpreadActions.None);  // not recognized by XP
            im.Put(new Keystroke(Keys.Escape, Keys.None), SpreadActions.None);
            im.Put(new Keystroke(Keys.Return, Keys.None), SpreadActions.None);
            im = GridPreviewControl.GetInputMap(InputMapMode.WhenFocused);
            im.Put(new Keystroke(Keys.Tab, Keys.None), SpreadActions.None);
            im.Put(new Keystroke(Keys.Tab, Keys.Shift), SpreadActions.None);  // not recognized by XP
            im.Put(new Keystroke(Keys.Escape, Keys.None), SpreadActions.None);
            im.Put(new Keystroke(Keys.Return, Keys.None), SpreadActions.None);

            // Setup the grid editor control
            GridEditorControl.BackColor = Color.White;
            GridEditorControl.ActiveSheet.DefaultStyle.BackColor = Color.White;
            GridEditorControl.VerticalScrollBarPolicy = ScrollBarPolicy.Always;
            GridEditorControl.HorizontalScrollBarPolicy = ScrollBarPolicy.Always;
            GridEditorControl.ActiveSheet.ColumnHeaderVisible = false;
            GridEditorControl.ActiveSheet.RowHeaderVisible = false;
            GridEditorControl.BorderStyle = System.Windows.Forms.BorderStyle.None;

            // The grid is square, with thickness rows and columns; for example, at thickness 3
            // each cell is 160/3 ≈ 53.33 pixels and the control is round(3 × 53.33) + 2 = 162
            // pixels wide.
            GridEditorControl.ActiveSheet.ColumnCount = Convert.ToInt32(FocusThicknessSpin.Value);
            GridEditorControl.ActiveSheet.RowCount = Convert.ToInt32(FocusThicknessSpin.Value);
            GridEditorControl.ActiveSheet.Columns.Default.Width = Convert.ToSingle(FocusColorGridDimension / FocusThicknessSpin.Value);
            GridEditorControl.ActiveSheet.Rows.Default.Height = Convert.ToSingle(FocusColorGridDimension / FocusThicknessSpin.Value);
            GridEditorControl.Width = Convert.ToInt32((float)FocusThicknessSpin.Value * GridEditorControl.ActiveSheet.Columns.Default.Width) + 2;
            GridEditorControl.Height = Convert.ToInt32((float)FocusThicknessSpin.Value * GridEditorControl.ActiveSheet.Rows.Default.Height) + 2;
            
            GridEditorControl.ActiveSheet.DefaultStyle.Locked = true;

            im = GridEditorControl.GetInputMap(InputMapMode.WhenAncestorOfFocused);
            im.Put(new Keystroke(Keys.Tab, Keys.None), SpreadActions.None);
            im.Put(new Keystroke(Keys.Tab, Keys.Shift), SpreadActions.None);  // not recognized by XP
            im.Put(new Keystroke(Keys.Escape, Keys.None), SpreadActions.None);
            im.Put(new Keystroke(Keys.Return, Keys.None), SpreadActions.None);
            im = GridEditorControl.GetInputMap(InputMapMode.WhenFocused);
            im.Put(new Keystroke(Keys.Tab, Keys.None), SpreadActions.None);
            im.Put(new Keystroke(Keys.Tab, Keys.Shift), SpreadActions.None);  // not recognized by XP
            im.Put(new Keystroke(Keys.Escape, Keys.None), SpreadActions.None);
            im.Put(new Keystroke(Keys.Return, Keys.None), SpreadActions.None);

            // Space, a double-click or a right-click each open the color picker for a cell.
            this.GridEditorControl.KeyUp += new KeyEventHandler(this.FocusColorGrid_KeyUp);
            this.GridEditorControl.CellClick += new CellClickEventHandler(this.FocusColorGrid_CellClick);
            this.GridEditorControl.CellDoubleClick += new CellClickEventHandler(FocusColorGrid_CellDoubleClick);

            // Load the original setting
            LoadOriginalSetting();
        }

        /// <summary>
        /// Opens a dropdown color picker below the editor grid, starting from the cell's own color,
        /// or from the sheet default (white, set in Load) when the cell has none.
        /// </summary>
        private void ShowColorPicker(int row, int column)
        {
            Color selectedColor = new Color();
            // Saved in fields because the picker reports its choice later, through the
            // ColorChanged event and not through a return value.
            _row = row;
            _column = column;
            if (GridEditorControl.ActiveSheet.Cells[_row, _column].BackColor.IsEmpty)
            {
                selectedColor = GridEditorControl.ActiveSheet.DefaultStyle.BackColor;
            }
            else
            {
                selectedColor = GridEditorControl.ActiveSheet.Cells[_row, _column].BackColor;
            }

            picker = new ColorPicker(selectedColor, true);
            // Placed just under the editor grid and given its width so the dropdown lines up with
            // it.
            picker.Location = new Point(GridEditorControl.Location.X, GridEditorControl.Location.Y + GridEditorControl.Height);
            picker.Width = GridEditorControl.Width;
            picker.Name = "focusGridColorPicker";
            picker.ColorChanged += new EventHandler(this.Picker_ColorChanged);
            this.Controls.Add(picker);
            picker.ShowDropDown();
        }

        private void FocusColorGrid_KeyUp(object sender, KeyEventArgs e)
        {
            // Space opens the picker for the active cell, which the arrow keys can move.
            if (e.KeyCode == Keys.Space)
            {
                // space key
                ShowColorPicker(Convert.ToInt32(GridEditorControl.ActiveSheet.ActiveRowIndex), Convert.ToInt32(GridEditorControl.ActiveSheet.ActiveColumnIndex));
            }
        }

        private void FocusColorGrid_CellDoubleClick(Object sender, FarPoint.Win.Spread.CellClickEventArgs e)
        {
            ShowColorPicker(Convert.ToInt32(e.Row), Convert.ToInt32(e.Column));
        }

        private void FocusColorGrid_CellClick(Object sender, FarPoint.Win.Spread.CellClickEventArgs e)
        {
            // Only the right button opens the picker on a single click; a left click just selects,
            // so ranges can be picked before coloring.
            if (e.Button == MouseButtons.Right)
            {
                // if nothing is selected, select the current right click cell first.
                if (GridEditorControl.ActiveSheet.SelectionCount == 0)
                {
                    GridEditorControl.ActiveSheet.ActiveRowIndex = e.Row;
                    GridEditorControl.ActiveSheet.ActiveColumnIndex = e.Column;
                }
                ShowColorPicker(Convert.ToInt32(e.Row), Convert.ToInt32(e.Column));
            }
        }
        /// <summary>
        /// Occurs when the user changes the color in the picker.
        /// </summary>
        /// <param name="sender">The caller</param>
        /// <param name="e">The arguments passed by the caller</param>
        private void Picker_ColorChanged(Object sender, EventArgs e)
        {
            // With no selection only the remembered cell changes; otherwise every cell of the
            // first selection range is colored, e.g. Row 1, Column 2, RowCount 2, ColumnCount 3
            // colors rows 1–2 and columns 2–4.
            if (GridEditorControl.ActiveSheet.SelectionCount == 0)
            {
                GridEditorControl.ActiveSheet.Cells[_row, _column].BackColor = this.picker.Color;
            }
            else
            {
                CellRange selectionRange = GridEditorControl.ActiveSheet.GetSelection(0);
                for (int rowIndex = selectionRange.Row; rowIndex <= Convert.ToInt32(selectionRange.Row + selectionRange.RowCount) - 1; rowIndex++)
                {
                    for (int colIndex = selectionRange.Column; colIndex <= Convert.ToInt32(selectionRange.Column + selectionRange.ColumnCount) - 1; colIndex++)
                    {
                        GridEditorControl.ActiveSheet.Cells[rowIndex, colIndex].BackColor = this.picker.Color;
                    }
                }
            }
            // The picker is removed after one color change, so each pick needs a new open.
            this.Controls.Remove(this.picker);

            // With no stored renderer, an enhanced renderer of the current thickness is made
            // through the setter. The setter gives the preview a copy, and the next line then puts
            // the stored instance itself on the preview.
            if (FocusRenderer == null)
            {
                FocusRenderer = new EnhancedFocusIndicatorRenderer(Convert.ToInt32(FocusThicknessSpin.Value));
                GridPreviewControl.FocusRenderer = FocusRenderer;
            }
            // Forced so the preview always switches to a bitmap renderer built from the grid after
            // a color pick, even if it held another renderer type.
            Update4CustomFocusIndicatorRenderer(true); 
        }

        /// <summary>
        /// Builds a thickness × thickness bitmap from the editor grid's cell colors and, when it
        /// differs from the stored custom bitmap tiled to that size, puts it on the preview as a
        /// new CustomFocusIndicatorRenderer.
        /// </summary>
        private void Update4CustomFocusIndicatorRenderer(bool isForce)
        {
            // The | binds tighter than &&, so this runs only when a stored renderer exists and
            // either the preview already holds a custom renderer or isForce is true.
            if (FocusRenderer != null && GridPreviewControl.FocusRenderer is CustomFocusIndicatorRenderer | isForce == true)
            {
                int thickness = Convert.ToInt32(FocusThicknessSpin.Value);
                Bitmap bitmap = new Bitmap(thickness, thickness);
                int x = 0;
                int y = 0;
                bool isDifferent = false;
                for (x = 0; x <= thickness - 1; x++)
                {
                    for (y = 0; y <= thickness - 1; y++)
                    {
                        // Cell [row x, column y] becomes pixel (y, x), so grid rows map to bitmap
                        // rows; cells with no color give Color.Empty pixels.
                        Color color = GridEditorControl.ActiveSheet.Cells[x, y].BackColor;
                        bitmap.SetPixel(y, x, color);
                    }
                }
                Bitmap resizedBitmap = null;
                Bitmap originalBitmap = null;
                // Compares against the stored renderer given by the caller, not the preview's
                // current one, so the original bitmap can be kept when the user has not changed
                // it.
                if (this._FocusIndicatorRenderer is CustomFocusIndicatorRenderer)
                {
                    originalBitmap = ((CustomFocusIndicatorRenderer)_FocusIndicatorRenderer).Bitmap;
                    // Only a stored bitmap narrower than the thickness is tiled; otherwise
                    // resizedBitmap stays null and the grid bitmap is always used.
                    if (originalBitmap != null && originalBitmap.Width < thickness)
                    {
                        TextureBrush tBrush = new TextureBrush(originalBitmap);
                        resizedBitmap = new Bitmap(thickness, thickness);
                        Graphics g = Graphics.FromImage(resizedBitmap);
                        g.FillRectangle(tBrush, new Rectangle(0, 0, thickness, thickness));
                        tBrush.Dispose();
                        g.Dispose();
                    }
                }
                // Test for new bitmap is the same as the current custom bitmap
                if (resizedBitmap == null)
                    isDifferent = true;
                else
                {
                    // Both bitmaps are thickness × thickness, so matching coordinates compare the
                    // same pixel; after the first mismatch the remaining pairs are skipped by the
                    // isDifferent check.
                    for (x = 0; x <= thickness - 1; x++)
                    {
                        for (y = 0; y <= thickness - 1; y++)
                        {
                            if (isDifferent == false)
                            {
                                if (!bitmap.GetPixel(x, y).Equals(resizedBitmap.GetPixel(x, y)))
                                    isDifferent = true;
                            }
                        }
                    }
                }
                // For example, a stored 2×2 pattern at thickness 4 tiles to a 4×4 repeat; if the
                // grid still holds exactly that repeat, the original 2×2 bitmap is reused with
                // thickness 4 instead of a copy of the grid.
                if (isDifferent)
                    GridPreviewControl.FocusRenderer = new CustomFocusIndicatorRenderer(bitmap, thickness);
                else if (resizedBitmap != null)
                {
                    GridPreviewControl.FocusRenderer = new CustomFocusIndicatorRenderer(originalBitmap, thickness);
                    resizedBitmap.Dispose();
                }
                bitmap.Dispose();
            }
        }

        /// <summary>
        /// Keeps the editor grid, the preview renderer and the grid colors in step with a new
        /// thickness value.
        /// </summary>
        private void FocusThicknessSpin_ValueChanged(object sender, EventArgs e)
        {
            // Image and editing renderers, and a missing renderer, have no thickness mapping here,
            // so they are replaced with a black flat renderer of the new thickness.
            if (GridPreviewControl.FocusRenderer == null || GridPreviewControl.FocusRenderer is ImageFocusIndicatorRenderer || GridPreviewControl.FocusRenderer is EditingFocusIndicatorRenderer)
                GridPreviewControl.FocusRenderer = new FlatFocusIndicatorRenderer(Convert.ToInt32(FocusThicknessSpin.Value), Color.Black, Color.Empty);

            // Same sizing as in Load: for example thickness 16 gives 10-pixel cells and a
            // 162-pixel control.
            GridEditorControl.ActiveSheet.ColumnCount = Convert.ToInt32(FocusThicknessSpin.Value);
            GridEditorControl.ActiveSheet.RowCount = Convert.ToInt32(FocusThicknessSpin.Value);
            GridEditorControl.ActiveSheet.Columns.Default.Width = Convert.ToSingle(FocusColorGridDimension / FocusThicknessSpin.Value);
            GridEditorControl.ActiveSheet.Rows.Default.Height = Convert.ToSingle(FocusColorGridDimension / FocusThicknessSpin.Value);
            GridEditorControl.Width = Convert.ToInt32((float)FocusThicknessSpin.Value * GridEditorControl.ActiveSheet.Columns.Default.Width) + 2;
            GridEditorControl.Height = Convert.ToInt32((float)FocusThicknessSpin.Value * GridEditorControl.ActiveSheet.Rows.Default.Height) + 2;
            
            // Types without a Thickness property are left as they are by this call.
            UpdateRendererThickness(GridPreviewControl.FocusRenderer, Convert.ToInt32(FocusThicknessSpin.Value));

            // Runs before repainting so that, if the preview holds a custom renderer, it is
            // rebuilt from the resized grid first; the next call then fills the grid from that
            // renderer's bitmap tiled to the new size.
            Update4CustomFocusIndicatorRenderer(false);
            Paint4CustomFocusIndicatorRenderer(GridPreviewControl.FocusRenderer);
            GridPreviewControl.Invalidate();
        }

        /// <summary>
        /// Commits the edit: the grid is turned into a custom bitmap if the preview holds a custom
        /// renderer, then the preview's own instance becomes the result read through FocusRenderer.
        /// </summary>
        private void FocusOKBtn_Click(object sender, EventArgs e)
        {
            Update4CustomFocusIndicatorRenderer(false);
            // Assigned to the field, not the property, so the preview is not replaced by another
            // copy.
            _FocusIndicatorRenderer = GridPreviewControl.FocusRenderer;
            DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Restores the grid and preview from the stored renderer, which Cancel leaves unchanged.
        /// </summary>
        private void FocusCancelBtn_Click(object sender, EventArgs e)
        {
            LoadOriginalSetting();
            Update4CustomFocusIndicatorRenderer(false);
            DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void FocusThicknessSpin_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // Typed text is parsed as an integer; non-numeric text, or a value outside 1–16
                // that the spinner rejects, throws and the text is reset to the last valid value.
                FocusThicknessSpin.Value = System.Convert.ToInt32(FocusThicknessSpin.Text);
            }
            catch
            {
                FocusThicknessSpin.Text = FocusThicknessSpin.Value.ToString();
            }
            // Only the row and column counts follow the typed value here; cell sizes and the
            // control size are set by the ValueChanged handler.
            GridEditorControl.ActiveSheet.RowCount = Convert.ToInt32(FocusThicknessSpin.Value);
            GridEditorControl.ActiveSheet.ColumnCount = Convert.ToInt32(FocusThicknessSpin.Value);
            Update4CustomFocusIndicatorRenderer(false);
        }

        /// <summary>
        /// Renderer the dialog edits; set it before showing the dialog and read it after OK.
        /// </summary>
        public IFocusIndicatorRenderer FocusRenderer
        {
            get
            {
                return _FocusIndicatorRenderer;
            }
            set
            {
                _FocusIndicatorRenderer = value;
                // The preview gets a copy, so edits do not touch the caller's renderer until OK.
                GridPreviewControl.FocusRenderer = CreateRender(value);
                if (value != null)
                {
                    // Once Load has attached the handler, setting Value also runs
                    // FocusThicknessSpin_ValueChanged and resizes the editor grid.
                    FocusThicknessSpin.Value = (decimal)GetRenderThickness(value);
                }
            }
        }

        /// <summary>
        /// Copies the top-left pixels of a chosen image file into the editor grid and makes a
        /// custom renderer from it.
        /// </summary>
        private void FocusLoadImage_Click(object sender, EventArgs e)
        {
            System.ComponentModel.ComponentResourceManager res = new System.ComponentModel.ComponentResourceManager(typeof(FocusEditorForm));

            try
            {
                System.Windows.Forms.OpenFileDialog fileDlg = new System.Windows.Forms.OpenFileDialog();
                fileDlg.CheckFileExists = true;
                fileDlg.DefaultExt = "bmp";
                fileDlg.Multiselect = false;
                fileDlg.Filter = System.Convert.ToString(res.GetString("FocusEditorForm.OpenFileDlgFilter"));
                fileDlg.FilterIndex = 0;
                fileDlg.Title = System.Convert.ToString(res.GetString("FocusEditorForm.OpenFileDlgText"));
                if (System.Windows.Forms.DialogResult.OK == fileDlg.ShowDialog(this))
                {
                    System.Drawing.Image image = System.Drawing.Image.FromFile(fileDlg.FileName);
                    // A metafile is drawn onto a bitmap of the same size and pixel format so
                    // GetPixel can read it below.
                    if (image is System.Drawing.Imaging.Metafile)
                    {
                        System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(image.Width, image.Height, image.PixelFormat);
                        System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bmp);
                        g.DrawImage(image, 0, 0);
                        image.Dispose();
                        image = bmp;
                        g.Dispose();
                    }
                    Bitmap b = (Bitmap)image;
                    int i = 0;
                    int j = 0;
                    // Only the part that fits the grid is copied; for example thickness 4 with a
                    // 10×2 image fills rows 0–1 and columns 0–3, and rows 2–3 keep their previous
                    // colors.
                    int imageWidth = Convert.ToInt32(Math.Min(FocusThicknessSpin.Value, b.Width));
                    int imageHeight = Convert.ToInt32(Math.Min(FocusThicknessSpin.Value, b.Height));
                    for (i = 0; i <= imageHeight - 1; i++)
                    {
                        for (j = 0; j <= imageWidth - 1; j++)
                        {
                            GridEditorControl.ActiveSheet.Cells[i, j].BackColor = b.GetPixel(j, i);
                        }
                    }

                    if (b != null)
                    {
                        int thickness = Convert.ToInt32(FocusThicknessSpin.Value);
                        GridPreviewControl.FocusRenderer = new CustomFocusIndicatorRenderer(b, thickness);

                        // Forced so the bitmap is rebuilt from the grid, which the loop above just
                        // filled, giving a thickness-sized renderer.
                        Update4CustomFocusIndicatorRenderer(true); 
                    }

                }

            }
            catch (Exception ex)
            {
                // A failure anywhere, such as an unreadable file or a format that cannot be
                // loaded, is shown as a warning instead of closing the dialog.
                MessageBox.Show(ex.Message, GridEditorControl.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Updates the thickness of the specified focus renderer if it supports the thickness property.
        /// </summary>
        /// <param name="FocusIndicatorRenderer">The focus renderer to update.</param>
        /// <param name="thickness">The new thickness to be assigned to the focus renderer (if applicable).</param>
        private void UpdateRendererThickness(IFocusIndicatorRenderer FocusIndicatorRenderer, int thickness)
        {
            // Each renderer type is checked in turn and the first match gets the thickness;
            // renderers of other types are not changed.
            if (FocusIndicatorRenderer is AnimatedDefaultFocusIndicatorRenderer)
            {
                ((AnimatedDefaultFocusIndicatorRenderer)FocusIndicatorRenderer).Thickness = thickness;
            }
            else if (FocusIndicatorRenderer is CustomFocusIndicatorRenderer)
            {
                ((CustomFocusIndicatorRenderer)FocusIndicatorRenderer).Thickness = thickness;
            }
            else if (FocusIndicatorRenderer is DefaultFocusIndicatorRenderer)
            {
                ((DefaultFocusIndicatorRenderer)FocusIndicatorRenderer).Thickness = thickness;
            }
            else if (FocusIndicatorRenderer is EnhancedFocusIndicatorRenderer)
            {
                ((EnhancedFocusIndicatorRenderer)FocusIndicatorRenderer).Thickness = thickness;
            }
            else if (FocusIndicatorRenderer is FlatFocusIndicatorRenderer)
            {
                ((FlatFocusIndicatorRenderer)FocusIndicatorRenderer).Thickness = thickness;
            }
            else if (FocusIndicatorRenderer is MarqueeFocusIndicatorRenderer)
            {
                ((MarqueeFocusIndicatorRenderer)FocusIndicatorRenderer).Thickness = thickness;
            }
            else if (FocusIndicatorRenderer is SolidFocusIndicatorRenderer)
            {
                ((SolidFocusIndicatorRenderer)FocusIndicatorRenderer).Thickness = thickness;
            }
        }

        /// <summary>
        /// Fills the editor grid from a custom renderer's bitmap tiled over a size × size square,
        /// where size is the current thickness; for example a 2×2 bitmap [A B; C D] at size 3 gives
        /// rows A B A / C D C / A B A.
        /// </summary>
        private void Paint4CustomFocusIndicatorRenderer(IFocusIndicatorRenderer focusIndicatorRenderer)
        {
            if (focusIndicatorRenderer != null && focusIndicatorRenderer is CustomFocusIndicatorRenderer)
            {
                CustomFocusIndicatorRenderer r = (CustomFocusIndicatorRenderer)focusIndicatorRenderer;
                if (r.Bitmap != null)
                {
                    Bitmap bitmap = r.Bitmap;
                    TextureBrush tBrush = new TextureBrush(bitmap);
                    int size = Convert.ToInt32(FocusThicknessSpin.Value);
                    Bitmap resizedBitmap = new Bitmap(size, size);
                    Graphics g = System.Drawing.Graphics.FromImage(resizedBitmap);
                    g.FillRectangle(tBrush, new Rectangle(0, 0, size, size));
                    int i = 0;
                    int j = 0;
                    for (i = 0; i <= size - 1; i++)
                    {
                        for (j = 0; j <= size - 1; j++)
                        {
                            // Pixel (j, i) goes to cell [row i, column j], the reverse of the
                            // mapping used when building the bitmap from the grid.
                            GridEditorControl.ActiveSheet.Cells[i, j].BackColor = resizedBitmap.GetPixel(j, i);
                        }
                    }
                    g.Dispose();
                    resizedBitmap.Dispose();
                }
            }
        }

        /// <summary>
        /// Initialize/reset the preview spreadsheet with the original focus indicator setting
        /// </summary>
        private void LoadOriginalSetting()
        {
            // A null or unlisted stored renderer gives thickness 1, so the grid becomes a single
            // empty cell.
            int thickness = GetRenderThickness(_FocusIndicatorRenderer);
            FocusThicknessSpin.Value = (decimal)thickness;
            // Set after the spinner value so that, whatever the thickness handler put on the
            // preview, the preview ends up holding a copy of the stored renderer.
            GridPreviewControl.FocusRenderer = CreateRender(_FocusIndicatorRenderer);
            GridEditorControl.ActiveSheet.RowCount = thickness;
            GridEditorControl.ActiveSheet.ColumnCount = thickness;
            
            // Only a custom renderer has pixels to show; for any other renderer every grid cell's
            // color is cleared.
            if (_FocusIndicatorRenderer != null && _FocusIndicatorRenderer is CustomFocusIndicatorRenderer)
            {
                Paint4CustomFocusIndicatorRenderer(_FocusIndicatorRenderer);
            }
            else
            {
                GridEditorControl.ActiveSheet.Cells[0, 0, thickness - 1, thickness - 1].BackColor = Color.Empty;
            }

        }

        /// <summary>
        /// Reads Thickness from the first listed renderer type that matches; null, editing, image
        /// and other renderers give 1.
        /// </summary>
        public int GetRenderThickness(IFocusIndicatorRenderer focusIndicatorRenderer)
        {
            int thickness = 1;
            if (focusIndicatorRenderer is AnimatedDefaultFocusIndicatorRenderer)
            {
                thickness = Convert.ToInt32(((AnimatedDefaultFocusIndicatorRenderer)focusIndicatorRenderer).Thickness);
            }
            else if (focusIndicatorRenderer is CustomFocusIndicatorRenderer)
            {
                thickness = Convert.ToInt32(((CustomFocusIndicatorRenderer)focusIndicatorRenderer).Thickness);
            }
            else if (focusIndicatorRenderer is DefaultFocusIndicatorRenderer)
            {
                thickness = Convert.ToInt32(((DefaultFocusIndicatorRenderer)focusIndicatorRenderer).Thickness);
            }
            else if (focusIndicatorRenderer is EnhancedFocusIndicatorRenderer)
            {
                thickness = Convert.ToInt32(((EnhancedFocusIndicatorRenderer)focusIndicatorRenderer).Thickness);
            }
            else if (focusIndicatorRenderer is FlatFocusIndicatorRenderer)
            {
                thickness = Convert.ToInt32(((FlatFocusIndicatorRenderer)focusIndicatorRenderer).Thickness);
            }
            else if (focusIndicatorRenderer is MarqueeFocusIndicatorRenderer)
            {
                thickness = Convert.ToInt32(((MarqueeFocusIndicatorRenderer)focusIndicatorRenderer).Thickness);
            }
            else if (focusIndicatorRenderer is SolidFocusIndicatorRenderer)
            {
                thickness = Convert.ToInt32(((SolidFocusIndicatorRenderer)focusIndicatorRenderer).Thickness);
            }
            return thickness;
        }

        /// <summary>
        /// Makes a separate renderer of the same type with the same settings, so changes to the
        /// preview do not reach the given renderer; null or an unlisted type gives null.
        /// </summary>
        public IFocusIndicatorRenderer CreateRender(IFocusIndicatorRenderer focusIndicatorRenderer)
        {
            IFocusIndicatorRenderer renderer = null;
            int thickness = GetRenderThickness(focusIndicatorRenderer);
            if (focusIndicatorRenderer is AnimatedDefaultFocusIndicatorRenderer)
            {
                renderer = new AnimatedDefaultFocusIndicatorRenderer(thickness);
                ((AnimatedDefaultFocusIndicatorRenderer)renderer).Position = ((AnimatedDefaultFocusIndicatorRenderer)focusIndicatorRenderer).Position;
            }
            else if (focusIndicatorRenderer is CustomFocusIndicatorRenderer)
            {
                // Custom and enhanced renderers are copied with Clone; the other types are rebuilt
                // property by property.
                renderer = (CustomFocusIndicatorRenderer)((CustomFocusIndicatorRenderer)focusIndicatorRenderer).Clone();
            }
            else if (focusIndicatorRenderer is DefaultFocusIndicatorRenderer)
            {
                renderer = new DefaultFocusIndicatorRenderer(thickness);
            }
            else if (focusIndicatorRenderer is EditingFocusIndicatorRenderer)
            {
                renderer = new EditingFocusIndicatorRenderer();
                IBorder border = ((EditingFocusIndicatorRenderer)focusIndicatorRenderer).Border;
                ICloneable mynewvalue = null;
                // A null border stays null; a border that cannot be cloned is replaced by a black
                // line border.
                if (border != null)
                {
                    if (border is ICloneable)
                    {
                        mynewvalue = (ICloneable)((ICloneable)border).Clone();
                    }
                    else
                    {
                        mynewvalue = new LineBorder(Color.Black);
                    }
                }
                ((EditingFocusIndicatorRenderer)renderer).Border = (IBorder)mynewvalue;
            }
            else if (focusIndicatorRenderer is EnhancedFocusIndicatorRenderer)
            {
                renderer = (EnhancedFocusIndicatorRenderer)((EnhancedFocusIndicatorRenderer)focusIndicatorRenderer).Clone();
            }
            else if (focusIndicatorRenderer is FlatFocusIndicatorRenderer)
            {
                renderer = new FlatFocusIndicatorRenderer();
                ((FlatFocusIndicatorRenderer)renderer).BackColor = ((FlatFocusIndicatorRenderer)focusIndicatorRenderer).BackColor;
                ((FlatFocusIndicatorRenderer)renderer).Color = ((FlatFocusIndicatorRenderer)focusIndicatorRenderer).Color;
                ((FlatFocusIndicatorRenderer)renderer).Thickness = ((FlatFocusIndicatorRenderer)focusIndicatorRenderer).Thickness;
            }
            else if (focusIndicatorRenderer is ImageFocusIndicatorRenderer)
            {
                // The image is cloned when present so the copy has its own bitmap, and the
                // transparency color is carried over.
                Bitmap bitmap = (Bitmap)((ImageFocusIndicatorRenderer)focusIndicatorRenderer).Image;
                if (bitmap != null)
                {
                    bitmap = (Bitmap)bitmap.Clone();
                }
                renderer = new ImageFocusIndicatorRenderer(bitmap,
                    ((ImageFocusIndicatorRenderer)focusIndicatorRenderer).TransparencyColor);
            }
            else if (focusIndicatorRenderer is MarqueeFocusIndicatorRenderer)
            {
                renderer = new MarqueeFocusIndicatorRenderer();
                ((MarqueeFocusIndicatorRenderer)renderer).Position = ((MarqueeFocusIndicatorRenderer)focusIndicatorRenderer).Position;
                ((MarqueeFocusIndicatorRenderer)renderer).Thickness = ((MarqueeFocusIndicatorRenderer)focusIndicatorRenderer).Thickness;
                ((MarqueeFocusIndicatorRenderer)renderer).Color = ((MarqueeFocusIndicatorRenderer)focusIndicatorRenderer).Color;
            }
            else if (focusIndicatorRenderer is SolidFocusIndicatorRenderer)
            {
                renderer = new SolidFocusIndicatorRenderer();
                ((SolidFocusIndicatorRenderer)renderer).Color = ((SolidFocusIndicatorRenderer)focusIndicatorRenderer).Color;
                ((SolidFocusIndicatorRenderer)renderer).Thickness = ((SolidFocusIndicatorRenderer)focusIndicatorRenderer).Thickness;
            }
            return renderer;
        }

        private void FocusResetIndicator_Click(object sender, EventArgs e)
        {
            LoadOriginalSetting();
        }

        private void FocusClearIndicator_Click(object sender, EventArgs e)
        {
            // Resets to a 1×1 pattern with no color; setting Value to 1 also shrinks the editor
            // grid through the thickness handler.
            GridEditorControl.ActiveSheet.Cells[0, 0].BackColor = System.Drawing.Color.Empty;
            GridPreviewControl.FocusRenderer = new CustomFocusIndicatorRenderer(new Bitmap(1, 1), 1);
            FocusThicknessSpin.Value = 1;
        }

        private void FocusHelpBtn_Click( object sender, System.EventArgs e )
        {
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only designer components are disposed here; the grids, buttons and any picker still
            // in Controls are disposed by the base form along with its child controls.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /*******************************************************************
		 *  NOTE:
		 *  The following procedure is required by the Windows Form Designer.
		 *  It can be modified using the Windows Form Designer.
		 *  Do Not Modify It Using The Code Editor.
		******************************************************************/
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.Font = new System.Drawing.Font("Meiryo UI", 9f);
            this.Load += new System.EventHandler(FocusEditor_Load);
            this.btnOK = new System.Windows.Forms.Button();
            this.btnOK.Click += new System.EventHandler(FocusOKBtn_Click);
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnCancel.Click += new System.EventHandler(FocusCancelBtn_Click);
            this.GridEditorControl = new FarPoint.Win.Spread.RalraNo();
            this.FocusColorGrid_Sheet1 = new FarPoint.Win.Spread.SheetView();
            this.FocusEditor_GBPreview = new System.Windows.Forms.GroupBox();
            this.GridPreviewControl = new FarPoint.Win.Spread.RalraNo();
            this.FocusPreview_Sheet1 = new FarPoint.Win.Spread.SheetView();
            this.FocusEditor_ThicknessLabel = new System.Windows.Forms.Label();
            this.FocusThicknessSpin = new System.Windows.Forms.NumericUpDown();
            this.FocusThicknessSpin.TextChanged += new System.EventHandler(FocusThicknessSpin_TextChanged);
            this.FocusEditor_LoadImageBtn = new System.Windows.Forms.Button();
            this.FocusEditor_LoadImageBtn.Click += new System.EventHandler(FocusLoadImage_Click);
            this.FocusEditor_ResetBtn = new System.Windows.Forms.Button();
            this.FocusEditor_ResetBtn.Click += new System.EventHandler(FocusResetIndicator_Click);
            this.FocusEditor_ClearBtn = new System.Windows.Forms.Button();
            this.FocusEditor_ClearBtn.Click += new System.EventHandler(FocusClearIndicator_Click);


            ((System.ComponentModel.ISupportInitialize)this.GridEditorControl).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.FocusColorGrid_Sheet1).BeginInit();
            this.FocusEditor_GBPreview.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.GridPreviewControl).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.FocusPreview_Sheet1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.FocusThicknessSpin)).BeginInit();
            this.SuspendLayout();
            // btnOK
            this.btnOK.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnOK.Location = new System.Drawing.Point(347, 222);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(72, 24);
            this.btnOK.TabIndex = 7;
            this.btnOK.Text = "OK";
            // btnCancel
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnCancel.Location = new System.Drawing.Point(424, 222);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(72, 24);
            this.btnCancel.TabIndex = 8;
            this.btnCancel.Text = "Cancel";
            // GridEditorControl
            this.GridEditorControl.Location = new System.Drawing.Point(15, 13);
            this.GridEditorControl.Name = "FocusColorGrid";
            this.GridEditorControl.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] {
            this.FocusColorGrid_Sheet1});
            this.GridEditorControl.Size = new System.Drawing.Size(FocusColorGridDimension, FocusColorGridDimension);
            this.GridEditorControl.TabIndex = 0;
            // FocusColorGrid_Sheet1
            this.FocusColorGrid_Sheet1.Reset();
            this.FocusColorGrid_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
            this.FocusColorGrid_Sheet1.SheetName = "Sheet1";
            this.FocusColorGrid_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
            this.FocusColorGrid_Sheet1.Protect = false;
            // FocusEditor_GBPreview
            this.FocusEditor_GBPreview.BackColor = System.Drawing.Color.WhiteSmoke;
            this.FocusEditor_GBPreview.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.GridPreviewControl});
            this.FocusEditor_GBPreview.Location = new System.Drawing.Point(200, 7);
            this.FocusEditor_GBPreview.Name = "FocusEditor_GBPreview";
            this.FocusEditor_GBPreview.Size = new System.Drawing.Size(296, 201);
            this.FocusEditor_GBPreview.TabIndex = 6;
            this.FocusEditor_GBPreview.TabStop = false;
            this.FocusEditor_GBPreview.Text = "Preview";
            // GridPreviewControl
            this.GridPreviewControl.Location = new System.Drawing.Point(8, 24);
            this.GridPreviewControl.Name = "FocusPreview";
            this.GridPreviewControl.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] {
            this.FocusPreview_Sheet1});
            this.GridPreviewControl.Size = new System.Drawing.Size(280, 168);
            this.GridPreviewControl.TabIndex = 0;
            // FocusPreview_Sheet1
            this.FocusPreview_Sheet1.Reset();
            this.FocusPreview_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
            this.FocusPreview_Sheet1.SheetName = "Sheet1";
            this.FocusPreview_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
            this.FocusPreview_Sheet1.Protect = false;
            // FocusEditor_ThicknessLabel
            this.FocusEditor_ThicknessLabel.Location = new System.Drawing.Point(15, 191);
            this.FocusEditor_ThicknessLabel.Name = "FocusEditor_ThicknessLabel";
            this.FocusEditor_ThicknessLabel.Size = new System.Drawing.Size(104, 16);
            this.FocusEditor_ThicknessLabel.TabIndex = 1;

            this.FocusEditor_ThicknessLabel.Text = "Thickness";

            // FocusThicknessSpin
            this.FocusThicknessSpin.Location = new System.Drawing.Point(123, 189);
            this.FocusThicknessSpin.Maximum = new decimal(new int[] {
            16,
            0,
            0,
            0});
            this.FocusThicknessSpin.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.FocusThicknessSpin.Name = "FocusThicknessSpin";
            this.FocusThicknessSpin.Size = new System.Drawing.Size(48, 20);
            this.FocusThicknessSpin.TabIndex = 2;
            this.FocusThicknessSpin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.FocusThicknessSpin.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});


            // FocusEditor_LoadImageBtn
            this.FocusEditor_LoadImageBtn.Location = new System.Drawing.Point(76, 222);
            this.FocusEditor_LoadImageBtn.Name = "FocusEditor_LoadImageBtn";
            this.FocusEditor_LoadImageBtn.Size = new System.Drawing.Size(88, 24);
            this.FocusEditor_LoadImageBtn.TabIndex = 4;

            this.FocusEditor_LoadImageBtn.Text = "Load Image...";


            // FocusEditor_ResetBtn
            this.FocusEditor_ResetBtn.Location = new System.Drawing.Point(169, 222);
            this.FocusEditor_ResetBtn.Name = "FocusEditor_ResetBtn";
            this.FocusEditor_ResetBtn.Size = new System.Drawing.Size(72, 24);
            this.FocusEditor_ResetBtn.TabIndex = 5;

            this.FocusEditor_ResetBtn.Text = "Reset";


            // FocusEditor_ClearBtn
            this.FocusEditor_ClearBtn.Location = new System.Drawing.Point(8, 222);
            this.FocusEditor_ClearBtn.Name = "FocusEditor_ClearBtn";
            this.FocusEditor_ClearBtn.Size = new System.Drawing.Size(63, 24);
            this.FocusEditor_ClearBtn.TabIndex = 3;

            this.FocusEditor_ClearBtn.Text = "Clear";
            // FocusEditorForm
            this.AcceptButton = this.btnOK;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(506, 255);
            this.Controls.Add(this.FocusEditor_ClearBtn);
            this.Controls.Add(this.FocusEditor_ResetBtn);
            this.Controls.Add(this.FocusEditor_LoadImageBtn);
            this.Controls.Add(this.FocusThicknessSpin);
            this.Controls.Add(this.FocusEditor_ThicknessLabel);
            this.Controls.Add(this.FocusEditor_GBPreview);
            this.Controls.Add(this.GridEditorControl);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FocusEditorForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Focus Indicator Editor";

            ((System.ComponentModel.ISupportInitialize)this.GridEditorControl).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.FocusColorGrid_Sheet1).EndInit();
            this.FocusEditor_GBPreview.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)this.GridPreviewControl).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.FocusPreview_Sheet1).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.FocusThicknessSpin)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
