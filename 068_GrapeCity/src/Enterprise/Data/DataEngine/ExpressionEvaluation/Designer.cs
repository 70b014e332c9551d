using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using GrapeCity.QuaveRen.VisualStudio.Internal;
using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation;

namespace GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation
{
	/// <summary>
	/// Library of helper functions for getting and setting entity properties in a late-bound manner.
	/// </summary>
	public static class ObjectExtensions
	{
		/// <summary>
		/// Gets the named property of the Target object
		/// </summary>
		public static object GetProperty(this object target, string propertyName)
		{
			// This is an extension method, so calling it on a null reference does not throw here.
			// The null is handed on to LateBinder.Invoke as the target, and whatever happens next
			// is decided there.
			return LateBinder.Invoke(propertyName, target, null);
		}
	}
}

namespace GrapeCity.QuaveRen
{
    /// <summary>
    /// Specifies a border edge
    /// </summary>
    internal enum BorderEdges : byte
    {
        /// <summary>
        /// Top
        /// </summary>
        Top = 0,
        /// <summary>
        /// Left
        /// </summary>
        Left = 1,
        /// <summary>
        /// Right
        /// </summary>
        Right = 2,
        /// <summary>
        /// Bottom
        /// </summary>
        Bottom = 3
    }

    /// <summary>
    /// Thickness of border
    /// </summary>
    internal enum BorderThickness
    {
        /// <summary>
        /// None
        /// </summary>
        None = 0,

        /// <summary>
        /// Solid
        /// </summary>
        Solid = 1,
        /// <summary>
        /// Dash
        /// </summary>
        Dash = 1,
        /// <summary>
        /// Dot
        /// </summary>
        Dot = 1,
        /// <summary>
        /// Dash Dot
        /// </summary>
        DashDot = 1,
        /// <summary>
        /// Dash Dot Dot
        /// </summary>
        DashDotDot = 1,
        /// <summary>
        /// Double
        /// </summary>
        Double = 1,

        /// <summary>
        /// Thick solid
        /// </summary>
        ThickSolid = 2,
        /// <summary>
        /// Thick dash
        /// </summary>
        ThickDash = 2,
        /// <summary>
        /// Thick dot
        /// </summary>
        ThickDot = 2,
        /// <summary>
        /// Thick dash dot
        /// </summary>
        ThickDashDot = 2,
        /// <summary>
        /// Thick dash dot dot
        /// </summary>
        ThickDashDotDot = 2,
        /// <summary>
        /// Thick double
        /// </summary>
        ThickDouble = 2,

        /// <summary>
        /// Extra thick solid
        /// </summary>
        ExtraThickSolid = 3
    }

    /// <summary>
    /// PersistOptions declares additional parameters for data storing in report persistence.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2217:DoNotMarkEnumsWithFlags")]
    [Flags()]
    public enum PersistOptions
    {
        /// <summary>
        /// No storing options used. The persistence header will not store any extra data.
        /// </summary>
        None = 0,
        /// <summary>
        /// Interactive features enabled. The report or document can be grouped and sorted after
        /// loading, and interactive properties can be changed.
        /// </summary>
        Interactive = 1,
        /// <summary>
        /// Indicates to persist data in binary, instead of xml. This uses more space in the persisted
        /// document but intereactive operations will not require re-parsing xml data
        /// </summary>
        Binary = 2
    }
}

namespace GrapeCity.QuaveRen.Chart
{
	/// <summary>
	/// No access modifier is needed for this to be visible only within the assembly; the internal
	/// keyword states it directly. Implementations must supply Init and ActiveItem.
	/// </summary>
	internal interface ISGDesigner
	{
		/// <summary>
		/// Because of params, a caller that passes no extra values gets an empty array here, not
		/// null. A caller can still pass null explicitly, so both cases can reach Init.
		/// </summary>
		void Init(SharpGraph control, System.ComponentModel.Design.IDesignerHost designerHost, params object[] extraParameters);

		/// <summary>
		/// ActiveItem can be both read and written through the interface. Callers outside the
		/// designer can therefore change which Item is active.
		/// </summary>
		Item ActiveItem { get; set; }
	}
}

namespace GrapeCity.QuaveRen.Chart.Designer
{
	/// <summary>
	/// None is 0, so a default BordersSet means no borders. The members are sequential and are not
	/// meant to be combined: Top is 1 and All is 2.
	/// </summary>
	internal enum BordersSet
	{
		/// <summary>
		/// None comes first, so it is also what a new BordersSet field holds before anything is
		/// assigned.
		/// </summary>
		None,
		Top,
		All
	}

	/// <summary>
	/// Expanded is 0, so a default or zero-filled PanelState reads as Expanded rather than
	/// Collapsed.
	/// </summary>
	internal enum PanelState
	{
		/// <summary>
		/// Collapsed is 1. Adding a state before it would change that number.
		/// </summary>
		Expanded,
		Collapsed
	};

    /// <summary>
    /// No access modifier is given, so this top-level enum is internal by the language default.
    /// ChartAreas is 0 and Legends is 1.
    /// </summary>
    enum CollectionType
    {
        /// <summary>
        /// ChartAreas being first makes it the default CollectionType.
        /// </summary>
        ChartAreas,
        Legends
    }
}

