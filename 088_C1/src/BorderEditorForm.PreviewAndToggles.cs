/*
 * Runs a border-editing dialog for the active sheet of a RalraNo spread. The constructor reads the
 * first selected range, or the active cell if nothing is selected, and caps the preview to at most
 * two rows and two columns. RefreshPreview then picks a preview sheet and copies the corner cells'
 * borders into it. Each toggle handler stores the chosen line style and the swatch colour in
 * per-side fields, redraws through UpdatePreview, and then calls a matching apply method. Image
 * lists are built once and swapped whenever the form's scale changes.
 */
using System;
using FarPoint.Win;
using FarPoint.Win.DPISupporting;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet.WinForms.Ribbon;
using System.Drawing.Drawing2D;
using System.Resources;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Spreadsheet.WinForms.Ribbon.Dialogs.LegacyStyle;

internal partial class BorderEditorForm : System.Windows.Forms.Form
{

    /// <summary>
    /// Builds each resource-backed image list only if it is still null, so repeated calls reuse
    /// what was loaded. Images come from RalraNo's assembly, named prefix + index + extension.
    /// There are 4 large, 10 small and 14 line images. The 14 line images line up one-to-one with
    /// the 14 entries that InitializeForm adds to lineStyleList.
    /// </summary>
    private void CreateImageLists()
    {
        int i;
        if (largeImages == null)
        {
            largeImages = new MultiScalingImageListResourcesManager(new Size(36, 36), System.Windows.Forms.ColorDepth.Depth32Bit, false);
            for (i = 0; i <= 3; i++)
            {
                largeImages.AddImage(typeof(RalraNo).Assembly, LargeImageResourcePrefix + i.ToString() + ImageExtension);
            }
        }
        if (smallImages == null)
        {
            smallImages = new MultiScalingImageListResourcesManager(new Size(16, 16), System.Windows.Forms.ColorDepth.Depth32Bit, false);
            for (i = 0; i <= 9; i++)
            {
                smallImages.AddImage(typeof(RalraNo).Assembly, SmallImageResourcePrefix + i.ToString() + ImageExtension);
            }
        }
        if (lineImages == null)
        {
            lineImages = new MultiScalingImageListResourcesManager(new Size(38, 12), System.Windows.Forms.ColorDepth.Depth32Bit, false);
            for (i = 0; i <= 13; i++)
            {
                lineImages.AddImage(typeof(RalraNo).Assembly, LineImageResourcePrefix + i.ToString() + ImageExtension);
            }
        }
    }

    /// <summary>
    /// Needs CreateImageLists to have run first, because it dereferences all three managers. It
    /// fetches image lists for currentScale and assigns them: the 36x36 set to the diagonal and
    /// all-borders buttons, the 16x16 set to the edge and inside buttons, and the 38x12 set to the
    /// line-style list.
    /// </summary>
    private void ApplyImageLists()
    {
        largeImageList = largeImages.GetImageList(currentScale);
        smallImageList = smallImages.GetImageList(currentScale);
        lineImageList = lineImages.GetImageList(currentScale);
        DiagonalUpButton.ImageList = largeImageList;
        AllBordersButton.ImageList = largeImageList;
        DiagonalDownButton.ImageList = largeImageList;
        RightBorderButton.ImageList = smallImageList;
        InsideVerticalButton.ImageList = smallImageList;
        InsideHorizontalButton.ImageList = smallImageList;
        OutlineButton.ImageList = smallImageList;
        TopBorderButton.ImageList = smallImageList;
        BottomBorderButton.ImageList = smallImageList;
        LeftBorderButton.ImageList = smallImageList;
        InsideButton.ImageList = smallImageList;
        lineStyleList.SmallImageList = lineImageList;
    }

    /// <summary>
    /// Tracks only the horizontal scale factor. Lists are re-fetched only when that factor actually
    /// changes and largeImageList already exists, so a scale event before the first ApplyImageLists
    /// call just records the new factor.
    /// </summary>
    protected override void ScaleControl(System.Drawing.SizeF factor, System.Windows.Forms.BoundsSpecified specified)
    {
        base.ScaleControl(factor, specified);
        if (factor.Width != currentScale)
        {
            currentScale = factor.Width;
            if (largeImageList != null)
            {
                ApplyImageLists();
            }
        }
    }

