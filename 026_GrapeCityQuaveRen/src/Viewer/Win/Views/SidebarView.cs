/*
 * A sidebar user control that holds four panes (thumbnails, table of contents, search and
 * parameters) in one content panel and shows only the pane whose Tag equals the view model's
 * ActiveTab. The constructor builds the panes and gives each pane the same SidebarTabs Tag as its
 * toolbar button. It then binds button visibility and the active tab in both directions to the
 * model. SetActiveTab is the one place that shows a pane, copies its title into the caption and
 * marks the matching button. SwitchToFlatStyle can be called later to swap the toolstrip buttons
 * for hover buttons and rebind them.
 */
using GrapeCity.QuaveRen.Viewer.Win.Controls;
using GrapeCity.QuaveRen.Viewer.Win.Globalization;
using GrapeCity.QuaveRen.Viewer.Win.Properties;
using GrapeCity.QuaveRen.Viewer.Win.Theming;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.ViewModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Win.Behaviors;
using Point = System.Drawing.Point;
using System.Runtime.InteropServices;

namespace GrapeCity.QuaveRen.Viewer.Win.Views
{
	// The engine's own GrapeCity.QuaveRen.NativeMethods would be found first.
	using NativeMethods = GrapeCity.QuaveRen.Viewer.Win.Behaviors.NativeMethods;
	// The engine's own GrapeCity.QuaveRen.Resources would be found first.
	using Resources = GrapeCity.QuaveRen.Viewer.Win.Properties.Resources;
	/// <summary>
	/// Takes part in theming through GetElements and GetChildControls, and gets its recoloring
	/// callback through ReApplyColors.
	/// </summary>
	[Obfuscation(Feature = "renaming", Exclude = true)]
	internal class SidebarView : UserControl, IColorableControl
	{
		#region Fields (18) 

		/// <summary>
		/// Holds the button and separator bindings; SwitchToFlatStyle disposes this collection and
		/// refills it with hover-button bindings.
		/// </summary>
		private readonly DisposablesCollection _listeners = new DisposablesCollection();

		/// <summary>
		/// Holds the pane Enabled bindings, which stay in place when the style switches.
		/// </summary>
		private readonly DisposablesCollection _viewListeners = new DisposablesCollection();
		/// <summary>
		/// Tells SetActiveTab whether to mark the hover buttons or the toolstrip buttons.
		/// </summary>
		private bool usedFlatStyle;
		private readonly ThumbnailsView _thumbsView;
		private readonly TocView _tocView;
		private readonly SearchPaneView _searchPane;
		private readonly ParametersPaneView _paramsPane;
		private readonly SidebarViewModel _model;

		#endregion Fields 

		#region Ctors (1) 

