/*
 * Holds the display options that a custom view keeps for one worksheet, on top of the shared
 * display option settings. Its main extra state is a single zoom value for the view, which starts
 * at 100 and is reset to 100. When the options are filled from a sheet's own options, that zoom is
 * taken from whichever view the sheet is showing. In that case the pane selections are also
 * trimmed to the active pane. When they are filled from another custom view's options, the zoom is
 * copied straight across. Zoom changes go through a static change-tracking table that has one
 * entry.
 */
using System;
using System.Security.Permissions;
using Infragistics.Documents.Excel.Drawing;

namespace Infragistics.Documents.Excel
{
    /// <summary>
    /// Provides display options for a worksheet in a custom view.
    /// </summary>
    public class CustomViewDisplayOptions : DisplayOptions
    {
        #region Constants

        /// <summary>
        /// Index of the zoom entry in the _ChangeInfos array; the setter uses it to find the
        /// tracker for the zoom field.
        /// </summary>
        private const int MagnificationInNormalViewID = 0;
        private const int NextID = 1;
   
        #endregion // Constants

        #region Member Variables

        /// <summary>
        /// The custom view these options belong to; CreateInstance passes it on so a new instance
        /// has the same owner.
        /// </summary>
        internal readonly CustomView Owner;

        /// <summary>
        /// Zoom percentage for this custom view; the public setter keeps it between 10 and 400.
        /// </summary>
        private int magnificationInCurrentView = 100;

        private static readonly ChangeInfo[] _ChangeInfos = CreateChangeInfos();

        #endregion // Member Variables

        #region Constructor

        internal CustomViewDisplayOptions(Worksheet worksheet, CustomView owner)
            : base(worksheet)
        {
            this.Owner = owner;
        }

        #endregion // Constructor

        #region Methods

        #region Internal Methods

        #region CreateInstance

        /// <summary>
        /// Builds an empty instance tied to the same worksheet and custom view. It copies no
        /// settings; InitializeFrom does that.
        /// </summary>
        internal override DisplayOptionsBase CreateInstance()
        {
            return new CustomViewDisplayOptions(this.Worksheet, this.Owner);
        }

        #endregion // CreateInstance

        #region InitializeFrom

        internal override void InitializeFrom(DisplayOptionsBase displayOptions)
        {
            base.InitializeFrom(displayOptions);

            // The Zoom setting needs to be remembered per view, so depending on what view the source settings have,
            // save that in our normal zoom field.
            WorksheetDisplayOptions sheetDisplayOptions = displayOptions as WorksheetDisplayOptions;
            if (sheetDisplayOptions != null)
            {
                // A view not handled by this switch leaves the zoom at its current value.
                switch (sheetDisplayOptions.View)
                {
                    case WorksheetView.Normal:
                        this.magnificationInCurrentView = sheetDisplayOptions.MagnificationInNormalView;
                        break;
                    case WorksheetView.PageBreakPreview:
                        this.magnificationInCurrentView = sheetDisplayOptions.MagnificationInPageBreakView;
                        break;
                    case WorksheetView.PageLayout:
                        this.magnificationInCurrentView = sheetDisplayOptions.MagnificationInPageLayoutView;
                        break;
                }


                // We need to ensure that the active pane in the window options is the only pane with a selection.
                if (this.HasSelection)
                {
                    // Walks backwards so that RemoveAt does not shift the entries still to be
                    // checked. For example, with panes at indexes 0 to 3 and only index 1 active,
                    // indexes 3, 2 and 0 are removed in that order.
                    for (int i = this.Selection.PaneSelections.Count - 1; i >= 0; i--)
                    {
                        WorksheetPaneSelection paneSelection = this.Selection.PaneSelections[i];
                        if (paneSelection.Location != this.ActivePane)
                            this.Selection.PaneSelections.RemoveAt(i);
                    }
                }
            }

            // This check is separate from the worksheet one above, so when the source is another
            // custom view its stored zoom is copied as it is, with no view switch.
            CustomViewDisplayOptions customViewDisplayOptions = displayOptions as CustomViewDisplayOptions;
            if (customViewDisplayOptions != null)
            {
                this.magnificationInCurrentView = customViewDisplayOptions.magnificationInCurrentView;
            }
        }

