namespace Infragistics.Documents.Excel {
    using System;
    using System.Linq;
    using Infragistics.Documents.Excel.Serialization;


    /// <summary>
    /// Represents a hyperlink in an <see cref="Worksheet"/>.
    /// </summary>
    public sealed class WorksheetHyperlink : IChangeInfoContext, IWorkbookProvider, ISheetProvider {

        #region Constants

        /// <summary>
        /// These indexes select entries in _ChangeInfos and must stay unique and below NextID.
        /// </summary>
        private const int DisplayTextID = 0;
        private const int SourceAddressID = 1;
        private const int SourceCellID = 2;
        private const int SourceRegionID = 3;
        private const int TargetID = 4;
        private const int ToolTipID = 5;
        private const int OnVisitedID = 6;
        private const int NextID = 7;

        /// <summary>
        /// The limits below are checked by the Verify methods and apply only to non-null strings.
        /// </summary>
        private const int MaxDisplayTextLength = 2084;

        private const int MaxTargetAddressLength = 2076;

        private const int MaxToolTipLength = 256;

        #endregion


        // The actual change infos array
        private static readonly ChangeInfo[] _ChangeInfos = CreateChangeInfos();

        // Private members
        private string _displayText;
        /// <summary>
        /// True when the source was given as an address string, which is then re-resolved whenever
        /// the worksheet changes. False for a cell or region source.
        /// </summary>
        private bool _isSourceSpecifiedAsString;

        /// <summary>
        /// This is true between SetNewSourceRegionAddress and the next restore. While it is set,
        /// the snapshot holds the new address to apply.
        /// </summary>
        private bool _isSourceRegionRestorePending;
        private readonly bool _isSealed;
        private string _sourceAddress;
        private WorksheetCell _sourceCell;
        private WorksheetRegion _sourceRegion;
        /// <summary>
        /// This holds the source range while the live region and cell references are released. An
        /// invalid address means there is no usable source.
        /// </summary>
        private WorksheetRegionAddress _sourceRegionAddressSnapshot;
        private object _target;
        private string _toolTip;
        private Worksheet _worksheet;

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="WorksheetHyperlink"/> class.
        /// </summary>
        /// <param name="sourceAddress">The string that identifies the cells from which a hyperlink can be followed.</param>
        /// <param name="target">The target destination of the hyperlink.</param>
        /// <param name="displayText">The text that will be displayed in the cells that contain the hyperlink. If a value is not specified, then the <paramref name="target"/> will be shown.</param>
        /// <param name="toolTip">The hyperlink tooltip displayed when the mouse hovers over the hyperlink cells in Microsoft Excel. If a value is not specified, then a default tooltip by Excel will be shown.</param>
        /// <remarks>
        /// <para class="note"><b>Note: </b>The source address should not be cell that already contains a
        /// hyperlink. The target has to be in the same workbook owning the hyperlink.</para>
        /// </remarks>
        public WorksheetHyperlink( string sourceAddress, object target, string displayText = null, string toolTip = null ) {

            // Verify the parameters
            Infragistics.Documents.Core.Utilities.VerifyNotNull( sourceAddress, "sourceAddress" );
            // No source is resolved yet in this constructor, so only the type and length of the
            // target are checked here, not which workbook it belongs to.
            this.VerifyTarget( target, "target" );
            this.VerifyDisplayText( displayText, "displayText" );
            this.VerifyToolTipText( toolTip, "toolTip" );

            // set the initial display text, target, and tooltip. These values will not be resolved in
            // the source until it is set to an existing worksheet in the setter for this property.
            this._displayText = displayText;
            this._target = target;
            this._toolTip = toolTip;

            // set the source address. This also sets the source cell or source region from this address
            // and applies the hyperlink to that worksheet region if this hyperlink has been added to the worksheet
            // hyperlinks collection.
            this.SetSourceAddressCore( sourceAddress );
        }



        /// <summary>
        /// Initializes a new instance of the <see cref="WorksheetHyperlink"/> class.
        /// </summary>
        /// <param name="sourceCell">The <see cref="WorksheetCell"/> from which a hyperlink can be followed.</param>
        /// <param name="target">The target destination of the hyperlink.</param>
        /// <param name="displayText">The text that will be displayed in the cells that contain the hyperlink. If a value is not specified, then the <paramref name="target"/> will be shown.</param>
        /// <param name="toolTip">The hyperlink tooltip displayed when the mouse hovers over the hyperlink cells in Microsoft Excel. If a value is not specified, then a default tooltip by Excel will be shown.</param>
        /// <remarks>
        /// <para class="note"><b>Note: </b>Both the source cell and target have to be in the workbook owning the hyperlink.</para>
        /// </remarks>
        public WorksheetHyperlink( WorksheetCell sourceCell, object target, string displayText = null, string toolTip = null ) {

            // Verify the parameters
            Infragistics.Documents.Core.Utilities.VerifyNotNull( sourceCell, "sourceCell" );

            // set the initial display text, target, and tooltip. These values will not be resolved in
            // the source until it is set to an existing worksheet in the setter for this property.
            this._displayText = displayText;
            this._target = target;
            this._toolTip = toolTip;

            // set the source cell. This also sets the source cell or source region from this address
            // and applies the hyperlink to that worksheet region if this hyperlink has been added to the worksheet
            // hyperlinks collection.
            this.SetSourceCellCore( sourceCell );
            // The target is checked only after the source cell is set. That way VerifyTarget can
            // use the cell's worksheet to reject a target from another workbook, even though the
            // hyperlink is not on a worksheet yet.
            this.VerifyTarget( target, "target" );
        }