    /// <summary>
    /// Load is hooked here, so localization and list setup happen when the form is first shown
    /// rather than during construction.
    /// </summary>
    public BorderEditorForm(RalraNo spread)
        : this()
    {
        this.Load += InitializeForm;
        borderSheetView = spread;
        selections = borderSheetView.ActiveSheet.GetSelections();
        // With no selection, a 1x1 range at the active cell stands in, so selections[0] is always
        // valid below.
        if (this.selections.Length == 0)
        {
            this.selections = new FarPoint.Win.Spread.Model.CellRange[1];
            this.selections.SetValue(new FarPoint.Win.Spread.Model.CellRange(this.borderSheetView.ActiveSheet.ActiveRowIndex, this.borderSheetView.ActiveSheet.ActiveColumnIndex, 1, 1), 0);
        }
        this.borderPreview = new BorderPreview();
        this.selectedRow = Convert.ToInt32(this.selections[0].Row);
        this.selectedColumn = Convert.ToInt32(this.selections[0].Column);
        this.rowCount = Convert.ToInt32(this.selections[0].RowCount);
        // A count of -1 stands for a whole-sheet span and is previewed as one row. Otherwise the
        // count is capped at 2; for example, a 5-row range gives previewRows 2 and a 1-row range
        // gives 1.
        if (this.rowCount == -1)
        {
            this.previewRows = 1;
        }
        else
        {
            this.previewRows = Convert.ToInt32(Math.Min(this.rowCount, 2));
        }
        this.columnCount = Convert.ToInt32(this.selections[0].ColumnCount);
        if (this.columnCount == -1)
        {
            this.previewColumns = 1;
        }
        else
        {
            this.previewColumns = Convert.ToInt32(Math.Min(this.columnCount, 2));
        }
        this.RefreshPreview();
    }

    /// <summary>
    /// Despite its name, this reads and writes rowCount. Setting it recomputes previewRows with the
    /// same -1/cap-at-2 rule as the constructor and rebuilds the preview.
    /// </summary>
    public virtual int Mode
    {
        get
        {
            return this.rowCount;
        }
        set
        {
            this.rowCount = value;
            if (this.rowCount == -1)
            {
                this.previewRows = 1;
            }
            else
            {
                this.previewRows = Convert.ToInt32(Math.Min(value, 2));
            }
            this.RefreshPreview();
        }
    }


    public virtual int Row
    {
        get
        {
            return this.selectedRow;
        }
        // Unlike Mode and ColumnCount, setting Row only stores the value and does not call
        // RefreshPreview.
        set
        {
            this.selectedRow = value;
        }
    }


    public virtual int ColumnCount
    {
        get
        {
            return this.columnCount;
        }
        // Applies the same rule as Mode, but to columns: -1 previews one column, anything else is
        // capped at 2. It then rebuilds the preview.
        set
        {
            this.columnCount = value;
            if (this.columnCount == -1)
            {
                this.previewColumns = 1;
            }
            else
            {
                this.previewColumns = Convert.ToInt32(Math.Min(value, 2));
            }
            this.RefreshPreview();
        }
    }


    public virtual int Column
    {
        get
        {
            return this.selectedColumn;
        }
        // Stores the column only; the preview is not refreshed.
        set
        {
            this.selectedColumn = value;
        }
    }


    private void OnPreviewPaint(object sender, System.Windows.Forms.PaintEventArgs e)
    {
    }

