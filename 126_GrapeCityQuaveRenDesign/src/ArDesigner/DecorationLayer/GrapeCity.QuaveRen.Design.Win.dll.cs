using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.ComponentModel.Design;
using System.Windows.Forms;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.QuaveRen.Design.DdrDesigner;

using GrapeCity.QuaveRen.Design.ArDesigner.DecorationLayer;
using GrapeCity.QuaveRen.Design.ArDesigner.DesignerSurface;
using GrapeCity.QuaveRen.Design.ArDesigner.Designers;
using GrapeCity.QuaveRen.Design.ArDesigner.Dialogs;
using GrapeCity.QuaveRen.Design.ArDesigner.Editor;
using GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner;
using GrapeCity.QuaveRen.Design.ArDesigner.SmartDialog.Rectangle;
using GrapeCity.QuaveRen.Design.ArDesigner.SnapLines;
using GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems;
using GrapeCity.QuaveRen.Design.ArDesigner.Views;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.Controls.CsvDataSourceEditor.Core;
using GrapeCity.QuaveRen.Design.DataBindingWizard;
using GrapeCity.QuaveRen.Design.DataBindingWizard.ViewModels;
using GrapeCity.QuaveRen.Design.DataBindingWizard.ViewModels.Common;
using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.SnapLines;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.BandedList;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Common.SmartPanel.Base;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.ConnectionBuilders.Base;

namespace GrapeCity.QuaveRen.Design.ArDesigner.DecorationLayer
{
  // Summary:
  //     Denotes type of helper line.
  [Flags]
  internal enum LocationHelperType
  {
    /// <summary>
    /// Flags enum. Size is Height | Width (1 + 2 = 3). Sides is Left | Right | Top | Bottom (4 + 8
    /// + 16 + 32 = 60). Test single bits with HasFlag or a mask.
    /// </summary>
    None = 0,
    Height = 1,
    Width = 2,
    Size = 3,
    Left = 4,
    Right = 8,
    Top = 16,
    Bottom = 32,
    /// <summary>
    /// Sides does not include Height or Width. Sides | Size gives 63.
    /// </summary>
    Sides = 60,
  }

  internal interface IInvalidAreaContainer
  {
    // Summary:
    //	   Adds a rectangle to invalidate.
    // Parameters:
    //   rectangle:
    //	   A structure that represents a rectangular region.
    void AddRectangle(Rectangle rectangle);
  }
}
namespace GrapeCity.QuaveRen.Design.ArDesigner.Dialogs
{
  // Summary:
  //     Specify the portion of the Format Cells dialog to use.
  internal enum FormatCategory
  {
    // Summary:
    //     Displays the general format Cells dialog.
    General = 0,
    // Summary:
    //     Displays the Cells dialog for the number format.
    Number = 1,
    // Summary:
    //     Displays the Cells dialog for the currency format.
    Currency = 2,
    // Summary:
    //     Displays the Cells dialog for the date format.
    Date = 3,
    // Summary:
    //     Displays the Cells dialog for the time format.
    Time = 4,
    // Summary:
    //     Displays the Cells dialog for the percentage format.
    Percentage = 5,
    // Summary:
    //     Displays the Cells dialog for the custom format.
    Custom = 6,
  }

  // Summary:
  //     Specifies the formatting of a border line.
  internal enum FormatDialogBorderLineStyle
  {
    /// <summary>
    /// Undefined sits outside the 0..13 range of real styles, so it can stand for no single value,
    /// such as a mixed selection. It is not the same as None, which means no line.
    /// </summary>
    Undefined = -1,
    // Summary:
    //     No line.
    None = 0,
    // Summary:
    //     A single line.
    Solid = 1,
    // Summary:
    //     Dashed lines.
    Dash = 2,
    // Summary:
    //     Dotted lines.
    Dot = 3,
    // Summary:
    //     Alternating dashes and dots.
    DashDot = 4,
    // Summary:
    //     Alternating pairs of dashes and single dots.
    DashDotDot = 5,
    // Summary:
    //     A two-line line.
    Double = 6,
    // Summary:
    //     A wide single line.
    ThickSolid = 7,
    // Summary:
    //     A wide dashed line.
    ThickDash = 8,
    // Summary:
    //     A wide dotted line.
    ThickDot = 9,
    // Summary:
    //     A wide line with alternating dashes and dots.
    ThickDashDot = 10,
    // Summary:
    //     A wide line with alternating pairs of dashes and single dots.
    ThickDashDotDot = 11,
    // Summary:
    //     A wide two-line line.
    ThickDouble = 12,
    // Summary:
    //     A single line or border that is extra wide.
    ExtraThickSolid = 13,
  }
}
namespace GrapeCity.QuaveRen.Design.ArDesigner.Editor
{
  // Summary:
  //     Represents the interface to parse current code for report-bound script classes
  //     and/or report name spaces.
  internal interface IReportScriptParser
  {
    // Summary:
    //     Gets the names of report variables and any other bound named items.
    IEnumerable<string> ObjectNames { get; }

    // Summary:
    //     Adds named items from report to CodeDOM.
    //
    // Parameters:
    //   report:
    //     Section report object with bound named items (controls, dataset, parameters
    //     etc.).
    void RefreshReportObjects(SectionReport report);
  }

  // Summary:
  //     Specifies the supported CodeDOM languages.
  internal enum ScriptEditorLanguage
  {
    // Summary:
    //     C#.
    CSharp = 0,
    //
    // Summary:
    //     Visual Basic.
    VbNet = 1,
  }
}
namespace GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner
{
  // Summary:
  //     Represents a method that will handle the end of a band resize.
  internal delegate void BandSizeEndEventHandler(object sender, BandSizeEndEventArgs e);

  // Summary:
  //     Represents a method that will handle a corner hit.
  internal delegate void CornerHitEventHandler(object sender, EventArgs e);

  /// <summary>
  /// Zones returned by a hit test on the band and ruler area. Nothing (0) is the default value.
  /// </summary>
  internal enum HitArea
  {
    // Summary:
    //     No area.
    Nothing = 0,
    // Summary:
    //     The inside area.
    Inside = 1,
    // Summary:
    //     The resize area.
    Size = 2,
    // Summary:
    //     The button area.
    Button = 3,
    // Summary:
    //     The corner area.
    Corner = 4,
    // Summary:
    //     The margin indicator area.
    MarginIndicator = 5,
  }

