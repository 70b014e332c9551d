/*
 * Declares the rendering extension contracts and the services they draw on. An extension renders
 * an IReport into a StreamProvider, optionally with a NameValueCollection of settings, and
 * IConfigurable and ISettings work with that same collection type. The internal variant adds a
 * layout tree, drawing of single pages onto a Graphics, page sizes and a PageReady event typed by
 * the delegate at the end. Image, text, property and report-information services give renderers
 * images, text output and details of the report run.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
    using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
    using GrapeCity.QuaveRen.Extensibility.Rendering.IO;
    using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode;
    using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
    using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table;
    using GrapeCity.QuaveRen.Extensibility.Rendering.Components.BandedList;
    using GrapeCity.QuaveRen.Extensibility.Drawing;
    using GrapeCity.QuaveRen.Extensibility.Layout;
    using System.IO;

    using System.Collections.Specialized;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using Definition.Components;

    #region Rendering.IConfigurable
    public interface IConfigurable
    {
        ISettings GetSupportedSettings();

        ISettings GetSupportedSettings(bool fpl);
    }
    #endregion Rendering.IConfigurable

    #region Rendering.IEmbeddedImageStorage
    public interface IEmbeddedImageStorage
    {
        /// <summary>
        /// Returns raw image bytes for a string key rather than a decoded Image.
        /// </summary>
        byte[] GetImageData(string key);
    }
    #endregion Rendering.IEmbeddedImageStorage

    #region Rendering.IGroup
    /// <summary>
    /// Read-only group description: unlike IBandedListGroup, its page-break flags have no setters,
    /// and it adds a label, label value, custom text and custom properties.
    /// </summary>
    public interface IGroup
    {
        string Name { get; }

        string DataCollectionName { get; }

        string DataElementName { get; }

        DataElementOutput DataElementOutput { get; }

        bool PageBreakAtEnd { get; }

        bool PageBreakAtStart { get; }

        bool Hidden { get; }

        string Label { get; }

        object LabelValue { get; }

        string Custom { get; }

        CustomPropertyCollection CustomProperties { get; }
    }
    #endregion Rendering.IGroup

    #region Rendering.IImageLocatorService
    /// <summary>
    /// Each image source (a layout area, an IImage definition or a style) has a GetImageData
    /// overload that returns a decoded Image and a GetImageKey overload that returns its key. The
    /// useCache flag is given on every call.
    /// </summary>
    public interface IImageLocatorService
    {
        System.Drawing.Image GetImageData(ILayoutArea area, bool useCache);

        System.Drawing.Image GetImageData(IImage image, bool useCache);

        string GetImageKey(ILayoutArea area);

        string GetImageKey(IImage image);

        /// <summary>
        /// Takes the image by ref, so the implementation can change or clear the caller's own
        /// variable while releasing it.
        /// </summary>
        void ReleaseImageData(ref System.Drawing.Image cachedImage);

        System.Drawing.Image GetImageData(IStyle style, bool useCache);

        string GetImageKey(IStyle style);

        byte[] GetImageBytes(IImage imgDefinition);
    }
    #endregion Rendering.IImageLocatorService

    #region Rendering.IImageRenderer
    /// <summary>
    /// Render takes the item alone, or with a layout area, a MIME type or both; the fullest
    /// overload also takes dpi as a SizeF. All of them return ImageInfo.
    /// </summary>
    public interface IImageRenderer
    {
        ImageInfo Render(IReportItem reportItem);

        ImageInfo Render(IReportItem reportItem, ILayoutArea layoutArea);

        ImageInfo Render(IReportItem reportItem, string mimeType);

        ImageInfo Render(IReportItem reportItem, ILayoutArea layoutArea, string mimeType);

        ImageInfo Render(IReportItem reportItem, ILayoutArea layoutArea, string mimeType, SizeF dpi);
    }
    #endregion Rendering.IImageRenderer

    #region Rendering.IPropertyBag
    /// <summary>
    /// Name-keyed bag: PropertyNames lists the keys, and each key can be read either as a value or
    /// as content.
    /// </summary>
    public interface IPropertyBag
    {
        System.Collections.Generic.IEnumerable<string> PropertyNames { get; }

        object GetValue(string name);

        object GetPropertyContent(string name);
    }
    #endregion Rendering.IPropertyBag

    #region Rendering.IReadOnlyReportItemCollection
    public interface IReadOnlyReportItemCollection : System.Collections.Generic.IEnumerable<IReportItem>
    {
        int Count { get; }

        IReportItem this[string name] { get; }

        IReportItem this[int index] { get; }
    }
    #endregion Rendering.IReadOnlyReportItemCollection

    #region Rendering.IRenderingDisposable
    /// <summary>
    /// Declares Dispose itself instead of inheriting System.IDisposable, so a value typed only as
    /// this interface cannot go in a using statement and must be disposed by an explicit call.
    /// </summary>
    public interface IRenderingDisposable
    {
        /// <summary>
        ///  Releases the resources used by the rendering component.
        /// </summary>
        void Dispose();
    }
    #endregion Rendering.IRenderingDisposable

    #region Rendering.IRenderingExtension
    public interface IRenderingExtension
    {
        void Render(IReport report, StreamProvider streams);

        /// <summary>
        /// The settings collection here has the same type that ISettings.GetSettings returns and
        /// ApplySettings accepts.
        /// </summary>
        void Render(IReport report, StreamProvider streams, NameValueCollection settings);
    }
    #endregion Rendering.IRenderingExtension

    #region Rendering.IRenderingExtensionInternal
    public interface IRenderingExtensionInternal : IRenderingExtension
    {
        ILayoutTree LayoutTree { get; }

        /// <summary>
        /// Draws one page, chosen by index, onto a Graphics supplied by the caller; GetPageSize
        /// gives that page's size in the same indexing.
        /// </summary>
        void RenderPage(Graphics graphics, int pageIndex);

        event RenderingPageEventHandler PageReady;

        SizeF GetPageSize(int pageIndex);

        void RenderPages();

        void RenderInteractivity();
    }
    #endregion Rendering.IRenderingExtensionInternal

    #region Rendering.IReportInformationService
    public interface IReportInformationService
    {
        DateTime ExecutionTime { get; }

        string UserID { get; }

        string Language { get; }

        string ReportFolder { get; }

        string ReportName { get; }
    }
    #endregion Rendering.IReportInformationService

    #region Rendering.ISettings
    /// <summary>
    /// Settings go both ways as a NameValueCollection: GetSettings reads them out and ApplySettings
    /// takes a collection in.
    /// </summary>
    public interface ISettings
    {
        NameValueCollection GetSettings();

        void ApplySettings(NameValueCollection settings);
    }
    #endregion Rendering.ISettings

    #region Rendering.ITextRenderer
    /// <summary>
    /// Writes text for either a report item or a layout area into a StringWriter that the caller
    /// supplies.
    /// </summary>
    public interface ITextRenderer
    {
        void Render(StringWriter stringWriter, IReportItem reportItem);

        void Render(StringWriter stringWriter, ILayoutArea area);
    }
    #endregion Rendering.ITextRenderer

    #region Rendering.IVirtualizable
    /// <summary>
    /// Rendering extensions which implements this interface should be recognized 
    /// as identically virtualizable side extensions.
    /// </summary>
    public interface IVirtualizable
    {
        /// <summary>
        /// Should switch extension into virtualized state.
        /// </summary>
        /// <returns>IDisposable to switch extension to previously established state.</returns>
        System.IDisposable BeginRender();
        /// <summary>
        /// Should reset state.
        /// </summary>
        void EndRender();
    }

    #endregion Rendering.IVirtualizable

    #region Rendering.RenderingPageEventHandler
    /// <summary>
    /// Public, but EditorBrowsable Never hides it from code-completion lists in editors that honour
    /// the attribute; it types the PageReady event.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public delegate void RenderingPageEventHandler(object sender, RenderingPageEventArgs e);
    #endregion Rendering.RenderingPageEventHandler
}