        /// <summary>
        /// Initializes a new instance of the <see cref="WorksheetHyperlink"/> class.
        /// </summary>
        /// <param name="sourceRegion">The <see cref="WorksheetRegion"/> from which a hyperlink can be followed.</param>
        /// <param name="target">The target destination of the hyperlink.</param>
        /// <param name="displayText">The text that will be displayed in the cells that contain the hyperlink. If a value is not specified, then the <paramref name="target"/> will be shown.</param>
        /// <param name="toolTip">The hyperlink tooltip displayed when the mouse hovers over the hyperlink cells in Microsoft Excel. If a value is not specified, then a default tooltip by Excel will be shown.</param>
        /// <remarks>
        /// <para class="note"><b>Note: </b>Both the source region and target have to be in the workbook owning the hyperlink.</para>
        /// </remarks>
        public WorksheetHyperlink( WorksheetRegion sourceRegion, object target, string displayText = null, string toolTip = null ) {

            // Verify the parameters
            Infragistics.Documents.Core.Utilities.VerifyNotNull( sourceRegion, "sourceRegion" );

            // set the initial display text, target, and tooltip. These values will not be resolved in
            // the source until it is set to an existing worksheet in the setter for this property.
            this._displayText = displayText;
            this._target = target;
            this._toolTip = toolTip;

            // set the source region. This also sets the source cell or source region from this address
            // and applies the hyperlink to that worksheet region if this hyperlink has been added to the worksheet
            // hyperlinks collection.
            this.SetSourceRegionCore( sourceRegion );
            // This runs after the region is set for the same reason: the region's worksheet is the
            // only workbook VerifyTarget can compare against before the hyperlink is added to a
            // worksheet.
            this.VerifyTarget( target, "target" );
        }



        // Special ctor used to create a hyperlink that may be sealed.
        // Note the isSealed bool
        internal WorksheetHyperlink( WorksheetCell sourceCell, string target, string displayText, bool isSealed ) {

            this._displayText = displayText;
            this._isSealed = isSealed;

            this._target = target;

            this.SetSourceCellCore( sourceCell );

            // A sealed hyperlink takes its worksheet from the source cell right away, without
            // being added through SetWorksheet. This keeps IWorkbookProvider and the visited
            // lookup working.
            if( isSealed && sourceCell != null )
                this._worksheet = sourceCell.Worksheet;
        }

        #endregion Constructor

        #region IWorkbookProvider Members

        Workbook IWorkbookProvider.Workbook {
            get {
                if ( this.Worksheet == null )
                    return null;

                return this.Worksheet.Workbook;
            }
        }

        #endregion // IWorkbookProvider Members

        #region IChangeInfoContext Members

        object IChangeInfoContext.Source { get { return this; } }

        #endregion

        #region ISheetProvider Members

        Sheet ISheetProvider.Sheet { get { return this.Worksheet; } }

        #endregion ISheetProvider Members

        #region Base class overrides

        /// <summary>
        /// Returns a <see cref="String"/> that represents the current <see cref="WorksheetHyperlink"/>.
        /// </summary>
        /// <returns>A <see cref="String"/> that represents the current <see cref="WorksheetHyperlink"/>.</returns>
        public override string ToString() {
            // Without display text, only the target address is shown.
            if ( this.DisplayText != null )
                return string.Format( "Hyperlink: {0} [{1}]", this.DisplayText, this.TargetAddress );
            else
                return string.Format( "Hyperlink: {0}", this.TargetAddress );
        }

        #endregion // Base class overrides

        #region Properties

        #region IsSealed

        /// <summary>
        /// Gets an informational property indicating if the
        /// hyperlink is sealed. A sealed hyperlink is immutable.
        /// </summary>
        public bool IsSealed {
            get { return this._isSealed; }
        }

        #endregion //IsSealed

        #region SourceAddress

        /// <summary>
        /// Gets or sets the string that identifies the cells from which a hyperlink can be followed.
        /// </summary>
        public string SourceAddress {
            get {
                // The cached address is rebuilt from the live cell or region on each read while on
                // a worksheet. Edits that move the region then appear in the current reference
                // mode. When detached, the stored text is returned unchanged.
                if ( this._worksheet != null ) {
                    this.UpdateSourceCellFromRegion();

                    if ( this._sourceCell != null )
                        this._sourceAddress = this.GetSourceAddress( this._sourceCell );
                    else if ( this._sourceRegion != null )
                        this._sourceAddress = this.GetSourceAddress( this._sourceRegion );
                }

                return this._sourceAddress;
            }
            set {
                this.VerifyIsMutable();
                
                // A string-specified source with an equal address is a no-op. Other sources always
                // go through the change, which switches them to string-specified.
                if ( this._isSourceSpecifiedAsString && this.SourceAddress == value )
                    return;

                // UpdateProperty is expected to call SetSourceAddressCore through the change info,
                // which makes the change undoable and permission-checked.
                _ChangeInfos[SourceAddressID].UpdateProperty( this, value );
            }
        }