namespace GrapeCity.QuaveRen.Chart.Wizard
{
    #region enum WizardChartType
    /// <summary>
    /// Enumeration of types of Series.
    /// </summary>
    enum WizardChartType
    {
        /// <summary>
        /// Vertical bar chart - a type of Column Chart, in which values are conveyed as bars, whose height represents the data's value.
        /// </summary>
        Bar,

        /// <summary>
        /// Vertical bar chart - a type of Column Chart, in which values are conveyed as bars, whose height represents the data's value.
        /// </summary>
        BarFlat,

        /// <summary>
        /// Horizontal bar chart - a type of Column Chart, in which values are conveyed as bars, whose length represents the data's value.
        /// </summary>
        HorizontalBar2D,

        /// <summary>
        /// Horizontal 3D bar chart - a type of Column Chart, in which values are conveyed as bars, whose length represents the data's value.
        /// </summary>
        HorizontalBar3D,

        /// <summary>
        /// Clustered bar chart - a type of Column Chart, in which values for one category are plotted as side-by-side bars.
        /// </summary>
        ClusteredBar,

        /// <summary>
        /// Stacked bar chart - a type of Column Chart, in which values are stacked upon each other.
        /// </summary>
        StackedBar,

        /// <summary>
        /// Stacked bar chart with values stacked to 100%.
        /// </summary>
        StackedBar100,

        /// <summary>
        /// Stacked 2D Flat bar chart - a type of Column Chart, in which values are stacked upon each other in relief fashion.
        /// </summary>
        StackedBarFlat,

        /// <summary>
        /// Stacked 2D Flat chart with values stacked to 100% in relief fashion.
        /// </summary>
        StackedBar100Flat,

        /// <summary>
        /// 3D bar chart in which value is represented by a three-dimensional Y value.
        /// </summary>
        BarCylinder,

        /// <summary>
        /// Pyramid cone bar chart.
        /// </summary>
        BarPyramid,

        /// <summary>
        /// Area chart - values are drawn at a point determined by Y value. The points are interconnected by a line and the area beneath the line is filled.
        /// </summary>
        Area,

        /// <summary>
        /// Area 2D Flat chart - values are drawn at a point determined by Y value. The points are interconnected by a line and the area beneath the line is filled in relief fashion.
        /// </summary>
        AreaFlat,

        /// <summary>
        /// Stacked area chart - values are stacked upon each other.
        /// </summary>
        StackedArea,

        /// <summary>
        /// Stacked area chart with values stacked to 100%.
        /// </summary>
        StackedArea100,

        /// <summary>
        /// Area 2D Flat stacked chart - values are stacked upon each other in relief fashion.
        /// </summary>
        StackedAreaFlat,

        /// <summary>
        /// Area 2D Flat stacked chart with values stacked to 100% in relief fashion.
        /// </summary>
        StackedArea100Flat,

        /// <summary>
        /// Line chart - a type of Column Chart, in which values are conveyed as line.
        /// </summary>
        Line,

        /// <summary>
        /// Line 2D Flat chart - a type of Column Chart, in which values are conveyed as line in relief fashion.
        /// </summary>
        LineFlat,

        /// <summary>
        /// XY Line chart - a line chart where both the X and Y axis are numeric. The points in the series are sorted by X and connected by a line.
        /// </summary>
        LineXY,

        /// <summary>
        /// Bezier chart - smooths the line in a series by interpolating the corner data points with Bezier splines.
        /// </summary>
        Bezier,

        /// <summary>
        /// XY Bezier chart - an XY chart the line in the series is smoothed by interpolating the data points with Bezier splines.
        /// </summary>
        BezierXY,

        /// <summary>
        /// Bezier 2D Flat chart - smooths the line in a series by interpolating the corner data points with Bezier splines in relief fashion.
        /// </summary>
        BezierFlat,

        /// <summary>
        /// XY Bezier chart in which the line in the series is smoothed by interpolating the data points with Bezier splines in relief fashion.
        /// </summary>
        BezierFlatXY,

        /// <summary>
        /// Bubble chart - a variation of a Scatter Chart in which the size of the data points is determined by values from 1 to n in a specified column.
        /// </summary>
        Bubble,

        /// <summary>
        /// XY Bubble chart.
        /// </summary>
        BubbleXY,

        /// <summary>
        /// Scatter chart - each data point is represented by an individual symbol. It is actually both Scatter Chart and XY Plot.
        /// </summary>
        Scatter,

        /// <summary>
        /// XY Plot - each data point is represented by an individual symbol.
        /// </summary>
        PlotXY,

        /// <summary>
        /// Doughnut chart - similar to a Pie Chart, but with the ability to display multiple data series as rings rather than as pies.
        /// </summary>
        Doughnut,

        /// <summary>
        /// Doughnut 2D Flat chart - a chart similar to Doughnut Chart, which has a flat look.
        /// </summary>
        DoughnutFlat,

        /// <summary>
        /// Pie chart - values are presented as a portion of a circle.
        /// </summary>
        Pie,

        /// <summary>
        /// Ring chart - similar to a Pie Chart, but with the ability to display multiple data series as rings rather than as pies.
        /// </summary>
        Ring,

        /// <summary>
        /// Pyramid chart - a type of Bar Chart which for each category create a pyramid.
        /// </summary>
        Pyramid,

        /// <summary>
        /// Pyramid 2D Flat chart -  a type of Bar Chart which for each category create a pyramid in relief fashion.
        /// </summary>
        PyramidFlat,

        /// <summary>
        /// Funnel chart - value is represented as a funnel like shape whose height is proportional to the number value of a data point.
        /// </summary>
        Funnel,

