using System.ComponentModel;
using C1.Win.Ribbon;
using System.Drawing;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
    /// <summary>Represents the contextual tab group (group of tabs) that is included in a RibbonBar.</summary>
    public sealed class RibbonContextualTabGroup
    {
        private RibbonTabCollection _tabs;

        private ContextualTabGroup _c1RibbonContextualTabGroup;

        /// <summary>Creates an instance of GrapeCity.Spreadsheet.WinForms.Ribbon.RibbonContextualTabGroup.</summary>
        /// <param name="name">Name of the underlying group.</param>
        public RibbonContextualTabGroup(string name = null)
        {
            ContextualTabGroup item = new ContextualTabGroup();
            item.Name = name;
            // Tag lets the native group be mapped back to this wrapper.
            item.Tag = this;
            this._c1RibbonContextualTabGroup = item;
        }

        /// <summary>Gets and sets the Text associated with this control.</summary>
        [Localizable(true)]
        [DefaultValue("")]
        public string Text
        {
            get
            {
                return this._c1RibbonContextualTabGroup.Text;
            }
            set
            {
                this._c1RibbonContextualTabGroup.Text = value;
            }
        }

        /// <summary>Gets and sets a value which indicates whether this contextual tab group is visible.</summary>
        [DefaultValue(true)]
        public bool Visible
        {
            get
            {
                return this._c1RibbonContextualTabGroup.Visible;
            }
            set
            {
                this._c1RibbonContextualTabGroup.Visible = value;
            }
        }

        /// <summary>Gets and sets RibbonTabCollection of this contextual tab group.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RibbonTabCollection Tabs
        {
            get
            {
                RibbonTabCollection result;
                // Built on first access over the native Tabs and then reused, so callers always
                // get the same collection instance.
                if ((result = this._tabs) == null)
                {
                    return this._tabs = new RibbonTabCollection(this._c1RibbonContextualTabGroup.Tabs);
                }
                return result;
            }
        }

        /// <summary>Gets or sets the foreground color of the item.</summary>
        public System.Drawing.Color ForeColor
        {
            get
            {
                return this._c1RibbonContextualTabGroup.ForeColor;
            }
            set
            {
                this._c1RibbonContextualTabGroup.ForeColor = value;
            }
        }

        /// <summary>Gets and sets color associated with this contextual tab group.</summary>
        [DefaultValue(ContextualTabColor.Orange)]
        public ContextualTabColor Color
        {
            get
            {
                // Both casts keep the numeric value, so the public and toolkit ContextualTabColor
                // enums must keep matching members and values in both directions.
                return (ContextualTabColor)this._c1RibbonContextualTabGroup.Color;
            }
            set
            {
                this._c1RibbonContextualTabGroup.Color = (C1.Win.Ribbon.ContextualTabColor)value;
            }
        }

        /// <summary>Gets and sets the tooltip text associated with the control.</summary>
        [Localizable(true)]
        [DefaultValue("")]
        public string Tooltip
        {
            get
            {
                return this._c1RibbonContextualTabGroup.ToolTip;
            }
            set
            {
                this._c1RibbonContextualTabGroup.ToolTip = value;
            }
        }

        /// <summary>Gets and sets the font used to display the text.</summary>
        [DefaultValue((string)null)]
        [Localizable(true)]
        public System.Drawing.Font Font
        {
            get
            {
                return this._c1RibbonContextualTabGroup.Font;
            }
            set
            {
                this._c1RibbonContextualTabGroup.Font = value;
            }
        }

        /// <summary>
        /// Gives other ribbon code access to the native group. Only this class can replace it.
        /// </summary>
        internal ContextualTabGroup NativeGroup
        {
            get
            {
                return this._c1RibbonContextualTabGroup;
            }
            private set
            {
                this._c1RibbonContextualTabGroup = value;
            }
        }
    }
}