        // Helper method to set the address.
        private void SetSourceAddressCore( string value ) {
            // Assigning the same address again only marks the source as string-specified. When
            // detached, it drops the resolved cell and region, so they are resolved again from the
            // address later. Nothing else changes and no style is touched.
            if ( this.SourceAddress == value ) {
                this._isSourceSpecifiedAsString = true;
                if ( this._worksheet == null ) {
                    this._sourceCell = null;
                    this._sourceRegion = null;
                }
                return;
            }

            // When the hyperlink is not on a worksheet, only the text is stored. SetWorksheet
            // resolves it into a region later, because the flag is set below.
            if ( this._worksheet == null ) {
                this._sourceAddress = value;
                this._sourceCell = null;
                this._sourceRegion = null;
            } else {
                // The style comes off the old range before the fields are replaced. Afterwards the
                // old region can no longer be found.
                this.RemoveStyleFromSourceRange();

                WorksheetRegion region = this._worksheet.GetRegion( value );

                this._sourceAddress = value;
                this._sourceRegion = region;

                // A single-cell address also keeps its cell, so SourceCell and saving code can use
                // it directly.
                if ( this._sourceRegion.IsSingleCell )
                    this._sourceCell = this._sourceRegion.TopRow.Cells[ this._sourceRegion.FirstColumn ];
                else
                    this._sourceCell = null;
            }

            // Later sets of SourceAddress compare against this flag. SetWorksheet also re-resolves
            // the address while it is set.
            this._isSourceSpecifiedAsString = true;

            this.ApplyToSourceRegion();
        }

        #endregion SourceAddress

        #region SourceCell

        /// <summary>
        /// Gets or sets the <see cref="WorksheetCell"/> from which a hyperlink can be followed.
        /// </summary>
        public WorksheetCell SourceCell {
            get {
                if ( this._worksheet != null )
                    this.UpdateSourceCellFromRegion();

                return this._sourceCell;
            }
            set {
                this.VerifyIsMutable();
                
                // Setting the same cell is skipped only when the source is already
                // cell/region-specified. Otherwise the call must still clear the string flag.
                if ( !this._isSourceSpecifiedAsString && this._sourceCell == value )
                    return;

                Infragistics.Documents.Core.Utilities.VerifyNotNull( value, "value" );

                // The worksheet check only applies once the hyperlink is on a worksheet. A
                // detached hyperlink accepts a cell from any sheet.
                if ( this._worksheet != null && value.Worksheet != this._worksheet )
                    throw new ArgumentException( Utilities.GetString( "LE_ArgumentException_SourceFromOtherWorksheetThanHyperlink" ), "value" );

                _ChangeInfos[SourceCellID].UpdateProperty( this, value );
            }
        }

        // Helper method to set the cell.
        private void SetSourceCellCore( WorksheetCell value ) {
            // The same cell only clears the string flag. The style and the cell value are left as
            // they are.
            if ( this._sourceCell == value ) {
                this._isSourceSpecifiedAsString = false;
                return;
            }

            if ( this._worksheet != null ) {
                this.RemoveStyleFromSourceRange();
            }

            this._sourceCell = value;

            this._sourceAddress = this.GetSourceAddress( this._sourceCell );
            // The cell's cached region is stored as well, so region-based code such as style
            // application covers exactly this cell.
            this._sourceRegion = this._sourceCell.GetCachedRegion();
            this._isSourceSpecifiedAsString = false;

            this.ApplyToSourceRegion();
        }

        #endregion SourceCell

        #region SourceRegion

        /// <summary>
        /// Gets or sets the <see cref="WorksheetRegion"/> from which a hyperlink can be followed.
        /// </summary>
        public WorksheetRegion SourceRegion {
            get {
                // When we are uncaching a region and restoring it
                // we may restore a region without getting the cached
                // version instance.
                //
                if (this._sourceRegion == null && this._worksheet != null &&
                    this._sourceRegionAddressSnapshot.IsValid &&
                    this._worksheet.Hyperlinks.Contains(this))
                {
                    return this._worksheet.GetCachedRegion(this._sourceRegionAddressSnapshot);
                }
               
                return this._sourceRegion; 
            }

            set {
                this.VerifyIsMutable();
                
                if ( !this._isSourceSpecifiedAsString && this._sourceRegion == value )
                    return;

                Infragistics.Documents.Core.Utilities.VerifyNotNull( value, "value" );

                if ( this._worksheet != null && value.Worksheet != this._worksheet )
                    throw new ArgumentException( Utilities.GetString( "LE_ArgumentException_SourceFromOtherWorksheetThanHyperlink" ), "value" );

                _ChangeInfos[SourceRegionID].UpdateProperty( this, value );
            }
        }

        // Helper method to set the source region.
        private void SetSourceRegionCore( WorksheetRegion value ) {
            // As with the cell setter, an equal region only clears the string flag.
            if ( this._sourceRegion == value ) {
                this._isSourceSpecifiedAsString = false;
                return;
            }

            if ( this._worksheet != null ) {
                this.RemoveStyleFromSourceRange();
            }

            this._sourceRegion = value;

            this._sourceAddress = this.GetSourceAddress( this._sourceRegion );
            // This derives _sourceCell from the new region. It is set only if the region is one
            // cell, and otherwise cleared.
            this._sourceCell = null;
            this.UpdateSourceCellFromRegion();
            this._isSourceSpecifiedAsString = false;

            this.ApplyToSourceRegion();
        }

        #endregion SourceRegion