  // Summary:
  //     Manages data provider extensions in Visual Studio IDE.
  [Guid("9BE60A20-D0F6-4119-9A80-8E3562E9AEE9")]
  public interface IRegisterDataProviderService
  {
    /// <summary>
    /// Public and COM-visible through the Guid, so the member order and signatures make up the
    /// interface identity that callers bind to.
    /// </summary>
    void AddExtension(object project, string name, string displayName, string type);
  }

  // Summary:
  //     Represents a method that will handle a margin change.
  internal delegate void MarginChangedEventHandler(object sender, MarginChangedEventArgs e);

  /// <summary>
  /// None (0) is the default and means no margin is involved.
  /// </summary>
  internal enum MarginType
  {
    // Summary:
    //     None of margins.
    None = 0,
    // Summary:
    //     The first margin.
    First = 1,
    // Summary:
    //     The second margin.
    Second = 2,
  }

  // Summary:
  //     Represents a method that will handle the start of a band resize.
  internal delegate void SizeBandEventHandler(object sender, SizeBandEventArgs e);

  // Summary:
  //     Specifies the measurement unit used for the report layout.
  internal enum Units
  {
    // Summary:
    //     Uses centimeters for the layout.
    Centimeters = 0,
    // Summary:
    //     Uses inches for the layout.
    Inches = 1,
    // Summary:
    //     Uses document units for the layout.
    Document = 2,
    // Summary:
    //     Uses pixels for the layout.
    Pixels = 3,
  }
}
namespace GrapeCity.QuaveRen.Design.ArDesigner.SmartDialog.Rectangle
{
  // Summary:
  //     Corner type.
  [Flags]
  internal enum CornerType
  {
    /// <summary>
    /// Flags enum. All is the four corners combined (1 + 2 + 4 + 8 = 15).
    /// </summary>
    None = 0,
    TopLeft = 1,
    TopRight = 2,
    BottomLeft = 4,
    BottomRight = 8,
    All = 15,
  }
}
namespace GrapeCity.QuaveRen.Design.ArDesigner.SnapLines
{
  /// <summary>
  /// Moving points come from the part being dragged, chosen by the hit points. Fixed points are the
  /// targets those points snap to.
  /// </summary>
  internal interface ISnapPointProvider
  {
    IEnumerable<SnapPoint> GetMovingPoints(HitTestPoints hitTestPoints);
    IEnumerable<SnapPoint> GetFixedPoints();
  }

  // Summary:
  //     Indicates the orientation of a snap line.
  [Flags]
  internal enum SnapDirection
  {
    // Summary:
    //     A horizontal orientation.
    Horizontal = 1,
    // Summary:
    //     A vertical orientation.
    Vertical = 2,
    // Summary:
    //     Both orientations.
    Both = 3,
  }

  // Summary:
  //     Represents the possible types of a snap line.
  internal enum SnapLineType
  {
    // Summary:
    //     A line between items is on the left border.
    BoundLeft = 0,
    // Summary:
    //     A line between items is on the right border.
    BoundRight = 1,
    // Summary:
    //     A line between items is on the top border.
    BoundTop = 2,
    // Summary:
    //     A line between items is on the bottom border.
    BoundBottom = 3,
    // Summary:
    //     A line between items relative to another control.
    Control = 4,
    // Summary:
    //     A line between items and top or bottom sections borders.
    SizeBorder = 5,
    // Summary:
    //     Baseline (for texts only).
    Baseline = 6,
    // Summary:
    //     A line connected to the section.
    __Section = 128,
    // Summary:
    //     A line is on the left section border.
    SectionLeft = 128,
    // Summary:
    //     A line is on the right section border.
    SectionRight = 129,
    // Summary:
    //     A line is on the top section border.
    SectionTop = 130,
    // Summary:
    //     A line is on the bottom section border.
    SectionBottom = 131,
  }
}
namespace GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems
{
  /// <summary>
  /// Declares its own ReportItem through IReportItem&lt;SectionReport&gt;, so the typed and untyped
  /// ReportItem members both exist and a caller may need a cast to choose one.
  /// </summary>
  internal interface IActiveReportItem : IReportItem<SectionReport>, IReportItem
  {
    float PrintWidth { get; }
    IList<ISectionItem> Sections { get; }
    void UpdateWidth(float newWidth);
  }

  /// <summary>
  /// Bounds are float values in report units. EffectiveBoundsWithinSection gives the bounds as
  /// limited to the owning section.
  /// </summary>
  internal interface IControlItem : IReportItem<ARControl>, IReportItem
  {
    RectangleF Bounds { get; }
    RectangleF EffectiveBoundsWithinSection { get; }
    ISectionItem Section { get; }

    /// <summary>
    /// UpdateBounds applies the delta to the part named by the hit points. AdjustNewBounds only
    /// computes the result and returns it.
    /// </summary>
    void UpdateBounds(HitTestPoints hitTestPoints, SizeF delta);
    RectangleF AdjustNewBounds(HitTestPoints hitTestPoints, SizeF delta);
    PointF GetMovingPoint(HitTestPoints hitTestPoints);
  }

  // Summary:
  //     Defines the properties, methods and events supported by an object for the
  //     functioning of the design surface.
  internal interface IControlItemView : ISnapPointProvider
  {
    /// <summary>
    /// Integer bounds for the view, unlike the float bounds of the item.
    /// </summary>
    Rectangle Bounds { get; }
    List<RectangleF> AdornmentBoundsCollection { get; }

    // Summary:
    //	   Renders the control.
    void Render(IRenderContext context);
    /// <summary>
    /// The flag separates the primary selected view from the others in a multiple selection.
    /// </summary>
    void RenderAdornments(IRenderContext context, bool isPrimary);

    // Summary:
    //	   Tests to see if a point intersects the control bounds.
    // Parameters:
    //	   p:
    //	   The point.
    // Returns:
    //	  Control HitTestPoints.
    HitTestPoints HitTest(Point p);

