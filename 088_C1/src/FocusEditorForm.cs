/*
 * Lets the user design a focus indicator by coloring a square grid of cells whose side equals the
 * chosen thickness, while a 10x10 preview grid shows the resulting renderer. A renderer passed in
 * through FocusRenderer is kept in _CurrentFocus, and the preview receives a copy made by
 * NewFocusRendererOfSameType, so edits act on that copy until OK is pressed. Picking colors,
 * loading an image or changing thickness writes cell colors, then UpdateFocusRenderer converts the
 * cells into a bitmap and installs a CustomFocusIndicatorRenderer on the preview. OK stores the
 * preview renderer in _CurrentFocus; Cancel and Reset rebuild the grid and preview from
 * _CurrentFocus through Initialize.
 */
using FarPoint.Win;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet.Win;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

internal class FocusEditorForm : System.Windows.Forms.Form
{

    /// <summary>
    /// Picker currently open over the form; a new one is created on each ShowDropDown and removed
    /// from Controls once a color is chosen.
    /// </summary>
    private ColorPicker _ColorPicker;
    /// <summary>
    /// Cell that opened the picker; ForeBackColorSet colors only this cell when the grid has no
    /// selection.
    /// </summary>
    private int _Row;

    private int _Column;
    /// <summary>
    /// Side in pixels of the color grid; each cell is GRID_WIDTH divided by the thickness, so
    /// thickness 4 gives 40-pixel cells.
    /// </summary>
    private const int GRID_WIDTH = 160;

    /// <summary>
    /// Renderer handed in by the caller and handed back after OK; the preview grid normally holds a
    /// separate object derived from it.
    /// </summary>
    private IFocusIndicatorRenderer _CurrentFocus;
    private System.ComponentModel.IContainer _components;
    protected System.Windows.Forms.Button OkButton;
    protected System.Windows.Forms.Button buttonCancel;
    internal FarPoint.Win.Spread.RalraNo FocusColorGrid;
    internal FarPoint.Win.Spread.SheetView FocusColorSheet;
    internal System.Windows.Forms.GroupBox PreviewGroupBox;
    internal FarPoint.Win.Spread.RalraNo PreviewGrid;
    internal FarPoint.Win.Spread.SheetView PreviewSheet;
    internal System.Windows.Forms.NumericUpDown ThicknessSpin;
    internal System.Windows.Forms.Label ThicknessLabel;
    internal System.Windows.Forms.Button ClearButton;
    internal System.Windows.Forms.Button LoadImageButton;
    internal System.Windows.Forms.Button ResetButton;

    /// <summary>
    /// Builds the controls first, because ApplyFormResources receives the form only after they
    /// exist.
    /// </summary>
    public FocusEditorForm()
    {
        InitializeComponent();

        ControlResourceManager rm = new ControlResourceManager(typeof(FocusEditorForm));
        rm.ApplyFormResources(this, null);

    }