        #region Target

        /// <summary>
        /// Gets or sets the target destination of the hyperlink. A target can be an <see cref="WorksheetCell"/>, <see cref="WorksheetRegion"/>, <see cref="NamedReference"/>, or a string containing
        /// a URL or a worksheet cell or region address in A1 cell reference mode.
        /// </summary>
        /// <value>A target can be a <see cref="WorksheetCell"/>, <see cref="WorksheetRegion"/>, <see cref="NamedReference"/>, or a string containing
        /// a URL or a worksheet cell or region address in A1 cell reference mode.</value>
        public object Target {
            get
            {
                // A target whose location could not be resolved is stored as a string. Each read
                // retries combining it with the workbook. When that produces a different object,
                // the public setter stores it, and that setter clears the flag.
                if (this.IsInvalidTargetLocation)
                {
                    if (this._worksheet != null)
                    {
                        Workbook wb = this._worksheet.Workbook;

                        if (wb != null)
                        {
                            // call the helper to try to do the parse. this will set the target to a 
                            // string if it is still invalid
                            var parsedTarget = WorkbookLoadManager.CombineHyperlinkTargetAndLocation(wb, null, _target as string);

                            // if it is resolved then set the target which will prompt the flag to be turned off
                            // (since it references a different object)
                            if (parsedTarget != _target)
                                this.Target = parsedTarget;
                        }
                    }
                }
                return this._target; 
            }
            set {
                this.VerifyIsMutable();

                // Reference equality, so an equal but different string instance still records a
                // change.
                if (this._target == value)
                    return;

                this.VerifyTarget( value, "value" );

                // Any explicit set clears the unresolved-location state, so the getter stops
                // retrying the parse.
                this.IsInvalidTargetLocation = false;

                // The target change has no core setter, and its change info is not transactional,
                // unlike the source and display text changes.
                _ChangeInfos[TargetID].UpdateField( this, ref this._target, value );
            }
        }

        #endregion Target

        #region TargetAddress

        /// <summary>
        /// Gets or sets the target address of the hyperlink in the A1 style reference format. A target address can be a url, file path, cell address, region address or named reference.
        /// </summary>
        public string TargetAddress {
            get { 
                // A string target is returned as written. Cell and region targets are formatted as
                // absolute A1 references that include the sheet name.
                string targetAddress = this.Target as string;

                if ( targetAddress != null )
                    return targetAddress;

                WorksheetCell cell = this.Target as WorksheetCell;

                if ( cell != null )
                    return cell.ToString( CellReferenceMode.A1, true, true, true );

                WorksheetRegion region = this.Target as WorksheetRegion;

                if ( region != null )
                    return region.ToString( CellReferenceMode.A1, true, true, true );

                NamedReference namedReference = this.Target as NamedReference;

                if ( namedReference != null )
                    return namedReference.ToString();

                return null; 
            }
            set {
                // TargetAddress simply assigns Target. A string set here is stored as a string and
                // is not parsed into a cell or region.
                this.Target = value;
            }
        }

        #endregion TargetAddress

        #region TargetCell

        /// <summary>
        /// Gets or sets the target if it is a cell.
        /// </summary>
        public WorksheetCell TargetCell {
            get { return this.Target as WorksheetCell; }
            set { this.Target = value; }
        }

        #endregion TargetCell

        #region TargetNamedReference

        /// <summary>
        /// Gets or sets the target if it is a named reference.
        /// </summary>
        public NamedReference TargetNamedReference {
            get { return this.Target as NamedReference; }
            set { this.Target = value; }
        }

        #endregion TargetNamedReference

        #region TargetRegion

        /// <summary>
        /// Gets or sets the target if it is a region.
        /// </summary>
        public WorksheetRegion TargetRegion {
            get { return this.Target as WorksheetRegion; }
            set { this.Target = value; }
        }

        #endregion TargetRegion

        #region ToolTip

        /// <summary>
        /// Gets or sets the display text contents of hyperlink popup tooltip.
        /// </summary>
        public string ToolTip {
            get { return this._toolTip; }
            set {
                this.VerifyIsMutable();

                // The tooltip is length-checked but never compared for equality first. UpdateField
                // is left to decide whether anything changed.
                this.VerifyToolTipText( value, "value" );

                _ChangeInfos[ToolTipID].UpdateField( this, ref this._toolTip, value );
            }
        }

        #endregion ToolTip

        #region Worksheet

        /// <summary>
        /// Gets the <see cref="Worksheet"/> to which this hyperlink has been added.
        /// </summary>
        public Worksheet Worksheet {
            get { return this._worksheet; }
        }

        #endregion Worksheet

        #endregion Properties

        #region DisplayText

        /// <summary>
        /// Gets or sets the text that will be displayed in the cells that contain the hyperlink. If <c>null</c>, then the <see cref="Target"/> will be shown.
        /// </summary>
        public string DisplayText {
            get { return this._displayText; }
            set {
                this.VerifyIsMutable();

                // An unchanged display text returns before verification, so no change is recorded.
                if ( this.DisplayText == value )
                    return;

                this.VerifyDisplayText( value, "value" );

                _ChangeInfos[DisplayTextID].UpdateProperty( this, value );
            }
        }

        // Helper method to set the display text.
        private void SetDisplayTextCore( string value ) {
            this._displayText = value;
            // Only the cell value is rewritten for new display text. The hyperlink style is
            // already on the range and is not applied again.
            this.ApplyToSourceRegion( true, false );
        }

