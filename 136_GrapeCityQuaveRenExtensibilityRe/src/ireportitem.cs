namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    using System;

    using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;

    /// <summary>
    /// Base of every rendered item: geometry, style, visibility, interactivity and event hooks.
    /// </summary>
    public interface IReportItem : IRenderComponent, IServiceProvider
    {
        /// <summary>
        /// Returns specific renderer for current report item and all extensions.
        /// For example you can get renderer with default implementation if you use HTML extension.
        /// If you use 3-rd party extension, for example "Barcode" renderer will depend on chosen extension.
        /// </summary>
        object GetRenderer(Type rendererType);

        string Name { get; }

        string DataElementName { get; }
        DataElementOutput DataElementOutput { get; }

        /// <summary>
        /// Vertical offset measured from the outermost container rather than the immediate parent.
        /// </summary>
        Length TopFromRootContainer { get; }

        Length Top { get; }

        Length Left { get; }

        Length Width { get; }

        Length Height { get; }

        string Bookmark { get; }

        string ToolTip { get; }

        string Label { get; }

        int ZIndex { get; }

        IStyle Style { get; }

        /// <summary>
        /// Hidden is the effective state; OwnHidden is the item's own setting alone.
        /// </summary>
        bool Hidden { get; }

        bool OwnHidden { get; }

        IAction Action { get; }

        string ToggleItem { get; }

        /// <summary>
        /// Size and location are set by layout, overriding design values.
        /// </summary>
        void SetSize(Length width, Length height);
        void SetLocation(Length left, Length top);
        /// <summary>
        /// Binds the item to its data scope and property values.
        /// </summary>
        void Initialize(IDataScope dataContext, IPropertyBag properties);
        /// <summary>
        /// Interaction handlers return a ChangeResult telling the host what to refresh.
        /// </summary>
        ChangeResult OnClick(IReportItem reportItem, int xPosition, int yPosition, string imageMapId, MouseButton button);
        ChangeResult OnDoubleClick(IReportItem reportItem, int xPosition, int yPosition, string imageMapId, MouseButton button);
        ChangeResult OnValueChange(IReportItem reportItem, IValueCollection newValues);
        ChangeResult OnMove(IReportItem reportItem, IReportItem target, int xPosition, int yPosition);

        bool IsDynamicallyHidden { get; }

        /// <summary>
        /// Path of labels placing the item in the document map.
        /// </summary>
        string[] DocumentMapPath { get; }

    }
}
