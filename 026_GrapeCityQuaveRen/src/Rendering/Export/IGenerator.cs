using System.Collections.Generic;
using System.Drawing;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Rendering.Export
{
  /// <summary>
  /// The output side of a page export: DocumentRenderer and ItemRenderer draw each page on the canvas
  /// NewPage returns, and InteractiveLinkRenderer hands it the outline, bookmarks and links it finds.
  /// Written from its implementers (the SVG and PDF generators) and its callers.
  /// </summary>
  public interface IGenerator
  {
    bool IsDelayedContentSupported { get; }

    bool ProfessionalEdition { get; }

    InteractivityType InteractivitySupport { get; }

    ITextMetricsProvider MetricsProvider { get; }

    IRenderersFactory RenderersFactory { get; }

    void Init(IReport report);

    IDrawingCanvas NewPage(int pageNumber, SizeF size);

    void StartOutline(string key, string parentKey, int targetPage, RectangleF targetArea, string name);

    void EndOutline(string key);

    void AddBookmark(string key, int sourcePage, RectangleF sourceArea, int targetPage, RectangleF targetArea);

    void BookmarkGoTo(string key, int sourcePage, RectangleF sourceArea);

    void UrlGoTo(string link, int sourcePage, RectangleF sourceArea);

    void DrillthroughGoTo(string reportName, IDictionary<string, object> parameters, int sourcePage, RectangleF sourceArea);

    void FinishLinks();

    void AddToggle(string key, int sourcePage, RectangleF sourceArea);

    void AddSorting(string key, int sourcePage, RectangleF sourceArea);
  }
}
