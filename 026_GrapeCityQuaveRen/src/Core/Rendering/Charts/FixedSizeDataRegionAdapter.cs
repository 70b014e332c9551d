/*
 * Wraps a custom report item that is both a fixed-size item and a data region, on top of the
 * general forwarding of CustomReportItemAdapter. The constructor casts the wrapped item to both
 * interfaces once and keeps the typed references. The members here forward to those references
 * instead of to OriginalReportItem. Both references point at the same object as
 * OriginalReportItem, so the shared IReportItem members return what the base adapter would return.
 * Members not redeclared here, such as GetRenderer, Parent, CustomData and DataElementValue, still
 * come from the base adapter.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal class FixedSizeDataRegionAdapter : CustomReportItemAdapter, GrapeCity.QuaveRen.Extensibility.Rendering.Components.IFixedSizeItem, GrapeCity.QuaveRen.Extensibility.Rendering.Components.IDataRegion
    {
        /// <summary>
        /// Same object as OriginalReportItem, viewed through the interface that supplies FixedWidth
        /// and FixedHeight.
        /// </summary>
        private readonly GrapeCity.QuaveRen.Extensibility.Rendering.Components.IFixedSizeItem fixedSizeItem;
        /// <summary>
        /// Same object again, viewed as IDataRegion. It backs every forwarding member in this class
        /// except the fixed sizes.
        /// </summary>
        private readonly GrapeCity.QuaveRen.Extensibility.Rendering.Components.IDataRegion dataRegion;
        /// <summary>
        /// These members hide the base adapter's members of the same name instead of overriding
        /// them. A call through a CustomReportItemAdapter reference runs the base version, which
        /// forwards to the same wrapped object.
        /// </summary>
        public object GetService(System.Type serviceType) => this.dataRegion.GetService(serviceType);
        public System.Collections.Generic.IEnumerable<GrapeCity.QuaveRen.Extensibility.Rendering.Components.IRenderComponent> RenderComponents => this.dataRegion.RenderComponents;
        public string Label => this.dataRegion.Label;
        public string Name => this.dataRegion.Name;
        public string DataElementName => this.dataRegion.DataElementName;
        public GrapeCity.QuaveRen.Extensibility.Rendering.Components.DataElementOutput DataElementOutput => this.dataRegion.DataElementOutput;
        public GrapeCity.QuaveRen.PageReportModel.Length Top => this.dataRegion.Top;
        public GrapeCity.QuaveRen.PageReportModel.Length Left => this.dataRegion.Left;
        public GrapeCity.QuaveRen.PageReportModel.Length Width => this.dataRegion.Width;
        public GrapeCity.QuaveRen.PageReportModel.Length Height => this.dataRegion.Height;
        public string Bookmark => this.dataRegion.Bookmark;
        public string ToolTip => this.dataRegion.ToolTip;
        public int ZIndex => this.dataRegion.ZIndex;
        public GrapeCity.QuaveRen.Extensibility.Rendering.Components.IStyle Style => this.dataRegion.Style;
        public bool Hidden => this.dataRegion.Hidden;
        public GrapeCity.QuaveRen.Extensibility.Rendering.Components.IAction Action => this.dataRegion.Action;
        public string ToggleItem => this.dataRegion.ToggleItem;
        public void Initialize(GrapeCity.QuaveRen.Extensibility.Rendering.Components.IDataScope dataContext, GrapeCity.QuaveRen.Extensibility.Rendering.IPropertyBag properties) => this.dataRegion.Initialize(dataContext, properties);
        public GrapeCity.QuaveRen.Extensibility.Rendering.Components.ChangeResult OnClick(GrapeCity.QuaveRen.Extensibility.Rendering.Components.IReportItem reportItem, int xPosition, int yPosition, string imageMapId, GrapeCity.QuaveRen.Extensibility.Rendering.Components.MouseButton button) => this.dataRegion.OnClick(reportItem, xPosition, yPosition, imageMapId, button);
        public bool IsDynamicallyHidden => this.dataRegion.IsDynamicallyHidden;
        public string StyleName => this.dataRegion.StyleName;
        public GrapeCity.QuaveRen.PageReportModel.TargetDeviceKind TargetDevice => this.dataRegion.TargetDevice;
        public bool KeepTogether => this.dataRegion.KeepTogether;
        /// <summary>
        /// These data-region members have no counterpart in the base adapter. They come from the
        /// wrapped item, not from the report definition or data scope stored by the base, unlike
        /// DataRegionItemBase, which evaluates them itself.
        /// </summary>
        public string OverflowName => this.dataRegion.OverflowName;
        public bool NewSection => this.dataRegion.NewSection;
        public bool PageBreakAtStart => this.dataRegion.PageBreakAtStart;
        public bool PageBreakAtEnd => this.dataRegion.PageBreakAtEnd;
        public string DataSetName => this.dataRegion.DataSetName;
        public string NoRowsMessage => this.dataRegion.NoRowsMessage;
        public bool NoRows => this.dataRegion.NoRows;
        public GrapeCity.QuaveRen.Extensibility.Rendering.Components.ITextBox NoRowsTextBox => this.dataRegion.NoRowsTextBox;
        /// <summary>
        /// Takes the same arguments as the base adapter and passes them on unchanged, so
        /// ReportItemKey, Program and DataScope behave as in the base.
        /// </summary>
        public FixedSizeDataRegionAdapter(GrapeCity.QuaveRen.Extensibility.Rendering.Components.ICustomReportItem reportItem, GrapeCity.QuaveRen.Rendering.Components.Interfaces.IReportRenderingContext reportRenderingContext, GrapeCity.QuaveRen.PageReportModel.ReportItem rdlItem, GrapeCity.QuaveRen.Rendering.IDataScopeInternal newContext, GrapeCity.QuaveRen.Rendering.Components.IReportItemProgram<GrapeCity.QuaveRen.PageReportModel.ReportItem> program) : base(reportItem, reportRenderingContext, rdlItem, newContext, program)
        {
            // Each cast throws InvalidCastException unless reportItem implements both
            // IFixedSizeItem and IDataRegion, so the caller must know both hold before choosing
            // this adapter. A null reportItem passes both casts as null.
            this.fixedSizeItem = (GrapeCity.QuaveRen.Extensibility.Rendering.Components.IFixedSizeItem)reportItem;
            this.dataRegion = (GrapeCity.QuaveRen.Extensibility.Rendering.Components.IDataRegion)reportItem;
        }
        /// <summary>
        /// Both fixed sizes come from the extension item, not from the report definition.
        /// </summary>
        public GrapeCity.QuaveRen.PageReportModel.Length FixedHeight => this.fixedSizeItem.FixedHeight;
        public GrapeCity.QuaveRen.PageReportModel.Length FixedWidth => this.fixedSizeItem.FixedWidth;
    }
}
