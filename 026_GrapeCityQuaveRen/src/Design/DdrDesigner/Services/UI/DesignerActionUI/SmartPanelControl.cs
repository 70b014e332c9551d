/*
 * Hosts a wizard-style panel with two layouts: in the default style, a list of steps on the left
 * and the selected step's page on the right; in the document-view style, one tab per step filling
 * the control. Assigning WizardGroup subscribes to its StepChanged event, rebuilds the step list
 * and shows the current step's page. Picking a list entry sets the group's current step, and its
 * StepChanged event swaps the hosted page through ReInitializeSelectedPanel. Messages arriving
 * through IUserMessageProvider open one ErrorTooltipForm at a time and raise ErrorStateChanged.
 * Style picks one of the two renderers below, which paint the backgrounds and title and supply
 * toolbar drawing.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI
{
	internal class SmartPanelControl : Panel, IUserMessageProvider
	{
		#region Private Members
		/// <summary>
		/// Internal so the default renderer can pass it to ToolbarExDefaultRenderer; it is also
		/// handed to ListBoxEx, ControlRendering and each ErrorTooltipForm.
		/// </summary>
		internal readonly IServiceProvider _serviceProvider;
		/// <summary>
		/// Created in InitializeComponent; Dispose treats a non-null value as the cue to destroy
		/// the tooltip form before disposing the container.
		/// </summary>
		private Container _componentsToDispose = null; //'initially null since we will use it later
		private WizardGroup _wizardGroup = null;
		private ListBoxEx _navigationPanel;
		private DesignerActionPage _selectedPanel = null;
		private SmartPanelStyle _style = SmartPanelStyle.Default;
		private CustomTabControl _tabNavigation;
		/// <summary>
		/// The tooltip form currently shown, or null; ShowTooltip creates it and
		/// EnsureTooltipFormDestroyed tears it down.
		/// </summary>
		private ErrorTooltipForm _frm;
		/// <summary>
		/// Gap in pixels that the layout methods keep around the step list and the hosted page.
		/// </summary>
		private const int padding = 8;
		#endregion

		#region Public Members

		public WizardGroup WizardGroup
		{
			get { return _wizardGroup; }

			// The old group is unhooked before it is replaced, so its step changes stop reaching
			// this control, and any open tooltip and error state are cleared. The new group's
			// current step is then marked active, the list is rebuilt from its steps, and its page
			// is put in place.
			set
			{
				if (_wizardGroup != null)
				{
					_wizardGroup.StepChanged -= OnSelectedStepChanged;

					ClearMessages();
				}

				_wizardGroup = value;

				if (_wizardGroup != null)
				{
					_wizardGroup.StepChanged += OnSelectedStepChanged;
				}

				if (_wizardGroup != null && _wizardGroup.CurrentStep != null)
					_wizardGroup.CurrentStep.IsActive = true;
				
				ReInitializeToolbar();

				ReInitializeSelectedPanel((SelectedStep != null) ?			SelectedStep.Page : null);
			}
		}

		/// <summary>
		/// Null when no group is set, or when the group's index points outside its steps.
		/// </summary>
		public WizardStep SelectedStep
		{
			get
			{
				if (WizardGroup == null)
				{
					return null;
				}
				return WizardGroup.CurrentStep;
			}
		}
		public ISmartPanelControlRenderer Renderer { get; set; }
		public ControlRendering ControlRendering { get; set; }

		public SmartPanelStyle Style
		{
			get
			{
				return _style;
			}
			set
			{
				if (_style == value)
					return;

				_style = value;

				ReInitializeStyle();
			}
		}

		public ListBoxEx NavigationPanel
		{
			get { return _navigationPanel; }
		}

		/// <summary>
		/// A message of kind None withdraws the shown message; every other kind goes to AddMessage.
		/// </summary>
		void IUserMessageProvider.SetMessage(UserMessage message)
		{
			if (message.Kind == MessageKind.None)
			{
				RemoveMessage(message);
				return;
			}

			AddMessage(message);
		}

		private void AddMessage(UserMessage message)
		{
			UpdateMessageText(message);
		}

		/// <summary>
		/// The message argument is not consulted: whatever tooltip is open is closed and the error
		/// state is reported as false.
		/// </summary>
		private void RemoveMessage(UserMessage message)
		{
			EnsureTooltipFormDestroyed();
			UpdateToolbarState(hasError: false);
		}

		private void ClearMessages()
		{
			EnsureTooltipFormDestroyed();
			UpdateToolbarState(hasError: false);
		}

		/// <summary>
		/// Errors and warnings open a tooltip, and an error that asks for refocus also moves focus
		/// to its control. ErrorStateChanged then reports true only for an error, so any other kind
		/// reports false.
		/// </summary>
		private void UpdateMessageText(UserMessage userMessage)
		{
			if (userMessage.Kind == MessageKind.Error || userMessage.Kind == MessageKind.Warning)
			{
				ShowTooltip(userMessage);

				if (userMessage.Kind == MessageKind.Error && userMessage.NeedRefocus)
				{
					userMessage.AffectedControl.Focus();
				}
			}

			UpdateToolbarState(hasError: userMessage.Kind == MessageKind.Error);
		}

		private void ShowTooltip(UserMessage userMessage)
		{
			// While a tooltip is visible, a new message is not shown; the first one stays until it
			// closes.
			if (_frm != null && _frm.Visible)
			{
				return;
			}

			// A hidden but undisposed earlier form is released before the new one is created.
			EnsureTooltipFormDestroyed();

			_frm = new ErrorTooltipForm(_serviceProvider, userMessage.Message, userMessage.AffectedControl);
			_frm.TooltipClosed += OnTooltipClosed;
			// The owner is the nearest enclosing Form, or null when the control sits on no form.
			_frm.Owner = GetOwnerForm();
			_frm.ShowWithoutFocus();
		}

		/// <summary>
		/// Forwards the tooltip's close notification to MessageClosed subscribers, with the form as
		/// sender.
		/// </summary>
		private void OnTooltipClosed(object sender, EventArgs e)
		{
			if (MessageClosed != null)
			{
				MessageClosed(sender, e);
			}
		}

		/// <summary>
		/// Unsubscribes from form event and destroys form
		/// </summary>
		private void EnsureTooltipFormDestroyed()
		{
			// Unhooking before Close means a TooltipClosed raised during closing does not reach
			// MessageClosed; repeated calls do nothing once the field is null.
			if (_frm != null)
			{
				_frm.TooltipClosed -= OnTooltipClosed;
				_frm.Close();
				_frm.Dispose();
				_frm = null;
			}
		}

		/// <summary>
		/// Walks up the parent chain starting at the direct parent and returns the first Form
		/// found, or null when the chain ends without one.
		/// </summary>
		private Form GetOwnerForm()
		{
			Control current = this;
			do
			{
				current = current.Parent;
			}
			while (!(current is Form) && current != null);
			return current as Form;
		}

		public delegate void ErrorStateHandler(object sender, ErrorStateEventArgs errorState);
		public event ErrorStateHandler ErrorStateChanged;

		/// <summary>
		/// Raises ErrorStateChanged with the given flag; nothing happens without subscribers.
		/// </summary>
		internal void UpdateToolbarState(bool hasError)
		{
			if (ErrorStateChanged != null)
			{
				ErrorStateChanged(this, new ErrorStateEventArgs(hasError));
			}
		}

		public class ErrorStateEventArgs : EventArgs
		{
			private readonly bool _errorState;

			public ErrorStateEventArgs(bool errorState)
			{
				_errorState = errorState;
			}

			public bool ErrorState
			{
				get { return _errorState; }
			}
		}

		/// <summary>
		/// Both the step list and the hosted page are placed on every layout pass, so resizing
		/// moves both.
		/// </summary>
		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			LayoutToolbar();
			LayoutCurrentPanel();
		}

		private void LayoutToolbar()
		{
			// The list takes a quarter of the client width; for example, a 400 x 300 client gives
			// bounds (8, 8, 100, 284).
			_navigationPanel.SetBounds(padding, padding, ClientSize.Width / 4, ClientSize.Height - (2 * padding));
		}

		private void LayoutCurrentPanel()
		{
			if (_selectedPanel == null)
				return;

			// Measured against the page's parent, which is this control once
			// ReInitializeSelectedPanel has added it, falling back to this control's client size.
			Size parentBounds = GetParentClientSize(_selectedPanel);
			// Default style puts the page to the right of the list: a 400 x 300 parent gives (116,
			// 8, 276, 284), leaving an 8-pixel gap after the 100-wide list and ending 8 pixels
			// from the right edge. Other styles fill the parent minus padding on every side: (8,
			// 8, 384, 284).
			if (Style == SmartPanelStyle.Default)
				_selectedPanel.SetBounds(2 * padding + parentBounds.Width / 4,
										padding,
										(parentBounds.Width  / 4) * 3 - 3 * padding,										
										parentBounds.Height - (2 * padding));
			else
				_selectedPanel.SetBounds(padding,
										padding,
										parentBounds.Width - (2 * padding),
										parentBounds.Height - (2 * padding));
		}

		/// <summary>
		/// Base painting is not called; the renderer fills the clip rectangle and, for the default
		/// renderer, copies the step title into the parent's Text.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			Renderer.RenderControlBackground(e.Graphics, e.ClipRectangle);
			Renderer.RenderTitle(e.Graphics);
		}

		/// <summary>
		/// Hooked to each hosted page so its background comes from the same renderer as the
		/// control.
		/// </summary>
		private void OnPanelPaintHandler(object sender, PaintEventArgs e)
		{
			Renderer.RenderPanelBackground(e);
		}

		/// <summary>
		/// Reached through the group's StepChanged event; shows the page of the group's new current
		/// step, or no page.
		/// </summary>
		private void OnSelectedStepChanged(object sender, StepChangedEventArgs e)
		{
			DesignerActionPage page = null;
			if (WizardGroup != null && WizardGroup.CurrentStep != null)
			{
				page = WizardGroup.CurrentStep.Page;
			}

			ReInitializeSelectedPanel(page);
		}

		/// <summary>
		/// With no group or no steps, the existing list is left as it is. Each step gets a list
		/// item that carries the step as its value. Hidden steps are left out but stay subscribed,
		/// so toggling WizardStep.Visible later adds or removes their item and repaints the list.
		/// </summary>
		private void ReInitializeToolbar()
		{
			if (WizardGroup == null || WizardGroup.Steps.Count == 0)
				return;

			_navigationPanel.Items.Clear();
			foreach (WizardStep step in WizardGroup.Steps)
			{
				var item = new ListItemEx(step.Image, step.Name, string.Empty, step);
				step.OnVisibleChanged += (sender, args) =>
				{
					WizardStep wizardStep;
					wizardStep = sender as WizardStep;
					if (wizardStep.Visible)
						_navigationPanel.AddItem(item);
					else
						_navigationPanel.RemoveByItemValue(wizardStep);
					_navigationPanel.Invalidate();
				};
				if (step.Visible)
					_navigationPanel.AddItem(item);
			}

			// A selection change on the list is handled by NavigationPanelSelectedIndexChanged,
			// which sets the group's current step from the selected item.
			_navigationPanel.SelectedIndex = 0;
		}

		/// <summary>
		/// The owner form's TopMost value is read before the swap and written back afterwards, so
		/// the window keeps that flag across the change. The previous page loses its paint hook and
		/// leaves Controls before the new page is hooked, added and laid out; passing null leaves
		/// no page shown.
		/// </summary>
		private void ReInitializeSelectedPanel(DesignerActionPage selectedPanel)
		{
			var frm = GetOwnerForm();
			bool isTopMost = frm != null && frm.TopMost;

			if (_selectedPanel != null)
			{
				_selectedPanel.Paint -= OnPanelPaintHandler;				
				Controls.Remove(_selectedPanel);
			}

			if (selectedPanel != null)
			{
				selectedPanel.Paint += OnPanelPaintHandler;
				Controls.Add(selectedPanel);
			}

			_selectedPanel = selectedPanel;

			LayoutCurrentPanel();
			Invalidate(true);
			if (isTopMost)
				frm.TopMost = true;
		}

		/// <summary>
		/// Swaps the renderer for Default or DocumentView; any other value keeps the current
		/// renderer. The calls after it rebuild the tabs, the list and the page layout for the new
		/// style, then repaint.
		/// </summary>
		private void ReInitializeStyle()
		{
			// create the renderer
			switch (Style)
			{
				case SmartPanelStyle.Default:
					Renderer = new SmartPanelControlDefaultRenderer(this);
					break;
				case SmartPanelStyle.DocumentView:
					Renderer = new SmartPanelControlDocumentStyleRenderer(this);
					break;
			}
			
			ReIntitalizeTabControl();
			LayoutToolbar();
			ReInitializeToolbar();
			LayoutCurrentPanel();
			Invalidate(true);
		}

		#endregion

		public event EventHandler MessageClosed;

		#region ctor

		/// <summary>
		/// The style flags give double-buffered painting done wholly in OnPaint and redrawn on
		/// resize. Renderer is set before anything can paint, and ControlRendering is set before
		/// InitializeComponent because the list fonts are read from it. With no group yet,
		/// ReInitializeToolbar returns at once and no page is shown.
		/// </summary>
		public SmartPanelControl(IServiceProvider serviceProvider)
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.ResizeRedraw, true);
			SetStyle(ControlStyles.DoubleBuffer, true);
			Renderer = new SmartPanelControlDefaultRenderer(this);

			_serviceProvider = serviceProvider;
			ControlRendering = new ControlRendering(_serviceProvider, null);
			InitializeComponent();
			ReInitializeToolbar();
			ReInitializeSelectedPanel(null);
		}

		#endregion

		#region overridden

		/// <summary>
		/// Runs only for a non-default style that has steps. Every step, visible or not, gets a tab
		/// titled with its Title, with its page inside a fill-docked panel. The step list is then
		/// taken out of Controls and the tab control fills the control in its place.
		/// </summary>
		private void ReIntitalizeTabControl()
		{
			if (WizardGroup == null || WizardGroup.Steps == null || WizardGroup.Steps.Count == 0)
				return;

			if (Style == SmartPanelStyle.Default)
				return;
			
			_tabNavigation.TabPages.Clear();			
			foreach (WizardStep step in WizardGroup.Steps)
			{
				TabPage tabPage = new TabPage(step.Title);
				Panel panel = new Panel() {Dock = DockStyle.Fill};
				panel.Controls.Add(step.Page);
				tabPage.Controls.Add(panel);
				_tabNavigation.TabPages.Add(tabPage);
			}
			Controls.Remove(_navigationPanel);
			_tabNavigation.Dock = DockStyle.Fill;
			Controls.Add(_tabNavigation);
			Invalidate(true);
		}

		/// <summary>
		/// Enables or disables every tab except the selected one, then repaints the tab strip.
		/// </summary>
		internal void SetStateOfNonactiveTabs(bool enable)
		{
			foreach (TabPage tab in _tabNavigation.TabPages)
				if (tab != _tabNavigation.SelectedTab)
					tab.Enabled = enable;
			_tabNavigation.Invalidate();
		}

		/// <summary>
		/// Does nothing when there are no tabs.
		/// </summary>
		internal void ShowFirstTab()
		{
			if (_tabNavigation.TabPages.Count > 0)
			{
				_tabNavigation.SelectedIndex = 0;
				_tabNavigation.Refresh();
			}
		}
		
		/// <summary>
		/// Throws for a null control; otherwise returns the parent's client size, or this control's
		/// client size when there is no parent.
		/// </summary>
		private Size GetParentClientSize(Control control)
		{
			if (control == null)
				throw new ArgumentNullException("control");
			if (control.Parent != null)
				return control.Parent.ClientSize;
			return ClientSize;
		}

		/// <summary>
		/// Creates the tab control and the step list and wires both selection events; only the list
		/// is added to Controls here, while the tab control joins in ReIntitalizeTabControl.
		/// </summary>
		private void InitializeComponent()
		{
			_componentsToDispose = new Container();
			_tabNavigation = new CustomTabControl();
			_tabNavigation.SelectedIndexChanged += OnTabNavigationOnSelectedIndexChanged;

			_navigationPanel = new ListBoxEx(_serviceProvider, null)
			                   	{
			                   		BorderStyle = BorderStyle.FixedSingle,
			                   		Font = ControlRendering.Fonts.PageListItemTitle,
									SubtitleFont = ControlRendering.Fonts.PageListItemSubtitle
			                   	};
			_navigationPanel.SelectedIndexChanged += NavigationPanelSelectedIndexChanged;

			AccessibleName = "MainPanel";
			Controls.Add(_navigationPanel);
		}

		/// <summary>
		/// Tabs were created one per step in Steps order, so the tab index picks the step directly.
		/// The page is sized inside its wrapper panel: a 300 x 200 panel gives (8, 8, 284, 184).
		/// </summary>
		void OnTabNavigationOnSelectedIndexChanged(object sender, EventArgs e)
		{
			if (WizardGroup == null || WizardGroup.Steps == null)
				return;
			var selectedPage = WizardGroup.Steps[_tabNavigation.SelectedIndex].Page;
			var parentBounds = GetParentClientSize(selectedPage);
			selectedPage.SetBounds(padding, padding, parentBounds.Width - (padding*2), parentBounds.Height - (padding*2));
		}
		/// <summary>
		/// Each list item's value is the WizardStep stored in ReInitializeToolbar. Making it
		/// current raises StepChanged when it differs from the current step, and that event brings
		/// its page in through OnSelectedStepChanged.
		/// </summary>
		private void NavigationPanelSelectedIndexChanged(object sender, EventArgs e)
		{
			if (WizardGroup == null || WizardGroup.Steps == null || WizardGroup.Steps.Count == 0)
				return;
			ListItemEx item = ((ListBoxEx)sender).SelectedItem as ListItemEx;
			if (item != null)
				WizardGroup.CurrentStep = (WizardStep)item.Value;
		}
		/// <summary>
		///  Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// The tooltip form is destroyed along with the component container. The assigned
			// WizardGroup is disposed too, which disposes its always-visible page and its steps.
			if (disposing)
			{
				if (_componentsToDispose != null)
				{
					EnsureTooltipFormDestroyed();
					_componentsToDispose.Dispose();
				}

				if (WizardGroup != null)
					WizardGroup.Dispose();
			}

			base.Dispose(disposing);
		}

		#endregion

		#region Events / Public Methods

		public event SmartPanelCompletedEventHandler Completed = null;

		/// <summary>
		/// Closes any tooltip before raising Completed with the given result.
		/// </summary>
		public void OnCompleted(SmartPanelResult result)
		{
			EnsureTooltipFormDestroyed();

			if (Completed != null)
			{
				Completed(this, new SmartPanelCompletedEventArgs(result));
			}
		}

		#endregion		
	}

	/// <summary>
	/// Carries the SmartPanelResult passed to OnCompleted.
	/// </summary>
	internal class SmartPanelCompletedEventArgs
	{
		#region Private Members

		private readonly SmartPanelResult _result;

		#endregion

		#region Public Members

		public SmartPanelCompletedEventArgs(SmartPanelResult result)
		{
			_result = result;
		}

		public SmartPanelResult Result
		{
			get { return _result; }
		}

		#endregion
	}

	/// <summary>
	/// A custom renderer for the smart panel control.
	/// </summary>
	sealed class SmartPanelControlDefaultRenderer : ISmartPanelControlRenderer
	{
		private readonly SmartPanelControl _smartPanel;

		public SmartPanelControlDefaultRenderer(SmartPanelControl smartPanel)
		{
			_smartPanel = smartPanel;
		}
		
		private SmartPanelControl SmartPanel
		{
			get
			{
				return _smartPanel;
			}
		}

		/// <summary>
		/// No title strip is reserved; RenderTitle puts the step title into the parent's Text
		/// instead.
		/// </summary>
		private const int TitleBarHeight = 0;
		private const int NavigationBarHeight = 24;
		private const int NavigationBarBorderSize = 2;
		public const int PanelPadding = 8;

		#region ISmartPanelControlRenderer Members

		public Rectangle TitleBounds
		{
			get
			{
				return new Rectangle(0, 0, SmartPanel.ClientSize.Width, TitleBarHeight);
			}
		}

		/// <summary>
		/// A 26-pixel band across the top: 24 pixels for the bar and 2 for its border.
		/// </summary>
		public Rectangle NavigationBarBounds
		{
			get
			{
				return new Rectangle(0, 0, SmartPanel.ClientSize.Width
					, NavigationBarHeight + NavigationBarBorderSize);
			}
		}

		public Rectangle PanelBounds
		{
			get
			{
				// Starts below the navigation band plus padding; a 400 x 300 client gives y = 26 +
				// 8 = 34 and bounds (8, 34, 384, 258).
				int y = NavigationBarBounds.Bottom + PanelPadding;
				return new Rectangle(PanelPadding, y, SmartPanel.ClientSize.Width - (PanelPadding * 2), SmartPanel.ClientSize.Height  - (y + PanelPadding));
			}
		}

		/// <summary>
		/// Draws nothing; sets the parent's Text to the selected step's Title when both a parent
		/// and a selected step exist.
		/// </summary>
		public void RenderTitle(Graphics graphics)
		{
			if (SmartPanel.Parent != null && SmartPanel.SelectedStep != null)
				SmartPanel.Parent.Text = SmartPanel.SelectedStep.Title;
		}

		public void RenderControlBackground(Graphics g, Rectangle bounds)
		{
			g.FillRectangle(SmartPanel.ControlRendering.Brushes.ControlBackground, bounds);
		}
		
		public void RenderPanelBackground(PaintEventArgs e)
		{			
			e.Graphics.FillRectangle(SmartPanel.ControlRendering.Brushes.ControlBackground, e.ClipRectangle);
		}

		/// <summary>
		/// Returns a new ToolbarExDefaultRenderer on each call.
		/// </summary>
		public IToolbarExRenderer GetToolbarRenderer()
		{
			return new ToolbarExDefaultRenderer(SmartPanel._serviceProvider);
		}

		#endregion
	}

	/// <summary>
	/// Renderer for the document view, with no title and no padding; it draws toolbars itself, so
	/// GetToolbarRenderer returns this instance.
	/// </summary>
	sealed class SmartPanelControlDocumentStyleRenderer : ISmartPanelControlRenderer, IToolbarExRenderer
	{
		private readonly SmartPanelControl _smartPanel;

		public SmartPanelControlDocumentStyleRenderer(SmartPanelControl smartPanel)
		{
			_smartPanel = smartPanel;
		}

		private SmartPanelControl SmartPanel
		{
			get
			{
				return _smartPanel;
			}
		}

		private const int NavigationBarHeight = 24;
		private const int PanelPadding = 0;

		#region ISmartPanelControlRenderer Members

		public Rectangle TitleBounds
		{
			get
			{
				return Rectangle.Empty;
			}
		}

		public Rectangle NavigationBarBounds
		{
			get
			{
				return new Rectangle(0, 0, SmartPanel.ClientSize.Width, NavigationBarHeight);
			}
		}

		public Rectangle PanelBounds
		{
			get
			{
				// Fills everything below the 24-pixel bar; a 400 x 300 client gives (0, 24, 400,
				// 276).
				int y = NavigationBarBounds.Bottom;
				return new Rectangle(PanelPadding, y, SmartPanel.ClientSize.Width, SmartPanel.ClientSize.Height - y);
			}
		}

		public void RenderTitle(Graphics graphics)
		{
		}

		public void RenderControlBackground(Graphics g, Rectangle bounds)
		{
			g.FillRectangle(SmartPanel.ControlRendering.Brushes.ControlBackground, bounds);
		}

		public void RenderPanelBackground(PaintEventArgs e)
		{
			e.Graphics.FillRectangle(SmartPanel.ControlRendering.Brushes.ControlBackground, e.ClipRectangle);
		}

		public IToolbarExRenderer GetToolbarRenderer()
		{
			return this;
		}

		#endregion

		#region IToolbarExRenderer Members

		/// <summary>
		/// Fills the bounds with the dark gradient, then with a lighter gradient shifted one pixel
		/// in, which leaves a one-pixel dark rim on the top and left. Top, left and right lines are
		/// drawn last, with no bottom line.
		/// </summary>
		public void RenderToolbarBackground(ToolbarExRenderArgs e)
		{
			var itemBounds = e.Bounds;

			var r1 = new Rectangle(itemBounds.X, itemBounds.Y, itemBounds.Width, itemBounds.Height);
			using (var b = new LinearGradientBrush(r1, e.ControlRendering.Colors.ControlStartDark, e.ControlRendering.Colors.ControlEndDark, 90f))
				e.Graphics.FillRectangle(b, r1);

			var r2 = new Rectangle(itemBounds.X + 1, itemBounds.Y + 1, itemBounds.Width - 1, itemBounds.Height - 1);
			using (var b = new LinearGradientBrush(r2, e.ControlRendering.Colors.ControlStart, e.ControlRendering.Colors.ControlEnd, 90f))
				e.Graphics.FillRectangle(b, r2);

			using (Pen p = new Pen(e.ControlRendering.Colors.ControlEndDark))
			{
				// Width and height are reduced by one so the right-hand line lands on the last
				// pixel column inside the bounds.
				var r3 = new Rectangle(e.Bounds.Left, e.Bounds.Top, e.Bounds.Width - 1, e.Bounds.Height - 1);
				e.Graphics.DrawLine(p, r3.Left, r3.Top, r3.Right, r3.Top);    // draw a solid top border
				e.Graphics.DrawLine(p, r3.Left, r3.Top, r3.Left, r3.Bottom);  // draw a solid left border
				e.Graphics.DrawLine(p, r3.Right, r3.Top, r3.Right, r3.Bottom);// draw a solid right border
			}
		}

		/// <summary>
		/// Selected items get the control brush, or its light variant while hovered and enabled.
		/// Unselected, hovered and enabled items get a flat light fill, and all others get the
		/// normal gradient.
		/// </summary>
		public void RenderToolbarButton(ToolbarExItemRenderArgs e)
		{
			// draw the background
			if (e.Item.Selected)
			{
				Brush controlBrush;

				if (e.IsMouseOver && e.Item.Enabled)
				{
					controlBrush = e.ControlRendering.Brushes.CreateControlLightBrush(e.Item.Bounds, 90f);
				}
				else
				{
					controlBrush = e.ControlRendering.Brushes.CreateControlBrush(e.Item.Bounds, 90f);
				}

				e.Graphics.FillRectangle(controlBrush, e.Bounds);

				if (controlBrush != null)
					controlBrush.Dispose();
			}
			else if (e.IsMouseOver && e.Item.Enabled)
			{
				using (Brush b = new System.Drawing.SolidBrush(e.ControlRendering.Colors.ContentLight))
					e.Graphics.FillRectangle(b, e.Bounds);
			}
			else
			{
				using (var b = new LinearGradientBrush(e.Bounds,
					e.ControlRendering.Colors.ControlStart, e.ControlRendering.Colors.ControlEnd, 90f))
					e.Graphics.FillRectangle(b, e.Bounds);
			}

			// draw the border
			if (e.Item.Enabled && (e.IsMouseOver || e.Item.Selected))
			{
				using (Pen p = new Pen(e.ControlRendering.Colors.ControlDark))
				{
					// The border follows the item's own bounds, shrunk by one pixel so its right
					// and bottom edges stay inside.
					var r = e.Item.Bounds;
					r.Width -= 1;
					r.Height -= 1;
					e.Graphics.DrawRectangle(p, r);
				}
			}

			// draw the image
			Image img = ((ToolbarButton)e.Item).Image;
			if (img != null)
			{
				// Centres the image in the button, and Math.Max pins it to the left or top edge
				// when it is larger. For a 24-pixel-wide button, a 16-pixel image gives x = Left +
				// 4, and a 30-pixel image gives x = Left.
				var x = e.Bounds.Left + Math.Max(0, (e.Bounds.Width - img.Width) / 2);
				var y = e.Bounds.Top + Math.Max(0, (e.Bounds.Height - img.Height) / 2);
				var rect = new Rectangle(x, y, img.Width, img.Height);
				if (e.Item.Enabled)
					e.ControlRendering.DrawImage(e.Graphics, img, rect);
				else
					e.ControlRendering.DrawImageDisabled(e.Graphics, img, rect);
			}

			// draw a focus rect if we have it
			if (e.Focused)
			{
				var r = e.Bounds;
				// The focus rectangle is inset one pixel from the button bounds.
				r.Inflate(-1, -1);
				ControlPaint.DrawFocusRectangle(e.Graphics, r);
			}
		}

		public void RenderSeparator(ToolbarExItemRenderArgs e)
		{
		}

		/// <summary>
		/// Pixels between toolbar items in this style.
		/// </summary>
		public int ItemSpacing
		{
			get { return 2; }
		}

		#endregion
	}
}