        /// <summary>
        /// Funnel 2D Flat chart - value is represented as a funnel like shape whose height is proportional to the number value of a data point in relief fashion.
        /// </summary>
        FunnelFlat,

        /// <summary>
        /// Candlestick chart - a HiLo-, HiLoOpenClose-, or CandleStick Chart that shows units of high, low, open and close value.
        /// </summary>
        CandleStick,

        /// <summary>
        /// HiLo chart - uses marker symbols to show units of high and low value.
        /// </summary>
        HiLo,

        /// <summary>
        /// HiLoOpenClose chart - uses thin lines specifically marked units of high, low, open and close value.
        /// </summary>
        HiLoOpenClose,

        /// <summary>
        /// HiLoOpen chart - uses thin lines specifically marked units of high, low, and open value.
        /// </summary>
        HiLoOpen,

        /// <summary>
        /// HiLoClose chart - uses thin lines specifically marked units of high, low, and close value.
        /// </summary>
        HiLoClose,

        /// <summary>
        /// Gantt chart - a bar chart that shows start and end value of a task and uses bar graphics to illustrate the length of the tasks.
        /// </summary>
        Gantt,

        /// <summary>
        /// Gantt 2D Flat chart - a three-dimensional bar chart that shows start and end value of a task and uses bar graphics to illustrate the length of the tasks.
        /// </summary>
        GanttFlat,

        /// <summary>
        /// Renko chart - a type of financial series that consist of a series of diagonally-aligned rectangles (called bricks) drawn when the price moves a minimum amount.
        /// </summary>
        Renko,

        /// <summary>
        /// Renko 2D Flat chart - a type of financial series that consist of a series of diagonally-aligned rectangles (called bricks) drawn when the price moves a minimum amount in relief fashion.
        /// </summary>
        RenkoFlat,

        /// <summary>
        /// Kagi chart - a type of financial series that consist of a continuous line. The line can be of two types: one defines supply and another defined demand.
        /// </summary>
        Kagi,

        /// <summary>
        /// Kagi 2D Flat chart - a type of financial series that consist of a continuous line in relief fashion. The line can be of two types: one defines supply and another defined demand.
        /// </summary>
        KagiFlat,

        /// <summary>
        /// ThreeLineBreak chart - a type of financial series that shows prices marked with lines on a closing price basis only.
        /// </summary>
        ThreeLineBreak,

        /// <summary>
        /// ThreeLineBreak 2D Flat chart - a type of financial series that shows prices marked with lines on a closing price basis only in relief fashion.
        /// </summary>
        ThreeLineBreakFlat,

        /// <summary>
        /// PointAndFigure chart - shows price movement in a manner that ignores time and volume and focuses on price changes only.
        /// </summary>
        PointAndFigure
    }
    #endregion

    /// <summary>
    /// No access modifier is given, so this enum is internal. All is 0, which makes it the value of
    /// any ChartTypeGroup that was never assigned.
    /// </summary>
    enum ChartTypeGroup
    {
        /// <summary>
        /// The members are numbered by position from 0 to 6. Inserting a group before Doughnut
        /// shifts the number of every member after it.
        /// </summary>
        All,
        Bar,
        Area,
        Line,
        PointBubble,
        Financial,
        Doughnut
    }
}

namespace GrapeCity.QuaveRen.Compiler
{
    /// <summary>
    /// Supported languages.
    /// </summary>
    internal enum Language
    {
        /// <summary>
        /// C#
        /// </summary>
        CS,
        /// <summary>
        /// Visual Basic
        /// </summary>
        VB
    }

    /// <summary>
    /// Severity of problem
    /// </summary>
    internal enum Severity
    {
        /// <summary>
        /// Information
        /// </summary>
        Info = 1,
        /// <summary>
        /// Warning
        /// </summary>
        Warning = 2,
        /// <summary>
        /// Error
        /// </summary>
        Error = 3
    }

}

namespace GrapeCity.QuaveRen.Document
{

    /// <summary>
    /// Specifies state of the report document asynchronous load operation.
    /// </summary>
    internal enum AsynchronousLoadStates
    {
        /// <summary>
        /// Start loading
        /// </summary>
        Start = 0,
        /// <summary>
        /// Processing pages guid
        /// </summary>
        PagesGuid = 1,
        /// <summary>
        /// Processing pages file version
        /// </summary>
        PagesFileVersion = 2,
        /// <summary>
        /// Processing pages count
        /// </summary>
        PagesCount = 3,
        /// <summary>
        /// Processing pages font pool
        /// </summary>
        PagesFontPool = 4,
        /// <summary>
        /// Processing pages passoword hash
        /// </summary>
        PagesPassword = 5,
        /// <summary>
        /// Processing pages size
        /// </summary>
        PageSize = 6,
        /// <summary>
        /// Processing page
        /// </summary>
        Page = 7,
        /// <summary>
        /// Processing toc flag
        /// </summary>
        TocFlag = 8,
        /// <summary>
        /// Processing toc entry
        /// </summary>
        TocEntry = 9,
        /// <summary>
        /// Fimish loading
        /// </summary>
        Finish = 10
    }
    /// <summary>
    /// Delegate to LoadCompleted event.
    /// </summary>
    /// <param name="sender">Sender object.</param>
    /// <param name="e">LoadCompletedEventArgs instance.</param>
    public delegate void LoadCompletedEventHandler(
        object sender, EventArgs e);
    /// <summary>
    /// Updates the progress report.
    /// </summary>
    /// <param name="sender">Sender object.</param>
    /// <param name="e">StateChangedArgs instance.</param>
    public delegate void StateChangedHandler(object sender, QuaveRen.Document.Section.StateChangedArgs e);
}