    private void UpdatePreview()
    {
        // When these four style fields all equal LineStyle._o, the method returns early and the
        // preview control keeps its previous lines and colours.
        if (this.TopStyle == LineStyle._o && this.BottomStyle == LineStyle._o && this.EmphasisStyle == LineStyle._o && this.LeftStyle == LineStyle._o)
        {
            return;
        }
        // Copies all six style fields and six colour fields onto the preview control, then
        // invalidates it so it repaints. The pairing of fields to preview properties is fixed
        // here, so any change to a toggle handler's field must match this mapping.
        this.borderPreview.LeftLine = this.TopStyle;
        this.borderPreview.TopLine = this.BottomStyle;
        this.borderPreview.BottomLine = this.LeftStyle;
        this.borderPreview.RightLine = this.EmphasisStyle;
        this.borderPreview.InnerHorizontalLine = this.AltBottomStyle;
        this.borderPreview.InnerVerticalLine = this.borderStyle;
        this.borderPreview.LeftColor = this.TopColor;
        this.borderPreview.RightColor = this.BottomColor;
        this.borderPreview.BottomColor = this.LeftColor;
        this.borderPreview.TopColor = this.innerColor;
        this.borderPreview.InnerHorizontalColor = this.AltBottomColor;
        this.borderPreview.InnerVerticalColor = this.borderColor;
        this.borderPreview.Invalidate();
    }

    private void ClearBorders(object sender, System.EventArgs e)
    {
        // Only this handler sets isUpdating to true; every other handler in this file sets it to
        // false.
        this.isUpdating = true;
        this.EmphasisStyle = LineStyle._a;
        this.LeftStyle = LineStyle._a;
        this.BottomStyle = LineStyle._a;
        this.TopStyle = LineStyle._a;
        this.AltBottomStyle = LineStyle._a;
        this.borderStyle = LineStyle._a;
        this.innerColor = Color.Empty;
        this.LeftColor = Color.Empty;
        this.TopColor = Color.Empty;
        this.BottomColor = Color.Empty;
        this.AltBottomColor = Color.Empty;
        this.borderColor = Color.Empty;
        borderPreview.ShowFrame = false;
        borderPreview.ShowInnerLines = false;
        // Fields and preview flags are reset before the preview redraw and the preset call, so
        // both see the cleared state.
        this.UpdatePreview();
        this.ClearPresetBorders(sender, e);
    }

    private void ApplyCurrentStyleToAll(object sender, System.EventArgs e)
    {
        // Writes the selected style and swatch colour into the four outer style/colour fields,
        // turns on the frame flag, redraws, and then applies the outer preset.
        isUpdating = false;
        EmphasisStyle = lineStyleIndex;
        LeftStyle = lineStyleIndex;
        BottomStyle = lineStyleIndex;
        TopStyle = lineStyleIndex;
        innerColor = colorSwatch.BackColor;
        LeftColor = colorSwatch.BackColor;
        TopColor = colorSwatch.BackColor;
        BottomColor = colorSwatch.BackColor;
        borderPreview.ShowFrame = true;
        UpdatePreview();
        ApplyOuterBorderPreset(sender, e);
    }

    private void ApplyInsideStyle(object sender, System.EventArgs e)
    {
        // Does the same for the two inner-line fields only, turning on ShowInnerLines instead of
        // ShowFrame.
        isUpdating = false;
        AltBottomStyle = lineStyleIndex;
        borderStyle = lineStyleIndex;
        AltBottomColor = colorSwatch.BackColor;
        borderColor = colorSwatch.BackColor;
        borderPreview.ShowInnerLines = true;
        UpdatePreview();
        ApplyInnerBorderPreset(sender, e);
    }

    /// <summary>
    /// Toggle rule shared by the six edge handlers below: if the field already holds the selected
    /// style and its colour equals the swatch, the field is reset to LineStyle._a; otherwise it
    /// takes the selected style. The colour is then overwritten with the swatch colour either way.
    /// So clicking twice with the same style and colour turns the line off, while changing either
    /// one turns it on.
    /// </summary>
    private void ToggleTopBorder(object sender, System.EventArgs e)
    {
        isUpdating = false;
        if (TopStyle == lineStyleIndex && this.TopColor.Equals(colorSwatch.BackColor))
        {
            TopStyle = LineStyle._a;
        }
        else
        {
            TopStyle = lineStyleIndex;
        }
        TopColor = colorSwatch.BackColor;
        borderPreview.ShowFrame = false;
        UpdatePreview();
        ApplyTopBorder(sender, e);
    }

