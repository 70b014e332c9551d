namespace GrapeCity.QuaveRen.Design
{
    /// <summary>
    /// A context menu is being opened.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void ContextMenuOpenEventHandler(object sender, ContextMenuOpenArgs e);
    /// <summary>
    /// The type of the context menu to display.
    /// </summary>
    public enum ContextMenuTypes
    {
        /// <summary>
        /// The control is a section.
        /// </summary>
        Section,
        /// <summary>
        /// The item is a control.
        /// </summary>
        Control,
        /// <summary>
        /// The item is the Report.
        /// </summary>
        Report,
        /// <summary>
        /// The control is a RichText control.
        /// </summary>
        RichText,
        /// <summary>
        /// The control is a Page in Page Report.
        /// </summary>
        Page,
        /// <summary>
        /// The control is a PageTab.
        /// </summary>
        PageTab,
    }
    /// <summary>
    /// Raised when the data source icon is clicked.
    /// </summary>
    public delegate void DataSourceIconClickEventHandler(object sender, DataSourceIconClickEventArgs e);
    /// <summary>
    /// Raised after the data source icon has been clicked.
    /// </summary>
    public delegate void DataSourceIconClickedEventHandler(object sender, DataSourceIconClickedEventArgs e);
    /// <summary>
    /// Specifies the debug mode of the designer.
    /// </summary>
    public enum DebugMode
    {
        /// <summary>
        /// Design mode.
        /// </summary>
        Design,
        /// <summary>
        /// Break mode.
        /// </summary>
        Break,
        /// <summary>
        /// Run mode.
        /// </summary>
        Run,
    }
    /// <summary>
    /// Specifies the designer's decoration view options.
    /// </summary>
    [System.Flags]
    internal enum DecorationViewOptions
    {
        /// <summary>
        /// No decorations will be shown.
        /// </summary>
        None = 0,
        /// <summary>
        /// Dimension lines will be shown.
        /// </summary>
        DimensionLines = 1,
        /// <summary>
        /// Boundaries will be shown.
        /// </summary>
        Boundaries = 2,
        /// <summary>
        /// All decorations will be shown.
        /// </summary>
        All = 3,
    }
    /// <summary>
    /// Represents one of the actions that can be applied to the designer.
    /// </summary>
    public enum DesignerAction
    {
        /// <summary>
        /// Load a report from a file.
        /// </summary>
        FileOpen,
        /// <summary>
        /// Save the current report to a file.
        /// </summary>
        FileSave,
        /// <summary>
        /// Modify report settings.
        /// </summary>
        ReportSettings,
        /// <summary>
        /// Move the current selection into the clipboard.
        /// </summary>
        EditCut,
        /// <summary>
        /// Place the current contents of the clipboard into the indicated container.
        /// </summary>
        EditPaste,
        /// <summary>
        /// Copy the selected objects to the clipboard.
        /// </summary>
        EditCopy,
        /// <summary>
        /// Undo the last operation.
        /// </summary>
        EditUndo,
        /// <summary>
        /// Redo the last undone operation.
        /// </summary>
        EditRedo,
        /// <summary>
        /// Remove the currently selected object(s) from the report.
        /// </summary>
        EditDelete,
        /// <summary>
        /// Add new header and footer to the report.
        /// </summary>
        InsertReportHF,
        /// <summary>
        /// Add new header and footer to the page.
        /// </summary>
        InsertPageHF,
        /// <summary>
        /// Add new header and footer to the group.
        /// </summary>
        InsertGroupHF,
        /// <summary>
        /// Rearrange group order.
        /// </summary>
        ReorderGroups,
        /// <summary>
        /// Insert RTF field in the report.
        /// </summary>
        InsertRTFField,
        /// <summary>
        /// Create a new data source connection.
        /// </summary>
        DataSourceSetup,
        /// <summary>
        /// Toggle visibility of the grid.
        /// </summary>
        ToggleViewGrid,
        /// <summary>
        /// Set the snap mode. Dots or Lines.
        /// </summary>
        GridMode,
        /// <summary>
        /// Toggle visibility of the dimension lines.
        /// </summary>
        ToggleDimensionLines,
        /// <summary>
        /// Edit the custom VB.Net script function code.
        /// </summary>
        EditScript,
        /// <summary>
        /// Toggles the snap to grid mode.
        /// </summary>
        ToggleSnapToGrid,
        /// <summary>
        /// Toggles the snap to lines mode.
        /// </summary>
        ToggleSnapToLines,
        /// <summary>
        /// Format the current selection. Align selected items.
        /// </summary>
        FormatAlignLeft,
        /// <summary>
        /// Right align.
        /// </summary>
        FormatAlignRight,
        /// <summary>
        /// Center align horizontally.
        /// </summary>
        FormatAlignCenter,
        /// <summary>
        /// Align top.
        /// </summary>
        FormatAlignTop,
        /// <summary>
        /// Align middle.
        /// </summary>
        FormatAlignMiddle,
        /// <summary>
        /// Align bottom.
        /// </summary>
        FormatAlignBottom,
        /// <summary>
        /// Align grid.
        /// </summary>
        FormatAlignToGrid,
        /// <summary>
        /// Center horizontally.
        /// </summary>
        FormatCenterHorizontally,
        /// <summary>
        /// Center vertically.
        /// </summary>
        FormatCenterVertically,
        /// <summary>
        /// Set same width.
        /// </summary>
        FormatSizeSameWidth,
        /// <summary>
        /// Set same height.
        /// </summary>
        FormatSizeSameHeight,
        /// <summary>
        /// Set both same width and height.
        /// </summary>
        FormatSizeBoth,
        /// <summary>
        /// Equal Spacing vertically.
        /// </summary>
        FormatSpaceEquallyVertical,
        /// <summary>
        /// Increase Vertical Spacing.
        /// </summary>
        FormatSpaceIncreaseVertical,
        /// <summary>
        /// Decrease vertical spacing.
        /// </summary>
        FormatSpaceDecreaseVertical,
        /// <summary>
        /// Equal spacing horizontally.
        /// </summary>
        FormatSpaceEquallyHorizontal,
        /// <summary>
        /// Increase horizontal spacing.
        /// </summary>
        FormatSpaceIncreaseHorizontal,
        /// <summary>
        /// Decrease horizontal spacing.
        /// </summary>
        FormatSpaceDecreaseHorizontal,
        /// <summary>
        /// Remove all spacing horizontally.
        /// </summary>
        FormatSpaceRemoveHorizontal,
        /// <summary>
        /// Remove all spacing vertically.
        /// </summary>
        FormatSpaceRemoveVertical,
        /// <summary>
        /// Bring the selected control(s) to the front.
        /// </summary>
        FormatOrderBringToFront,
        /// <summary>
        /// Send the selected control(s) to the back.
        /// </summary>
        FormatOrderSendToBack,
        /// <summary>
        /// Lock the selected control(s).
        /// </summary>
        FormatLockControls,
        /// <summary>
        /// Set the style for the selected control.
        /// </summary>
        FormatStyle,
        /// <summary>
        /// Set the current font for the selected control.
        /// </summary>
        FormatFontName,
        /// <summary>
        /// Set the current font size for the selected control.
        /// </summary>
        FormatFontSize,
        /// <summary>
        /// Set the font bold for the selected control.
        /// </summary>
        FormatFontBold,
        /// <summary>
        /// Set the font italic for the selected control.
        /// </summary>
        FormatFontItalic,
        /// <summary>
        /// Set the font underline for the selected control.
        /// </summary>
        FormatFontUnderline,
        /// <summary>
        /// Set the current text alignment for the selected control.
        /// </summary>
        FormatTextAlignLeft,
        /// <summary>
        /// Set the current text alignment for the selected control.
        /// </summary>
        FormatTextAlignCenter,
        /// <summary>
        /// Set the current text alignment for the selected control.
        /// </summary>
        FormatTextAlignRight,
        /// <summary>
        /// Set the current text alignment for the selected control.
        /// </summary>
        FormatTextAlignJustify,
        /// <summary>
        /// Align the text to the top.
        /// </summary>
        FormatTextAlignTop,
        /// <summary>
        /// Align the text to the middle.
        /// </summary>
        FormatTextAlignMiddle,
        /// <summary>
        /// Align the text to the bottom.
        /// </summary>
        FormatTextAlignBottom,
        /// <summary>
        /// Set the fore color of the selected control.
        /// </summary>
        FormatForeColor,
        /// <summary>
        /// Set the back color of the selected control.
        /// </summary>
        FormatBackColor,
        /// <summary>
        /// Set the line style of the selected control.
        /// </summary>
        FormatLineStyle,
        /// <summary>
        /// Set the line color of the selected control.
        /// </summary>
        FormatLineColor,
        /// <summary>
        /// Set the border of the selected control.
        /// </summary>
        FormatBorder,
        /// <summary>
        /// Toggle the bullet state for the selected item in a RichText control.
        /// </summary>
        FormatRTFBullets,
        /// <summary>
        /// Increases the indent level for the selected item in a RichText control.
        /// </summary>
        FormatRTFIndent,
        /// <summary>
        /// Decreases the indent level for the selected item in a RichText control.
        /// </summary>
        FormatRTFOutdent,
        /// <summary>
        /// The Ole Object Editor has been requested.
        /// </summary>
        EditOleObject,
        /// <summary>
        /// A request has been made for the Chart Wizard.
        /// </summary>
        EnableChartWizard,
        /// <summary>
        /// Switch to the designer.
        /// </summary>
        EditDesigner,
        /// <summary>
        /// Switch to the preview.
        /// </summary>
        EditPreview,
        /// <summary>
        /// From currently active window, prompts user for export type and provides export data.
        /// </summary>
        OpenOutputFormatDialog,
        /// <summary>
        /// Snap the selected control to the grid.
        /// </summary>
        FormatSizeToGrid,
        /// <summary>
        /// Create a new report.
        /// </summary>
        NewReport,
        /// <summary>
        /// Select all the controls in the current layout.
        /// </summary>
        SelectAll,
        /// <summary>
        /// Zoom in on the currently selected layout.
        /// </summary>
        ZoomIn,
        /// <summary>
        /// Zoom out on the currently selected layout.
        /// </summary>
        ZoomOut,
        /// <summary>
        /// Set the zoom to 100 percent.
        /// </summary>
        ZoomActual,
        /// <summary>
        /// Set the zoom to the specified value.
        /// </summary>
        ZoomValue,
        /// <summary>
        /// Clear all borders from the controls.
        /// </summary>
        BordersNone,
        /// <summary>
        /// Set all borders on the controls.
        /// </summary>
        BordersAll,
        /// <summary>
        /// Toggle top border.
        /// </summary>
        BorderTop,
        /// <summary>
        /// Toggle bottom border.
        /// </summary>
        BorderBottom,
        /// <summary>
        /// Toggle left border.
        /// </summary>
        BorderLeft,
        /// <summary>
        /// Toggle right border.
        /// </summary>
        BorderRight,
        /// <summary>
        /// Bring the selected item to the front.
        /// </summary>
        FormatBringToFront,
        /// <summary>
        /// Send the selected item to the back.
        /// </summary>
        FormatSendToBack,
        /// <summary>
        /// Edit the report's parameters collection.
        /// </summary>
        ReportParams,
        /// <summary>
        /// Edit the report's images collection.
        /// </summary>
        ReportImages,
        /// <summary>
        /// Edit the report's property values collection. (Custom properties.)
        /// </summary>
        ReportProperties,
        /// <summary>
        /// Set the Master value for this report.
        /// </summary>
        SetMasterReport,
        /// <summary>
        /// Add a page header to the current Page Report.  Only will be added if there is no header already.
        /// </summary>
        PageHeader = 90,
        /// <summary>
        /// Add a page footer to the current Page Report.  Only will be added if there is no footer already.
        /// </summary>
        PageFooter,
        /// <summary>
        /// Set the current report to be the master of the nested report.
        /// </summary>
        ConvertToMaster,
        /// <summary>
        /// Switched to select mode.
        /// </summary>
        MouseModeSelect = 95,
        /// <summary>
        /// Switched to pan mode.
        /// </summary>
        MouseModePan,
        /// <summary>
        /// Pop up the color dialog for setting the fore color of the selected control.
        /// </summary>
        ForeColorDlg,
        /// <summary>
        /// Pop up the color dialog for setting the back color of the selected control.
        /// </summary>
        BackColorDlg,
        /// <summary>
        /// Set the Document Map heading level.
        /// </summary>
        HeadingLevel,
        /// <summary>
        /// Show the Web Map layers designer dialog.
        /// </summary>
        AddLayer,
        /// <summary>
        /// Delete the selected layer from the map.
        /// </summary>
        DeleteLayer,
        /// <summary>
        /// Move the selected layer to the back.
        /// </summary>
        LayerSendToBack,
        /// <summary>
        /// Move the selected layer to the front.
        /// </summary>
        LayerBringToFront,
        /// <summary>
        /// Make the layer currently being edited the one that gets edited when the tab content is changed.
        /// </summary>
        LayerSetActive,
        /// <summary>
        /// Opens the style sheet editor. It follows LayerSetActive, so its value is 105 because
        /// PageHeader is set to 90 and MouseModeSelect to 95.
        /// </summary>
        StyleSheetEditor,
        /// <summary>
        /// Query a value of the designer (always enabled).
        /// </summary>
        QueryValue,
    }
    /// <summary>
    /// Defines the designer type for use by the DesignSurface class.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    internal enum DesignerEngine
    {
        /// <summary>
        /// Specifies that the QuaveRen Designer should be used.
        /// </summary>
        Ar,
        /// <summary>
        /// Specifies that the QuaveRen DataDynamics Report Designer should be used.
        /// </summary>
        Ddr,
    }
    /// <summary>
    /// Types of Reports that can be created in the Designer.
    /// </summary>
    public enum DesignerReportType
    {
        /// <summary>
        /// Section Report.
        /// </summary>
        Section,
        /// <summary>
        /// Page Report.
        /// </summary>
        Page,
        /// <summary>
        /// RDL Report.
        /// </summary>
        Rdl,
    }
    /// <summary>
    /// Tabs of the designer.
    /// </summary>
    public enum DesignerTab
    {
        /// <summary>
        /// The layout designer.
        /// </summary>
        Designer,
        /// <summary>
        /// The script editor.
        /// </summary>
        Script,
        /// <summary>
        /// The preview.
        /// </summary>
        Preview,
    }
    /// <summary>
    /// The active designer tab has changed.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void DesignerTabChangedEventHandler(object sender, DesignerTabChangedEventArgs e);
    /// <summary>
    /// Different toolstrip sets the designer can expose in the custom UI configuration.
    /// </summary>
    public enum DesignerToolStrips
    {
        /// <summary>
        /// All ToolStrips.
        /// </summary>
        All,
        /// <summary>
        /// Main Menu's.
        /// </summary>
        Menu,
        /// <summary>
        /// Report toolstrip (Save, Settings).
        /// </summary>
        Report,
        /// <summary>
        /// Edit toolstrip (Copy, Cut, Paste).
        /// </summary>
        Edit,
        /// <summary>
        /// Undo toolstrip (Undo, Redo).
        /// </summary>
        Undo,
        /// <summary>
        /// Zoom toolstrip (Zoom In, Zoom Out, etc).
        /// </summary>
        Zoom,
        /// <summary>
        /// Format toolstrip.
        /// </summary>
        Format,
        /// <summary>
        /// Layout toolstrip.
        /// </summary>
        Layout,
        /// <summary>
        /// Borders toolstrip.
        /// </summary>
        Borders,
    }
    /// <summary>
    /// Specifies the device context( DC) for Win32 and their use.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public enum DeviceContextValues : uint
    {
        /// <summary>
        /// The DC allows drawing anywhere on the screen, not just in the window's client area.
        /// </summary>
        Window = 1,
        /// <summary>
        /// The DC is from the display's cache buffer, not the window's client area.
        /// </summary>
        Cache = 2,
        /// <summary>
        /// The DC's attributes are not to be reset.
        /// </summary>
        NoResetAttrs = 4,
        /// <summary>
        /// The areas of child windows are excluded from drawing.
        /// </summary>
        ClipChildren = 8,
        /// <summary>
        /// The DC allows drawing within the client area of a window without drawing within the client area of any sibling window.
        /// </summary>
        ClipSiblings = 16,
        /// <summary>
        /// The DC must have the CS_PARENTDC style.
        /// </summary>
        ParentClip = 32,
        /// <summary>
        /// The area identified by the hrgnClip parameter is excluded from drawing.
        /// </summary>
        ExcludeRgn = 64,
        /// <summary>
        /// The DC does not allow drawing outside of the area identified by the hrgnClip parameter. The specified DC is limited to that formed by the intersection of the specified hrgnClip and the common parent DC.
        /// </summary>
        IntersectRgn = 128,
        /// <summary>
        /// Excludes the update region from drawing.
        /// </summary>
        ExcludeUpdate = 256,
        /// <summary>
        /// Limits drawing to the update region.
        /// </summary>
        IntersectUpdate = 512,
        /// <summary>
        /// Allows drawing even while the window is locked by LockWindowUpdate.
        /// </summary>
        LockWindowUpdate = 1024,
        /// <summary>
        /// When we use DCX_USESTYLE, we can create the DC depending on its values.
        /// </summary>
        UseStyle = 65536,
        /// <summary>
        /// value to Validate the rectangle.
        /// </summary>
        Validate = 2097152,
    }
    /// <summary>
    /// Delegate for the EditModeEntering event.
    /// </summary>
    public delegate void EditModeEnteringEventHandler(object sender, EditModeEnteringEventArgs e);
    /// <summary>
    /// Delegate for the EditModeExit event.
    /// </summary>
    public delegate void EditModeExitEventHandler(object sender, EditModeExitEventArgs e);
    /// <summary>
    /// How edit mode is left.
    /// </summary>
    public enum ExitType
    {
        /// <summary>
        /// Exit this mode and save (commit) your changes.
        /// </summary>
        Save,
        /// <summary>
        /// Exit this mode and cancel (rollback) your changes.
        /// </summary>
        Cancel,
    }
    /// <summary>
    /// Use this enum to specify the font action that the user wants to perform on the selected control.
    /// </summary>
    internal enum FontAction
    {
        /// <summary>
        /// Toggle the bold value of the font.
        /// </summary>
        ToggleBold,
        /// <summary>
        /// Toggle the italic value of the font.
        /// </summary>
        ToggleItalic,
        /// <summary>
        /// Toggle the underline value of the font.
        /// </summary>
        ToggleUnderline,
        /// <summary>
        /// Set the font name of the font.
        /// </summary>
        SetFontName,
        /// <summary>
        /// Set the font size of the font.
        /// </summary>
        SetFontSize,
    }
    /// <summary>
    /// Use this enum to specify the appropriate font property of the selected text control.
    /// </summary>
    internal enum FontProperties
    {
        /// <summary>
        /// Sets the font weight to bold.
        /// </summary>
        FontBold,
        /// <summary>
        /// Sets the font to italic.
        /// </summary>
        FontItalic,
        /// <summary>
        /// Sets the font underline.
        /// </summary>
        FontUnderLine,
    }
    /// <summary>
    /// Specifies that mode that the grid should let controls snap to.
    /// </summary>
    public enum GridMode
    {
        /// <summary>
        /// Let controls snap the big dots on the grid.
        /// </summary>
        Dots,
        /// <summary>
        /// Let controls snap the small lines on the grid.
        /// </summary>
        Lines,
    }
    /// <summary>
    /// Result of a login check. NotSupported is separate from True and False, so callers can tell
    /// them apart.
    /// </summary>
    internal enum HasLoginResult
    {
        /// <summary>
        /// The check is not supported.
        /// </summary>
        NotSupported,
        /// <summary>
        /// A login is present.
        /// </summary>
        True,
        /// <summary>
        /// No login is present.
        /// </summary>
        False,
    }
    /// <summary>
    /// Specifies the location to use for hit test.
    /// </summary>
    [System.Flags]
    internal enum HitTestPoints
    {
        /// <summary>
        /// Do not hit the selection marker.
        /// </summary>
        HitNull = 0,
        /// <summary>
        /// Hit the left side of the selection marker.
        /// </summary>
        HitLeft = 1,
        /// <summary>
        /// Hit the top of the selection marker.
        /// </summary>
        HitTop = 2,
        /// <summary>
        /// Hit the right side of the selection marker.
        /// </summary>
        HitRight = 4,
        /// <summary>
        /// Hit the bottom of the selection marker.
        /// </summary>
        HitBottom = 8,
        /// <summary>
        /// Hit the upper left corner of the selection marker.
        /// </summary>
        HitUpperLeft = 3,
        /// <summary>
        /// Hit the upper right corner of the selection marker.
        /// </summary>
        HitUpperRight = 6,
        /// <summary>
        /// Hit the lower right corner of the selection marker.
        /// </summary>
        HitLowerRight = 12,
        /// <summary>
        /// Hit the lower left corner of the selection marker.
        /// </summary>
        HitLowerLeft = 9,
        /// <summary>
        /// Hit the interior of the selection marker (for moving).
        /// </summary>
        HitMove = 16,
        /// <summary>
        /// Hit a Line's start point.
        /// </summary>
        HitPointStart = 32,
        /// <summary>
        /// Hit a Line's end point.
        /// </summary>
        HitPointEnd = 64,
        /// <summary>
        /// Hit an area, for example the interior of a region when it's still to small too have a move handle.
        /// </summary>
        HitBorder = 128,
    }
    /// <summary>
    /// A property that wraps an instance and gets and sets its sub-properties by name.
    /// </summary>
    internal interface ICompositeDesignProperty
    {
        /// <summary>
        /// The wrapped instance.
        /// </summary>
        object WrappedInstance { get; }
        /// <summary>
        /// Name of the property.
        /// </summary>
        string Name { get; }
        /// <summary>
        /// The object that owns the property.
        /// </summary>
        object Owner { get; }
        /// <summary>
        /// Gets a sub-property by name.
        /// </summary>
        object GetValue(string propertyName);
        /// <summary>
        /// Sets a sub-property by name.
        /// </summary>
        void SetValue(string propertyName, object value);
        /// <summary>
        /// Starts a batch of changes. Pair each call with EndUpdate.
        /// </summary>
        void BeginUpdate();
        /// <summary>
        /// Ends the batch started by BeginUpdate.
        /// </summary>
        void EndUpdate();
    }
    internal interface IDesignerSettings
    {
        /// <summary>
        /// Indicates that none of the controls can be changed using design-time mouse operations.
        /// </summary>
        bool LockControls { get; set; }
        /// <summary>
        /// Whether the data source icon is shown.
        /// </summary>
        bool ShowDataSourceIcon { get; set; }
    }
    internal interface IReportDesignerImpl
    {
        /// <summary>
        /// Attaches a host to this designer.
        /// </summary>
        /// <param name="host">The host designer will be attached to</param>
        void AttachHost(System.ComponentModel.Design.IDesignerHost host);
        /// <summary>
        /// Detach from the current host.
        /// </summary>
        void DetachHost();
        /// <summary>
        /// Create a new report.
        /// </summary>
        /// <param name="reportType">The type of report to create.</param>
        void NewReport(DesignerReportType reportType);
        /// <summary>
        /// Load the report from a file.
        /// </summary>
        /// <param name="fileName">Path to the file to be opened.</param>
        void Load(string fileName);
        /// <summary>
        /// Load the report from a stream.
        /// </summary>
        /// <param name="stream">Stream containing the report.</param>
        void Load(System.IO.Stream stream);
        /// <summary>
        /// Load the report from an XmlReader.
        /// </summary>
        void Load(System.Xml.XmlReader reader, string docPath);
        /// <summary>
        /// Load the report from an XmlReader.
        /// </summary>
        void Load(System.Xml.XmlReader reader, string docPath, string reportName);
        /// <summary>
        /// Save the current report.
        /// </summary>
        /// <param name="fileName">Name of the file to save to. If no file name was passed, use the current report file.</param>
        void SaveReport(string fileName);
        /// <summary>
        /// Save the current report.
        /// </summary>
        /// <param name="stream">Stream of the file to save to.</param>
        void SaveReport(System.IO.Stream stream);
        /// <summary>
        /// Save the current report.
        /// </summary>
        /// <param name="writer">XmlWriter containing the report.</param>
        void SaveReport(System.Xml.XmlWriter writer);
        /// <summary>
        /// Execute a specified action.
        /// </summary>
        /// <param name="action">The action to execute.</param>
        /// <param name="parameter">A parameter for the action.</param>
        void ExecuteAction(DesignerAction action, object parameter);
        /// <summary>
        /// Get the state of the action, checked or not checked.
        /// </summary>
        /// <param name="action">The action to test.</param>
        /// <returns>The value of the queried state.</returns>
        bool QueryActionChecked(DesignerAction action);
        /// <summary>
        /// Get the state of the action, enabled or not enabled.
        /// </summary>
        /// <param name="action">The action to test.</param>
        /// <returns>The value of the queried state.</returns>
        bool QueryActionEnabled(DesignerAction action);
        /// <summary>
        /// Get the state of the action, Visible or not visible.
        /// </summary>
        /// <param name="action">The action to test.</param>
        /// <returns>The value of the queried state.</returns>
        bool QueryActionVisible(DesignerAction action);
        /// <summary>
        /// Get the value of the action.
        /// </summary>
        /// <param name="action">The action to test.</param>
        object QueryActionValue(DesignerAction action);
        /// <summary>
        /// The active tab of the designer.
        /// </summary>
        DesignerTab ActiveTab { get; set; }
        /// <summary>
        /// Occurs when the ActiveTab property value changes.
        /// </summary>
        event System.EventHandler ActiveTabChanged;
        /// <summary>
        /// Indicates whether the report has been changed since it was last saved.
        /// </summary>
        bool IsDirty { get; set; }
        /// <summary>
        /// Sets whether user can use preview feature.
        /// </summary>
        /// <param name="value">value to set.</param>
        void SetEnablePreview(bool value);
        /// <summary>
        /// Sets whether the user can use the Script tab or not.
        /// </summary>
        /// <param name="value">Boolean value for whether the Script tabstrip is visible.</param>
        void SetEnableScripting(bool value);
        /// <summary>
        /// Sets whether the tabs are visible or not.
        /// </summary>
        /// <param name="value">Boolean value for whether the tabs are visible.</param>
        void SetReportTabsVisible(bool value);
        /// <summary>
        /// Sets whether the tabs panel is visible or not.
        /// </summary>
        /// <param name="value">Boolean value for whether the tabs panel is visible.</param>
        void SetReportTabsPanelVisible(bool value);
        /// <summary>
        /// Gets the current report.
        /// </summary>
        object Report { get; }
        /// <summary>
        /// Locator used to find resources.
        /// </summary>
        ResourceLocator ResourceLocator { get; set; }
        /// <summary>
        /// Gets the UndoManager of the current report.
        /// </summary>
        UndoManager UndoManager { get; }
        /// <summary>
        /// Refreshes the toolbox.
        /// </summary>
        void UpdateToolbox();
        /// <summary>
        /// Leaves edit mode at once.
        /// </summary>
        void ExitEditModeImmediately();
        /// <summary>
        /// Name shown for the report.
        /// </summary>
        string ReportDisplayName { get; }
    }
    internal interface IRoundedShapeDesigner
    {
        /// <summary>
        /// Gets and or sets the Shape's RoundingRadius value.
        /// </summary>
        GrapeCity.QuaveRen.Design.DdrDesigner.Tools.DesignRoundingRadius RoundingRadius { get; set; }
        /// <summary>
        /// Gets the definition structure of RoundingRadius, which is defined by
        /// evalOrValue class, as it can hold expression string.
        /// </summary>
        GrapeCity.QuaveRen.PageReportModel.RoundingRadius RoundingRadiusDefinition { get; }
    }
    /// <summary>
    /// Interface through which the ControlDesigner communicates with the active designer.
    /// </summary>
    public interface ITrackSelectionService
    {
        /// <summary>
        /// Shows the selection frame.
        /// </summary>
        void ShowFrame();
        /// <summary>
        /// Handles a change of selection and returns an int result.
        /// </summary>
        int OnSelectChange();
        /// <summary>
        /// Forces the PropertyBrowser window to refresh itself based on changes to one or more nested controls or its position.
        /// </summary>
        void RefreshPropertyBrowser();
        /// <summary>
        /// Raised when the selection changes.
        /// </summary>
        event System.EventHandler SelectionChange;
    }
    /// <summary>
    /// The interface that the UndoManager uses to do undo/redo operations.
    /// It will be implemented by the various Designers.
    /// </summary>
    internal interface IUndoEngine
    {
        /// <summary>
        /// Get the number of undos in the current report.
        /// </summary>
        int UndoCount { get; }
        /// <summary>
        /// Get the name of the requested undo.
        /// </summary>
        /// <param name="index">The number of the undo.</param>
        /// <returns>The name of the undo.</returns>
        string GetUndoName(int index);
        /// <summary>
        /// Get the number of redos in the current report.
        /// </summary>
        int RedoCount { get; }
        /// <summary>
        /// Get the name of the requested redo.
        /// </summary>
        /// <param name="index">The number of the redo.</param>
        string GetRedoName(int index);
        /// <summary>
        /// Do the undo.
        /// </summary>
        void DoUndo();
        /// <summary>
        /// Do the redo.
        /// </summary>
        void DoRedo();
        /// <summary>
        /// Clear the arrays to reset the Undo/Redo engine.
        /// </summary>
        void Clear();
        /// <summary>
        /// Fires when contents of UndoEngine changes.
        /// </summary>
        event System.EventHandler Changed;
    }
    /// <summary>
    /// Communication interface between the Visual Studio package and the Designer.
    /// </summary>
    public interface IVsPackageIntegration
    {
        /// <summary>
        /// Called when the debug mode of IDE changed.
        /// </summary>
        /// <param name="dbgmodeNew">The debug mode to changed to.</param>
        void OnDebugModeChanged(DebugMode dbgmodeNew);
        /// <summary>
        /// Code to be run before building a report in IDE.
        /// </summary>
        void OnSolutionBuilding();
        /// <summary>
        /// Gets the designer stylesheets.
        /// </summary>
        string[] GetStyleSheets();
    }
    /// <summary>
    /// Kind of layout change.
    /// </summary>
    public enum LayoutChangeType
    {
        /// <summary>
        /// A new control has been added to the report layout.
        /// </summary>
        ControlAdd,
        /// <summary>
        /// A control has been deleted from the report layout.
        /// </summary>
        ControlDelete,
        /// <summary>
        /// The position of a control has been changed.
        /// </summary>
        ControlMove,
        /// <summary>
        /// The size of a control has been changed.
        /// </summary>
        ControlSize,
        /// <summary>
        /// The z value of one or more controls in the report has changed.
        /// </summary>
        ControlZOrder,
        /// <summary>
        /// A new section has been added to the report layout.
        /// </summary>
        SectionAdd,
        /// <summary>
        /// The size of the section panel has been changed.
        /// </summary>
        SectionSize,
        /// <summary>
        /// A section has been deleted from the report.
        /// </summary>
        SectionDelete,
        /// <summary>
        /// The position of the section has been changed.
        /// </summary>
        SectionMove,
        /// <summary>
        /// All of the controls in a report/layout have been cleared.
        /// Clients can listen for this event.
        /// </summary>
        ReportClear,
        /// <summary>
        /// New layout has been loaded.
        /// Clients can listen for this event.
        /// </summary>
        ReportLoad,
        /// <summary>
        /// The size of the report has been changed.
        /// </summary>
        ReportSize,
        /// <summary>
        /// A control was moved and resized at once.
        /// </summary>
        ControlSizeAndMove,
        /// <summary>
        /// A control's location was synchronized with its designer.
        /// </summary>
        ControlLocation,
        /// <summary>
        /// A control's size was synchronized with its designer.
        /// </summary>
        ControlResize,
        /// <summary>
        /// Controls were pasted.
        /// </summary>
        ControlPaste,
        /// <summary>
        /// The body section's width changed.
        /// </summary>
        BodySectionWidth,
        /// <summary>
        /// The body section's height changed.
        /// </summary>
        BodySectionHeight,
    }
    /// <summary>
    /// Delegate for the LayoutChanged event.
    /// </summary>
    public delegate void LayoutChangedEventHandler(object sender, LayoutChangedArgs e);
    /// <summary>
    /// Delegate for the LayoutChanging event.
    /// </summary>
    public delegate void LayoutChangingEventHandler(object sender, LayoutChangingArgs e);
    /// <summary>
    /// Flags to indicate which characteristics are to be applied/defaulted/preserved in the layout.
    /// </summary>
    [System.Flags]
    public enum LayoutMode
    {
        /// <summary>
        /// All layout characteristics will be defaulted.
        /// </summary>
        None = 0,
        /// <summary>
        /// Snap to grid will apply during report layout.
        /// </summary>
        SnapGrid = 1,
        /// <summary>
        /// Snap to lines will apply during report layout.
        /// </summary>
        SnapLines = 2,
        /// <summary>
        /// Dimension lines will be shown during report layout.
        /// </summary>
        DimHelperLines = 4,
        /// <summary>
        /// All the layout characteristics above.
        /// </summary>
        AllLayout = SnapGrid | SnapLines | DimHelperLines,
    }
    /// <summary>
    /// Units of measurement that can be used by the designer and surface.
    /// Can be a mix of inches, point and metric measurements.
    /// </summary>
    public enum MeasurementUnits
    {
        /// <summary>
        /// Inches.
        /// </summary>
        Inches,
        /// <summary>
        /// Centimeters.
        /// </summary>
        Metric,
        /// <summary>
        /// Uses the control panel locale setting to set the default value.
        /// </summary>
        System,
        /// <summary>
        /// Point.
        /// </summary>
        Point,
    }
    /// <summary>
    /// Specifies what will happen when a designer surface is used to do direct manipulation
    /// operations with the mouse.
    /// </summary>
    [System.Flags]
    public enum MouseMode
    {
        /// <summary>
        /// The designer surface will mark rectangular areas of controls for selection.
        /// </summary>
        Select = 0,
        /// <summary>
        /// The designer surface will scroll when dragging the mouse instead of marking controls for selection.
        /// </summary>
        Pan = 1,
    }
    /// <summary>
    /// Options for moving controls.
    /// </summary>
    [System.Flags]
    internal enum MoveControlsOptions
    {
        /// <summary>
        /// No options.
        /// </summary>
        None = 0,
        /// <summary>
        /// The controls are copied.
        /// </summary>
        Copy = 1,
        /// <summary>
        /// Snapping is not applied.
        /// </summary>
        NoSnap = 2,
        /// <summary>
        /// Marks the target container as volatile during the move.
        /// </summary>
        VolatileContainer = 4,
    }
    /// <summary>
    /// What actions are enabled for the layout.
    /// </summary>
    [System.Flags]
    public enum PageReportDesignerActions
    {
        /// <summary>
        /// No pagereport actions are enabled.
        /// </summary>
        None = 0,
        /// <summary>
        /// All pagereport actions are enabled.
        /// </summary>
        All = 31,
        /// <summary>
        /// The Add Page action is enabled.
        /// </summary>
        AddPage = 1,
        /// <summary>
        /// The Delete Page action is enabled.
        /// </summary>
        DeletePage = 2,
        /// <summary>
        /// The Duplicate Page action is Enabled.
        /// </summary>
        DuplicatePage = 4,
        /// <summary>
        /// The Insert Page action is enabled.
        /// </summary>
        InsertPage = 8,
        /// <summary>
        /// The Rearrange Page action is enabled.
        /// </summary>
        RearrangePage = 16,
    }
    /// <summary>
    /// What nodes are enabled and visible in the report explorer.
    /// </summary>
    [System.Flags]
    public enum ReportExplorerNodes
    {
        /// <summary>
        /// No report explorer nodes are enabled.
        /// </summary>
        None = 0,
        /// <summary>
        /// Data sources and field nodes are enabled.
        /// </summary>
        DataSourceAndFields = 1,
        /// <summary>
        /// The parameters node is enabled.
        /// </summary>
        Parameters = 2,
        /// <summary>
        /// The settings node is enabled.
        /// </summary>
        Settings = 4,
        /// <summary>
        /// All nodes are enabled.
        /// </summary>
        All = 7,
    }
    /// <summary>
    /// Delegate for the ScriptChanged event.
    /// </summary>
    public delegate void ScriptChangedEventHandler(object sender, ScripEditorEventArgs e);
    /// <summary>
    /// Delegate for SelectionChanged event.
    /// </summary>
    public delegate void SelectionChangedEventHandler();
    /// <summary>
    /// Kind of object selected.
    /// </summary>
    public enum SelectionType
    {
        /// <summary>
        /// The report itself.
        /// </summary>
        Report,
        /// <summary>
        /// A report header or footer section.
        /// </summary>
        ReportSection,
        /// <summary>
        /// Page Header/Footer section.
        /// </summary>
        PageSection,
        /// <summary>
        /// A group section.
        /// </summary>
        GroupSection,
        /// <summary>
        /// Another section.
        /// </summary>
        Section,
        /// <summary>
        /// A control.
        /// </summary>
        Control,
    }
    /// <summary>
    /// Delegate for the ServerConnectionChanged event.
    /// </summary>
    public delegate void ServerConnectionChangedEventHandler(object sender, ServerConnectionChangedEventArgs e);
    /// <summary>
    /// The type of shadow process to apply to a control/image.
    /// </summary>
    public enum ShadowBitmapRenderMode
    {
        /// <summary>
        /// The background of the control is shadowed.
        /// </summary>
        Shadow,
        /// <summary>
        /// The background of the control is erased.
        /// </summary>
        Erase,
    }
    /// <summary>
    /// Delegate for the StatusChanged event.
    /// </summary>
    public delegate void StatusChangedEventHandler(object sender, System.EventArgs e);
    /// <summary>
    /// The style types available for all controls and the report itself. 
    /// </summary>
    public enum Styles {
        /// <summary>
        /// Sets the style object's background color as a GrapeCity.QuaveRen.Design.Color.
        /// </summary>
        BackgroundColor = 1,
        /// <summary>
        /// Sets the style object's background image as a GraphicEditor.
        /// </summary>
        BackgroundImage,
        /// <summary>
        /// Sets the style object's border color.
        /// </summary>
        BorderColor,
        /// <summary>
        /// Sets the style object's border style as a List object.
        /// </summary>
        BorderStyle,
        /// <summary>
        /// Sets the style object's border width as a GetValueDlg.
        /// </summary>
        BorderWidth,
        /// <summary>
        /// Sets the style object's background gradient type as an enumerated list.
        /// </summary>
        BackgroundGradientType,
        /// <summary>
        /// Sets the style object's background gradient end color as a GrapeCity.QuaveRen.Design.Color.
        /// </summary>
        BackgroundGradientEndColor,
        /// <summary>
        /// Sets the font in the style object as a Font.
        /// </summary>
        Font,
        /// <summary>
        /// Set the control's padding in the Style object.
        /// </summary>
        Padding,
        /// <summary>
        /// Sets the format in the style object.
        /// </summary>
        Format,
        /// <summary>
        /// Sets the style object's text decoration as a List object.
        /// </summary>
        TextDecoration,
        /// <summary>
        /// Sets the style object's text alignment as a List object.
        /// </summary>
        TextAlign,
        /// <summary>
        /// Sets the style object's vertical alignment as a List object.
        /// </summary>
        VerticalAlign,
        /// <summary>
        /// Sets the style object's text color as a GrapeCity.QuaveRen.Design.Color.
        /// </summary>
        Color,
        /// <summary>
        /// Sets the style object's text line height.
        /// </summary>
        LineHeight,
        /// <summary>
        /// Sets the style object's text direction as a List object.
        /// </summary>
        Direction,
        /// <summary>
        /// Sets the style object's writing mode as a List object.
        /// </summary>
        WritingMode,
        /// <summary>
        /// Sets the style object's text language as a Language object.
        /// </summary>
        Language,
        /// <summary>
        /// Sets the style object's text Unicode BiDi as a List object.
        /// </summary>
        UnicodeBiDi,
        /// <summary>
        /// Sets the style object's text calendar as a List object.
        /// </summary>
        Calendar,
        /// <summary>
        /// Sets the style object's text numeral language as a Language object.
        /// </summary>
        NumeralLanguage,
        /// <summary>
        /// Sets the style object's text numeral variant as a List object.
        /// </summary>
        NumeralVariant,
        /// <summary>
        /// Sets the style object's text line spacing as a List object.
        /// </summary>
        LineSpacing,
        /// <summary>
        /// Sets the style object's text character spacing as a GetValueDlg.
        /// </summary>
        CharacterSpacing,
        /// <summary>
        /// Sets the style object's text justify as a List object.
        /// </summary>
        TextJustify,
        /// <summary>
        /// Sets the style object's wrap mode as a List object.
        /// </summary>
        WrapMode,
        /// <summary>
        /// Shadow offset.
        /// </summary>
        ShadowOffset,
        /// <summary>
        /// Sets the style object's text heading level as a Heading object.
        /// </summary>
        HeadingLevel,
        /// <summary>
        /// Shrink text to fit.
        /// </summary>
        ShrinkToFit,
        /// <summary>
        /// Minimum rate to which text may be condensed.
        /// </summary>
        MinCondenseRate,
        /// <summary>
        /// Set the angle of the TextBox with the angle of the specified degrees.
        /// </summary>
        Angle,
        /// <summary>
        /// Numbering style.
        /// </summary>
        NumberingStyle,
        /// <summary>
        /// Maximum level.
        /// </summary>
        MaxLevel,
        /// <summary>
        /// Leading character.
        /// </summary>
        LeadingChar,
        /// <summary>
        /// Indent of the first line of text.
        /// </summary>
        TextIndent,
        /// <summary>
        /// Whether the page number is shown.
        /// </summary>
        DisplayPageNumber,
        /// <summary>
        /// Whether fill characters are shown.
        /// </summary>
        DisplayFillCharacters,
        StyleName,
    };
    /// <summary>
    /// A collection that indicates which tabs are visible in the DDView.
    /// </summary>
    [System.Flags]
    internal enum TabStyle
    {
        /// <summary>
        /// No tabs.
        /// </summary>
        None = 0,
        /// <summary>
        /// Default tabs.
        /// </summary>
        Default = 1,
        /// <summary>
        /// Visual Studio style tabs.
        /// </summary>
        VisualStudio = 2,
        /// <summary>
        /// Button style tabs.
        /// </summary>
        Buttons = 3,
    }
    /// <summary>
    /// Sections of the table.
    /// </summary>
    internal enum TableSection
    {
        /// <summary>
        /// Table header.
        /// </summary>
        Header,
        /// <summary>
        /// Table detail.
        /// </summary>
        Details,
        /// <summary>
        /// Table footer.
        /// </summary>
        Footer,
    }
    /// <summary>
    /// Specifies a collection of buttons, one of which is selected at any given time.
    /// </summary>
    [System.Flags]
    public enum ToolPanelButton
    {
        /// <summary>
        /// No buttons selected.
        /// </summary>
        None = 0,
        /// <summary>
        /// All possible choices.
        /// </summary>
        All = 63,
        /// <summary>
        /// Dimension lines button.
        /// </summary>
        DimensionLines = 1,
        /// <summary>
        /// Grid mode button.  Different grid mode than snap (ie grid mode vs snap to grid)
        /// </summary>
        GridMode = 2,
        /// <summary>
        /// Snap to grid button.
        /// </summary>
        SnapGrid = 4,
        /// <summary>
        /// Snap to lines button.
        /// </summary>
        SnapLines = 8,
        /// <summary>
        /// Mouse mode buttons.
        /// </summary>
        MouseMode = 16,
        /// <summary>
        /// Zoom slider buttons.
        /// </summary>
        ZoomSlider = 32,
    }
    /// <summary>
    /// Delegate for the ToolboxItemChanged event.
    /// </summary>
    public delegate void ToolboxItemChangedEventHandler(object sender, System.EventArgs e);
}
