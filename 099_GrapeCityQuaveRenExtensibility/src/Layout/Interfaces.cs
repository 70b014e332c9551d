namespace GrapeCity.QuaveRen.Extensibility.Layout
{
    using GrapeCity.QuaveRen.Extensibility.Drawing;
    using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
    using GrapeCity.QuaveRen.Extensibility.Rendering.Interactivity;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Supports border properties retrieval
    /// </summary>
    public interface IBorders
    {
        /// <summary>
        /// Gets the LeftBorderWidth definition.
        /// </summary>
        GrapeCity.QuaveRen.Extensibility.Definition.Components.Length LeftBorderWidth { get; }

        /// <summary>
        /// Gets the TopBorderWidth definition.
        /// </summary>
        GrapeCity.QuaveRen.Extensibility.Definition.Components.Length TopBorderWidth { get; }

        /// <summary>
        /// Gets the RightBorderWidth.
        /// </summary>
        GrapeCity.QuaveRen.Extensibility.Definition.Components.Length RightBorderWidth { get; }

        /// <summary>
        /// Gets the BottomBorderWidth.
        /// </summary>
        GrapeCity.QuaveRen.Extensibility.Definition.Components.Length BottomBorderWidth { get; }

        /// <summary>
        /// Gets the LeftBorderStyle.
        /// </summary>
        string LeftBorderStyle { get; }

        /// <summary>
        /// Gets the TopBorderStyle.
        /// </summary>
        string TopBorderStyle { get; }

        /// <summary>
        /// Gets the RightBorderStyle.
        /// </summary>
        string RightBorderStyle { get; }

        /// <summary>
        /// Gets the BottomBorderStyle.
        /// </summary>
        string BottomBorderStyle { get; }

        /// <summary>
        /// Gets the LeftBorderColor.
        /// </summary>
        string LeftBorderColor { get; }

        /// <summary>
        /// Gets the TopBorderColor.
        /// </summary>
        string TopBorderColor { get; }

        /// <summary>
        /// Gets the RightBorderColor.
        /// </summary>
        string RightBorderColor { get; }

        /// <summary>
        /// Gets the BottomBorderColor.
        /// </summary>
        string BottomBorderColor { get; }
    }

    /// <summary>
    /// Supports collating of serial composite layout, in which layout areas
    /// are distributed sequentially to separate layout trees.
    /// One layout tree describes one composite page,
    /// collator allows mapping page number to composite page index
    /// (for example: page number 10 might correspond 
    /// to page number 5 of page area number 3).
    /// </summary>
    public interface ICollator
    {
        /// <summary>
        /// Collates given collection of layout trees.
        /// </summary>
        /// <param name="trees">Sequential collection of layout trees
        /// corresponding to the same composite layout tree.</param>
        /// <param name="pageNumber">Page number within the listed trees. The page
        /// number could be equal to one.</param>
        /// <returns>Indicator which multiple object is desired at page. If collator
        /// is not reqired, it returns zero in GroupIndex property and value that is passed in pageNumber
        /// in PageIndex property.</returns>
        CompositePageIndex Collate(IList<ILayoutTree> trees, int pageNumber);

        /// <summary>
        /// Finds page number in the set of indexed layout trees.
        /// </summary>
        /// <param name="trees">Collection of layout trees.</param>
        /// <param name="index">Composite page index obtained via method <b>Collate</b></param>
        /// <returns>Page number to be found.</returns>
        int ReverseCollate(IList<ILayoutTree> trees, CompositePageIndex index);
    }

    /// <summary>
    /// Filters out layout areas form trees obtained by processing data.
    /// </summary>
    public interface ICompositeLayoutRange
    {
        /// <summary>
        /// First report item to be processed.
        /// </summary>
        int StartPosition
        {
            // Together with EndPosition this marks the first and last report item that this range
            // processes.
            get;
            set;
        }

        /// <summary>
        /// Last report item to be processed.
        /// </summary>
        int EndPosition
        {
            // Paired with StartPosition. The interface does not require that it be no smaller than
            // StartPosition.
            get;
            set;
        }

        /// <summary>
        /// Horizontal offset of the layout area to be rendered.
        /// </summary>
        float HorizontalOffset
        {
            // Horizontal offset of the area to render within this range.
            get;
            set;
        }

        /// <summary>
        /// Vertical offset of the layout area to be rendered.
        /// </summary>
        float VerticalOffset
        {
            // Vertical offset of the area to render within this range.
            get;
            set;
        }

        /// <summary>
        /// Vertical shift of the layout area to be rendered. It is always used only once.
        /// </summary>
        float VerticalShift
        {
            // Applied once only, so an implementation may clear or ignore it after the first use.
            get;
            set;
        }
    }

    /// <summary>
    /// Supports portioned layout trees creation.
    /// </summary>
    public interface ICompositeLayoutTree
    {
        /// <summary>
        /// Collection of layout trees.
        /// </summary>
        IEnumerable<ILayoutTree> Trees { get; }

        /// <summary>
        /// Supports mapping between composite page indexes and single page indexes.
        /// </summary>
        ICollator Collator { get; }
    }

    /// <summary>
    /// Could be used later.
    /// </summary>
    public interface IFixedPageLayoutRange : ICompositeLayoutRange
    {
        /// <summary>
        /// Zero-based or one-based numbering is not fixed by this interface.
        /// </summary>
        int PageIndex { get; }
    }

    /// <summary>
    /// Describes grid layout element.
    /// </summary>
    public interface IGrid
    {
        /// <summary>
        /// Number of "geometric" rows in the grid.
        /// </summary>
        int Rows { get; }

        /// <summary>
        /// Number of "geometric" columns in the grid.
        /// </summary>
        int Columns { get; }

        /// <summary>
        /// Returns cell object by its row and column numbers.
        /// </summary>
        /// <param name="row">Row number</param>
        /// <param name="column">Column number</param>
        /// <returns>Report item located at given row and column.</returns>
        IGridCell GetCellAt(int row, int column);
    }

    /// <summary>
    /// Describes one grid cell.
    /// </summary>
    public interface IGridCell
    {
        /// <summary>
        /// Vertical span of the cell measured in rows.
        /// </summary>
        CellSpan RowSpan { get; }

        /// <summary>
        /// Horizontal span of the cell measured in columns.
        /// </summary>
        CellSpan ColumnSpan { get; }

        /// <summary>
        /// Layout area representing cell content.
        /// </summary>
        ILayoutArea Content { get; }

        /// <summary>
        /// Returns the set of borders, deduced from all cell borders.
        /// </summary>
        IBorders EffectiveBorders { get; }
    }

    /// <summary>
    /// A rendered piece of a report item on one page. An item split across pages yields several
    /// areas, marked by the first and last flags for each direction.
    /// </summary>
    public interface ILayoutArea : IMeasurements
    {
        /// <summary>
        /// Returns first rendered surface of a render item.
        /// </summary>
        ContentRange ContentRange { get; }

        /// <summary>
        /// Returns true if range is the first one continued
        /// horisontally.
        /// </summary>
        bool IsFirstHorizontally { get; }

        /// <summary>
        /// Returns true if range is the last one continued
        /// horizontally.
        /// </summary>
        bool IsLastHorizontally { get; }

        /// <summary>
        /// Returns true if range is the first one continued
        /// vertically.
        /// </summary>
        bool IsFirstVertically { get; }

        /// <summary>
        /// Returns true if range is the last one continued
        /// vertically.
        /// </summary>
        bool IsLastVertically { get; }

        /// <summary>
        /// Returns metadata dictionary generated during the layout process.
        /// </summary>
        IMetadataDictionary MetadataDictionary { get; }

        /// <summary>
        /// Executes hit-test on a layout page
        /// </summary>
        /// <returns>Information about an interactive object hit or NonInteractive/Neither result</returns>
        HitTestInfo HitTest(PointFEx point);

        /// <summary>
        /// Returns the collection of child areas.
        /// </summary>
        System.Collections.IEnumerable Children { get; }

        /// <summary>
        /// Returns the page that holds this area.
        /// </summary>
        ILayoutPage Page { get; }

        /// <summary>
        /// Gets the parent area for this layout area.
        /// </summary>
        /// <remarks>
        /// Parent can be null if this area is LayoutPage.BodyArea, Header or Footer.
        /// </remarks>
        ILayoutArea Parent { get; }

        /// <summary>
        /// Returns the name of the layout area.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Returns collection of children layout areas.
        /// </summary>
        ILayoutAreaCollection ChildrenList { get; }

        /// <summary>
        /// Returns child layout area from this layout area's collection
        /// by its name.
        /// Returns null if no child area with such name exists
        /// </summary>
        ILayoutArea this[string id] { get; }

        /// <summary>
        /// Returns child layout area from this layout area's collection
        /// by its index.
        /// </summary>
        ILayoutArea this[int index] { get; }

        /// <summary>
        /// Returns initial report item for the layout area.
        /// </summary>
        IReportItem ReportItem { get; }

        /// <summary>
        /// Returns interactivity areas and actions from the document map.
        /// </summary>
        IDictionary<IImageMapArea, IAction> InteractivityAreas { get; }

        /// <summary>
        /// Returns the children in a defined order, which may differ from the order of Children.
        /// </summary>
        IEnumerable<ILayoutArea> SortedChildren { get; }
    }

    /// <summary>
    /// An area whose descendants can be hidden by toggling, for example through interactivity.
    /// </summary>
    public interface ILayoutAreaCollapsible : ILayoutArea
    {
        /// <summary>
        /// Removes children that were hidden using interactivity or toggling.
        /// </summary>
        void ProcessDescendants();

        /// <summary>
        /// Reports whether the area itself is shown after toggling has been applied.
        /// </summary>
        bool Visible { get; }
    }

    /// <summary>
    /// A collection of layout areas - children of the parent area.
    /// </summary>
    public interface ILayoutAreaCollection : System.Collections.ICollection
    {
        /// <summary>
        /// Gets a layout area at specified index from this collection.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        ILayoutArea this[int index] { get; }
    }

    /// <summary>
    /// The layout engine interface.
    /// </summary>
    public interface ILayoutEngine : IDisposable
    {
        /// <summary>
        /// Builds a layout tree for the report on the given device. The caller owns the returned
        /// tree and must dispose it.
        /// </summary>
        ILayoutTree BuildLayout(IReport report, ITargetDevice targetDevice);
        /// <summary>
        /// Builds a layout tree from a prepared layout description instead of a report and device
        /// pair.
        /// </summary>
        ILayoutTree BuildLayout(LayoutInfo layoutInfo);
    }

    /// <summary>
    /// Acts as a factory for layout engines or layout engine powerpacks.
    /// </summary>
    public interface ILayoutEngineFactory
    {
        /// <summary>
        /// May return a new engine on each call. The engine is IDisposable and is released by the
        /// caller.
        /// </summary>
        ILayoutEngine GetLayoutEngine();
    }

    /// <summary>
    /// The layout manager interface.
    /// </summary>
    public interface ILayoutManager
    {
        /// <summary>
        /// Initializes the layout manager with it's report item and it's target device.
        /// </summary>
        void Initialize(IReportItem forReportItem, ITargetDevice targetDevice);

        /// <summary>
        /// Cached from ITargetDevice.
        /// </summary>
        LayoutCapabilities Capabilities { get; }

        /// <summary>
        /// Lays out the current report item.
        /// </summary>
        /// <param name="context">The available size, the layout data, etc.</param>
        /// <returns></returns>
        LayoutResult Measure(LayoutContext context);
        /// <summary>
        /// Measure reports the size needed, while Layout produces the final area. Both take the
        /// same context.
        /// </summary>
        LayoutResult Layout(LayoutContext context);
    }

    /// <summary>
    /// Extended interface of the layout manager for overflow detection and correction.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public interface ILayoutManagerEx : ILayoutManager
    {
        /// <summary>
        /// Controls the layout process.
        /// </summary>
        bool IsOverflowLayout { get; set; }

        /// <summary>
        /// Performs conditional rollback for replayable report items.
        /// </summary>
        /// <param name="condition">Checks whether current report item is a replayable target.</param>
        /// <returns><value>True</value> if rollback is performed successfully, otherwise <value>false</value>. </returns>
        bool ConditionalRollback(Func<IReportItem, bool> condition);
    }

    /// <summary>
    /// One output page of a layout tree, with its body, header and footer areas.
    /// </summary>
    public interface ILayoutPage
    {
        /// <summary>
        /// Returns True if its layout area has been used at least once in layout process.
        /// </summary>
        bool IsDirty { get; set; }

        /// <summary>
        /// Returns index of a page it represents (actual page number).
        /// </summary>
        int PageNumber { get; }

        /// <summary>
        /// Returns the body area.
        /// </summary>
        ILayoutArea BodyArea { get; }

        /// <summary>
        /// Returns width of a page
        /// </summary>
        float Width { get; }

        /// <summary>
        /// Returns height of a page.
        /// </summary>
        float Height { get; }

        /// <summary>
        /// Returns page's MaxWidth
        /// </summary>
        float MaxWidth { get; }

        /// <summary>
        /// Returns page's MaxHeight
        /// </summary>
        float MaxHeight { get; }

        /// <summary>
        /// Returns header's LayoutArea
        /// </summary>
        ILayoutArea Header { get; }

        /// <summary>
        /// Returns footer's LayoutArea
        /// </summary>
        ILayoutArea Footer { get; }

        /// <summary>
        /// Instructs the page to setup the rendering context (orientation and layout direction) of the area.
        /// </summary>
        /// <returns>Object which resets the settings made before.</returns>
        IDisposable EnterRenderingContext();

        /// <summary>
        /// Leaves the page
        /// </summary>
        void LeaveRenderingContext();

        /// <summary>
        /// Executes hit-test on a layout page
        /// </summary>
        /// <returns>Information about an interactive object hit or NonInteractive/Neither result</returns>
        HitTestInfo HitTest(PointFEx point);

        /// <summary>
        /// Returns True if page is rendered in horizontal mode
        /// </summary>
        bool IsHorizontal { get; set; }

        /// <summary>
        /// Returns front or back side for this page in duplex environment, 
        /// returns 0 for simplex printing.
        /// </summary>
        int GroupIndex { get; }
    }

    /// <summary>
    /// Provides sections and the corresponding reports, to which the current page belongs.
    /// </summary>
    public interface ILayoutSection
    {
        /// <summary>
        /// Reference on the subreport layout section belongs to.
        /// </summary>
        IReport Report { get; }

        /// <summary>
        /// Identifies the type of the layout section. 
        /// </summary>
        Areas.LayoutPageSectionType SectionType { get; }
    }

    /// <summary>
    /// A laid-out report made of pages. It is disposable and exposes SyncRoot, so access from
    /// several threads must lock on that object.
    /// </summary>
    public interface ILayoutTree : IDisposable
    {
        /// <summary>
        /// Returns reference on master report which layout
        /// is represented by current layout tree.
        /// </summary>
        IReport MasterReport { get; }

        /// <summary>
        /// Returns layout page by its zero based index.
        /// </summary>
        ILayoutPage this[int index] { get; }

        /// <summary>
        /// Returns all output pages.
        /// </summary>
        System.Collections.IEnumerable Pages { get; }

        /// <summary>
        /// Returns count of pages.
        /// </summary>
        int PageCount { get; }

        /// <summary>
        /// Settable, so a layout step may replace the dictionary built earlier.
        /// </summary>
        IMetadataDictionary MetadataDictionary { get; set; }

        /// <summary>
        /// The object that callers lock on when they share the tree across threads.
        /// </summary>
        object SyncRoot { get; }
    }

    /// <summary>
    /// Size and position of a rendered surface. The Max values allow for growth beyond Width and
    /// Height.
    /// </summary>
    public interface IMeasurements
    {
        /// <summary>
        /// Returns Left coordinate of rendered surface.
        /// </summary>
        float Left { get; }
        
        /// <summary>
        /// Returns Top coordinate of rendered surface.
        /// </summary>
        float Top { get; }

        /// <summary>
        /// Returns Width of rendered surface.
        /// </summary>
        float Width { get; }

        /// <summary>
        /// Returns Height of rendered surface.
        /// </summary>
        float Height { get; }

        /// <summary>
        /// Returns MaxWidth of rendered surface.
        /// </summary>
        float MaxWidth { get; }

        /// <summary>
        /// Returns MaxHeight of rendered surface.
        /// </summary>
        float MaxHeight { get; }

        /// <summary>
        /// Returns true if render item doesn't fit on page vertically.
        /// </summary>
        bool ContinuedVertically { get; }

        /// <summary>
        /// Returns true if render item doesn't fit on page horisontally.
        /// </summary>
        bool ContinuedHorizontally { get; }
    }

    /// <summary>
    /// The start and end of the portion of a static item shown in one area. Only the end values can
    /// be set, so a range can be cut short but not moved.
    /// </summary>
    public interface IStaticContentRange
    {
        /// <summary>
        /// Vertical start of the rendered surface.
        /// </summary>
        float StartVertRange { get; }

        /// <summary>
        /// Returns vertical end of the rendered surface.
        /// </summary>
        float EndVertRange { get; set; }

        /// <summary>
        /// Horizontal start of the rendered surface.
        /// </summary>
        float StartHorzRange { get; }

        /// <summary>
        /// Returns horizontal end of the rendered surface.
        /// </summary>
        float EndHorzRange { get; set; }

        /// <summary>
        /// Returns true if report item is fully rendered horizontally.
        /// </summary>
        bool CompleteItemHorizontally { get; }

        /// <summary>
        /// Returns true if area is fully rendered vertically.
        /// </summary>
        bool CompleteItemVertically { get; }
    }

    /// <summary>
    /// Marked obsolete with error set to true, so any use of this type fails to compile.
    /// </summary>
    [Obsolete("Use IGrid instead", true)]
    public interface ITableArea
    {
        /// <summary>
        /// Kept only for binary compatibility, because the type cannot be used from source.
        /// </summary>
        System.Collections.IEnumerable TableRows { get; }
        /// <summary>
        /// Kept only for binary compatibility, because the type cannot be used from source.
        /// </summary>
        int RowsCount { get; }
    }

    /// <summary>
    /// Describes one low-level element of HTML-like table.
    /// </summary>
    [Obsolete("Use IGridCell instead", true)]
    public interface ITableCell
    {
        /// <summary>
        /// Kept only for binary compatibility, because the type cannot be used from source.
        /// </summary>
        TableElementType CellType { get; }
        /// <summary>
        /// Kept only for binary compatibility, because the type cannot be used from source.
        /// </summary>
        int RowSpan { get; }
        /// <summary>
        /// Kept only for binary compatibility, because the type cannot be used from source.
        /// </summary>
        int ColumnSpan { get; }
        /// <summary>
        /// Kept only for binary compatibility, because the type cannot be used from source.
        /// </summary>
        ILayoutArea Content { get; }
    }

    /// <summary>
    /// Obsolete with error set to true, so any use of this type fails to compile.
    /// </summary>
    [Obsolete("Use IGrid.GetCellAt() instead", true)]
    public interface ITableRow
    {
        /// <summary>
        /// Kept only for binary compatibility, because the type cannot be used from source.
        /// </summary>
        System.Collections.IEnumerable TableCells { get; }
    }

    /// <summary>
    /// A device that answers capability queries for each feature value.
    /// </summary>
    public interface ITargetDevice
    {
        /// <summary>
        /// Returns capabilities defined for particular feature, supported by target device.
        /// </summary>
        /// <param name="feature">The feature for which to retrieve capabilities information.</param>
        /// <returns>It is up to the target device to support particular values for layoutUnits parameter in this method. Please
        /// consult the device documentation to find out what sizes are supported.</returns>
        DeviceCapabilities this[Features feature] { get; }
    }

    /// <summary>
    /// The portion of a text box shown in one viewport, given as span positions and as offsets and
    /// sizes.
    /// </summary>
    public interface ITextContentRange
    {
        /// <summary>
        /// Indicates whether wrapping text mode is set.
        /// </summary>
        bool AllowWrapping { get; }

        /// <summary>
        /// Indicates if the entire text of the textbox fits the viewport.
        /// </summary>
        bool CompleteTextBox { get; }

        /// <summary>
        /// Represent the position of first span showing.
        /// </summary>
        int StartPosition { get; }

        /// <summary>
        /// Represent the position of spans showing end.
        /// </summary>
        int EndPosition { get; set; }

        /// <summary>
        /// Represent the horizontal viewport offset.
        /// </summary>
        float ViewPortHorizontalOffset { get; set; }

        /// <summary>
        /// Represent the horizontal size of the viewport.
        /// </summary>
        float ViewPortHorizontalSize { get; set; }

        /// <summary>
        /// Represent the vertical viewport offset.
        /// </summary>
        float ViewPortVerticalOffset { get; set; }

        /// <summary>
        /// Represent the vertical size of the viewport.
        /// </summary>
        float ViewPortVerticalSize { get; set; }

        /// <summary>
        /// Indicates whether there is more content than fits the viewport.
        /// </summary>
        bool HasMoreContent { get; set; }
    }

    /// <summary>
    /// Container class for capabilities set. This class holds information describing maximum render item size resizing
    /// ability of a particular layout manager. See LayoutContext.LayoutUnitCapabilities property for more information about
    /// layout unit types.
    /// </summary>
    [Flags]
    public enum LayoutCapabilities
    {
        /// <summary>
        /// Each capability is a separate bit, so a layout manager combines them, for example 0x0005
        /// means it can shrink and grow vertically.
        /// </summary>
        None = 0x0000,

        /// <summary>
        /// Shrinking uses bits 0x01 and 0x02.
        /// </summary>
        CanShrinkVertically = 0x0001,
        CanShrinkHorizontally = 0x0002,

        /// <summary>
        /// Growing uses bits 0x04 and 0x08.
        /// </summary>
        CanGrowVertically = 0x0004,
        CanGrowHorizontally = 0x0008,

        /// <summary>
        /// Splitting uses bits 0x10 and 0x20.
        /// </summary>
        CanSplitVertically = 0x0010,
        CanSplitHorizontally = 0x0020,
    }

    /// <summary>
    /// Status of layout area returned by abstract manager.
    /// </summary>
    [Flags(), CLSCompliant(true)]
    public enum LayoutDirection : byte
    {
        /// <summary>
        /// This is a byte-sized flags type, so every value must fit in 8 bits.
        /// </summary>
        None = 0x00,
        Horizontal = 0x01,
        Vertical = 0x02,
        /// <summary>
        /// Both has the value 0x03, the union of the two directions.
        /// </summary>
        Both = Horizontal | Vertical
    }

    /// <summary>
    /// The callback function that is invoked when the layout manager has been processed.
    /// </summary>
    /// <param name="state">
    /// The return code of the operation.
    /// </param>
    /// <returns>A boolean that directs whether the processing should continue.</returns>
    public delegate bool LayoutNotificationCallback(LayoutState state);

    /// <summary>
    /// Returned in LayoutResult to indicate the contents of the returned LayoutArea.
    /// </summary>
    [Flags(), CLSCompliant(true)]
    public enum LayoutStatus : byte
    {
        /// <summary>
        /// A byte-sized flags type. Bit 0x08 is unused, and the continuation flags start at 0x10.
        /// </summary>
        None = 0,
        /// <summary>
        /// NoContent, SomeContent and Complete are separate bits, so checks should test with a mask
        /// rather than compare for equality.
        /// </summary>
        NoContent = 0x1,
        SomeContent = 0x2,
        Complete = 0x4,
        /// <summary>
        /// Horizontal and vertical continuation can be set together, for example 0x30.
        /// </summary>
        ContinueHorizontally = 0x10,
        ContinueVertically = 0x20,
        /// <summary>
        /// With the highest flag at 0x40, only 0x80 remains free in the byte.
        /// </summary>
        ForcedVerticalPageBreak = 0x40
    }

    /// <summary>
    /// Identifies the type of a grid cell.
    /// </summary>
    [Obsolete("Use IGrid.GetCellAt() instead", true)]
    public enum TableElementType
    {
        // Identifies the cell of the table which type is unknown.
        TableUnknown = 0,
        // Identifies the cell of the table header.
        TableHeader = 1,
        // Identifies the cell of the table footer
        TableFooter = 2,
        // Identifies the cell of the body of the table
        TableDetail = 3,
        // Identifies the path to empty sections of tables.
        TableEmpty = 4
    }
}