namespace GrapeCity.QuaveRen.Document.Section
{

    /// <exclude/>
    /// <summary>
    /// The cell's aligment
    /// </summary>
    /// <remarks>Not support now</remarks>
    [System.ComponentModel.EditorBrowsable(
		 System.ComponentModel.EditorBrowsableState.Never)]
    public enum CellAlignmentTypes
    {
        /// <summary>
        /// Local default
        /// </summary>
        Near = 0,
        /// <summary>
        /// Center
        /// </summary>
        Center = 1,
        /// <summary>
        /// Local far
        /// </summary>
        Far = 2
    }

    /// <summary>
    /// Specifies the type of Section Property Changed.
    /// </summary>
    public delegate void ChangedEventHandler(object sender, EventArgs e);

    /// <summary>
    /// The site that holds a table cell within its table.
    /// </summary>
    /// <exclude/>
    [System.ComponentModel.EditorBrowsable(
		 System.ComponentModel.EditorBrowsableState.Never)]
    public interface ICellSite
    {
        /// <exclude/>
        /// <summary>
        /// TableCell
        /// </summary>
        ITableCell TableCell { get; }

        /// <exclude/>
        /// <summary>
        /// Container Table
        /// </summary>
        BaseTable Table { get; }
    }

    /// <exclude/>
    /// <summary>
    /// Represents the table cell that has layout features.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(
		 System.ComponentModel.EditorBrowsableState.Never)]
    public interface IInternalTableCell : IComparable
    {
        /// <exclude/>
        /// <summary>
        /// Gets or sets the cell's site.
        /// </summary>
        ICellSite Site { get; set; }

        /// <exclude/>
        /// <summary>
        /// Represents the starting column of the current table cell.
        /// </summary>
        int StartingColumn { get; set; }
        /// <exclude/>
        /// <summary>
        /// Represents the starting row of the current table cell.
        /// </summary>
        int StartingRow { get; set; }

        /// <exclude/>
        /// <summary>
        /// Represents the actual width of the table cell.
        /// </summary>
        float ActualWidth { get; set; }
        /// <exclude/>
        /// <summary>
        /// Represents the actual height of the table cell.
        /// </summary>
        float ActualHeight { get; set; }
        /// <exclude/>
        /// <summary>
        /// Control the min width of the table cell
        /// </summary>
        float MinWidth { get; set; }
        /// <exclude/>
        /// <summary>
        /// Control the max width of the table cell
        /// </summary>
        float MaxWidth { get; set; }
        /// <exclude/>
        /// <summary>
        /// Get the height of the cell
        /// </summary>
        float Height { get; }
        /// <exclude/>
        /// <summary>
        /// Get and set the cell spacing
        /// </summary>
        SizeF CellSpacing { get; set; }

        /// <exclude/>
        /// <summary>
        /// Return the cell bounds
        /// </summary>
        RectangleF Bounds { get; set; }

        /// <exclude/>
        /// <summary>
        /// Clear the Layout information of the cell
        /// </summary>
        void ResetLayoutData();

        /// <exclude/>
        /// <summary>
        /// Calculate the min width of the table cell
        /// </summary>
        /// <param name="graphics">The graphics object used in calculating.</param>
        /// <param name="noWrap">Specify whether to wrap the text</param>
        /// <returns></returns>
        float CalculateMinWidth(Graphics graphics, bool noWrap);

        /// <exclude/>
        /// <summary>
        /// Calculate the maximum width of the cell.
        /// </summary>
        /// <param name="graphics">Device context from the drawing surface.</param>
        /// <param name="noWrap">Specify whether to Wrap the text or not.</param>
        /// <returns></returns>
        float CalculateMaxWidth(Graphics graphics, bool noWrap);

        /// <exclude/>
        /// <summary>
        /// Calculate the height of the table cell.
        /// </summary>
        /// <param name="graphics">Device context from the drawing surace.</param>
        /// <param name="width">Width of the drawing region.</param>
        /// <returns></returns>
        float CalculateHeight(Graphics graphics, float width);

        /// <exclude/>
        /// <summary>
        /// Render the cell use the specified context.
        /// </summary>
        /// <param name="context">RenderContext.</param>
        void Render(IRenderContext context);

        /// <exclude/>
        /// <summary>
        /// Save the current cell object.
        /// </summary>
        /// <param name="writer">Binary provider to handle the binary output.</param>
        /// <param name="fileVersion">File format version that corresponds to the namespace version of the target .dll.</param>
        void Save(BinaryWriter writer, short fileVersion);

        /// <exclude/>
        /// <summary>
        /// Load the cell object.
        /// </summary>
        /// <param name="reader">Binary provider to handle the binary input.</param>
        /// <param name="fileVersion">File format version that corresponds to the namespace version of the target .dll.</param>
        void Load(BinaryReader reader, short fileVersion);

        /// <exclude/>
        /// <summary>
        /// Load cell object from xml
        /// </summary>
        /// <param name="controlNode">Xml node.</param>
        /// <returns></returns>
        bool ReadXml(System.Xml.XmlNode controlNode);

        /// <exclude/>
        /// <summary>
        /// Output the object to xml
        /// </summary>
        /// <param name="controlNode">Xml node.</param>
        /// <returns></returns>
        bool WriteXml(System.Xml.XmlElement controlNode);

        /// <exclude/>
        /// <summary>
        /// Copy the current object .
        /// </summary>
        /// <returns></returns>
        IInternalTableCell ShallowClone();



    }

    /// <exclude/>
    /// <summary>
    /// The interface indicates the cell belongs to a table.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(
		 System.ComponentModel.EditorBrowsableState.Never)]
    public interface ITableCell : System.IDisposable
    {


        /// <exclude/>
        /// <summary>
        /// Get or set cell attribute
        /// </summary>
        TableCellAttributes Attributes
        {
            // Attributes has both accessors in the contract, so every implementation must accept
            // assignment as well as return a value.
            get;
            // The setter belongs to the interface, so callers holding only an ITableCell can
            // replace the attributes.
            set;
        }

        /// <exclude/>
        /// <summary>
        /// Return the name of the tagname.
        /// </summary>
        string TagName
        {
            // TagName has only a getter in the contract. An implementation decides the value
            // itself, and callers cannot assign it through ITableCell.
            get;
        }

        /// <exclude/>
        /// <summary>
        /// Specifies the event of property changed
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <exclude/>
        /// <summary>
        /// Get the Bounds of the TableCell.
        /// </summary>
        RectangleF Bounds { get; }

        /// <exclude/>
        /// <summary>
        /// Get or set the value that whether the current ReportCell should be rendered.
        /// </summary>
        bool Visible { get; set; }

        /// <exclude/>
        /// <summary>
        /// Makes a copy for the current table cell.
        /// </summary>
        /// <returns><see cref="GrapeCity.QuaveRen.Document.Section.ITableCell"/></returns>
        ITableCell Clone();
    }

    /// <exclude/>
    /// <summary>
    ///	INormalTableRender mean table cell could be render normally by report layout.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(
		System.ComponentModel.EditorBrowsableState.Never)]
    public interface ITableRender
    {
        /// <exclude/>
        /// <summary>
        /// Render the table using the specified context.
        /// </summary>
        /// <param name="table">Table to render.</param>
        /// <param name="context">RenderContext.</param>
        /// <returns></returns>
        bool TableRender(GrapeCity.QuaveRen.Document.Section.BaseTable table,
            IRenderContext context);

        /// <exclude/>
        /// <summary>
        /// Render the row object using the specified context.
        /// </summary>
        /// <param name="row">Row node to render.</param>
        /// <param name="context">RenderContext.</param>
        /// <returns></returns>
        bool RowRender(Row row, IRenderContext context);

        /// <exclude/>
        /// <summary>
        /// Render the cell using the IRenderContext.
        /// </summary>
        /// <param name="cell">TableCell to render.</param>
        /// <param name="context">RenderContext.</param>
        /// <returns></returns>
        bool CellRender(ITableCell cell, IRenderContext context);
    }

    /// <summary>
    /// PagesAction is sequential from 0. Add is the default value, so an unassigned PagesAction
    /// reads as Add.
    /// </summary>
    internal enum PagesAction
    {
        Add,
        Insert,
        Remove,
        /// <summary>
        /// Clear is 3. A new action added after it takes 4 without changing the earlier numbers.
        /// </summary>
        Clear
    }

    /// <exclude/>
    /// <summary>
	/// Specifies the layout of a table.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(
		 System.ComponentModel.EditorBrowsableState.Never)]
    public enum TableLayoutType
    {
        /// <exclude/>
        /// <summary>
        /// The layout of a table will be automatically decided by the rendering engine 
        /// according to the value setting to the <see cref="GrapeCity.QuaveRen.Document.Section.TableCellAttributes"/>.
        /// </summary>
        AutoLayout = 0,
        /// <exclude/>
        /// <summary>
        /// The layout of a table will be fixed, namely, should not be visuall changed.
        /// </summary>
        FixedLayout = 1
    }

    /// <exclude/>
    /// <summary>
	/// Specifies the alignment type of a TableCell.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(
				System.ComponentModel.EditorBrowsableState.Never)]
    public enum UnitType
    {
        /// <exclude/>
        /// <summary>
        /// Represents atuo width , Not for users. Internal use only.
        /// </summary>
        Auto = 0,
        /// <exclude/>
        /// <summary>
        /// Represents pixel width.
        /// </summary>
        Pixel = 1,
        /// <exclude/>
        /// <summary>
        /// Represents ratio width.
        /// </summary>
        Percentage = 2,
        /// <exclude/>
        /// <summary>
        /// Represents width in inches.
        /// </summary>
        Inches = 3,
        /// <summary>
        /// Represents width in twips.
        /// </summary>
        Twips = 4
    }

}