    /// <summary>
    /// Uses the same toggle rule on AltBottomStyle and AltBottomColor, clearing ShowInnerLines
    /// instead of ShowFrame.
    /// </summary>
    private void ToggleHorizontalInside(object sender, System.EventArgs e)
    {
        isUpdating = false;
        if (AltBottomStyle == lineStyleIndex && AltBottomColor.Equals(colorSwatch.BackColor))
        {
            AltBottomStyle = LineStyle._a;
        }
        else
        {
            AltBottomStyle = lineStyleIndex;
        }
        AltBottomColor = colorSwatch.BackColor;
        borderPreview.ShowInnerLines = false;
        UpdatePreview();
        ApplyGridBottomBorder(sender, e);
    }

    /// <summary>
    /// Uses the same toggle rule on BottomStyle and BottomColor, then calls ApplyBottomBorder.
    /// </summary>
    private void ToggleRightBorder(object sender, System.EventArgs e)
    {
        isUpdating = false;
        if (BottomStyle == lineStyleIndex && BottomColor.Equals(colorSwatch.BackColor))
        {
            BottomStyle = LineStyle._a;
        }
        else
        {
            BottomStyle = lineStyleIndex;
        }
        BottomColor = colorSwatch.BackColor;
        borderPreview.ShowFrame = false;
        UpdatePreview();
        ApplyBottomBorder(sender, e);
    }

    /// <summary>
    /// Uses the same toggle rule on LeftStyle and LeftColor, then calls ApplyLeftBorder.
    /// </summary>
    private void ToggleBottomBorder(object sender, System.EventArgs e)
    {
        isUpdating = false;
        if (LeftStyle == lineStyleIndex && LeftColor.Equals(colorSwatch.BackColor))
        {
            LeftStyle = LineStyle._a;
        }
        else
        {
            LeftStyle = lineStyleIndex;
        }
        LeftColor = colorSwatch.BackColor;
        borderPreview.ShowFrame = false;
        UpdatePreview();
        ApplyLeftBorder(sender, e);
    }

    /// <summary>
    /// Uses the same toggle rule on borderStyle and borderColor, then calls ApplyPrimaryBorders.
    /// </summary>
    private void ToggleVerticalInside(object sender, System.EventArgs e)
    {
        isUpdating = false;
        if (borderStyle == lineStyleIndex && borderColor.Equals(colorSwatch.BackColor))
        {
            borderStyle = LineStyle._a;
        }
        else
        {
            borderStyle = lineStyleIndex;
        }
        borderColor = colorSwatch.BackColor;
        borderPreview.ShowInnerLines = false;
        UpdatePreview();
        ApplyPrimaryBorders(sender, e);
    }

    /// <summary>
    /// Uses the same toggle rule on EmphasisStyle, but compares against and updates innerColor.
    /// </summary>
    private void ToggleLeftBorder(object sender, System.EventArgs e)
    {
        isUpdating = false;
        if (EmphasisStyle == lineStyleIndex && innerColor.Equals(colorSwatch.BackColor))
        {
            EmphasisStyle = LineStyle._a;
        }
        else
        {
            EmphasisStyle = lineStyleIndex;
        }
        innerColor = colorSwatch.BackColor;
        borderPreview.ShowFrame = false;
        UpdatePreview();
        ApplySecondaryBorders(sender, e);
    }

    /// <summary>
    /// The flag turns on when a style other than LineStyle._a is selected and the style or colour
    /// differs from the stored diagonal, or the flag is currently off. Clicking again with an
    /// identical style and colour turns it off, and selecting LineStyle._a always turns it off.
    /// NormalStyle and diagonalColor change only when the flag ends up on. UpdatePreview is not
    /// called here.
    /// </summary>
    private void ToggleDiagonalUp(object sender, System.EventArgs e)
    {
        isUpdating = false;
        diagonalUp = lineStyleIndex != LineStyle._a && (NormalStyle != lineStyleIndex || !diagonalColor.Equals(colorSwatch.BackColor) || !diagonalUp);
        if (diagonalUp)
        {
            NormalStyle = lineStyleIndex;
            diagonalColor = colorSwatch.BackColor;
        }
        borderPreview.ShowFrame = false;
        ApplyOuterBorders(sender, e);
    }

