using System;
using System.Drawing;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
    /// <summary>Which headers a copy takes along (the options dialog's numbers: all is row and column).</summary>
    [Flags]
    public enum ClipboardOptions
    {
        NoHeaders = 0,
        RowHeaders = 1,
        ColumnHeaders = 2,
        AllHeaders = 3
    }

    /// <summary>The scroll bars that show a tip while their thumb is dragged (the options dialog's bits).</summary>
    [Flags]
    public enum ScrollTipPolicy
    {
        Off = 0,
        Vertical = 1,
        Horizontal = 2,
        Both = 3
    }

    /// <summary>Where a split box stands on its scroll bar.</summary>
    public enum SplitBoxAlignment
    {
        Leading = 0,
        Trailing = 1
    }

    /// <summary>When a split box shows (the options dialog's numbers).</summary>
    public enum SplitBoxPolicy
    {
        Always = 0,
        Never = 1,
        AsNeeded = 2
    }

    /// <summary>Where cell buttons are drawn (the options dialog's bits; 0 is always).</summary>
    [Flags]
    public enum ButtonDrawModes
    {
        Always = 0,
        CurrentCell = 1,
        CurrentColumn = 2,
        CurrentRow = 4,
        AlwaysPrimary = 8,
        AlwaysSecondary = 16,
        AlwaysEditButton = 32
    }

    /// <summary>How the active cell is marked: None draws no frame, Color a frame in FocusCellColor.</summary>
    public enum FocusCellMode
    {
        None,
        Color
    }

    /// <summary>How the grid scales its metrics; the wrapper's dialogs ask for the older scaling.</summary>
    public enum ScaleMode
    {
        Legacy,
        Dpi
    }

    /// <summary>How the borders of neighbouring cells are drawn.</summary>
    public enum BorderCollapse
    {
        Enhanced
    }

    /// <summary>Draws a selected block of cells (client coordinates), with SelectionStyle SelectionRenderer or Both.</summary>
    public interface ISelectionRenderer
    {
        void PaintSelection(Graphics g, int x, int y, int width, int height);
    }

    /// <summary>
    /// The grid's view and behaviour settings that the wrapper's options dialog and previews read
    /// and write. The grid keeps each one; those it acts on say so.
    /// </summary>
    public partial class RalraNo
    {
        private FocusCellMode focusCellMode = FocusCellMode.Color;
        private Color focusCellColor = SystemColors.Highlight;
        private BorderStyle borderStyle = BorderStyle.None;

        /// <summary>The share of the bottom bar's width that the sheet tabs take, 0 to 1.</summary>
        public double TabStripRatio { get; set; } = 0.5;

        public bool TabStripInsertTab { get; set; } = true;
        public ClipboardOptions ClipboardOptions { get; set; } = ClipboardOptions.AllHeaders;
        public ScrollTipPolicy ScrollTipPolicy { get; set; }
        public bool ScrollBarShowMax { get; set; } = true;
        public bool ScrollBarMaxAlign { get; set; } = true;
        public SplitBoxAlignment ColumnSplitBoxAlignment { get; set; }
        public SplitBoxAlignment RowSplitBoxAlignment { get; set; }
        public SplitBoxPolicy ColumnSplitBoxPolicy { get; set; }
        public SplitBoxPolicy RowSplitBoxPolicy { get; set; }
        public ButtonDrawModes ButtonDrawMode { get; set; }
        public bool AllowCellOverflow { get; set; }
        public bool CellNoteIndicatorVisible { get; set; } = true;
        public bool AllowDragDrop { get; set; }
        public bool AllowDragFill { get; set; }
        public ScaleMode SpreadScaleMode { get; set; }
        public BorderCollapse BorderCollapse { get; set; }

        /// <summary>Whether the grid's parts are drawn with the system's visual styles (Auto follows the application).</summary>
        public VisualStyles VisualStyles { get; set; }

        private ISelectionRenderer selectionRenderer;

        /// <summary>Draws the selected blocks over (or, with SelectionStyle SelectionRenderer, instead of) the selection tint.</summary>
        public ISelectionRenderer SelectionRenderer
        {
            get { return selectionRenderer; }
            set { selectionRenderer = value; Invalidate(); }
        }

        /// <summary>The version text the grid's about box shows; it is set by designers and read back.</summary>
        [System.ComponentModel.Editor(typeof(AboutEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string About { get; set; }

        /// <summary>Whether the active cell is framed; None hides the frame.</summary>
        public FocusCellMode FocusCellMode
        {
            get { return focusCellMode; }
            set { focusCellMode = value; Invalidate(); }
        }

        /// <summary>The colour of the active cell's frame (with FocusCellMode Color and no FocusRenderer).</summary>
        public Color FocusCellColor
        {
            get { return focusCellColor; }
            set { focusCellColor = value; Invalidate(); }
        }

        /// <summary>The frame around the whole grid.</summary>
        public BorderStyle BorderStyle
        {
            get { return borderStyle; }
            set
            {
                if (borderStyle == value)
                    return;
                borderStyle = value;
                UpdateStyles();
                if (IsHandleCreated)
                    RecreateHandle();
            }
        }

        /// <summary>The sheets' formulas may refer to other sheets (as the worksheets' parsing context allows).</summary>
        public bool EnableCrossSheetReference => true;

        /// <summary>The control's zoom: the active sheet's; set, every sheet takes it.</summary>
        public float ZoomFactor
        {
            get { return ActiveSheet?.ZoomFactor ?? 1f; }
            set
            {
                for (int i = 0; i < Sheets.Count; i++)
                    Sheets[i].ZoomFactor = value;
            }
        }

        protected override CreateParams CreateParams
        {
            get
            {
                const int WS_BORDER = 0x00800000, WS_EX_CLIENTEDGE = 0x00000200;
                CreateParams cp = base.CreateParams;
                if (borderStyle == BorderStyle.FixedSingle)
                    cp.Style |= WS_BORDER;
                else if (borderStyle == BorderStyle.Fixed3D)
                    cp.ExStyle |= WS_EX_CLIENTEDGE;
                return cp;
            }
        }
    }
}