		public SidebarView(SidebarViewModel model)
		{
			InitializeComponent();
			LocalizeComponent();
			// The flat panel starts hidden, so the toolstrip is the default look until
			// SwitchToFlatStyle shows it.
			flatToolsPanel.Visible = false;
			if (model == null) throw new ArgumentNullException("model");
			_model = model;
			// The chained assignment puts one SidebarTabs value on both the pane and its button.
			// SetActiveTab and the adapters match them through the Tag, so every control in
			// ContentPanel must carry a SidebarTabs Tag or the casts fail.
			_thumbsView = new ThumbnailsView(model.ThumbnailsPane)
			{
				Dock = DockStyle.Fill,
				Tag = btnThumbnails.Tag = SidebarTabs.Thumbs,
				Text = strings.ThumbnailsPage_Title
			};

			_tocView = new TocView(model.Toc)
			{
				Dock = DockStyle.Fill,
				Tag = btnToc.Tag = SidebarTabs.Toc,
				Text = Resources.BookmarksPane_Title
			};

			_searchPane = new SearchPaneView(model.SearchPane)
			{
				Dock = DockStyle.Fill,
				Tag = btnSearch.Tag = SidebarTabs.Search,
				Text = strings.SearchPane_Title
			};

			_paramsPane = new ParametersPaneView(model.ParamsViewModel)
			{
				Dock = DockStyle.Fill,
				Tag = btnParameters.Tag = SidebarTabs.Parameters,
				Text = Resources.ParametersPane_Title,
			};

			// All four panes stay in ContentPanel at all times; only their Visible flags change.
			ContentPanel.Controls.Add(_thumbsView);
			ContentPanel.Controls.Add(_tocView);
			ContentPanel.Controls.Add(_searchPane);
			ContentPanel.Controls.Add(_paramsPane);

			BindToModel(model);
			// Must run after the Tags above are set, because SetActiveTab casts both pane and
			// button Tags.
			SetActiveTab(model.ActiveTab);
			btnThumbnails.Visible = model.ThumbnailPanelVisible;
			btnToc.Visible = model.TocPanelVisible;
			btnSearch.Visible = model.SearchPanelVisible;
			btnParameters.Visible = model.ParamsPanelVisible;
			// These lines show a separator only when both of its direct neighbours are visible.
			// UpdateSeparatorVisibility also bridges hidden buttons: with only Thumbs and Search
			// visible, no separator shows here, but that method would show tocSearhSeparator.
			tocSearhSeparator.Visible = model.TocPanelVisible && model.SearchPanelVisible;
			thumbTocSeparator.Visible = model.TocPanelVisible && model.ThumbnailPanelVisible;
			searchParametersSeparator.Visible = model.SearchPanelVisible && model.ParamsPanelVisible;

			_tocView.Enabled = model.TocPanelEnabled;
			_thumbsView.Enabled = model.ThumbnailPanelEnabled;
			_paramsPane.Enabled = model.ParamsPanelEnabled;
			_searchPane.Enabled = model.SearchPanelEnabled;

			// Keeps the caption in step when the active pane's title changes, for example after
			// SwitchToFlatStyle renames the panes.
			_tocView.TextChanged += SidebarPanel_TextChanged;
			_thumbsView.TextChanged += SidebarPanel_TextChanged;
			_paramsPane.TextChanged += SidebarPanel_TextChanged;
			_searchPane.TextChanged += SidebarPanel_TextChanged;
		}

		private void LocalizeComponent()
		{
			btnParameters.ToolTipText = strings.SidebarView_btnParametersToolTipText;
			btnSearch.ToolTipText = strings.SidebarView_btnSearchToolTipText;
			btnThumbnails.ToolTipText = strings.SidebarView_btnThumbnailsToolTipText;
			btnToc.ToolTipText = strings.SidebarView_btnTocToolTipText;
		}
		#endregion Ctors 

		#region Properties (3) 

		/// <summary>
		/// Global action for reapplying colors.
		/// </summary>
		public Action<IColorableControl> ReApplyColors { get { return _reApplyColors; } set { _reApplyColors = value; } }
		private Action<IColorableControl> _reApplyColors;

		#endregion Properties 

		#region Methods (12) 

		// Public Methods (4) 

		public IEnumerable<ColorableElement> GetElements()
		{
			// Each call also sets a 5-pixel right padding as a side effect.
			this.Padding = new Padding(0, 0, 5, 0);
			// Combines this control's own back and fore color setters with the elements of the
			// content panel, toolstrip, caption label and TOC view. The other panes are colored
			// through GetChildControls.
			return
				new ColorableElement[]
				{
					new ColorableElement {ControlType = ControlType.Panel, ElementType = ElementType.Border, ApplyColor = color => BackColor = color},
					new ColorableElement {ControlType = ControlType.Panel, ElementType = ElementType.Text, ApplyColor = color => ForeColor = color}
				}
					.Concat(ContentPanel.GetComponentElements())
					.Concat(menuButtons.GetComponentElements())
					.Concat(captionLabel.GetComponentElements())
					.Concat(_tocView.GetComponentElements());
		}

