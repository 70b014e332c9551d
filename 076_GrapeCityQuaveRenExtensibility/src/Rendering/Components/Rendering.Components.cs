using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;
using GrapeCity.QuaveRen.Extensibility.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Drawing;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
  /// <summary>
  /// Defines anti-aliasing modes.
  /// </summary>
  public enum AntiAliasing
  {
    /// <summary>
    /// QuaveRen Smoothing mode - antialiasing for correct page output, smoothing for thin lines drawing, 
    /// and normally anti-aliased text output (character alignment is disabled).
    /// Similar to AntiAlias.Text.
    /// </summary>
    All,
    /// <summary>
    /// QuaveRen Smoothing mode - antialiasing for correct page output, smoothing for thin lines drawing, 
    /// and aliased text output (character alignment is enabled).
    /// Similar to AntiAlias.None.
    /// </summary>
    None,
    /// <summary>
    /// QuaveRen Smoothing mode - antialiasing for correct page output and text, 
    /// except small lines and images without interpolation.
    /// Similar to AntiAlias.Graphics.
    /// </summary>
    Text,
    /// <summary>
    /// QuaveRen Smoothing mode - antialiasing for correct page output, smoothing for small lines and 
    /// for images with interpolation, and aliased text output with character alignment enabled.
    /// Similar to AntiAlias.All.
    /// </summary>
    Graphics
  }

  /// <summary>
  /// A constant indicating the type of change in an ReportItem on some user action like a click.
  /// </summary>
  public enum ChangeType
  {
    /// <summary>
    /// The processor indicates there are no changes to some data. 
    /// If the processor cannot determine the type of modification occurred, it should return this constant.
    /// </summary>
    None = 0,

    /// <summary>
    /// The processor indicates some data element(s) of a report item has been modified purely 
    /// for display purposes and there is no need to requery any data sources. 
    /// This type of modification can only effect the display attributes of report item styles. 
    /// Report layout should not be affected.
    /// </summary>
    Repaint,

    /// <summary>
    /// The processor indicates some data element(s) of a report item has been modified and
    /// it requires to recalculate the report layout. 
    /// This type of modification can effect the display attributes as well as the layout configurations like width, height etc. 
    /// However, there is no need to requery any data sources.
    /// </summary>
    Relayout,

    /// <summary>
    /// The processor indicates the modification of some data element(s) of a report item 
    /// requires some sort of data re-processing. 
    /// This may result recalculation and restructuring of report layout. 
    /// However, this modification does not require any requery in data sources.
    /// </summary>
    Reprocess,

    /// <summary>
    /// The processor indicates the modification of some data element(s) of a report item 
    /// requires a new action performed, such as reload report. 
    /// </summary>
    Action
  }

  /// <summary>
  /// Space-delimited characteristic strings. Multiple keywords may be specified.
  /// </summary>
  [Flags]
  public enum Characteristics
  {
    /// <summary>
    /// None.
    /// </summary>
    None = 0,

    /// <summary>
    /// EvaluateAt keyword tells the report processor that it must evaluate 
    /// the contents of the report item at some point other than down the normal report processing path. 
    /// This attribute is required for text boxes that contain an included script or perform page numbering. 
    /// The value of this attribute specifies when the contents of the text box must 
    /// be evaluated — source time or target time. 
    /// </summary>
    HasDelayedContent = 1,

    /// <summary>
    /// This attribute indicates that the value of the text box is using an aggregate function such as Sum.
    /// Presence of this keyword affects the order in which an interactive processor must evaluate 
    /// the items in the report description to take the action (Drilldown, DrillthroughLink etc.) successfully. 
    /// A report item whose target (the destination of the hyperlink) is configured with cumulative value is 
    /// also considered as cumulative. For such items, this attribute is true.
    /// </summary>
    IsCumulative = 2,

    /// <summary>
    /// This attribute specifies that the visibility of this report item depends on some other items or events. 
    /// A report item whose visibility is determined by the toggling of some other item is 
    /// considered as delayed visible. In this case, this attribute is true. 
    /// </summary>
    HasDelayedVisibility = 4
  }

  /// <summary>
  /// Defines possible data element output option modes.
  /// </summary>
  public enum DataElementOutput
  {
    /// <summary>
    /// The item is output normally in this setting. 
    /// This is the default setting except for XML data regions.
    /// </summary>
    Output,

    /// <summary>
    /// The item is never output in this setting. 
    /// Use this setting when you want to specify a data element 
    /// only for use in some other computation or use XmlPlainText to prevent XML escaping.
    /// </summary>
    NoOutput,

    /// <summary>
    /// Applicable to report items with child report items (e.g. Section or DataRegion).
    /// The item is only used as a data field and is output only as a means to expose 
    /// its own fields to its children. This is the default setting for XML data regions.
    /// </summary>
    ContentsOnly
  }