namespace GrapeCity.QuaveRen.Document.Section.ResourceStorage
{
    /// <summary>
    /// The underlying type is written out as int, which is also the language default. The storage
    /// size is therefore the same as for an enum without the clause.
    /// </summary>
    internal enum ResourceStorageType : int
    {
        /// <summary>
        /// Unmanaged is 0, so a default or zero-filled ResourceStorageType reads as Unmanaged.
        /// Managed is 1 and ManagedNoDispose is 2, both numbered by position.
        /// </summary>
        Unmanaged,
        Managed,
        ManagedNoDispose
    }
}

namespace GrapeCity.QuaveRen.Drawing.Gdi.Tools
{
    /// <summary>
    /// Specifies using of default bi-direction.
    /// </summary>
    internal enum ParagraphEmbeddingLevel
    {
        /// <summary>
        /// Using system default bidi.
        /// </summary>
        Unknown = -1,
        /// <summary>
        /// Using Left-to-Right default embedding.
        /// </summary>
        LeftToRight = 0,
        /// <summary>
        /// Using Right-to-Left default embedding.
        /// </summary>
        RightToLeft = 1
    }
}

namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
    /// <summary>
    /// Declares members that allow render images.
    /// </summary>
    public interface IImageRenderingExtension : IRenderingExtension
    {
        /// <summary>
        /// Renders
        /// </summary>
        /// <param name="graphics">The graphics to render the page.</param>
        /// <param name="pageIndex">Page's position.</param>
        /// <param name="device">Target device.</param>
        void RenderPage(System.Drawing.Graphics graphics, int pageIndex, PageReportModel.TargetDeviceKind device);
    }

    /// <summary>
    /// RenderingPage event handler delegate.
    /// </summary>
    /// <param name="sender">sender object</param>
    /// <param name="e">RenderingPageEventArgs instance.</param>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public delegate void RenderingPageEventHandler(object sender, RenderingPageEventArgs e);
}