    /// <summary>
    /// Configures both grids and wires their handlers, then calls Initialize so the grid and
    /// preview match _CurrentFocus. ValueChanged is wired here, so thickness changes made through
    /// the FocusRenderer setter before the form loads do not run UpdateFocusThickness.
    /// </summary>
    private void FocusEditor_Load(object sender, System.EventArgs e)
    {
        this.ThicknessSpin.ValueChanged += new System.EventHandler(this.UpdateFocusThickness);
        this.PreviewGrid.VerticalScrollBarPolicy = ScrollBarPolicy.AsNeeded;
        this.PreviewGrid.HorizontalScrollBarPolicy = ScrollBarPolicy.AsNeeded;
        this.PreviewGrid.ActiveSheet.ColumnCount = 10;
        this.PreviewGrid.ActiveSheet.RowCount = 10;
         InputMap imap = null;

        // Tab, Shift+Tab, Escape and Enter are mapped to SpreadActions.None in both input maps, so
        // the preview grid performs no action of its own for these keys.
        imap = this.PreviewGrid.GetInputMap(InputMapMode.WhenAncestorOfFocused);
        imap.Put(new FarPoint.Win.Spread.Keystroke(System.Windows.Forms.Keys.Tab, System.Windows.Forms.Keys.None), FarPoint.Win.Spread.SpreadActions.None);
        imap.Put(new FarPoint.Win.Spread.Keystroke(System.Windows.Forms.Keys.Tab, System.Windows.Forms.Keys.Shift), FarPoint.Win.Spread.SpreadActions.None);
        imap.Put(new FarPoint.Win.Spread.Keystroke(System.Windows.Forms.Keys.Escape, System.Windows.Forms.Keys.None), FarPoint.Win.Spread.SpreadActions.None);
        imap.Put(new FarPoint.Win.Spread.Keystroke(System.Windows.Forms.Keys.Enter, System.Windows.Forms.Keys.None), FarPoint.Win.Spread.SpreadActions.None);

        imap = this.PreviewGrid.GetInputMap(InputMapMode.WhenFocused);
        imap.Put(new FarPoint.Win.Spread.Keystroke(System.Windows.Forms.Keys.Tab, System.Windows.Forms.Keys.None), FarPoint.Win.Spread.SpreadActions.None);
        imap.Put(new FarPoint.Win.Spread.Keystroke(System.Windows.Forms.Keys.Tab, System.Windows.Forms.Keys.Shift), FarPoint.Win.Spread.SpreadActions.None);
        imap.Put(new FarPoint.Win.Spread.Keystroke(System.Windows.Forms.Keys.Escape, System.Windows.Forms.Keys.None), FarPoint.Win.Spread.SpreadActions.None);
        imap.Put(new FarPoint.Win.Spread.Keystroke(System.Windows.Forms.Keys.Enter, System.Windows.Forms.Keys.None), FarPoint.Win.Spread.SpreadActions.None);

        // The color grid is white, has no scroll bars, headers or border, and its cells are
        // locked, so cells take colors only through the picker.
        this.FocusColorGrid.BackColor = Color.White;
        this.FocusColorGrid.ActiveSheet.DefaultStyle.BackColor = Color.White;
        this.FocusColorGrid.VerticalScrollBarPolicy = ScrollBarPolicy.Never;
           this.FocusColorGrid.HorizontalScrollBarPolicy = ScrollBarPolicy.Never;
        this.FocusColorGrid.ActiveSheet.ColumnHeaderVisible = false;

        this.FocusColorGrid.ActiveSheet.RowHeaderVisible = false;
        this.FocusColorGrid.BorderStyle = BorderStyle.None;
        // Thickness n gives an n by n grid of cells that are 160/n pixels each, plus 2 pixels
        // overall; for thickness 3, cells are 53.33 pixels and the grid is 3 * 53.33 + 2 = 162
        // pixels wide.
        this.FocusColorGrid.ActiveSheet.ColumnCount = Convert.ToInt32(this.ThicknessSpin.Value);
        this.FocusColorGrid.ActiveSheet.RowCount = Convert.ToInt32(this.ThicknessSpin.Value);
        this.FocusColorGrid.ActiveSheet.Columns.Default.Width = Convert.ToSingle(GRID_WIDTH) / Convert.ToSingle(Convert.ToSingle(this.ThicknessSpin.Value) );
        this.FocusColorGrid.ActiveSheet.Rows.Default.Height = Convert.ToSingle(GRID_WIDTH) / Convert.ToSingle(Convert.ToSingle(this.ThicknessSpin.Value) );
        this.FocusColorGrid.Width = Convert.ToInt32(Convert.ToSingle(this.ThicknessSpin.Value) * this.FocusColorGrid.ActiveSheet.Columns.Default.Width) + 2;
        this.FocusColorGrid.Height = Convert.ToInt32(Convert.ToSingle(this.ThicknessSpin.Value) * this.FocusColorGrid.ActiveSheet.Rows.Default.Height) + 2;
        this.FocusColorGrid.ActiveSheet.DefaultStyle.Locked = true;

        imap = this.FocusColorGrid.GetInputMap(InputMapMode.WhenAncestorOfFocused);
        imap.Put(new FarPoint.Win.Spread.Keystroke(System.Windows.Forms.Keys.Tab, System.Windows.Forms.Keys.None), FarPoint.Win.Spread.SpreadActions.None);
        imap.Put(new FarPoint.Win.Spread.Keystroke(System.Windows.Forms.Keys.Tab, System.Windows.Forms.Keys.Shift), FarPoint.Win.Spread.SpreadActions.None);
        imap.Put(new FarPoint.Win.Spread.Keystroke(System.Windows.Forms.Keys.Escape, System.Windows.Forms.Keys.None), FarPoint.Win.Spread.SpreadActions.None);
        imap.Put(new FarPoint.Win.Spread.Keystroke(System.Windows.Forms.Keys.Enter, System.Windows.Forms.Keys.None), FarPoint.Win.Spread.SpreadActions.None);

        imap = this.FocusColorGrid.GetInputMap(InputMapMode.WhenFocused);
        imap.Put(new FarPoint.Win.Spread.Keystroke(System.Windows.Forms.Keys.Tab, System.Windows.Forms.Keys.None), FarPoint.Win.Spread.SpreadActions.None);
        imap.Put(new FarPoint.Win.Spread.Keystroke(System.Windows.Forms.Keys.Tab, System.Windows.Forms.Keys.Shift), FarPoint.Win.Spread.SpreadActions.None);
        imap.Put(new FarPoint.Win.Spread.Keystroke(System.Windows.Forms.Keys.Escape, System.Windows.Forms.Keys.None), FarPoint.Win.Spread.SpreadActions.None);
        imap.Put(new FarPoint.Win.Spread.Keystroke(System.Windows.Forms.Keys.Enter, System.Windows.Forms.Keys.None), FarPoint.Win.Spread.SpreadActions.None);

        // Space on the active cell, a double-click or a right-click opens the color picker.
        this.FocusColorGrid.KeyUp += new System.Windows.Forms.KeyEventHandler(this.FocusColorGrid_KeyUp);

        this.FocusColorGrid.CellClick += new FarPoint.Win.Spread.CellClickEventHandler(this.FocusColorGrid_CellClick);
        this.FocusColorGrid.CellDoubleClick += new FarPoint.Win.Spread.CellClickEventHandler(this.FocusColorGrid_CellDoubleClick);
        Initialize();

    }

