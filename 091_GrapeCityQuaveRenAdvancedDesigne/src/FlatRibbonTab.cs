/*
 * Implements a collapsible tab made of a main button and a close button. The tab switches between
 * a narrow, text-less inactive state and a wider active state with text, its own icon and a
 * visible close button. Clicking the main button activates the tab, shows the linked TabsControl
 * and reports through ClickAction; the close button collapses the tab and hides that control. Both
 * paths go through Activate, which sets all the visual state.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.AdvancedDesigner;
using GrapeCity.QuaveRen.Viewer.Win.Controls;

namespace GrapeCity.QuaveRen.AdvancedDesigner.Controls
{
	internal class FlatRibbonTab : UserControl, Viewer.Win.Controls.IColorScheme
	{
		bool _isActive = false;
		private Image _activeImage;
		private Image _inActiveImage;

		private IContainer components;
		private HoverButton mainBtn;
		private FlatCloseButton closeBtn;
		private ToolTip toolTip;

		public string ButtonText { get; set; }
		internal FlatTabsControl TabsControl { get; set; }

		public Image ActiveIcon
		{
			get { return _activeImage; }
			set
			{
				_activeImage = value;
				// Shows this icon immediately whatever the state; the next Activate call picks the
				// icon that matches the state.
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

		int _inActiveWidth = 45;
		int _activeWidth = 150;

		public FlatRibbonTab()
		{
			InitializeComponent();
			mainBtn.blockClick = true;
			closeBtn.blockClick = true;
			// Starts collapsed: 45 px wide, no text, close button hidden.
			Activate(false);
		}

		void Activate(bool isActive)
		{
			_isActive = isActive;
			mainBtn.Active = isActive;
			mainBtn.FlatAppearance.MouseDownBackColor = isActive ? mainBtn.ActiveColor : mainBtn.NonActiveColor;
			mainBtn.FlatAppearance.MouseOverBackColor = isActive ? mainBtn.ActiveColor : mainBtn.NonActiveColor;
			mainBtn.ActiveFontColor = mainBtn.NonActiveColor;
			closeBtn.Active = isActive;
			closeBtn.Visible = isActive;
			// Changes only the width (150 active, 45 inactive) and keeps the height.
			Size = new Size(isActive ? _activeWidth : _inActiveWidth, Size.Height);
			mainBtn.Text = isActive ? ButtonText : String.Empty;
			mainBtn.Image = isActive ? ActiveIcon : InActiveIcon;
		}

		private void CloseBtn_Click(object sender, EventArgs e)
		{
			// Collapsing here does not invoke ClickAction.
			Deactivate();
			if (TabsControl == null)
				return;
			TabsControl.Visible = false;
		}

		public void ActivateTabClick(object sender, EventArgs e)
		{
			ActivateTab();
		}

		public void ActivateTab()
		{
			// The using block releases the lock on every exit, including the early return.
			using(new LockWindowsMouse(DesignerForm.Instance))
			{
				// Repeated clicks on an active tab do nothing, so ClickAction fires only on an
				// inactive-to-active change.
				if (_isActive)
					return;
				if (TabsControl != null)
				{
					TabsControl.Visible = !_isActive;
				}
				Activate(!_isActive);
				// Receives true, because Activate has already updated _isActive.
				ClickAction?.Invoke(_isActive);
			}
		}

		public void Deactivate()
		{
			Activate(false);
		}

		public Action<bool> ClickAction;

		public void SetToolTip(string toolTipText)
		{
			toolTip.SetToolTip(mainBtn, toolTipText);
		}

		public void SetColor(Color color)
		{
			mainBtn.SetColor(color);
		}

		protected override void Dispose(bool disposing)
		{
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
			closeBtn = new FlatCloseButton();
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
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(closeBtn);
			Controls.Add(mainBtn);
			Name = "FlatRibbonTab";
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
