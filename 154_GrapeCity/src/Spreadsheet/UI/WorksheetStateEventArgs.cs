using System;
using System.ComponentModel;

namespace GrapeCity.Spreadsheet.UI
{
    /// <summary>
    /// Represents state of the worksheet area in the spreadsheet.
    /// </summary>
    [EditorBrowsable( EditorBrowsableState.Never )]
    public sealed class WorksheetStateEventArgs : StateEventArgs
    {
        #region  Private Constants
        /// <summary>
        /// Each member is a distinct bit, so any mix of changes fits in one value and merging is a
        /// bitwise OR. Adding a member means giving it the next unused bit and adding it to All,
        /// and also to the DataChanged mask unless it should count as selection-only.
        /// </summary>
        [Flags]
        private enum WorksheetChanges
        {
            VerticalGridlines2 = 1,
            HorizontalGridlines2 = 1 << 1,
            PrintGridlines2 = 1 << 2,
            HeadingsRow2 = 1 << 3,
            HeadingsColumn2 = 1 << 4,
            PrintHeadings2 = 1 << 5,
            FitToPagesWide2 = 1 << 6,
            FitToPagesTall2 = 1 << 7,
            Zoom2 = 1 << 8,
            Selection2 = 1 << 9,
            Filter2 = 1 << 10,
            Sort2 = 1 << 11,
            Viewport2 = 1 << 12,
            Background2 = 1 << 13,
            Dimensions2 = 1 << 14,
            /// <summary>
            /// Covers all fifteen bits, 0 through 14, so the value is 0x7FFF = 32767.
            /// </summary>
            All = VerticalGridlines2 |
                         HorizontalGridlines2 |
                         PrintGridlines2 |
                         HeadingsRow2 |
                         HeadingsColumn2 |
                         PrintHeadings2 |
                         FitToPagesWide2 |
                         FitToPagesTall2 |
                         Zoom2 |
                         Selection2 |
                         Filter2 |
                         Sort2 |
                         Viewport2 |
                         Background2 |
                         Dimensions2
        }
        #endregion

        #region  Private Fields
        /// <summary>
        /// Zero means nothing changed. Each bit set marks one area of the worksheet display that
        /// needs refreshing.
        /// </summary>
        private WorksheetChanges m_states;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the WorksheetStateEventArgs.
        /// </summary>
        public WorksheetStateEventArgs() : base( false )
        {
            
        }
        #endregion

        #region Public Static Properties
        /// <summary>
        /// Builds the shared full-update instance once, with every bit set. This works because
        /// m_states is private and can only be set from inside the class.
        /// </summary>
        static WorksheetStateEventArgs()
        {
            var a = new WorksheetStateEventArgs();
            a.m_states = WorksheetChanges.All;
            FullUpdateEventArgs = a;
        }
        /// <summary>
        /// Gets the WorksheetStateEventArgs that has the all options enabled.
        /// </summary>
        public static WorksheetStateEventArgs FullUpdateEventArgs
        {
            get;
        }

        #endregion

        #region Public Instance Properties

        /// <summary>
        /// Gets the <see cref="GrapeCity.Spreadsheet.UI.StateType.Worksheet"/>.
        /// </summary>
        public sealed override StateType Type
        {
            // Fixed for every instance, so callers can branch on Type without a type test.
            get { return StateType.Worksheet; }
        }

