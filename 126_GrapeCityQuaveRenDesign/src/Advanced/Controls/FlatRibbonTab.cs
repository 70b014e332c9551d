/*
 * Implements a tab button that collapses to a 45-pixel icon strip and expands to 150 pixels with
 * its label, icon and a close button. A click on the main button expands the tab and reports
 * through the two public callbacks. A click on the close button collapses it and reports that it
 * was hidden. The private Activate method is the only place that applies a state to the layout, so
 * every path goes through it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Win.Controls;
using GrapeCity.QuaveRen.Viewer.Win.Internal;
using GrapeCity.QuaveRen.Viewer.Win.Internal.Resources;

namespace GrapeCity.QuaveRen.Design.Advanced.Controls
{
    internal class FlatRibbonTab : UserControl, Viewer.Win.Controls.IColorScheme
    {
        /// <summary>
        /// Gets or sets the text of the button.
        /// </summary>
        public string ButtonText { get; set; }

        /// <summary>
        /// Gets or sets the icon for active tab.
        /// </summary>
        public Image ActiveIcon
        {
            get { return _activeImage; }
            set
            {
                _activeImage = value;
                // The image shows at once, whatever the current state. The next Activate call
                // replaces it with the icon that matches the state.
                mainBtn.Image = _activeImage;
            }
        }

        /// <summary>
        /// Gets or sets the icon for non-active tab.
        /// </summary>
        public Image InActiveIcon
        {
            get { return _inActiveImage; }
            set
            {
                _inActiveImage = value;
                mainBtn.Image = _inActiveImage;
            }
        }

        private bool _isActive;
        private Image _activeImage;
        private Image _inActiveImage;
        /// <summary>
        /// Collapsed width; Activate keeps the current height.
        /// </summary>
        private readonly int _inActiveWidth = 45;
        private readonly int _activeWidth = 150;

        public Action<bool> ClickAction;
        public Action<bool> VisibilityAction;

        private IContainer components;
        private HoverButton mainBtn;
        private ImageEnablingHoverButton closeBtn;
        private ToolTip toolTip;

        /// <summary>
        /// Initializes a new FlatRibbonTab.
        /// </summary>

        public FlatRibbonTab()
        {
            InitializeComponent();
            mainBtn.blockClick = true;
            closeBtn.blockClick = true;
            // The tab starts collapsed: 45 wide, close button hidden, no text.
            Activate(false);
        }

        private void Activate(bool isActive)
        {
            _isActive = isActive;
            mainBtn.FlatAppearance.MouseOverBackColor = isActive ? mainBtn.ActiveColor : mainBtn.NonActiveColor;
            mainBtn.FlatAppearance.MouseDownBackColor = isActive ? mainBtn.ActiveColor : mainBtn.NonActiveColor;
            // In both states the active font colour is set to the main button's non-active fill
            // colour.
            mainBtn.ActiveFontColor = mainBtn.NonActiveColor;
            mainBtn.Active = isActive;
            closeBtn.Active = isActive;
            closeBtn.Visible = isActive;
            Size = new Size(isActive ? _activeWidth : _inActiveWidth, Size.Height);

            // The label shows only when expanded, so a collapsed tab shows just its inactive icon.
            mainBtn.Text = isActive ? ButtonText : string.Empty;
            mainBtn.Image = isActive ? ActiveIcon : InActiveIcon;
        }

        private void CloseBtn_Click(object sender, EventArgs e)
        {
            Deactivate();
            // Only the visibility callback fires on close; ClickAction is not invoked.
            VisibilityAction?.Invoke(false);
        }

        /// <summary>
        /// Activates the tab.
        /// </summary>
        public void ActivateTabClick(object sender, EventArgs e)
        {
            ActivateTab();
        }

        /// <summary>
        /// Activates the tab.
        /// </summary>
        public void ActivateTab()
        {
            // Clicking an already active tab does nothing and fires no callbacks.
            if (_isActive)
                return;

            // The visibility callback gets true before the layout changes. ClickAction runs
            // afterwards, so it sees _isActive already true.
            VisibilityAction?.Invoke(!_isActive);
            Activate(!_isActive);
            ClickAction?.Invoke(_isActive);
        }

        /// <summary>
        /// Deactivates the tab.
        /// </summary>
        public void Deactivate()
        {
            // Unlike the close button, this path fires no callbacks, so callers can collapse tabs
            // silently.
            Activate(false);
        }

        /// <summary>
        /// Sets the tooltip for active tab.
        /// </summary>
        /// <param name="toolTipText">Tooltip text</param>
        public void SetToolTip(string toolTipText)
        {
            toolTip.SetToolTip(mainBtn, toolTipText);
        }

        /// <summary>
        /// Assigns ColorScheme for chosen component
        /// </summary>
        /// <param name="color">Color</param>
        public void SetColor(Color color)
        {
            mainBtn.SetColor(color);
        }

        protected override void Dispose(bool disposing)
        {
            // components owns the tooltip, so disposing it also releases the tooltip.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FlatRibbonTab));
            closeBtn = new ImageEnablingHoverButton();
            mainBtn = new HoverButton();
            toolTip = new ToolTip(components);
            SuspendLayout();
            // 
            // closeBtn
            // 
            closeBtn.Active = false;
            closeBtn.ActiveColor = Color.FromArgb(241, 241, 241);
            closeBtn.ActiveFontColor = Color.Empty;
            closeBtn.BackColor = Color.FromArgb(241, 241, 241);
            resources.ApplyResources(closeBtn, "closeBtn");
            closeBtn.ForeColor = Color.Silver;
            closeBtn.HoverColor = Color.Empty;
            closeBtn.HoverFontColor = Color.Empty;
            closeBtn.IsTextShown = false;
            closeBtn.Name = "closeBtn";
            closeBtn.NonActiveColor = Color.Empty;
            closeBtn.NonActiveFontColor = Color.Empty;
            closeBtn.UseVisualStyleBackColor = false;
            closeBtn.Click += new EventHandler(CloseBtn_Click);
            // 
            // mainBtn
            // 
            mainBtn.Active = false;
            mainBtn.ActiveColor = Color.FromArgb(241, 241, 241);
            mainBtn.ActiveFontColor = Color.FromArgb(64, 64, 64);
            resources.ApplyResources(mainBtn, "mainBtn");
            mainBtn.HoverColor = Color.Empty;
            mainBtn.HoverFontColor = Color.Empty;
            mainBtn.IsTextShown = false;
            mainBtn.Name = "mainBtn";
            mainBtn.NonActiveColor = Color.FromArgb(38, 166, 154);
            mainBtn.NonActiveFontColor = Color.WhiteSmoke;
            mainBtn.UseVisualStyleBackColor = false;
            mainBtn.Click += new EventHandler(ActivateTabClick);
            // 
            // FlatRibbonTab
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Dpi;
            Controls.Add(closeBtn);
            Controls.Add(mainBtn);
            Name = "FlatRibbonTab";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
