/*
 * Adapts a rendered page report to the viewer's document model by serving rendered pages,
 * hit-testing pointer positions and turning clicks into viewer changes. HitTest gathers the
 * interactive areas under a point into a HitTestInfo, which ProcessOnClick then dispatches. A real
 * action becomes a slice, parameter or converted viewer action, and otherwise a toggle or sort key
 * is applied to the document. Pages and interactivity come from the optional renderer, report
 * state lives in Document, and SetInteractiveOn must be called before HitTest reports any areas.
 * Drillthrough clicks load a second report from disk or through the resource locator and pass
 * parameter values into it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rendering.Interactivity;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Viewer.Common.Internal;
using GrapeCity.QuaveRen.Viewer.Common.Rdlx.Base;
using GrapeCity.QuaveRen.Viewer.Win;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;
using GrapeCity.ViewerCommon;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.DocumentModel;
using GrapeCity.Viewer.Common.Model.Interactivity;
using ActionType = GrapeCity.QuaveRen.Extensibility.Rendering.Components.ActionType;
using ActionKey = GrapeCity.QuaveRen.Core.Rendering.Interactivity.ActionKey;
using GrapeCity.QuaveRen.Core.Rendering.ReportParameters;
using GrapeCity.QuaveRen.Viewer.Common.Properties;
using ApplyParameterType = GrapeCity.QuaveRen.Extensibility.Rendering.Components.ApplyParameterType;
using IAction = GrapeCity.Viewer.Common.Model.Interactivity.IAction;
using ApplyParametersAction = GrapeCity.QuaveRen.Extensibility.Rendering.Components.ApplyParametersAction;
using DrillthroughAction = GrapeCity.QuaveRen.Extensibility.Rendering.Components.DrillthroughAction;
using Size = GrapeCity.Viewer.Common.Size;

namespace GrapeCity.QuaveRen.Viewer.Common.Rdlx
{
    /// <summary>
    /// Ties a PageDocument to an optional image renderer; every page and hit-test request goes
    /// through the renderer, while interactivity changes are pushed into Document.
    /// </summary>
    [DocumentRenderer(typeof(RdlxDocumentRenderer.Factory))]
    internal class RdlxDocumentModel : BaseDocumentModelImpl, IInteractiveDocument, IDisposable, IRendererProvider
    {
        /// <summary>
        /// May be null, in which case GetPage returns EmptyPage.Instance and GetInteractivity
        /// returns null, so hit tests yield nothing.
        /// </summary>
        private readonly IImageRenderingExtension _renderer;
        /// <summary>
        /// Created on first access of AnnotationsDocument and released in Dispose.
        /// </summary>
        private ExternalAnnotationDocument _externalAnnotationsDocument;

        /// <summary>
        /// Key in the layout tree's metadata dictionary whose value holds bookmarks, looked up by
        /// link.
        /// </summary>
        private const string BookmarksMap = ".Bookmarks";
        /// <summary>
        /// Stays false until SetInteractiveOn is called; while false, HitTest always returns
        /// HitTestInfoBase.Empty.
        /// </summary>
        private bool _isInteractiveOn;

        /// <summary>
        /// The document is required and the renderer is optional.
        /// </summary>
        public RdlxDocumentModel(GrapeCity.QuaveRen.Document.PageDocument document, IImageRenderingExtension renderer,
            List<Core.Rendering.Interactivity.ActionKey> clickHistory = null)
        {
            if (document == null) 
            {
                throw new ArgumentNullException(nameof(document));
            }

            Document = document;
            _renderer = renderer;
        }

        internal PageDocument Document { get; private set; }

        /// <summary>
        /// No document-wide paper size is reported; each RdlxPage carries its own page size and
        /// orientation.
        /// </summary>
        public override Size PaperSize => Size.Empty;

        public override IPage GetPage(int pageIndex)
        {
            if (_renderer == null)
            {
                return EmptyPage.Instance;
            }

            // Out-of-range indexes yield an empty page rather than an exception.
            if (pageIndex < 0 || pageIndex >= PageCount)
            {
                return EmptyPage.Instance;
            }

            var page = _renderer.GetPage(pageIndex);
            var report = _renderer.Report as GrapeCity.QuaveRen.Extensibility.Rendering.Components.ReportBase;
            // With a ReportBase of more than one section, orientation comes from the page itself,
            // so an 11 by 8.5 page counts as landscape. Otherwise the report's PaperOrientation
            // setting decides.
            var isLandscape = report != null && report.ReportSections.Count > 1 ? page.Size.Width > page.Size.Height :
                _renderer.Report.PaperOrientation == PaperOrientation.Landscape;

            return new RdlxPage(page, isLandscape);
        }

        private static PageDocument LoadReportFromFile(string reportName, ResourceLocator resourceLocator, Configuration.IConfigurationProvider configurationProvider)
        {
            // Candidates are tried in order, and the first that exists wins. For "Sales" with base
            // folder C:\r, these are "Sales", C:\r\Sales.rdl and C:\r\Sales.rdlx; without a
            // BaseUri, all three are just reportName.
            var path = new[] { null, "rdl", "rdlx" }.Select(
                ext => ext == null || resourceLocator.BaseUri == null ? reportName : Path.Combine(resourceLocator.BaseUri.LocalPath, Path.ChangeExtension(reportName, ext))
            ).FirstOrDefault(File.Exists);

            PageReport pageReport = null;
            // With no file on disk, the report is read through the resource locator, and a missing
            // or empty resource ends in FileNotFoundException.
            if (string.IsNullOrEmpty(path))
            {
                if (resourceLocator == null)
                {
                    throw new FileNotFoundException(reportName);
                }

                var resource = resourceLocator.GetResource(new ResourceInfo(reportName, ResourceType.Report));
                if (resource.Value == null || resource.Value.Length == 0)
                {
                    throw new FileNotFoundException(reportName);
                }

                pageReport = new PageReport(new StreamReader(resource.Value));
            }
            else
            {
                pageReport = new PageReport(new FileInfo(path));
            }

            // The loaded report gets the caller's locator and configuration, so its own resources
            // resolve the same way.
            pageReport.ResourceLocator = resourceLocator;
            pageReport.ConfigurationProvider = configurationProvider;
            return new PageDocument(pageReport);
        }

        public override DocumentModel AnnotationsDocument
        {
            get
            {
                // Built lazily and then reused on later reads.
                if (_externalAnnotationsDocument == null)
                {
                    _externalAnnotationsDocument = new ExternalAnnotationDocument(this);
                }

                return _externalAnnotationsDocument.Document;
            }
        }

        IImageRenderingExtension IRendererProvider.Renderer => _renderer;

        public void Dispose()
        {
            // Nulled after disposal so that a later AnnotationsDocument read builds a fresh
            // instance and a second Dispose does nothing.
            if (_externalAnnotationsDocument != null)
            {
                _externalAnnotationsDocument.Dispose();
                _externalAnnotationsDocument = null;
            }
        }

        #region Interactivity

        public void SetInteractiveOn()
        {
            _isInteractiveOn = true;
        }

        public HitTestInfoBase HitTest(int pageIndex, float x, float y)
        {
            var interactivity = GetInteractivity(pageIndex);
            if (interactivity == null || !_isInteractiveOn)
            {
                return HitTestInfoBase.Empty;
            }

            // Viewer coordinates are multiplied by 1440 to match the space the page interactivity
            // tests against; CreateBookmarkAction divides by the same factor.
            var ptConv = new PointF(x * 1440f, y * 1440f);
            // Materialized because HitTestInfo scans the area list several times.
            var intAreas = interactivity.HitTest(ptConv).ToList();
            if (intAreas.Count == 0)
            {
                return HitTestInfoBase.Empty;
            }

            return new HitTestInfo(intAreas, ptConv);
        }

        public ChangeResult ProcessOnClick(HitTestInfoBase hitTest, IErrorHandler errorHandler)
        {
            if (errorHandler == null)
            {
                throw new ArgumentNullException(nameof(errorHandler));
            }

            // Only hit tests built by this class carry actions; any other type leads to no change.
            if (!(hitTest is HitTestInfo hitTestInfo))
            {
                return ChangeResult.Empty;
            }

            // A real action takes priority over a toggle or sort key on the same spot.
            var action = hitTestInfo.GetAction();
            if (action != null)
            {
                if (action is SliceAction sa)
                {
                    return OnClickSlice(sa);
                }

                if (action is ApplyParametersAction pa)
                {
                    return OnClickApplyParameters(pa, errorHandler);
                }

                // Bookmark, hyperlink and drillthrough actions are converted. Other types, or
                // conversions that fail, still return an Action change with a null action.
                return new ChangeResult(ChangeType.Action, ConvertAction(action, errorHandler));
            }

            ActionKey actionKey = hitTestInfo.GetToggleOrSort();
            // HitTestInfo stores an empty-string key when no click or mouse-down area was found,
            // so an empty key means nothing to toggle.
            if (actionKey.ToString() != string.Empty)
            {
                ApplyToggleSort(actionKey);
                return new ChangeResult(ChangeType.Relayout , null);
            }
            return ChangeResult.Empty;
        }

        private ChangeResult OnClickSlice(SliceAction sliceAction)
        {
            // Every slicer contributes one key, and all the keys are applied to the document in a
            // single call before relayout.
            ActionKey[] actionsKey = sliceAction.Slicers.Select(x => x.GenerateActionKey()).ToArray();
            Document.ApplyInteractivity(new InteractiveActions() { ClickHistory = actionsKey });
            return new ChangeResult(ChangeType.Relayout, null);
        }

        private void ApplyToggleSort(ActionKey actionKey)
        {
            Document.ApplyInteractivity(new InteractiveActions() { ClickHistory = new Core.Rendering.Interactivity.ActionKey[] { actionKey } });
        }

        /// <summary>
        /// Returns null for a missing renderer or an out-of-range page, which HitTest treats as no
        /// interactivity.
        /// </summary>
        private IPageInteractivity GetInteractivity(int pageIndex)
        {
            if (_renderer == null || pageIndex < 0 || pageIndex >= PageCount)
            {
                return null;
            }

            return _renderer.GetPage(pageIndex).Interactivity;
        }

        private IAction ConvertAction(QuaveRen.Extensibility.Rendering.Components.IAction renderingAction, IErrorHandler errorHandler)
        {
            switch (renderingAction)
            {
                case BookmarkLinkAction blinkAction:
                    return CreateBookmarkAction(blinkAction.Link, errorHandler);
                case HyperLinkAction hyperLinkAction:
                    return new HyperlinkAction(hyperLinkAction.Link);
                case DrillthroughAction drillthroughAction:
                    return CreateDrillthroughAction(drillthroughAction, errorHandler);
                default:
                    return null;
            }
        }

        private BookmarkAction CreateBookmarkAction(string bookmarkLink, IErrorHandler errorHandler)
        {
            // Without a layout tree or metadata, a bookmark cannot be resolved, and null is
            // returned without a warning.
            var layoutTree = _renderer?.LayoutTree;
            if (layoutTree == null)
            {
                return null;
            }

            if (layoutTree.MetadataDictionary == null)
            {
                return null;
            }

            // An unknown link, a bookmark without a layout area or a missing bookmark map all fall
            // through to the warning below.
            if (layoutTree.MetadataDictionary[BookmarksMap] is IMetadataDictionary bookmarks)
            {
                var bookmark = bookmarks[bookmarkLink];
                var layoutArea = bookmark?.LayoutArea;
                if (layoutArea != null)
                {
                    // PageNumber is 1-based, so page 3 gives index 2, and a Left of 2880 becomes 2
                    // after scaling by 1/1440.
                    var pageIndex = layoutArea.Page.PageNumber - 1;
                    var rect = new Rect(layoutArea.Left, layoutArea.Top, layoutArea.Width, layoutArea.Height);
                    return new BookmarkAction(pageIndex, rect.Scale(1.0 / 1440));
                }
            }

            var errorMessage = GetBookmarkNotFoundErrorMessage(bookmarkLink);
            errorHandler.HandleError(new ErrorInfo(ErrorInfo.Level.Warning, errorMessage));
            return null;
        }

        private ChangeResult OnClickApplyParameters(ApplyParametersAction action, IErrorHandler errorHandler)
        {
            // Reports a warning and returns an empty result, which aborts the whole action;
            // parameters updated earlier in the loop keep their new values.
            ChangeResult Error(string message, params object[] arguments)
            {
                var error = string.Format(message, arguments);
                errorHandler.HandleError(new ErrorInfo(ErrorInfo.Level.Warning, error, error));
                return ChangeResult.Empty;
            }

            var actionParameters = new List<IParameter>();
            foreach (var parameter in action.Parameters)
            {
                // Sets the value, and adds the parameter to the result only if it is visible,
                // using the parameter's values after the update.
                void UpdateValue(Parameter target, object value)
                {
                    target.CurrentValue = value;
                    if (!target.Hidden)
                    {
                        actionParameters.Add(new ReportParameter(parameter.Name, GetValues(target).ToList()));
                    }
                }

                // Null and empty names are rejected before the lookup in Document.Parameters.
                if (parameter.Name == null)
                {
                    return Error(string.Format(Resources.InvalidParameter, "null"));
                }
                if (parameter.Name == string.Empty)
                {
                    return Error(string.Format(Resources.InvalidParameter, "\"\""));
                }

                var toUpdate = Document.Parameters[parameter.Name];
                if (toUpdate == null)
                {
                    return Error(string.Format(Resources.ParameterNotFoundError, parameter.Name));
                }
                switch (parameter.Type)
                {
                    case ApplyParameterType.Value:
                        // A multi-value parameter always receives an array, even when a single
                        // value was supplied.
                        UpdateValue(toUpdate, toUpdate.MultiValue ? MakeMultuValuesInArray(parameter.Value) : parameter.Value);
                        break;
                    case ApplyParameterType.ResetValue:
                        // A multi-value parameter gets all default values, or null when there are
                        // none; a single-value parameter gets the first default or null.
                        var defaultValue = toUpdate.DefaultValues?.OfType<ParameterValue>().Select(x => x.Value).ToArray();
                        UpdateValue(toUpdate, toUpdate.MultiValue ? (defaultValue != null && defaultValue.Length != 0 ? defaultValue : null) : (defaultValue?.FirstOrDefault()));
                        break;
                    case ApplyParameterType.ToggleValue:
                        // Toggling applies only to multi-value parameters; single-value ones are
                        // left unchanged and are not reported.
                        if (toUpdate.MultiValue)
                        {
                            try
                            {
                                // With no current value, the clicked value or values become the
                                // selection; otherwise the value is added or removed.
                                var newValue = toUpdate.CurrentValue == null
                                    ? MakeMultuValuesInArray(parameter.Value)
                                    : ToggleItemInArray((object[])toUpdate.ValuesArray, parameter.Value);
                                UpdateValue(toUpdate, newValue);
                            }
                            catch (FormatException)
                            {
                                // A FormatException raised while building the toggled value aborts
                                // the action with a warning.
                                return Error(Resources.Toggle_parameter_format_error);
                            }
                        }
                        break;
                }
            }

            // The viewer receives the visible parameters changed by this click, then relayouts.
            return new ChangeResult(ChangeType.Relayout, new GrapeCity.Viewer.Common.Model.Interactivity.ApplyParametersAction(actionParameters));
        }

        private static IEnumerable<object> GetValues(Parameter parameter)
        {
            foreach (ParameterValue value in parameter.Values)
            {
                yield return value.Value;
            }
        }

        /// <summary>
        /// Enumerable values are copied into an array, and anything else is wrapped: {1,2} stays
        /// {1,2}, and "A" becomes {"A"} because a string is not an IEnumerable of object.
        /// </summary>
        private static T[] MakeMultuValuesInArray<T>(T value) =>
            value is IEnumerable<T> enumerableValues ? enumerableValues.ToArray() : new[] { value };

        /// <summary>
        /// Items are compared as Variant values, not by reference, and the first match is removed.
        /// {1,2,3} toggled with 2 gives {1,3}; toggled with 4 it gives {1,2,3,4}.
        /// </summary>
        private static T[] ToggleItemInArray<T>(T[] array, T item)
        {
            if (array == null)
            {
                return new[] { item };
            }

            var varItem = Variant.FromObject(item);
            int index = Array.FindIndex(array, obj => Variant.FromObject(obj) == varItem);
            return index < 0 ? AddItem(array, item) : RemoveItemAt(array, index);
        }

        /// <summary>
        /// Requires a non-empty array and an index inside it. For length 4 and index 1, element 0
        /// is copied, then elements 2 and 3 move to positions 1 and 2.
        /// </summary>
        public static T[] RemoveItemAt<T>(T[] array, int index)
        {
            var newArray = new T[array.Length - 1];
            if (index > 0)
            {
                Array.Copy(array, 0, newArray, 0, index);
            }
            if (index < array.Length - 1)
            {
                Array.Copy(array, index + 1, newArray, index, array.Length - index - 1);
            }

            return newArray;
        }

        /// <summary>
        /// Returns a new array one longer, with the item appended; the input array is not modified.
        /// </summary>
        public static T[] AddItem<T>(T[] array, T item)
        {
            var newArray = new T[array.Length + 1];
            Array.Copy(array, newArray, array.Length);
            newArray[array.Length] = item;
            return newArray;
        }

        private GrapeCity.Viewer.Common.Model.Interactivity.DrillthroughAction CreateDrillthroughAction(DrillthroughAction drillthrough, IErrorHandler errorHandler)
        {
            // A null result means the failure was already reported through errorHandler.
            var loadedReport = GetDrillThroughPageDocument(drillthrough, errorHandler);
            if (loadedReport == null)
            {
                return null;
            }

            try
            {
                // Each target parameter takes its value from the first drillthrough parameter with
                // the same name, compared case-sensitively, whose value is non-null.
                for (var i = 0; i < loadedReport.Parameters.Count; i++)
                {
                    var param = loadedReport.Parameters[i];
                    foreach (var dtParam in drillthrough.Parameters)
                    {
                        if (!param.Name.Equals(dtParam.Name, StringComparison.Ordinal) || dtParam.Value == null)
                        {
                            continue;
                        }

                        // Array values replace the parameter's Values list, which is cleared only
                        // when the array is non-empty, so an empty array keeps the existing
                        // values.
                        if (dtParam.Value is Array)
                        {
                            var valueSet = (object[])dtParam.Value;
                            if (valueSet.Length != 0)
                            {
                                param.Values.Clear();
                            }
                            foreach (var value in valueSet)
                            {
                                param.Values.Add(new ParameterValue() { Value = value });
                            }
                        }
                        else
                        {
                            param.CurrentValue = dtParam.Value;
                        }
                        // Once matched, later drillthrough parameters with the same name are
                        // ignored.
                        break;
                    }
                }

                var rdlReport = new RdlReport(loadedReport, true);
                // The drillthrough report's handlers are initialized from the current document.
                rdlReport.Document.InitializeReportHandlers(Document);

                return new GrapeCity.Viewer.Common.Model.Interactivity.DrillthroughAction(rdlReport);
            }
            catch (Exception exception)
            {
                // Any failure while applying parameters or building the report becomes a reported
                // error and a null action.
                errorHandler.HandleError(RdlxDocumentModelException.DrillthroughReportParametersFailed(exception));
                return null;
            }
        }

        /// <summary>
        /// Virtual so that report loading can be replaced. It resolves the report with the current
        /// report's resource locator and configuration, and reports failures instead of throwing.
        /// </summary>
        internal virtual PageDocument GetDrillThroughPageDocument(DrillthroughAction drillthrough, IErrorHandler errorHandler)
        {
            try
            {
                return LoadReportFromFile(drillthrough.ReportName, Document.PageReport.ResourceLocator,
                    Document.PageReport.ConfigurationProvider);
            }
            catch (Exception exception)
            {
                errorHandler.HandleError(RdlxDocumentModelException.DrillthroughReportNotFoundOrFailed(drillthrough, exception));

                return null;
            }
        }

        public string GetTooltipText(HitTestInfoBase hitTest)
        {
            if (!(hitTest is HitTestInfo hitTestInfo))
            {
                return null;
            }

            return hitTestInfo.GetTooltip();
        }

        #endregion Interactivity

        private static string GetBookmarkNotFoundErrorMessage(string bookmarkLink)
        {
            return string.Format(Resources.Error_BookmarkNotFound, bookmarkLink);
        }

        /// <summary>Page without items. Used when document not rendered yet.</summary>
        private class EmptyPage : IPage
        {
            private EmptyPage() { }

            /// <summary>
            /// Shared zero-length array returned for every GetItems call.
            /// </summary>
            private static readonly IPageItem[] EmptyArray = new IPageItem[ 0 ];

            public static readonly EmptyPage Instance = new EmptyPage();

            public PaperInfo PaperInfo => PaperInfo.Empty;

            public IList<IPageItem> GetItems()
            {
                return EmptyArray;
            }

            public IPageItem GetItem( int itemIndex )
            {
                // No index is valid on a page without items.
                throw new IndexOutOfRangeException();
            }
        }

        /// <summary>
        /// Holds what a hit test found under one point: the first real action, the first click or
        /// mouse-down key, and the first tooltip.
        /// </summary>
        internal class HitTestInfo : HitTestInfoBase
        {
            private readonly QuaveRen.Extensibility.Rendering.Components.IAction _action;
            private readonly ActionKey _actionKey;
            private readonly string _toolTip;

            public HitTestInfo(List<InteractiveArea> actions, PointF point)
            {
                // Events are accepted when any area has an action other than None, or listens for
                // click or mouse-down.
                AcceptsEvents = actions.Any(x => !(x.Action == null || x.Action.ActionType == ActionType.None) ||
                                                 x.EventType == InteractiveEventTypes.Click ||
                                                 x.EventType == InteractiveEventTypes.MouseDown);
                Point = point;
                ShowTooltip = actions.Any(x => x.Tooltip != null);

                // An action whose type is None counts as no action.
                _action = actions.FirstOrDefault(x => x.Action != null && x.Action.ActionType != ActionType.None)?.Action;
                // When no area listens for click or mouse-down, the key is built from an empty
                // string, which ProcessOnClick checks for.
                _actionKey = actions.FirstOrDefault(x =>
                    x.EventType == InteractiveEventTypes.Click || x.EventType == InteractiveEventTypes.MouseDown)
                    ?.ActionKey ?? (ActionKey)string.Empty;
                var tooltip = actions.FirstOrDefault(x => x.Tooltip != null)?.Tooltip;
                if (tooltip != null)
                {
                    // The tooltip's Label is preferred, and Value is used when Label is null or
                    // empty.
                    this._toolTip = !string.IsNullOrEmpty(tooltip.Label) ? tooltip.Label : tooltip.Value;
                }
            }

            public PointF Point { get; private set; }

            public QuaveRen.Extensibility.Rendering.Components.IAction GetAction()
            {
                return _action;
            }

            public ActionKey GetToggleOrSort()
            {
                return _actionKey;
            }

            public string GetTooltip()
            {
                return _toolTip;
            }
        }

        /// <summary>
        /// Builds exceptions from resource messages, keeping the original failure as the inner
        /// exception.
        /// </summary>
        private class RdlxDocumentModelException
        {
            public static Exception DrillthroughReportParametersFailed(Exception inner) =>
                new Exception(Resources.DrillthroughReportParametersFailed, inner);

            public static Exception DrillthroughReportNotFoundOrFailed(IDrillthrough drillthrough, Exception inner) =>
                new Exception(string.Format(Resources.DrillthroughReportNotFoundOrFailed, drillthrough.ReportName), inner);

            public static Exception DrillthroughReportNotFoundOrFailed(DrillthroughAction drillthrough, Exception inner) =>
                new Exception(string.Format(Resources.DrillthroughReportNotFoundOrFailed, drillthrough.ReportName), inner);
        }
    }
}