        #endregion DisplayText
        #region ChangeInfos

        private static ChangeInfo[] CreateChangeInfos() {
            // The array is sized by NextID, so a new property ID must stay below NextID, and
            // NextID must be raised to fit it.
            ChangeInfo[] changeInfos = new ChangeInfo[NextID];

            #region DisplayText

            ChangeInfo.PopulateArray(
                changeInfos,
                DisplayTextID,
                CreateChangeInfo(
                    "DisplayText",
                    ExcelChangeAction.SetWorksheetHyperlinkProperty,
                    delegate( WorksheetHyperlink d ) { return d.DisplayText; },
                    delegate( WorksheetHyperlink d, string v ) {
                        d.DisplayText = v;
                    },
                                        delegate( WorksheetHyperlink d, string v ) {
                                            d.SetDisplayTextCore( v );
                                        },
                    true,
                    true,
                    WorksheetPermissions.EditObjects | WorksheetPermissions.EditScenarios
                ) );

            #endregion DisplayText
            #region SourceAddress

            ChangeInfo.PopulateArray(
                changeInfos,
                SourceAddressID,
                CreateChangeInfo(
                    "SourceAddress",
                    ExcelChangeAction.SetWorksheetHyperlinkProperty,
                    delegate( WorksheetHyperlink d ) { return d.SourceAddress; },
                    delegate( WorksheetHyperlink d, string v ) {
                        d.SourceAddress = v;
                    },
                    delegate( WorksheetHyperlink d, string v ) {
                        d.SetSourceAddressCore( v );
                    },
                    true,
                    true,
                    WorksheetPermissions.EditObjects | WorksheetPermissions.EditScenarios
                ) );
            #endregion SourceAddress

            #region SourceCell

            ChangeInfo.PopulateArray(
                changeInfos,
                SourceCellID,
                CreateChangeInfo(
                    "SourceCell",
                    ExcelChangeAction.SetWorksheetHyperlinkProperty,
                    delegate( WorksheetHyperlink d ) { return d.SourceCell; },
                    delegate( WorksheetHyperlink d, WorksheetCell v ) {
                        d.SourceCell = v;
                    },
                    delegate( WorksheetHyperlink d, WorksheetCell v ) {
                        d.SetSourceCellCore( v );
                    },
                    true,
                    true,
                    WorksheetPermissions.EditObjects | WorksheetPermissions.EditScenarios
                ) );
            #endregion SourceCell

            #region SourceRegion

            ChangeInfo.PopulateArray(
                changeInfos,
                SourceRegionID,
                CreateChangeInfo(
                    "SourceRegion",
                    ExcelChangeAction.SetWorksheetHyperlinkProperty,
                    delegate( WorksheetHyperlink d ) { return d.SourceRegion; },
                    delegate( WorksheetHyperlink d, WorksheetRegion v ) {
                        d.SourceRegion = v;
                    },
                                        delegate( WorksheetHyperlink d, WorksheetRegion v ) {
                                            d.SetSourceRegionCore( v );
                                        },
                    true,
                    true,
                    WorksheetPermissions.EditObjects | WorksheetPermissions.EditScenarios
                ) );
            #endregion SourceRegion

            #region Target

            ChangeInfo.PopulateArray(
                changeInfos,
                TargetID,
                CreateChangeInfo(
                    "Target",
                    ExcelChangeAction.SetWorksheetHyperlinkProperty,
                    delegate( WorksheetHyperlink d ) { return d.Target; },
                    delegate( WorksheetHyperlink d, object v ) {
                        d.Target = v;
                    },
                    null,
                    true,
                    false,
                    WorksheetPermissions.EditObjects | WorksheetPermissions.EditScenarios
                ) );
            #endregion Target

            #region ToolTip

            ChangeInfo.PopulateArray(
                changeInfos,
                ToolTipID,
                CreateChangeInfo(
                    "ToolTip",
                    ExcelChangeAction.SetWorksheetHyperlinkProperty,
                    delegate( WorksheetHyperlink d ) { return d.ToolTip; },
                    delegate( WorksheetHyperlink d, string v ) {
                        d.ToolTip = v;
                    },
                    null,
                    true,
                    false,
                    WorksheetPermissions.EditObjects | WorksheetPermissions.EditScenarios
                ) );
            #endregion ToolTip

            #region OnVisited

            ChangeInfo.PopulateArray(
                changeInfos,
                OnVisitedID,
                CreateChangeInfo(
                    "OnVisited",
                    ExcelChangeAction.SetWorksheetHyperlinkProperty,
                    delegate( WorksheetHyperlink d ) { return d; },
                    delegate( WorksheetHyperlink d, WorksheetHyperlink v ) { },
                    null,
                    false,
                    false,
                    WorksheetPermissions.EditObjects | WorksheetPermissions.EditScenarios
                ) );
            #endregion OnVisited

            return changeInfos;
        }


        private static ChangeInfo CreateChangeInfo<TValue>( string name, ExcelChangeAction changeAction, Func<WorksheetHyperlink, TValue> getter, Action<WorksheetHyperlink, TValue> setter, Action<WorksheetHyperlink, TValue> setterCore = null, bool isUndoable = true, bool isTransactional = false, WorksheetPermissions permissionsRequired = WorksheetPermissions.EditObjects | WorksheetPermissions.EditScenarios ) {
            return
                new ChangeInfo<WorksheetHyperlink, TValue>(
                name,
                changeAction,
                getter,
                setter,
                setterCore,
                isUndoable,
                permissionsRequired,
                isTransactional
                );
        }
        #endregion ChangeInfos
        #region Implementation

