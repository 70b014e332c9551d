/*
 * Adapts a paginated report document and its rendered output to the viewer's interactive document
 * model. Pages come from the renderer, and clicks are hit-tested against each page's interactive
 * areas, then turned into viewer actions or document changes. HitTest first resolves a click into
 * a HitTestResult, which ProcessOnClick then dispatches. Slicer, toggle and sort clicks replay
 * action keys into the PageDocument and request relayout, apply-parameters clicks rewrite report
 * parameter values, and bookmark, hyperlink and drillthrough clicks become viewer actions.
 * Bookmark targets beyond the renderer's preview page limit count as disabled, and hit testing
 * yields only empty results until SetInteractiveOn is called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using GrapeCity.QuaveRen.Configuration;
using GrapeCity.QuaveRen.Core.Rendering.Interactivity;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Extensibility;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Viewer.Common.Properties;
using GrapeCity.QuaveRen.Viewer.Common.Rdlx;
using GrapeCity.QuaveRen.Viewer.Win;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.DocumentModel;
using GrapeCity.Viewer.Common.Model.Interactivity;
using Action = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Action;
using ApplyParametersAction = GrapeCity.QuaveRen.Extensibility.Rendering.Components.ApplyParametersAction;
using DocumentSlicerParameter = GrapeCity.QuaveRen.Core.Rdl.DocumentSlicerParameter;
using DrillthroughAction = GrapeCity.QuaveRen.Extensibility.Rendering.Components.DrillthroughAction;
using IAction = GrapeCity.QuaveRen.Extensibility.Rendering.Components.IAction;
using Parameter = GrapeCity.QuaveRen.Core.Rendering.ReportParameters.Parameter;
using ParameterValue = GrapeCity.QuaveRen.Core.Rendering.ReportParameters.ParameterValue;
using ParameterValueCollection = GrapeCity.QuaveRen.Core.Rendering.ReportParameters.ParameterValueCollection;
using Size = GrapeCity.Viewer.Common.Size;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
    /// <summary>
    /// The renderer may be null, in which case every page is the empty page and no interactivity is
    /// found; the annotations host is created lazily and released in Dispose.
    /// </summary>
    [DocumentRenderer(typeof(RdlxDocumentRenderer.Factory))]
    internal class InteractiveReportDocument : BaseDocumentModelImpl, IInteractiveDocument, IDisposable, IRendererProvider
    {
        /// <summary>
        /// May be null; GetPage, GetInteractivity and the bookmark checks each test for that and
        /// fall back to empty results or enabled actions.
        /// </summary>
        private readonly IRenderedReport _renderer;
        /// <summary>
        /// Created on first read of AnnotationsDocument and disposed in Dispose.
        /// </summary>
        private DocumentModelHost _externalAnnotationsDocument;
        /// <summary>
        /// Key of the metadata entry in the layout tree that maps bookmark names to their layout
        /// areas.
        /// </summary>
        private const string BookmarksMap = ".Bookmarks";
        /// <summary>
        /// False until SetInteractiveOn is called; while false, HitTest returns only
        /// HitTestInfoBase.Empty.
        /// </summary>
        private bool _isInteractiveOn;

        public InteractiveReportDocument(PageDocument document, IRenderedReport renderer, List<ActionKey> clickHistory = null)
        {
            // Only the document is required; the renderer may be null.
            if (document == null)
            {
                throw new ArgumentNullException(nameof(document));
            }
            Document = document;
            _renderer = renderer;
        }

        internal PageDocument Document { get; private set; }

        public override Size PaperSize => Size.Empty;

        /// <summary>
        /// A missing renderer or an index outside 0..PageCount-1 yields the shared empty page
        /// instead of an exception, so pageIndex -1 or pageIndex equal to PageCount both return
        /// EmptyPage2.Instance.
        /// </summary>
        public override IPage GetPage(int pageIndex)
        {
            if (_renderer == null || pageIndex < 0 || pageIndex >= PageCount)
            {
                return EmptyPage2.Instance;
            }
            return new PageAdapter(_renderer.GetPage(pageIndex));
        }
        /// <summary>
        /// Used for drillthrough targets; it never returns null, failing with an exception instead,
        /// which GetDrillThroughPageDocument turns into an error report.
        /// </summary>
        private static PageDocument LoadReportFromFile(string reportName, ResourceLocator resourceLocator, IConfigurationProvider configurationProvider)
        {
            // Three candidates are tried in order and the first existing file wins: the name as
            // given, then the name with its extension changed to rdl and rdlx under the locator's
            // base directory. For "Sales" with base path /reports that is "Sales",
            // "/reports/Sales.rdl" and "/reports/Sales.rdlx"; without a locator or base URI all
            // three are the bare name.
            string fileName = new[] { null, "rdl", "rdlx" }
                .Select(ext => ext == null || resourceLocator?.BaseUri == null ? reportName : Path.Combine(resourceLocator.BaseUri.LocalPath, Path.ChangeExtension(reportName, ext)))
                .FirstOrDefault(File.Exists);

            PageReport report = null;
            // With no file on disk, the resource locator is asked for the report by name;
            // FileNotFoundException is thrown when there is no locator or the resource stream is
            // null or empty.
            if (string.IsNullOrEmpty(fileName))
            {
                if (resourceLocator == null)
                {
                    throw new FileNotFoundException(reportName);
                }

                Resource resource = resourceLocator.GetResource(new ResourceInfo(reportName, ResourceType.Unknown));
                if (resource.Value == null || resource.Value.Length == 0)
                {
                    throw new FileNotFoundException(reportName);
                }
                else
                {
                    report = new PageReport(new StreamReader(resource.Value));
                }
            }
            else
            {
                report = new PageReport(new FileInfo(fileName));
            }

            // The loaded report takes the locator and configuration passed in, which
            // GetDrillThroughPageDocument reads from the parent report.
            report.ResourceLocator = resourceLocator;
            report.ConfigurationProvider = configurationProvider;
            return new PageDocument(report);
        }

        /// <summary>
        /// Built on first access around this document; Dispose clears the field, so a later read
        /// builds a new host.
        /// </summary>
        public override DocumentModel AnnotationsDocument
        {
            get
            {
                if (_externalAnnotationsDocument == null)
                {
                    _externalAnnotationsDocument = new DocumentModelHost(this);
                }

                return _externalAnnotationsDocument.Document;
            }
        }

        IRenderedReport IRendererProvider.Renderer => _renderer;

        /// <summary>
        /// Only the annotations host is disposed here; the PageDocument and renderer are not
        /// touched.
        /// </summary>
        public void Dispose()
        {
            if (_externalAnnotationsDocument != null)
            {
                _externalAnnotationsDocument.Dispose();
            }

            _externalAnnotationsDocument = null;
        }
        /// <summary>
        /// One-way switch; nothing in this class turns interactivity off again.
        /// </summary>
        public void SetInteractiveOn()
        {
            _isInteractiveOn = true;
        }
        /// <summary>
        /// Returns Empty when the page has no interactivity, interactivity is off, or nothing
        /// enabled was hit; otherwise every area under the point goes into the result.
        /// </summary>
        public HitTestInfoBase HitTest(int pageIndex, float x, float y)
        {
            IInteractivity interactivity = GetInteractivity(pageIndex);

            if (ReferenceEquals(interactivity, null))
            {
                return HitTestInfoBase.Empty;
            }

            if (!_isInteractiveOn)
            {
                return HitTestInfoBase.Empty;
            }

            // Viewer coordinates are multiplied by 1440 before testing, the inverse of the 1/1440
            // scale CreateBookmarkAction applies to layout bounds; a point at 0.5, 2 is tested at
            // 720, 2880.
            PointF point = new PointF(x * 1440, y * 1440);

            List<InteractiveArea> areas = interactivity.HitTest(point).ToList();

            // An area with no action counts as enabled because IsActionEnabled restricts only
            // bookmark links, so this is empty only when nothing was hit or every hit area holds a
            // bookmark link beyond the preview limit.
            if (!areas.Any(a => IsActionEnabled(a.Action)))
            {
                return HitTestInfoBase.Empty;
            }

            return new HitTestResult(areas, point);
        }

        /// <summary>
        /// Gives ChangeResult.Empty when nothing applies, Relayout when the document itself
        /// changed, or Action carrying a converted viewer action, which is null for action types
        /// ConvertAction does not map or when a bookmark or drillthrough cannot be resolved.
        /// </summary>
        public ChangeResult ProcessOnClick(HitTestInfoBase hitTest, IErrorHandler errorHandler)
        {
            // Checked before anything else because the bookmark, parameter and drillthrough paths
            // all report through the handler.
            if (errorHandler == null)
            {
                throw new ArgumentNullException(nameof(errorHandler));
            }

            if (hitTest is HitTestResult hitTestInfo)
            {
                if (hitTestInfo.GetAction() is IAction action)
                {
                    // Checked again because HitTest only required some hit area to be enabled, not
                    // the one whose action GetAction returns.
                    if (!IsActionEnabled(action))
                    {
                        return ChangeResult.Empty;
                    }

                    if (action is SliceAction sliceAction)
                    {
                        return OnClickSlice(sliceAction);
                    }
                    else if (action is ApplyParametersAction applyParametersAction)
                    {
                        return OnClickApplyParameters(applyParametersAction, errorHandler);
                    }
                    else
                    {
                        return new ChangeResult(ChangeType.Action, ConvertAction(action, errorHandler));
                    }
                }
                else
                {
                    // Without an action the click may be a toggle or sort; HitTestResult stores an
                    // empty key when no Click or MouseOver area was hit, and this branch relies on
                    // that empty key.
                    var actionKey = hitTestInfo.GetToggleOrSort();
                    if (actionKey.ToString() != string.Empty)
                    {
                        ApplyToggleSort(actionKey);
                        return new ChangeResult(ChangeType.Relayout, null);
                    }
                    else
                    {
                        return ChangeResult.Empty;
                    }
                }
            }

            return ChangeResult.Empty;
        }
        private ChangeResult OnClickSlice(SliceAction sliceAction)
        {
            // Each slicer contributes one action key, and all are replayed together as the click
            // history of a single ApplyInteractivity call.
            var clickHistory = sliceAction.Slicers.Select(x => x.GenerateActionKey()).ToArray();
            Document.ApplyInteractivity(new InteractiveActions() { ClickHistory = clickHistory });
            return new ChangeResult(ChangeType.Relayout, null);
        }
        private void ApplyToggleSort(ActionKey actionKey)
        {
            // A toggle or sort is replayed as a one-entry click history.
            Document.ApplyInteractivity(new InteractiveActions() { ClickHistory = new[] { actionKey } });
        }
        private IInteractivity GetInteractivity(int pageIndex)
        {
            // Null when there is no renderer, which HitTest treats as no interactivity.
            return _renderer?.GetPage(pageIndex).Interactivity;
        }
        /// <summary>
        /// Only bookmark links can be disabled: with a renderer and a nonzero PreviewPagesLimit, a
        /// link is enabled only when its target is in the bookmarks map on a page at or below the
        /// limit. With limit 5, a target on page 5 is enabled, one on page 6 is not, and a missing
        /// target is disabled.
        /// </summary>
        private bool IsActionEnabled(IAction action)
        {
            if (action is BookmarkLinkAction value)
            {
                if (_renderer == null)
                {
                    return true;
                }

                // A limit of zero turns the check off, so the link is enabled without a lookup.
                if (_renderer.PreviewPagesLimit == 0)
                {
                    return true;
                }

                IReportLayout layout = _renderer.LayoutTree;
                if (layout == null)
                {
                    return false;
                }

                if (layout.MetadataDictionary == null)
                {
                    return false;
                }

                if (layout.MetadataDictionary[BookmarksMap] is IMetadataDictionary target)
                {
                    ILayoutArea area = target[value.Link]?.LayoutArea;
                    if (area != null)
                    {
                        return area.Page.PageNumber <= _renderer.PreviewPagesLimit;
                    }
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// Maps bookmark, hyperlink and drillthrough rendering actions to viewer actions; any other
        /// action type gives null.
        /// </summary>
        private GrapeCity.Viewer.Common.Model.Interactivity.IAction ConvertAction(IAction renderingAction, IErrorHandler errorHandler)
        {
            if (renderingAction is BookmarkLinkAction bookmarkLink)
            {
                return CreateBookmarkAction(bookmarkLink.Link, errorHandler);
            }

            if (renderingAction is HyperLinkAction hyperLink)
            {
                return new HyperlinkAction(hyperLink.Link);
            }

            if (renderingAction is DrillthroughAction drillthrough)
            {
                return CreateDrillthroughAction(drillthrough, errorHandler);
            }

            return null;
        }

        private BookmarkAction CreateBookmarkAction(string bookmarkLink, IErrorHandler errorHandler)
        {
            // A missing layout or metadata dictionary returns null without a warning, while a
            // bookmark absent from the map is reported as a warning below.
            IReportLayout layout = _renderer?.LayoutTree;
            if (layout == null)
            {
                return null;
            }

            if (layout.MetadataDictionary == null)
            {
                return null;
            }

            if (layout.MetadataDictionary[BookmarksMap] is IMetadataDictionary target)
            {
                ILayoutArea area = target[bookmarkLink]?.LayoutArea;
                if (area != null)
                {
                    // PageNumber is one-based and the viewer index zero-based; with limit 5, page
                    // 6 gives index 5, which is rejected, matching IsActionEnabled.
                    int pageIndex = area.Page.PageNumber - 1;

                    if (_renderer?.PreviewPagesLimit > 0 && pageIndex >= _renderer?.PreviewPagesLimit)
                    {
                        return null;
                    }

                    // Layout bounds are divided by 1440 for the viewer, so a top of 2880 becomes
                    // 2.
                    var bounds = new Rect(area.Left, area.Top, area.Width, area.Height);
                    return new BookmarkAction(pageIndex, bounds.Scale(1.0 / 1440));
                }
            }

            var errorMessage = GetBookmarkNotFoundErrorMessage(bookmarkLink);
            errorHandler.HandleError(new ErrorInfo(ErrorInfo.Level.Warning, errorMessage));
            return null;
        }
        /// <summary>
        /// Entries are applied in order to the report parameters of the same name; the first
        /// invalid entry stops the loop with a warning and ChangeResult.Empty, by which time
        /// earlier entries have already had CurrentValue assigned. Changed visible parameters are
        /// returned with a Relayout result, while hidden ones change the document but are not
        /// listed.
        /// </summary>
        private ChangeResult OnClickApplyParameters(ApplyParametersAction action, IErrorHandler errorHandler)
        {
            var parameters = new List<IParameter>();

            foreach (ApplyParametersActionValue currentParameter in action.Parameters)
            {
                // Null and empty names are reported with different placeholders, so the warning
                // shows which one occurred.
                if (currentParameter.Name == null)
                {
                    return ShowApplyParametersErrorAndReturnChangeEmptyResult(
                        string.Format(Resources.InvalidParameter, "null"));
                }

                if (currentParameter.Name == String.Empty)
                {
                    return ShowApplyParametersErrorAndReturnChangeEmptyResult(
                           string.Format(Resources.InvalidParameter, "\"\""));
                }

                Parameter parameter = Document.Parameters[currentParameter.Name];
                if (parameter == null)
                {
                    return ShowApplyParametersErrorAndReturnChangeEmptyResult(
                         string.Format(Resources.ParameterNotFoundError, currentParameter.Name));
                }

                switch (currentParameter.Type)
                {
                    case ApplyParameterType.Value:
                        {
                            // A multi-value parameter always receives an array, even for a single
                            // value.
                            parameter.CurrentValue = parameter.MultiValue ? MakeMultuValuesInArray(currentParameter.Value) : currentParameter.Value;
                            if (!parameter.Hidden)
                            {
                                parameters.Add(new ReportParameter(currentParameter.Name, GetValues(parameter).ToList()));
                            }
                            break;
                        }
                    case ApplyParameterType.System:
                        {
                            // Resets to defaults: a single-value parameter takes the first default
                            // or null, and a multi-value one takes all defaults as an array, or
                            // null when there are none.
                            var defaultValues = parameter.DefaultValues?.OfType<ParameterValue>()
                                .Select(x => x.Value).ToArray();
                            parameter.CurrentValue = !parameter.MultiValue
                                ? defaultValues?.FirstOrDefault()
                                : defaultValues?.Length > 0
                                ? defaultValues
                                : null;
                            if (!parameter.Hidden)
                            {
                                parameters.Add(new ReportParameter(currentParameter.Name, GetValues(parameter).ToList()));
                            }
                            break;
                        }
                    case ApplyParameterType.Toggle:
                        {
                            // Toggle applies only to multi-value parameters; for the others,
                            // continue moves on to the next entry of the foreach.
                            if (!parameter.MultiValue)
                            {
                                continue;
                            }
                            try
                            {
                                // With no current value, the clicked value starts a new selection;
                                // otherwise it is added to or removed from the current array, so
                                // toggling 2 on [1, 2, 3] gives [1, 3] and toggling 4 gives [1, 2,
                                // 3, 4].
                                parameter.CurrentValue = parameter.CurrentValue == null
                                    ? MakeMultuValuesInArray(currentParameter.Value)
                                    : ToggleItemInArray((object[])parameter.ValuesArray, currentParameter.Value);
                                if (!parameter.Hidden)
                                {

                                    parameters.Add(new ReportParameter(currentParameter.Name, GetValues(parameter).ToList()));
                                }
                            }
                            catch (FormatException)
                            {
                                // A FormatException during the toggle ends the whole action with
                                // the toggle format warning.
                                return ShowApplyParametersErrorAndReturnChangeEmptyResult(
                                    Resources.Toggle_parameter_format_error);
                            }
                            break;
                        }
                }
            }
            // The viewer receives only the changed visible parameters, each paired with its values
            // as read back from the parameter.
            return new ChangeResult(ChangeType.Relayout, new GrapeCity.Viewer.Common.Model.Interactivity.ApplyParametersAction(parameters));

            // The message is formatted once more with any extra arguments, and the result is
            // passed twice to ErrorInfo as a warning.
            ChangeResult ShowApplyParametersErrorAndReturnChangeEmptyResult(string message, params object[] arguments)
            {
                string log = string.Format(message, arguments);
                errorHandler.HandleError(new ErrorInfo(ErrorInfo.Level.Warning, log, log));
                return ChangeResult.Empty;
            }
        }

        /// <summary>
        /// Yields each ParameterValue's Value from the parameter's value collection; callers
        /// materialize it with ToList right after assigning CurrentValue.
        /// </summary>
        private static IEnumerable<object> GetValues(Parameter parameter)
        {
            var values = parameter.Values as ParameterValueCollection;
            foreach (ParameterValue value in values)
            {
                yield return value.Value;
            }
        }
        /// <summary>
        /// A value that already enumerates T is copied into an array, and anything else becomes a
        /// one-element array; when T is object, a string stays whole because it enumerates char
        /// rather than object.
        /// </summary>
        private static T[] MakeMultuValuesInArray<T>(T value)
        {
            if (value is IEnumerable<T> enumerable)
            {
                return enumerable.ToArray();
            }
            return new[] { value };
        }

        /// <summary>
        /// Items are compared as Variants, so matching uses Variant equality rather than reference
        /// equality; a null array becomes a one-item array holding the item.
        /// </summary>
        private static T[] ToggleItemInArray<T>(T[] array, T item)
        {
            if (array == null)
            {
                return new[] { item };
            }
            Variant varItem = Variant.FromObject(item);
            int index = Array.FindIndex(array, obj => Variant.FromObject(obj) == varItem);
            return index < 0 ? AddItem(array, item) : RemoveItemAt(array, index);
        }

        /// <summary>
        /// Returns a new array one shorter by copying the parts before and after index; for [a, b,
        /// c, d] and index 1, the first copy takes a and the second puts c and d at positions 1 and
        /// 2. Index must lie within the array.
        /// </summary>
        public static T[] RemoveItemAt<T>(T[] array, int index)
        {
            T[] newArray = new T[array.Length - 1];

            if (index > 0)
                Array.Copy(array, 0, newArray, 0, index);

            if (index < array.Length - 1)
                Array.Copy(array, index + 1, newArray, index, array.Length - index - 1);

            return newArray;
        }

        /// <summary>
        /// Returns a new array holding a copy of the original with item appended; the input array
        /// is not modified.
        /// </summary>
        public static T[] AddItem<T>(T[] array, T item)
        {
            T[] newArray = new T[array.Length + 1];
            Array.Copy(array, newArray, array.Length);
            newArray[array.Length] = item;
            return newArray;
        }

        /// <summary>
        /// Loads the target report, copies matching drillthrough values into its parameters and
        /// wraps it as a viewer action; a failed load or parameter step gives null after the error
        /// has been reported.
        /// </summary>
        private GrapeCity.Viewer.Common.Model.Interactivity.DrillthroughAction CreateDrillthroughAction(DrillthroughAction drillthrough, IErrorHandler errorHandler)
        {
            PageDocument drillThroughReport = GetDrillThroughPageDocument(drillthrough, errorHandler);
            if (drillThroughReport == null)
            {
                return null;
            }

            try
            {
                // Apply passed parameters from View to report.
                for (var i = 0; i < drillThroughReport.Parameters.Count; i++)
                {
                    // Each target parameter takes the first drillthrough parameter with an
                    // ordinally equal, case-sensitive name and a non-null value; unmatched
                    // parameters keep their loaded values.
                    Parameter currentParameter = drillThroughReport.Parameters[i];
                    foreach (DrillthroughParameter drillThroughParameter in drillthrough.Parameters)
                    {
                        if (currentParameter.Name.Equals(drillThroughParameter.Name, StringComparison.Ordinal) && drillThroughParameter.Value != null)
                        {
                            // An array replaces the value list only when it has items; an empty
                            // array leaves the existing values and adds nothing.
                            if (drillThroughParameter.Value is Array)
                            {
                                var items = (object[])drillThroughParameter.Value;
                                if (items.Length > 0)
                                {
                                    currentParameter.Values.Clear();
                                }

                                foreach (object val in items)
                                {
                                    currentParameter.Values.Add(new ParameterValue() { Value = val });
                                }
                            }
                            else
                            {
                                // A single value goes through CurrentValue instead of the value
                                // list.
                                currentParameter.CurrentValue = drillThroughParameter.Value;
                            }
                            break;
                        }
                    }
                }

                // The loaded document is wrapped for the viewer and passed this report's
                // PageDocument through InitializeReportHandlers before being returned.
                RdlReport report = new RdlReport(drillThroughReport, true);

                report.Document.InitializeReportHandlers(Document);
                return new GrapeCity.Viewer.Common.Model.Interactivity.DrillthroughAction(report);
            }
            catch (Exception exception)
            {
                // Any failure while applying parameters or wrapping the report is reported as a
                // parameters failure and yields no action.
                errorHandler.HandleError(DrillthroughErrors.DrillthroughReportParametersFailed(exception));
                return null;
            }
        }
        /// <summary>
        /// Being virtual, a derived class can replace the loading step; the default loads by report
        /// name with the parent report's resource locator and configuration, reports any failure,
        /// and returns null.
        /// </summary>
        internal virtual PageDocument GetDrillThroughPageDocument(DrillthroughAction drillthrough, IErrorHandler errorHandler)
        {
            try
            {
                return LoadReportFromFile(drillthrough.ReportName, Document.PageReport.ResourceLocator, Document.PageReport.ConfigurationProvider);
            }
            catch (Exception exception)
            {
                errorHandler.HandleError(DrillthroughErrors.DrillthroughReportNotFoundOrFailed(drillthrough, exception));
                return null;
            }
        }

        /// <summary>
        /// Returns null for any hit test that is not a HitTestResult.
        /// </summary>
        public string GetTooltipText(HitTestInfoBase hitTest)
        {
            if (hitTest is HitTestResult hitTestInfo)
            {
                return hitTestInfo.GetTooltip();
            }

            return null;
        }

        private static string GetBookmarkNotFoundErrorMessage(string bookmarkLink)
        {
            return string.Format(Resources.Error_BookmarkNotFound, bookmarkLink);
        }

        /// <summary>
        /// Shared page with no items and empty paper info, returned by GetPage for unavailable
        /// pages.
        /// </summary>
        private class EmptyPage2 : IPage
        {
            private static readonly IPageItem[] EmptyArray = new IPageItem[0];

            public static readonly EmptyPage2 Instance = new EmptyPage2();

            private EmptyPage2()
            {
            }

            #region Implementation of IPage

            public PaperInfo PaperInfo => PaperInfo.Empty;

            public IList<IPageItem> GetItems()
            {
                return EmptyArray;
            }

            /// <summary>
            /// Always throws, since the page has no item at any index.
            /// </summary>
            public IPageItem GetItem(int itemIndex)
            {
                throw new IndexOutOfRangeException();
            }

            #endregion
        }

        /// <summary>
        /// Summarizes the areas under one point: whether any accepts events, the first real action,
        /// the first click or mouse-over action key, and the first tooltip.
        /// </summary>
        internal class HitTestResult : HitTestInfoBase
        {
            private readonly IAction _action;
            private readonly ActionKey _actionKey;
            private readonly string _toolTip;

            public HitTestResult(List<InteractiveArea> actions, PointF point)
            {
                AcceptsEvents = actions.Any(x =>
                  (x.Action != null && x.Action.ActionType != ActionType.None) ||
                  x.EventType == InteractiveEventTypes.Click ||
                  x.EventType == InteractiveEventTypes.MouseOver);
                Point = point;

                ShowTooltip = actions.Any(x => x.Tooltip != null);

                var actionElement = actions.FirstOrDefault(x => x.Action != null && x.Action.ActionType != ActionType.None);
                _action = actionElement?.Action;

                var toggleElement = actions.FirstOrDefault(x => x.EventType == InteractiveEventTypes.Click || x.EventType == InteractiveEventTypes.MouseOver);
                // When no Click or MouseOver area exists, the key is built from an empty string,
                // which ProcessOnClick reads as no toggle or sort.
                _actionKey = toggleElement?.ActionKey ?? string.Empty;

                var tooltipElement = actions.FirstOrDefault(x => x.Tooltip != null);
                var tooltip = tooltipElement?.Tooltip;
                if (tooltip != null)
                {
                    // The tooltip's Label is preferred; a null or empty Label falls back to Value.
                    _toolTip = !string.IsNullOrEmpty(tooltip.Label) ? tooltip.Label : tooltip.Value;
                }
            }

            public PointF Point { get; private set; }

            public IAction GetAction()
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
        /// Builds exceptions with localized messages that keep the original failure as the inner
        /// exception, for passing to the error handler.
        /// </summary>
        private class DrillthroughErrors
        {
            public static Exception DrillthroughReportParametersFailed(Exception inner)
            {
                return new Exception(Resources.DrillthroughReportParametersFailed, inner);
            }

            public static Exception DrillthroughReportNotFoundOrFailed(IDrillthrough drillthrough, Exception inner)
            {
                return new Exception(string.Format(Resources.DrillthroughReportNotFoundOrFailed, drillthrough.ReportName), inner);
            }

            public static Exception DrillthroughReportNotFoundOrFailed(DrillthroughAction drillthrough, Exception inner)
            {
                return new Exception(string.Format(Resources.DrillthroughReportNotFoundOrFailed, drillthrough.ReportName), inner);
            }
        }
    }
}
