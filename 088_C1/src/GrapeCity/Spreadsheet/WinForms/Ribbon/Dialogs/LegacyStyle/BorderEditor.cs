using System.Drawing;
using System.Resources;
using System.ComponentModel;
using System.Drawing.Text;
using System.Windows.Forms;

using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using FarPoint.Win;
using FarPoint.Win.DPISupporting;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon.Dialogs.LegacyStyle
{
    // inside the namespace: GrapeCity.Spreadsheet's own Color and CellRange would hide the GDI+ and grid ones
    using Color = System.Drawing.Color;
    using CellRange = FarPoint.Win.Spread.Model.CellRange;
    internal partial class BorderEditor : System.Windows.Forms.Form
    {
        /// <summary>
        /// Whether the diagonal-up and diagonal-down borders are turned on; both share nDiagonal
        /// and clrDiagonal.
        /// </summary>
        private bool bDiagonalUp;
        private bool bDiagonalDown;
        /// <summary>
        /// One line style and one colour per border side, plus the inner horizontal and vertical
        /// lines used between cells of a multi-cell selection.
        /// </summary>
        private LineStyle nDiagonal, nRight, nLeft, nTop, nBottom, nHorz, nVert;
        private Color clrDiagonal, clrRight, clrLeft, clrTop, clrBottom, clrHorz, clrVert;
        /// <summary>
        /// Row and column counts of the selection, starting at 1 so a single cell is the default.
        /// </summary>
        private int theRows = 1, rCount = 1;
        private int theColumns = 1, cCount = 1;
        private int rStart, cStart;

        private LineStyle selStyle;
        private RalraNo theControl;
        private BorderPreviewControl prvw;

        private bool noBorders = false;
        private CellRange[] cellranges;

        private float _scale = 1f;

        MultiScalingImageListResourcesManager ImageListManager1;
        MultiScalingImageListResourcesManager ImageListManager2;
        MultiScalingImageListResourcesManager ImageListManager3;

        #region Constants

        /// <summary>
        /// Number of images in each list. Resource names are a prefix plus an index plus the
        /// extension, so a count must match the resources that exist for its prefix.
        /// </summary>
        const int ImageList1Count = 4;
        const int ImageList2Count = 10;
        const int ImageList3Count = 14;
        /// <summary>
        /// Manifest resource name prefixes for the images of ImageList1, ImageList2 and ImageList3.
        /// </summary>
        const string ImageList1Prefix = "FarPoint.Win.Spread.SpreadResources.ConditionalFormatting.BorderEditorControl.ImageList1.image";
        const string ImageList2Prefix = "FarPoint.Win.Spread.SpreadResources.ConditionalFormatting.BorderEditorControl.ImageList2.image";
        const string ImageList3Prefix = "FarPoint.Win.Spread.SpreadResources.ConditionalFormatting.BorderEditorControl.ImageList3.image";
        const string ImageListImageExtension = ".png";

        #endregion

        #region Control Fields

        private System.ComponentModel.Container components;
        internal System.Windows.Forms.Button Preset_None;
        internal System.Windows.Forms.PictureBox Border_Preview;
        internal System.Windows.Forms.Button Border_Top;
        internal System.Windows.Forms.Button Border_Bottom;
        internal System.Windows.Forms.Button Border_Left;
        internal System.Windows.Forms.Button Border_Right;
        internal System.Windows.Forms.Button Border_DiagonalUp;
        internal System.Windows.Forms.Button Border_DiagonalDown;
        internal System.Windows.Forms.Button Preset_Outline;
        internal System.Windows.Forms.Button Preset_Inside;
        internal System.Windows.Forms.Button Border_Horizontal;
        internal System.Windows.Forms.Button Border_Vertical;
        internal System.Windows.Forms.ListView ListView_Style;
        internal System.Windows.Forms.ImageList ImageList2;
        internal System.Windows.Forms.ImageList ImageList1;
        internal System.Windows.Forms.ImageList ImageList3;
        internal System.Windows.Forms.Button StyleColorSelect;
        internal System.Windows.Forms.PictureBox StyleColor;
        internal System.Windows.Forms.Label BorderLabel_Presets;
        internal System.Windows.Forms.GroupBox BorderLineGroupBox;
        internal System.Windows.Forms.Label BorderLabel_Color;
        internal System.Windows.Forms.Label BorderLabel_Style;
        internal System.Windows.Forms.Label BorderLabel_Border;
        internal System.Windows.Forms.Label BorderLabel_None;
        internal System.Windows.Forms.Label BorderLabel_Outline;
        internal System.Windows.Forms.Label BorderLabel_Inside;
        internal System.Windows.Forms.Label BorderLabel_Notes;
        internal System.Windows.Forms.Button BorderOkBtn;
        internal System.Windows.Forms.Button BorderCancelBtn;
        internal System.Windows.Forms.Button BorderCustom_Border;
        internal System.Windows.Forms.Button BorderClear_BorderBtn;
        internal RalraNo RalraNo1;
        internal SheetView RalraNo1_Sheet1;
        internal SheetView RalraNo1_Sheet2;
        internal SheetView RalraNo1_Sheet3;
        internal SheetView RalraNo1_Sheet4;
        internal System.Windows.Forms.Button BorderHelpBtn;

        #endregion

        public BorderEditor()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // Created before InitImageData so the preview exists before any image data is set up.
            prvw = new BorderPreviewControl();
            InitImageData();

            // Ratio of the form's autoscale width to the 96-DPI baseline, e.g. 144 / 96 = 1.5 at
            // 150% scaling; 1 at standard DPI. It must be set before LoadImageData so images load
            // at the screen's scale.
            _scale = CurrentAutoScaleDimensions.Width / 96;

            LoadImageData();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            // The image managers are released even when disposing is false, unlike components, and
            // nulled so a second Dispose call skips them.
            if (ImageListManager1 != null)
            {
                ImageListManager1.Dispose();
                ImageListManager1 = null;
            }

            if (ImageListManager2 != null)
            {
                ImageListManager2.Dispose();
                ImageListManager2 = null;
            }

            if (ImageListManager3 != null)
            {
                ImageListManager3.Dispose();
                ImageListManager3 = null;
            }
            // Called last so the base form tears down its handle and controls only after this
            // class has released its own resources.
            base.Dispose(disposing);
        }
    }
}