    /// <summary>
    /// Starts the picker at the cell's own color, or at the grid's default white when the cell has
    /// none, and places it just below the color grid at the same width. The cell position is stored
    /// for ForeBackColorSet, which the picker's ColorChanged event calls.
    /// </summary>
    private void ShowDropDown(int Row, int Column)
    {
        System.Drawing.Color forecol = new System.Drawing.Color();
        this._Row = Row;
        this._Column = Column;

        if (this.FocusColorGrid.ActiveSheet.Cells[_Row, _Column].BackColor.IsEmpty)
        {
            forecol = this.FocusColorGrid.ActiveSheet.DefaultStyle.BackColor;
        }
        else
        {
            forecol = this.FocusColorGrid.ActiveSheet.Cells[_Row, _Column].BackColor;
        }

        _ColorPicker = new FarPoint.Win.ColorPicker(forecol, true);
        _ColorPicker.Location = new Point(this.FocusColorGrid.Location.X,this.FocusColorGrid.Location.Y + this.FocusColorGrid.Height);

        _ColorPicker.Width = this.FocusColorGrid.Width;

        this._ColorPicker.Name = "focusGridColorPicker";
        this._ColorPicker.ColorChanged += new System.EventHandler(this.ForeBackColorSet);

        this.Controls.Add(_ColorPicker);
        _ColorPicker.ShowDropDown();
    }