    // Summary:
    //	   Tests to see if a point intersects the any of control decorations (resize
    //	   handles, button etc).
    // Parameters:
    //	   p:
    //	   The point.
    // Returns:
    //	  Decoration HitTestPoints.
    HitTestPoints AdornmentHitTest(Point p);

    // Summary:
    //	   Gets the cursor appropriate to the specified HitTestPoints.
    // Parameters:
    //	   hitTestPoint:
    //	   The HitTestPoints.
    // Returns:
    //	  The cursor.
    Cursor GetCursor(HitTestPoints hitTestPoint);

    /// <summary>
    /// Two overloads: decorations between two points, or decorations for a drag of the given hit
    /// part by an offset.
    /// </summary>
    IEnumerable<DecorationItem> GetDecorations(PointF start, PointF end);
    IEnumerable<DecorationItem> GetDecorations(HitTestPoints hitTestPoints, SizeF offset, DecorationViewOptions options);

    IControlItem ControlItem { get; }
    SectionSurface Surface { get; }
  }

  // Summary:
  //	   Defines a container for the controls.
  internal interface IControlsContainerItem
  {
    // Summary:
    //	  Gets controls.
    IEnumerable<IControlItem> Controls { get; }
  }

  // Summary:
  //	   Defines a report item that can be rendered onto a designer surface.
  internal interface IDesignSurfaceItem
  {
    // Summary:
    //	   Draws the report item on the specified surface.
    // Parameters:
    //	   graphics:
    //	  The surface on which the item will be rendered.
    void Render(Graphics graphics);

    // Summary:
    //	   Gets or sets the rectangle that outlines the position and size of a report
    //	   item.
    // Returns:
    //	   The rectangle that outlines the position and size of the report item.
    Rectangle Bounds { get; set; }

    /// <summary>
    /// Behaviors is referenced by a namespace prefix that the usings above do not list, so it
    /// resolves relative to the enclosing namespaces.
    /// </summary>
    Behaviors.IBehavior Behavior { get; }
  }

  /// <summary>
  /// The line is defined by its two end points rather than by a bounding box.
  /// </summary>
  internal interface ILineControlItem
  {
    // Summary:
    //	  Gets the starting point.
    // Returns:
    //	  A structure that represents the starting point of the line.
    PointF StartPoint { get; }

    // Summary:
    //	  Gets the end point.
    // Returns:
    //	  A structure that represents the end point of the line.
    PointF EndPoint { get; }
  }

  /// <summary>
  /// The break is a single coordinate, not a rectangle.
  /// </summary>
  internal interface IPageBreakControlItem
  {
    // Summary:
    //	  Gets coordinates of the line.
    float Position { get; }
  }

  /// <summary>
  /// A wrapper around Graphics, which lets more render state be added later without changing the
  /// Render signatures.
  /// </summary>
  internal interface IRenderContext
  {
    // Summary:
    //	  Gets the Graphics object to render on.
    // Returns:
    //	  The Graphics object to render on.
    Graphics Graphics { get; }
  }

  /// <summary>
  /// Untyped access to the underlying report component. The generic form hides it with a typed
  /// ReportItem.
  /// </summary>
  internal interface IReportItem
  {
    IComponent ReportItem { get; }
  }

  // Summary:
  //	   Defines the properties, methods and events supported by an object for the
  //	   functioning of the design surface.
  // Type Parameters:
  //	   T:
  //	   The report item(see <see cref="T:GrapeCity.QuaveRen.SectionReportModel.ARControl" />,
  //	   <see cref="T:GrapeCity.QuaveRen.SectionReportModel.Section" /> etc.).
  internal interface IReportItem<T> : IReportItem where T : IComponent
  {
    // Summary:
    //	   Gets an item.
    T ReportItem { get; }
  }

  // Summary:
  //	   Represents the report section.
  internal interface ISectionItem : IControlsContainerItem, IReportItem<Section>, IReportItem
  {
    // Summary:
    //	   Gets height of the current section.
    float Height { get; }
    /// <summary>
    /// Section background color, used when the section is drawn.
    /// </summary>
    Color BackColor { get; }

    /// <summary>
    /// Link back to the report that owns this section.
    /// </summary>
    IActiveReportItem Report { get; }

    /// <summary>
    /// Inherited sections may come from a base report, so editing rules can differ for them.
    /// </summary>
    bool IsInherited { get; }
    /// <summary>
    /// Height is get-only, so a resize must go through UpdateHeight.
    /// </summary>
    void UpdateHeight(float newHeight);
  }

  // Summary:
  //	   Defines the properties, methods and events supported by an object for the
  //	   functioning of the design surface.
  internal interface ISectionItemView
  {
    /// <summary>
    /// Highlighting stays until RemoveHighlight is called or the next highlight replaces it.
    /// </summary>
    void HighlightControls(IEnumerable<IControlItem> controls);
    void RemoveHighlight();

    /// <summary>
    /// The views of the controls in this section, used for hit testing and snapping.
    /// </summary>
    IEnumerable<IControlItemView> ControlViews { get; }
  }
}
namespace GrapeCity.QuaveRen.Design.ArDesigner.Views
{
  // Summary:
  //     Specifies a part of the control to render when it overlaps the page or a columns
  //     boundaries.
  internal enum CrossControlViewPart
  {
    /// <summary>
    /// None (0) draws the whole control. The other values pick the slice on each side of a page or
    /// column break.
    /// </summary>
    None = 0,
    Top = 1,
    Middle = 2,
    Bottom = 3,
  }
}
namespace GrapeCity.QuaveRen.Design.Controls
{
  // Summary:
  //     Specifies the type of border for a TrackBar control.
  internal enum CustomTrackBarBorderStyle
  {
    // Summary:
    //     No border.
    None = 0,
    // Summary:
    //     Broken lines of two different lengths that alternate to create a design.
    Dashed = 1,
    // Summary:
    //     Broken lines of a single size that alternate with blank spaces to create a
    //     design.
    Dotted = 2,
    // Summary:
    //     An inset border.
    Inset = 3,
    // Summary:
    //     An outset border.
    Outset = 4,
    // Summary:
    //     A one-pixel single border.
    Solid = 5,
    /// <summary>
    /// Values from 6 up go beyond the ones given summaries above. They keep fixed numbers because
    /// stored values depend on them.
    /// </summary>
    Adjust = 6,
    Bump = 7,
    Etched = 8,
    Flat = 9,
    Raised = 10,
    RaisedInner = 11,
    RaisedOuter = 12,
    Sunken = 13,
    SunkenInner = 14,
    SunkenOuter = 15,
  }

