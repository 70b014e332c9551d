/*
 * Wraps a custom report item supplied through the extensibility interfaces so the rendering engine
 * can handle it as an adapter. Each IReportItem member is forwarded to the wrapped item. The
 * constructor also stores the data scope, item program, report definition and rendering context
 * that belong to the engine and not to the extension. ReportItemKey builds its key from those
 * stored values. Equality and hashing go through the wrapped item, so an adapter equals the item
 * it wraps and any other adapter around an equal item.
 */
namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal class CustomReportItemAdapter : ExpressionItem, GrapeCity.QuaveRen.Extensibility.Rendering.Components.ICustomReportItem, GrapeCity.QuaveRen.Rendering.Components.Interfaces.ICustomReportItemAdapter
    {
        private GrapeCity.QuaveRen.Extensibility.Rendering.Components.ICustomReportItem originalReportItem;
        private GrapeCity.QuaveRen.Rendering.IDataScopeInternal dataScope;
        private GrapeCity.QuaveRen.Rendering.Components.IReportItemProgram<GrapeCity.QuaveRen.PageReportModel.ReportItem> program;
        private GrapeCity.QuaveRen.PageReportModel.ReportItem reportItemDefinition;
        private GrapeCity.QuaveRen.Rendering.Components.Interfaces.IReportRenderingContext renderingContext;
        /// <summary>
        /// The members from here through KeepTogether add no behavior: each forwards to the wrapped
        /// item, so its result is whatever that item returns.
        /// </summary>
        public object GetService(System.Type serviceType) => this.OriginalReportItem.GetService(serviceType);
        public System.Collections.Generic.IEnumerable<GrapeCity.QuaveRen.Extensibility.Rendering.Components.IRenderComponent> RenderComponents => this.OriginalReportItem.RenderComponents;
        public string Label => this.OriginalReportItem.Label;
        public string Name => this.OriginalReportItem.Name;

        public string DataElementName => this.OriginalReportItem.DataElementName;
        public GrapeCity.QuaveRen.Extensibility.Rendering.Components.DataElementOutput DataElementOutput => this.OriginalReportItem.DataElementOutput;
        public GrapeCity.QuaveRen.PageReportModel.Length Top => this.OriginalReportItem.Top;
        public GrapeCity.QuaveRen.PageReportModel.Length Left => this.OriginalReportItem.Left;
        public GrapeCity.QuaveRen.PageReportModel.Length Width => this.OriginalReportItem.Width;
        public GrapeCity.QuaveRen.PageReportModel.Length Height => this.OriginalReportItem.Height;
        public string Bookmark => this.OriginalReportItem.Bookmark;
        public string ToolTip => this.OriginalReportItem.ToolTip;
        public int ZIndex => this.OriginalReportItem.ZIndex;
        public GrapeCity.QuaveRen.Extensibility.Rendering.Components.IStyle Style => this.OriginalReportItem.Style;
        public bool Hidden => this.OriginalReportItem.Hidden;
        public GrapeCity.QuaveRen.Extensibility.Rendering.Components.IAction Action => this.OriginalReportItem.Action;
        public string ToggleItem => this.OriginalReportItem.ToggleItem;
        public void Initialize(GrapeCity.QuaveRen.Extensibility.Rendering.Components.IDataScope dataContext, GrapeCity.QuaveRen.Extensibility.Rendering.IPropertyBag properties) => this.OriginalReportItem.Initialize(dataContext, properties);
        public GrapeCity.QuaveRen.Extensibility.Rendering.Components.ChangeResult OnClick(GrapeCity.QuaveRen.Extensibility.Rendering.Components.IReportItem reportItem, int xPosition, int yPosition, string imageMapId, GrapeCity.QuaveRen.Extensibility.Rendering.Components.MouseButton button) => this.OriginalReportItem.OnClick(reportItem, xPosition, yPosition, imageMapId, button);
        public bool IsDynamicallyHidden => this.OriginalReportItem.IsDynamicallyHidden;
        public string StyleName => this.OriginalReportItem.StyleName;
        public object GetRenderer(System.Type rendererType) => this.OriginalReportItem.GetRenderer(rendererType);
        /// <summary>
        /// Parent is implemented explicitly, so it can only be reached through IRenderComponent.
        /// Reads and writes both go to the wrapped item, so a parent assigned through the adapter
        /// is the parent the wrapped item later reports.
        /// </summary>
        GrapeCity.QuaveRen.Extensibility.Rendering.Components.IRenderComponent GrapeCity.QuaveRen.Extensibility.Rendering.Components.IRenderComponent.Parent { get => this.OriginalReportItem.Parent; set => this.OriginalReportItem.Parent = value; }
        public GrapeCity.QuaveRen.PageReportModel.TargetDeviceKind TargetDevice => this.OriginalReportItem.TargetDevice;
        public bool KeepTogether => this.OriginalReportItem.KeepTogether;
        /// <summary>
        /// Set only by the constructor and read by every forwarding member. If it is null, those
        /// members throw NullReferenceException.
        /// </summary>
        public GrapeCity.QuaveRen.Extensibility.Rendering.Components.ICustomReportItem OriginalReportItem
        {
            get { return this.originalReportItem; }
            private set { this.originalReportItem = value; }
        }
        /// <summary>
        /// The hash is taken from the wrapped item so that it agrees with Equals, which also
        /// compares through the wrapped item.
        /// </summary>
        public override int GetHashCode() => this.OriginalReportItem.GetHashCode();
        public override bool Equals(object obj)
        {
            // Another adapter is unwrapped before comparing, so two adapters around equal items
            // are equal. Passing the wrapped item itself also compares equal, because the item is
            // compared with itself.
            var item = obj as CustomReportItemAdapter;
            if (item != null)
                obj = item.OriginalReportItem;
            return this.OriginalReportItem.Equals(obj);
        }
        /// <summary>
        /// rdlItem is the report definition for the item, newContext is the data scope it renders
        /// in, and program is the item's program. Each is kept for the engine-side members below.
        /// </summary>
        public CustomReportItemAdapter(GrapeCity.QuaveRen.Extensibility.Rendering.Components.ICustomReportItem reportItem, GrapeCity.QuaveRen.Rendering.Components.Interfaces.IReportRenderingContext reportRenderingContext, GrapeCity.QuaveRen.PageReportModel.ReportItem rdlItem, GrapeCity.QuaveRen.Rendering.IDataScopeInternal newContext, GrapeCity.QuaveRen.Rendering.Components.IReportItemProgram<GrapeCity.QuaveRen.PageReportModel.ReportItem> program)
        {
            this.OriginalReportItem = reportItem;
            this.DataScope = newContext;
            this.Program = program;
            this.RenderingContext = reportRenderingContext;
            this.ReportItemDefinition = rdlItem;
        }
        public GrapeCity.QuaveRen.Rendering.IDataScopeInternal DataScope
        {
            get { return this.dataScope; }
            private set { this.dataScope = value; }
        }
        public GrapeCity.QuaveRen.Rendering.Components.IReportItemProgram<GrapeCity.QuaveRen.PageReportModel.ReportItem> Program
        {
            get { return this.program; }
            private set { this.program = value; }
        }
        public GrapeCity.QuaveRen.PageReportModel.ReportItem ReportItemDefinition
        {
            get { return this.reportItemDefinition; }
            private set { this.reportItemDefinition = value; }
        }
        public GrapeCity.QuaveRen.Rendering.Components.Interfaces.IReportRenderingContext RenderingContext
        {
            get { return this.renderingContext; }
            private set { this.renderingContext = value; }
        }

        /// <summary>
        /// Key parts are the scope id, the definition name and the report internal name. With no
        /// data scope, -1 is passed as the id. For example, an item named Chart1 rendered without a
        /// scope gets (-1, "Chart1", report name).
        /// </summary>
        public GrapeCity.QuaveRen.Rendering.Components.ReportItemKey ReportItemKey => new GrapeCity.QuaveRen.Rendering.Components.ReportItemKey(this.DataScope != null ? this.DataScope.Id : -1, this.ReportItemDefinition.Name, this.RenderingContext.ReportInternalName);
        /// <summary>
        /// Answered by the stored program, not by the wrapped extension item.
        /// </summary>
        public bool RequiresRenderingServices => this.Program.RequiresRenderingServices;
        /// <summary>
        /// Returns the unwrapped extension item, not the adapter.
        /// </summary>
        public GrapeCity.QuaveRen.Extensibility.Rendering.Components.IReportItem RenderItem => this.OriginalReportItem;
        public GrapeCity.QuaveRen.Extensibility.Rendering.CustomData CustomData => this.OriginalReportItem.CustomData;
        public string DataElementValue => this.OriginalReportItem.DataElementValue;
    }
}
