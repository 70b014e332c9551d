using C1.Framework;
using C1.Win.SuperTooltip;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Defines the interface for the ribbon control.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface IRibbonControl : ISupportDpi, ISupportDeserialization
    {
        /// <summary>
        /// Whether the control is initializing.
        /// </summary>
        bool Initializing { get; }

        /// <summary>
        /// Whether the control updating is supressed.
        /// </summary>
        bool UpdatingSuppressed { get; }

        /// <summary>
        /// Whether the control is in design mode.
        /// </summary>
        bool DesignMode { get; }

        /// <summary>
        /// Whether the control is using RightToLeft property setting.
        /// </summary>
        bool Rtl { get; }

        /// <summary>
        /// Gets whether the control is selectable.
        /// </summary>
        bool Selectable { get; }

        /// <summary>
        /// Font used for rendering.
        /// </summary>
        Font Font { get; }

        /// <summary>
        /// Gets a RibbonStyle object which defines the customized glyph and image.
        /// </summary>
        RibbonThemeStyle RibbonStyle { get; }

        /// <summary>
        /// Gets a XStyleSet object defined the visual elements.
        /// </summary>
        XStyleSet XStyleSet { get; }

        /// <summary>
        /// Gets a reference to the small images used by an item.
        /// </summary>
        ImageList SmallImageList { get; }

        /// <summary>
        /// Gets a reference to the medium images used by an item.
        /// </summary>
        ImageList MediumImageList { get; }

        /// <summary>
        /// Gets a reference to the large images used by an item.
        /// </summary>
        ImageList LargeImageList { get; }

        IRibbonClientDesigner ClientDesigner { get; }

        /// <summary>
        /// Gets or sets a value indicating whether the simple tooltip is in the external tooltip. 
        /// </summary>
        bool IsExternalTooltip { get; }

        /// <summary>
        /// Gets the tooltip which must be used to show/hide the editors tooltip.
        /// </summary>
        C1SuperTooltipBase EffectiveTooltip { get; }
        /// <summary>
        /// Gets ToolTipSettings.
        /// </summary>
        ToolTipSettings ToolTipSettings { get; }

        /// <summary>
        /// Gets wheter the permanent IDs are used on save to xml.
        /// </summary>
        bool PermanentIDs { get; }

        /// <summary>
        /// The previous control gets focus before the ribbon gets focus.
        /// </summary>
        Control PreviousFocus { get; set; }

        /// <summary>
        /// Adds a key to shared ribbon item.
        /// </summary>
        void AddShortcut(SharedItem item, Keys key);

        /// <summary>
        /// Removes a key to shared ribbon item.
        /// </summary>
        void RemoveShortcut(SharedItem item);

        /// <summary>
        /// Updates the control with optionally forced theme refresh.
        /// 
        /// This method should be called after items are added or removed or theme is changed.
        /// </summary>
        void Update(bool forceReapplyTheme);

        /// <summary>
        /// Updates the control.
        /// </summary>
        void Update(bool updateAppearance, bool updateLayout);

        /// <summary>
        /// Updates the control and raises UpdateUI event.
        /// </summary>
        void UpdateState();

        /// <summary>
        /// Central dispatch for item events. The item passes itself and a RibbonEventType member.
        /// Which argument properties get filled for each kind is listed on that enum's members.
        /// </summary>
        void RaiseRibbonEvent(IRibbonItem item, RibbonEventType eventType);
        /// <summary>
        /// Link clicks come with their own argument type rather than a RibbonEventType, since that
        /// enum has no member for link clicks.
        /// </summary>
        void RaiseLinkClickedEvent(object sender, C1SuperLabelLinkClickedEventArgs e);

        /// <summary>
        /// Both take no arguments, so the control must track the mouse state itself. Callers invoke
        /// them to bring that state in line with the pointer's actual position.
        /// </summary>
        void EnsureMouseEntered();
        void EnsureMouseLeaved();

        void RaiseUpdatingItemStyle(UpdatingItemStyleEventArgs e);
        void RaiseUpdatingItemFont(UpdatingItemFontEventArgs e);
    }

    /// <summary>
    /// Defines the interface for ribbon elements based on IRibbonItem.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal interface IRibbonElement
    {
        /// <summary>
        /// Gets a reference to the associated component.
        /// </summary>
        IRibbonItem RibbonItem { get; }
    }
}