        #endregion // InitializeFrom

        #region IsSheetOptions

        // Custom view options are never shared between the sheets, so this is false.
        internal override bool IsSheetOptions
        {
            get { return false; }
        }

        #endregion // IsSheetOptions

        #endregion // Internal Methods

        #region Protected Methods

        #region ResetCore

        /// <summary>
        /// The zoom goes back to 100 after the base reset, so a fresh or reset view shows at 100
        /// percent.
        /// </summary>
        protected override void ResetCore()
        {
            base.ResetCore();
            this.magnificationInCurrentView = 100;
        }

        #endregion // ResetCore

        #endregion // Protected Methods

        #region Private Methods

        #region CreateChangeInfo

        /// <summary>
        /// Every entry made here is tagged as a zoom change and defaults to not undoable and to
        /// needing no worksheet permissions.
        /// </summary>
        private static ChangeInfo CreateChangeInfo<TValue>(
            string name,
            Func<CustomViewDisplayOptions, TValue> getter,
            Action<CustomViewDisplayOptions, TValue> setter,
            Action<CustomViewDisplayOptions, TValue> setterCore = null,
            bool isUndoable = false,
            WorksheetPermissions permissionsRequired = WorksheetPermissions.None)
        {
            return new ChangeInfo<CustomViewDisplayOptions, TValue>(
                name, ExcelChangeAction.Zoom, getter, setter, setterCore, isUndoable, permissionsRequired, false, null, null);
        } 

        #endregion // CreateChangeInfo

        #region CreateChangeInfos

        /// <summary>
        /// The array has one slot per ID constant; the zoom entry fills slot 0, and its getter and
        /// setter use the public property.
        /// </summary>
        private static ChangeInfo[] CreateChangeInfos()
        {
            ChangeInfo[] changeInfos = new ChangeInfo[1];

            ChangeInfo.PopulateArray(changeInfos, MagnificationInNormalViewID,
                CreateChangeInfo(
                   "MagnificationInCurrentView",
                   d => d.MagnificationInCurrentView,
                   (d, v) => d.MagnificationInCurrentView = v));

            return changeInfos;
        }

        #endregion // CreateChangeInfos

        #endregion // Private Methods
        
        #endregion // Methods

        #region Properties

        #region Internal Properties

        #region MagnificationInCurrentView

        /// <summary>
        /// Gets/sets the magnification for the custom view.
        /// </summary>
        public int MagnificationInCurrentView
        {
            get { return this.magnificationInCurrentView; }

            set
            {
                // The magnification uses the ChangeInfo class so we can track its modification.
                if (this.magnificationInCurrentView == value)
                    return;

                // Only magnification levels from 10 to 400 are allowed.
                if (value < 10 || 400 < value)
                    throw Utilities.CreateArgumentOutOfRangeException("value", value, Utilities.GetString("LE_ArgumentOutOfRangeException_MagnificationLevel"));

                // The field is written through the tracker rather than set directly, so the change
                // is recorded under the zoom action.
                _ChangeInfos[MagnificationInNormalViewID].UpdateField(this, ref this.magnificationInCurrentView, value, false);
            }
        }

        #endregion // MagnificationInCurrentView

        #region ShowAutoFilter

        /// <summary>
        /// Auto-implemented, so it starts false, and ResetCore here does not clear it.
        /// </summary>
        internal bool ShowAutoFilter
        {
            get;
            set;
        }

        #endregion // ShowAutoFilter

        #endregion // Internal Properties
        
        #endregion // Properties
    }
}