namespace GrapeCity.QuaveRen.Viewer.Win.PageProcessor
{
    /// <summary>
    /// Declares members to process pages.
    /// </summary>
    internal interface IPageLayoutStrategy
    {
        /// <summary>
        /// Returns the page count of a rendered document.
        /// </summary>
        /// <param name="pageCount">The page count of a rendered document be processed.</param>
        /// <returns>The page count supported.</returns>
        int GetFullPageCount(int pageCount);

        /// <summary>
        /// Returns the page count of a rendered document supported by this renderer.
        /// </summary>
        /// <param name="pageCount">The page count of a rendered document be processed.</param>
        /// <returns>The page count of a rendered document.</returns>
        int GetRequiredPageCount(int pageCount);

        /// <summary>
        /// Gets the size of the page.
        /// </summary>
        /// <param name="pageIndex">Index of the page.</param>
        /// <returns>The size.</returns>
        GrapeCity.Viewer.Common.Size GetPageSize(int pageIndex);

        /// <summary>
        /// Gets the page's orientation.
        /// </summary>
        /// <param name="pageIndex">Index of the page.</param>
        /// <returns>The orientation.</returns>
        GrapeCity.Viewer.Common.Model.PageSetup.Orientation GetPageOrientation(int pageIndex);

        /// <summary>
        /// Gets page layout.
        /// </summary>
        /// <param name="pageIndex">Index of the page.</param>
        /// <returns>The layout.</returns>
        IEnumerable<PageLayoutItem> GetPageLayout(int pageIndex);

        /// <summary>
        /// Gets the index of the target page to which the point with the specified
        /// page index are transformed.
        /// </summary>
        /// <param name="sourcePageIndex">The index of the source page.</param>
        /// <returns>The index of the target page.</returns>
        int GetTargetPageIndex(int sourcePageIndex);

        /// <summary>
        /// Gets the page transformation.
        /// </summary>
        /// <param name="sourcePageIndex">The index of the source page.</param>
        /// <returns>The <b>ITransform</b> interface.</returns>
        ITransform GetTransform(int sourcePageIndex);
    }

    /// <summary>
    /// Defines the page point transformation.
    /// </summary>
    internal interface ITransform
    {
        /// <summary>
        /// Transforms the source page point to the target page point.
        /// </summary>
        /// <param name="sourcePt">The source page point.</param>
        /// <returns>The target page point.</returns>
        GrapeCity.Viewer.Common.Point Translate(GrapeCity.Viewer.Common.Point sourcePt);
    }
}

namespace GrapeCity.QuaveRen.Viewer.Win.Printing
{
    /// <summary>
    /// Declares members to print pages.
    /// </summary>
    internal interface IDocumentPrintAdapter
    {
        /// <summary>
        /// Gets the <B>PageSettings</B> object used to print a page.
        /// </summary>
        Extensibility.Printing.Printer Printer { get; }

        /// <summary>
        /// Gets the <B>PrintOptions</B> object used to print pages.
        /// </summary>
        Extensibility.Printing.PrintOptions PrintOptions { get; }

        /// <summary>
        /// Gets the DocumentModel.
        /// </summary>
        GrapeCity.Viewer.Common.Model.DocumentModel DocumentModel { get; }
    }
}

namespace GrapeCity.QuaveRen.Viewer.Win.Rdf
{
    /// <summary>
    /// Declares members to provide text item information.
    /// </summary>
    internal interface ITextItemAdapter
    {
        /// <summary>
        /// Gets a value indicating whether a text's container is a hyperlink.
        /// </summary>
        bool IsHyperLink { get; }

        /// <summary>
        /// Gets the hyperlink.
        /// </summary>
        string Link { get; }

        /// <summary>
        /// Gets the text's container bounds.
        /// </summary>
        GrapeCity.Viewer.Common.Rect Bounds { get; }

        /// <summary>
        /// Gets the text.
        /// </summary>
        string Text { get; }
    }
}

namespace GrapeCity.QuaveRen.Viewer.Win.Rdlx
{
    /// <summary>
    /// Declares members that dispatch data source request from the server.
    /// </summary>
    internal interface IDataSourceEvents
    {
        /// <summary>
        /// Locate data source.
        /// </summary>
        event LocateDataSourceEventHandler LocateDataSource;

