/*
 * Stands in for another report item as a blank text box. Layout, visibility, actions, services,
 * initialization and click handling are forwarded to the wrapped item. The text box members report
 * no value, no tab stops, no growing or shrinking, no rotation and no heading. The proxy has its
 * own name built from an id, and its own style builder seeded from the original's style.
 */
using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;

namespace GrapeCity.QuaveRen.Core.Rendering.Interactivity
{
    internal class ReportItemProxy : ITextBox, ITextItem, IReportItem, IRenderComponent, IServiceProvider, IDocumentMapItem
    {
        private readonly IReportItem _original;
        private readonly StyleBuilder _style;
        private string _name;
        private IItemCollection<TabStop> _tabStops;

        public IReportItem Original => _original;

        public ReportItemProxy(int id, IReportItem original)
        {
            _original = original;
            TabStops = ItemCollectionExtensions.Empty<TabStop>();
            // The name is "#" followed by the id, so id 12 gives "#12"; the original's name is
            // never used.
            Name = "#" + id.ToString();
            var style = original.Style;
            // The builder is created from the original's style and then has ApplyNonInherited
            // called; Style returns this builder.
            _style = new StyleBuilder(style);
            _style.ApplyNonInherited();
        }
        public object GetService(Type serviceType) => _original.GetService(serviceType);

        public IEnumerable<IRenderComponent> RenderComponents => _original.RenderComponents;

        public string Label => _original.Label;

        public string DataElementName => _original.DataElementName;

        public DataElementOutput DataElementOutput => _original.DataElementOutput;

        public Length Top => _original.Top;

        public Length Left => _original.Left;

        public Length Width => _original.Width;

        public Length Height => _original.Height;

        public string Bookmark => _original.Bookmark;

        public string ToolTip => _original.ToolTip;

        public int ZIndex => _original.ZIndex;

        public IStyle Style => _style ?? _original.Style;

        public bool Hidden => _original.Hidden;

        public IAction Action => _original.Action;

        public string ToggleItem => _original.ToggleItem;

        public void Initialize(IDataScope dataContext, IPropertyBag properties) => _original.Initialize(dataContext, properties);

        /// <summary>
        /// Clicks go to the original unchanged, including the reportItem argument, so the original
        /// receives whatever item the caller passed rather than the proxy.
        /// </summary>
        public ChangeResult OnClick(IReportItem reportItem, int xPosition, int yPosition, string imageMapId, MouseButton button) => 
            _original.OnClick(reportItem, xPosition, yPosition, imageMapId, button);

        public bool IsDynamicallyHidden => _original.IsDynamicallyHidden;

        public string StyleName => _original.StyleName;

        public TargetDeviceKind TargetDevice => _original.TargetDevice;

        public bool KeepTogether => _original.KeepTogether;

        /// <summary>
        /// Key, Value, ContentValue and ValueExpression are all empty strings, so the proxy carries
        /// no text of its own.
        /// </summary>
        public string Key => string.Empty;
        
        public string Name
        {
            get => _name;
            private set => _name = value;
        }

        public DataElementStyle DataElementStyle => DataElementStyle.ElementNormal;

        public object Value => string.Empty;

        public string ContentValue => string.Empty;

        public IItemCollection<TabStop> TabStops
        {
            get => _tabStops;
            private set => _tabStops = value;
        }

        /// <summary>
        /// CanGrow, CanShrink and ShrinkToFit are fixed at false whatever the original reports.
        /// </summary>
        public bool CanGrow => false;
        
        public bool CanShrink => false;
        
        public Characteristics Characteristics => Characteristics.None;

        public string ValueExpression => string.Empty;

        public bool ShrinkToFit => false;

        public float Angle => 0f;

        public int HeadingLevel => 0;
    }
}