  // Summary:
  //     Represents abstract toolbar renderer that can be inherited by specifid renderers.
  internal interface IToolbarExRenderer
  {
    // Summary:
    //     When overridden in a derived class, draws the background of the ToolbarEx.
    //
    // Parameters:
    //   e:
    //     A ToolbarExRenderArgs object.
    void RenderToolbarBackground(ToolbarExRenderArgs e);
    //
    // Summary:
    //     When overridden in a derived class, draws a toolbar button.
    //
    // Parameters:
    //   e:
    //     A ToolbarExItemRenderArgs object.
    void RenderToolbarButton(ToolbarExItemRenderArgs e);
    // Summary:
    //     When overridden in a derived class, draws a toolbar separator.
    //
    // Parameters:
    //   e:
    //     A ToolbarExItemRenderArgs object.
    void RenderSeparator(ToolbarExItemRenderArgs e);
    // Summary:
    //     Gets the space between the items of the ToolbarEx.
    //
    // Returns:
    //     The space between the items of the ToolbarEx.
    int ItemSpacing { get; }
  }

  // Summary:
  //     Specifies the direction items are stacked in.
  internal enum StackLayoutDirection
  {
    // Summary:
    //     Items are stacked vertically.
    Vertical = 0,
  }

  // Summary:
  //     Represents the method that handles a change of a float value.
  internal delegate void ValueChangedHandler(object sender, float value);
}
namespace GrapeCity.QuaveRen.Design.DataBindingWizard.ViewModels
{
  // Summary:
  //     Enumerates all supported message types for information purposes.
  internal enum InfoPanelMessageType
  {
    // Summary:
    //     The information panel is showing a success message.
    Success = 0,
    // Summary:
    //     The information panel is showing an error message.
    Error = 1,
  }

  // Summary:
  //     Sqlite connection properties.
  internal enum SqliteProperties
  {
    /// <summary>
    /// The only property listed, because the SQLite connection here needs only the data source.
    /// </summary>
    DataSource = 0,
  }

