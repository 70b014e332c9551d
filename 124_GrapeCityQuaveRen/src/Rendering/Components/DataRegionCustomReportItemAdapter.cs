/*
 * Extends the custom item adapter for custom items that are also data regions with a fixed size.
 * The constructor casts the wrapped item to IFixedSizeItem and IDataRegion, so it fails unless the
 * item implements both. The members redeclared here forward through those casts rather than
 * through OriginalReportItem; both refer to the same object. Data-region and fixed-size members
 * that the base lacks are added here. Equality, ReportItemKey and the stored scope, program and
 * context still come from the base adapter.
 */
using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using GrapeCity.QuaveRen.Extensibility.Rendering;

namespace GrapeCity.QuaveRen.Rendering.Components
{
    /// <summary>
    /// Custom item adapter to wrap custom data region implementations as IReportItemInternal.
    /// </summary>
    internal class DataRegionCustomReportItemAdapter : CustomReportItemAdapter, IFixedSizeItem, IDataRegion
    {
        /// <summary>
        /// The same object as OriginalReportItem, seen as a fixed-size item; it is cast once in the
        /// constructor.
        /// </summary>
        private readonly IFixedSizeItem _fixedSizeItem;
        /// <summary>
        /// The same object again, seen as a data region; it is the target of every forwarding
        /// member here except FixedHeight and FixedWidth.
        /// </summary>
        private readonly IDataRegion _dataRegion;

        public DataRegionCustomReportItemAdapter(ICustomReportItem reportItem,
            IReportRenderingContext reportRenderingContext, ReportItem rdlItem, IDataScopeInternal newContext, IReportItemProgram<ReportItem> program)
            : base(reportItem, reportRenderingContext, rdlItem, newContext, program)
        {
            // A direct cast, so an item missing either interface throws InvalidCastException and
            // the adapter is never created.
            _fixedSizeItem = (IFixedSizeItem)reportItem;
            _dataRegion = (IDataRegion)reportItem;
        }

        /// <summary>
        /// Declared without new or override, so it hides the base member. Which one runs depends on
        /// the static type of the reference, but both reach the same wrapped object.
        /// </summary>
        public object GetService(Type serviceType)
        {
            return _dataRegion.GetService(serviceType);
        }

        public IEnumerable<IRenderComponent> RenderComponents
        {
            get { return _dataRegion.RenderComponents; }
        }

        public string Label
        {
            get { return _dataRegion.Label; }
        }

        public string Name
        {
            get { return _dataRegion.Name; }
        }

        public string DataElementName
        {
            get { return _dataRegion.DataElementName; }
        }

        public DataElementOutput DataElementOutput
        {
            get { return _dataRegion.DataElementOutput; }
        }

        public Length Top
        {
            get { return _dataRegion.Top; }
        }

        public Length Left
        {
            get { return _dataRegion.Left; }
        }

        public Length Width
        {
            get { return _dataRegion.Width; }
        }

        public Length Height
        {
            get { return _dataRegion.Height; }
        }

        public string Bookmark
        {
            get { return _dataRegion.Bookmark; }
        }

        public string ToolTip
        {
            get { return _dataRegion.ToolTip; }
        }

        public int ZIndex
        {
            get { return _dataRegion.ZIndex; }
        }

        public IStyle Style
        {
            get { return _dataRegion.Style; }
        }

        public bool Hidden
        {
            get { return _dataRegion.Hidden; }
        }

        public IAction Action
        {
            get { return _dataRegion.Action; }
        }

        public string ToggleItem
        {
            get { return _dataRegion.ToggleItem; }
        }

        public void Initialize(IDataScope dataContext, IPropertyBag properties)
        {
            _dataRegion.Initialize(dataContext, properties);
        }

        public ChangeResult OnClick(IReportItem reportItem, int xPosition, int yPosition, string imageMapId, MouseButton button)
        {
            return _dataRegion.OnClick(reportItem, xPosition, yPosition, imageMapId, button);
        }

        public bool IsDynamicallyHidden
        {
            get { return _dataRegion.IsDynamicallyHidden; }
        }

        public string StyleName
        {
            get { return _dataRegion.StyleName; }
        }

        public TargetDeviceKind TargetDevice
        {
            get { return _dataRegion.TargetDevice; }
        }

        public bool KeepTogether
        {
            get { return _dataRegion.KeepTogether; }
        }

        /// <summary>
        /// The only two members read through the fixed-size view of the wrapped item.
        /// </summary>
        public Length FixedHeight
        {
            get { return _fixedSizeItem.FixedHeight; }
        }

        public Length FixedWidth
        {
            get { return _fixedSizeItem.FixedWidth; }
        }

        /// <summary>
        /// From here on, the members exist only on IDataRegion and have no counterpart in the base
        /// adapter.
        /// </summary>
        public string OverflowName
        {
            get { return _dataRegion.OverflowName; }
        }

        public bool NewSection
        {
            get { return _dataRegion.NewSection; }
        }

        public bool PageBreakAtStart
        {
            get { return _dataRegion.PageBreakAtStart; }
        }

        public bool PageBreakAtEnd
        {
            get { return _dataRegion.PageBreakAtEnd; }
        }

        public EndSection EndSection
        {
            get { return _dataRegion.EndSection; }
        }

        public string DataSetName
        {
            get { return _dataRegion.DataSetName; }
        }

        public string NoRowsMessage
        {
            get { return _dataRegion.NoRowsMessage; }
        }

        /// <summary>
        /// Forwarded as is; the adapter does not evaluate rows or build the no-rows text box
        /// itself.
        /// </summary>
        public bool NoRows
        {
            get { return _dataRegion.NoRows; }
        }

        public ITextBox NoRowsTextBox
        {
            get { return _dataRegion.NoRowsTextBox; }
        }
    }
}