/// <summary>
/// Defines possible data element styling modes.
/// </summary>
  public enum DataElementStyle
  {
    /// <summary>
    /// Output data elements as XML attributes. 
    /// The value of DataElementOutput property is never used with this value.
    /// This is the default value.
    /// </summary>
    AttributeNormal,

    /// <summary>
    /// Output data elements as XML Elements.
    /// The value of DataElementOutput property is used to determine output.
    /// </summary>
    ElementNormal
  }

  /// <summary>
  /// Defines type of actions.
  /// </summary>
  public enum ActionType
  {
    /// <summary>
    /// No Action Type specified.
    /// </summary>
    None = 0,

    /// <summary>
    /// Hyperlink Action.
    /// </summary>
    HyperLink = 1,

    /// <summary>
    /// Drilldown Action.
    /// </summary>
    DrillThrough = 2,

    /// <summary>
    /// Document Map Action.
    /// </summary>
    BookmarkLink = 3
  }

  /// <summary>
  /// Action definitions, such as hyperlink, drillthrough and bookmarklinks.
  /// </summary>
  public interface IAction
  {
    /// <summary>
    /// Returns the bookmark link.
    /// </summary>
    string BookmarkLink { get; }

    /// <summary>
    /// Returns the hyperlink.
    /// </summary>
    string HyperLink { get; }

    /// <summary>
    /// Returns the Drillthrough information.
    /// </summary>
    IDrillthrough Drillthrough { get; }

    /// <summary>
    /// Returns the type of the action.
    /// </summary>
    ActionType ActionType { get; }
  }

  /// <summary>
  /// Defines an interface of a quick access instance of a report part, that represents either a collection of other report items or a single report item.
  /// </summary>
  public interface IBand : IReportItem, IReportItemContainer
  {
    /// <summary>
    /// Gets a value indicating whether the band stretches vertically to fit the data it contains.
    /// </summary>
    bool CanGrow { get; }

    /// <summary>
    /// Gets a value indicating whether the band's height shrinks to fit its content when a data report is run.
    /// </summary>
    bool CanShrink { get; }

    /// <summary>
    /// Gets a value indicating whether the all page regions will output together.
    /// </summary>
    bool KeepTogether { get; }

    /// <summary>
    /// Gets a value indicating whether band contains a pagebreak-at-start setting.
    /// </summary>
    bool PageBreakAtStart { get; }

    /// <summary>
    /// Gets a value indicating whether band contains a pagebreak-at-end setting.
    /// </summary>
    bool PageBreakAtEnd { get; }
  }

  /// <summary>
  /// Defines an interface of a quick access instance of a banded list.
  /// </summary>
  public interface IBandedList : IOverflowItem, ISectionRegion, IPageRegion, IFixedSizeItem
  {
    /// <summary>
    /// Gets an IHeaderBand object.
    /// </summary>
    IHeaderBand Header { get; }

    /// <summary>
    /// Gets an IFooterBand object.
    /// </summary>
    IFooterBand Footer { get; }

    /// <summary>
    /// Gets a value indicating whether atleast one detail band will be printed with first group.
    /// </summary>
    bool PreventOrphanedHeader { get; }

    /// <summary>
    /// Gets a value indicating whether atleast one detail band will be printed with last group.
    /// </summary>
    bool PreventOrphanedFooter { get; }

    /// <summary>
    /// Gets groups IItemCollection.
    /// </summary>
    IItemCollection<Rendering.Components.BandedList.IBandedListGroup> Groups { get; }

    /// <summary>
    /// Gets details as IItemCollection.
    /// </summary>
    IItemCollection<IBand> Details { get; }

    /// <summary>
    /// Gets a value indicating whether the banded list report item consumes its parent whitespace or not.
    /// </summary>
    bool ConsumeWhiteSpace { get; }
  }

  /// <summary>
  /// An interface of a quick access instance of a report body.
  /// </summary>
  public interface IBody : IReportItemContainer
  {
    /// <summary>
    /// Gets <see cref="Length"/> of the report body.
    /// </summary>
    Length Height { get; }

    /// <summary>
    /// Gets the number of report columns.
    /// </summary>
    int Columns { get; }

    /// <summary>
    /// Gets <see cref="Length"/> of the column spacing between the columns.
    /// </summary>
    Length ColumnSpacing { get; }

    /// <summary>
    /// Gets <see cref="IStyle" />.
    /// </summary>
    IStyle Style { get; }
  }

  /// <summary>
  /// An interface of a quick access instance of a checkbox.
  /// </summary>
  public interface ICheckBox : ITextItem
  {
    /// <summary>
    /// Gets a value indicating whether the checkbox is checked.
    /// </summary>
    bool Checked { get; }

    /// <summary>
    /// Gets <see cref="ContentAlignment"/> of a focus box within the CheckBox.
    /// </summary>
    ContentAlignment CheckAlignment { get; }
  }

  /// <summary>
  /// An interface of a quick access instance of a content placeholder.
  /// </summary>
  public interface IContentPlaceHolder : IReportItemContainer, IReportItem
  {
    /// <summary>
    /// Gets a value indicating whether the placeholder's parent reportitem's empty area after the layout can grow to consume.
    /// </summary>
    bool ConsumeWhiteSpace { get; }
  }

  /// <summary>
  /// An interface of a quick access instance of a custom report item.
  /// </summary>
  public interface ICustomReportItem : IReportItem
  {
    /// <summary>
    /// Gets <see cref="IReportItem" /> used during rendering.
    /// </summary>
    /// <remarks>
    /// Might return null in CRI offline mode too, if the imageName from AR-supplied data points to a bitmap in
    /// the resource container of the source package.
    /// </remarks>
    IReportItem RenderItem { get; }

    /// <summary>
    /// Gets <see cref="IReportItem" /> for rendering, depends on dpi.
    /// </summary>
    /// <param name="dpiX">Horizontal dots per inch to use for the RenderItem.</param>
    /// <param name="dpiY">Vertical dots per inch to use for the RenderItem.</param>
    /// <returns>
    /// The RenderItem or null if there is no data for the given image name and the image name
    /// is not found in the custom resources storage, and null should be treated as empty Area.
    /// </returns>
    IReportItem GetRenderItem(float dpiX, float dpiY);

    /// <summary>
    /// Gets CustomData items added through Insert items dialog.
    /// </summary>
    CustomData CustomData { get; }

    /// <summary>
    /// Gets data element value assigned to the given custom report item.
    /// </summary>
    string DataElementValue { get; }

    /// <summary>
    /// Gets the Type.
    /// </summary>
    string Type { get; }

    /// <summary>
    /// Gets the enumerable set of key-value pairs for custom property names and values.
    /// </summary>
    /// <remarks>
    /// Property values may contain null.
    /// If the ReportItem is not relayouted onto the ILayoutPages
    /// then the method returns null.
    /// </remarks>
    IEnumerable<KeyValuePair<string, object>> CustomProperties { get; }
  }

  /// <summary>
  /// Allows using images with the item from clients' code.
  /// </summary>
  public interface ICustomReportItemWithImages
  {
    /// <summary>
    /// Referenced images.
    /// </summary>
    IEnumerable<KeyValuePair<string, byte[]>> ReferencedImages { get; }

	  /// <summary>
	  /// Referenced images.
	  /// </summary>
	  void SetReferencedImages(IEnumerable<KeyValuePair<string, byte[]>> referencedImages);
  }

  /// <summary>
  /// An interface of a quick access instance of a report part, 
  /// that represents a collection of other report items whose appearance repeats for every data record contained within the data set.
  /// </summary>
  public interface IDataRegion : IOverflowItem, ISectionRegion, IPageRegion
  {
    /// <summary>
    /// Gets the name of the data set bound to this part of the report.
    /// </summary>
    string DataSetName { get; }

    /// <summary>
    /// Gets the text that is displayed when the data set bound to this list does not contain any rows.
    /// </summary>
    string NoRowsMessage { get; }

    /// <summary>
    /// Gets a value indicating whether our data region's data set is empty.
    /// </summary>
    bool NoRows { get; }

    /// <summary>
    /// Gets the text box to display when the data set bound to this list does not contain any rows.
    /// </summary>
    ITextBox NoRowsTextBox { get; }
  }

  /// <summary>
  /// Defines a data scope.
  /// </summary>
  public interface IDataScope
  {
    /// <summary>
    /// Data scope name.
    /// </summary>
    string Name { get; }

    /// <summary>
    /// Data scope parents.
    /// </summary>
    IDataScope[] Parents { get; }

    /// <summary>
    /// Data scope ID.
    /// </summary>
    int Id { get; }
  }

  /// <summary>
  /// Defines methods nessesary for document maps.
  /// </summary>
  public interface IDocumentMapItem
  {
    /// <summary>
    /// Gets the text displayed in the document map for the report item.
    /// </summary>
    string Label { get; }
  }

  /// <summary>
  /// Defines a set of Drillthrough methods.
  /// </summary>
  public interface IDrillthrough
  {
    /// <summary>
    /// Gets the object that contains the name-value pairs used to initialize the parameters of the report.
    /// </summary>
    DrillthroughParameter[] Parameters { get; }

    /// <summary>
    /// Returns the number of parameters for the Target report.
    /// </summary>
    int NumberOfParameters { get; }

    /// <summary>
    /// Returns the name of the Target report.
    /// </summary>
    string ReportName { get; }

    /// <summary>
    /// Generates a new main report with all the specified parameters (causing drillthrough).
    /// </summary>
    IDisposable CreatePageDocument();
  }

  /// <summary>
  /// An interface of a quick access instance of a fixed page.
  /// </summary>
  public interface IFixedPage : IDataRegion
  {
    /// <summary>
    /// Gets the content of a fixed page.
    /// </summary>
    IItemCollection<IFixedPageContent> Contents { get; }

    /// <summary>
    /// Gets the style of the page.
    /// </summary>
    IStyle GetStyle(int pageIndex);
  }

  /// <summary>
  /// Defines the content of a <see cref="IFixedPage" />.
  /// </summary>
  public interface IFixedPageContent : IDocumentMapItem, ISectionRegion
  {
    /// <summary>
    /// Gets a collection of layout pages (i.e. layouted page representations).
    /// </summary>
    IEnumerable<IPage> Pages { get; }
  }

  /// <summary>
  /// Defines methods that use fixed size.
  /// </summary>
  public interface IFixedSizeItem
  {
    /// <summary>
    /// Gets fixed width.
    /// </summary>
    Length FixedWidth { get; }

    /// <summary>
    /// Gets fixed height.
    /// </summary>
    Length FixedHeight { get; }
  }

  /// <summary>
  /// An interface of a quick access instance of a footer panel.
  /// </summary>
  public interface IFooterBand : IBand
  {
    /// <summary>
    /// Gets a value indicating whether all the footer appears 
    /// at the bottom of each page that contains part of the group.
    /// </summary>
    bool RepeatOnNewPage { get; }

    /// <summary>
    /// Gets a value indicating whether all footer appears at the bottom of the page with the title TextBox.
    /// </summary>
    bool PrintAtBottom { get; }
  }

  /// <summary>
  /// An interface of a formatted text.
  /// </summary>
  public interface IFormattedText
  {
    /// <summary>
    /// Generate layouted HTML.
    /// </summary>
    /// <param name="formattedTextArea">Reference to a formatted text layout area.</param>
    /// <returns>Layouted HTML.</returns>
    string GenerateHtml(ILayoutArea formattedTextArea);

    /// <summary>
    /// Generate layouted inner XHTML.
    /// </summary>
    /// <param name="formattedTextArea">Reference to a formatted text layout area.</param>
    /// <returns>Layouted inner XHTML.</returns>
    string GenerateInnerXhtml(ILayoutArea formattedTextArea);

    /// <summary>
    /// Creates a metafile of the formatted text.
    /// </summary>
    /// <remarks>
    /// The returned stream should be disposed by user.
    /// </remarks>
    /// <returns>The created metafile stream.</returns>
    Stream GetMetafile();
  }

  /// <summary>
  /// Defines basic report chrome rendering functionality.
  /// </summary>
  public interface IFrozen
  {
    /// <summary>
    /// Gets the frozen rows of a grid.
    /// </summary>
    int FrozenRows { get; }

    /// <summary>
    /// Gets the cells to be repeated on the left of each page.
    /// </summary>
    int FrozenColumns { get; }
  }

  /// <summary>
  /// An interface of a quick access instance of a header panel.
  /// </summary>
  public interface IHeaderBand : IBand
  {
    /// <summary>
    /// Gets a value indicating whether all header panel repeats for each detail of the group.
    /// </summary>
    bool RepeatOnNewPage { get; }
  }

  /// <summary>
  /// An interface of a quick access instance of an image.
  /// </summary>
  public interface IImage : IStaticItem
  {
    /// <summary>
    /// Gets the value of an image.
    /// </summary>
    object Value { get; }

    /// <summary>
    /// Gets the image source.
    /// </summary>
    ImageSource Source { get; }

    /// <summary>
    /// Gets the mime type of the image.
    /// </summary>
    string MimeType { get; }

    /// <summary>
    /// Gets the type of image sizing.
    /// </summary>
    ImageSizing Sizing { get; }

    /// <summary>
    /// Gets a copy of the <see cref="Image" /> considering the <see cref="ImageSizing" />. 
    /// </summary>
    /// <param name="width">
    /// The desired width when the <see cref="ImageSizing" /> value is <see cref="ImageSizing.FitProportional" />.
    /// If this value is zero, the desired width will be considered as the original image width.
    /// This parameter is not used for other image sizing values.
    /// </param>
    /// <param name="height">
    /// The desired height when the <see cref="ImageSizing" /> value is <see cref="ImageSizing.FitProportional" />.
    /// If this value is zero, the desired height will be considered as the original image height.
    /// This parameter is not used for other image sizing values.
    /// </param>
    Image GetDrawImageCopy(float width, float height);

    /// <summary>
    /// Gets the horizontal alignment.
    /// </summary>
    string HorizontalAlignment { get; }

    /// <summary>
    /// Gets the vertical alignment.
    /// </summary>
    string VerticalAlignment { get; }

    /// <summary>
    /// Gets a value indicating whether the image vertically grows to fit the containing cell.
    /// </summary>
    bool CanGrow { get; }

    /// <summary>
    /// Gets a value indicating whether the image vertically shrinks to fit the containing cell.
    /// </summary>
    bool CanShrink { get; }

    /// <summary>
    /// Gets the horizontal resolution in dots per inch.
    /// </summary>
    float HorizontalResolution { get; }

    /// <summary>
    /// Gets the vertical resolution in dots per inch.
    /// </summary>
    float VerticalResolution { get; }
  }

  /// <summary>
  /// Provides method to get image.
  /// </summary>
  public interface IImageLocator
  {
    /// <summary>
    /// Gets the image data.
    /// </summary>
    /// <param name="imageSource">Source type.</param>
    /// <param name="mimeType">Mime type.</param>
    /// <param name="value">Value.</param>
    Image GetImage(ImageSource imageSource, string mimeType, object value);
  }

  /// <summary>
  /// Represents a strongly typed list of report items of elements that can be accessed by index. 
  /// Provides methods to search, sort, and manipulate lists.
  /// </summary>
  /// <typeparam name="T">Specifies the type of the objects instantiating as a list.</typeparam>
  public interface IItemCollection<T> : IEnumerable<T>
  {
    /// <summary>
    /// Gets the number of elements actually contained in the instantiated list.
    /// </summary>
    int Count { get; }

    /// <summary>
    /// Gets the element at the specified index.
    /// </summary>
    T this[int index] { get; }
  }

  /// <summary>
  /// An interface of a quick access instance of a list.
  /// </summary>
  public interface IList : IDataRegion, IFixedSizeItem
  {
    /// <summary>
    /// Gets the contents of each list.
    /// </summary>
    /// <remarks>
    /// Value can be null, if the <see cref="IReportItem" /> is not layaouted onto an <see cref="ILayoutArea" />.
    /// </remarks>
    IEnumerable<IListContent> Contents { get; }

    /// <summary>
    /// Gets a value indicating whether the list stretches horizontally if it contains data.
    /// </summary>
    bool CanGrowHorizontally { get; }
  }

  /// <summary>
  /// Defines a dictionary of metadata for all graphic elements.
  /// </summary>
  public interface IMetadataDictionary : IMetadataDictionaryEntry, IEnumerable<IMetadataDictionaryEntry>
  {
    /// <summary>
    /// Adds a new entry.
    /// </summary>
    /// <param name="entry">New entry.</param>
    void Add(IMetadataDictionaryEntry entry);

    /// <summary>
    /// Gets an entry of <see cref="IMetadataDictionaryEntry"/> instance.
    /// </summary>
    /// <param name="id">Id of the entry.</param>
    IMetadataDictionaryEntry this[string id] { get; }

    /// <summary>
    /// Gets a metadata entry by its <see cref="PointFEx"/>.
    /// </summary>
    /// <param name="fromPoint"><see cref="PointFEx"/> of the entry.</param>
    IMetadataDictionaryEntry AreaFromPoint(PointFEx fromPoint);
  }

  /// <summary>
  /// An entry of metadata dictionary.
  /// </summary>
  public interface IMetadataDictionaryEntry : IMetadataEntry
  {
    /// <summary>
    /// Gets <see cref="IReportItem" />.
    /// </summary>
    IReportItem ReportItem { get; }

    /// <summary>
    /// Gets <see cref="ILayoutArea" />.
    /// </summary>
    ILayoutArea LayoutArea { get; set; }

    /// <summary>
    /// Gets a rectangle of the visual report item.
    /// </summary>
    RectangleFEx VisualRectangle { get; }

    /// <summary>
    /// Gets the contents of the entry which is a summary that supplements Name or Id
    /// with standardized information that you can use to refine search criteria or evaluation.
    /// </summary>
    object Contents { get; }

    /// <summary>
    /// Gets the name of the entry.
    /// </summary>
    string Name { get; }

    /// <summary>
    /// Gets the id of the entry.
    /// </summary>
    string ID { get; }
  }

  /// <summary>
  /// Defines an interface of metadata dictionary entry.
  /// </summary>
  public interface IMetadataEntry
  {
    /// <summary>
    /// Gets a rectangle of the visual report item.
    /// </summary>
    RectangleFEx VisualRectangle { get; }

    /// <summary>
    /// Gets a visual shape of the visual report item.
    /// </summary>
    IVisualShape VisualShape { get; }

    /// <summary>
    /// Gets the name of the entry.
    /// </summary>
    string Name { get; }

    /// <summary>
    /// Gets entry ID.
    /// </summary>
    string ID { get; }

    /// <summary>
    /// Gets the contents of the entry which is a summary that supplements Name or Id
    /// with standardized information that you can use to refine search criteria.
    /// </summary>
    object Contents { get; }

    /// <summary>
    /// Gets a <see cref="MetadataType">MetadataType</see> value with which you can determine
    /// the nature of the content so that software agents can handle the metadata entry appropriately.
    /// </summary>
    MetadataType ContentType { get; }
  }

  /// <summary>
  /// Value of the <see cref="IMetadataEntry.ContentType"/>.
  /// </summary>
  public enum MetadataType
  {
    /// <summary>
    /// Metadata Text.
    /// </summary>
    MetaText = 1,

    /// <summary>
    /// Metadata Blob.
    /// </summary>
    MetaBlob = 2
  }

  /// <summary>
  /// Represents items which may overflow on a page.
  /// </summary>
  public interface IOverflowItem : IReportItem
  {
    /// <summary>
    /// Gets a the value which should be the same on all IReportItems in a page.
    /// </summary>
    string OverflowName { get; }
  }

  /// <summary>
  /// Defines a set of page methods.
  /// </summary>
  public interface IPage : IRenderComponent, IReportItemContainer
  {
    /// <summary>
    /// Gets a value indicating wheter throw exception if place holders are empty.
    /// </summary>
    bool ThrowIfPlaceHoldersEmpty { get; }
  }

  /// <summary>
  /// Defines basic page break handling functionality.
  /// </summary>
  public interface IPageRegion : IReportItem
  {
    /// <summary>
    /// Gets a value indicating whether page break should be inserted at the start of the report item.
    /// </summary>
    bool PageBreakAtStart { get; }

    /// <summary>
    /// Gets a value indicating whether page break should be inserted at the end of the report item.
    /// </summary>
    bool PageBreakAtEnd { get; }
  }

  /// <summary>
  /// Defines a page area (a page header or a page footer).
  /// </summary>
  public interface IPageSection : IReportItemContainer
  {
    /// <summary>
    /// Gets a value indicating whether the section is printed on the first page.
    /// </summary>
    bool PrintOnFirstPage { get; }

    /// <summary>
    /// Gets <see cref="Length" /> of the section.
    /// </summary>
    Length Height { get; }

    /// <summary>
    /// Gets a value indicating whether the section is printed on the last page.
    /// </summary>
    bool PrintOnLastPage { get; }

    /// <summary>
    /// Gets <see cref="IStyle"/>.
    /// </summary>
    IStyle Style { get; }
  }

  /// <summary>
  /// An interface of a quick access instance of a rectangle shape.
  /// </summary>
  public interface IRectangle : IShape, IReportItemContainer, IPageRegion
  {
    /// <summary>
    /// Gets a value indicating whether the rectangle consumes its parent whitespace or not.
    /// </summary>
    bool ConsumeWhiteSpace { get; }
  }

  /// <summary>
  /// A set of methods for report items and groups.
  /// </summary>
  public interface IRenderComponent : IServiceProvider
  {
    /// <summary>
    /// Returns a collection of child layoutable items.
    /// </summary>
    /// <remarks>
    /// Value can be null, if this component holds no controls.
    /// </remarks>
    IEnumerable<IRenderComponent> RenderComponents { get; }
  }

  /// <summary>
  /// An interface of a quick access instance of a report.
  /// </summary>
  public interface IReport : IServiceProvider
  {
    /// <summary>
    /// Returns object as a section renderer based <see cref="Type" /> .
    /// </summary>
    /// <returns>object based <see cref="Type" /> .</returns>
    object GetSectionRenderer(Type rendererType);

    /// <summary>
    /// Gets the page header area.
    /// </summary>
    IPageSection PageHeader { get; }

    /// <summary>
    /// Gets the page footer area.
    /// </summary>
    IPageSection PageFooter { get; }

    /// <summary>
    /// Gets the report body area.
    /// </summary>
    IBody Body { get; }

    /// <summary>
    /// Gets the Report name.
    /// </summary>
    string Name { get; }

    /// <summary>
    /// Gets the location and name of a TransFormation file.
    /// </summary>
    /// <returns>A string containing the file location and name.</returns>
    /// <remarks>
    /// Converts XML schema of data source to XML schema of ReportInstance.
    /// For instance transform the unicode string to ANSI-23005-1 string.
    /// </remarks>
    string DataTransform { get; }

    /// <summary>
    /// Gets the location and name of a Schema file.
    /// </summary>
    /// <returns>A string containing the file location and name.</returns>
    /// <remarks>
    /// Determines the XML schema of a datasource.
    /// </remarks>
    string DataSchema { get; }

    /// <summary>
    /// Gets the name of the data element corresponding to the root node of the XML.
    /// </summary>
    /// <remarks>
    /// The DataElementName tells the processor, if the XML data 
    /// source is shredded, which node it should continue processing at. 
    /// If instance XML is not shredded, or if the root node of the instance XML 
    /// is the same as the root node specified in the report XML, this property is left blank.
    /// </remarks>
    string DataElementName { get; }

    /// <summary>
    /// Gets the version number of the QuaveRen XMLDefinition with which this file complies.
    /// </summary>
    string Version { get; }

    /// <summary>
    /// Gets <see cref="CultureInfo" /> object.
    /// </summary>
    CultureInfo Culture { get; }

    /// <summary>
    /// Gets the output style of the report's data elements and attributes.
    /// </summary>
    DataElementStyle DataElementStyle { get; }

    /// <summary>
    /// Gets the Tablix width (e.g., numberOfTableColumns * the width of each column).
    /// </summary>
    Length Width { get; }

    /// <summary>
    /// Gets the page width of the report.
    /// </summary>
    Length PageWidth { get; }

    /// <summary>
    /// Gets the page height of the report.
    /// </summary>
    Length PageHeight { get; }

    /// <summary>
    /// Gets the left margin of the report.
    /// </summary>
    Length LeftMargin { get; }

    /// <summary>
    /// Gets the top margin of the report.
    /// </summary>
    Length TopMargin { get; }

    /// <summary>
    /// Gets the right margin of the report.
    /// </summary>
    Length RightMargin { get; }

    /// <summary>
    /// Gets the bottom margin of the report.
    /// </summary>
    Length BottomMargin { get; }

    /// <summary>
    /// Gets the page's orientation.
    /// </summary>
    PaperOrientation PaperOrientation { get; }

    /// <summary>
    /// Gets the product's license level.
    /// </summary>
    LicenseLevel LicenseLevel { get; }

    /// <summary>
    ///  Gets the license message.
    /// </summary>
    string EvaluationMessage { get; }

    /// <summary>
    /// Gets the license message bounds.
    /// </summary>
    RectangleF EvaluationBounds { get; }

    /// <summary>
    /// Gets the page number to start page counting at.
    /// </summary>
    int StartPageNumber { get; }

    /// <summary>
    /// Gets a value indicating whether the report consumes its container's whitespace or not.
    /// </summary>
    bool ConsumeContainerWhitespace { get; }
  }

  /// <summary>
  /// Product license level.
  /// </summary>
  public enum LicenseLevel
  {
    /// <summary>
    /// Product is without a valid license.
    /// </summary>
    None = 0,
    /// <summary>
    /// StandardTrial
    /// </summary>
    StandardTrial = 1,
    /// <summary>
    /// ProfessionalTrial
    /// </summary>
    ProfessionalTrial = 2,
    /// <summary>
    /// Standard
    /// </summary>
    Standard = 3,
    /// <summary>
    /// Professional
    /// </summary>
    Professional = 4
  }

  /// <summary>
  /// Orientation option values.
  /// </summary>
  public enum PaperOrientation
  {
    /// <summary>
    /// Page orientation is portrait.
    /// </summary>
    Portrait,

    /// <summary>
    /// Page orientation is landscape.
    /// </summary>
    Landscape
  }

  /// <summary>
  /// An interface of a quick access instance of a report item.
  /// </summary>
  public interface IReportItem : IRenderComponent, IDocumentMapItem
  {
    /// <summary>
    /// Returns object as type (as below string).
    /// 
    /// ReportItemLocation
    /// 
    /// ReportItemSection
    /// 
    /// ReportItemList
    /// 
    /// ReportItemTextBox
    /// 
    /// ReportItemTableHeader
    /// 
    /// ReportItemTableFooter
    /// 
    /// ReportItemTableDetail
    /// 
    /// ReportItemTable
    /// 
    /// ReportItemTextBox
    /// 
    /// ReportItemCheckBox
    /// 
    /// ReportItemImage
    /// 
    /// ReportItemFormattedText
    /// 
    /// TextBoxActionParams
    /// 
    /// ReportItemActionParams
    /// 
    /// CustomReportItemActionParams
    /// </summary>
    /// <param name="rendererType">Type</param>
    object GetRenderer(Type rendererType);

    /// <summary>
    /// Returns the name present in the report definition for this report item.
    /// </summary>
    string Name { get; }

    /// <summary>
    /// Gets the name of the data element containing this report item.
    /// </summary>
    /// <remarks>
    /// The DataElementName provides for mapping report items to their applicable data element. 
    /// The association is used mainly during rendering operations.
    /// </remarks>
    string DataElementName { get; }

    /// <summary>
    /// Gets DataElementOutput option mode..
    /// </summary>
    DataElementOutput DataElementOutput { get; }

    /// <summary>
    /// Gets <see cref="Length" /> the distance from the containing element's 
    /// (body or page header or page footer) top side to the top side of the report item. 
    /// </summary>
    Length Top { get; }

    /// <summary>
    /// Gets <see cref="Length" /> of the distance from the containing element's 
    /// (body or page header or page footer) left side to the left side of the report item. 
    /// </summary>
    Length Left { get; }

    /// <summary>
    /// Gets <see cref="Length" /> of the item.
    /// </summary>
    /// <remarks>
    /// Setting the width of a table is useful when you want to define a uniform width for all, 
    /// or most of the cells in the column, and then override the width of individual cells as needed.
    /// </remarks>
    Length Width { get; }

    /// <summary>
    /// Gets <see cref="Length" /> of the item.
    /// </summary>
    /// <remarks>
    /// If a report item contains nested report items whose combined height exceed the Height property, 
    /// the height of the item is determined by the combined height of its contents.
    /// </remarks>
    Length Height { get; }

    /// <summary>
    /// Gets report bookmarks for a document map or quick links within the report .
    /// </summary>
    string Bookmark { get; }

    /// <summary>
    /// Gets the display tooltip text.
    /// </summary>
    string ToolTip { get; }

    /// <summary>
    /// Gets a value indicating the z-order index for this report item.
    /// </summary>
    int ZIndex { get; }

    /// <summary>
    /// Gets the report item style.
    /// </summary>
    IStyle Style { get; }

    /// <summary>
    /// Gets a value indicating whether the report item is hidden or not.
    /// </summary>
    bool Hidden { get; }

    /// <summary>
    /// Gets <see cref="IAction"/> one of the Action types.
    /// </summary>
    IAction Action { get; }

    /// <summary>
    /// Gets the name of a report item that contains a value used to toggle the visibility of this report item.
    /// </summary>
    string ToggleItem { get; }

    /// <summary>
    /// Initializes a new instance of report item class.
    /// </summary>
    void Initialize(IDataScope dataContext, IPropertyBag properties);


    /// <summary>
    /// This method manages behavior of click action on a report item.
    /// </summary>
    ChangeResult OnClick(IReportItem reportItem, int xPosition, int yPosition, string imageMapId, MouseButton button);

    /// <summary>
    /// This method manages behavior of doubleclick action on a report item.
    /// </summary>
    ChangeResult OnDoubleClick(IReportItem reportItem, int xPosition, int yPosition, string imageMapId, MouseButton button);

    /// <summary>
    /// This method manages behavior of change value action on a report item.
    /// </summary>
    ChangeResult OnValueChange(IReportItem reportItem, IValueCollection newValues);

    /// <summary>
    /// This method manages behavior of move value action on a report item.
    /// </summary>
    ChangeResult OnMove(IReportItem reportItem, IReportItem target, int xPosition, int yPosition);

    /// <summary>
    /// Indicates whether this report item was explicitly hidden via the Visibility property.
    /// </summary>
    bool IsDynamicallyHidden { get; }

    /// <summary>
    /// String representation of the <see cref="StyleName" /> value of the report item.
    /// </summary>
    string StyleName { get; }

    /// <summary>
    /// Gets a <see cref="TargetDeviceKind"/> value which indicates the kind of device 
    /// on which the report item should be rendered.
    /// </summary>
    TargetDeviceKind TargetDevice { get; }

    /// <summary>
    /// Gets a value indicating whether the page region will output together.
    /// </summary>
    bool KeepTogether { get; }
  }

  /// <summary>
  /// Defines an interface of quick access to a report item's contents.
  /// </summary>
  public interface IReportItemContainer
  {
    /// <summary>
    /// Gets the report items contained within this report item.
    /// </summary>
    /// <remarks>
    /// Value can be null, if the <see cref="IReportItem" /> is not laid out onto an <see cref="ILayoutArea" />.
    /// </remarks>
    IEnumerable<IReportItem> ReportItems { get; }
  }

  /// <summary>
  /// An interface of a quick access instance of a report's roundingradius.
  /// </summary>
  public interface IRoundingRadius
  {
    /// <summary>
    /// Gets the radius measurement of all four corners.
    /// </summary>
    Length Default { get; }

    /// <summary>
    /// A measurement that represents the radius of the top-left corner.
    /// </summary>
    Length TopLeft { get; }

    /// <summary>
    /// A measurement that represents the radius of the top-right corner.
    /// </summary>
    Length TopRight { get; }

    /// <summary>
    /// A measurement that represents the radius of the bottom-left corner.
    /// </summary>
    Length BottomLeft { get; }

    /// <summary>
    /// A measurement that represents the radius of the bottom-right corner.
    /// </summary>
    Length BottomRight { get; }
  }

  /// <summary>
  /// Defines basic section handling functionality.
  /// </summary>
  public interface ISectionRegion
  {
    /// <summary>
    /// Gets a value indicating whether new section starts with a report item.
    /// </summary>
    bool NewSection { get; }
  }

  /// <summary>
  /// An interface of a quick access instance of a shape.
  /// </summary>
  public interface IShape : IReportItem
  {
    /// <summary>
    /// Gets a shape rounding radius.
    /// </summary>
    IRoundingRadius RoundingRadius { get; }

    /// <summary>
    /// Gets a shape style.
    /// </summary>
    ShapeStyle ShapeStyle { get; }
  }

  /// <summary>
  /// Flags for a shape style.
  /// </summary>
  public enum ShapeStyle
  {
    /// <summary>
    /// A rectangle style.
    /// </summary>
    Rectangle,
    /// <summary>
    /// A rounded corners rectangle style.
    /// </summary>
    RoundRect,
    /// <summary>
    /// An elliptical style.
    /// </summary>
    Ellipse
  }

  /// <summary>
  /// An interface of a quick access instance of a report item style.
  /// </summary>
  public interface IStyle
  {
    /// <summary>
    /// Gets <see cref="Length" /> of the default border width.
    /// </summary>
    Length DefaultBorderWidth { get; }

    /// <summary>
    /// Gets <see cref="Length" /> of the left border width.
    /// </summary>
    Length LeftBorderWidth { get; }

    /// <summary>
    /// Gets <see cref="Length" /> of the top border width.
    /// </summary>
    Length TopBorderWidth { get; }

    /// <summary>
    /// Gets <see cref="Length" /> of the right border width.
    /// </summary>
    Length RightBorderWidth { get; }

    /// <summary>
    /// Gets <see cref="Length" /> of the bottom border width.
    /// </summary>
    Length BottomBorderWidth { get; }

    /// <summary>
    /// Gets the default border style.
    /// </summary>
    string DefaultBorderStyle { get; }

    /// <summary>
    /// Gets the left border style.
    /// </summary>
    string LeftBorderStyle { get; }

    /// <summary>
    /// Gets the top border style.
    /// </summary>
    string TopBorderStyle { get; }

    /// <summary>
    /// Gets the right border style.
    /// </summary>
    string RightBorderStyle { get; }

    /// <summary>
    /// Gets the bottom border style.
    /// </summary>
    string BottomBorderStyle { get; }

    /// <summary>
    /// Gets the background color.
    /// </summary>
    string BackgroundColor { get; }

    /// <summary>
    /// Gets the default border color.
    /// </summary>
    string DefaultBorderColor { get; }

    /// <summary>
    /// Gets the left border color.
    /// </summary>
    string LeftBorderColor { get; }

    /// <summary>
    /// Gets the top border color.
    /// </summary>
    string TopBorderColor { get; }

    /// <summary>
    /// Gets the right border color.
    /// </summary>
    string RightBorderColor { get; }

    /// <summary>
    /// Gets the bottom border color.
    /// </summary>
    string BottomBorderColor { get; }

    /// <summary>
    /// Gets the background image value.
    /// </summary>
    object BackgroundImageValue { get; }

    /// <summary>
    /// Gets the background image source.
    /// </summary>
    ImageSource BackgroundImageSource { get; }

    /// <summary>
    /// Gets the background image mime type.
    /// </summary>
    string BackgroundImageMimeType { get; }

    /// <summary>
    /// Gets the background image repeat mode.
    /// </summary>
    string BackgroundRepeat { get; }

    /// <summary>
    /// Gets background image.
    /// </summary>
    Stream BackgroundImage { get; }

    /// <summary>
    /// Gets <see cref="Length" /> of the left padding.
    /// </summary>
    Length PaddingLeft { get; }

    /// <summary>
    /// Gets <see cref="Length" /> of the top padding.
    /// </summary>
    Length PaddingTop { get; }

    /// <summary>
    /// Gets <see cref="Length" />  of the right padding.
    /// </summary>
    Length PaddingRight { get; }

    /// <summary>
    /// Gets <see cref="Length" /> of the bottom padding.
    /// </summary>
    Length PaddingBottom { get; }

    /// <summary>
    /// Gets the writing mode.
    /// </summary>
    string WritingMode { get; }

    /// <summary>
    /// Gets the font family.
    /// </summary>
    string FontFamily { get; }

    /// <summary>
    /// Gets <see cref="Length" /> of the font size.
    /// </summary>
    Length FontSize { get; }

    /// <summary>
    /// Gets the font style.
    /// </summary>
    string FontStyle { get; }

    /// <summary>
    /// Gets the font's decoration.
    /// </summary>
    string TextDecoration { get; }

    /// <summary>
    /// Gets the font weight.
    /// </summary>
    string FontWeight { get; }

    /// <summary>
    /// Gets the text's direction.
    /// </summary>
    string Direction { get; }
        
    /// <summary>
    /// Gets a value indicating if Text Wrapping is enabled.
    /// </summary>
    string WrapMode { get; }

    /// <summary>
    /// Gets the font color.
    /// </summary>
    string Color { get; }

    /// <summary>
    /// Gets the text's horizontal alignment.
    /// </summary>
    string TextAlign { get; }

    /// <summary>
    /// Gets the text's justification.
    /// </summary>
    string TextJustify { get; }

    /// <summary>
    /// Gets the text's vertical alignment.
    /// </summary>
    string VerticalAlign { get; }

    /// <summary>
    /// Gets the formatting.
    /// </summary>
    string Format { get; }

    /// <summary>
    /// Gets <see cref="Length" /> of the line height.
    /// </summary>
    Length LineHeight { get; }

    /// <summary>
    /// Gets the language.
    /// </summary>
    string Language { get; }

    /// <summary>
    /// Gets the background gradient type.
    /// </summary>
    string BackgroundGradientType { get; }

    /// <summary>
    /// Gets the background gradient end color.
    /// </summary>
    string BackgroundGradientEndColor { get; }

    /// <summary>
    /// Gets the calendar type.
    /// </summary>
    string Calendar { get; }

    /// <summary>
    /// Gets the numeral language.
    /// </summary>
    string NumeralLanguage { get; }

    /// <summary>
    /// Gets numeral variant.
    /// </summary>
    int NumeralVariant { get; }

    /// <summary>
    /// Gets <see cref="Length" /> of the line spacing of a paragraph.
    /// </summary>
    Length LineSpacing { get; }

    /// <summary>
    /// Gets <see cref="Length" /> of the character spacing of a text.
    /// </summary>
    Length CharacterSpacing { get; }

    /// <summary>
    /// Gets <see cref="Length" /> of the text's shadow offset.
    /// </summary>
    Length ShadowOffset { get; }

    /// <summary>
    /// Gets a value indicating whether to shrink content to fit control.
    /// </summary>
    bool ShrinkToFit { get; }

    /// <summary>
    /// Gets the minimum condense rate.
    /// </summary>
    int MinCondenseRate { get; }

    /// <summary>
    /// Gets the angle.
    /// </summary>
    float Angle { get; }

    /// <summary>
    /// Gets the heading level.
    /// </summary>
    int HeadingLevel { get; }

    /// <summary>
    /// Gets the maximum heading level.
    /// </summary>
    int MaxLevel { get; }

    /// <summary>
    /// Gets the leading character.
    /// </summary>
    string LeadingChar { get; }

    /// <summary>
    /// Gets the label expression.
    /// </summary>
    string LabelExpression { get; }

    /// <summary>
    /// Gets a value indicating whether to display page number.
    /// </summary>
    bool DisplayPageNumber { get; }

    /// <summary>
    /// Gets <see cref="Length" /> of the text indent.
    /// </summary>
    Length TextIndent { get; }
  }

  /// <summary>
  /// An interface of a quick access instance of a report item's extended style.
  /// </summary>
  public interface IStyleExtended : IStyle
  {
    /// <summary>
    /// Gets a value indicating whether the text value is static.
    /// </summary>
    bool IsStatic { get; }

    /// <summary>
    /// Gets <see cref="StringFormat" />.
    /// </summary>
    /// <param name="boundHeight">The height to use when wrapping text.</param>
    StringFormat GetStringFormat(float boundHeight);

    /// <summary>
    /// Returns <see cref="IFontInfo" /> from StyleData.
    /// </summary>
    IFontInfo FontDescriptor { get; }
  }

  /// <summary>
  /// An interface of a quick access instance of a subreport.
  /// </summary>
  public interface ISubreport : IReportItem
  {
    /// <summary>
    /// Gets the text to display when the embedded report does not return any rows.
    /// </summary>
    string NoRowsMessage { get; }

    /// <summary>
    /// Gets a value indicating whether the subreport has an error while processing.
    /// </summary>
    bool ProcessedWithError { get; }

    /// <summary>
    /// Gets the <see cref="IReport" /> that a Subreport control runs.
    /// </summary>
    IReport Report { get; }

    /// <summary>
    /// Gets a value indicating whether the embedded report does not return any rows.
    /// </summary>
    bool NoRows { get; }

    /// <summary>
    /// Gets the message format to display when the embedded report does not return any rows.
    /// </summary>
    ITextBox NoRowsTextBox { get; }

    /// <summary>
    /// Gets the message format to display when the embedded report returns error.
    /// </summary>
    ITextBox ErrorTextBox { get; }
  }

  /// <summary>
  /// An interface of a quick access instance of a textbox.
  /// </summary>
  public interface ITextBox : ITextItem
  {
    /// <summary>
    /// Gets the key.
    /// Shared with HTML elements in HTML renderer output.
    /// </summary>
    string Key { get; }

    /// <summary>
    /// Gets an array of <see cref="TabStop" />.
    /// Describes type of indentation.
    /// </summary>
    IItemCollection<TabStop> TabStops { get; }

    /// <summary>
    /// Gets a value indicating whether a text box vertically grows to fit its contents.
    /// </summary>
    bool CanGrow { get; }

    /// <summary>
    /// Gets a value indicating whether a text box vertically shrinks to fit its content.
    /// </summary>
    bool CanShrink { get; }

    /// <summary>
    /// Gets a characteristics <see cref="Characteristics" />.
    /// </summary>
    Characteristics Characteristics { get; }

    /// <summary>
    /// Gets the value expression.
    /// </summary>
    string ValueExpression { get; }

    /// <summary>
    /// Gets a value indicating whether to shrink content to fit control.
    /// </summary>
    [Obsolete("Use IStyle.ShrinkToFit")]
    bool ShrinkToFit { get; }

    /// <summary>
    /// Gets the angle.
    /// </summary>
    [Obsolete("Use IStyle.Angle")]
    float Angle { get; }

    /// <summary>
    /// Gets the heading level.
    /// </summary>
    [Obsolete("Use IStyle.HeadingLevel")]
    int HeadingLevel { get; }
  }

  /// <summary>
  /// Defines common members for <see cref="IReportItem" /> that contain text.
  /// </summary>
  public interface ITextItem : IReportItem
  {
    /// <summary>
    /// Gets a value that controls how the properties that affect the format and appearance of cell contents are displayed.
    /// </summary>
    DataElementStyle DataElementStyle { get; }

    /// <summary>
    /// Gets a value.
    /// </summary>
    object Value { get; }

    /// <summary>
    /// Gets a value.
    /// </summary>
    /// <remarks>
    /// If the text item does not produce text output (Value is null), "ContentValue" will be null.
    /// Otherwise it contains an html-converted output of the item.
    /// </remarks>
    string ContentValue { get; }
  }

  /// <summary>
  /// An interface of a quick access instance of a TOC item.
  /// </summary>
  public interface ITocItem : ITextItem
  {
    /// <summary>
    /// Gets the text of the item.
    /// </summary>
    string Text { get; }

    /// <summary>
    /// Gets the leading char.
    /// </summary>
    string LeadingChar { get; }

    /// <summary>
    /// Gets the page number of the item.
    /// </summary>
    string PageNumber { get; }

    /// <summary>
    /// Gets the item heading level.
    /// </summary>
    int Level { get; }

    /// <summary>
    /// Gets the heading level definition of the item.
    /// </summary>
    ITocLevel TocLevel { get; }

    /// <summary>
    /// Gets a value indicating whether this item contains a license banner.
    /// </summary>
    bool IsLicenceBanner { get; }

    /// <summary>
    /// Gets the item index.
    /// </summary>
    int Index { get; }
  }

  /// <summary>
  /// An interface of a quick access instance of toc level.
  /// </summary>
  public interface ITocLevel
  {
    /// <summary>
    /// Gets the name of a heading level.
    /// </summary>
    string Name { get; }

    /// <summary>
    /// Gets the toc level style.
    /// </summary>
    IStyle Style { get; }

    /// <summary>
    /// Gets a name of data element for this heading level.
    /// </summary>
    string DataElementName { get; }

    /// <summary>
    /// Gets the leading character.
    /// </summary>
    [Obsolete("Use IStyle.LeadingChar")]
    string LeadingChar { get; }

    /// <summary>
    /// Gets the label expression.
    /// </summary>
    [Obsolete("Use IStyle.LabelExpression")]
    string LabelExpression { get; }

    /// <summary>
    /// Gets a value indicating whether to display page number.
    /// </summary>
    [Obsolete("Use IStyle.DisplayPageNumber")]
    bool DisplayPageNumber { get; }

    /// <summary>
    /// Gets the text indent.
    /// </summary>
    [Obsolete("Use IStyle.TextIndent")]
    Length TextIndent { get; }
  }

  /// <summary>
  /// An interface of a quick access instance of a TOC.
  /// </summary>
  public interface ITocList : IList
  {
    /// <summary>
    /// Gets the maximum heading level for the TOC.
    /// </summary>
    [Obsolete("Use IStyle.MaxLevel")]
    int MaxLevel { get; }

    /// <summary>
    /// Gets the heading levels of the TOC.
    /// </summary>
    IItemCollection<ITocLevel> Levels { get; }
  }

  /// <summary>
  /// Defines a set of interactivity methods.
  /// </summary>
  public interface IToggleController
  {
    /// <summary>
    /// Gets a value indicating whether this item has toggle item.
    /// </summary>
    bool IsToggle { get; }

    /// <summary>
    /// Gets a value indicating whether the report item is expanded.
    /// </summary>
    bool IsExpanded { get; }

    /// <summary>
    /// Toggle current report item.
    /// </summary>
    void Toggle();

    /// <summary>
    /// Gets an initial state.
    /// </summary>
    bool InitialState { get; }

    /// <summary>
    /// Gets a key of toggle action.
    /// </summary>
    string ActionKey { get; }


  }

  /// <summary>
  /// Provides flags interface to toggle a report item whether the report item is expanded or not.
  /// </summary>
  public interface IToggleReceiver
  {
    /// <summary>
    /// Gets the name of a report item that contains a value used to toggle the visibility of a textbox item.
    /// </summary>
    string ToggleItem { get; }

    /// <summary>
    /// Gets a value indicating whether visible or not.
    /// </summary>
    bool Hidden { get; }
  }

  /// <summary>
  /// Defines properties used by the render after all calculations are done in the ListProcessor.
  /// </summary>
  public interface IValueCollection
  {
    /// <summary>
    /// Gets the number of simple elements in the collection.
    /// </summary>
    int Count { get; }

    /// <summary>
    /// Gets the value at the specified index.
    /// </summary>
    object this[int index] { get; }
  }

  /// <summary>
  /// Provides properties to interact with report items.
  /// </summary>
  public interface IVisualAppearance
  {
    /// <summary>
    /// Gets string data for images as part of an HTML report, or file paths for images as part of a PDF report.
    /// </summary>
    string Image { get; }

    /// <summary>
    /// Gets an image source which obtains location of the image.
    /// </summary>
    ImageSource ImageSource { get; }

    /// <summary>
    /// Gets a value indicating the amount of background transparency.
    /// </summary>
    float Transparency { get; }

    /// <summary>
    /// Gets or sets a value indicating the background color of the current component.
    /// </summary>
    ColorEx BackgroundColor { get; set; }

    /// <summary>
    /// Flags a specification that represents the mouse states for which a tooltip appears. 
    /// </summary>
    InteractivityStates InteractivityStates { get; }

    /// <summary>
    /// Gets or sets a value indicating how to interpret the text of a tooltip.
    /// </summary>
    string TooltipText { get; set; }

    /// <summary>
    /// Gets a value indicating whether a tooltip is visible on a users desktop.
    /// </summary>
    bool Visible { get; }

    /// <summary>
    /// Gets a value indicating the type of a tooltip.
    /// </summary>
    TooltipType Tooltip { get; }
  }

  /// <summary>
  /// Defines the visual shape of a metadata entry.
  /// </summary>
  public interface IVisualShape
  {
    /// <summary>
    /// Gets the bounds of the shape.
    /// </summary>
    RectangleFEx GetBounds();

    /// <summary>
    /// Gets a value indicating whether the specified point lies within the shape.
    /// </summary>
    /// <param name="point">The point to test.</param>
    bool IsVisible(PointFEx point);
  }

  /// <summary>
  /// Flags for interactivity states of an element when a tooltip appears.
  /// </summary>
  [Flags]
  public enum InteractivityStates
  {
    /// <summary>
    /// Tooltip appears when a user's mouse is not over the element.
    /// This flag is not intended to interact with <see cref="TooltipType.Balloon"/>
    /// as it is used for balloon tooltips in rich internet applications/.
    /// </summary>
    StateNormal = 0x1,

    /// <summary>
    /// Tooltip appears when a user's mouse is moved over the element.
    /// This flag is not intended to interact with <see cref="TooltipType.Balloon"/>
    /// as it is used for balloon tooltips in rich internet applications/.
    /// </summary>
    StateRollover = 0x2,

    /// <summary>
    /// Tooltip appears when a user's mouse clicks the element (mouse button is pressed).
    /// This flag is not intended to interact with <see cref="TooltipType.Tooltip"/>
    /// as it is not used for balloon tooltips.
    /// </summary>
    StateDown = 0x4
  }

  /// <summary>
  /// Markup instructions that maintain paragraph style data across multiple columns and pages.
  /// Ensures that a portion of a table or list structure doesn't render on a new page.
  /// Does not enact table or list grouping.
  /// </summary>
  public enum KeepWithGroup
  {
    /// <summary>
    /// Do not keep together.
    /// </summary>
    None = 0,
    /// <summary>
    /// The group starts at the beginning of this list and extend to include this item and the next item.
    /// </summary>
    Before = 1,
    /// <summary>
    /// The group starts with this item and extends to the end of this item's list.
    /// </summary>
    After = 2
  }

  /// <summary>
  /// Image source.
  /// </summary>
  /// <remarks>
  /// The most interaction with embedded images or external files is behind the scenes (serialization, rendering), 
  /// as at design-time an image's value is always imported. 
  /// This makes a serialized report independent from an external resources.
  /// </remarks>
  public enum ImageSource
  {
    /// <summary>
    /// External.
    /// </summary>
    External = 0,
    /// <summary>
    /// Embedded.
    /// </summary>
    Embedded = 1,
    /// <summary>
    /// Database.
    /// </summary>
    Database = 2,
    /// <summary>
    /// Inherited.
    /// </summary>
    [Browsable(false)]
    Inherited = 3
  }

  /// <summary>
  /// Mouse button.
  /// </summary>
  public enum MouseButton
  {
    /// <summary>
    /// Left.
    /// </summary>
    Left = 1,
    /// <summary>
    /// Right.
    /// </summary>
    Right = 2,
    /// <summary>
    /// Center.
    /// </summary>
    Center = 3
  }

  /// <summary>
  /// Position definition.
  /// </summary>
  public enum Position : byte
  {
    /// <summary>
    /// Automatic.
    /// </summary>
    Auto = 0,
    /// <summary>
    /// Top.
    /// </summary>
    Top = 1,
    /// <summary>
    /// Top and left.
    /// </summary>
    TopLeft = 2,
    /// <summary>
    /// Top and right.
    /// </summary>
    TopRight = 3,
    /// <summary>
    /// Left.
    /// </summary>
    Left = 4,
    /// <summary>
    /// Center.
    /// </summary>
    Center = 5,
    /// <summary>
    /// Right.
    /// </summary>
    Right = 6,
    /// <summary>
    /// Bottom and left.
    /// </summary>
    BottomLeft = 7,
    /// <summary>
    /// Bottom.
    /// </summary>
    Bottom = 8,
    /// <summary>
    /// Bottom and right.
    /// </summary>
    BottomRight = 9
  }

  /// <summary>
  /// Defines where page breaks are inserted for a report item.
  /// </summary>
  public enum PageBreakLocation
  {
    /// <summary>
    /// Never break at the item.
    /// </summary>
    None = 0,

    /// <summary>
    /// Page break inserted before report item.
    /// </summary>
    Start = 1,

    /// <summary>
    /// Page break inserted after report item.
    /// </summary>
    End = 2,

    /// <summary>
    /// Page break inserted before and after report item.
    /// </summary>
    StartAndEnd = 3,

    /// <summary>
    /// Page break inserted between a current and the next report item.
    /// It is available for list and table items.
    /// </summary>
    Between = 4
  }

  /// <summary>
  /// Defines a set of tab stops.
  /// </summary>
  public enum TabType : byte
  {
    /// <summary>
    /// A left aligned tab.
    /// </summary>
    Left = 0,

    /// <summary>
    /// A centered tab.
    /// </summary>
    Center = 1,

    /// <summary>
    /// A right aligned tab.
    /// </summary>
    Right = 2
  }

  /// <summary>
  /// Defines device specific settings.
  /// </summary>
  [Flags]
  public enum TargetDeviceKind
  {
    /// <summary>
    /// None.
    /// </summary>
    None = 0x0,

    /// <summary>
    /// Report item should be rendered on the screen. For example, when viewing a report or saving it to standard picture file. 
    /// </summary>
    Screen = 0x1,

    /// <summary>
    /// Report item should be rendered on the paper. For example, when printing a report or saving to a paper format such as PDF. 
    /// </summary>
    Paper = 0x2,
    
    /// <summary>
    /// Report item should be rendered in export rendering extension.
    /// </summary>
    Export = 0x4,

    /// <summary>
    /// Report item should be rendered in all rendering extensions (Screen | Paper | Export).
    /// </summary>
    All = Screen | Paper | Export
  }

  /// <summary>
  /// Text antialiasing quality.
  /// </summary>
  public enum TextAntiAliasingQuality
  {
    /// <summary>
    /// High.
    /// </summary>
    High = 0,
    /// <summary>
    /// Normal.
    /// </summary>
    Normal = 1,
    /// <summary>
    /// System default.
    /// </summary>
    SystemDefault = 2
  }

  /// <summary>
  /// Type of a tooltip.
  /// </summary>
  public enum TooltipType
  {
    /// <summary>
    /// Pointed text appearing on screen.
    /// </summary>
    None = 0,
    /// <summary>
    /// Flat colored tooltip with a rectangular border of a rectangle shape.
    /// </summary>
    Tooltip = 1,
    /// <summary>
    /// Shaded tooltip with border containing contours and a speech arrow.
    /// </summary>
    Balloon = 2
  }
}
