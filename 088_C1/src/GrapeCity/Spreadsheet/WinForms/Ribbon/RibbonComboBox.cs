/*
 * Wraps a toolkit ComboBoxCore and forwards each public property to it, with the core's Tag
 * pointing back to this wrapper. Commands are wired by style: once a command name is set,
 * OnNativeClick listens to ChangeCommitted for the DropDown style and to SelectedIndexChanged for
 * the others. When fired, OnNativeClick either takes the normal base path or, with
 * MenuOpenOnKeyDown set, sends text that matches no item to the owning bar. ResolvedParameter then
 * turns the current selection or text into the value passed with the command.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
    /// <summary>Represents a combo box.</summary>
    public class RibbonComboBox : RibbonDropDownBase
    {
        /// <summary>
        /// Built on first read of MenuItems, wrapping whatever core is current at that moment.
        /// </summary>
        private RibbonItemCollection _menuItems;
        /// <summary>
        /// Changes how OnNativeClick routes a click; it has no effect on the core itself.
        /// </summary>
        private bool _menuOpenOnKeyDown;

        /// <summary>
        /// The wrapped core; derived types may replace it through OwnerBar, so every member reads
        /// this field rather than caching the core.
        /// </summary>
        private ComboBoxCore _c1ComboBox;

        /// <summary>Creates an instance of GrapeCity.Spreadsheet.WinForms.Ribbon.RibbonComboBox.</summary>
        public RibbonComboBox()
        {
            ComboBoxCore c1ComboBox = new ComboBoxCore();
            // The back-link lets code that holds only the core recover this wrapper.
            c1ComboBox.Tag = this;
            this._c1ComboBox = c1ComboBox;
            ((RibbonIconItem)this).LargeIcon = false;
        }

        internal RibbonComboBox(
          string name)
          : this()
        {
            this.Name = name;
        }

        /// <summary>
        /// Skips core creation entirely, so _c1ComboBox stays null until a derived constructor
        /// assigns it through OwnerBar; every forwarding member fails until then.
        /// </summary>
        internal RibbonComboBox(bool c1ComboBox)
        {

        }

        /// <summary>Gets and sets the width of the text area.</summary>
        public int TextAreaWidth
        {
            get
            {
                return this._c1ComboBox.TextAreaWidth;
            }
            set
            {
                this._c1ComboBox.TextAreaWidth = value;
            }
        }

        /// <summary>
        /// The event chosen must match the one OnCommandNameCleared later removes, so both methods
        /// branch on the same style test.
        /// </summary>
        internal override void OnCommandNameSet()
        {
            base.OnCommandNameSet();
            ComboBoxCore c1ComboBox = _c1ComboBox;
            if (c1ComboBox.DropDownStyle == C1.Win.Ribbon.RibbonComboBoxStyle.DropDown)
            {
                c1ComboBox.ChangeCommitted += new EventHandler(OnNativeClick);
            }
            else
            {
                c1ComboBox.SelectedIndexChanged += new EventHandler(OnNativeClick);
            }
        }

        internal override void OnCommandNameCleared()
        {
            base.OnCommandNameCleared();
            ComboBoxCore c1ComboBox = _c1ComboBox;
            if (c1ComboBox.DropDownStyle == C1.Win.Ribbon.RibbonComboBoxStyle.DropDown)
            {
                // Removing a new delegate works because delegates with the same target and method
                // compare equal.
                c1ComboBox.ChangeCommitted -= new EventHandler(OnNativeClick);
            }
            else
            {
                c1ComboBox.SelectedIndexChanged -= new EventHandler(OnNativeClick);
            }
        }

        /// <summary>
        /// Matches text against the item list and returns -1 when nothing matches. While the edit
        /// box has focus its text is read directly; otherwise the combo's Text is used. With items
        /// "8","10","12", text "10" gives 1 and "11" gives -1.
        /// </summary>
        private int GetTextIndex()
        {
            ComboBoxCore c1ComboBox = this._c1ComboBox;
            TextBox textBox = c1ComboBox.TextBox;
            return c1ComboBox.Items.IndexOf(textBox.Focused ? textBox.Text : c1ComboBox.Text);
        }

        internal bool MenuOpenOnKeyDown
        {
            get
            {
                return this._menuOpenOnKeyDown;
            }
            set
            {
                this._menuOpenOnKeyDown = value;
            }
        }

        /// <summary>
        /// A DropDown-style combo resolves by text match, any other style by SelectedIndex. A
        /// matched item's Tag must be a RibbonButton, whose CommandParameter is returned; with no
        /// match the raw text is returned, so typing "11" in the example above yields "11".
        /// </summary>
        internal override object ResolvedParameter
        {
            get
            {
                int selectedIndex;
                ComboBoxCore item = this._c1ComboBox;
                if (item.DropDownStyle == C1.Win.Ribbon.RibbonComboBoxStyle.DropDown)
                {
                    selectedIndex = this.GetTextIndex();
                }
                else
                {
                    selectedIndex = item.SelectedIndex;
                }
                if (selectedIndex >= 0)
                {
                    return ((RibbonButton)(item.Items[selectedIndex].Tag)).CommandParameter;
                }
                return item.Text;
            }
        }

        /// <summary>
        /// When _menuOpenOnKeyDown is set, text that matches an item takes the normal command path,
        /// and unmatched text goes to ApplyComboBoxCommand. Nothing runs while the bar
        /// IsUpdatingState, so state refreshes fire no command. combo.Ribbon must be a
        /// SpreadC1Ribbon.
        /// </summary>
        internal override void OnNativeClick(object sender, EventArgs e)
        {
            if (this._menuOpenOnKeyDown)
            {
                ComboBoxCore combo = this._c1ComboBox;
                RibbonBar ribbonBar = ((SpreadC1Ribbon)combo.Ribbon).RibbonBar;
                if (!ribbonBar.IsUpdatingState)
                {
                    int index = GetTextIndex();
                    if (index >= 0)
                    {
                        base.OnNativeClick(sender, e);
                        return;
                    }
                    // Reached only for text with no matching item; matched text has already
                    // returned through the base path.
                    ribbonBar.ApplyComboBoxCommand(this);
                }
            }
            else
            {
                // Without the flag every native event goes to the base handler, with no
                // IsUpdatingState check here.
                base.OnNativeClick(sender, e);
            }
        }

        /// <summary>Gets and sets style of drop down.</summary>
        [DefaultValue(RibbonComboBoxStyle.DropDown)]
        public RibbonComboBoxStyle DropDownStyle
        {
            get
            {
                return (RibbonComboBoxStyle)this._c1ComboBox.DropDownStyle;
            }
            set
            {
                // The cast maps by underlying numeric value, so the two enums must keep matching
                // members.
                C1.Win.Ribbon.RibbonComboBoxStyle ribbonComboBoxStyle = (C1.Win.Ribbon.RibbonComboBoxStyle)value;
                if (this._c1ComboBox.DropDownStyle != ribbonComboBoxStyle)
                {
                    // The handler is removed under the old style, the style changed, then
                    // re-added, so it ends up on the event that the new style uses; swapping the
                    // order would leave it on the old event.
                    this.OnCommandNameCleared();
                    this._c1ComboBox.DropDownStyle = ribbonComboBoxStyle;
                    this.OnCommandNameSet();
                }
            }
        }

        /// <summary>Gets and sets the KeyTip (access key) associated with the control.</summary>
        [Localizable(true)]
        [DefaultValue("")]
        public string KeyTip
        {
            get
            {
                return this._c1ComboBox.KeyTip;
            }
            set
            {
                this._c1ComboBox.KeyTip = value;
            }
        }

        /// <summary>Gets and sets text displayed to the left of the combo box.</summary>
        [Localizable(true)]
        [DefaultValue("")]
        public string Label
        {
            get
            {
                return this._c1ComboBox.Label;
            }
            set
            {
                this._c1ComboBox.Label = value;
            }
        }

        /// <summary>Gets and sets the width of the label area.</summary>
        [DefaultValue(-1)]
        public int LabelWidth
        {
            get
            {
                return this._c1ComboBox.LabelWidth;
            }
            set
            {
                this._c1ComboBox.LabelWidth = value;
            }
        }

        /// <summary>Gets and sets the number of items visible in the combo box drop down.</summary>
        [DefaultValue(8)]
        public int MaxDropDownItems
        {
            get
            {
                return this._c1ComboBox.MaxDropDownItems;
            }
            set
            {
                this._c1ComboBox.MaxDropDownItems = value;
            }
        }

        /// <summary>Gets the items that appear in a RibbonMenu.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RibbonItemCollection MenuItems
        {
            get
            {
                RibbonItemCollection result;
                if ((result = this._menuItems) == null)
                {
                    // Created once and cached, so later reads return the same wrapper.
                    return this._menuItems = new RibbonItemCollection(this._c1ComboBox.MenuItems);
                }
                return result;
            }
        }

        /// <summary>Gets and sets the text associated with this control.</summary>
        [Localizable(true)]
        public string Text
        {
            get
            {
                return this._c1ComboBox.Text;
            }
            set
            {
                this._c1ComboBox.Text = value;
            }
        }

        /// <summary>Gets and sets the zero-based index of the currently selected item in a combo box.</summary>
        public int SelectedIndex
        {
            get
            {
                return this._c1ComboBox.SelectedIndex;
            }
            set
            {
                this._c1ComboBox.SelectedIndex = value;
            }
        }

        /// <summary>
        /// Replacing the core does not rebuild MenuItems or the base Items wrappers already
        /// created, so a derived type must assign it before those are read.
        /// </summary>
        internal ComboBoxCore OwnerBar
        {
            get
            {
                return this._c1ComboBox;
            }
            set
            {
                this._c1ComboBox = value;
            }
        }

        /// <summary>
        /// Lets the base class attach drop-down events, Items and the icon to this same core.
        /// </summary>
        internal override DropDownBase DropDownCore
        {
            get
            {
                return _c1ComboBox;
            }
        }
    }
}
