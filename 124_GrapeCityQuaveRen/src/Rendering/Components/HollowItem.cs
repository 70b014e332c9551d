using System.Collections.Generic;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;

namespace GrapeCity.QuaveRen.Rendering.Components
{
    /// <summary>
    /// Represents a placeholder for an item copied to a <see cref="Element"/>'s content range.
    /// </summary>
    /// <remarks>
    /// <para>This class is used as <see cref="Element.ReportItem"/> property value of the root custom
    /// report item after rendering has completed. 
    /// </para>
    /// <para>It allows for preservation of the custom report item instance that has generated the content. Since
    /// rendering repeats multiple times, the content may contain several copies of that instance, in order
    /// to preserve the behavior of built-in report items in this regard. Using one of such copies as a custom
    /// report item instance may cause 'jitters' in calculations and unexpected results if that instance also happens
    /// to be a data region, for instance, applying <c>RowNumber</c> function for this element will depend on the
    /// number of times the report was rendered. <see cref="HollowItem"/>, with the custom report item instance set
    /// in the element and a stable scope, serves the purpose of data/layout preservation for such root items.
    /// </para>
    /// </remarks>
    internal class HollowItem : ITextBox
    {
        /// <summary>
        /// Gets the original custom report item instance.
        /// </summary>
        public IReportItem Original => _original;
        /// <summary>
        /// Every member not listed below forwards to this instance, so data and behaviour stay the
        /// same as the wrapped item's.
        /// </summary>
        private readonly IReportItem _original;
        private readonly WrappingStyleEvaluator? _style;
        /// <summary>
        /// The name is "#" followed by the id, e.g. id 7 gives "#7", and does not use the wrapped
        /// item's name.
        /// </summary>
        public HollowItem(int id, IReportItem original)
        {
            _original = original;
            TabStops = ItemCollectionExtensions.Empty<TabStop>();
            Name = "#" + id.ToString();
            var style = original.Style;
            // The wrapped style has its background image turned off, so the image is not drawn
            // again through this placeholder.
            _style = new WrappingStyleEvaluator(style);
            _style.DisableBackgroundImage();
        }

        public object? GetService(System.Type serviceType)
        {
            return _original.GetService(serviceType);
        }

        public IEnumerable<IRenderComponent> RenderComponents => _original.RenderComponents;

        public string Label => _original.Label;
        public string? DataElementName => _original.DataElementName;
        public DataElementOutput DataElementOutput => _original.DataElementOutput;

        public Length Top => _original.Top;
        public Length Left => _original.Left;
        public Length Width => _original.Width;
        public Length Height => _original.Height;
        public string? Bookmark => _original.Bookmark;
        public string ToolTip => _original.ToolTip;
        public int ZIndex => _original.ZIndex;

        /// <summary>
        /// The constructor always sets the evaluator, so the fallback to the wrapped style is not
        /// reached through that constructor.
        /// </summary>
        public IStyle Style => _style ?? _original.Style;

        public bool Hidden => _original.Hidden;
        public IAction Action => _original.Action;
        public string ToggleItem => _original.ToggleItem;

        public void Initialize(IDataScope dataContext, IPropertyBag properties)
        {
            _original.Initialize(dataContext, properties);
        }

        public ChangeResult OnClick(IReportItem reportItem, int xPosition, int yPosition, string imageMapId, MouseButton button)
        {
            return _original.OnClick(reportItem, xPosition, yPosition, imageMapId, button);
        }

        public bool IsDynamicallyHidden => _original.IsDynamicallyHidden;
        public string StyleName => _original.StyleName;
        public TargetDeviceKind TargetDevice => _original.TargetDevice;
        public bool KeepTogether => _original.KeepTogether;
        /// <summary>
        /// The text box members return fixed empty or neutral values, so the placeholder never
        /// shows a value or grows or shrinks on its own.
        /// </summary>
        public string Key => string.Empty;
        public string Name { get; private set; }
        public DataElementStyle DataElementStyle => DataElementStyle.ElementNormal;
        public object Value => string.Empty;
        public string ContentValue => string.Empty;
        public IItemCollection<TabStop> TabStops { get; private set; }
        public bool CanGrow => false;
        public bool CanShrink => false;
        public Characteristics Characteristics => Characteristics.None;
        public string? ValueExpression => string.Empty;
        public bool ShrinkToFit => false;
        public float Angle => 0;
        public int HeadingLevel => 0;
    }
}
