using GrapeCity.QuaveRen.Extensibility.Definition.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen.Rendering.Components
{
    /// <summary>
    /// MemoryReportItem class.
    /// </summary>
    public abstract class MemoryReportItem : IReportItem
    {
        /// <summary>
        /// The Data Scope
        /// </summary>
        protected IDataScope DataScope { get; private set; }

        /// <summary>
        /// Method from Inherited interface.
        /// </summary>
        /// <param name="serviceType">Type of the service.</param>
        public virtual object GetService(Type serviceType)
        {
            // Supplies no services by default; callers get null for every service type unless a
            // derived type overrides this.
            return null;
        }

        /// <summary>
        /// Gets the render components.
        /// </summary>
        /// <value>
        /// The render components.
        /// </value>
        public virtual IEnumerable<IRenderComponent> RenderComponents
        {
            get
            {
                // Contributes no render components by default, so callers that enumerate this get
                // an empty sequence rather than null.
                return Enumerable.Empty<IRenderComponent>();
            }
        }

        /// <summary>
        /// Initializes the specified data context.
        /// </summary>
        /// <param name="dataContext">The data context.</param>
        /// <param name="properties">The properties.</param>
        public virtual void Initialize(IDataScope dataContext, IPropertyBag properties)
        {
            // Stored for derived types; this base class never reads it after storing it.
            this.DataScope = dataContext;
            // The "Target" value is unboxed straight to TargetDeviceKind, so a missing entry or a
            // value of another type throws here instead of falling back to a default.
            this.TargetDevice = (TargetDeviceKind)properties.GetValue("Target");
        }

        /// <summary>
        /// Gets the renderer.
        /// </summary>
        /// <param name="rendererType">Type of the renderer.</param>
        public virtual object GetRenderer(Type rendererType)
        {
            // Only text rendering has a built-in default; any other renderer type gets null here,
            // so derived types override this method to support other output.
            if (rendererType == typeof(ITextRenderer))
                return TextRenderer.GetIntrinsicRenderer(this);

            // Callers must treat null as "this item has no renderer of that type".
            return null;
        }

        #region IClickAction Members

        /// <summary>
        /// Called when [click].
        /// </summary>
        /// <param name="reportItem">The report item.</param>
        /// <param name="xPosition">The x position.</param>
        /// <param name="yPosition">The y position.</param>
        /// <param name="imageMapId">The image map id.</param>
        /// <param name="button">The button.</param>
        public virtual ChangeResult OnClick(IReportItem reportItem, int xPosition, int yPosition, string imageMapId, MouseButton button)
        {
            // Clicks never change the report unless a derived type overrides this; it is the only
            // interaction handler here that is virtual.
            return ChangeResult.None;
        }

        /// <summary>
        /// Called when [double click].
        /// </summary>
        /// <param name="reportItem">The report item.</param>
        /// <param name="xPosition">The x position.</param>
        /// <param name="yPosition">The y position.</param>
        /// <param name="imageMapId">The image map id.</param>
        /// <param name="button">The button.</param>
        public ChangeResult OnDoubleClick(IReportItem reportItem, int xPosition, int yPosition, string imageMapId, MouseButton button)
        {
            // Not virtual, so a derived type can only replace this by re-implementing the
            // interface; double clicks always leave the report unchanged here.
            return ChangeResult.None;
        }

        #endregion IClickAction Members

        #region IValueChangeAction Members

        /// <summary>
        /// Called when [value change].
        /// </summary>
        /// <param name="reportItem">The report item.</param>
        /// <param name="newValues">The new values.</param>
        public ChangeResult OnValueChange(IReportItem reportItem, IValueCollection newValues)
        {
            // Not virtual; new values are ignored and the report is reported as unchanged.
            return ChangeResult.None;
        }

        #endregion IValueChangeAction Members

        #region IMoveAction Members

        /// <summary>
        /// Called when [move].
        /// </summary>
        /// <param name="reportItem">The report item.</param>
        /// <param name="target">The target.</param>
        /// <param name="xPosition">The x position.</param>
        /// <param name="yPosition">The y position.</param>
        public ChangeResult OnMove(IReportItem reportItem, IReportItem target, int xPosition, int yPosition)
        {
            // Not virtual; moving the item onto another item never changes the report.
            return ChangeResult.None;
        }

        #endregion IMoveAction Members

        /// <summary>
        /// Gets or sets the name of the report item.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the name of the data element.
        /// </summary>
        /// <value>
        /// The name of the data element.
        /// </value>
        public string DataElementName { get; set; }

        /// <summary>
        /// Gets or sets the how the element will appear in the XML.
        /// </summary>
        /// <value>
        /// The data element output.
        /// </value>
        public DataElementOutput DataElementOutput { get; set; }

        /// <summary>
        /// Gets or sets the top.
        /// </summary>
        /// <value>
        /// The top.
        /// </value>
        public Length Top { get; set; }

        /// <summary>
        /// Gets or sets the left.
        /// </summary>
        /// <value>
        /// The left.
        /// </value>
        public Length Left { get; set; }

        /// <summary>
        /// Gets or sets the width.
        /// </summary>
        /// <value>
        /// The width.
        /// </value>
        public Length Width { get; set; }

        /// <summary>
        /// Gets or sets the height.
        /// </summary>
        /// <value>
        /// The height.
        /// </value>
        public Length Height { get; set; }

        /// <summary>
        /// Gets or sets the name of the bookmark.
        /// </summary>
        /// <value>
        /// The name of the bookmark.
        /// </value>
        public string Bookmark { get; set; }

        /// <summary>
        /// Gets or sets the tool tip.
        /// </summary>
        /// <value>
        /// The tool tip.
        /// </value>
        public string ToolTip { get; set; }

        /// <summary>
        /// Gets or sets the label.
        /// </summary>
        /// <value>
        /// The label.
        /// </value>
        public string Label { get; set; }

        /// <summary>
        /// Gets or sets the index of the Z.
        /// </summary>
        /// <value>
        /// The index of the Z.
        /// </value>
        public int ZIndex { get; set; }

        /// <summary>
        /// Gets or sets the style.
        /// </summary>
        /// <value>
        /// The style.
        /// </value>
        public virtual IStyle Style { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="IReportItem"/> was originally visible or invisible 
        /// so that later the visibility may be determined according to the initial visibility and 
        /// an increment of display instances.
        /// </summary>
        /// <value>
        ///   <c>true</c> if visible; otherwise, <c>false</c>.
        /// </value>
        public bool OriginalVisibility { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="IReportItem"/> is hidden.
        /// </summary>
        /// <value>
        ///   <c>true</c> if hidden; otherwise, <c>false</c>.
        /// </value>
        public bool Hidden { get; set; }

        /// <summary>
        /// Gets or sets the action.
        /// </summary>
        /// <value>
        /// The action.
        /// </value>
        public IAction Action { get; set; }

        /// <summary>
        /// Gets or sets the toggle item.
        /// </summary>
        /// <value>
        /// The toggle item.
        /// </value>
        public string ToggleItem { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is hidden dynamically.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is hidden dynamically; otherwise, <c>false</c>.
        /// </value>
        public bool IsDynamicallyHidden { get; set; }

        /// <summary>
        /// Gets or sets the name of the style.
        /// </summary>
        /// <value>
        /// The name of the style.
        /// </value>
        public string StyleName { get; set; }

        /// <summary>
        /// Gets or sets the target device.
        /// </summary>
        /// <value>
        /// The target device.
        /// </value>
        public TargetDeviceKind TargetDevice { get; protected set; }

        /// <summary>
        /// Gets or sets a value indicating whether [keep together].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [keep together]; otherwise, <c>false</c>.
        /// </value>
        public bool KeepTogether { get; protected set; }

        /// <summary>
        /// Copies layout, data-element, visibility, bookmark, tooltip, style and action settings
        /// from another item, leaving this item's own Label, ZIndex, OriginalVisibility,
        /// TargetDevice and DataScope unchanged.
        /// </summary>
        internal virtual void Copy(IReportItem item)
        {
            // Fails before any property is assigned, so a null argument never leaves this item
            // partly overwritten.
            if (item == null)
                throw new ArgumentNullException("item");

            Name = item.Name;
            DataElementName = item.DataElementName;
            DataElementOutput = item.DataElementOutput;
            Top = item.Top;
            Left = item.Left;
            Width = item.Width;
            Height = item.Height;
            Bookmark = item.Bookmark;
            ToolTip = item.ToolTip;
            Hidden = item.Hidden;
            IsDynamicallyHidden = item.IsDynamicallyHidden;
            ToggleItem = item.ToggleItem;
            // The source's style reference is assigned as is, so this item and the source share
            // one style instance unless the setter of a derived type does otherwise.
            Style = item.Style;
            // Same as Style: both items refer to the same action instance after the copy.
            Action = item.Action;
            StyleName = item.StyleName;
            // KeepTogether has only a protected setter, so copying is the one place in this class
            // that sets it from outside the type.
            KeepTogether = item.KeepTogether;
        }
    }
}