		public IEnumerable<IColorableControl> GetChildControls()
		{
			// The TOC view is left out here because its elements are already returned by
			// GetElements.
			return new List<IColorableControl>
			{
				_thumbsView, _paramsPane, _searchPane
			};
		}

		// Protected Methods (1) 

		protected override void Dispose(bool disposing)
		{
			// Disposing both listener collections ends the model bindings made in BindToModel and
			// SwitchToFlatStyle.
			if (disposing)
			{
				_viewListeners.Dispose();
				_listeners.Dispose();
				if (components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}

		// Private Methods (7) 

		private void SidebarPanel_TextChanged(object sender, EventArgs e)
		{
			var panel = sender as Control;
			// Hard casts: only the four panes subscribe, and each has a Control sender with a
			// SidebarTabs Tag.
			if ((SidebarTabs)panel.Tag == _model.ActiveTab)
				captionLabel.Text = panel.Text;
		}

		private void BindToModel(SidebarViewModel model)
		{
			// Reads the tab from the Tag set on each toolstrip button in the constructor.
			Func<ToolStripButton, SidebarTabs> sidebarTabBuilder = button => (SidebarTabs)button.Tag;

			// Bind panels
			_viewListeners.Add(
				_tocView.Bind(model, m => m.TocPanelEnabled, (t, b) => t.Enabled = b),
				_paramsPane.Bind(model, m => m.ParamsPanelEnabled, (pane, b) => pane.Enabled = b),
				_searchPane.Bind(model, m => m.SearchPanelEnabled, (pane, b) => pane.Enabled = b),
				_thumbsView.Bind(model, m => m.ThumbnailPanelEnabled, (t, b) => t.Enabled = b)
				);

			// Each button's adapter writes ActiveTab to the model and calls SetActiveTab for
			// incoming changes. Each separator is bound to the visibility of both of its
			// neighbours, and any change recomputes all three separators, ignoring the passed
			// values.
			_listeners.Add(
				// Bind visibility of the buttons
				   btnThumbnails.TwoWayBind(model, m => m.ActiveTab,
											(m, t) => m.ActiveTab = t,
											new ToolStripButtonAdapter<SidebarTabs>(btnThumbnails, sidebarTabBuilder, SetActiveTab)),
				   btnThumbnails.Bind(model, m => m.ThumbnailPanelVisible, (btn, b) => btn.Visible = b),
				   btnToc.TwoWayBind(model, m => m.ActiveTab,
										(m, t) => m.ActiveTab = t,
										new ToolStripButtonAdapter<SidebarTabs>(btnToc, sidebarTabBuilder, SetActiveTab)),
				   btnToc.Bind(model, m => m.TocPanelVisible, (btn, b) => btn.Visible = b),
				   btnSearch.TwoWayBind(model, m => m.ActiveTab,
										(m, t) => m.ActiveTab = t,
										new ToolStripButtonAdapter<SidebarTabs>(btnSearch, sidebarTabBuilder, SetActiveTab)),
				   btnSearch.Bind(model, m => m.SearchPanelVisible, (btn, b) => btn.Visible = b),
				   btnParameters.TwoWayBind(model, m => m.ActiveTab,
											(m, t) => m.ActiveTab = t,
											new ToolStripButtonAdapter<SidebarTabs>(btnParameters, sidebarTabBuilder, SetActiveTab)),
				   btnParameters.Bind(model, m => m.ParamsPanelVisible, (btn, b) => btn.Visible = b),
				   // Bind visibility of separators
				   thumbTocSeparator.Bind(model, m => m.ThumbnailPanelVisible, (s, b) => UpdateSeparatorVisibility()),
				   thumbTocSeparator.Bind(model, m => m.TocPanelVisible, (s, b) => UpdateSeparatorVisibility()),
				   tocSearhSeparator.Bind(model, m => m.TocPanelVisible, (s, b) => UpdateSeparatorVisibility()),
				   tocSearhSeparator.Bind(model, m => m.SearchPanelVisible, (s, b) => UpdateSeparatorVisibility()),
				   searchParametersSeparator.Bind(model, m => m.SearchPanelVisible, (s, b) => UpdateSeparatorVisibility()),
				   searchParametersSeparator.Bind(model, m => m.ParamsPanelVisible, (s, b) => UpdateSeparatorVisibility())
				   );
		}
		private void UpdatePanelVisibility(Control panel, bool visible)
		{
			panel.Visible = visible;
			// The caption always follows the pane that was just made visible.
			if (visible) captionLabel.Text = panel.Text;
		}

		private void UpdateSeparatorVisibility()
		{
			// The two arrays follow the toolstrip order, so divider i-1 sits just before button i.
			var buttons = new[] { btnThumbnails, btnToc, btnSearch, btnParameters };
			var dividers = new[] { thumbTocSeparator, tocSearhSeparator, searchParametersSeparator };
			dividers.ForEach(s => s.Visible = false);
			// Tracks the index of the last visible button seen so far, starting at 0. Example with
			// only Toc and Parameters visible: at i=1 button 0 is hidden, so no divider shows and
			// the index becomes 1. At i=3 button 1 is visible, so dividers[2] shows. A divider
			// therefore appears only between two visible buttons.
			var firstVisibleIdx = 0;
			for (var i = 0; i < buttons.Length; i++)
			{
				if (buttons[i].Visible && i != firstVisibleIdx)
				{
					if (buttons[firstVisibleIdx].Visible)
						dividers[i - 1].Visible = true;
					firstVisibleIdx = i;
				}
			}
		}

		private void SetActiveTab(SidebarTabs activeTab)
		{
			// Every pane is updated. If activeTab matches no Tag, all panes hide and the caption
			// keeps its old text.
			foreach (Control control in ContentPanel.Controls.Cast<Control>())
			{
				UpdatePanelVisibility(control, (SidebarTabs)control.Tag == activeTab);
			}
			if (usedFlatStyle)
			{
				foreach (var button in flatButtonsPanel.Controls.OfType<HoverButton>())
					button.Active = ((SidebarTabs)button.Tag) == activeTab;
			}
			else
			{
				foreach (var button in menuButtons.Items.OfType<ToolStripButton>())
					button.Checked = ((SidebarTabs)button.Tag) == activeTab;
			}
		}

		/// <summary>
		/// Has no way back to the toolstrip style. The parameters pane keeps its title.
		/// </summary>
		internal void SwitchToFlatStyle()
		{
			// Renaming fires TextChanged, so the caption updates if one of these panes is active.
			_thumbsView.Text = Resources.ThumbnailsPage_Title_FlatStyle;
			_tocView.Text = Resources.BookmarksPane_Title_FlatStyle;
			_searchPane.Text = Resources.SearchPane_Title_FlatStyle;

			// The Tags must be set before binding, since the adapters and SetActiveTab read them.
			btnThumbnailsFlat.Tag = SidebarTabs.Thumbs;
			btnTocFlat.Tag = SidebarTabs.Toc;
			btnSearchFlat.Tag = SidebarTabs.Search;
			btnParametersFlat.Tag = SidebarTabs.Parameters;
			usedFlatStyle = true;

			menuButtons.Visible = false;
			flatToolsPanel.Visible = true;
			Func<Button, SidebarTabs> sidebarTabBuilder = (button) => (SidebarTabs)button.Tag;
			// Ending the toolstrip bindings stops those buttons from following the model. The
			// hover buttons take over both visibility and the active tab.
			_listeners.Dispose();
			_listeners.Add(
				btnThumbnailsFlat.Bind(_model, m => m.ThumbnailPanelVisible, (btn, b) => btn.Visible = b),
				btnTocFlat.Bind(_model, m => m.TocPanelVisible, (btn, b) => btn.Visible = b),
				btnSearchFlat.Bind(_model, m => m.SearchPanelVisible, (btn, b) => btn.Visible = b),
				btnParametersFlat.Bind(_model, m => m.ParamsPanelVisible, (btn, b) => btn.Visible = b),
				   btnThumbnailsFlat.TwoWayBind(_model, m => m.ActiveTab,
											(m, t) => m.ActiveTab = t,
											new HoverButtonAdapter<SidebarTabs>(btnThumbnailsFlat, sidebarTabBuilder, SetActiveTab)),
				   btnTocFlat.TwoWayBind(_model, m => m.ActiveTab,
											(m, t) => m.ActiveTab = t,
											new HoverButtonAdapter<SidebarTabs>(btnTocFlat, sidebarTabBuilder, SetActiveTab)),
				   btnSearchFlat.TwoWayBind(_model, m => m.ActiveTab,
											(m, t) => m.ActiveTab = t,
											new HoverButtonAdapter<SidebarTabs>(btnSearchFlat, sidebarTabBuilder, SetActiveTab)),
				   btnParametersFlat.TwoWayBind(_model, m => m.ActiveTab,
											(m, t) => m.ActiveTab = t,
											new HoverButtonAdapter<SidebarTabs>(btnParametersFlat, sidebarTabBuilder, SetActiveTab))
				);
			// Each repaint of the flat panel draws its top border line through OnPaint.
			flatToolsPanel.Paint += OnPaint;
		}
		private void FlatSidebarButtonClick(object sender, EventArgs e)
		{
			var button = sender as HoverButton;
			if (button == null) return;
			// Clicking an already active button changes nothing.
			if (button.Active) return;
			button.Active = true;
		}
		private void OnPaint(object sender, PaintEventArgs e)
		{
			var borderColor = System.Drawing.Color.FromArgb(224, 224, 224);
			// Takes a device context for this control's whole window rather than for the flat
			// panel, so the coordinates below are panel bounds within this control.
			var hdc = GetDCEx(this.Handle, IntPtr.Zero, (int)(NativeMethods.DeviceContextValues.Window | NativeMethods.DeviceContextValues.Cache | NativeMethods.DeviceContextValues.LockWindowUpdate));
			try
			{
				using (var g = System.Drawing.Graphics.FromHdc(hdc))
				using (var borderPen = new System.Drawing.Pen(borderColor, 1))
				{
					g.DrawLine(borderPen, new Point(flatToolsPanel.Left + 4, flatToolsPanel.Top + 1), new Point(flatToolsPanel.Right - 2, flatToolsPanel.Top + 1));
				}
			}
			finally
			{
				// Runs in finally, so the context is released even if drawing throws.
				Win32.ReleaseDC(this.Handle, hdc);
			}
		}

		#endregion Methods 

		#region TOC methods and properies 
		/// <summary>
		/// Forwards the subscription to the TOC view, so callers never need the view itself.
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
		/// Exposes the TOC view to tests.
		/// </summary>
		internal TocView TocView_ForTests { get { return _tocView; } }

		#endregion TOC methods and properties
		#region InitializeComponent 
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ToolStrip menuButtons;
		private System.Windows.Forms.Panel ContentPanel;
		private System.Windows.Forms.ToolStripButton btnThumbnails;
		private System.Windows.Forms.ToolStripButton btnSearch;
		private System.Windows.Forms.ToolStripButton btnToc;
		private System.Windows.Forms.ToolStripButton btnParameters;
		private System.Windows.Forms.ToolStripSeparator thumbTocSeparator;
		private System.Windows.Forms.ToolStripSeparator tocSearhSeparator;
		private System.Windows.Forms.ToolStripSeparator searchParametersSeparator;
		private System.Windows.Forms.Panel captionPanel;
		private System.Windows.Forms.Label captionLabel;
		private System.Windows.Forms.Panel flatToolsPanel;
		private System.Windows.Forms.Panel flatButtonsPanel;
		private GrapeCity.QuaveRen.Viewer.Win.Controls.HoverButton btnThumbnailsFlat;
		private GrapeCity.QuaveRen.Viewer.Win.Controls.HoverButton btnParametersFlat;
		private GrapeCity.QuaveRen.Viewer.Win.Controls.HoverButton btnSearchFlat;
		private GrapeCity.QuaveRen.Viewer.Win.Controls.HoverButton btnTocFlat;
		private System.Windows.Forms.ToolTip toolTip1;

		/// <summary>
		/// Layout values come from the resource file. The toolstrip items alternate button and
		/// separator in the same order as the arrays in UpdateSeparatorVisibility. Each hover
		/// button's Click goes to FlatSidebarButtonClick.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SidebarView));
			menuButtons = new System.Windows.Forms.ToolStrip();
			btnThumbnails = new System.Windows.Forms.ToolStripButton();
			thumbTocSeparator = new System.Windows.Forms.ToolStripSeparator();
			btnToc = new System.Windows.Forms.ToolStripButton();
			tocSearhSeparator = new System.Windows.Forms.ToolStripSeparator();
			btnSearch = new System.Windows.Forms.ToolStripButton();
			searchParametersSeparator = new System.Windows.Forms.ToolStripSeparator();
			btnParameters = new System.Windows.Forms.ToolStripButton();
			ContentPanel = new System.Windows.Forms.Panel();
			captionPanel = new System.Windows.Forms.Panel();
			captionLabel = new System.Windows.Forms.Label();
			flatToolsPanel = new System.Windows.Forms.Panel();
			flatButtonsPanel = new System.Windows.Forms.Panel();
			btnParametersFlat = new GrapeCity.QuaveRen.Viewer.Win.Controls.HoverButton();
			btnSearchFlat = new GrapeCity.QuaveRen.Viewer.Win.Controls.HoverButton();
			btnTocFlat = new GrapeCity.QuaveRen.Viewer.Win.Controls.HoverButton();
			btnThumbnailsFlat = new GrapeCity.QuaveRen.Viewer.Win.Controls.HoverButton();
			toolTip1 = new System.Windows.Forms.ToolTip(components);
			menuButtons.SuspendLayout();
			captionPanel.SuspendLayout();
			flatToolsPanel.SuspendLayout();
			flatButtonsPanel.SuspendLayout();
			SuspendLayout();
			// 
			// menuButtons
			// 
			resources.ApplyResources(menuButtons, "menuButtons");
			menuButtons.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			menuButtons.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            btnThumbnails,
            thumbTocSeparator,
            btnToc,
            tocSearhSeparator,
            btnSearch,
            searchParametersSeparator,
            btnParameters});
			menuButtons.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
			menuButtons.Name = "menuButtons";
			// 
			// btnThumbnails
			// 
			resources.ApplyResources(btnThumbnails, "btnThumbnails");
			btnThumbnails.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			btnThumbnails.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.ThumbnailsPanel;
			btnThumbnails.Name = "btnThumbnails";
			// 
			// thumbTocSeparator
			// 
			thumbTocSeparator.Name = "thumbTocSeparator";
			resources.ApplyResources(thumbTocSeparator, "thumbTocSeparator");
			// 
			// btnToc
			// 
			resources.ApplyResources(btnToc, "btnToc");
			btnToc.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			btnToc.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.Bookmarpanel;
			btnToc.Name = "btnToc";
			// 
			// tocSearhSeparator
			// 
			tocSearhSeparator.Name = "tocSearhSeparator";
			resources.ApplyResources(tocSearhSeparator, "tocSearhSeparator");
			// 
			// btnSearch
			//
			resources.ApplyResources(btnSearch, "btnSearch");
			btnSearch.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			btnSearch.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.FindResultsPanel;
			btnSearch.Name = "btnSearch";
			// 
			// searchParametersSeparator
			// 
			searchParametersSeparator.Name = "searchParametersSeparator";
			resources.ApplyResources(searchParametersSeparator, "searchParametersSeparator");
			// 
			// btnParameters
						//
			resources.ApplyResources(btnParameters, "btnParameters");
			btnParameters.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			btnParameters.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.ParameterPanel;
			btnParameters.Name = "btnParameters";
			// 
			// ContentPanel
			// 
			resources.ApplyResources(ContentPanel, "ContentPanel");
			ContentPanel.Name = "ContentPanel";
			// 
			// captionPanel
			// 
			captionPanel.Controls.Add(captionLabel);
			resources.ApplyResources(captionPanel, "captionPanel");
			captionPanel.Name = "captionPanel";
			// 
			// captionLabel
			// 
			captionLabel.BackColor = System.Drawing.SystemColors.ActiveCaption;
			resources.ApplyResources(captionLabel, "captionLabel");
			captionLabel.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
			captionLabel.Name = "captionLabel";
			// 
			// flatToolsPanel
			// 
			flatToolsPanel.BackColor = System.Drawing.Color.FromArgb(241, 241, 241);
			flatToolsPanel.Controls.Add(flatButtonsPanel);
			resources.ApplyResources(flatToolsPanel, "flatToolsPanel");
			flatToolsPanel.Name = "flatToolsPanel";
			// 
			// flatButtonsPanel
			// 
			resources.ApplyResources(flatButtonsPanel, "flatButtonsPanel");
			flatButtonsPanel.Controls.Add(btnParametersFlat);
			flatButtonsPanel.Controls.Add(btnSearchFlat);
			flatButtonsPanel.Controls.Add(btnTocFlat);
			flatButtonsPanel.Controls.Add(btnThumbnailsFlat);
			flatButtonsPanel.Name = "flatButtonsPanel";
			// 
			// btnParametersFlat
			// 
			resources.ApplyResources(btnParametersFlat, "btnParametersFlat");
			btnParametersFlat.Active = false;
			btnParametersFlat.blockClick = true;
			btnParametersFlat.ActiveColor = System.Drawing.Color.FromArgb(224, 224, 224);
			btnParametersFlat.ActiveFontColor = System.Drawing.Color.Empty;
			btnParametersFlat.FlatAppearance.BorderSize = 0;
			btnParametersFlat.HoverColor = System.Drawing.Color.Empty;
			btnParametersFlat.HoverFontColor = System.Drawing.Color.Empty;
			btnParametersFlat.IsTextShown = false;
			btnParametersFlat.Name = "btnParametersFlat";
			btnParametersFlat.NonActiveColor = System.Drawing.Color.Empty;
			btnParametersFlat.NonActiveFontColor = System.Drawing.Color.Empty;
			toolTip1.SetToolTip(btnParametersFlat, resources.GetString("btnParametersFlat.ToolTip"));
			btnParametersFlat.UseVisualStyleBackColor = true;
			btnParametersFlat.Click += new System.EventHandler(FlatSidebarButtonClick);
			// 
			// btnSearchFlat
			// 
			resources.ApplyResources(btnSearchFlat, "btnSearchFlat");
			btnSearchFlat.Active = false;
			btnSearchFlat.blockClick = true;
			btnSearchFlat.ActiveColor = System.Drawing.Color.FromArgb(224, 224, 224);
			btnSearchFlat.ActiveFontColor = System.Drawing.Color.Empty;
			btnSearchFlat.FlatAppearance.BorderSize = 0;
			btnSearchFlat.HoverColor = System.Drawing.Color.Empty;
			btnSearchFlat.HoverFontColor = System.Drawing.Color.Empty;
			btnSearchFlat.IsTextShown = false;
			btnSearchFlat.Name = "btnSearchFlat";
			btnSearchFlat.NonActiveColor = System.Drawing.Color.Empty;
			btnSearchFlat.NonActiveFontColor = System.Drawing.Color.Empty;
			toolTip1.SetToolTip(btnSearchFlat, resources.GetString("btnSearchFlat.ToolTip"));
			btnSearchFlat.UseVisualStyleBackColor = true;
			btnSearchFlat.Click += new System.EventHandler(FlatSidebarButtonClick);
			// 
			// btnTocFlat
			// 
			resources.ApplyResources(btnTocFlat, "btnTocFlat");
			btnTocFlat.Active = false;
			btnTocFlat.blockClick = true;
			btnTocFlat.ActiveColor = System.Drawing.Color.FromArgb(224, 224, 224);
			btnTocFlat.ActiveFontColor = System.Drawing.Color.Empty;
			btnTocFlat.FlatAppearance.BorderSize = 0;
			btnTocFlat.HoverColor = System.Drawing.Color.Empty;
			btnTocFlat.HoverFontColor = System.Drawing.Color.Empty;
			btnTocFlat.IsTextShown = false;
			btnTocFlat.Name = "btnTocFlat";
			btnTocFlat.NonActiveColor = System.Drawing.Color.Empty;
			btnTocFlat.NonActiveFontColor = System.Drawing.Color.Empty;
			toolTip1.SetToolTip(btnTocFlat, resources.GetString("btnTocFlat.ToolTip"));
			btnTocFlat.UseVisualStyleBackColor = true;
			btnTocFlat.Click += new System.EventHandler(FlatSidebarButtonClick);
			// 
			// btnThumbnailsFlat
			// 
			resources.ApplyResources(btnThumbnailsFlat, "btnThumbnailsFlat");
			btnThumbnailsFlat.Active = false;
			btnThumbnailsFlat.blockClick = true;
			btnThumbnailsFlat.ActiveColor = System.Drawing.Color.FromArgb(224, 224, 224);
			btnThumbnailsFlat.ActiveFontColor = System.Drawing.Color.Empty;
			btnThumbnailsFlat.FlatAppearance.BorderSize = 0;
			btnThumbnailsFlat.HoverColor = System.Drawing.Color.Empty;
			btnThumbnailsFlat.HoverFontColor = System.Drawing.Color.Empty;
			btnThumbnailsFlat.IsTextShown = false;
			btnThumbnailsFlat.Name = "btnThumbnailsFlat";
			btnThumbnailsFlat.NonActiveColor = System.Drawing.Color.Empty;
			btnThumbnailsFlat.NonActiveFontColor = System.Drawing.Color.Empty;
			toolTip1.SetToolTip(btnThumbnailsFlat, resources.GetString("btnThumbnailsFlat.ToolTip"));
			btnThumbnailsFlat.UseVisualStyleBackColor = true;
			btnThumbnailsFlat.Click += new System.EventHandler(FlatSidebarButtonClick);
			// 
			// SidebarView
			// 
			resources.ApplyResources(this, "$this");
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			Controls.Add(ContentPanel);
			Controls.Add(menuButtons);
			Controls.Add(flatToolsPanel);
			Controls.Add(captionPanel);
			Name = "SidebarView";
			menuButtons.ResumeLayout(false);
			menuButtons.PerformLayout();
			captionPanel.ResumeLayout(false);
			flatToolsPanel.ResumeLayout(false);
			flatButtonsPanel.ResumeLayout(false);
			ResumeLayout(false);
			PerformLayout();

		}
		#endregion
		/// <summary>
		/// Native call used only by OnPaint; each context it returns is released with
		/// Win32.ReleaseDC.
		/// </summary>
		[DllImport("User32.dll", EntryPoint = "GetDCEx")]
		internal static extern IntPtr GetDCEx(IntPtr hWnd, IntPtr hRgn, int flags); 
	}
}