  // Summary:
  //     Web Api Connection Properties.
  internal enum WebApiProperties
  {
    // Summary:
    //     RequestBody.
    RequestBody = 0,
    // Summary:
    //     Url.
    Url = 1,
  }
}
namespace GrapeCity.QuaveRen.Design.DdrDesigner
{
  // Summary:
  //     The main report types.
  internal enum ReportType
  {
    //
    // Summary:
    //     CPL report type (read-only).
    Cpl = 0,
    //
    // Summary:
    //     Report type Master report (read/write).
    Master = 1,
    //
    // Summary:
    //     FPL report type (delayed write).
    Fpl = 2,
    //
    // Summary:
    //     CPL with page setup and multiple detail sections.
    CplMultiSection = 3,
    //
    // Summary:
    //     A CPL report with page setup, headers and footers and multiple detail sections
    //     within a column layout.
    CplDashboard = 4,
  }
  // Summary:
  //     Kind of string to retrieve.
  internal enum StringType
  {
    //
    // Summary:
    //     Button text.
    ButtonText = 0,
    //
    // Summary:
    //     Tooltip text.
    ToolTipText = 1,
    //
    // Summary:
    //     Menu text.
    MenuText = 2,
    //
    // Summary:
    //     Command name.
    CommandName = 3,
    //
    // Summary:
    //     Canonical names.
    CanonicalName = 4,
    //
    // Summary:
    //     Localized canonical names.
    LocCanonicalName = 5,
  }
}
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Actions
{
  // Summary:
  //     Specifies the type of the component task - smart tag, component type task or
  //     service type task.
  public enum ComponentActionsType
  {
    // Summary:
    //     All types of the component task are considered.
    All = 0,
    //
    // Summary:
    //     Only smart tag is considered.
    Component = 1,
    //
    // Summary:
    //     Only service tasks are considered.
    Service = 2,
  }

  // Summary:
  //     Specifies the alignment of textual data.
  internal enum ComponentAlignment
  {
    /// <summary>
    /// General (0) is the default and differs from Left, so no alignment is set explicitly.
    /// </summary>
    General = 0,
    Left = 1,
    Right = 2,
    Center = 3,
    Justify = 4,
  }

  // Summary:
  //     Specifies the vertical alignment of textual data.
  internal enum ComponentVerticalAlignment
  {
    /// <summary>
    /// Top (0) is the default.
    /// </summary>
    Top = 0,
    Middle = 1,
    Bottom = 2,
  }

  // Summary:
  //     Represents the method that will handle a change of the designer action lists.
  public delegate void DesignerActionListsChangedEventHandler(object sender, DesignerActionListsChangedEventArgs e);

  // Summary:
  //     Specifies the type of changes to the designer actions collection for the component.
  public enum DesignerActionListsChangedType
  {
    //
    // Summary:
    //     DesignerActionLists added to the collection for a component.
    ActionListsAdded = 0,
    //
    // Summary:
    //     DesignerActionLists removed from the collection for a component.
    ActionListsRemoved = 1,
  }
}
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Behavior
{
  // Summary:
  //     Represents the method that will handle the GlyphBehavior DragOver and DragDrop
  //     events.
  public delegate void BehaviorDragDropEventHandler(object sender, BehaviorDragDropEventArgs e);

  /// <summary>
  /// Public enum. Values are fixed because outside callers may depend on them.
  /// </summary>
  public enum FixedSizeGlyphBehavior
  {
    /// <summary>
    /// Only the height is adjusted. The width stays fixed.
    /// </summary>
    AdjustOnlyHeight = 0,
    AdjustWidthAndHeight = 1,
  }

  // Summary:
  //     Contains flags that represent the state of certain keys.
  [Flags]
  internal enum KeyState
  {
    /// <summary>
    /// Hex bit values. Shift, Control and Alt are separate bits, so combinations can be tested with
    /// HasFlag.
    /// </summary>
    None = 0x00000000,
    Shift = 0x00000004,
    Control = 0x00000008,
    Alt = 0x00000020,
  }

  // Summary:
  //     Defines a set of flags related to the size and move capabilities of a component.
  [Flags]
  internal enum SizeMoveCapabilities
  {
    /// <summary>
    /// CanSize = both size bits (1 + 2 = 3). CanMove = both move bits (4 + 8 = 12). Full capability
    /// is 15.
    /// </summary>
    None = 0,
    CanSizeVertically = 1,
    CanSizeHorizontally = 2,
    CanMoveHorizontally = 4,
    CanMoveVertically = 8,
    CanMove = 12,
    CanSize = 3,
  }
}
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.SnapLines
{
  // Summary:
  //	   Indicates the orientation of a snap line.
  [Flags]
  internal enum SnapDirection
  {
    // Summary:
    //	   A horizontal orientation.
    Horizontal = 1,
    // Summary:
    //	   A vertical orientation.
    Vertical = 2,
    // Summary:
    //	   Both orientations.
    Both = 3,
  }

  // Summary:
  //	   Flags that represent the possible types of a snap line.
  [Flags]
  internal enum SnapLineType
  {
    /// <summary>
    /// Unlike the other SnapLineType, this one is a bit set, so values can be combined. None (0)
    /// means no line type.
    /// </summary>
    None = 0,
    // Summary:
    //	   A line between items is on the left border.
    BoundLeft = 1,
    // Summary:
    //	   A line between items is on the right border.
    BoundRight = 2,
    // Summary:
    //	   A line between items is on the top border.
    BoundTop = 4,
    // Summary:
    //	   A line between items is on the bottom border.
    BoundBottom = 8,
    // Summary:
    //	   A line between items relative to another control.
    Control = 16,
    // Summary:
    //	   A line that is relative to a container.
    Container = 128,
  }
}
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
  // Summary:
  //     Contains possible values for the corner of a rectangle.
  [Flags]
  internal enum CornerType
  {
    /// <summary>
    /// Same values as the other CornerType, but a separate type, so converting between them needs a
    /// cast.
    /// </summary>
    None = 0,
    TopLeft = 1,
    TopRight = 2,
    BottomLeft = 4,
    BottomRight = 8,
    All = 15,
  }

  /// <summary>
  /// Each part is an expression, so it may be a constant or be evaluated at run time.
  /// </summary>
  internal interface IBackgroundImage
  {
    /// <summary>
    /// Source tells how Value is to be read, for example as an embedded or external image.
    /// </summary>
    PageReportModel.ImageSource Source { get; }
    //
    // Summary:
    //     Gets the value that will be rendered as a background image.
    ExpressionInfo Value { get; }
    //
    // Summary:
    //     Gets the MIME type.
    ExpressionInfo MIMEType { get; }
    //
    // Summary:
    //     Gets the background repeat:Repeat, RepeatX, RepeatY, NoRepeat.
    ExpressionInfo BackgroundRepeat { get; }
  }

  /// <summary>
  /// Default applies to any side whose own value is not set.
  /// </summary>
  internal interface IBorderColor
  {
    // Summary:
    //	   Gets the default color value.
    ExpressionInfo Default { get; }
    //
    // Summary:
    //	   Gets the left color value.
    ExpressionInfo Left { get; }
    //
    // Summary:
    //	   Gets the right color value.
    ExpressionInfo Right { get; }
    //
    // Summary:
    //	   Gets the top color value.
    ExpressionInfo Top { get; }
    //
    // Summary:
    //	   Gets the bottom color value.
    ExpressionInfo Bottom { get; }
  }

  /// <summary>
  /// Default applies to any side whose own style is not set.
  /// </summary>
  internal interface IBorderStyle
  {
    // Summary:
    //	   Gets the default style.
    ExpressionInfo Default { get; }
    //
    // Summary:
    //	   Gets the left style.
    ExpressionInfo Left { get; }
    //
    // Summary:
    //	   Gets the right style.
    ExpressionInfo Right { get; }
    //
    // Summary:
    //	   Gets the top style.
    ExpressionInfo Top { get; }
    //
    // Summary:
    //	   Gets the bottom style.
    ExpressionInfo Bottom { get; }
  }

  /// <summary>
  /// Default applies to any side whose own width is not set.
  /// </summary>
  internal interface IBorderWidth
  {
    // Summary:
    //	   Gets the default width.
    ExpressionInfo Default { get; }
    //
    // Summary:
    //	   Gets the left width.
    ExpressionInfo Left { get; }
    //
    // Summary:
    //	   Gets the right width.
    ExpressionInfo Right { get; }
    //
    // Summary:
    //	   Gets the top width.
    ExpressionInfo Top { get; }
    //
    // Summary:
    //	   Gets the bottom width.
    ExpressionInfo Bottom { get; }
  }

  /// <summary>
  /// SkipComponentChanged lets changes be made without raising the usual component-change
  /// notifications.
  /// </summary>
  internal interface IComponentInternal
  {
    ISite Site { get; set; }
    bool SkipComponentChanged { get; }
  }

  /// <summary>
  /// A designer collection with item ordering, creation and destruction. Prefix is the start used
  /// when naming new items.
  /// </summary>
  internal interface IDesignCollectionInternal : IBindingList, ICollection, IEnumerable, IList, IComponentInternal
  {
    /// <summary>
    /// Moves the item at the index one position. The caller must make sure the index is in range.
    /// </summary>
    void MoveDown(int index);
    void MoveUp(int index);
    /// <summary>
    /// Creates an item of one of the types in ItemTypes. Items made this way should be released
    /// with DestroyInstance.
    /// </summary>
    object CreateInstance(Type itemType);
    void DestroyInstance(object instance);
    Type[] ItemTypes { get; }
    /// <summary>
    /// Check this before removing an item. Some items may not be removable.
    /// </summary>
    bool CanRemove(object value);
    IEnumerable<object> Components { get; }
    string Prefix { get; }
  }

  /// <summary>
  /// Public configuration for custom item designers, report types and data source types.
  /// </summary>
  public interface IDesignConfiguration
  {
    GrapeCity.QuaveRen.Configuration.CustomDesignerConfigurationDictionary CustomItemDesigners { get; }
    GrapeCity.QuaveRen.ReportsCore.Configuration.ReportTypesConfiguration ReportTypesConfiguration { get; }
    GrapeCity.QuaveRen.ReportsCore.Configuration.DataSourceTypesConfiguration DataSourceTypesConfiguration { get; }
  }

  /// <summary>
  /// Field selector support. FieldSelectorEnabled can be false even when ShowFieldSelector is true.
  /// </summary>
  internal interface IFieldSelectorDesigner
  {
    bool ShowFieldSelector { get; set; }
    bool FieldSelectorEnabled { get; }
    IDataSourceSchemaCache DataSourceSchemaCacheService { get; }
    IDataObjectService DataObjectService { get; }
    PageReport GetReportDefinition();
    /// <summary>
    /// Filters the fields the selector offers. Only allowed fields should reach
    /// OnFieldSelectorSetValue.
    /// </summary>
    bool IsFieldTypeAllowed(DataSourceField field);
    void OnFieldSelectorSetValue(DataSourceField field, ExpressionInfo value);
  }

  /// <summary>
  /// Public. Update must be called after Filters changes so the owner sees the change.
  /// </summary>
  public interface IFiltersPropertyProvider
  {
    IComponent Owner { get; }
    PropertyDescriptor PropertyDescriptor { get; }
    IList<PageReportModel.Filter> Filters { get; }
    void Update();
  }

  /// <summary>
  /// Public. Gives the glyph and the current location for a designer whose size is fixed.
  /// </summary>
  public interface IFixedSizeDesigner
  {
    GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.FixedSizeGlyph FixedSizeGlyph { get; }
    //
    // Summary:
    //     Gets current location.
    Design.DdrDesigner.Tools.DesignPoint CurrentLocation { get; }
  }

  /// <summary>
  /// All font parts are expressions that are evaluated later.
  /// </summary>
  internal interface IFont
  {
    ExpressionInfo FontStyle { get; }
    ExpressionInfo FontFamily { get; }
    ExpressionInfo FontSize { get; }
    ExpressionInfo FontWeight { get; }
  }

  /// <summary>
  /// The nullable flag has three states, and null means no change is known yet.
  /// </summary>
  internal interface IFontStyleDesigner
  {
    bool? FontStyleChanged { get; set; }
    bool FontStyleResult { get; set; }
  }

  /// <summary>
  /// The ColorMatrix overload lets the glyph be drawn with a color transform, such as a disabled
  /// look.
  /// </summary>
  internal interface IImageGlyph
  {
    // Summary:
    //	   Paints the glyph using the specified event arguments.
    // Parameters:
    //	   pe:
    //	   A PaintEventArgs object.
    void Paint(PaintEventArgs pe);
    // Summary:
    //	   Paints the glyph using the specified event arguments and color matrix.
    // Parameters:
    //	   pe:
    //	   A PaintEventArgs object.
    //	   colorMatrix:
    //	   Specifies the ColorMatrix object to use for transformation.
    void Paint(PaintEventArgs pe, ColorMatrix colorMatrix);
  }

  /// <summary>
  /// The MIME type and value are read according to the given image source.
  /// </summary>
  internal interface IImageLocator
  {
    DesignImage GetImage(PageReportModel.ImageSource imageSource, string mimeType, object value);
  }

  /// <summary>
  /// The action triggered when the item is used in an interactive report.
  /// </summary>
  internal interface IInteractiveReportItem
  {
    PageReportModel.Action Action { get; set; }
  }

  /// <summary>
  /// Restates Site, which both IComponent and IComponentInternal declare, so the two declarations
  /// can be implemented as one.
  /// </summary>
  internal interface IItemDesigner<TComponent> : IComponent, IDisposable, IComponentInternal
  {
    ISite Site { get; set; }
    // Summary:
    //	   Gets the designed component.
    TComponent Component { get; }
  }

  /// <summary>
  /// Maps a property descriptor to its own style property name and to its parent property name.
  /// </summary>
  internal interface IMappedStyleDesigner
  {
    string GetParentPropertyName(PropertyDescriptor propertyName);
    string GetPropertyName(PropertyDescriptor prop);
  }

  /// <summary>
  /// Margins in design units, with get and set.
  /// </summary>
  internal interface IMarginsDesigner
  {
    GrapeCity.QuaveRen.Design.DdrDesigner.Tools.DesignMargins Margins { get; set; }
  }

  /// <summary>
  /// Each method makes its change and raises change notifications. The plain IList members may not.
  /// </summary>
  internal interface INotifyingCollection
  {
    /// <summary>
    /// Clears the items and raises notifications.
    /// </summary>
    void ClearWithNotify();
    void AddWithNotify(object item);
    void RemoveWithNotify(object item);
    /// <summary>
    /// Replaces the whole content in one call rather than item by item.
    /// </summary>
    void ReplaceAllWithNotify(IEnumerable items);
  }

  /// <summary>
  /// Each side is an expression and is given in points.
  /// </summary>
  internal interface IPadding
  {
    // Summary:
    //	   Gets the left padding, expressed in points.
    ExpressionInfo Left { get; }
    //
    // Summary:
    //	   Gets the right padding, expressed in points.
    ExpressionInfo Right { get; }
    //
    // Summary:
    //	   Gets the top padding, expressed in points.
    ExpressionInfo Top { get; }
    //
    // Summary:
    //	   Gets the bottom padding, expressed in points.
    ExpressionInfo Bottom { get; }
  }

  /// <summary>
  /// Returns the designer for a report component.
  /// </summary>
  internal interface IReportDesignerFactory
  {
    /// <summary>
    /// The designer is looked up from the component.
    /// </summary>
    ReportComponentDesigner GetDesigner(PageReportModel.IReportComponent reportItem);
  }

  // Summary:
  //	   This interface should be only implemented by composite report components.
  public interface IReportItemChild : IComponent, IDisposable
  {
    // Summary:
    //	   Gets parent report item.
    PageReportModel.ReportItem Parent { get; }
  }

  /// <summary>
  /// Public. A designer for a container whose children are report items. Each Add overload returns
  /// differently: a bool for an existing item, the new item for a type.
  /// </summary>
  public interface IReportItemCompositeDesigner : IDesigner, IDisposable
  {
    // Summary:
    //	   Adds report item to the table cell, or to the table cell list.
    // Parameters:
    //	   reportItem:
    //	   Report item to retrieve designer from.
    //	   location:
    //	   Point to place the item.
    bool Add(PageReportModel.ReportItem reportItem, Design.DdrDesigner.Tools.DesignPoint location);
    /// <summary>
    /// Creates an item of the given type and adds it at a location chosen by the designer.
    /// </summary>
    PageReportModel.ReportItem Add(Type reportItemType);
    PageReportModel.ReportItem Add(Type reportItemType, Design.DdrDesigner.Tools.DesignPoint location, Design.DdrDesigner.Tools.DesignSize size);
    // Summary:
    //	   Removes report item from the table cell, or from the table cell list.
    // Parameters:
    //	   item:
    //	   A report item to remove.
    bool Delete(PageReportModel.ReportItem item);
    // Summary:
    //	   Indicates if the report item designer exists in the designers collection.
    // Parameters:
    //	   itemDesigner:
    //	   A report item designer to check.
    bool Contains(ReportItemDesigner itemDesigner);
    //
    // Summary:
    //	   Indicates if report item designer can accept provided data object.
    // Parameters:
    //	   data:
    //	   IDataObject instance.
    CompositionCapabilities CanAccept(Point point, object data);
    /// <summary>
    /// The overload without a point asks without a drop location.
    /// </summary>
    CompositionCapabilities CanAccept(object data);
    /// <summary>
    /// The move flag tells whether items are moved or copied. The offset shifts their positions.
    /// </summary>
    bool TransferItems(PageReportModel.ReportItemCollection reportItems, Point offset, bool move);
    /// <summary>
    /// Checks the bounds and corrects them after a change.
    /// </summary>
    void ValidateBounds();
    /// <summary>
    /// Sets the location and size of the container in design units.
    /// </summary>
    void SetBounds(Design.DdrDesigner.Tools.DesignPoint location, Design.DdrDesigner.Tools.DesignSize size);
    /// <summary>
    /// Called when a child's bounds change, so the container can react.
    /// </summary>
    void NotifyChildBoundsUpdate(PageReportModel.ReportItem childItem, Design.DdrDesigner.Tools.DesignPoint location, Design.DdrDesigner.Tools.DesignSize size);
    /// <summary>
    /// Both position methods also return the container offset through an out parameter. The
    /// position is given relative to the designer or to the component.
    /// </summary>
    Point GetDesignerPosition(PageReportModel.ReportItem item, out Point containerOffset);
    Point GetComponentPosition(PageReportModel.ReportItem item, out Point containerOffset);
    /// <summary>
    /// The flags choose whether the location, the size, or both are recomputed.
    /// </summary>
    void RePositionInContainer(PageReportModel.ReportItem item, bool updateLocation, bool updateSize);
    // Summary:
    //	   Replaces item report instance with another one.
    // Parameters:
    //	   oldInstance:
    //	   Instance of a report item to be replaced.
    //	   newInstance:
    //	   Instance of a new report item.
    void ReplaceItem(PageReportModel.ReportItem oldInstance, PageReportModel.ReportItem newInstance);
  }

  // Summary:
  //	   This interface should be only implemented by composite report components.
  internal interface IReportItemContainerDesigner : IReportItemCompositeDesigner, IDesigner, IDisposable
  {
    /// <summary>
    /// The child designers inside this container.
    /// </summary>
    ReportItemDesignerCollection Designers { get; }
  }

  // Parameter Editor types.
  internal enum NonQueriedValuesEditorMode
  {
    /// <summary>
    /// Selects whether the editor edits the valid values list or the default value.
    /// </summary>
    ValidValues = 0,
    DefaultValue = 1,
  }

  internal enum ReportParameterDesignDataType
  {
    /// <summary>
    /// Types a report parameter can have at design time.
    /// </summary>
    Boolean = 0,
    Date = 1,
    DateTime = 2,
    Integer = 3,
    Float = 4,
    String = 5,
  }
}
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.BandedList
{
  // Summary:
  //	   Specifies the band type.
  internal enum BandType
  {
    // Summary:
    //	   The HeaderBand.
    HeaderBand = 0,
    // Summary:
    //	   The FooterBand.
    FooterBand = 1,
  }
}
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode
{
  // Summary:
  //	   Shows a type of composite barcode.
  public enum CompositeType
  {
    /// <summary>
    /// None (0) means no composite part.
    /// </summary>
    None = 0,
    //
    // Summary:
    //	   CCA type of composite barcode (PDF417).
    CCA = 1,
    //
    // Summary:
    //	   CCB type of composite barcode (PDF417).
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    CCB = 2,
  }

  // Summary:
  //	   Error levels for QR and Aztec barcode
  public enum ErrorLevel
  {
    /// <summary>
    /// Enum values do not follow the level order: M = 0, L = 1, H = 2, Q = 3. Order by severity
    /// explicitly and never by the numbers.
    /// </summary>
    L = 1,
    M = 0,
    Q = 3,
    H = 2,
  }

  // Summary:
  //	   Error levels for MicroQR barcode type.
  public enum MicroQRErrorLevel
  {
    /// <summary>
    /// None is -1, outside the level range. The values of L, M and Q match ErrorLevel, so casting
    /// between the two works for those levels only.
    /// </summary>
    None = -1,
    L = 1,
    M = 0,
    Q = 3,
  }

  // Summary:
  //	   Contains possible values for MicroQR barcode type mask.
  public enum MicroQRMask
  {
    /// <summary>
    /// Auto is -1. The four real masks use 0..3.
    /// </summary>
    Auto = -1,
    Mask00 = 0,
    Mask01 = 1,
    Mask10 = 2,
    Mask11 = 3,
  }

  // Summary:
  //	   Contains possible values for MicroQR barcode type versions.
  public enum MicroQRVersion
  {
    // Summary:
    //	   Automatic version selection.
    Auto = -1,
    // Summary:
    //	   Version 1.
    M1 = 1,
    // Summary:
    //	   Version 2.
    M2 = 2,
    // Summary:
    //	   Version 3.
    M3 = 3,
    // Summary:
    //	   Version 4.
    M4 = 4,
  }

  // Summary:
  //	   Contains possible values for a PDF417 Symbol compaction mode.
  public enum SymbolCompactionMode
  {
    // Summary:
    //	   Automatic identification of pdf417 compaction mode.
    Auto = 0,
    // Summary:
    //	   Text compaction mode.
    TextCompactionMode = 1,
    // Summary:
    //	   Numeric compaction mode.
    NumericCompactionMode = 2,
    // Summary:
    //	   Byte compaction mode.
    ByteCompactionMode = 3,
  }

  // Summary:
  //	   Contains possible values for a PDF417 Symbol version.
  public enum SymbolVersion
  {
    // Summary:
    //	   Column prior auto version.
    ColumnPriorAuto = 0,
    // Summary:
    //	   Row prior auto version.
    RowPriorAuto = 1,
    // Summary:
    //	   Version 1.x11.
    Version1X11 = 2,
    // Summary:
    //	   Version 1.x14.
    Version1X14 = 3,
    // Summary:
    //	   Version 1.x17.
    Version1X17 = 4,
    // Summary:
    //	   Version 1.x20.
    Version1X20 = 5,
    // Summary:
    //	   Version 1.x24.
    Version1X24 = 6,
    // Summary:
    //	   Version 1.x28.
    Version1X28 = 7,
    // Summary:
    //	   Version 2.x8.
    Version2X8 = 8,
    // Summary:
    //	   Version 2.x11.
    Version2X11 = 9,
    // Summary:
    //	   Version 2.x14.
    Version2X14 = 10,
    // Summary:
    //	   Version 2.x17.
    Version2X17 = 11,
    // Summary:
    //	   Version 2.x20.
    Version2X20 = 12,
    // Summary:
    //	   Version 2.x23.
    Version2X23 = 13,
    // Summary:
    //	   Version 2.x26.
    Version2X26 = 14,
    // Summary:
    //	   Version 3.x6.
    Version3X6 = 15,
    // Summary:
    //	   Version 3.x8.
    Version3X8 = 16,
    // Summary:
    //	   Version 3.x10.
    Version3X10 = 17,
    // Summary:
    //	   Version 3.x12.
    Version3X12 = 18,
    // Summary:
    //	   Version 3.x15.
    Version3X15 = 19,
    // Summary:
    //	   Version 3.x20.
    Version3X20 = 20,
    // Summary:
    //	   Version 3.x26.
    Version3X26 = 21,
    // Summary:
    //	   Version 3.x32.
    Version3X32 = 22,
    // Summary:
    //	   Version 3.x38.
    Version3X38 = 23,
    // Summary:
    //	   Version 3.x44.
    Version3X44 = 24,
    // Summary:
    //	   Version 4.x4.
    Version4X4 = 25,
    // Summary:
    //	   Version 4.x6.
    Version4X6 = 26,
    // Summary:
    //	   Version 4.x8.
    Version4X8 = 27,
    // Summary:
    //	   Version 4.x10.
    Version4X10 = 28,
    // Summary:
    //	   Version 4.x12.
    Version4X12 = 29,
    // Summary:
    //	   Version 4.x15.
    Version4X15 = 30,
    // Summary:
    //	   Version 4.x20.
    Version4X20 = 31,
    // Summary:
    //	   Version 4.x26.
    Version4X26 = 32,
    // Summary:
    //	   Version 4.x32.
    Version4X32 = 33,
    // Summary:
    //	   Version 4.x38.
    Version4X38 = 34,
    // Summary:
    //	   Version 4.x44.
    Version4X44 = 35,
  }
}
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel
{
  /// <summary>
  /// X (0) or Y (1) axis, used as the target.
  /// </summary>
  internal enum TargetAxis
  {
    X = 0,
    Y = 1,
  }
}
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel
{
  // Summary:
  //	   Constant class to put values inside.
  internal static class DataSourceSmartPanelConstants
  {
    /// <summary>
    /// Character used to hide password input.
    /// </summary>
    public const char PasswordChar = '*';
    /// <summary>
    /// Value of the Integrated Security key for Windows authentication.
    /// </summary>
    public const string IntegrateSecuritySSPI = "SSPI";
    public const string FalseConst = "False";
    public const string TrueConst = "True";
  }

  // Internal modes
  internal enum DataSourceSmartPanelMode
  {
    // Edit DataSource connection
    DataSource = 1,
    // Edit SharedDataSource connection
    SharedDataSource = 2,
  }

  // Summary:
  //	   Specifies the security options used by the dialogs in this wizard.
  internal enum LogonSecurityOption
  {
    // Summary:
    //	   Connect with integrated security.
    IntegratedSecurity = 1,
    // Summary:
    //	   Connect with a user name and a password.
    UserNameAndPassword = 2,
  }

  // Summary:
  //	   The data provider type.
  internal enum SmartPanelProviderType
  {
    // Summary:
    //	   Microsoft SQL Server Native Client.
    SqlClient,
    /// <summary>
    /// No summary given. The member order sets the implicit values, so keep the order.
    /// </summary>
    Sqlite,
    // Summary:
    //	   Microsoft ACE 12.
    OleDb,
    // Summary:
    //	   Oracle.
    Oracle,
    // Summary:
    //	   PostgreSQL.
    PostgreSql,
    // Summary:
    //	   MySQL.
    MySql,
    // Summary:
    //	   Microsoft AS 13.
    AnalysisServices,
    // Summary:
    //	   Csv.
    Csv,
    // Summary:
    //	   Xml.
    Xml,
    // Summary:
    //	   Json.
    Json,
    // Summary:
    //	   Odbc.
    Odbc,
    // Summary:
    //	   Microsoft Excel 12.
    Excel,
    // Summary:
    //	   Other.
    Other,
  }
}