        /// <summary>
        /// This writes the link text into the top-left source cell and the hyperlink style across
        /// the range, only while attached and not loading.
        /// </summary>
        private void ApplyToSourceRegion( bool applyCellValue = true, bool applyFormat = true ) {
            if ( this._worksheet == null )
                return;

            // Cell values and styles are not pushed during loading. The loaded file already holds
            // them, and the source may not be final yet.
            if ( this._worksheet.IsLoading )
                return;

            if ( applyCellValue ) {
                // When the live region has been released, the snapshot address still locates the
                // source. Only its top-left cell receives the value.
                WorksheetRegionAddress regionAddress = ( this._sourceRegion != null ) ? this._sourceRegion.Address : this._sourceRegionAddressSnapshot;

                if ( !regionAddress.IsValid )
                    return;

                WorksheetRow row = this._worksheet.Rows[ regionAddress.FirstRowIndex ];
                short column = regionAddress.FirstColumnIndex;

                object value;

                value = row.GetCellValueRaw( column );

                // The cell text is written only when the cell is empty, or when display text
                // exists and the cell already holds a string. Numbers and other values are never
                // overwritten. With no display text, the target address is shown.
                if ( Utilities.IsNullResolved( value ) || ( this.DisplayText != null && WorksheetCellBlock.IsStringValue( value ) ) )
                    row.SetCellValue( column, this.DisplayText ?? this.TargetAddress );
            }

            if ( applyFormat )
                WorksheetHyperlink.ApplyHyperlinkStyleToRegion( this.SourceRegion );
        }



        internal static void ApplyHyperlinkStyleToRegion( WorksheetRegion region ) {
            Worksheet worksheet = region.Worksheet;

            if ( worksheet.Workbook == null )
                return;

            WorkbookStyleCollection styles = worksheet.Workbook.Styles;
            // If the workbook lacks the built-in Hyperlink style, a clone of the preset is added
            // first. Every cell in the range then shares one workbook style.
            WorkbookStyle style = styles.GetBuiltInStyle( BuiltInStyleType.Hyperlink );

            if ( style == null ) {
                style = styles.Add( WorkbookStyleCollection.PresetCellStyles.First( s => s.Type == BuiltInStyleType.Hyperlink ).Clone( worksheet.Workbook ) );
            }

            // Cell formats are created on demand, with true passed here, so every cell in the
            // rectangle gets the style, empty ones included.
            for ( int i = region.FirstRow; i <= region.LastRow; i++ ) {
                WorksheetRow worksheetRow = worksheet.Rows[ i ];

                for ( short j = region.FirstColumnInternal; j <= region.LastColumnInternal; j++ )
                    worksheetRow.GetCellFormatInternal( j, true ).Style = style;
            }
        }



        /// <summary>
        /// A hyperlink is visited if it was marked itself or, when sealed, if its source cell was
        /// recorded on the worksheet.
        /// </summary>
        internal bool GetIsVisitedResolved() {
            if ( this.IsVisited )
                return true;

            // A sealed hyperlink cannot change its own visited flag. Its visited state is kept per
            // source cell on the worksheet instead.
            if ( this.IsSealed && this._sourceCell != null ) {
                Worksheet worksheet = this._sourceCell.Worksheet;

                if ( worksheet != null &&
                    worksheet.VisitedHyperlinkCells.Contains( this._sourceCell ) ) {
                    return true;
                }
            }
            return false;
        }



        private string GetSourceAddress( WorksheetCell cell ) {
            // In A1 mode the address is written with absolute column and row markers. In R1C1 mode
            // all three flags are false. Neither includes the worksheet name.
            if ( this.CellReferenceMode == CellReferenceMode.A1 )
                return cell.ToString( CellReferenceMode.A1, false, true, true );

            return cell.ToString( CellReferenceMode.R1C1, false, false, false );
        }



        private string GetSourceAddress( WorksheetRegion region ) {
            if ( this.CellReferenceMode == CellReferenceMode.A1 )
                return region.ToString( CellReferenceMode.A1, false, true, true );

            return region.ToString( CellReferenceMode.R1C1, false, false, false );
        }



        /// <summary>
        /// This raises the OnVisited change only when the visited state actually flips. Repeated
        /// visits raise nothing.
        /// </summary>
        internal void OnVisited() {

            bool exposedValuesChanged = false;

            // If not sealed then handle the isvisited.
            //
            if (!this.IsSealed)
            {
                if (!this.IsVisited)
                {
                    this.IsVisited = true;
                    exposedValuesChanged = true;
                }
            }
            else if (this._sourceCell != null)
            {
                Worksheet worksheet = this._sourceCell.Worksheet;
                if (worksheet != null && !worksheet.VisitedHyperlinkCells.Contains(this._sourceCell))
                {
                    worksheet.VisitedHyperlinkCells.Add(this._sourceCell);
                    exposedValuesChanged = true;
                }
            }

            if (exposedValuesChanged)
                ((ChangeInfo<WorksheetHyperlink, WorksheetHyperlink>)_ChangeInfos[WorksheetHyperlink.OnVisitedID]).OnChange(this, this, this);
        }