        /// <summary>
        /// Locate credentials.
        /// </summary>
        event LocateCredentialsEventHandler LocateCredentials;
    }
}

namespace GrapeCity.QuaveRen.Viewer.Win.Rendering
{
    /// <summary>
    /// Declares members to render graphics.
    /// </summary>
    internal interface IGraphicsRenderer
    {
        /// <summary>
        /// Render takes only the Graphics. Any clip region, transform or target area the renderer
        /// should honour can reach it only through that object.
        /// </summary>
        void Render(System.Drawing.Graphics graphics);
    }
}
namespace GrapeCity.Enterprise.Data.DataEngine
{
	/// <summary>
	/// Enumerates the types of values that can be stored in a Variant object.
	/// </summary>
	public enum VariantType
	{
		/// <summary>
		/// Represents a null reference.
		/// </summary>
		Null = 0,
		/// <summary>
		/// Represents a Boolean value.
		/// </summary>
		Bool = 1,
		/// <summary>
		/// Represents a signed integer value.
		/// </summary>
		Int32 = 2,
		/// <summary>
		/// Represents a 64-bit signed integer value.
		/// </summary>
		Int64 = 3,
		/// <summary>
		/// Represents a 64-bit unsigned integer value.
		/// </summary>
		UInt64 = 4,
		/// <summary>
		/// Represents a enum value.
		/// </summary>
		Enum = 5,
		/// <summary>
		/// Represents a single-precision floating point number.
		/// </summary>
		Float = 6,
		/// <summary>
		/// Represents a double-precision floating point number.
		/// </summary>
		Double = 7,
		/// <summary>
		/// Represents a 128-bit floating point number.
		/// </summary>
		Decimal = 8,
		/// <summary>
		/// Represents a period of time measured in days, hours, minutes and seconds.
		/// </summary>
		TimeSpan = 9,
		/// <summary>
		/// Represents a date and time value.
		/// </summary>
		Date = 10,
		/// <summary>
		/// Represents an <see cref="System.Object"/> value.
		/// </summary>
		Object = 11,
		/// <summary>
		/// Represents a string value.
		/// </summary>
		String = 12,
		/// <summary>
		/// Represents an array of values.
		/// </summary>
		Array = 13
	}
}
namespace GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation
{
	/// <summary>
	/// An abstract object that exists within a DataSet or report expression.
	/// </summary>
	public interface IDynamicObject
	{
		/// <summary>
		/// Gets the value of the named property.
		/// </summary>
		object GetValue(string name);

		/// <summary>
		/// Gets the results of the named method.
		/// </summary>
		object Invoke(string name, object[] args);
	}
}
namespace GrapeCity.Enterprise.Data.DataEngine.Expressions
{
	/// <summary>
	/// Represents the method that will handle the Pagination events.
	/// </summary>
	public delegate void ExpressionInfoCollectionEventHandler(object sender, ExpressionInfoCollectionEventArgs e);
	/// <summary>
	/// Specifies the level at which an expression is calculated.
	/// </summary>
	internal enum ExpressionLevel
	{
		/// <summary>
		/// The numbering starts at 1, so default(ExpressionLevel) is 0 and matches no named level.
		/// A field that was never assigned can be told apart from Constant by that.
		/// </summary>
		Constant = 1,
		RowLevel = 2,
		/// <summary>
		/// Pagination is 3, the highest value. RowLevel is 2 and Constant is 1, so 0 stays outside
		/// every named level.
		/// </summary>
		Pagination = 3
	}

	/// <summary>
	/// Specifies the type of object referenced in an expression list.
	/// </summary>
	public enum ExpressionReferenceType
	{
		/// <summary>
		/// Report Items
		/// </summary>
		ReportItems = 0,
		/// <summary>
		/// DataSet
		/// </summary>
		DataSet = 1,
		/// <summary>
		/// Data Source
		/// </summary>
		DataSource = 2,
		/// <summary>
		/// Fields
		/// </summary>
		Fields = 3,
		/// <summary>
		/// Parameters
		/// </summary>
		Parameters = 4
	}

	/// <summary>
	/// Specifies the data type of a variant object.
	/// </summary>
	public enum ExpressionResultType
	{
		/// <summary>
		/// Specifies that the expression result's data type is a <see cref="String"/>.
		/// </summary>
		String = 0,
		/// <summary>
		/// Specifies that the expression result's data type is a <see cref="Boolean"/>.
		/// </summary>
		Boolean = 1,
		/// <summary>
		/// Specifies that the expression result's data type is an <see cref="Int64"/>.
		/// </summary>
		Integer = 2,
		/// <summary>
		/// Specifies that the expression result's data type is a <see cref="DateTime"/>.
		/// </summary>
		DateTime = 3,
		/// <summary>
		/// Specifies that the expression result's data type is a <see cref="Double"/>.
		/// </summary>
		Float = 4,
		/// <summary>
		/// Specifies  that the expression result's data type is a <see cref="Byte"/> array.
		/// </summary>
		Binary = 5,
		/// <summary>
		/// Specifies that the expression result's data type was a <see cref="GrapeCity.Enterprise.Data.DataEngine.Expressions.Variant"/>.
		/// </summary>
		Variant = 6,
		/// <summary>
		/// Specified that the expression result's data type is an array.
		/// </summary>
		VariantArray = 7,
		/// <summary>
		/// Specified that the expression result's data type is error.
		/// </summary>
		Error = 8
	}
}

