using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;
using GrapeCity.QuaveRen.Extensibility.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.IO;

namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
  /// <summary>
  /// Provides access to the settings supported by an extension.
  /// </summary>
  public interface IConfigurable
  {
    /// <summary>
    /// Gets the list of settings supported by the extension. Returns all supported settings including fpl ones.
    /// </summary>
    /// <returns>
    /// A prototype of the supported settings with suitable types and default values.
    /// </returns>
    ISettings GetSupportedSettings();

    /// <summary>
    /// Gets the list of settings supported by the extension.
    /// </summary>
    /// <param name="fpl">
    /// Whether to return only supported fpl settings.
    /// </param>
    /// <returns>
    /// A prototype of the supported settings with suitable types and default values.
    /// </returns>
    ISettings GetSupportedSettings(bool fpl);
  }

  /// <summary>
  /// Provides an interface to the storage of embedded images. 
  /// It is used by the rendering extension to embed images (e.g. in the html output).
  /// </summary>
  public interface IEmbeddedImageStorage
  {
    /// <summary>
    /// Gets the byte array of an image specified by name.
    /// </summary>
    /// <param name="key">Name of an image.</param>
    /// <returns>A byte array of the required image.</returns>
    byte[] GetImageData(string key);
  }

  /// <summary>
  /// Interface for group in a rendered document.
  /// </summary>
  public interface IGroup : IDocumentMapItem
  {
    /// <summary>
    /// Returns the group's name.
    /// </summary>
    string Name { get; }

    /// <summary>
    /// Returns the data collection name on which the group -ing is performed. 
    /// </summary>
    /// <remarks>
    /// Note: a collection can be a simple list, an XPath node set accessed via 
    /// a data connection or a data table in a database connection.
    /// </remarks>
    string DataCollectionName { get; }

    /// <summary>
    /// Returns the data element which is being grouped (field name, column etc.).
    /// </summary>
    string DataElementName { get; }

    /// <summary>
    /// Returns the output option for the data element
    /// contained within the group (DataField).
    /// </summary>
    DataElementOutput DataElementOutput { get; }

    /// <summary>
    /// Returns a value indicating whether there's a page break
    /// at the end of group.
    /// </summary>
    bool PageBreakAtEnd { get; }
    
    /// <summary>
    /// Returns a value indicating whether there's a page break
    /// at the beginning of my group.
    /// </summary>	
    bool PageBreakAtStart { get; }

    /// <summary>
    /// Returns a value indicating whether the group is hidden or not.
    /// </summary>
    bool Hidden { get; }

    /// <summary>
    /// This value is used in the document map to label the group in the map, 
    /// and as contents for a cell value in excel.
    /// </summary>
    object LabelValue { get; }

    /// <summary>
    /// Gets the name(s) of the instance(s) of the group 
    /// item(s) within the group hierarchy, each hierarchy
    /// instance separated by a newline character.
    /// </summary>
    string Custom { get; }

    /// <summary>
    /// Gets the static custom properties as key-value collection.
    /// </summary>
	/// <remarks>Property names may't contain '=' symbol.</remarks>
    CustomPropertyCollection CustomProperties { get; }
  }

  /// <summary>
  /// Provide method to get image data.
  /// </summary>
  public interface IImageLocatorService
  {
		/// <summary>
		/// Returns the image data specified by IImage.
		/// </summary>
		/// <param name="area">IImage as ILayouterArea.</param>
		/// <param name="useCache"><see cref="System.Boolean"/></param>
		/// <returns>Image data.</returns>
		Image GetImageData(ILayoutArea area, bool useCache);

		/// <summary>
		/// Returns the image data specified by IImage.
		/// </summary>
		/// <param name="image">IImage definition.</param>
		/// <param name="useCache"><see cref="System.Boolean"/></param>
		/// <returns>Image data.</returns>
		Image GetImageData(IImage image, bool useCache);

	/// <summary>
	/// Gets actual image from IImage which contains this style
	/// </summary>
	/// <param name="image">IImage definition.</param>
	/// <param name="width">Image width. Necessary for some dynamic images.</param>
	/// <param name="height">Image height. Necessary for some dynamic images.</param>
	/// <param name="useCache"><see cref="System.Boolean"/></param>
    Image GetImageData(IImage image, bool useCache, float width, float height);

	    /// <summary>
        /// Returns the image key of the image. This key is unique in the current rendering cycle, i.e. for every new render the number of images and thus
        /// the key are different.
        /// </summary>
        /// <param name="area"><paramref name="area"/> is IImage as ILayouterArea.</param>
        /// <returns>Image key.</returns>
	    string GetImageKey(ILayoutArea area);

	    /// <summary>
		/// Returns the image key of the image. This key is unique in the current rendering cycle, i.e. for every new render the number of images and thus
        /// the key are different.
	    /// </summary>
	    /// <param name="image">IImage definition.</param>
	    /// <param name="width">Image width. Necessary for some dynamic images.</param>
	    /// <param name="height">Image height. Necessary for some dynamic images.</param>
        /// <returns>Image key.</returns>
	    string GetImageKey(IImage image, float? width = null, float? height = null);

		/// <summary>
		/// Releases the image data by given key.
		/// </summary>
		/// <param name="cachedImage">The image instance to be released.</param>
	    void ReleaseImageData(ref Image cachedImage);

        /// <summary>
        /// Gets actual image from <see cref="IStyle"/> which contains this style.
        /// </summary>
        /// <param name="style">IStyle definition.</param>
        /// <param name="useCache"><see cref="System.Boolean"/></param>
        /// <returns>Image data.</returns>
        Image GetImageData(IStyle style, bool useCache);

        /// <summary>
        /// Gets the key that identifies the style image in the image service storage.
        /// </summary>
        /// <param name="style">IStyle definition.</param>
        /// <returns>Image key.</returns>
        string GetImageKey(IStyle style);


      /// <summary>
      /// Gets the raw data of an image.
      /// </summary>
      /// <param name="imgDefinition">Not null image object.</param>
      /// <param name="width">Image width. Required for dynamic images.</param>
      /// <param name="height">Image height. Required for dynamic images.</param>
      byte[] GetImageBytes(IImage imgDefinition, float? width = null, float? height = null);
    }

  /// <summary>
  /// Defines a set of methods to generate an image from an <see cref="IReportItem" /> or <see cref="ILayoutArea" /> element.
  /// </summary>
  public interface IImageRenderer
  {
    /// <summary>
    /// Generates an image using image extension default MIMI type from an <see cref="IReportItem" /> located at the first page of layout.
    /// </summary>
    /// <param name="reportItem">Instance of <see cref="IReportItem" /> to be converted into an image.</param>
    /// <returns>An <see cref="ImageInfo" />.</returns>
    /// <exception cref="System.ArgumentNullException">Specified <paramref name="reportItem" /> is not located on any layout.</exception>
    ImageInfo Render(IReportItem reportItem);

    /// <summary>
    /// Generates an image using specified renderer constructor with image extension default MIMI type from an <see cref="IReportItem" /> located at <paramref name="layoutArea" />.
    /// </summary>
    /// <param name="reportItem">Instance of <see cref="IReportItem" /> to be converted into an image.</param>
    /// <param name="layoutArea">Target <see cref="ILayoutArea" /> where <paramref name="reportItem" /> will be searched in.</param>
    /// <returns>An <see cref="ImageInfo" />.</returns>
    /// <exception cref="System.ArgumentNullException">Specified <paramref name="reportItem" /> is not located on <paramref name="layoutArea" /> <see cref="ILayoutArea" />.</exception>
    ImageInfo Render(IReportItem reportItem, ILayoutArea layoutArea);

    /// <summary>
    /// Generates an image using image extension specified MIMI type from an <see cref="IReportItem" /> located at the first layout page.
    /// </summary>
    /// <param name="reportItem">Instance of <see cref="IReportItem" /> to be converted into an image.</param>
    /// <param name="mimeType">MIME type of the image to be rendered.</param>
    /// <returns>An <see cref="ImageInfo" />.</returns>
    ImageInfo Render(IReportItem reportItem, string mimeType);

    /// <summary>
    /// Generates an image using specified renderer constructor and image extension specified MIMI type from an <see cref="IReportItem" /> located at <paramref name="layoutArea" />.
    /// </summary>
    /// <param name="reportItem">Instance of <see cref="IReportItem" /> to be rendered into an image.</param>
    /// <param name="layoutArea">Target <see cref="ILayoutArea" /> where <paramref name="reportItem" /> will be searched in.</param>
    /// <param name="mimeType">MIME type of the image to be rendered.</param>
    /// <returns>An <see cref="ImageInfo" />.</returns>
    ImageInfo Render(IReportItem reportItem, ILayoutArea layoutArea, string mimeType);

    /// <summary>
    /// Generates an image using specified renderer constructor, image extension specified MIMI type and DPI from an <see cref="IReportItem" /> located at <paramref name="layoutArea" />.
    /// </summary>
    /// <param name="reportItem">Instance of <see cref="IReportItem" /> to be rendered into an image.</param>
    /// <param name="layoutArea">Target <see cref="ILayoutArea" /> where <paramref name="reportItem" /> will be searched in.</param>
    /// <param name="mimeType">MIME type of the image to be rendered.</param>
    /// <param name="dpi">DPI to be set for the rendered image.</param>
    /// <returns>An <see cref="ImageInfo" />.</returns>
    ImageInfo Render(IReportItem reportItem, ILayoutArea layoutArea, string mimeType, SizeF dpi);
  }

  /// <summary>
  /// Defines a set of additional methods for image rendering extensions.
  /// </summary>
  public interface IImageRenderingExtension : IRenderingExtension
  {
    /// <summary>
    /// Renders specified page to the specified graphics context.
    /// </summary>
    /// <param name="graphics">The graphics context to render to.</param>
    /// <param name="pageIndex">The index of the page to render, zero based.</param>
    /// <param name="device">Target device for rendering.</param>
    void RenderPage(Graphics graphics, int pageIndex, TargetDeviceKind device);
  }

  /// <summary>
  /// Provides an element of the instance <see cref="IReportItem" /> used to initialize it. 
  /// It is especially useful for implementing custom components and can be used to set up the 
  /// properties of the instance.
  /// </summary>
  public interface IPropertyBag
  {
    /// <summary>
    /// Gets the collection of the property names.
    /// </summary>
    IEnumerable<string> PropertyNames { get; }

    /// <summary>
    /// Gets a property value by name.
    /// </summary>
    /// <param name="name">Name of the property.</param>
    /// <returns>Property value. For complex properties returns string representation of property value.</returns>
    object GetValue(string name);

    /// <summary>
    /// Gets typed property value for complex properties.
    /// </summary>
    /// <param name="name">Name of the property.</param>
    /// <returns>Property value.</returns>
    object GetPropertyContent(string name);
  }

  /// <summary>
  /// Defines a set of methods for rendering extensions.
  /// </summary>
  public interface IRenderingExtension
  {
    /// <summary>
    /// Renders the specified report object using streams in the <paramref name="streams" /> collection.
    /// </summary>
    /// <param name="report">Contains the object model generated by the CRI/OM and data.</param>
    /// <param name="streams">Stream provider, which stores streams generated during the rendering.
    /// For example, the main stream and ancillary streams for HTML rendering extension.</param>
    void Render(IReport report, StreamProvider streams);

	/// <summary>
	/// Renders the specified report object using streams in the <paramref name="streams" /> collection and a set of <paramref name="settings" />.
	/// </summary>
	/// <param name="report">Contains the object model generated by the CRI/OM and data.</param>
	/// <param name="streams">Stream provider, which stores streams generated during the rendering.
	/// For example, the main stream and ancillary streams for HTML rendering extension.</param>
	/// <param name="settings">Settings as name-value collection.</param>
	void Render(IReport report, StreamProvider streams, NameValueCollection settings);
  }

  /// <summary>
  /// Defines a set of internal APIs for exporting functionality.
  /// </summary>
  public interface IRenderingExtensionInternal : IRenderingExtension
  {
    /// <summary>
    /// Gets LayoutTree to process fixed layout rendering extension.
    /// </summary>
    ILayoutTree LayoutTree { get; }

    /// <summary>
    /// Occurs when rendering of each page has finished.
    /// </summary>
    event RenderingPageEventHandler PageReady;
  }

  /// <summary>
  /// Defines a set of Report Information methods for rendering extensions.
  /// </summary>
  public interface IReportInformationService
  {
    /// <summary>
    /// Gets the Date and Time of the report execution.
    /// </summary>
    DateTime ExecutionTime { get; }

    /// <summary>
    /// Gets the UserID.
    /// </summary>
    string UserID { get; }

    /// <summary>
    /// Gets a language environment of the runtime.
    /// </summary>
    string Language { get; }

    /// <summary>
    /// Gets the base path for the report.
    /// </summary>
    string ReportFolder { get; }

    /// <summary>
    /// Gets the name of Report.
    /// </summary>
    string ReportName { get; }
  }

  /// <summary>
  /// Provides access to the settings of an extension instance.
  /// </summary>
  public interface ISettings
  {
    /// <summary>
    /// Gets the settings of an extension instance.
    /// </summary>
    /// <returns>
    /// Current settings which are NOT default values.
    /// </returns>
    NameValueCollection GetSettings();

    /// <summary>
    /// Sets the settings of an extension instance.
    /// </summary>
    /// <param name="settings">
    /// Provided settings which ARE ALLWAYS default values.
    /// </param>
    void ApplySettings(NameValueCollection settings);
  }

  /// <summary>
  /// Generates text output for report items and layout areas.
  /// </summary>
  public interface ITextRenderer
  {
    /// <summary>
    /// Generates text output for a given report item.
    /// </summary>
    /// <param name="stringWriter">The writer used for output.</param>
    /// <param name="reportItem">The report item.</param>
    void Render(StringWriter stringWriter, IReportItem reportItem);

    /// <summary>
    /// Generates text output for a given layout area.
    /// </summary>
    /// <param name="stringWriter">The writer used for output.</param>
    /// <param name="area">The layout area.</param>
    void Render(StringWriter stringWriter, ILayoutArea area);
  }

  /// <summary>
  /// Delegate used for rendering extension progress event
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public delegate void RenderingPageEventHandler(object sender, RenderingPageEventArgs e);
}
