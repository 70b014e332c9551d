/*
 * Adapts a custom report item so the internal rendering pipeline can handle it like a built-in
 * item. Every ICustomReportItem member forwards directly to the wrapped item. The data scope,
 * program, RDL definition and rendering context given to the constructor are kept for the
 * pipeline's own needs, such as building a ReportItemKey. Equality and hashing also defer to the
 * wrapped item, so an adapter compares as its wrapped item does.
 */
using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;

namespace GrapeCity.QuaveRen.Rendering.Components
{
    /// <summary>
    /// Custom item adapter to wrap custom report item implementations as IReportItemInternal.
    /// </summary>
    internal class CustomReportItemAdapter : IReportItemInternal, ICustomReportItem, ICustomReportItemAdapter
    {
        /// <summary>
        /// Arguments are stored as given; newContext becomes DataScope, which later supplies the
        /// scope id for ReportItemKey.
        /// </summary>
        public CustomReportItemAdapter(ICustomReportItem reportItem,
            IReportRenderingContext reportRenderingContext, ReportItem rdlItem, IDataScopeInternal newContext, IReportItemProgram<ReportItem> program)
        {
            OriginalReportItem = reportItem;
            DataScope = newContext;
            Program = program;
            RenderingContext = reportRenderingContext;
            ReportItemDefinition = rdlItem;
        }

        #region Implementation of ICustomReportItem
        /// <summary>
        /// Set only by the constructor; RenderItem also returns this instance, not the adapter.
        /// </summary>
        public ICustomReportItem OriginalReportItem { get; private set; }
        /// <summary>
        /// Service lookups go to the wrapped item, not to the rendering context held by the
        /// adapter.
        /// </summary>
        public object GetService(Type serviceType)
        {
            return OriginalReportItem.GetService(serviceType);
        }

        public IEnumerable<IRenderComponent> RenderComponents
        {
            get { return OriginalReportItem.RenderComponents; }
        }

        public string Label
        {
            get { return OriginalReportItem.Label; }
        }

        public string Name
        {
            get { return OriginalReportItem.Name; }
        }

        public string DataElementName
        {
            get { return OriginalReportItem.DataElementName; }
        }

        public DataElementOutput DataElementOutput
        {
            get { return OriginalReportItem.DataElementOutput; }
        }

        public Length Top
        {
            get { return OriginalReportItem.Top; }
        }

        public Length Left
        {
            get { return OriginalReportItem.Left; }
        }

        public Length Width
        {
            get { return OriginalReportItem.Width; }
        }

        public Length Height
        {
            get { return OriginalReportItem.Height; }
        }

        public string Bookmark
        {
            get { return OriginalReportItem.Bookmark; }
        }

        public string ToolTip
        {
            get { return OriginalReportItem.ToolTip; }
        }

        public int ZIndex
        {
            get { return OriginalReportItem.ZIndex; }
        }

        public IStyle Style
        {
            get { return OriginalReportItem.Style; }
        }

        public bool Hidden
        {
            get { return OriginalReportItem.Hidden; }
        }

        public IAction Action
        {
            get { return OriginalReportItem.Action; }
        }

        public string ToggleItem
        {
            get { return OriginalReportItem.ToggleItem; }
        }

        /// <summary>
        /// Initialization is passed straight through, so the wrapped item receives the caller's
        /// data scope and properties, not the DataScope stored here.
        /// </summary>
        public void Initialize(IDataScope dataContext, IPropertyBag properties)
        {
            OriginalReportItem.Initialize(dataContext, properties);
        }

        public ChangeResult OnClick(IReportItem reportItem, int xPosition, int yPosition, string imageMapId, MouseButton button)
        {
            return OriginalReportItem.OnClick(reportItem, xPosition, yPosition, imageMapId, button);
        }

        public bool IsDynamicallyHidden
        {
            get { return OriginalReportItem.IsDynamicallyHidden; }
        }

        public string StyleName
        {
            get { return OriginalReportItem.StyleName; }
        }

        public TargetDeviceKind TargetDevice
        {
            get { return OriginalReportItem.TargetDevice; }
        }

        public bool KeepTogether
        {
            get { return OriginalReportItem.KeepTogether; }
        }
        #endregion

        #region Overriden equals and equals from Object, they are required to let original report item work in a report correctly
        /// <summary>
        /// Matches Equals below: two adapters over equal wrapped items share a hash code.
        /// </summary>
        public override int GetHashCode() { return OriginalReportItem.GetHashCode(); }
        public override bool Equals(object obj)
        {
            var itemAdapter = obj as CustomReportItemAdapter;
            // An adapter is unwrapped before comparison, so two adapters over the same item are
            // equal. Any other object is compared with the wrapped item directly, so
            // adapter.Equals(original) holds whenever the wrapped item equals itself; the reverse
            // call depends on the wrapped item's own Equals.
            return itemAdapter != null ? this.OriginalReportItem.Equals(itemAdapter.OriginalReportItem) : OriginalReportItem.Equals(obj);
        }
        #endregion

        #region ICustomReportItemAdapter implementation
        public IDataScopeInternal DataScope { get; private set; }

        public IReportItemProgram<ReportItem> Program { get; private set; }

        public ReportItem ReportItemDefinition { get; private set; }

        public IReportRenderingContext RenderingContext { get; private set; }

        /// <summary>
        /// A new key is built on each read from the scope id, or -1 when there is no scope, the
        /// definition's name and the report's internal name. For example, scope 7 and definition
        /// "Chart1" give (7, "Chart1", internal name).
        /// </summary>
        public ReportItemKey ReportItemKey
        {
            get { return new ReportItemKey(DataScope != null ? DataScope.Id : -1, ReportItemDefinition.Name,
                    RenderingContext.ReportInternalName); }
        }

        /// <summary>
        /// Taken from the program passed at construction, not from the wrapped item.
        /// </summary>
        public bool RequiresRenderingServices { get { return Program.RequiresRenderingServices; } }

        /// <summary>
        /// Gives the unwrapped item, so renderers work with the custom implementation itself.
        /// </summary>
        public IReportItem RenderItem { get { return OriginalReportItem; } }

        public CustomData CustomData
        {
            get
            {
                return OriginalReportItem.CustomData;
            }
        }

        public string DataElementValue
        {
            get
            {
                return OriginalReportItem.DataElementValue;
            }
        }
        #endregion
    }
}