    /// <summary>
    /// Opens the picker for the active cell, so cells can be colored from the keyboard.
    /// </summary>
    private void FocusColorGrid_KeyUp(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Space)
        {
            ShowDropDown(Convert.ToInt32(FocusColorGrid.ActiveSheet.ActiveRowIndex), Convert.ToInt32(FocusColorGrid.ActiveSheet.ActiveColumnIndex));
        }
    }

    private void FocusColorGrid_CellDoubleClick(object sender, FarPoint.Win.Spread.CellClickEventArgs e)
    {
        ShowDropDown(Convert.ToInt32(e.Row), Convert.ToInt32(e.Column));
    }

    /// <summary>
    /// On a right-click with no selection, the clicked cell becomes the active cell before the
    /// picker opens.
    /// </summary>
    private void FocusColorGrid_CellClick(object sender, FarPoint.Win.Spread.CellClickEventArgs e)
    {
        if (e.Button == MouseButtons.Right)
        {
            //adding the code to update the active cell using right
            //click, which would help to select and display the
            // color picker
            if (FocusColorGrid.ActiveSheet.SelectionCount == 0)
            {
                this.FocusColorGrid.ActiveSheet.ActiveRowIndex = e.Row;
                this.FocusColorGrid.ActiveSheet.ActiveColumnIndex = e.Column;
            }

            ShowDropDown(Convert.ToInt32(e.Row), Convert.ToInt32(e.Column));
        }

    }

    /// <summary>
    /// With no selection, only the stored cell gets the picked color; otherwise every cell of the
    /// first selection range does, e.g. Row 1 with RowCount 2 covers rows 1 and 2. The picker is
    /// then removed from the form.
    /// </summary>
    private void ForeBackColorSet(object sender, System.EventArgs e)
    {
        if (this.FocusColorGrid.ActiveSheet.SelectionCount == 0)
        {
            this.FocusColorGrid.ActiveSheet.Cells[_Row, _Column].BackColor = this._ColorPicker.Color;
        }
        else
        {
            FarPoint.Win.Spread.Model.CellRange range = this.FocusColorGrid.ActiveSheet.GetSelection(0);
            for (int i = range.Row; i <= Convert.ToInt32(range.Row + range.RowCount) - 1; i++)
            {
                for (int j = range.Column; j <= Convert.ToInt32(range.Column + range.ColumnCount) - 1; j++)
                {
                    this.FocusColorGrid.ActiveSheet.Cells[i,j].BackColor = this._ColorPicker.Color;
                }
            }
        }
        this.Controls.Remove(_ColorPicker);
        // With no renderer yet, the FocusRenderer setter stores a new Enhanced renderer at the
        // current thickness, and that same instance is then put on the preview, replacing the copy
        // the setter made.
        if (FocusRenderer == null)
        {
            this.FocusRenderer = new EnhancedFocusIndicatorRenderer(Convert.ToInt32(this.ThicknessSpin.Value)); 
            this.PreviewGrid.FocusRenderer = this.FocusRenderer;
        }
        // Passing true makes the preview use a custom bitmap renderer even if it currently shows a
        // renderer of another kind.
        UpdateFocusRenderer(true);
    }

    /// <summary>
    /// Rebuilds the preview from the grid's cell colors. It runs only when _CurrentFocus is set and
    /// either the preview already has a custom renderer or the caller forces it. Grid row i, column
    /// j becomes pixel x = j, y = i of a thick by thick bitmap.
    /// </summary>
    private void UpdateFocusRenderer(bool forceCreateImageRenderer)
    {
        if ((this.FocusRenderer != null) && ((this.PreviewGrid.FocusRenderer is CustomFocusIndicatorRenderer) || forceCreateImageRenderer))
        {
            int thick = Convert.ToInt32(this.ThicknessSpin.Value);
            Bitmap curColors = new Bitmap(thick, thick);

            int i = 0;
            int j = 0;
            bool setIt = false;

            for (i = 0; i <= thick - 1; i++)
            {
                for (j = 0; j <= thick - 1; j++)
                {
                    Color myCell = this.FocusColorGrid.ActiveSheet.Cells[i,j].BackColor;
                    curColors.SetPixel(j, i, myCell);
                }
            }

            Bitmap curColors2 = null;
            Bitmap curImage = null;

            // When the stored custom renderer's bitmap is narrower than the thickness, it is tiled
            // into a thick by thick bitmap, so a 2-pixel image at thickness 4 repeats twice in
            // each direction.
            if (this._CurrentFocus is CustomFocusIndicatorRenderer)
            {
                curImage = ((CustomFocusIndicatorRenderer)this._CurrentFocus).Bitmap;
                if ((curImage != null) && (curImage.Width < thick))
                {
                    TextureBrush tBrush = new TextureBrush(curImage);
                    curColors2 = new Bitmap(thick, thick);
                    Graphics g = Graphics.FromImage(curColors2);
                    g.FillRectangle(tBrush, new Rectangle(0, 0, thick, thick));
                    tBrush.Dispose();
                    g.Dispose();

                } 
            }

            // setIt becomes true when there is no tiled image to compare against, or at the first
            // pixel where the grid differs from the tiled image.
            if (curColors2 == null)
            {
                setIt = true;
            }
            else
            {
                for (i = 0; i <= thick - 1; i++)
                {
                    for (j = 0; j <= thick - 1; j++)
                    {
                        if (setIt == false)
                        {
                            if (!curColors.GetPixel(i, j).Equals(curColors2.GetPixel(i, j)))
                            {
                                setIt = true;
                            }
                        }
                    }
                }
            }

            // If the grid changed, the preview gets the grid bitmap. If it still matches the tiled
            // image, the preview is built from the original smaller image instead, which keeps its
            // repeating pattern.
            if (setIt)
            {
                this.PreviewGrid.FocusRenderer = new CustomFocusIndicatorRenderer(curColors, thick);
            }
            else if (curColors2 != null)
            {
                this.PreviewGrid.FocusRenderer = new CustomFocusIndicatorRenderer(curImage, thick);
                curColors2.Dispose();
            }
            curColors.Dispose();
        }
    }

    /// <summary>
    /// Null, image and editing renderers are replaced by a flat black renderer at the new
    /// thickness, because SetRenderer_Thickness has no Thickness to set on those kinds.
    /// </summary>
    private void UpdateFocusThickness(object sender, System.EventArgs e)
    {
        if ((this.PreviewGrid.FocusRenderer == null) || (this.PreviewGrid.FocusRenderer is ImageFocusIndicatorRenderer) || (this.PreviewGrid.FocusRenderer is EditingFocusIndicatorRenderer))
        {
            this.PreviewGrid.FocusRenderer = new FlatFocusIndicatorRenderer(Convert.ToInt32(this.ThicknessSpin.Value), System.Drawing.Color.Black, System.Drawing.Color.Empty);
        }
        // Resizes the color grid with the same formula Load uses, so cell size and control size
        // follow the new thickness.
        this.FocusColorGrid.ActiveSheet.ColumnCount = Convert.ToInt32(this.ThicknessSpin.Value);
        this.FocusColorGrid.ActiveSheet.RowCount = Convert.ToInt32(this.ThicknessSpin.Value);
        this.FocusColorGrid.ActiveSheet.Columns.Default.Width = Convert.ToSingle(GRID_WIDTH) / Convert.ToSingle(this.ThicknessSpin.Value);
        this.FocusColorGrid.ActiveSheet.Rows.Default.Height = Convert.ToSingle(GRID_WIDTH) / Convert.ToSingle(this.ThicknessSpin.Value);
        this.FocusColorGrid.Width = Convert.ToInt32(Convert.ToSingle(this.ThicknessSpin.Value) * this.FocusColorGrid.ActiveSheet.Columns.Default.Width) + 2;
        this.FocusColorGrid.Height = Convert.ToInt32(Convert.ToSingle(this.ThicknessSpin.Value) * this.FocusColorGrid.ActiveSheet.Rows.Default.Height) + 2;
        // Thickness is applied first, then the custom bitmap is rebuilt, then the grid is refilled
        // from the custom bitmap tiled to the new size. Invalidate repaints the preview.
        SetRenderer_Thickness(this.PreviewGrid.FocusRenderer, Convert.ToInt32(this.ThicknessSpin.Value));
        UpdateFocusRenderer(false);

        SetFocusRenderer_Image(this.PreviewGrid.FocusRenderer);
        this.PreviewGrid.Invalidate();
    }

    /// <summary>
    /// Rebuilds the preview from the grid one last time, then publishes the preview renderer itself
    /// as the result that callers read through FocusRenderer.
    /// </summary>
    private void buttonOk_Click(object sender, System.EventArgs e)
    {
        UpdateFocusRenderer(false);
        this._CurrentFocus = this.PreviewGrid.FocusRenderer;
        this.DialogResult = System.Windows.Forms.DialogResult.OK;
        this.Close();
    }

    /// <summary>
    /// Initialize resets the spin, grid and preview from _CurrentFocus, which itself is left as it
    /// was.
    /// </summary>
    private void buttonCancel_Click(object sender, System.EventArgs e)
    {
        Initialize();
        UpdateFocusRenderer(false);
        this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.Close();
    }

    /// <summary>
    /// Parses typed text into the spin. When the text is not a number, or falls outside the 1 to 16
    /// range so that setting Value throws, the text is reset to the current value. Only the row and
    /// column counts are updated here; cell sizes are set by UpdateFocusThickness.
    /// </summary>
    private void FocusThicknessSpin_TextChanged(object sender, System.EventArgs e)
    {
        try
        {
            this.ThicknessSpin.Value = Convert.ToInt32(this.ThicknessSpin.Text);
        }
        catch
        {
            this.ThicknessSpin.Text = this.ThicknessSpin.Value.ToString();
        }
        this.FocusColorGrid.ActiveSheet.RowCount = Convert.ToInt32(this.ThicknessSpin.Value);
        this.FocusColorGrid.ActiveSheet.ColumnCount = Convert.ToInt32(this.ThicknessSpin.Value);
        UpdateFocusRenderer(false);
    }

    /// <summary>
    /// Getter returns the stored renderer. Setter stores it, gives the preview an independent copy
    /// and syncs the thickness spin; a null value leaves the preview with no renderer and the spin
    /// unchanged.
    /// </summary>
    public IFocusIndicatorRenderer FocusRenderer
    {
        get { return this._CurrentFocus; }
        set
        {
            this._CurrentFocus = value;
            this.PreviewGrid.FocusRenderer = NewFocusRendererOfSameType(value);

            if (value != null)
            {
                this.ThicknessSpin.Value = GetRenderer_Thickness(value);
            }
        }
    }

    /// <summary>
    /// Loads a picture into the color grid. Filter and title text come from the form's resources,
    /// and any failure while loading or reading the file is reported in a warning box that uses the
    /// color grid's MessageBoxCaption.
    /// </summary>
    private void FocusEditor_LoadImageBtn_Click(object sender, System.EventArgs e)
    {
        System.Resources.ResourceManager rm = new System.Resources.ResourceManager(typeof(FocusEditorForm));

        try
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.CheckFileExists = true;
            dlg.DefaultExt = "bmp";
            dlg.Multiselect = false;
            dlg.Filter = System.Convert.ToString(rm.GetString("FocusEditorForm.OpenFileDlgFilter"));
            dlg.FilterIndex = 0;
            dlg.Title = System.Convert.ToString(rm.GetString("FocusEditorForm.OpenFileDlgText"));
            if ((System.Windows.Forms.DialogResult.OK == dlg.ShowDialog(this)))
            {
                System.Drawing.Image curImage = System.Drawing.Image.FromFile(dlg.FileName);
                // A metafile is drawn into a bitmap of the same size, because the pixels are then
                // read with Bitmap.GetPixel.
                if (curImage is System.Drawing.Imaging.Metafile)
                {

                    System.Drawing.Bitmap tempImage = new System.Drawing.Bitmap(curImage.Width, curImage.Height, curImage.PixelFormat);
                    System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(tempImage);
                    g.DrawImage(curImage, 0, 0);
                    curImage.Dispose();
                    curImage = tempImage;
                    g.Dispose();
                }
                Bitmap curBitmap = (System.Drawing.Bitmap)curImage;

                int i = 0;
                int j = 0;
                // Only the top-left corner that fits is copied: thickness 8 and a 5 by 3 image
                // fill rows 0-2 and columns 0-4, and the other cells keep their previous colors.
                int maxColumn = Convert.ToInt32(Math.Min(this.ThicknessSpin.Value, curBitmap.Width));
                int maxRow = Convert.ToInt32(Math.Min(this.ThicknessSpin.Value, curBitmap.Height));

                for (i = 0; i <= maxRow - 1; i++)
                {
                    for (j = 0; j <= maxColumn - 1; j++)
                    {
                        this.FocusColorGrid.ActiveSheet.Cells[i,j].BackColor = curBitmap.GetPixel(j, i);
                    }
                }

                if (curBitmap != null)
                {
                    // The full image goes on the preview first, so UpdateFocusRenderer compares
                    // the grid against it and tiles it when it is narrower than the thickness.
                    int thick = Convert.ToInt32(this.ThicknessSpin.Value);
                    this.PreviewGrid.FocusRenderer = new CustomFocusIndicatorRenderer(curBitmap, thick);
                    UpdateFocusRenderer(true);

                }
            }
        }
        catch (System.Exception exep)
        {
            System.Windows.Forms.MessageBox.Show(exep.Message, this.FocusColorGrid.MessageBoxCaption, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        }
    }

    /// <summary>
    /// Sets Thickness on the seven renderer kinds that have one; any other kind, including image
    /// and editing renderers, is left unchanged.
    /// </summary>
    private void SetRenderer_Thickness(IFocusIndicatorRenderer iRenderer, int newValue)
    {
        if (iRenderer is AnimatedDefaultFocusIndicatorRenderer)
        {
            ((AnimatedDefaultFocusIndicatorRenderer)iRenderer).Thickness = newValue;
        }
        else if (iRenderer is CustomFocusIndicatorRenderer)
        {
            ((CustomFocusIndicatorRenderer)iRenderer).Thickness = newValue;
        }
        else if (iRenderer is DefaultFocusIndicatorRenderer)
        {
            ((DefaultFocusIndicatorRenderer)iRenderer).Thickness = newValue;
        }
        else if (iRenderer is EnhancedFocusIndicatorRenderer)
        {
            ((EnhancedFocusIndicatorRenderer)iRenderer).Thickness = newValue;
        }
        else if (iRenderer is FlatFocusIndicatorRenderer)
        {
            ((FlatFocusIndicatorRenderer)iRenderer).Thickness = newValue;
        }
        else if (iRenderer is MarqueeFocusIndicatorRenderer)
        {
            ((MarqueeFocusIndicatorRenderer)iRenderer).Thickness = newValue;
        }
        else if (iRenderer is SolidFocusIndicatorRenderer)
        {
            ((SolidFocusIndicatorRenderer)iRenderer).Thickness = newValue;
        }
    }

    /// <summary>
    /// Shows a custom renderer's bitmap in the grid by tiling it to a thick by thick square and
    /// copying each pixel into the matching cell. A 3-pixel image at thickness 5 gives source
    /// columns 0, 1, 2, 0, 1. For any other renderer, or a missing bitmap, the grid is left
    /// unchanged.
    /// </summary>
    private void SetFocusRenderer_Image(IFocusIndicatorRenderer inFocus)
    {
        if ((inFocus != null) && (inFocus is CustomFocusIndicatorRenderer))
        {
            CustomFocusIndicatorRenderer cFocus = (CustomFocusIndicatorRenderer)inFocus;
            if (cFocus.Bitmap != null)
            {
                Bitmap customImage = cFocus.Bitmap;

                TextureBrush tBrush = new TextureBrush(customImage);

                int thick = Convert.ToInt32(this.ThicknessSpin.Value);
                Bitmap newImage = new Bitmap(thick, thick);
                Graphics g = Graphics.FromImage(newImage);
                g.FillRectangle(tBrush, new Rectangle(0, 0, thick, thick));

                int i = 0;
                int j = 0;

                for (i = 0; i <= thick - 1; i++)
                {
                    for (j = 0; j <= thick - 1; j++)
                    {
                        this.FocusColorGrid.ActiveSheet.Cells[i, j].BackColor = newImage.GetPixel(j, i);
                    }
                }
                g.Dispose();
                newImage.Dispose();
            }
        }
    }

    /// <summary>
    /// Puts the spin, preview and grid back to the state that _CurrentFocus describes. With no
    /// renderer, or a kind without a Thickness, the thickness is 1. Setting the spin after Load may
    /// raise UpdateFocusThickness, but the preview is replaced again on the next line.
    /// </summary>
    private void Initialize()
    {
        int curThickness = GetRenderer_Thickness(this._CurrentFocus);
        this.ThicknessSpin.Value = curThickness;
        this.PreviewGrid.FocusRenderer = NewFocusRendererOfSameType(this._CurrentFocus);
        this.FocusColorGrid.ActiveSheet.RowCount = curThickness;
        this.FocusColorGrid.ActiveSheet.ColumnCount = curThickness;

        if ((this._CurrentFocus != null) && (this._CurrentFocus is CustomFocusIndicatorRenderer))
        {
            SetFocusRenderer_Image(this._CurrentFocus);
        }
        else
        {
            // Cells without a color make the picker start from the grid's default white. This
            // range covers the whole curThickness by curThickness grid.
            this.FocusColorGrid.ActiveSheet.Cells[0, 0, curThickness - 1, curThickness - 1].BackColor = Color.Empty;
        }
    }

    /// <summary>
    /// Returns 1 for null and for any renderer kind not listed here, such as image or editing
    /// renderers.
    /// </summary>
    public int GetRenderer_Thickness(IFocusIndicatorRenderer iRenderer)
    {
        int curValue = 1;
        if (iRenderer is AnimatedDefaultFocusIndicatorRenderer)
        {
            curValue = Convert.ToInt32(((AnimatedDefaultFocusIndicatorRenderer)iRenderer).Thickness);
        }
        else if (iRenderer is CustomFocusIndicatorRenderer)
        {
            curValue = Convert.ToInt32(((CustomFocusIndicatorRenderer)iRenderer).Thickness);
        }
        else if (iRenderer is DefaultFocusIndicatorRenderer)
        {
            curValue = Convert.ToInt32(((DefaultFocusIndicatorRenderer)iRenderer).Thickness);
        }
        else if (iRenderer is EnhancedFocusIndicatorRenderer)
        {
            curValue = Convert.ToInt32(((EnhancedFocusIndicatorRenderer)iRenderer).Thickness);
        }
        else if (iRenderer is FlatFocusIndicatorRenderer)
        {
            curValue = Convert.ToInt32(((FlatFocusIndicatorRenderer)iRenderer).Thickness);
        }
        else if (iRenderer is MarqueeFocusIndicatorRenderer)
        {
            curValue = Convert.ToInt32(((MarqueeFocusIndicatorRenderer)iRenderer).Thickness);
        }
        else if (iRenderer is SolidFocusIndicatorRenderer)
        {
            curValue = Convert.ToInt32(((SolidFocusIndicatorRenderer)iRenderer).Thickness);
        }

        return curValue;
    }

    /// <summary>
    /// Builds a separate renderer of the same kind, so that preview edits do not change the source
    /// object. Custom and enhanced renderers are cloned; the other kinds are rebuilt from their
    /// thickness, color, position or image. Null or an unlisted kind gives null.
    /// </summary>
    public IFocusIndicatorRenderer NewFocusRendererOfSameType(IFocusIndicatorRenderer iRenderer)
    {
        IFocusIndicatorRenderer retRenderer = null;
        int tempValue = GetRenderer_Thickness(iRenderer);

        if (iRenderer is AnimatedDefaultFocusIndicatorRenderer)
        {
            retRenderer = new AnimatedDefaultFocusIndicatorRenderer(tempValue);
            ((AnimatedDefaultFocusIndicatorRenderer)retRenderer).Position = ((AnimatedDefaultFocusIndicatorRenderer)iRenderer).Position;
        }
        else if (iRenderer is CustomFocusIndicatorRenderer)
        {
            retRenderer = (CustomFocusIndicatorRenderer)((CustomFocusIndicatorRenderer)iRenderer).Clone();
        }

        else if (iRenderer is DefaultFocusIndicatorRenderer)
        {
            retRenderer = new DefaultFocusIndicatorRenderer(tempValue);
        }
        else if (iRenderer is EditingFocusIndicatorRenderer)
        {
            retRenderer = new EditingFocusIndicatorRenderer();
            // A null border stays null. A border that cannot be cloned becomes a black line
            // border.
            IBorder origBorder = ((EditingFocusIndicatorRenderer)iRenderer).Border;
            ICloneable clonedBorder = null;
            if (origBorder != null)
            {
                if (origBorder is ICloneable)
                {
                    clonedBorder = (ICloneable)((ICloneable)origBorder).Clone();
                }
                else
                {
                    clonedBorder = new LineBorder(Color.Black);

                }
            }
            ((EditingFocusIndicatorRenderer)retRenderer).Border = (IBorder)clonedBorder;
        }
        else if (iRenderer is EnhancedFocusIndicatorRenderer)
        {
            retRenderer = (EnhancedFocusIndicatorRenderer)((EnhancedFocusIndicatorRenderer)iRenderer).Clone();
        }
        else if (iRenderer is FlatFocusIndicatorRenderer)
        {
            retRenderer = new FlatFocusIndicatorRenderer();
            ((FlatFocusIndicatorRenderer)retRenderer).BackColor = ((FlatFocusIndicatorRenderer)iRenderer).BackColor;
            ((FlatFocusIndicatorRenderer)retRenderer).Color = ((FlatFocusIndicatorRenderer)iRenderer).Color;
            ((FlatFocusIndicatorRenderer)retRenderer).Thickness = ((FlatFocusIndicatorRenderer)iRenderer).Thickness;
        }
        else if (iRenderer is ImageFocusIndicatorRenderer)
        {
            // The image is cloned, so the copy does not share its bitmap with the source renderer.
            Bitmap clonedImage = (Bitmap)((ImageFocusIndicatorRenderer)iRenderer).Image;
            if (clonedImage != null)
            {
                clonedImage = (Bitmap)clonedImage.Clone();
            }

            retRenderer = new ImageFocusIndicatorRenderer(clonedImage, ((ImageFocusIndicatorRenderer)iRenderer).TransparencyColor);
        }
        else if (iRenderer is MarqueeFocusIndicatorRenderer)
        {
            retRenderer = new MarqueeFocusIndicatorRenderer();
            ((MarqueeFocusIndicatorRenderer)retRenderer).Position = ((MarqueeFocusIndicatorRenderer)iRenderer).Position;
            ((MarqueeFocusIndicatorRenderer)retRenderer).Thickness = ((MarqueeFocusIndicatorRenderer)iRenderer).Thickness;
            ((MarqueeFocusIndicatorRenderer)retRenderer).Color = ((MarqueeFocusIndicatorRenderer)iRenderer).Color;
        }
        else if (iRenderer is SolidFocusIndicatorRenderer)
        {
            retRenderer = new SolidFocusIndicatorRenderer();
            ((SolidFocusIndicatorRenderer)retRenderer).Color = ((SolidFocusIndicatorRenderer)iRenderer).Color;
            ((SolidFocusIndicatorRenderer)retRenderer).Thickness = ((SolidFocusIndicatorRenderer)iRenderer).Thickness;
        }
        return retRenderer;
    }

    /// <summary>
    /// Discards grid edits by rebuilding everything from _CurrentFocus, without closing the form.
    /// </summary>
    private void FocusEditor_ResetBtn_Click(object sender, System.EventArgs e)
    {
        Initialize();
    }

    /// <summary>
    /// Clears the first cell and gives the preview a 1 by 1 custom renderer built on a new bitmap.
    /// Setting the spin to 1 then shrinks the grid to that one cell through ValueChanged if the
    /// value changes.
    /// </summary>
    private void FocusEditor_ClearBtn_Click(object sender, System.EventArgs e)
    {
        this.FocusColorGrid.ActiveSheet.Cells[0, 0].BackColor = Color.Empty;
        this.PreviewGrid.FocusRenderer = new CustomFocusIndicatorRenderer(new Bitmap(1,1),1);
        this.ThicknessSpin.Value = 1;
    }

    private void SheetViewEditor_Load(object sender, System.EventArgs e)
    {

    }

    /// <summary>
    /// Disposes the component container when disposing is true and a container exists, then lets
    /// the base form release its own resources.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && this._components != null)
        {
            this._components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Creates and lays out all the controls and wires Load, the button handlers and the thickness
    /// text handler. The spin is limited to 1 to 16, so the color grid has at most 16 by 16 cells
    /// of 10 pixels each. OK is the form's AcceptButton and Cancel its CancelButton with
    /// DialogResult.Cancel.
    /// </summary>
    private void InitializeComponent()
    {
        this.Load += new System.EventHandler(this.FocusEditor_Load);
        this.OkButton = new System.Windows.Forms.Button();
        this.OkButton.Click += new System.EventHandler(this.buttonOk_Click);
        this.buttonCancel = new System.Windows.Forms.Button();
        this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
        this.FocusColorGrid = new FarPoint.Win.Spread.RalraNo();
        this.FocusColorSheet = new FarPoint.Win.Spread.SheetView();
        this.PreviewGroupBox = new System.Windows.Forms.GroupBox();
        this.PreviewGrid = new FarPoint.Win.Spread.RalraNo();
        this.PreviewSheet = new FarPoint.Win.Spread.SheetView();
        this.ThicknessLabel = new System.Windows.Forms.Label();
        this.ThicknessSpin = new System.Windows.Forms.NumericUpDown();
        this.ThicknessSpin.TextChanged += new System.EventHandler(this.FocusThicknessSpin_TextChanged);
        this.LoadImageButton = new System.Windows.Forms.Button();
        this.LoadImageButton.Click += new System.EventHandler(this.FocusEditor_LoadImageBtn_Click);
        this.ResetButton = new System.Windows.Forms.Button();
        this.ResetButton.Click += new System.EventHandler(this.FocusEditor_ResetBtn_Click);
        this.ClearButton = new System.Windows.Forms.Button();
        this.ClearButton.Click += new System.EventHandler(this.FocusEditor_ClearBtn_Click);
        ((System.ComponentModel.ISupportInitialize)(this.FocusColorGrid)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.FocusColorSheet)).BeginInit();
        this.PreviewGroupBox.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.PreviewGrid)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.PreviewSheet)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.ThicknessSpin)).BeginInit();
        this.SuspendLayout();

        this.OkButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
        this.OkButton.Location = new System.Drawing.Point(347, 222);
        this.OkButton.Name = "btnOK";
        this.OkButton.Size = new System.Drawing.Size(72, 24);
        this.OkButton.TabIndex = 7;
        this.OkButton.Text = "OK";

        this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.buttonCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
        this.buttonCancel.Location = new System.Drawing.Point(424, 222);
        this.buttonCancel.Name = "btnCancel";
        this.buttonCancel.Size = new System.Drawing.Size(72, 24);
        this.buttonCancel.TabIndex = 8;
        this.buttonCancel.Text = "Cancel";

        this.FocusColorGrid.Location = new System.Drawing.Point(15, 13);
        this.FocusColorGrid.Name = "FocusColorGrid";
        this.FocusColorGrid.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] { this.FocusColorSheet });
        this.FocusColorGrid.Size = new System.Drawing.Size(GRID_WIDTH, GRID_WIDTH);
        this.FocusColorGrid.TabIndex = 0;

        this.FocusColorSheet.Reset();
        this.FocusColorSheet.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
        this.FocusColorSheet.SheetName = "Sheet1";
        this.FocusColorSheet.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
        this.FocusColorSheet.Protect = false;

        this.PreviewGroupBox.BackColor = System.Drawing.Color.WhiteSmoke;
        this.PreviewGroupBox.Controls.AddRange(new System.Windows.Forms.Control[] { this.PreviewGrid });
        this.PreviewGroupBox.Location = new System.Drawing.Point(200, 7);
        this.PreviewGroupBox.Name = "FocusEditor_GBPreview";
        this.PreviewGroupBox.Size = new System.Drawing.Size(296, 201);
        this.PreviewGroupBox.TabIndex = 6;
        this.PreviewGroupBox.TabStop = false;
        this.PreviewGroupBox.Text = "Preview";

        this.PreviewGrid.Location = new System.Drawing.Point(8, 24);
        this.PreviewGrid.Name = "FocusPreview";
        this.PreviewGrid.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] { this.PreviewSheet });
        this.PreviewGrid.Size = new System.Drawing.Size(280, 168);
        this.PreviewGrid.TabIndex = 0;

        this.PreviewSheet.Reset();
        this.PreviewSheet.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
        this.PreviewSheet.SheetName = "Sheet1";
        this.PreviewSheet.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
        this.PreviewSheet.Protect = false;

        this.ThicknessLabel.Location = new System.Drawing.Point(15, 191);
        this.ThicknessLabel.Name = "FocusEditor_ThicknessLabel";
        this.ThicknessLabel.Size = new System.Drawing.Size(104, 16);
        this.ThicknessLabel.TabIndex = 1;
        this.ThicknessLabel.Text = "Thickness";

        this.ThicknessSpin.Location = new System.Drawing.Point(123, 189);
        this.ThicknessSpin.Maximum = new decimal(new int[] { 16, 0, 0, 0 });
        this.ThicknessSpin.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
        this.ThicknessSpin.Name = "FocusThicknessSpin";
        this.ThicknessSpin.Size = new System.Drawing.Size(48, 20);
        this.ThicknessSpin.TabIndex = 2;
        this.ThicknessSpin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
        this.ThicknessSpin.Value = new decimal(new int[] { 1, 0, 0, 0 });

        this.LoadImageButton.Location = new System.Drawing.Point(76, 222);
        this.LoadImageButton.Name = "FocusEditor_LoadImageBtn";
        this.LoadImageButton.Size = new System.Drawing.Size(88, 24);
        this.LoadImageButton.TabIndex = 4;
        this.LoadImageButton.Text = "Load Image...";

        this.ResetButton.Location = new System.Drawing.Point(169, 222);
        this.ResetButton.Name = "FocusEditor_ResetBtn";
        this.ResetButton.Size = new System.Drawing.Size(72, 24);
        this.ResetButton.TabIndex = 5;
        this.ResetButton.Text = "Reset";

        this.ClearButton.Location = new System.Drawing.Point(8, 222);
        this.ClearButton.Name = "FocusEditor_ClearBtn";
        this.ClearButton.Size = new System.Drawing.Size(63, 24);
        this.ClearButton.TabIndex = 3;
        this.ClearButton.Text = "Clear";

        this.AcceptButton = this.OkButton;
        this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
        this.CancelButton = this.buttonCancel;
        this.ClientSize = new System.Drawing.Size(506, 255);
        this.Controls.AddRange(new System.Windows.Forms.Control[] { this.ClearButton, this.ResetButton, this.LoadImageButton, this.ThicknessSpin, this.ThicknessLabel, this.PreviewGroupBox, this.FocusColorGrid, this.OkButton, this.buttonCancel });
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "FocusEditorForm";
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        this.Text = "Focus Indicator Editor";
        ((System.ComponentModel.ISupportInitialize)(this.FocusColorGrid)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.FocusColorSheet)).EndInit();
        this.PreviewGroupBox.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.PreviewGrid)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.PreviewSheet)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.ThicknessSpin)).EndInit();
        this.ResumeLayout(false);
    }
}