namespace GrapeCity.Enterprise.Data.DataEngine.Expressions.Parser
{
	/// <summary>
	/// Defines possible types of attributes that are supported by VB.NET
	/// </summary>
	[Flags()]
	internal enum AttributeTypes
	{
		/// <summary>
		/// The members are powers of two, so they can be combined as flags. For example, Regular |
		/// Assembly is 0x5 and Module | Assembly is 0x6.
		/// </summary>
		Regular = 0x1,
		Module = 0x2,
		/// <summary>
		/// A new attribute kind needs the next free bit (0x8), not 0x5. The value 0x5 would read as
		/// Regular | Assembly.
		/// </summary>
		Assembly = 0x4
	}

	/// <summary>
	/// Defines possible types of VB.NET code blocks that are supported by the parser.
	/// </summary>
	internal enum BlockType
	{
		/// <summary>
		/// The values run in sequence and are not distinct bits, although they are written in hex.
		/// While (0x3) equals Do | For (0x1 | 0x2), so combining members with bitwise operators
		/// gives a different member rather than a set.
		/// </summary>
		None = 0x0,
		Do = 0x1,
		For = 0x2,
		While = 0x3,
		Select = 0x4,
		If = 0x5,
		Try = 0x6,
		SyncLock = 0x7,
		With = 0x8,
		Sub = 0x9,
		Function = 0xa,
		Get = 0xb,
		Set = 0xc,
		Property = 0xd,
		Class = 0xe,
		/// <summary>
		/// Structure is 0xf (15) and Module is 0x10 (16). The hex step here is still a plain
		/// increment of one, not a new bit.
		/// </summary>
		Structure = 0xf,
		Module = 0x10,
		Interface = 0x11,
		Enum = 0x12,
		/// <summary>
		/// Namespace is 0x13, which is 19. A new block kind must take a number not already used,
		/// because the values are explicit rather than counted by the compiler.
		/// </summary>
		Namespace = 0x13
	}

	/// <summary>
	/// Me is 0, so a default or zero-filled InstanceType reads as Me. The per-member comments below
	/// describe how each instance kind looks up members.
	/// </summary>
	internal enum InstanceType
	{
		/// <summary>
		/// The existing inline comments name each instance kind. The numbers run 0 to 2 by explicit
		/// assignment.
		/// </summary>
		Me = 0x0, // The current class instance.
		MyClass = 0x1, // The current class (don't look at derived classes for a match).
		MyBase = 0x2 // The base class of the current class.
	}

	/// <summary>
	/// Defines the base of an integer value.
	/// </summary>
	internal enum IntegerBase
	{
		/// <summary>
		/// Decimal is 0, so an IntegerBase that was never assigned reads as Decimal. The values are
		/// sequential, not bits, and must not be combined.
		/// </summary>
		Decimal = 0x0,
		/// <summary>
		/// Octal is 1 and Hexadecimal is 2, so the enum number is not the radix itself.
		/// </summary>
		Octal = 0x1,
		Hexadecimal = 0x2
	}

	/// <summary>
	/// The values are explicit, so reordering the members does not change their numbers. A new
	/// member must be given its own unused number, here 12 or above.
	/// </summary>
	public enum IntrinsicType
	{
		/// <summary>
		/// Boolean is 0, so default(IntrinsicType) and any zero-filled field read as Boolean, not
		/// as an unset type.
		/// </summary>
		Boolean = 0,
		Byte = 1,
		Short = 2,
		Integer = 3,
		Long = 4,
		Decimal = 5,
		Single = 6,
		Double = 7,
		Date = 8,
		Char = 9,
		String = 10,
		/// <summary>
		/// Object is 11, the highest value. A range check of 0 to 11 covers every member as they
		/// now stand.
		/// </summary>
		Object = 11
	}

	/// <summary>
	/// Defines possible VB.NET type characters that determine types of identifiers.
	/// </summary>
	internal enum TypeCharacter
	{
		/// <summary>
		/// Only None has an explicit value. The rest are numbered by position: StringSymbol is 1,
		/// ShortChar is 4, SingleSymbol is 7, and DecimalChar is 12.
		/// </summary>
		None = 0, // No type character
		/// <summary>
		/// Inserting or reordering a member here shifts the number of every member after it. Any
		/// code that stores or compares the numbers would then see different values.
		/// </summary>
		StringSymbol,
		IntegerSymbol,
		LongSymbol,
		ShortChar,
		IntegerChar,
		/// <summary>
		/// IntegerChar is 5 and IntegerSymbol is 2. The Symbol and Char members of one type are
		/// separate values and are not derived from each other.
		/// </summary>
		LongChar,
		SingleSymbol,
		DoubleSymbol,
		DecimalSymbol,
		SingleChar,
		DoubleChar,
		/// <summary>
		/// DecimalChar is 12, the last value. A member added at the end takes 13 without moving the
		/// others.
		/// </summary>
		DecimalChar
	}
}
namespace GrapeCity.Viewer.Common.Model {
    /// <summary>
    /// Declares membrs that allow export document to stream.
    /// </summary>
    public interface IExportableDocument
    {
        /// <summary>
        /// Exports this and dispose.
        /// </summary>
        /// <param name="options">Export options.</param>
        /// <param name="stream">Stream to export to.</param>
        /// <returns>exported status.</returns>
        bool Export(ExportOptions options, Stream stream);
    }
}