        /// <summary>
        /// This attaches the hyperlink to a worksheet or, with null, detaches it. The flags let
        /// loading code skip style or value writes.
        /// </summary>
        internal void SetWorksheet( Worksheet value, bool changeStyle = true, bool applyCellValue = true ) {

            // The style is reset only when the hyperlink leaves a worksheet. Moving between
            // worksheets does not clear the old cells here.
            if ( changeStyle )
                if ( value == null && this._worksheet != null )
                    this.RemoveStyleFromSourceRange();

            // Only string-specified sources are re-resolved against the new worksheet. Cell and
            // region sources keep their objects.
            if ( this._isSourceSpecifiedAsString ) {
                if ( value == null ) {
                    this._sourceCell = null;
                    this._sourceRegion = null;
                } else {
                    this._sourceRegion = value.GetRegion( this._sourceAddress );

                    this.UpdateSourceCellFromRegion();
                }
            }

            // The worksheet field must be set before ApplyToSourceRegion, which returns early when
            // it is null.
            this._worksheet = value;
            this.ApplyToSourceRegion( applyCellValue, changeStyle );
        }



        private void RemoveStyleFromSourceRange() {
            // This prefers the region's own worksheet, so the cells that actually carry the style
            // are the ones reset.
            Worksheet worksheet = ( this._sourceRegion != null ) ? this._sourceRegion.Worksheet : this._worksheet;

            if ( worksheet == null || worksheet.Workbook == null )
                return;

            WorksheetRegionAddress address = ( this._sourceRegion != null ) ? this._sourceRegion.Address : this._sourceRegionAddressSnapshot;

            if ( !address.IsValid )
                return;

            WorkbookStyle normalStyle = worksheet.Workbook.Styles.NormalStyle;

            // Every cell of the old range goes back to the Normal style, including cells whose
            // style was changed after the hyperlink was applied.
            for ( int i = address.FirstRowIndex; i <= address.LastRowIndex; i++ ) {
                WorksheetRow worksheetRow = worksheet.Rows[ i ];

                for ( short j = address.FirstColumnIndex; j <= address.LastColumnIndex; j++ )
                    worksheetRow.GetCellFormatInternal( j, true ).Style = normalStyle;
            }
        }



        /// <summary>
        /// This rebuilds the region and the single cell from an address. An invalid address leaves
        /// the current state unchanged.
        /// </summary>
        internal void RestoreSourceRegionAddress( Worksheet worksheet, WorksheetRegionAddress newAddress)
        {
            // Reset the flag indicating the hyperlink should restore
            // its source region.
            //
            this._isSourceRegionRestorePending = false;

            if (worksheet == null)
            {
                return;
            }

            if (!newAddress.IsValid)
                return;

            this._sourceRegionAddressSnapshot = newAddress;
           
            // Use the existing method on the worksheet.
            //
            this._sourceRegion = newAddress.IsValid ? 
                worksheet.GetCachedRegion(this._sourceRegionAddressSnapshot) : null;

            // the source region may be a single cell and there are times
            // we might need the cell (for example when saving hyperlinks)
            // so restore that too.
            //
            this._sourceCell = this._sourceRegion != null && this._sourceRegion.IsSingleCell ?
                worksheet.Rows[this._sourceRegionAddressSnapshot.FirstRowIndex].Cells[this._sourceRegionAddressSnapshot.FirstColumnIndex] : null;

            // Resave the address in case we set the flag earlier.
            //
            if (this._isSourceSpecifiedAsString &&
                this._sourceRegion != null && !string.IsNullOrEmpty(this._sourceAddress))
                this._sourceAddress = this._sourceRegionAddressSnapshot.ToString(
                    false, false, worksheet.Workbook.CurrentFormat, CellReferenceMode.A1);
        }



        /// <summary>
        /// This is called when the source range is moved, so the next snapshot restores this
        /// address instead of the old one.
        /// </summary>
        internal void SetNewSourceRegionAddress(WorksheetRegionAddress newAddress)
        {
            // The new address is only recorded here. The region objects are rebuilt later, by
            // RestoreSourceRegionAddress during the next snapshot.
            this._sourceRegionAddressSnapshot = newAddress;
            
            // If we don't set this flag for later then we cause it to restore
            // the old region instead of preserving the new one.
            //
            this._isSourceRegionRestorePending = true;
        }



        /// <summary>
        /// This captures the source as an address and releases the region and cell objects, which
        /// are restored later from the snapshot.
        /// </summary>
        internal void SnapshotSourceRegionAddress() {
            if ( this._worksheet == null )
                return;


            // Before we clear the _sourceRegion reference we
            // need to restore a pending snapshot of this hyperlink to the worksheet.
            if(this._isSourceRegionRestorePending)
            {
                WorksheetRegionAddress restoreSnapshot = this._sourceRegionAddressSnapshot;
                this.RestoreSourceRegionAddress(this._worksheet, restoreSnapshot);
            }


            // The snapshot is reset first, so a source that cannot be resolved leaves an invalid
            // address rather than a stale one.
            this._sourceRegionAddressSnapshot = WorksheetRegionAddress.InvalidReference;

            if ( this._sourceRegion != null )
                this._sourceRegionAddressSnapshot = this._sourceRegion.Address;
            else if ( this._sourceCell != null )
                this._sourceRegionAddressSnapshot = new WorksheetRegionAddress( this._sourceCell.Address, this._sourceCell.Address );

            // If neither we need to convert the address to the snapshot.
            //
            else if (this._worksheet != null && !string.IsNullOrEmpty(this._sourceAddress))
            {
                // An unparseable address string leaves the snapshot invalid instead of throwing
                // during the snapshot.
                try {
                    WorksheetRegion region = this._worksheet.GetRegion( this._sourceAddress );

                    if ( region != null )
                        this._sourceRegionAddressSnapshot = region.Address;
                } catch ( Exception ) {
                }
            }

            // The live references are dropped. From here, SourceRegion and ApplyToSourceRegion
            // rely on the snapshot address.
            this._sourceRegion = null;
            this._sourceCell = null;
        }