    /// <summary>
    /// Same rule as ToggleDiagonalUp, using HasChanges as the down-diagonal flag. Both diagonal
    /// handlers share NormalStyle and diagonalColor.
    /// </summary>
    private void ToggleDiagonalDown(object sender, System.EventArgs e)
    {
        isUpdating = false;
        HasChanges = lineStyleIndex != LineStyle._a && (NormalStyle != lineStyleIndex || !diagonalColor.Equals(colorSwatch.BackColor) || !HasChanges);
        if (HasChanges)
        {
            NormalStyle = lineStyleIndex;
            diagonalColor = colorSwatch.BackColor;
        }
        borderPreview.ShowFrame = false;
        ApplyOuterBorders(sender, e);
    }

    private void RefreshPreview()
    {
        // Every button is first reset to enabled with its default image. The branches below then
        // disable the buttons that do not apply to the current preview shape.
        DiagonalUpButton.Enabled = true;
        OutlineButton.Enabled = true;
        InsideButton.Enabled = true;
        DiagonalUpButton.ImageIndex = 3;
        OutlineButton.ImageIndex = 6;
        InsideButton.ImageIndex = 7;
        // Picks the preview pattern: _d for 2x2, _b for several rows in one column, _c for several
        // columns in one row, and _a for a single cell. In these conditions, | binds tighter than
        // &&, so each reads (count > 1 or count == -1) and the index is not -1.
        if (previewRows > 1 && previewColumns > 1)
        {
            borderPreview.BorderStyle = BorderPattern._d;
        }
        else
        {
            if (previewRows > 1 | previewRows == -1 && selectedColumn != -1)
            {
                borderPreview.BorderStyle = BorderPattern._b;
                InsideButton.Enabled = false;
                InsideButton.ImageIndex = 4;
            }
            else
            {
                if (previewColumns > 1 | previewColumns == -1 && selectedRow != -1)
                {
                    borderPreview.BorderStyle = BorderPattern._c;
                    OutlineButton.Enabled = false;
                    OutlineButton.ImageIndex = 1;
                }
                else
                {
                    borderPreview.BorderStyle = BorderPattern._a;
                    DiagonalUpButton.Enabled = false;
                    OutlineButton.Enabled = false;
                    InsideButton.Enabled = false;
                    DiagonalUpButton.ImageIndex = 2;
                    OutlineButton.ImageIndex = 1;
                    InsideButton.ImageIndex = 4;
                }
            }
        }
        // Each BorderPattern value doubles as the index of the preview sheet laid out for that
        // shape.
        SpreadView.ActiveSheetIndex = (int)borderPreview.BorderStyle;
        IBorder topLeft;
        IBorder topRight;
        IBorder bottomLeft;
        IBorder bottomRight;
        bool isCellRange = false;
        // A selectedRow of -1 means a whole-column selection and a selectedColumn of -1 a
        // whole-row selection. In both cases only the column or row border is read and the other
        // corners stay null.
        if (selectedRow == -1)
        {
            topLeft = borderSheetView.ActiveSheet.Columns[selectedColumn].Border;
            topRight = null;
            bottomLeft = null;
            bottomRight = null;
        }
        else
        {
            if (selectedColumn == -1)
            {
                topLeft = borderSheetView.ActiveSheet.Rows[selectedRow].Border;
                topRight = null;
                bottomLeft = null;
                bottomRight = null;
            }
            else
            {
                // Reads the four corner cells of the range. For example, row 3, column 5 with 4
                // rows and 3 columns gives topRight (3,7), bottomLeft (6,5) and bottomRight (6,7).
                topLeft = borderSheetView.ActiveSheet.Cells[selectedRow, selectedColumn].Border;
                topRight = borderSheetView.ActiveSheet.Cells[selectedRow, selectedColumn + columnCount - 1].Border;
                bottomLeft = borderSheetView.ActiveSheet.Cells[selectedRow + rowCount - 1, selectedColumn].Border;
                bottomRight = borderSheetView.ActiveSheet.Cells[selectedRow + rowCount - 1, selectedColumn + columnCount - 1].Border;
                isCellRange = true;
            }
        }
        // Preview cells [2,2], [2,4], [4,2] and [4,4] stand for the top-left, top-right,
        // bottom-left and bottom-right corners. Only as many of them are filled as the preview
        // shape uses.
        if (topLeft is ComplexBorder)
        {
            if (previewRows == 1 && previewColumns == 1)
            {
                SpreadView.ActiveSheet.Cells[2, 2].Border = topLeft;
            }
            else
            {
                if (previewRows == 1)
                {
                    SpreadView.ActiveSheet.Cells[2, 2].Border = topLeft;
                    SpreadView.ActiveSheet.Cells[2, 4].Border = topRight;
                }
                else
                {
                    if (previewColumns == 1)
                    {
                        SpreadView.ActiveSheet.Cells[2, 2].Border = topLeft;
                        SpreadView.ActiveSheet.Cells[4, 2].Border = bottomLeft;
                    }
                    else
                    {
                        SpreadView.ActiveSheet.Cells[2, 2].Border = topLeft;
                        SpreadView.ActiveSheet.Cells[2, 4].Border = topRight;
                        SpreadView.ActiveSheet.Cells[4, 2].Border = bottomLeft;
                        SpreadView.ActiveSheet.Cells[4, 4].Border = bottomRight;
                    }
                }
            }
        }
        // For a cell range, all four corners are copied when any of them is a ComplexBorder, even
        // if the top-left one is not.
        if (isCellRange)
        {
            if (topLeft is ComplexBorder || topRight is ComplexBorder || bottomLeft is ComplexBorder || bottomRight is ComplexBorder)
            {
                SpreadView.ActiveSheet.Cells[2, 2].Border = topLeft;
                SpreadView.ActiveSheet.Cells[2, 4].Border = topRight;
                SpreadView.ActiveSheet.Cells[4, 2].Border = bottomLeft;
                SpreadView.ActiveSheet.Cells[4, 4].Border = bottomRight;
                // Diagonal state is seeded from the top-left corner when it is a ComplexBorder,
                // overwriting both flags, NormalStyle and diagonalColor.
                ComplexBorder complexBorder = topLeft as ComplexBorder;
                if (complexBorder != null)
                {
                    diagonalUp = Convert.ToBoolean(complexBorder.DiagonalUp);
                    HasChanges = Convert.ToBoolean(complexBorder.DiagonalDown);
                    NormalStyle = (LineStyle)complexBorder.Diagonal.Style;
                    diagonalColor = complexBorder.Diagonal.Color;
                }
                // The remaining corners are scanned in the order top-right, bottom-left,
                // bottom-right. Each corner can only switch on a flag that is still off.
                // NormalStyle is replaced only while it is not LineStyle._a, and diagonalColor
                // only while it is empty. Once both flags are on, later corners are skipped.
                if (!diagonalUp || !HasChanges)
                {
                    complexBorder = (topRight as ComplexBorder);
                    if (complexBorder != null)
                    {
                        if (!diagonalUp && complexBorder.DiagonalUp)
                        {
                            diagonalUp = true;
                            if (NormalStyle != LineStyle._a)
                            {
                                NormalStyle = (LineStyle)complexBorder.Diagonal.Style;
                            }
                            if (diagonalColor.IsEmpty)
                            {
                                diagonalColor = complexBorder.Diagonal.Color;
                            }
                        }
                        if (!HasChanges && complexBorder.DiagonalDown)
                        {
                            HasChanges = true;
                            if (NormalStyle != LineStyle._a)
                            {
                                NormalStyle = (LineStyle)complexBorder.Diagonal.Style;
                            }
                            if (diagonalColor.IsEmpty)
                            {
                                diagonalColor = complexBorder.Diagonal.Color;
                            }
                        }
                    }
                }
                // Second pass of the same scan, on the bottom-left corner.
                if (!diagonalUp || !HasChanges)
                {
                    complexBorder = (bottomLeft as ComplexBorder);
                    if (complexBorder != null)
                    {
                        if (!diagonalUp && complexBorder.DiagonalUp)
                        {
                            diagonalUp = true;
                            if (NormalStyle != LineStyle._a)
                            {
                                NormalStyle = (LineStyle)complexBorder.Diagonal.Style;
                            }
                            if (diagonalColor.IsEmpty)
                            {
                                diagonalColor = complexBorder.Diagonal.Color;
                            }
                        }
                        if (!HasChanges && complexBorder.DiagonalDown)
                        {
                            HasChanges = true;
                            if (NormalStyle != LineStyle._a)
                            {
                                NormalStyle = (LineStyle)complexBorder.Diagonal.Style;
                            }
                            if (diagonalColor.IsEmpty)
                            {
                                diagonalColor = complexBorder.Diagonal.Color;
                            }
                        }
                    }
                }
                // Final pass of the same scan, on the bottom-right corner.
                if (!diagonalUp || !HasChanges)
                {
                    complexBorder = (bottomRight as ComplexBorder);
                    if (complexBorder != null)
                    {
                        if (!diagonalUp && complexBorder.DiagonalUp)
                        {
                            diagonalUp = true;
                            if (NormalStyle != LineStyle._a)
                            {
                                NormalStyle = (LineStyle)complexBorder.Diagonal.Style;
                            }
                            if (diagonalColor.IsEmpty)
                            {
                                diagonalColor = complexBorder.Diagonal.Color;
                            }
                        }
                        if (!HasChanges && complexBorder.DiagonalDown)
                        {
                            HasChanges = true;
                            if (NormalStyle != LineStyle._a)
                            {
                                NormalStyle = (LineStyle)complexBorder.Diagonal.Style;
                            }
                            if (diagonalColor.IsEmpty)
                            {
                                diagonalColor = complexBorder.Diagonal.Color;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Runs on the form's Load event. When the ribbon's resource manager is available, the captions
    /// and line-style names are localized; otherwise the line-style names fall back to English
    /// literals.
    /// </summary>
    private void InitializeForm(object sender, System.EventArgs e)
    {
        ResourceManager resources = RibbonBar.GetResourceManager();
        if (resources != null)
        {
            this.Text = resources.GetString("BorderEditor");
            this.presetsLabel.Text = resources.GetString("BorderLabel_Presets");
            this.lineGroupBox.Text = resources.GetString("BorderLineGroupBox");
            this.colorLabel.Text = resources.GetString("BorderLabel_Color");
            this.styleLabel.Text = resources.GetString("BorderLabel_Style");
            this.borderLabel.Text = resources.GetString("BorderLabel_Border");
            this.noneLabel.Text = resources.GetString("BorderLabel_None");
            this.outlineLabel.Text = resources.GetString("BorderLabel_Outline");
            this.insideLabel.Text = resources.GetString("BorderLabel_Inside");
            this.applyButton.Text = resources.GetString("BorderOkBtn");
            this.cancelButton.Text = resources.GetString("BorderCancelBtn");
            this.helpButton.Text = resources.GetString("BorderHelpBtn");
            this.customBorderButton.Text = resources.GetString("BorderCustom_Border");
            this.clearBorderButton.Text = resources.GetString("BorderClear_BorderBtn");
            this.notesLabel.Text = resources.GetString("BorderLabel_Notes");
        }
        // Resets these four style fields to LineStyle._a when the form opens.
        EmphasisStyle = LineStyle._a;
        LeftStyle = LineStyle._a;
        BottomStyle = LineStyle._a;
        TopStyle = LineStyle._a;
        // The preview control takes PreviewAnchor's bounds and is added to Controls. It is hidden
        // again further down.
        borderPreview.Left = PreviewAnchor.Left;
        borderPreview.Top = PreviewAnchor.Top;
        borderPreview.Width = PreviewAnchor.Width;
        borderPreview.Height = PreviewAnchor.Height;
        borderPreview.Visible = true;
        borderPreview.BackColor = SystemColors.Control;
        Controls.Add(borderPreview);
        // The list position doubles as the image index in lineImageList. The eleventh entry takes
        // its index from MediumDashedIndex. OnLineStyleSelected casts the selected position
        // straight to LineStyle, so the order of these entries must match that enum.
        if (resources != null)
        {
            lineStyleList.Items.Add(resources.GetString("BorderLineStyle1"), 0);
            lineStyleList.Items.Add(resources.GetString("BorderLineStyle2"), 1);
            lineStyleList.Items.Add(resources.GetString("BorderLineStyle3"), 2);
            lineStyleList.Items.Add(resources.GetString("BorderLineStyle4"), 3);
            lineStyleList.Items.Add(resources.GetString("BorderLineStyle5"), 4);
            lineStyleList.Items.Add(resources.GetString("BorderLineStyle6"), 5);
            lineStyleList.Items.Add(resources.GetString("BorderLineStyle7"), 6);
            lineStyleList.Items.Add(resources.GetString("BorderLineStyle8"), 7);
            lineStyleList.Items.Add(resources.GetString("BorderLineStyle9"), 8);
            lineStyleList.Items.Add(resources.GetString("BorderLineStyle10"), 9);
            lineStyleList.Items.Add(resources.GetString("BorderLineStyle11"), MediumDashedIndex);
            lineStyleList.Items.Add(resources.GetString("BorderLineStyle12"), 11);
            lineStyleList.Items.Add(resources.GetString("BorderLineStyle13"), 12);
            lineStyleList.Items.Add(resources.GetString("BorderLineStyle14"), 13);
        }
        else
        {
            lineStyleList.Items.Add("None", 0);
            lineStyleList.Items.Add("Hairline", 1);
            lineStyleList.Items.Add("Dotted", 2);
            lineStyleList.Items.Add("Dash Dot Dot", 3);
            lineStyleList.Items.Add("Dash Dot", 4);
            lineStyleList.Items.Add("Dashed", 5);
            lineStyleList.Items.Add("Thin", 6);
            lineStyleList.Items.Add("Medium Dash Dot Dot", 7);
            lineStyleList.Items.Add("Slanted Dash Dot", 8);
            lineStyleList.Items.Add("Medium Dash Dot", 9);
            lineStyleList.Items.Add("Medium Dashed", MediumDashedIndex);
            lineStyleList.Items.Add("Medium", 11);
            lineStyleList.Items.Add("Thick", 12);
            lineStyleList.Items.Add("Double", 13);
        }
        lineStyleList.Scrollable = true;
        lineStyleList.MultiSelect = false;
        lineStyleList.FullRowSelect = true;
        lineStyleList.View = View.SmallIcon;
        lineStyleList.HeaderStyle = ColumnHeaderStyle.None;
        lineStyleList.LabelWrap = false;
        // Selecting item 0 here gives the list an initial selection when the form opens.
        lineStyleList.Items[0].Selected = true;
        lineStyleList.Columns.Add("Style", lineStyleList.Width, System.Windows.Forms.HorizontalAlignment.Center);
        lineStyleList.SmallImageList = lineImageList;
        colorSwatch.BackColor = SystemColors.WindowFrame;
        clearBorderButton.Visible = false;
        customBorderButton.Visible = false;
        borderPreview.Visible = false;
        SpreadView.Cursor = Cursors.Arrow;
        // Sets CursorType values 0 through 15 to the arrow, so the preview spread never shows its
        // editing cursors.
        for (int i = 0; i <= 15; i++)
        {
            SpreadView.SetCursor((FarPoint.Win.Spread.CursorType)i, Cursors.Arrow);
        }
        lineStyleList.Focus();
        // The dialog reuses its owner's icon when it has one; otherwise the icon is left
        // unchanged.
        if (this.Owner is not null)
        {
            this.Icon = this.Owner.Icon;
        }
    }

    /// <summary>
    /// Does nothing when nothing is selected, for example while selection moves between items.
    /// Otherwise it repaints the previously chosen item in normal colours, stores the new index as
    /// the current LineStyle, and highlights that item, so its highlight stays visible after the
    /// list loses focus.
    /// </summary>
    private void OnLineStyleSelected(object sender, System.EventArgs e)
    {
        if (lineStyleList.SelectedIndices.Count > 0)
        {
            lineStyleList.Items[(int)lineStyleIndex].BackColor = SystemColors.Window;
            lineStyleList.Items[(int)lineStyleIndex].ForeColor = SystemColors.WindowText;
            lineStyleIndex = (LineStyle)lineStyleList.SelectedIndices[0];
            lineStyleList.Items[(int)lineStyleIndex].BackColor = SystemColors.Highlight;
            lineStyleList.Items[(int)lineStyleIndex].ForeColor = SystemColors.HighlightText;
        }
    }
    /// <summary>
    /// Gets its text from the BorderLabel_Notes resource in InitializeForm.
    /// </summary>
    internal Label notesLabel;
    internal Button cancelButton;
}
