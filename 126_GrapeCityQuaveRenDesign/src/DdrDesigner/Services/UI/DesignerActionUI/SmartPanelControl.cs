/*
 * A WinForms panel hosts the pages of a wizard group. In the Default style it shows a list of
 * steps beside the current page, and in any other style it shows one tab per step. Choosing a list
 * item or a tab first validates the page on show, and the choice is reverted if validation
 * cancels. Otherwise the list sets the group's current step, and its StepChanged event swaps the
 * hosted page. User messages arrive through IUserMessageProvider: errors and validation messages
 * open an owned tooltip form, and ErrorStateChanged tells listeners whether an error is showing.
 * The list, tab and selection handlers do nothing until a group with steps is set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.BandedList.SmartPanel;
using GrapeCity.QuaveRen.Viewer.Win;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI
{
	internal class SmartPanelControl : Panel, IUserMessageProvider
	{
		#region Members
		private readonly IServiceProvider _serviceProvider;
		/// <summary>
		/// Created in InitializeComponent; Dispose destroys the tooltip form only while this is
		/// non-null.
		/// </summary>
		private System.ComponentModel.Container _componentsToDispose;
		private ListBoxEx _navigationPanel;
		private WizardGroup _wizardGroup;
		/// <summary>
		/// The page currently hosted; the list path adds it to Controls, while the tab path only
		/// repoints it at a page already inside a tab.
		/// </summary>
		private DesignerActionPage _selectedPanel;
		private SmartPanelStyle _style;
		private CustomTabControl _tabNavigation;
		/// <summary>
		/// At most one tooltip form exists at a time; a new one is built only when the old one is
		/// not visible.
		/// </summary>
		private ErrorTooltipForm _frm;
		#endregion

		#region Constructor

		public SmartPanelControl(IServiceProvider serviceProvider)
		{
			this.SetStyle(ControlStyles.ResizeRedraw, true);
			this.SetStyle(ControlStyles.DoubleBuffer, true);
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			_componentsToDispose = null;
			_wizardGroup = null;
			_style = SmartPanelStyle.Default;
			Renderer = new SmartPanelControlDefaultRenderer(this, serviceProvider);
			_serviceProvider = serviceProvider;
			// Must be set before InitializeComponent, which reads ControlRendering.Fonts for the
			// navigation list.
			ControlRendering = new ControlRendering(_serviceProvider, null);

			this.InitializeComponent();
			// Replaces the title font that InitializeComponent assigned from ControlRendering.
			_navigationPanel.Font = DefaultFontFactory.DefaultWinFormsFont;

			// With no group yet, the toolbar rebuild returns at once and the page reset only
			// invalidates; both run again when WizardGroup is set.
			this.ReInitializeToolbar();
			this.ReInitializeSelectedPanel(null);
		}

		#endregion

		#region Public Properties
		public WizardGroup WizardGroup
		{
			get => _wizardGroup;
			set
			{
				// Detaches from the old group so its events stop driving this panel, and reports a
				// cleared error state.
				if (_wizardGroup != null)
				{
					_wizardGroup.StepChanged -= OnSelectedStepChanged;
					_wizardGroup.OnCollectionChanged -= OnWizardGroupCollectionChanged;
					ClearMessages();
				}

				_wizardGroup = value;

				if (_wizardGroup != null)
				{
					_wizardGroup.StepChanged += this.OnSelectedStepChanged;
					_wizardGroup.OnCollectionChanged += this.OnWizardGroupCollectionChanged;
				}

				if (_wizardGroup != null)
				{
					_wizardGroup.CurrentStep.IsActive = true;
				}

				this.ReInitializeToolbar();
				// Rebuilds the list and hosts the new current step's page, or no page when the
				// group is null.
				this.ReInitializeSelectedPanel(this.SelectedStep != null ? this.SelectedStep.Page : null);
			}
		}

		private void OnWizardGroupCollectionChanged(WizardStepCollection collection, WizardStepCollection.WizardStepCollectionArgs args)
		{
			this.ReInitializeToolbar();
		}

		public WizardStep SelectedStep
		{
			get => this.WizardGroup?.CurrentStep;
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
				if (_style != value)
				{
					_style = value;
					this.ReInitializeStyle();
				}
			}
		}

		public ListBoxEx NavigationPanel
		{
			get
			{
				return _navigationPanel;
			}
		}

		#endregion
		/// <summary>
		/// A warning that arrives while no tooltip is showing removes any message instead of
		/// displaying one. While a tooltip is showing, the warning reaches the default branch of
		/// UpdateMessageText and changes nothing.
		/// </summary>
		void IUserMessageProvider.SetMessage(UserMessage message)
		{
			if (message.Kind == MessageKind.Warning)
			{
				if (!_hasUserMessage)
				{
					RemoveMessage();
					return;
				}
			}

			AddMessage(message);
		}



		/// <summary>
		/// Pairs each step with its visibility handler so the next toolbar rebuild can unsubscribe
		/// it.
		/// </summary>
		List<(WizardStep, EventHandler)> _stepsHandlers = new List<(WizardStep, EventHandler)>();

		/// <summary>
		/// True only after ShowTooltip has actually displayed the form under a visible owner.
		/// </summary>
		private bool _hasUserMessage;

		private void AddMessage(UserMessage message)
		{
			UpdateMessageText(message);
		}

		private void RemoveMessage()
		{
			EnsureTooltipFormDestroyed();
			UpdateToolbarState(false);
			_hasUserMessage = false;
		}


		/// <summary>
		/// Unlike RemoveMessage, this leaves the tooltip form alone; it runs when the form closed
		/// itself or the group changed.
		/// </summary>
		private void ClearMessages()
		{
			UpdateToolbarState(false);
			_hasUserMessage = false;
		}

		/// <summary>
		/// For an Error with a visible owner, ShowTooltip sets _hasUserMessage and
		/// ErrorStateChanged(true) follows. A Validation message reports false. Other kinds report
		/// false, and only while no tooltip is showing.
		/// </summary>
		private void UpdateMessageText(UserMessage userMessage)
		{
			switch (userMessage.Kind)
			{
				case MessageKind.Validation:
				case MessageKind.Error:
					ShowTooltip(userMessage);
					if (userMessage.Kind == MessageKind.Error)
					{
						userMessage.AffectedControl.Focus();
					}

					if (_hasUserMessage)
					{
						UpdateToolbarState(userMessage.Kind == MessageKind.Error);
					}
					break;
				default:
					if (!_hasUserMessage)
					{
						UpdateToolbarState(userMessage.Kind == MessageKind.Error);
					}
					break;
			}
		}


		private void ShowTooltip(UserMessage userMessage)
		{
			// A message that arrives while a tooltip is visible is dropped, so the first message
			// stays on screen.
			if (_frm != null && _frm.Visible)
				return;
			EnsureTooltipFormDestroyed();
			_frm = new ErrorTooltipForm(_serviceProvider, userMessage.Message, userMessage.AffectedControl);
			_frm.TooltipClosed += OnTooltipClosed;
			_frm.Owner = GetOwnerForm();
			// Without a visible owner form, the tooltip is created but never shown, and
			// _hasUserMessage stays false.
			if (_frm.Owner != null && _frm.Owner.Visible)
			{
				_frm.ShowWithoutFocus();
				_hasUserMessage = true;
			}
		}

		private void OnTooltipClosed(object sender, EventArgs e)
		{
			ClearMessages();
			// Forwards the tooltip's own close to MessageClosed listeners after resetting the
			// error state.
			MessageClosed?.Invoke(sender, e);
		}

		private void EnsureTooltipFormDestroyed()
		{
			if (_frm != null)
			{
				// Unsubscribing before Close keeps a programmatic close from running
				// OnTooltipClosed and raising MessageClosed.
				_frm.TooltipClosed -= OnTooltipClosed;
				_frm.Close();
				_frm.Dispose();
			}

			_frm = null;
		}

		/// <summary>
		/// Starts at this control and walks up through its parents; returns null when no ancestor
		/// is a Form.
		/// </summary>
		private Form GetOwnerForm()
		{
			var parent = (Control)this;
			while (parent != null)
			{
				parent = parent.Parent;
				if (parent is Form)
					break;
			}
			return parent as Form;
		}

		internal void UpdateToolbarState(bool hasError)
		{
			ErrorStateChanged?.Invoke(this, new ErrorStateEventArgs(hasError));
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

		public delegate void ErrorStateHandler(object sender, ErrorStateEventArgs errorState);

		public event ErrorStateHandler ErrorStateChanged;

		#region Protected Overridden Methods
		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			LayoutToolbar();
			LayoutCurrentPanel();
		}

		private void LayoutToolbar()
		{
			const int padding = 8;
			// The list takes a quarter of the width. For a client size of 800x400, it sits at
			// (8,8) and is 200x384.
			_navigationPanel.SetBounds(padding, padding, ClientSize.Width / 4, ClientSize.Height - (padding + padding));
		}

		private void LayoutCurrentPanel()
		{
			if (_selectedPanel == null)
				return;

			// In tab mode, the parent is the fill panel inside the tab, so sizing follows that
			// panel and not this control.
			var parentClientSize = this.GetParentClientSize(_selectedPanel);
			// For a parent of 800x400, the page sits at x=216 (8 px after the list, which ends at
			// 208) with width 600-24=576, leaving an 8 px right margin. Otherwise the page fills
			// the parent minus the padding.
			if (this.Style == SmartPanelStyle.Default && this.NavigationPanel.Visible)
				_selectedPanel.SetBounds(16 + parentClientSize.Width / 4, padding, parentClientSize.Width / 4 * 3 - 24, parentClientSize.Height - (padding + padding));
			else
				_selectedPanel.SetBounds(padding, padding, parentClientSize.Width - (padding + padding), parentClientSize.Height - (padding + padding));
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			this.Renderer.RenderControlBackground(e.Graphics, e.ClipRectangle);
			this.Renderer.RenderTitle(e.Graphics);
		}

		/// <summary>
		/// Attached to each hosted page so the renderer paints that page's background.
		/// </summary>
		private void OnPanelPaintHandler(object sender, PaintEventArgs e)
		{
			this.Renderer.RenderPanelBackground(e);
		}
		#endregion

		#region Event Processing
		private void OnSelectedStepChanged(object sender, StepChangedEventArgs e)
		{
			var wizardStep = this.WizardGroup != null && this.WizardGroup.CurrentStep != null ?
				this.WizardGroup.CurrentStep.Page : null;
			this.ReInitializeSelectedPanel(wizardStep);
		}

		/// <summary>
		/// With no group or no steps, the old items stay. Otherwise the old visibility handlers are
		/// removed and the list is rebuilt from the visible steps.
		/// </summary>
		private void ReInitializeToolbar()
		{
			if (this.WizardGroup == null || this.WizardGroup.Steps.Count == 0)
				return;

			_navigationPanel.Items.Clear();

			foreach (var handler in this._stepsHandlers)
				handler.Item1.OnVisibleChanged -= handler.Item2;

			foreach (var step in this.WizardGroup.Steps)
			{
				var item = new ListItemEx(step.Image, step.Name, string.Empty, step);
				// The lambda captures its own item, so a step that becomes visible again re-adds
				// the same list item.
				System.EventHandler handlerMethod = (sender, args) =>
				{
					var wizardStep = sender as WizardStep; ;
					if (wizardStep.Visible)
						this._navigationPanel.AddItem(item);
					else
						this._navigationPanel.RemoveByItemValue(wizardStep);

					this._navigationPanel.Invalidate();
				};
				step.OnVisibleChanged += handlerMethod;
				_stepsHandlers.Add((step, handlerMethod));

				if (step.Visible)
					_navigationPanel.AddItem(item);
			}

			// Raises SelectedIndexChanged, which may validate the current page and move the
			// current step to the first listed one.
			_navigationPanel.SelectedIndex = 0;
		}

		private void ReInitializeSelectedPanel(DesignerActionPage selectedPanel)
		{
			var owner = this.GetOwnerForm();
			// TopMost is read before the controls are swapped and set again afterwards when it was
			// on.
			var ownerTopMost = owner != null && owner.TopMost;

			if (_selectedPanel != null)
			{
				_selectedPanel.Paint -= OnPanelPaintHandler;
				this.Controls.Remove(_selectedPanel);
			}
			_selectedPanel = selectedPanel;
			if (selectedPanel != null)
			{
				selectedPanel.Paint += OnPanelPaintHandler;
				this.Controls.Add(selectedPanel);
			}
			this.Invalidate(true);
			if (ownerTopMost)
				owner.TopMost = true;
		}

		/// <summary>
		/// Styles without a case keep the current renderer. Tabs, layout and list are then rebuilt
		/// for the new style.
		/// </summary>
		private void ReInitializeStyle()
		{
			switch (this.Style)
			{
				case SmartPanelStyle.Default:
					this.Renderer = new SmartPanelControlDefaultRenderer(this, _serviceProvider);
					break;
				case SmartPanelStyle.DocumentView:
					this.Renderer = new SmartPanelControlDocumentStyleRenderer(this);
					break;
				default:
					break;
			}

			this.ReIntitalizeTabControl();
			this.LayoutToolbar();
			this.ReInitializeToolbar();
			this.LayoutCurrentPanel();
			this.Invalidate(true);
		}

		#endregion

		#region Tabs

		private void ReIntitalizeTabControl()
		{
			if (this.WizardGroup == null || this.WizardGroup.Steps == null || this.WizardGroup.Steps.Count == 0)
				return;

			// The Default style keeps the list layout, so only other styles build tabs.
			if (this.Style == SmartPanelStyle.Default)
				return;

			_tabNavigation.TabPages.Clear();

			foreach (var step in this.WizardGroup.Steps)
			{
				var tabPage = new TabPage(step.Title);
				var pagePanel = new Panel { Dock = DockStyle.Fill };
				// Each step's page is reparented into a fill panel inside its tab, and the
				// navigation list is then taken out of Controls.
				pagePanel.Controls.Add(step.Page);
				tabPage.Controls.Add(pagePanel);
				_tabNavigation.TabPages.Add(tabPage);
			}

			this.ShowFirstTab();
			this.Controls.Remove(_navigationPanel);
			_tabNavigation.Dock = DockStyle.Fill;
			this.Controls.Add(_tabNavigation);
			this.Invalidate(true);
		}

		/// <summary>
		/// Enables or disables every tab except the selected one.
		/// </summary>
		internal void SetStateOfNonactiveTabs(bool enable)
		{
			foreach (TabPage tabPage in _tabNavigation.TabPages)
			{
				if (tabPage == _tabNavigation.SelectedTab)
					continue;
				tabPage.Enabled = enable;
			}

			_tabNavigation.Invalidate();
		}

		internal void ShowFirstTab()
		{
			if (_tabNavigation.TabPages.Count > 0)
			{
				_tabNavigation.SelectedIndex = 0;
				_tabNavigation.Refresh();
			}
		}

		private Size GetParentClientSize(Control control)
		{
			if (control == null)
				throw new ArgumentNullException(nameof(control));

			return control.Parent != null ? control.Parent.ClientSize : this.ClientSize;
		}

		/// <summary>
		/// Validates the pages in step order and stops at the first that cancels. If the tab
		/// control exists and a different tab is selected, that page's tab is selected and an error
		/// state is reported.
		/// </summary>
		public void Validate(CancelEventArgs args)
		{
			for (var index = 0; index < this.WizardGroup.Steps.Count; index++)
			{
				var page = this.WizardGroup.Steps[index].Page;
				// Pages of this type have their ValidatePage called through the derived type.
				if (page is BandedListGroupsGeneralPage groupsPage)
					groupsPage.ValidatePage(args);
				else
					page?.ValidatePage(args);

				if (!args.Cancel)
					continue;

				if (!_tabNavigation.Created || _tabNavigation.SelectedIndex == index)
					break;

				_tabNavigation.SelectedIndex = index;
				_tabNavigation.Refresh();
				UpdateToolbarState(true);
				return;
			}
		}

		#endregion

		#region IUserMessageProvider Members
		public event EventHandler MessageClosed;
		#endregion


		private void InitializeComponent()
		{
			_componentsToDispose = new System.ComponentModel.Container();
			_tabNavigation = new CustomTabControl();
			_tabNavigation.SelectedIndexChanged += OnTabNavigationOnSelectedIndexChanged;
			this._navigationPanel = new ListBoxEx(_serviceProvider, null)
			{
				BorderStyle = BorderStyle.FixedSingle,
				Font = this.ControlRendering.Fonts.PageListItemTitle,
				SubtitleFont = this.ControlRendering.Fonts.PageListItemSubtitle,
				MinimumSize = new Size(120, 0)
			};
			this._navigationPanel.SelectedIndexChanged += this.NavigationPanelSelectedIndexChanged;

			this.AccessibleName = "MainPanel";

			this.Controls.Add(_navigationPanel);
		}

		private void OnTabNavigationOnSelectedIndexChanged(object sender, EventArgs e)
		{
			if (this.WizardGroup == null || this.WizardGroup.Steps == null)
			{
				return;
			}

			var tabControl = (CustomTabControl)sender;
			if (tabControl.SelectedIndex < 0)
				return;

			// A tab switch is accepted only if the shown page validates. Otherwise the selection
			// goes back to the tab of the shown page.
			var cancel = new CancelEventArgs();
			_selectedPanel?.ValidatePage(cancel);
			if (cancel.Cancel)
			{
				var shownIndex = this.IndexOfStepPage(_selectedPanel);
				if (shownIndex >= 0 && shownIndex != tabControl.SelectedIndex)
					tabControl.SelectedIndex = shownIndex;
				return;
			}

			// After an accepted switch, the hosted page becomes the selected tab's page and fills
			// its parent panel inside the padding.
			_selectedPanel = this.WizardGroup.Steps[tabControl.SelectedIndex].Page;

			var parentClientSize = this.GetParentClientSize(_selectedPanel);
			_selectedPanel.SetBounds(padding, padding, parentClientSize.Width - (padding + padding), parentClientSize.Height - (padding + padding));
		}

		/// <summary>
		/// A linear search by reference; it returns -1 when the page belongs to no step.
		/// </summary>
		private int IndexOfStepPage(DesignerActionPage page)
		{
			for (var index = 0; index < this.WizardGroup.Steps.Count; index++)
			{
				if (this.WizardGroup.Steps[index].Page == page)
					return index;
			}
			return -1;
		}

		private void NavigationPanelSelectedIndexChanged(object sender, EventArgs e)
		{
			if (this.WizardGroup == null || this.WizardGroup.Steps == null ||
				this.WizardGroup.Steps.Count == 0)
			{
				return;
			}

			var navigationPanel = (ListBoxEx)sender;
			if (!(navigationPanel.SelectedItem is ListItemEx item))
				return;

			var cancel = new CancelEventArgs();
			// The current step's page must validate first; on cancel the list index goes back to
			// CurrentStepIndex.
			this.WizardGroup.CurrentStep?.Page?.ValidatePage(cancel);
			if (cancel.Cancel)
			{
				if (this.WizardGroup.CurrentStepIndex != navigationPanel.SelectedIndex)
					navigationPanel.SelectedIndex = this.WizardGroup.CurrentStepIndex;
				return;
			}

			var newWizardStep = (WizardStep)item.Value;
			if (this.WizardGroup.CurrentStep == newWizardStep)
				return;
			// Setting CurrentStep raises StepChanged, which hosts the new page through
			// ReInitializeSelectedPanel.
			this.WizardGroup.CurrentStep = newWizardStep;
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (_componentsToDispose != null)
				{
					EnsureTooltipFormDestroyed();
					_componentsToDispose.Dispose();
				}
				// The panel disposes the wizard group it was given along with itself.
				this.WizardGroup?.Dispose();
			}
			base.Dispose(disposing);
		}
		#region Methods

		public event SmartPanelCompletedEventHandler Completed;

		public void OnCompleted(SmartPanelResult result)
		{
			// The tooltip is destroyed before Completed is raised, so no message outlives the
			// panel's result.
			EnsureTooltipFormDestroyed();
			Completed?.Invoke(this, new SmartPanelCompletedEventArgs(result));
		}
		#endregion
		/// <summary>
		/// Shared by LayoutCurrentPanel and the tab handler; LayoutToolbar uses a local constant of
		/// the same value.
		/// </summary>
		private const int padding = 8;
	}
}