        /// <summary>
        /// Gets a value indicating whether any options other than the selection are enabled.
        /// </summary>
        public bool DataChanged
        {
            get
            {
                // This is All without Selection2, so a notice that carries only a selection change
                // reports no data change. For example, Selection alone gives false, and Selection
                // plus Zoom gives true.
                var ds = WorksheetChanges.VerticalGridlines2 |
                    WorksheetChanges.HorizontalGridlines2 |
                    WorksheetChanges.PrintGridlines2 |
                    WorksheetChanges.HeadingsRow2 |
                    WorksheetChanges.HeadingsColumn2 |
                    WorksheetChanges.PrintHeadings2 |
                    WorksheetChanges.FitToPagesWide2 |
                    WorksheetChanges.FitToPagesTall2 |
                    WorksheetChanges.Zoom2 |
                    WorksheetChanges.Filter2 |
                    WorksheetChanges.Sort2 |
                    WorksheetChanges.Viewport2 |
                    WorksheetChanges.Background2 |
                    WorksheetChanges.Dimensions2;

                // True if at least one non-selection bit is set.
                return ( m_states & ds ) != 0;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether vertical gridlines is in the worksheet area is changed. 
        /// </summary>
        public bool VerticalGridlines
        {
            get
            {
                return Get( WorksheetChanges.VerticalGridlines2 );
            }
            set
            {
                // The setter only sets or clears this one flag, so the other change flags stay as
                // they were.
                if ( value )
                    Set( WorksheetChanges.VerticalGridlines2 );
                else
                    Unset( WorksheetChanges.VerticalGridlines2 );
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether horizontal gridlines is in the worksheet area is changed. 
        /// </summary>
        public bool HorizontalGridlines
        {
            get
            {
                return Get( WorksheetChanges.HorizontalGridlines2 );
            }
            set
            {
                if ( value )
                    Set( WorksheetChanges.HorizontalGridlines2 );
                else
                    Unset( WorksheetChanges.HorizontalGridlines2 );
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether print gridlines is in the worksheet area is changed. 
        /// </summary>
        public bool PrintGridlines
        {
            get
            {
                return Get( WorksheetChanges.PrintGridlines2 );
            }
            set
            {
                if ( value )
                    Set( WorksheetChanges.PrintGridlines2 );
                else
                    Unset( WorksheetChanges.PrintGridlines2 );
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether row headings is in the worksheet area is changed. 
        /// </summary>
        public bool HeadingsRow
        {
            get
            {
                return Get( WorksheetChanges.HeadingsRow2 );
            }
            set
            {
                if ( value )
                    Set( WorksheetChanges.HeadingsRow2 );
                else
                    Unset( WorksheetChanges.HeadingsRow2 );
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether column headings is in the worksheet area is changed. 
        /// </summary>
        public bool HeadingsColumn
        {
            get
            {
                return Get( WorksheetChanges.HeadingsColumn2 );
            }
            set
            {
                if ( value )
                    Set( WorksheetChanges.HeadingsColumn2 );
                else
                    Unset( WorksheetChanges.HeadingsColumn2 );
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether print headings is in the worksheet area is changed. 
        /// </summary>
        public bool PrintHeadings
        {
            get
            {
                return Get( WorksheetChanges.PrintHeadings2 );
            }
            set
            {
                if ( value )
                    Set( WorksheetChanges.PrintHeadings2 );
                else
                    Unset( WorksheetChanges.PrintHeadings2 );
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether FitToPagesWide is in the worksheet area is changed. 
        /// </summary>
        public bool FitToPagesWide
        {
            get
            {
                return Get( WorksheetChanges.FitToPagesWide2 );
            }
            set
            {
                if ( value )
                    Set( WorksheetChanges.FitToPagesWide2 );
                else
                    Unset( WorksheetChanges.FitToPagesWide2 );
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether FitToPagesTall is in the worksheet area is changed. 
        /// </summary>
        public bool FitToPagesTall
        {
            get
            {
                return Get( WorksheetChanges.FitToPagesTall2 );
            }
            set
            {
                if ( value )
                    Set( WorksheetChanges.FitToPagesTall2 );
                else
                    Unset( WorksheetChanges.FitToPagesTall2 );
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether Zoom is in the worksheet area is changed. 
        /// </summary>
        public bool Zoom
        {
            get
            {
                return Get( WorksheetChanges.Zoom2 );
            }
            set
            {
                if ( value )
                    Set( WorksheetChanges.Zoom2 );
                else
                    Unset( WorksheetChanges.Zoom2 );
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether Selection is in the worksheet area is changed. 
        /// </summary>
        public bool Selection
        {
            get
            {
                return Get( WorksheetChanges.Selection2 );
            }
            set
            {
                if ( value )
                    Set( WorksheetChanges.Selection2 );
                else
                    Unset( WorksheetChanges.Selection2 );
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether Sort is in the worksheet area is changed. 
        /// </summary>
        public bool Sort
        {
            get
            {
                return Get( WorksheetChanges.Sort2 );
            }
            set
            {
                if ( value )
                    Set( WorksheetChanges.Sort2 );
                else
                    Unset( WorksheetChanges.Sort2 );
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether Filter is in the worksheet area is changed. 
        /// </summary>
        public bool Filter
        {
            get
            {
                return Get( WorksheetChanges.Filter2 );
            }
            set
            {
                if ( value )
                    Set( WorksheetChanges.Filter2 );
                else
                    Unset( WorksheetChanges.Filter2 );
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether Viewport is in the worksheet area is changed. 
        /// </summary>
        public bool Viewport
        {
            get
            {
                return Get( WorksheetChanges.Viewport2 );
            }
            set
            {
                if ( value )
                    Set( WorksheetChanges.Viewport2 );
                else
                    Unset( WorksheetChanges.Viewport2 );
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether Background is in the worksheet area is changed. 
        /// </summary>
        public bool Background
        {
            get
            {
                return Get( WorksheetChanges.Background2 );
            }
            set
            {
                if ( value )
                    Set( WorksheetChanges.Background2 );
                else
                    Unset( WorksheetChanges.Background2 );
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether Worksheet dimensions is in the worksheet area is changed. 
        /// </summary>
        public bool Dimensions
        {
            get
            {
                return Get( WorksheetChanges.Dimensions2 );
            }
            set
            {
                if ( value )
                    Set( WorksheetChanges.Dimensions2 );
                else
                    Unset( WorksheetChanges.Dimensions2 );
            }
        }

        #endregion

        #region  Private Members

        /// <summary>
        /// Setting a bit that is already set has no effect.
        /// </summary>
        private void Set( WorksheetChanges s )
        {
            m_states |= s;
        }

        /// <summary>
        /// Clears only the given bits and leaves every other bit as it was.
        /// </summary>
        private void Unset( WorksheetChanges s )
        {
            m_states &= ~s;
        }

        /// <summary>
        /// True if any of the given bits is set. With a single flag, this means "is this flag set".
        /// </summary>
        private bool Get( WorksheetChanges s )
        {
            return ( m_states & s ) != 0;
        }

        /// <summary>
        /// Combines a pending notice with a new one. Two worksheet notices are combined in place:
        /// this instance takes the union of both bit sets and is returned. Any other kind of notice
        /// gives up on partial refresh and returns the full update for all state types.
        /// </summary>
        private protected override StateEventArgs Merge( StateEventArgs other )
        {
            if ( other is WorksheetStateEventArgs ws )
            {
                // ORing into FullUpdateEventArgs leaves it at All, so merging into the shared
                // instance does not change it.
                m_states |= ws.m_states;
                return this;
            }
            else
            {
                return GetFullUpdateEventArgs( StateType.Any );
            }
        }
        #endregion
    }
}
