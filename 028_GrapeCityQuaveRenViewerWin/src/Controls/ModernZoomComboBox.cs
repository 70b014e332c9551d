/*
 * A zoom combo box that, in the Modern theme, opens a custom popup list of zoom captions in place
 * of the native list. Its window procedure catches left clicks and the reflected dropdown and
 * close-up notifications and toggles or hides the popup. Choosing a caption in the popup closes
 * it, copies the caption into Text and applies it to the bound model. In other themes every
 * message goes through to the base combo box unchanged.
 */
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.ViewModel;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
    internal class ModernZoomComboBox : TouchModeZoomComboBox, IPopupControlHost
    {
        /// <summary>
        /// Tracks whether this control has shown the popup; it stops a second Show or an extra
        /// Hide.
        /// </summary>
        private bool droppedDown;
        private PopupControl popupCtrl = new PopupControl();
        private ZoomDropDownControl dropDownCtrl = new ZoomDropDownControl(ZoomComboBox.ZoomCaptions);

        public int DropDownOffsetX;
        public int DropDownOffsetY;
        public int DropDownWidth;
        public UITheme UITheme;

        public const uint WM_COMMAND = 0x0111;
        public const uint WM_USER = 0x400;
        /// <summary>
        /// WM_USER + 0x1C00 = 0x2000, so a reflected WM_COMMAND arrives as 0x2111.
        /// </summary>
        public const uint WM_REFLECT = WM_USER + 0x1c00;
        public const uint WM_LBUTTONDOWN = 0x201;

        public const uint CBN_DROPDOWN = 7;
        public const uint CBN_CLOSEUP = 8;

        public ModernZoomComboBox()
        {
            Font = DefaultFontFactory.DefaultWinFormsFont;
        }

        public override void BindToModel(ToolbarViewModel model)
        {
            base.BindToModel(model);
            // Runs when a caption in the popup is clicked: the popup closes, the clicked button's
            // caption becomes Text, and SetZoomFromText applies it to the model.
            dropDownCtrl.ButtonClicked += (x,y) => {
                HideDropDown();
                Text = ((Button)x).Text;
                SetZoomFromText(model);
            };
        }
        public virtual void ShowDropDown()
        {
            if (popupCtrl != null && !droppedDown)
            {
                // The screen point at the control's lower-left corner puts the popup directly
                // below the box, shifted by the offsets.
                var screenPoint = PointToScreen(new Point(0, Height));
                dropDownCtrl.Width = DropDownWidth;
                popupCtrl.Show(dropDownCtrl, screenPoint.X + DropDownOffsetX, screenPoint.Y + DropDownOffsetY, Width, Height);
                droppedDown = true;
                popupCtrl.PopupControlHost = this;
            }
        }

        public virtual void HideDropDown()
        {
            if (popupCtrl != null && droppedDown)
            {
                popupCtrl.Hide();
                droppedDown = false;
            }
        }
        public static uint HIWORD(int n)
        {
            // Returns the upper 16 bits, where WM_COMMAND carries the notification code. For
            // example, 0x000703E8 gives 7, which is CBN_DROPDOWN.
            return (uint)(((UInt32)n >> 16) & 0xFFFF);
        }

        public override bool PreProcessMessage(ref Message m)
        {
            if (UITheme == UITheme.Modern)
            {
                // In the Modern theme a reflected dropdown notification skips the base
                // preprocessing and is left for WndProc to handle.
                if (m.Msg == WM_REFLECT + WM_COMMAND && HIWORD((int)m.WParam) == CBN_DROPDOWN)
                {
                    return false;
                }
            }
            return base.PreProcessMessage(ref m);
        }

        private void AutoDropDown()
        {
            // Toggles using the popup's own visibility, so a click while the popup is open closes
            // it.
            if (popupCtrl != null && popupCtrl.Visible)
                HideDropDown();
            else
                ShowDropDown();
        }

        protected override void WndProc(ref Message m)
        {
            if (UITheme == UITheme.Modern)
            {
                switch (m.Msg)
                {
                    // This value is WM_LBUTTONDOWN; returning without calling the base means the
                    // native list never opens from a click.
                    case 0x0201:
                        AutoDropDown();
                        return;
                    case (int)(WM_REFLECT + WM_COMMAND):
                        uint notif = HIWORD((int)m.WParam);
                        if (notif == CBN_DROPDOWN)
                        {
                            AutoDropDown();
                            return;
                        }
                        else if (notif == CBN_CLOSEUP)
                        {
                            // A close-up notification only hides the popup; any other reflected
                            // command falls through to the base.
                            HideDropDown();
                            return;
                        }
                        break;
                }
            }
            base.WndProc(ref m);
        }

    }
}
