/*
 * A ribbon tab control that switches between a narrow, icon-only collapsed state and a wide
 * expanded state showing its text, a close button and an attached tabs panel. Clicking the main
 * button expands the tab, shows TabsControl and passes the new state to ClickAction. Clicking the
 * close button collapses the tab and hides the panel. Activate is the single place where the
 * layout is derived from _isActive.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Win.Controls;

namespace GrapeCity.QuaveRen.Design.Advanced.Controls
{
    internal partial class FlatRibbonTab : UserControl, IColorScheme
    {
        private bool _isActive;
        /// <summary>
        /// Widths that Activate applies: 45 when collapsed and 150 when expanded. The current
        /// height is kept.
        /// </summary>
        private int _inActiveWidth = 45;
        private int _activeWidth = 150;
        private Image _activeImage;
        private Image _inActiveImage;

        public Action<bool> ClickAction;

        public string ButtonText { get; set; }

        public Image ActiveIcon
        {
            get { return _activeImage; }
            // The icon is written to mainBtn straight away, whatever the state, and stays until
            // the next Activate call picks the icon that matches the state.
            set
            {
                _activeImage = value;
                mainBtn.Image = _activeImage;
            }
        }

        public Image InActiveIcon
        {
            get { return _inActiveImage; }
            set
            {
                _inActiveImage = value;
                mainBtn.Image = _inActiveImage;
            }
        }

        internal FlatTabsControl TabsControl { get; set; }

        public FlatRibbonTab()
        {
            InitializeComponent();
            mainBtn.blockClick = true;
            closeBtn.blockClick = true;
            // Starts collapsed: width 45, no text and the close button hidden.
            Activate(false);
        }

        private void Activate(bool isActive)
        {
            _isActive = isActive;
            mainBtn.Active = isActive;
            mainBtn.FlatAppearance.MouseOverBackColor = isActive ? mainBtn.ActiveColor : mainBtn.NonActiveColor;
            mainBtn.FlatAppearance.MouseDownBackColor = isActive ? mainBtn.ActiveColor : mainBtn.NonActiveColor;
            mainBtn.ActiveFontColor = mainBtn.NonActiveColor;
            closeBtn.Active = isActive;
            closeBtn.Visible = isActive;
            Size = new Size(isActive ? _activeWidth : _inActiveWidth, Size.Height);
            mainBtn.Text = isActive ? ButtonText : string.Empty;
            mainBtn.Image = isActive ? ActiveIcon : InActiveIcon;
        }

        private void CloseBtn_Click(object sender, EventArgs e)
        {
            // Collapsing here does not invoke ClickAction.
            Deactivate();
            if (TabsControl != null)
            {
                TabsControl.Visible = false;
            }
        }

        public void ActivateTabClick(object sender, EventArgs e)
        {
            ActivateTab();
        }

        public void ActivateTab()
        {
            // The PaintSuspender scope is disposed on every exit, including the early return.
            using (new PaintSuspender(DesignerForm.Instance))
            {
                // An expanded tab ignores further clicks, so ClickAction is not raised again.
                if (_isActive)
                {
                    return;
                }
                if (TabsControl != null)
                {
                    // _isActive is false at this point, so the panel is always made visible.
                    TabsControl.Visible = !_isActive;
                }
                Activate(!_isActive);
                ClickAction?.Invoke(_isActive);
            }
        }

        public void Deactivate()
        {
            Activate(false);
        }

        public void SetToolTip(string toolTipText)
        {
            toolTip.SetToolTip(mainBtn, toolTipText);
        }

        #region IColorScheme

        public void SetColor(Color color)
        {
            mainBtn.SetColor(color);
        }
        #endregion
    }
}
