/*
 * A radio-style toggle button that shows a small option-button icon, switching between the checked
 * and unchecked images whenever the inner button's pressed state changes.
 */
using System;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
    public sealed class RibbonRadioButton : RibbonToggleButton
    {
        private string radioName;

        public RibbonRadioButton()
        {
            // Sets the unchecked image at creation. The handler below replaces it on each change
            // of the pressed state.
            IconSet.SetIcon(RibbonResourceManager.RibbonIcons.UncheckedOptionButton, RibbonIconItem.SmallIconSize);
            NativeButton.PressedChanged += new EventHandler(OnGcToggleButtonPressedChanged);
        }

        private void OnGcToggleButtonPressedChanged(object sender, EventArgs e)
        {
            // Clearing first removes the previous image before the one for the new Pressed state
            // is set.
            this.IconSet.Clear();
            if (this.Pressed)
                this.IconSet.SetIcon(RibbonResourceManager.RibbonIcons.OptionButton, RibbonIconItem.SmallIconSize);
            else
                this.IconSet.SetIcon(RibbonResourceManager.RibbonIcons.UncheckedOptionButton, RibbonIconItem.SmallIconSize);
        }

        internal RibbonRadioButton(string name)
            : this()
        {
            Name = name;
        }

        public string GroupName
        {
            get { return this.radioName; }
            set { this.radioName = value; }
        }
    }
}
