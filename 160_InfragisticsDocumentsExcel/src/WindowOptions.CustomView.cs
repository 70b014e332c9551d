/*
 * Holds the workbook window settings kept by one custom view: the window bounds, whether it is
 * maximized, whether the formula and status bars show, and an internal selected worksheet tab id.
 * Each public setter does nothing when the value is unchanged. Otherwise it stores the value and
 * raises a property changed notification under the property's name. Bounds are checked against
 * fixed limits before they are stored. Per-sheet display options are looked up through the owning
 * custom view. Reset restores the window defaults before calling the base reset.
 */
using System;
using System.Drawing;
using Infragistics.Documents.Excel.Serialization;
using Infragistics.Documents.Excel.Serialization.OpenXml;

namespace Infragistics.Documents.Excel
{
    /// <summary>
    /// Provides window options for custom views.
    /// </summary>
    public class CustomViewWindowOptions : WindowOptions
    {
        #region Member Variables

        /// <summary>
        /// Left 10, top 50, width 600, height 400; new instances start with these bounds.
        /// </summary>
        internal static readonly Rectangle defaultBoundsInPixels = new Rectangle(10, 50, 600, 400);

        /// <summary>
        /// The owning view; the constructor reads its Workbook for the base class, so it must not
        /// be null.
        /// </summary>
        private CustomView customView;
        /// <summary>
        /// Set and read only through SelectedWorksheetTabId; Reset leaves it unchanged.
        /// </summary>
        private int selectedWorksheetTabId;
        private Rectangle boundsInPixels = defaultBoundsInPixels;
        private bool maximized = true;
        private bool showFormulaBar = true;
        private bool showStatusBar = true;

        #endregion // Member Variables

        #region Constructor

        internal CustomViewWindowOptions(CustomView customView)
            : base(customView.Workbook)
        {
            this.customView = customView;
        }

        #endregion // Constructor

        #region Methods

        #region Internal Methods

        #region AllowNullSelectedSheet

        // Custom views are allowed to have selected sheets in null workbooks.
        internal override bool AllowNullSelectedSheet
        {
            get { return true; }
        }

        #endregion // AllowNullSelectedSheet

        #region GetDisplayOptionsForSheet

        /// <summary>
        /// Asks the owning custom view for the sheet's options, so the settings come from this view
        /// and not from the sheet itself.
        /// </summary>
        internal override DisplayOptionsBase GetDisplayOptionsForSheet(Sheet sheet)
        {
            return this.customView.GetSheetDisplayOptions(sheet, false);
        }

        #endregion // GetDisplayOptionsForSheet

        #endregion // Internal Methods

        #region Public Methods

        #region Reset

        /// <summary>
        /// Resets all property values.
        /// </summary>
        public override void Reset()
        {
            // From the docs, this is the reset window size
            this.boundsInPixels = new Rectangle(10, 50, defaultTabBarWidth, 400);
            // The fields are written directly here, so these assignments raise no property changed
            // notifications of their own.
            this.maximized = true;
            this.showFormulaBar = true;
            this.showStatusBar = true;
            base.Reset();
        }

        #endregion // Reset

        #endregion // Public Methods

        #endregion // Methods

        #region Properties

        #region Public Properties

        #region BoundsInPixels

        /// <summary>
        /// Returns or sets the co-ordinates of the workbook's main window.
        /// </summary>
        public Rectangle BoundsInPixels
        {
            get { return this.boundsInPixels; }

            set
            {
                // An unchanged value skips both the limit checks and the notification.
                if (this.boundsInPixels != value)
                {
                    // Left and top must fit a signed 16-bit range, from -32768 to 32767; for
                    // example, a left of -40000 throws.
                    const int maxLeftTop = 32767;
                    const int minLeftTop = -32768;
                    if (value.Left < minLeftTop || maxLeftTop < value.Left || value.Top < minLeftTop || maxLeftTop < value.Top)
                        throw new ArgumentException(Utilities.GetString("LE_ArgumentException_TopLeftWindowBounds"), "value");

                    // Width and height must fit an unsigned 16-bit range, from 0 to 65535; for
                    // example, a width of 70000 or a height of -1 throws.
                    const int maxWidthHeight = 65535;
                    if (value.Width < 0 || maxWidthHeight < value.Width || value.Height < 0 || maxWidthHeight < value.Height)
                        throw new ArgumentException(Utilities.GetString("LE_ArgumentException_WidthHeightWindowBounds"), "value");

                    // Stored only after both checks pass, so a rejected rectangle leaves the old
                    // bounds in place.
                    this.boundsInPixels = value;

                    ((IRaisePropChangeEvent)this).RaisePropertyChanged("BoundsInPixels");
                }
            }
        }

        #endregion // BoundsInPixels

        #region Maximized

        /// <summary>
        /// Gets or sets whether the window is maximized.
        /// </summary>
        public bool Maximized
        {
            get { return this.maximized; }

            set
            {
                // Assigning the current value raises no notification.
                if (value != this.maximized)
                {
                    this.maximized = value;
                    ((IRaisePropChangeEvent)this).RaisePropertyChanged("Maximized");
                }
            }
        }

        #endregion // Maximized

        #region ShowFormulaBar

        /// <summary>
        /// Returns or sets a value that determines whether the formula bar is displayed.
        /// </summary>
        public bool ShowFormulaBar
        {
            get { return this.showFormulaBar; }

            set
            {
                // Assigning the current value raises no notification.
                if (value != this.showFormulaBar)
                {
                    this.showFormulaBar = value;
                    ((IRaisePropChangeEvent)this).RaisePropertyChanged("ShowFormulaBar");
                }
            }
        }

        #endregion // ShowFormulaBar

        #region ShowStatusBar

        /// <summary>
        /// Returns or sets a value that determines whether the status bar is displayed.
        /// </summary>
        public bool ShowStatusBar
        {
            get { return this.showStatusBar; }

            set
            {
                // Assigning the current value raises no notification.
                if (value != this.showStatusBar)
                {
                    this.showStatusBar = value;
                    ((IRaisePropChangeEvent)this).RaisePropertyChanged("ShowStatusBar");
                }
            }
        }

        #endregion // ShowStatusBar

        #region SelectedWorksheetTabId

        /// <summary>
        /// Plain storage with no change notification and no range check.
        /// </summary>
        internal int SelectedWorksheetTabId
        {
            get { return this.selectedWorksheetTabId; }
            set { this.selectedWorksheetTabId = value; }
        }

        #endregion // SelectedWorksheetTabId

        #endregion // Public Properties

        #endregion // Properties
    }
}
