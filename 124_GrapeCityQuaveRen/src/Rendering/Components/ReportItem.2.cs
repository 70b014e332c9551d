/*
 * Wraps one report item definition, through its compiled program and its data scope, as a render
 * component that layouts, toggles, the document map and expressions can query. Nearly every
 * property reads from Program, from the definition it exposes, or from the rendering context it
 * carries. The item also serves as its own expression evaluation context: names and calls are
 * forwarded to the data scope's context, with "Me", "DocumentMap" and the item's own properties
 * added on top. ReportItemKey (scope id, item name and report internal name) is the item's
 * identity for toggle lookups, equality and hashing.
 */
namespace GrapeCity.QuaveRen.Rendering.Components
{
    using Data;
    using Expressions;
    using Expressions.Remote.GlobalDataTypes;
    using GrapeCity.QuaveRen.Core.Rendering;
    using Enterprise.Data.DataEngine;
    using Enterprise.Data.DataEngine.ExpressionEvaluation;
    using Enterprise.Data.DataEngine.DataProcessing;
    using static Enterprise.Data.DataEngine.DataDefinitions;
    using static Enterprise.Data.DataEngine.ExpressionEvaluation.Eval;
    using Enterprise.Data.Expressions;
    using Enterprise.Data.Expressions.Evaluation;
    using ReportsCore.Rendering.Components.ToC;
    using Rendering.Components.Interfaces;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Abstract base for report items; TItem is the definition type and TProgram the program that
    /// exposes that definition, the rendering context and the computed values.
    /// </summary>
    internal abstract class ReportItem<TItem, TProgram> : RenderComponent, Extensibility.Rendering.Components.IReportItemRenderInfo, GrapeCity.QuaveRen.Rendering.Components.IReportItemInternal,
        Extensibility.Rendering.Components.IReportItem, Extensibility.Rendering.Components.IRenderComponent, IServiceProvider, Extensibility.Rendering.Components.IDocumentMapItem,
        ITocAnchoredItem, Extensibility.Layout.IContentRange, Extensibility.Rendering.Components.IToggleReceiver, IDocumentMapService, IDataScopeInternal, Extensibility.Rendering.Components.IDataScope,
        IExpressionEvaluatorService, IEvaluationContext, IExpressionContext, IDynamicObject, Extensibility.Rendering.Components.IStaticable
        where TItem : PageReportModel.ReportItem
        where TProgram : class, IReportItemProgram<TItem>
    {
        /// <summary>
        /// Only program is checked for null; dataScope may be null, and several members below fall
        /// back to defaults (id -1, empty scope and content, no parents) when it is.
        /// </summary>
        protected ReportItem(TProgram program, IDataScopeInternal dataScope)
        {
            if (program == null)
                throw new ArgumentNullException(nameof(program));

            Program = program;
            DataScope = dataScope;
        }

        /// <summary>
        /// Items with no data scope use id -1, so two such items with the same name in the same
        /// report get equal keys and count as equal in Equals.
        /// </summary>
        public ReportItemKey ReportItemKey => new ReportItemKey(DataScope?.Id ?? -1, ReportItemDefinition.Name, RenderingContext.ReportInternalName);

        public TProgram Program { get; private set; }

        public virtual bool RequiresRenderingServices => Program.RequiresRenderingServices;

        /// <summary>
        /// Casting to the base-definition program interface relies on TProgram also implementing it
        /// for PageReportModel.ReportItem; the cast throws otherwise.
        /// </summary>
        IReportItemProgram<PageReportModel.ReportItem> IReportItemInternal.Program => (IReportItemProgram<PageReportModel.ReportItem>)Program;

        public Extensibility.Rendering.Components.IReport ParentReport => RenderingContext.Report;

        Extensibility.Rendering.Components.IReportItem Extensibility.Layout.IContentRange.Owner => this;

        /// <summary>
        /// Items that do not affect the document map resolve to DocumentMapNode.Empty, so their
        /// anchor is that node's bookmark.
        /// </summary>
        string ITocAnchoredItem.Anchor => ResolveNode().Bookmark;

        /// <summary>
        /// Only the expression evaluator is answered here; every other service request is passed on
        /// to the rendering context.
        /// </summary>
        public override object GetService(Type serviceType)
        {
            if (serviceType == typeof(IExpressionEvaluatorService))
                return ExpressionEvaluator;
            return RenderingContext.GetService(serviceType);
        }

        /// <summary>
        /// Three cases: no Visibility means visible; a ToggleItem means the Hidden expression is
        /// evaluated here once and the toggle states decide; otherwise the program computes
        /// visibility against the data scope.
        /// </summary>
        public virtual bool Hidden
        {
            get
            {
                var visibility = ReportItemDefinition.Visibility;
                if (visibility == null)
                    return false;
                if (!string.IsNullOrEmpty(visibility.ToggleItem))
                {
                    // MUST be done the way it done here - we must not calc the visibility twice
                    var initialHiddenState = (bool?)DataScope.Evaluate(visibility.Hidden) ?? false;
                    return IsToggleItemHidden(initialHiddenState);
                }

                return Program.Hidden(DataScope);
            }
        }

        /// <summary>
        /// Returns true as soon as any parent toggle makes the item hidden. For example, with
        /// initialHiddenState false and a parent whose toggle state has changed, isChildHidden
        /// becomes true and the item is hidden without checking its own toggle.
        /// </summary>
        private bool IsToggleItemHidden(bool initialHiddenState)
        {
            IList<ReportItemKey> parentToggles = RenderingContext.Interactivity.ToggleStates.GetParentToggles(this.ReportItemKey);
            if (parentToggles != null)
            {
                var isChildHidden = false;
                foreach (var parent in parentToggles)
                {
                    // Null keys in the parent list are skipped; isChildHidden then keeps its last
                    // value, which can only be false because a true value returns at once.
                    if (!parent.Equals(ReportItemKey.Null))
                    {
                        isChildHidden = RenderingContext.Interactivity.ToggleStates.IsToggleStateChanged(parent)
                            ? !initialHiddenState
                            : initialHiddenState;
                    }
                    if (isChildHidden)
                        return true;
                }
            }
            // With no parent hiding the item, its own toggle decides: a changed toggle inverts
            // the initial hidden state, otherwise the initial hidden state is returned as is.
            var isToggleStateChanged =
                DataScope.IsToggleStateChanged(RenderingContext, ReportItemDefinition, this.ReportItemDefinition.Visibility.ToggleItem);
            // initialHiddenState is reused here, so visibility is evaluated only once.
            return isToggleStateChanged ? !initialHiddenState : initialHiddenState;
        }

        /// <summary>
        /// Only text boxes and images get actions; every other item kind, and an item whose program
        /// has no action, reports NoAction.Instance.
        /// </summary>
        public virtual Extensibility.Rendering.Components.IAction Action
        {
            get
            {
                if (this is Extensibility.Rendering.Components.ITextBox || this is Extensibility.Rendering.Components.IImage)
                {
                    if (Program.Action == null)
                        return NoAction.Instance;

                    // The action is built against this item's data scope; the second argument is
                    // passed as null.
                    return Program.Action.Create(DataScope, null);
                }

                return NoAction.Instance;
            }
        }
        /// <summary>
        /// Null when the item has no Visibility or no toggle item.
        /// </summary>
        public string ToggleItem => ReportItemDefinition.Visibility?.ToggleItem;

        /// <summary>
        /// The base item ignores clicks and reports no change; derived items override this to
        /// react.
        /// </summary>
        public virtual Extensibility.Rendering.Components.ChangeResult OnClick(Extensibility.Rendering.Components.IReportItem reportItem, int xPosition, int yPosition, string imageMapId,
            Extensibility.Rendering.Components.MouseButton button)
        {
            return Extensibility.Rendering.Components.ChangeResult.None;
        }

        public IDataScopeInternal DataScope
        {
            get;
            private set;
        }

        public Rendering.Components.Interfaces.IReportRenderingContext RenderingContext => Program.RenderingContext;

        public TItem ReportItemDefinition => Program.Definition;

        PageReportModel.ReportItem IReportItemInternal.ReportItemDefinition => ReportItemDefinition;

        public virtual string Name => ReportItemDefinition.Name;

        /// <summary>
        /// An empty or null DataElementName falls back to the item's Name.
        /// </summary>
        public virtual string DataElementName => string.IsNullOrEmpty(ReportItemDefinition.DataElementName) ? ReportItemDefinition.Name : ReportItemDefinition.DataElementName;

        public virtual Extensibility.Rendering.Components.DataElementOutput DataElementOutput
        {
            get
            {
                var dataElementOutput = ReportItemDefinition.DataElementOutput;
                // Auto is turned into Output before conversion, so the converter never receives
                // Auto from this property.
                if (dataElementOutput == PageReportModel.DataElementOutput.Auto)
                    dataElementOutput = PageReportModel.DataElementOutput.Output;

                return RenderTools.ConvertRdlDataElementOutput(dataElementOutput, ReportItemDefinition);
            }
        }

        /// <summary>
        /// An undefined Top or Left is reported as zero, so layouts always get a defined position.
        /// </summary>
        public PageReportModel.Length Top
        {
            get
            {
                var top = ReportItemDefinition.Top;
                return !top.IsUndefined ? top : PageReportModel.Length.Zero;
            }
        }

        public PageReportModel.Length Left
        {
            get
            {
                var left = ReportItemDefinition.Left;
                return !left.IsUndefined ? left : PageReportModel.Length.Zero;
            }
        }

        public virtual PageReportModel.Length Width => Program.Width;

        public virtual PageReportModel.Length Height => Program.Height;

        public string Bookmark => Program.Bookmark(this);

        public string ToolTip => Program.ToolTip(this);

        public virtual string Label => Program.Label(this);

        public int ZIndex => ReportItemDefinition.ZIndex;

        /// <summary>
        /// A new style is created on every read. When the program has no precompiled style, a style
        /// program is built from the definition's style using the current expression evaluator.
        /// </summary>
        public virtual Extensibility.Rendering.Components.IStyle Style
        {
            get
            {
                var style = ReportItemDefinition.Style;
                var program = Program.Style ?? RenderingContext.GetProgram(style, this, ExpressionEvaluator);

                return RenderingContext.CreateStyle(program, this);
            }
        }

        /// <summary>
        /// Uses the data scope when it can evaluate expressions; otherwise, or when there is no
        /// data scope, constant evaluation from the rendering context is used.
        /// </summary>
        protected IExpressionEvaluatorService ExpressionEvaluator => DataScope as IExpressionEvaluatorService ?? RenderingContext.ConstEvaluator;

        /// <summary>
        /// Left empty: the data scope and program are set in the constructor, so the arguments are
        /// ignored.
        /// </summary>
        public void Initialize(Extensibility.Rendering.Components.IDataScope dataScope, Extensibility.Rendering.IPropertyBag properties)
        {
        }

        /// <summary>
        /// Produces text such as "{TextBox Name:'Title'}", using the runtime type name.
        /// </summary>
        public override string ToString()
        {
            var typeName = GetType().Name;
            return $"{{{typeName} Name:'{Name}'}}";
        }

        public bool IsDynamicallyHidden => Program.IsDynamicallyHidden;

        public string StyleName => (string)ReportItemDefinition.Style.StyleName;

        public PageReportModel.TargetDeviceKind TargetDevice => Program.TargetDevice;

        public virtual bool KeepTogether => ReportItemDefinition.KeepTogether;

        #region IDocumentMapService

        /// <summary>
        /// The path is built from the numbers of the resolved document map node, so it is only
        /// meaningful for items that affect the document map.
        /// </summary>
        string IDocumentMapService.Path => TocItem.FormatLevels(ResolveNode().Numerics, () => RenderingContext.Report);

        int IDocumentMapService.Level => ResolveNode().Levels.Length;

        string IDocumentMapService.Label => ResolveNode().Label;

        /// <summary>
        /// In a subreport, the root report's document map context is used when it can resolve this
        /// item; otherwise the subreport's own context is searched.
        /// </summary>
        private DocumentMapNode ResolveNode()
        {
            return WillAffectDocumentMap() ? (RenderingContext.IsSubreport && RenderingContext.RootReportRenderingContext.DocumentMapContext?.ResolveNode(this) != null ? RenderingContext.RootReportRenderingContext.DocumentMapContext.FindNode(this) : RenderingContext.DocumentMapContext.FindNode(this)) : DocumentMapNode.Empty;
        }

        /// <summary>
        /// An item enters the document map if it has a label, or if it is a text box whose style
        /// sets a heading level above zero; checking the heading level builds the item's style.
        /// </summary>
        private bool WillAffectDocumentMap()
        {
            if (!((PageReportModel.ReportItem)this.ReportItemDefinition).Label.IsNullOrEmpty())
                return true;

            if (this is Extensibility.Rendering.Components.ITextBox && Style.HeadingLevel > 0)
                return true;

            return false;
        }

        #endregion

        #region IExpressionEvaluatorService

        /// <summary>
        /// Without a data scope, an empty array is returned so callers can iterate without a null
        /// check.
        /// </summary>
        Extensibility.Rendering.Components.IDataScope[] Extensibility.Rendering.Components.IDataScope.Parents => DataScope != null ? DataScope.Parents : new Extensibility.Rendering.Components.IDataScope[0];

        /// <summary>
        /// The expression runs over an empty record set with this item as the context, so names
        /// inside it resolve through IDynamicObject.GetValue below.
        /// </summary>
        object IExpressionEvaluatorService.Evaluate(ExpressionInfo expression)
        {
            return expression.Compile(null).Invoke(new Context(RecordSet.Empty, this)).ToObject();
        }

        bool IExpressionEvaluatorService.IsValid(ExpressionInfo expression)
        {
            return expression.IsValid();
        }

        #endregion

        #region IDataScopeInternal

        /// <summary>
        /// Falls back to the null scope and empty content when there is no data scope.
        /// </summary>
        DataTree<object>.Scope IDataScopeInternal.Scope => DataScope != null ? DataScope.Scope : DataTree<object>.Scope.Null;

        Content IDataScopeInternal.DataContent => DataScope != null ? DataScope.DataContent : Content.Empty;

        object IDataScopeInternal.GetFieldValue(int index)
        {
            // Field reads and region lookups are forwarded straight to the data scope.
            return DataScope.GetFieldValue(index);
        }

        /// <summary>
        /// The item itself is handed out as the evaluation context, so evaluation sees "Me" and the
        /// item's properties.
        /// </summary>
        IEvaluationContext IDataScopeInternal.EvaluationContext => this;

        IDataScopeInternal IDataScopeInternal.GetRegion(string name)
        {
            return DataScope.GetRegion(name);
        }

        #endregion

        #region IDataScope

        int Extensibility.Rendering.Components.IDataScope.Id => DataScope != null ? DataScope.Id : -1;

        #endregion

        #region IExpressionContext

        /// <summary>
        /// Culture is taken from the data scope's evaluation context.
        /// </summary>
        System.Globalization.CultureInfo IExpressionContext.Culture => ((IExpressionContext)this.DataScope.EvaluationContext).Culture;

        #endregion

        #region IDynamicObject

        /// <summary>
        /// Name matching is case-insensitive. "Me" returns the item and "DocumentMap" returns a new
        /// snapshot of path, label and level; other names are looked up in the data scope's context
        /// first.
        /// </summary>
        object IDynamicObject.GetValue(string name)
        {
            if (string.Equals(name, "Me", StringComparison.OrdinalIgnoreCase))
                return this;
            if (string.Equals(name, "DocumentMap", StringComparison.OrdinalIgnoreCase))
            {
                return new DocumentMapProperties()
                {
                    Path = (this as IDocumentMapService)?.Path ?? String.Empty,
                    Label = (this as IDocumentMapService)?.Label ?? String.Empty,
                    Level = (this as IDocumentMapService)?.Level ?? 0,
                };
            }

            var value = DataScope != null ? ((IDynamicObject)DataScope.EvaluationContext).GetValue(name) : null;
            // A null from the data scope, or no data scope, falls back to the item's own property
            // of that name.
            if (value == null)
                value = this.GetProperty(name);
            return value;
        }

        /// <summary>
        /// Function calls and forks are passed to the data scope's evaluation context, with no
        /// item-level handling.
        /// </summary>
        object IDynamicObject.Invoke(string name, object[] args)
        {
            return ((IDynamicObject)DataScope.EvaluationContext).Invoke(name, args);
        }

        IEvaluationContext IEvaluationContext.Fork(RenderingContext renderingContext)
        {
            return DataScope.EvaluationContext.Fork(renderingContext);
        }
        #endregion
        #region equals and hash code
        /// <summary>
        /// Any IReportItemInternal with an equal ReportItemKey is equal, whatever its concrete
        /// type.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as GrapeCity.QuaveRen.Rendering.Components.IReportItemInternal;
            if (other == null)
            {
                return false;
            }

            return object.Equals(this.ReportItemKey, other.ReportItemKey);
        }

        /// <summary>
        /// The hash comes from the same key as Equals, so equal items hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return this.ReportItemKey.GetHashCode();
        }
        #endregion

        /// <summary>
        /// Static only when both the program and its style are static; when Program.Style is
        /// null, a style program is built as in Style.
        /// </summary>
        public bool IsStatic => Program.IsStatic && (Program.Style ?? RenderingContext.GetProgram(ReportItemDefinition.Style, this, ExpressionEvaluator)).IsStatic;

        /// <summary>
        /// The render info key is the same ReportItemKey used for equality.
        /// </summary>
        ReportItemKey Extensibility.Rendering.Components.IReportItemRenderInfo.Key => this.ReportItemKey;

        /// <summary>
        /// The item is reported as having render-time expressions exactly when it requires
        /// rendering services.
        /// </summary>
        bool Extensibility.Rendering.Components.IReportItemRenderInfo.HasRenderTimeExpressions => this.RequiresRenderingServices;
    }
}
