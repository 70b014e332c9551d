/*
 * Exposes one stripe of a worksheet's alternating styles as an IStyle, backed by a differential
 * format in the workbook's extended dxf collection. Each internal property copies the Alignment or
 * Protection struct, edits the copy and assigns it back. The explicit IStyle members call those
 * internal properties and then ask the worksheet to redraw every cell. Changes to wrapping,
 * shrinking and orientation request a Layout and Border refresh; the other changes request a
 * General one. Borders, Interior and Font return a new wrapper bound to this format and the
 * workbook storage on each access.
 */
using GrapeCity.Spreadsheet.API;
using GrapeCity.Spreadsheet.UI;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// Represents stripe setting for Worksheet.
    /// </summary>
    internal sealed class AlternatingStyle : DifferentialFormat, IStyle, IDxf
    {
        /// <summary>
        /// int.MinValue, the DxfId value that AlternatingStyles.CopyTo skips as having no entry, is
        /// passed to the base.
        /// </summary>
        public AlternatingStyle(Worksheet worksheet, WorkbookStyleStorage workbookStyleStorage)
            : base(workbookStyleStorage._extendDxfs, int.MinValue)
        {
            _worksheet = worksheet;
            _workbookStyleStorage = workbookStyleStorage;
        }

        private WorkbookStyleStorage _workbookStyleStorage;
        private Worksheet _worksheet;
        Worksheet IDxf.Worksheet => _worksheet;

        #region IStyle implementation

        public IBorders Borders => new BordersImpl(_workbookStyleStorage, BordersIndex.All, this, false, true);

        public bool BuiltIn => false;

        internal HorizontalAlignment HorizontalAlignment
        {
            get => this.Alignment.HAlignment;
            set
            {
                // Alignment is a struct, so the change goes into a local copy that must be
                // assigned back. Without the assignment the stored format would not change.
                Alignment alignment = this.Alignment;
                alignment.HAlignment = value;
                this.Alignment = alignment;
            }
        }
        HorizontalAlignment IStyle.HorizontalAlignment
        {
            get => this.HorizontalAlignment;
            set
            {
                this.HorizontalAlignment = value;
                this.RefreshUI(ActionCategory.General);
            }
        }

        /// <summary>
        /// Every Include flag reads true and silently ignores assignments, so a stripe style always
        /// covers all format categories.
        /// </summary>
        public bool IncludeAlignment { get => true; set { } }

        public bool IncludeBorder { get => true; set { } }

        public bool IncludeFont { get => true; set { } }

        public bool IncludeNumber { get => true; set { } }

        public bool IncludePatterns { get => true; set { } }

        public bool IncludeProtection { get => true; set { } }

        internal int IndentLevel
        {
            get => this.Alignment.Indent;
            set
            {
                Alignment alignment = this.Alignment;
                alignment.Indent = value;
                this.Alignment = alignment;
            }
        }
        int IStyle.IndentLevel
        {
            get => IndentLevel;
            set
            {
                IndentLevel = value;
                RefreshUI(ActionCategory.General);
            }
        }

        public IInterior Interior => new FillImpl(this._workbookStyleStorage, this, false, true);

        internal bool Locked
        {
            get => this.Protection.Locked;
            set
            {
                CellProtection protection = this.Protection;
                protection.Locked = value;
                this.Protection = protection;
            }
        }
        bool IStyle.Locked
        {
            get => Locked;
            set
            {
                Locked = value;
                RefreshUI(ActionCategory.General);
            }
        }

        /// <summary>
        /// Stripes have no name; every instance returns the empty string.
        /// </summary>
        public string Name => "";

        internal int Orientation
        {
            get => this.Alignment.TextRotation;
            set
            {
                Alignment alignment = this.Alignment;
                alignment.TextRotation = value;
                this.Alignment = alignment;
            }
        }
        int IStyle.Orientation
        {
            get => Orientation;
            set
            {
                Orientation = value;
                // Like WrapText and ShrinkToFit, requests a Layout and Border refresh. The
                // alignment, indent and locking setters request only General.
                RefreshUI(ActionCategory.Layout | ActionCategory.Border);
            }
        }

        internal bool ShrinkToFit
        {
            get => this.Alignment.ShrinkToFit;
            set
            {
                Alignment alignment = this.Alignment;
                alignment.ShrinkToFit = value;
                this.Alignment = alignment;
            }
        }
        bool IStyle.ShrinkToFit
        {
            get => ShrinkToFit;
            set
            {
                ShrinkToFit = value;
                RefreshUI(ActionCategory.Layout | ActionCategory.Border);
            }
        }

        internal VerticalAlignment VerticalAlignment
        {
            get => this.Alignment.VAlignment;
            set
            {
                Alignment alignment = this.Alignment;
                alignment.VAlignment = value;
                this.Alignment = alignment;
            }
        }
        VerticalAlignment IStyle.VerticalAlignment
        {
            get => this.VerticalAlignment;
            set
            {
                this.VerticalAlignment = value;
                this.RefreshUI(ActionCategory.General);
            }
        }

        internal bool WrapText
        {
            get => this.Alignment.WrapText;
            set
            {
                Alignment alignment = this.Alignment;
                alignment.WrapText = value;
                this.Alignment = alignment;
            }
        }
        bool IStyle.WrapText
        {
            get => WrapText;
            set
            {
                WrapText = value;
                RefreshUI(ActionCategory.Layout | ActionCategory.Border);
            }
        }

        IFont IStyle.Font => new FontImpl(this._workbookStyleStorage, this, false, true);

        /// <summary>
        /// Deletes the underlying format first, then chooses the refresh from the Alignment flags
        /// read afterwards. If any of wrap, shrink or rotation is set, it requests a Layout and
        /// Border refresh; otherwise it requests a General one.
        /// </summary>
        void IStyle.Delete()
        {
            this.Delete();
            if ((this.Alignment._flags & (AlignmentAttributes.WrapText | AlignmentAttributes.ShrinkToFit | AlignmentAttributes.TextRotation)) != 0)
                RefreshUI(ActionCategory.Layout | ActionCategory.Border);
            else
                RefreshUI();
        }

        /// <summary>
        /// Notifies the UI manager for the rectangle from cell (0, 0) to the last row and column,
        /// because a stripe can apply to any cell.
        /// </summary>
        private void RefreshUI(ActionCategory category = ActionCategory.General)
        {
            var worksheet = this._worksheet;
            worksheet.NotifyUIManager(0, 0, worksheet._rowCount - 1, worksheet._columnCount - 1, category, true, false);
        }

        #endregion IStyle implementation
    }
}
