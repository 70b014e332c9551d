using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using GrapeCity.Spreadsheet.WinForms.Ribbon.Dialogs.LegacyStyle;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;

internal partial class BorderEditorForm : Form {
    const int BasicStyleCount = 4;
    const int MediumDashedIndex = 10;
    const int LineStyleCount = 14;
    // No value shown: the tab index between InsideHorizontalButton (13) and clearBorderButton (15).
    const int AlternateIndex = 14;

    // Path constants
    const string LargeImageResourcePrefix = "FarPoint.Win.Spread.SpreadResources.ConditionalFormatting.BorderEditorControl.ImageList1.image";
    const string SmallImageResourcePrefix = "FarPoint.Win.Spread.SpreadResources.ConditionalFormatting.BorderEditorControl.ImageList2.image";
    const string LineImageResourcePrefix = "FarPoint.Win.Spread.SpreadResources.ConditionalFormatting.BorderEditorControl.ImageList3.image";

    private const string ImageExtension = ".png";

    // State fields
    private bool diagonalUp = false;
    private bool HasChanges = false;
    private int previewRows = 1;
    private int rowCount = 1;
    private int previewColumns = 1;
    private int columnCount = 1;
    private LineStyle NormalStyle;
    private LineStyle EmphasisStyle;
    private LineStyle LeftStyle;
    private LineStyle TopStyle;
    private LineStyle BottomStyle;
    private LineStyle AltBottomStyle;
    private LineStyle borderStyle;
    private Color diagonalColor;
    private Color innerColor;
    private Color LeftColor;
    private Color TopColor;
    private Color BottomColor;
    private Color AltBottomColor;
    private Color borderColor;
    private int selectedRow = 0;
    private int selectedColumn = 0;
    private LineStyle lineStyleIndex;
    private RalraNo borderSheetView;
    private BorderPreview borderPreview;
    private float currentScale = 1.0f;
    private bool isUpdating;
    private FarPoint.Win.Spread.Model.CellRange[] selections;

    protected override void Dispose(bool disposing) {
        if ((disposing) && (this.components != null)) {
            this.components.Dispose();
        }

        if ((object)this.largeImages != null) {
            this.largeImages.Dispose();
            this.largeImages = null;
        }

        if ((object)this.smallImages != null) {
            this.smallImages.Dispose();
            this.smallImages = null;
        }

        if ((object)this.lineImages != null) {
            this.lineImages.Dispose();
            this.lineImages = null;
        }

        base.Dispose(disposing);
    }

    // Public constructor
    public BorderEditorForm() {
        this.InitializeComponent();
        this.borderPreview = new BorderPreview();
        this.CreateImageLists();
        this.currentScale = CurrentAutoScaleDimensions.Width / 96.0f; // Resolution
        this.ApplyImageLists();
    }

    // Required Windows Form Designer fields
    internal System.Windows.Forms.Button AllBordersButton;
    internal System.Windows.Forms.PictureBox PreviewAnchor;
    internal System.Windows.Forms.Button LeftBorderButton;
    internal System.Windows.Forms.Button RightBorderButton;
    internal System.Windows.Forms.Button TopBorderButton;
    internal System.Windows.Forms.Button BottomBorderButton;
    internal System.Windows.Forms.Button InsideHorizontalButton;
    internal System.Windows.Forms.Button InsideVerticalButton;
    internal System.Windows.Forms.Button DiagonalDownButton;
    internal System.Windows.Forms.Button DiagonalUpButton;
    internal System.Windows.Forms.Button OutlineButton;
    internal System.Windows.Forms.Button InsideButton;
    internal System.Windows.Forms.ListView lineStyleList;
    internal System.Windows.Forms.ImageList smallImageList;
    internal System.Windows.Forms.ImageList largeImageList;
    internal System.Windows.Forms.ImageList lineImageList;
    internal System.Windows.Forms.Button colorPickerButton;
    internal System.Windows.Forms.PictureBox colorSwatch;
    internal System.Windows.Forms.Label presetsLabel;
    internal System.Windows.Forms.GroupBox lineGroupBox;
    internal System.Windows.Forms.Label colorLabel;
    internal System.Windows.Forms.Label styleLabel;
    internal System.Windows.Forms.Label borderLabel;
    internal System.Windows.Forms.Label noneLabel;
    internal System.Windows.Forms.Label outlineLabel;
    internal System.Windows.Forms.Label insideLabel;
    internal System.Windows.Forms.Label noteLabel;
    internal System.Windows.Forms.Button applyButton;
    internal System.Windows.Forms.Button okButton;
    internal System.Windows.Forms.Button customBorderButton;
    internal System.Windows.Forms.Button clearBorderButton;
    internal RalraNo SpreadView;
    internal SheetView singleCellSheet;
    internal SheetView twoRowSheet;
    internal SheetView twoColumnSheet;
    internal SheetView fourCellSheet;
    internal System.Windows.Forms.Button helpButton;
    private System.ComponentModel.Container components = null;
    private FarPoint.Win.DPISupporting.MultiScalingImageListResourcesManager largeImages;
    private FarPoint.Win.DPISupporting.MultiScalingImageListResourcesManager smallImages;
    private FarPoint.Win.DPISupporting.MultiScalingImageListResourcesManager lineImages;
}
