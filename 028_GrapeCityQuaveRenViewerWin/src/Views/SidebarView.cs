/*
 * Hosts four report side panes (thumbnails, table of contents, search and parameters) in one
 * content panel and shows only the pane whose tab is active. The view binds to a SidebarViewModel.
 * Button clicks write the model's ActiveTab, and model changes call SetActiveTab, which updates
 * pane visibility, the caption text, the zoom toolbar and the button states. A UITheme mode
 * changes icons, sizes and renderers. SwitchToFlatStyle swaps the ToolStrip buttons for
 * HoverButtons and moves the tab bindings onto them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Win.Behaviors;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.ViewModel;
using GrapeCity.QuaveRen.Viewer.Win.Controls;
using GrapeCity.QuaveRen.Viewer.Win.Globalization;
using GrapeCity.QuaveRen.Viewer.Win.Internal;
using GrapeCity.QuaveRen.Viewer.Win.Properties;
using GrapeCity.QuaveRen.Viewer.Win.Theming;
using GrapeCity.QuaveRen.Viewer.Common.Internal;

namespace GrapeCity.QuaveRen.Viewer.Win.Views
{
	internal class SidebarView : UserControl, IColorableControl
	{
		/// <summary>
		/// Used only by OnPaint to get a device context for this control's whole handle, which must
		/// be returned with ReleaseDC.
		/// </summary>
		[DllImport("User32.dll")]
		internal static extern IntPtr GetDCEx(IntPtr hWnd, IntPtr hRgn, int flags);

		[DllImport("User32.dll")]
		private static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

		/// <summary>
		/// Holds the tab-button bindings; SwitchToFlatStyle disposes these and adds the flat-button
		/// bindings in their place.
		/// </summary>
		private readonly DisposablesCollection _listeners = new DisposablesCollection();
		/// <summary>
		/// Holds the pane Enabled bindings, which stay alive across SwitchToFlatStyle and are
		/// disposed only with the control.
		/// </summary>
		private readonly DisposablesCollection _viewListeners = new DisposablesCollection();
		private readonly ThumbnailsView _thumbsView;
		private readonly TocView _tocView;
		private readonly SearchPaneView _searchPane;
		private readonly ParametersPaneView _paramsPane;
		private readonly SidebarViewModel _model;
		/// <summary>
		/// Starts as Modern, and SetMode returns early when the mode is unchanged, so the
		/// constructor applies the Modern styling itself.
		/// </summary>
		private UITheme _mode = UITheme.Modern;
		/// <summary>
		/// Set by SwitchToFlatStyle; it tells SetActiveTab whether to mark the active tab on the
		/// HoverButtons or on the ToolStripButtons.
		/// </summary>
		private bool usedFlatStyle;

		private IContainer components;
		private ToolStrip menuButtons;
		private Panel ContentPanel;
		private ToolStripButton btnThumbnails;
		private ToolStripButton btnSearch;
		private ToolStripButton btnToc;
		private ToolStripButton btnParameters;
		private ToolStripSeparator thumbTocSeparator;
		private ToolStripSeparator tocSearhSeparator;
		private ToolStripSeparator searchParametersSeparator;
		private Panel captionPanel;
		private Label captionLabel;
		private Panel flatToolsPanel;
		private Panel flatButtonsPanel;
		private HoverButton btnThumbnailsFlat;
		private HoverButton btnParametersFlat;
		private HoverButton btnSearchFlat;
		private HoverButton btnTocFlat;
		private ToolTip toolTip1;
		private ToolStrip zoomMenu;
		private ToolStripButton zoomIn;
		private ToolStripButton zoomOut;

		public SidebarView(SidebarViewModel model)
		{
			InitializeComponent();
			Font = DefaultFontFactory.DefaultWinFormsFont;
			zoomIn.Image = Resources.CmdIcon_zoomin_modern;
			zoomOut.Image = Resources.CmdIcon_zoomout_modern;
			LocalizeComponent();
			flatToolsPanel.Visible = false;

			// The designer controls are built first, but nothing reads the model before this
			// check.
			if (model == null)
				throw new ArgumentNullException("model");
			_model = model;
			// The chained assignment gives each pane and its tab button the same SidebarTabs Tag.
			// SetActiveTab and SidebarPanel_TextChanged cast and compare these Tags, so every
			// control in ContentPanel needs one.
			_thumbsView = new ThumbnailsView(model.ThumbnailsPane) {
				Dock = DockStyle.Fill, 
				Tag = btnThumbnails.Tag = SidebarTabs.Thumbnails,
				Text = strings.ThumbnailsPage_Title,
			};
			
			_tocView = new TocView(model.Toc) {
				Dock = DockStyle.Fill,
				Tag = btnToc.Tag = SidebarTabs.Toc,
				Text = Resources.BookmarksPane_Title
			};
			_searchPane = new SearchPaneView(model.SearchPane) {
				Dock = DockStyle.Fill,
				Tag = btnSearch.Tag = SidebarTabs.Search,
				Text = strings.SearchPane_Title
			};
			_paramsPane = new ParametersPaneView(model.ParamsViewModel) {
				Dock = DockStyle.Fill, 
				Tag = btnParameters.Tag = SidebarTabs.Parameters,
				Text = Resources.ParametersPane_Title
			};

			ContentPanel.Controls.Add(_thumbsView);
			ContentPanel.Controls.Add(_tocView);
			ContentPanel.Controls.Add(_searchPane);
			ContentPanel.Controls.Add(_paramsPane);

			BindToModel(model);

			// bindings for ThumbnailsView toolbox:
			zoomIn.Bind(model.ThumbnailsPane.ZoomIn);
			zoomOut.Bind(model.ThumbnailsPane.ZoomOut);

			// Sets initial pane, caption and button state from the model; later changes arrive
			// through the bindings made in BindToModel.
			SetActiveTab(model.ActiveTab);

			btnThumbnails.Visible = model.ThumbnailPanelVisible;
			btnToc.Visible = model.TocPanelVisible;
			btnSearch.Visible = model.SearchPanelVisible;
			btnParameters.Visible = model.ParamsPanelVisible;
			tocSearhSeparator.Visible = model.TocPanelVisible && model.SearchPanelVisible;
			thumbTocSeparator.Visible = model.TocPanelVisible && model.ThumbnailPanelVisible;
			searchParametersSeparator.Visible = model.SearchPanelVisible && model.ParamsPanelVisible;

			_tocView.Enabled = model.TocPanelEnabled;
			_thumbsView.Enabled = model.ThumbnailPanelEnabled;
			_paramsPane.Enabled = model.ParamsPanelEnabled;
			_searchPane.Enabled = model.SearchPanelEnabled;

			// Keeps the caption in step when the active pane's title changes, for example when
			// SwitchToFlatStyle renames the panes.
			_tocView.TextChanged += SidebarPanel_TextChanged;
			_thumbsView.TextChanged += SidebarPanel_TextChanged;
			_paramsPane.TextChanged += SidebarPanel_TextChanged;
			_searchPane.TextChanged += SidebarPanel_TextChanged;

			captionLabel.Font = this.Font;
			captionLabel.Paint += CaptionLabel_Paint;
			// Icons are switched before styles because the Modern branch of SwitchStyles rescales
			// whatever Image each button holds at that moment.
			SwitchIcons(_mode);
			SwitchStyles(_mode);
			_thumbsView.SetMode(_mode);
			_tocView.SetMode(_mode);
			_searchPane.SetMode(_mode);
			_paramsPane.SetMode(_mode);
		}

		/// <summary>
		/// In Modern mode, paints a 4×22 accent bar at (2,5) on the left edge of the caption, in
		/// the main theme colour.
		/// </summary>
		private void CaptionLabel_Paint(object sender, PaintEventArgs e)
		{
			if(_mode == UITheme.Modern)
			{
				var borderColor = ModernColors.Main;
				var rectangle = new RectangleF(2f, 5f, 4f, 22f);
				using(Brush brush = new SolidBrush(borderColor))
				{
					e.Graphics.FillRectangle(brush, rectangle);
				}
			}
		}

		/// <summary>
		/// The panes receive the mode first, then this view's own icons and styles. The icons must
		/// come before the styles so that DPI scaling works on the new images.
		/// </summary>
		public void SetMode(UITheme mode)
		{
			if(_mode == mode)
				return;
			_mode = mode;
			_thumbsView.SetMode(mode);
			_tocView.SetMode(mode);
			_searchPane.SetMode(mode);
			_paramsPane.SetMode(mode);
			SwitchIcons(mode);
			SwitchStyles(mode);
		}

		/// <summary>
		/// Modern gives the caption, label and zoom bar a height of 32 on white and fixed 32×32
		/// DPI-scaled tab buttons. Any other mode uses a height of 27 on system caption colours and
		/// reapplies the designer resources to restore the auto-sized text layout.
		/// </summary>
		private void SwitchStyles(UITheme mode)
		{
			switch(mode)
			{
				case UITheme.Modern:
					captionPanel.BackColor = Color.White;
					captionLabel.BackColor = Color.White;
					zoomMenu.BackColor = Color.White;
					captionPanel.Height = (32);
					captionLabel.Height = (32);
					zoomMenu.Height = (32);
					zoomIn.ImageScaling = ToolStripItemImageScaling.None;
					zoomIn.DisplayStyle = ToolStripItemDisplayStyle.Image;
					zoomOut.ImageScaling = ToolStripItemImageScaling.None;
					zoomOut.DisplayStyle = ToolStripItemDisplayStyle.Image;
					zoomMenu.Renderer = new ModernToolStripRenderer();
					menuButtons.Renderer = new ModernToolStripRenderer();
					// Padding and margin apply to every item, separators included, but only the
					// buttons get a fixed size and scaled image.
					for(var i = 0; i < menuButtons.Items.Count; i++)
					{
						menuButtons.Items[i].Padding = new Padding(4, 4, 4, 4);
						menuButtons.Items[i].Margin = new Padding(4, 4, 4, 4);
						var item = menuButtons.Items[i] as ToolStripButton;
						if(item != null)
						{
							item.AutoSize = false;
							item.Size = new Size(32, 32).ScaleToCurrentDpi();
							item.ImageScaling = ToolStripItemImageScaling.None;
							item.DisplayStyle = ToolStripItemDisplayStyle.Image;
							// The image is rescaled from its own size; SwitchIcons sets a fresh
							// resource image beforehand, so a repeated SetMode does not scale an
							// already scaled image.
							item.Image = item.Image.ScaleToCurrentDpi(item.Image.Size);
						}
					}
					break;
				default:
					captionLabel.BackColor = SystemColors.ActiveCaption;
					captionPanel.BackColor = SystemColors.ActiveCaption;
					zoomMenu.BackColor = SystemColors.ActiveCaption;
					captionPanel.Height = (27);
					captionLabel.Height = (27);
					zoomMenu.Height = (27);
					menuButtons.Renderer = new ToolStripProfessionalRenderer();
					zoomMenu.Renderer = new BorderlessToolStripRenderer();
					// ApplyResources restores each item's designer-time properties by name, which
					// undoes the Modern sizing and display settings.
					var resources = new ComponentResourceManager(typeof(SidebarView));
					zoomIn.DisplayStyle = ToolStripItemDisplayStyle.Text;
					zoomOut.DisplayStyle = ToolStripItemDisplayStyle.Text;
					resources.ApplyResources(zoomIn, zoomIn.Name);
					resources.ApplyResources(zoomOut, zoomOut.Name);
					for(var i = 0; i < menuButtons.Items.Count; i++)
					{
						menuButtons.Items[i].AutoSize = true;
						menuButtons.Items[i].Padding = new Padding(0, 0, 0, 0);
						menuButtons.Items[i].Margin = new Padding(0, 1, 0, 2);
						resources.ApplyResources(menuButtons.Items[i], menuButtons.Items[i].Name);
						var item = menuButtons.Items[i] as ToolStripButton;
						if (item != null)
						{
							item.AutoSize = true;
							item.ImageScaling = ToolStripItemImageScaling.SizeToFit;
						}
					}
					break;
			}
			// Run last because ApplyResources may overwrite tooltip text with the resource file's
			// values; this sets the localized tooltips again.
			LocalizeComponent();
		}

		/// <summary>
		/// Modern hides all three separators. Other modes show all three no matter which buttons
		/// are visible, until a visibility binding runs UpdateSeparatorVisibility.
		/// </summary>
		private void SwitchIcons(UITheme mode)
		{
			switch(mode)
			{
				case UITheme.Modern:
					thumbTocSeparator.Visible = false;
					tocSearhSeparator.Visible = false;
					searchParametersSeparator.Visible = false;
					btnThumbnails.Image = Resources.ThumbnailsPanel_modern;
					btnToc.Image = Resources.Bookmarpanel_modern;
					btnSearch.Image = Resources.FindResultsPanel_modern;
					btnParameters.Image = Resources.ParameterPanel_modern;
					break;
				default:
					thumbTocSeparator.Visible = true;
					tocSearhSeparator.Visible = true;
					searchParametersSeparator.Visible = true;
					btnThumbnails.Image = Resources.ThumbnailsPanel;
					btnToc.Image = Resources.Bookmarpanel;
					btnSearch.Image = Resources.FindResultsPanel;
					btnParameters.Image = Resources.ParameterPanel;
					break;
			}
		}

		private void LocalizeComponent()
		{
			zoomIn.ToolTipText = strings.ThumbnailsView_buttonZoomInToolTip;
			zoomOut.ToolTipText = strings.ThumbnailsView_buttonZoomOutToolTip;
			btnParameters.ToolTipText = strings.SidebarView_btnParametersToolTipText;
			btnSearch.ToolTipText = strings.SidebarView_btnSearchToolTipText;
			btnThumbnails.ToolTipText = strings.SidebarView_btnThumbnailsToolTipText;
			btnToc.ToolTipText = strings.SidebarView_btnTocToolTipText;
		}

		public IEnumerable<ColorableElement> GetElements()
		{
			// Side effect: a 5-pixel right padding lets this control's BackColor, set by the
			// Border element below, show as a strip beside the content.
			Padding = new Padding(0, 0, 5, 0);
			return new[] {
				new ColorableElement() {
					ControlType = ControlType.Panel, ElementType = ElementType.Border,
					ApplyColor = color =>
					{
						BackColor = color;
					},
				},
				new ColorableElement() {
					ControlType = ControlType.Panel, ElementType = ElementType.Text,
					ApplyColor = color =>
					{
						ForeColor = color;
					},
				}
				
			}.Concat(zoomMenu.GetComponentElements())
				.Concat(zoomIn.GetComponentElements())
				.Concat(zoomOut.GetComponentElements())
				.Concat(ContentPanel.GetComponentElements())
				.Concat(menuButtons.GetComponentElements())
				.Concat(captionLabel.GetComponentElements())
				.Concat(_tocView.GetComponentElements());
		}

		/// <summary>
		/// Only three panes are listed; the TOC view's elements are added directly in GetElements.
		/// </summary>
		public IEnumerable<IColorableControl> GetChildControls()
		{
			return new List<IColorableControl>()
			{
				_thumbsView,
				_paramsPane,
				_searchPane
			};
		}

		public Action<IColorableControl> ReApplyColors { get; set; }

		/// <summary>
		/// Only the active pane's title reaches the caption; a renamed inactive pane shows when
		/// SetActiveTab makes it visible.
		/// </summary>
		void SidebarPanel_TextChanged(object sender, EventArgs e)
		{
			var source = sender as Control;
			if (source != null && (SidebarTabs)source.Tag == _model.ActiveTab)
			{
				captionLabel.Text = source.Text;
			}
		}

		/// <summary>
		/// Disposing both collections detaches every model binding so the model no longer calls
		/// into this view.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				_viewListeners.Dispose();
				_listeners.Dispose();

				if (components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Each TwoWayBind adapter turns a click into model.ActiveTab = the button's Tag (through
		/// fromButton). Each model change calls SetActiveTab. The separator bindings ignore the
		/// changed value and recompute all separators at once.
		/// </summary>
		private void BindToModel(SidebarViewModel model)
		{
			Func<ToolStripButton, SidebarTabs> fromButton = button => (SidebarTabs)button.Tag;

			_viewListeners.Add(
				_tocView.Bind(model, m => m.TocPanelEnabled, (t, b) => t.Enabled = b),
				_paramsPane.Bind(model, m => m.ParamsPanelEnabled, (pane, b) => pane.Enabled = b),
				_searchPane.Bind(model, m => m.SearchPanelEnabled, (pane, b) => pane.Enabled = b),
				_thumbsView.Bind(model, m => m.ThumbnailPanelEnabled, (t, b) => t.Enabled = b)
				);

			_listeners.Add(
				btnThumbnails.TwoWayBind(model, m => m.ActiveTab, (m, t) => m.ActiveTab = t, new ToolStripButtonAdapter<SidebarTabs>(btnThumbnails, fromButton, SetActiveTab)),
				btnThumbnails.Bind(model, m => m.ThumbnailPanelVisible, (btn, b) => btn.Visible = b),
				btnToc.TwoWayBind(model, m => m.ActiveTab, (m, t) => m.ActiveTab = t, new ToolStripButtonAdapter<SidebarTabs>(btnToc, fromButton, SetActiveTab)),
				btnToc.Bind(model, m => m.TocPanelVisible, (btn, b) => btn.Visible = b),
				btnSearch.TwoWayBind(model, m => m.ActiveTab, (m, t) => m.ActiveTab = t, new ToolStripButtonAdapter<SidebarTabs>(btnSearch, fromButton, SetActiveTab)),
				btnSearch.Bind(model, m => m.SearchPanelVisible, (btn, b) => btn.Visible = b),
				btnParameters.TwoWayBind(model, m => m.ActiveTab, (m, t) => m.ActiveTab = t, new ToolStripButtonAdapter<SidebarTabs>(btnParameters, fromButton, SetActiveTab)),
				btnParameters.Bind(model, m => m.ParamsPanelVisible, (btn, b) => btn.Visible = b),

				thumbTocSeparator.Bind(model, m => m.ThumbnailPanelVisible, (s, b) => UpdateSeparatorVisibility()),
				thumbTocSeparator.Bind(model, m => m.TocPanelVisible, (s, b) => UpdateSeparatorVisibility()),
				tocSearhSeparator.Bind(model, m => m.TocPanelVisible, (s, b) => UpdateSeparatorVisibility()),
				tocSearhSeparator.Bind(model, m => m.SearchPanelVisible, (s, b) => UpdateSeparatorVisibility()),
				searchParametersSeparator.Bind(model, m => m.SearchPanelVisible, (s, b) => UpdateSeparatorVisibility()),
				searchParametersSeparator.Bind(model, m => m.ParamsPanelVisible, (s, b) => UpdateSeparatorVisibility()));
		}

		/// <summary>
		/// Making a pane visible also copies its title to the caption, so the caption follows the
		/// active tab.
		/// </summary>
		private void UpdatePanelVisibility(Control panel, bool visible)
		{
			panel.Visible = visible;
			if (visible)
			{
				captionLabel.Text = panel.Text;
			}
		}
		
		/// <summary>
		/// The arrays rely on menuButtons holding button, separator, button… in this order, so
		/// separators[i - 1] lies just before buttons[i].
		/// </summary>
		private void UpdateSeparatorVisibility()
		{
			ToolStripButton[] buttons = new[] { btnThumbnails, btnToc, btnSearch, btnParameters };
			ToolStripSeparator[] separators = new[] { thumbTocSeparator, tocSearhSeparator, searchParametersSeparator };

			separators.ForEach(s => s.Visible = false);

			// Modern mode shows no separators at all.
			if (_mode == UITheme.Modern)
				return;

			// A separator shows before each visible button that follows another visible button.
			// With Toc hidden and the rest visible, i=2 finds buttons[0] visible and shows
			// separators[1], and i=3 shows separators[2]. With Thumbnails hidden, i=1 only moves
			// visibleIndex, so no leading separator appears.
			int visibleIndex = 0;
			for (int i = 0; i < buttons.Length; i++)
			{
				if (buttons[i].Visible && i != visibleIndex)
				{
					if (buttons[visibleIndex].Visible)
						separators[i - 1].Visible = true;
					visibleIndex = i;
				}
			}
		}
		
		/// <summary>
		/// The zoom toolbar applies only to the thumbnails pane, so it shows for that tab alone.
		/// </summary>
		private void SetActiveTab(SidebarTabs activeTab)
		{
			switch (activeTab)
			{
				case SidebarTabs.Thumbnails:
					zoomMenu.Visible = true;
					break;
				default:
					zoomMenu.Visible = false;
					zoomMenu.Visible = false;
					break;
			}

			// Exactly one pane is shown, the one whose Tag equals activeTab; the others are
			// hidden.
			foreach (Control panel in ContentPanel.Controls.Cast<Control>())
				UpdatePanelVisibility(panel, ((SidebarTabs)panel.Tag) == activeTab);

			if (usedFlatStyle)
			{
				foreach (HoverButton button in flatButtonsPanel.Controls.OfType<HoverButton>())
				{
					button.Active = ((SidebarTabs)button.Tag) == activeTab;
				}
			}
			else
			{
				foreach (ToolStripButton button in menuButtons.Items.OfType<ToolStripButton>())
				{
					button.Checked = (SidebarTabs)button.Tag == activeTab;
				}
			}
		}

		/// <summary>
		/// Replaces the ToolStrip tab bar with the HoverButton panel and renames three panes with
		/// flat-style titles.
		/// </summary>
		internal void SwitchToFlatStyle()
		{
			_thumbsView.Text = Resources.ThumbnailsPage_Title_FlatStyle;
			_tocView.Text = Resources.BookmarksPane_Title_FlatStyle;
			_searchPane.Text = Resources.SearchPane_Title_FlatStyle;

			// Tags must be set before the bindings below, because fromButton reads them to decide
			// which tab a click selects.
			btnThumbnailsFlat.Tag = SidebarTabs.Thumbnails;
			btnTocFlat.Tag = SidebarTabs.Toc;
			btnSearchFlat.Tag = SidebarTabs.Search;
			btnParametersFlat.Tag = SidebarTabs.Parameters;

			usedFlatStyle = true;
			menuButtons.Visible = false;
			flatToolsPanel.Visible = true;

			// Drops the old ToolStrip bindings so that hidden buttons no longer react to model
			// changes.
			_listeners.Dispose();

			Func<Button, SidebarTabs> fromButton = button => (SidebarTabs)button.Tag;

			_listeners.Add(
				btnThumbnailsFlat.Bind(_model, m => m.ThumbnailPanelVisible, (btn, b) => btn.Visible = b),
				btnTocFlat.Bind(_model, m => m.TocPanelVisible, (btn, b) => btn.Visible = b),
				btnSearchFlat.Bind(_model, m => m.SearchPanelVisible, (btn, b) => btn.Visible = b),
				btnParametersFlat.Bind(_model, m => m.ParamsPanelVisible, (btn, b) => btn.Visible = b),

				btnThumbnailsFlat.TwoWayBind(_model, m => m.ActiveTab, (m, t) => m.ActiveTab = t, new HoverButtonAdapter<SidebarTabs>(btnThumbnailsFlat, fromButton, SetActiveTab)),
				btnTocFlat.TwoWayBind(_model, m => m.ActiveTab, (m, t) => m.ActiveTab = t, new HoverButtonAdapter<SidebarTabs>(btnTocFlat, fromButton, SetActiveTab)),
				btnSearchFlat.TwoWayBind(_model, m => m.ActiveTab, (m, t) => m.ActiveTab = t, new HoverButtonAdapter<SidebarTabs>(btnSearchFlat, fromButton, SetActiveTab)),
				btnParametersFlat.TwoWayBind(_model, m => m.ActiveTab, (m, t) => m.ActiveTab = t, new HoverButtonAdapter<SidebarTabs>(btnParametersFlat, fromButton, SetActiveTab)));

			// Draws the separator line above the flat button panel on each repaint of that panel.
			flatToolsPanel.Paint += OnPaint;
		}

		/// <summary>
		/// Clicks on the tab that is already active are ignored; otherwise the clicked button is
		/// marked active.
		/// </summary>
		private void FlatSidebarButtonClick(object sender, EventArgs e)
		{
			var btn = sender as HoverButton;
			if (btn == null || btn.Active)
				return;
			btn.Active = true;
		}

		/// <summary>
		/// Draws a light grey line one pixel below the top of flatToolsPanel, from 4 px in from its
		/// left edge to 2 px short of its right. It draws on this control's DC, so the panel's
		/// Left, Top and Right serve as coordinates.
		/// </summary>
		private void OnPaint(object sender, PaintEventArgs e)
		{
			var borderColor = Color.FromArgb(224, 224, 224);

			var hdc = GetDCEx(Handle, IntPtr.Zero, (int)NativeMethods.DeviceContextValues.Cache | 0x00000401);
			var g = Graphics.FromHdc(hdc);
			try
			{
				using (var pen = new Pen(borderColor, 1))
				{
					g.DrawLine(pen, new Point(flatToolsPanel.Left + 4, flatToolsPanel.Top + 1),
						new Point(flatToolsPanel.Right - 2, flatToolsPanel.Top + 1));
				}
			}
			finally
			{
				// The Graphics is disposed before the DC is released, in a finally block so that a
				// drawing exception still returns the DC.
				g?.Dispose();
				ReleaseDC(Handle, hdc);
			}
		}

		/// <summary>
		/// Forwards subscriptions to the TOC view so that owners can react to bookmark selection
		/// without reaching the pane.
		/// </summary>
		internal event TreeViewEventHandler TocAfterSelect
		{
			add { _tocView.AfterSelect += value; }
			remove { _tocView.AfterSelect -= value; }
		}
		
		internal event EventHandler TocClick
		{
			add { _tocView.Click += value; }
			remove { _tocView.Click -= value; }
		}

		/// <summary>
		/// Exposes the TOC pane directly, as its name indicates, for tests.
		/// </summary>
		internal TocView TocView_ForTests => _tocView;

		/// <summary>
		/// Most sizes, docking and text come from the resource file through ApplyResources. The
		/// item order in menuButtons must match the arrays in UpdateSeparatorVisibility.
		/// </summary>
		private void InitializeComponent()
		{
			components = new Container();
			var resources = new ComponentResourceManager(typeof(SidebarView));
			menuButtons = new ToolStrip();
			btnThumbnails = new ToolStripButton();
			thumbTocSeparator = new ToolStripSeparator();
			btnToc = new ToolStripButton();
			tocSearhSeparator = new ToolStripSeparator();
			btnSearch = new ToolStripButton();
			searchParametersSeparator = new ToolStripSeparator();
			btnParameters = new ToolStripButton();
			ContentPanel = new Panel();
			captionPanel = new Panel();
			zoomMenu = new ToolStrip();
			zoomIn = new ToolStripButton();
			zoomOut = new ToolStripButton();
			captionLabel = new Label();
			flatToolsPanel = new Panel();
			flatButtonsPanel = new Panel();
			btnParametersFlat = new HoverButton();
			btnSearchFlat = new HoverButton();
			btnTocFlat = new HoverButton();
			btnThumbnailsFlat = new HoverButton();
			toolTip1 = new ToolTip(components);
			menuButtons.SuspendLayout();
			captionPanel.SuspendLayout();
			zoomMenu.SuspendLayout();
			flatToolsPanel.SuspendLayout();
			flatButtonsPanel.SuspendLayout();
			SuspendLayout();

			// menuButtons
			resources.ApplyResources(menuButtons, "menuButtons");
			menuButtons.GripStyle = ToolStripGripStyle.Hidden;
			menuButtons.Items.AddRange(new ToolStripItem[] {
				btnThumbnails, thumbTocSeparator, btnToc, tocSearhSeparator, btnSearch, searchParametersSeparator, btnParameters });
			menuButtons.LayoutStyle = ToolStripLayoutStyle.HorizontalStackWithOverflow;
			menuButtons.Name = "menuButtons";

			// btnThumbnails
			resources.ApplyResources(btnThumbnails, "btnThumbnails");
			btnThumbnails.DisplayStyle = ToolStripItemDisplayStyle.Image;
			btnThumbnails.Image = Resources.ThumbnailsPanel;
			btnThumbnails.Name = "btnThumbnails";

			// thumbTocSeparator
			thumbTocSeparator.Name = "thumbTocSeparator";
			resources.ApplyResources(thumbTocSeparator, "thumbTocSeparator");

			// btnToc
			resources.ApplyResources(btnToc, "btnToc");
			btnToc.DisplayStyle = ToolStripItemDisplayStyle.Image;
			btnToc.Image = Resources.Bookmarpanel;
			btnToc.Name = "btnToc";

			// tocSearhSeparator
			tocSearhSeparator.Name = "tocSearhSeparator";
			resources.ApplyResources(tocSearhSeparator, "tocSearhSeparator");

			// btnSearch
			resources.ApplyResources(btnSearch, "btnSearch");
			btnSearch.DisplayStyle = ToolStripItemDisplayStyle.Image;
			btnSearch.Image = Resources.FindResultsPanel;
			btnSearch.Name = "btnSearch";

			// searchParametersSeparator
			searchParametersSeparator.Name = "searchParametersSeparator";
			resources.ApplyResources(searchParametersSeparator, "searchParametersSeparator");

			// btnParameters
			resources.ApplyResources(btnParameters, "btnParameters");
			btnParameters.DisplayStyle = ToolStripItemDisplayStyle.Image;
			btnParameters.Image = Resources.ParameterPanel;
			btnParameters.Name = "btnParameters";

			// ContentPanel
			resources.ApplyResources(ContentPanel, "ContentPanel");
			ContentPanel.Name = "ContentPanel";

			// captionPanel
			captionPanel.BackColor = SystemColors.ActiveCaption;
			captionPanel.Controls.Add(zoomMenu);
			captionPanel.Controls.Add(captionLabel);
			resources.ApplyResources(captionPanel, "captionPanel");
			captionPanel.Name = "captionPanel";

			// zoomMenu
			zoomMenu.BackColor = SystemColors.ActiveCaption;
			zoomMenu.CanOverflow = false;
			zoomMenu.GripStyle = ToolStripGripStyle.Hidden;
			zoomMenu.Items.AddRange(new ToolStripItem[] { zoomOut, zoomIn });
			resources.ApplyResources(zoomMenu, "zoomMenu");
			zoomMenu.Name = "zoomMenu";

			// zoomIn
			zoomIn.DisplayStyle = ToolStripItemDisplayStyle.Text;
			resources.ApplyResources(zoomIn, "zoomIn");
			zoomIn.Name = "zoomIn";

			// zoomOut
			zoomOut.DisplayStyle = ToolStripItemDisplayStyle.Text;
			resources.ApplyResources(zoomOut, "zoomOut");
			zoomOut.Name = "zoomOut";

			// captionLabel
			captionLabel.BackColor = SystemColors.ActiveCaption;
			resources.ApplyResources(captionLabel, "captionLabel");
			captionLabel.ForeColor = SystemColors.ActiveCaptionText;
			captionLabel.Name = "captionLabel";

			// flatToolsPanel
			flatToolsPanel.BackColor = Color.FromArgb(241, 241, 241);
			flatToolsPanel.Controls.Add(flatButtonsPanel);
			resources.ApplyResources(flatToolsPanel, "flatToolsPanel");
			flatToolsPanel.Name = "flatToolsPanel";

			// flatButtonsPanel
			resources.ApplyResources(flatButtonsPanel, "flatButtonsPanel");
			flatButtonsPanel.Controls.Add(btnParametersFlat);
			flatButtonsPanel.Controls.Add(btnSearchFlat);
			flatButtonsPanel.Controls.Add(btnTocFlat);
			flatButtonsPanel.Controls.Add(btnThumbnailsFlat);
			flatButtonsPanel.Name = "flatButtonsPanel";

			InitializeFlatButton(btnParametersFlat, "btnParametersFlat", resources);
			InitializeFlatButton(btnSearchFlat, "btnSearchFlat", resources);
			InitializeFlatButton(btnTocFlat, "btnTocFlat", resources);
			InitializeFlatButton(btnThumbnailsFlat, "btnThumbnailsFlat", resources);

			// SidebarView
			resources.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(ContentPanel);
			Controls.Add(menuButtons);
			Controls.Add(flatToolsPanel);
			Controls.Add(captionPanel);
			Name = "SidebarView";
			menuButtons.ResumeLayout(false);
			menuButtons.PerformLayout();
			captionPanel.ResumeLayout(false);
			captionPanel.PerformLayout();
			zoomMenu.ResumeLayout(false);
			zoomMenu.PerformLayout();
			flatToolsPanel.ResumeLayout(false);
			flatButtonsPanel.ResumeLayout(false);
			ResumeLayout(false);
			PerformLayout();
		}

		/// <summary>
		/// Gives each flat tab button the same look and wiring: its tooltip is read from the
		/// resource key "&lt;name&gt;.ToolTip", and clicks go to FlatSidebarButtonClick.
		/// </summary>
		private void InitializeFlatButton(HoverButton button, string name, ComponentResourceManager resources)
		{
			resources.ApplyResources(button, name);
			button.Active = false;
			button.blockClick = true;
			button.ActiveColor = Color.FromArgb(224, 224, 224);
			button.ActiveFontColor = Color.Empty;
			button.FlatAppearance.BorderSize = 0;
			button.HoverColor = Color.Empty;
			button.HoverFontColor = Color.Empty;
			button.IsTextShown = false;
			button.Name = name;
			button.NonActiveColor = Color.Empty;
			button.NonActiveFontColor = Color.Empty;
			toolTip1.SetToolTip(button, resources.GetString(name + ".ToolTip"));
			button.UseVisualStyleBackColor = true;
			button.Click += FlatSidebarButtonClick;
		}
	}
}
