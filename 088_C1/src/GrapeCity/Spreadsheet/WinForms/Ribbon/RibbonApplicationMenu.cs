using System.ComponentModel;
using GrapeCity.Spreadsheet.WinForms.Ribbon;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
    /// <summary>
    /// Represents the Ribbon Application Menu.
    /// </summary>
    public sealed class RibbonApplicationMenu : RibbonDropDownBase
    {
        #region ** fields

        private RibbonItemCollection _bottomPaneItems;
        private RibbonItemCollection _leftPaneItems;
        private RibbonItemCollection _rightPaneItems;
        private ApplicationMenuHandle _c1AppMenu;
        #endregion ** fields

        #region ** constructors

        internal RibbonApplicationMenu(ApplicationMenuHandle c1AppMenu)
        {
            // The tag gives a way back from the native menu handle to this wrapper; it is set
            // before the handle is stored.
            c1AppMenu.Tag = this;

            AppMenu = c1AppMenu;
        }
        #endregion ** constructors

        #region ** object model
        /// <summary>
        /// Gets or sets the text displayed on the Ribbon Application Menu tab.
        /// </summary>
        [DefaultValue("")]
        [Localizable(true)]
        public string Text
        {
            get
            {
                return AppMenu.Text;
            }
            set
            {
                AppMenu.Text = value;
            }
        }

        /// <summary>
        /// Determines if the application menu will copy the height of the Ribbon group labels.
        /// </summary>
        [DefaultValue(false)]
        public bool AllowExtendedSubmenuHeight
        {
            get
            {
                return AppMenu.AllowExtendedSubmenuHeight;
            }
            set
            {
                AppMenu.AllowExtendedSubmenuHeight = value;
            }
        }

        /// <summary>
        /// Gets the collection of bottom pane header items contained in the Application Menu.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RibbonItemCollection BottomPaneItems
        {
            get
            {
                // The wrapper collection is created on first access and cached, so repeated reads
                // return the same instance over the native bottom pane items.
                return _bottomPaneItems ?? (_bottomPaneItems = new RibbonItemCollection(AppMenu.BottomPaneItems));
            }
        }

        /// <summary>
        /// Gets or sets the width, in pixels, of the application menu.
        /// </summary>
        [Localizable(true)]
        [DefaultValue(350)]
        public int DropDownWidth
        {
            get
            {
                return AppMenu.DropDownWidth;
            }
            set
            {
                AppMenu.DropDownWidth = value;
            }
        }

        /// <summary>
        /// Gets or sets the KeyTip (accelerator key) for the tool.
        /// </summary>
        /// <remarks>
        /// This property must be set in order for a tool to be keyboard accessible.
        /// </remarks>
        [DefaultValue("")]
        [Localizable(true)]
        public string KeyTip
        {
            get
            {
                return AppMenu.KeyTip;
            }
            set
            {
                AppMenu.KeyTip = value;
            }
        }

        /// <summary>
        /// Gets the collection of Left Pane items contained in the Ribbon Application Menu.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RibbonItemCollection LeftPaneItems
        {
            get
            {
                // Created lazily and cached, like BottomPaneItems, wrapping the native left pane
                // items.
                return _leftPaneItems ?? (_leftPaneItems = new RibbonItemCollection(AppMenu.LeftPaneItems));
            }
        }

        /// <summary>
        /// Gets the collection of Right Pane items contained in the Ribbon Application Menu.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RibbonItemCollection RightPaneItems
        {
            get
            {
                // Created lazily and cached, wrapping the native right pane items.
                return _rightPaneItems ?? (_rightPaneItems = new RibbonItemCollection(AppMenu.RightPaneItems));
            }
        }

        /// <summary>
        /// Gets or sets the appearance of the Ribbon Application Menu menu.
        /// </summary>
        [DefaultValue(AppMenuAppearance.Default)]
        public AppMenuAppearance Appearance
        {
            get
            {
                // The public and native appearance enums are converted by numeric value, so their
                // members must keep matching values in the same order.
                return (AppMenuAppearance)AppMenu.Appearance;
            }
            set
            {
                AppMenu.Appearance = (C1.Win.Ribbon.AppMenuAppearance)value;
            }
        }
        #endregion ** object model

        #region ** internal object models

        internal ApplicationMenuHandle AppMenu
        {
            get
            {
                return _c1AppMenu;
            }
            private set
            {
                _c1AppMenu = value;
            }
        }

        /// <summary>
        /// The base drop-down class works through this handle, so it must return the same menu that
        /// the properties above read and write.
        /// </summary>
        internal override DropDownBase DropDownCore
        {
            get
            {
                return AppMenu;
            }
        }
        #endregion ** internal object models
    }
}