        private void UpdateSourceCellFromRegion() {
            // This reads through SourceRegion, so a snapshot-only state is rebuilt. A null region
            // here would throw.
            WorksheetRegion region = this.SourceRegion;

            if ( region.IsSingleCell ) {
                // An existing cell is kept unless it has lost its worksheet, so a cell object the
                // caller passed in stays in use.
                if ( this._sourceCell == null || this._sourceCell.Worksheet == null )
                    this._sourceCell = region.TopRow.Cells[ region.FirstColumn ];
            } else
                this._sourceCell = null;
        }



        private void VerifyDisplayText( string displayText, string paramName ) {
            if ( displayText != null && displayText.Length > MaxDisplayTextLength )
                throw new ArgumentException( Utilities.GetString( "LE_ArgumentException_DisplayTextTooLongS" ), paramName );
        }



        /// <summary>
        /// Every public setter calls this first, so a sealed hyperlink rejects all edits with
        /// InvalidOperationException.
        /// </summary>
        private void VerifyIsMutable() {
            if ( this._isSealed )
                throw new InvalidOperationException( Utilities.GetString( "LE_InvalidOperationException_HyperlinkSealed" ) );

        }



        /// <summary>
        /// A null target is allowed. Strings are only length-checked, and any other type is
        /// rejected.
        /// </summary>
        private void VerifyTarget( object target, string paramName ) {
            if ( target == null )
                return;

            WorksheetCell targetCell = target as WorksheetCell;
            WorksheetRegion targetRegion = target as WorksheetRegion;
            NamedReference targetNamedRef = target as NamedReference;
            string url = target as string;
            if ( url != null ) {
                if ( url.Length > MaxTargetAddressLength )
                    throw new ArgumentException( Utilities.GetString( "LE_ArgumentException_TargetTooLong" ), paramName );
            } else if ( targetCell == null && targetRegion == null && targetNamedRef == null ) {
                throw new ArgumentException( Utilities.GetString( "LE_ArgumentException_InvalidTarget" ), paramName );
            }

            // Before the hyperlink is added, the source's worksheet decides which workbook the
            // target must belong to. With no source, the workbook is not checked.
            Worksheet worksheet = this._worksheet;

            if ( worksheet == null ) {
                if ( this._sourceCell != null )
                    worksheet = this._sourceCell.Worksheet;
                else if ( this._sourceRegion != null )
                    worksheet = this._sourceRegion.Worksheet;
            }

            if ( worksheet != null ) {
                bool targetOutsideWorkbook = false;

                if ( targetNamedRef != null ) {
                    targetOutsideWorkbook = ( targetNamedRef.Workbook != worksheet.Workbook );
                } else if ( targetCell != null ) {
                    // A cell or region that is not on any worksheet passes this check.
                    targetOutsideWorkbook = ( targetCell.Worksheet != null && targetCell.Worksheet.Workbook != worksheet.Workbook );
                } else if ( targetRegion != null ) {
                    targetOutsideWorkbook = ( targetRegion.Worksheet != null && targetRegion.Worksheet.Workbook != worksheet.Workbook );
                }

                if ( targetOutsideWorkbook )
                    throw new ArgumentException( Utilities.GetString( "LE_ArgumentException_HyperlinkTargetFromOtherWorkbook" ), paramName );
            }
        }



        private void VerifyToolTipText( string toolTip, string paramName ) {
            if ( toolTip != null && toolTip.Length > MaxToolTipLength )
                throw new ArgumentException( Utilities.GetString( "LE_ArgumentException_ToolTipTooLong" ), paramName );
        }


        #region Private Properties

        /// <summary>
        /// A1 is the default while detached, which is why addresses built before attachment use A1
        /// form.
        /// </summary>
        private CellReferenceMode CellReferenceMode {
            get {
                if ( this._worksheet != null )
                    return this._worksheet.CellReferenceMode;

                return CellReferenceMode.A1;
            }
        }
        /// <summary>
        /// This is set elsewhere when a target location could not be resolved. The Target getter
        /// retries while it is true.
        /// </summary>
        internal bool IsInvalidTargetLocation { get; set; }
        internal WorksheetRegionAddress SourceRegionAddressSnapshot { get { return _sourceRegionAddressSnapshot; } }
        /// <summary>
        /// This is used only by unsealed hyperlinks. Sealed ones record visits in the worksheet's
        /// VisitedHyperlinkCells.
        /// </summary>
        private bool IsVisited { get; set; }

        #endregion Private Properties

        #endregion Implementation
    }
}
