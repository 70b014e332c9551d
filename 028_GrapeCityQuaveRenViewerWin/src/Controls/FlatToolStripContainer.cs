/*
 * A WinForms toolbar for a report viewer: it builds the buttons, a page-number box and a zoom
 * area, then ties them to the viewer's toolbar view model. The constructor builds the controls and
 * wires the extra events. Setting FlatViewer calls BindToModel and creates the three popup panels.
 * BindToModel drops any earlier bindings and creates new ones, and most of their callbacks skip
 * work once Dispose has set _disposed. The zoom button uses a timer to tell a single press, which
 * toggles the preset popup, from a double press, which swaps in a text box for typing a zoom
 * value. Most handlers read _flatViewer without a null check, so FlatViewer must be set before the
 * user interacts.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq.Expressions;
using System.Media;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Win.Controls;
using GrapeCity.QuaveRen.Viewer.Common.Internal;
using GrapeCity.Viewer.Common.ViewModel;
using GrapeCity.QuaveRen.Design;
using GrapeCity.Viewer.Common;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
	/// <summary>
	/// The toolbar control. 
	/// </summary>
	internal class FlatToolStripContainer : UserControl
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="FlatToolStripContainer"/> class.
		/// </summary>
		public FlatToolStripContainer()
		{
			InitializeComponent();
			// The horizontal scrollbar pages the middle group of buttons when the toolbar is too
			// narrow to show them all.
			scrollbar.SetScrolledControl(scrolledPanel);
			backBtn.blockClick = refreshBtn.blockClick = cancelBtn.blockClick = printBtn.blockClick = true;
			// Refresh and cancel start hidden; the AllowCancel bindings later show exactly one of
			// them.
			refreshBtn.Visible = cancelBtn.Visible = false;
			pagesTextBox.KeyDown += (_, args) => PagesTextBoxKeyDown(args);
			pagesTextBox.MouseWheel += (_, args) => PagesTextBoxMouseWheel(args);
			pagesTextBox.LostFocus += (_, args) => PagesTextBoxLostFocus(args);
			zoomTB.Cursor = Cursors.Default;
			zoomTB.LostFocus += (_, __)=>ZoomTB_Leave();
			// The zoom text box stays hidden until a double press on the zoom button swaps it in.
			zoomTB.Visible = false;
			this.doubleClickTimer = new System.Windows.Forms.Timer();
			zoomBtn.MouseDown += this.ZoomBtn_MouseDown;
			// Opening the zoom popup is driven by the MouseDown and timer pair wired below.
			zoomBtn.ClickAllow = false;
			zoomTB.KeyDown += this.tb_KeyDown;
			// The timer's period is the system double-click time, so a second press before it
			// ticks counts as a double press.
			this.doubleClickTimer.Interval = SystemInformation.DoubleClickTime;
			this.doubleClickTimer.Tick += this.doubleClickTimer_Tick;
		}
		
		/// <summary>
		/// Gets or sets flatViewer.
		/// </summary>
		public FlatViewer FlatViewer
		{
			get => _flatViewer;
			set
			{
				// A null assignment is ignored and the previous viewer, bindings and panels stay
				// in place.
				if(value == null)  return;
				_flatViewer = value;
				// Binding happens first, so a missing toolbar view model throws before any popup
				// panel is created.
				BindToModel();
				_previewZoomPanel = new PreviewZoomPopupPanel(_flatViewer.ReportViewer);
				// Zoom presets are percentages, from 10 to 800.
				_previewZoomPanel.SetZoomValues(new List<int> { 10, 25, 50, 75, 100, 200, 400, 800 });
				_previewZoomPanel.ClickAction += () => zoomBtn.HidePopUp();
				zoomBtn.PopUpPanel = _previewZoomPanel;

				_viewModePanel = new ViewModePopUpPanel(_flatViewer.ReportViewer);
				viewModeDDBtn.PopUpPanel = _viewModePanel;
				_viewModePanel.ClickAction += () =>
				{
					viewModeDDBtn.HidePopUp();
					_flatViewer.ReportViewer.FocusPrimaryView();
				};
				// The view-mode popup hides its multipage editor each time before it opens.
				viewModeDDBtn.BeforeShowAction += () => _viewModePanel.HideMultipageEditor();
				_mouseModePanel = new MouseModePopUpPanel(_flatViewer.ReportViewer);
				mouseModeBtn.PopUpPanel = _mouseModePanel;
				_mouseModePanel.ClickAction += () =>
				{
					mouseModeBtn.HidePopUp();
				};
				_flatViewer.ReportViewer.ZoomChanged += ReportViewer_ZoomChanged;
			}
		}
		
		internal System.Action ExportAction;
		/// <summary>
		/// Disposable handles returned by the Bind calls; BindToModel disposes and clears them
		/// before binding again, so repeated calls do not stack subscriptions.
		/// </summary>
		private List<IDisposable> bindings;
		/// <summary>
		/// State for telling single from double presses on the zoom button; the timer tick resets
		/// both flags.
		/// </summary>
		private bool isFirstClick = true;
		private System.Windows.Forms.Timer doubleClickTimer;
		private bool isDoubleClick = false;
		private PreviewZoomPopupPanel _previewZoomPanel;
		private ViewModePopUpPanel _viewModePanel;
		private MouseModePopUpPanel _mouseModePanel;
		private FlatViewer _flatViewer;

		public void BindToModel()
		{
			// Throws rather than leaving every control unbound.
			if (_flatViewer.ReportViewer.ViewModel.Toolbar == null)
			{
				throw new Exception("ToolbarViewModel is null");
			}

			if (bindings == null)
			{
				bindings = new List<IDisposable>();
			}
			else
			{
				foreach (var binding in bindings)
				{
					binding?.Dispose();
				}

				bindings.Clear();
			}

			bindings.Add(refreshBtn.Bind(_flatViewer.ReportViewer.ViewModel.Toolbar.RefreshReport));
			bindings.Add(cancelBtn.Bind(_flatViewer.ReportViewer.ViewModel.Toolbar.CancelLoading));
			bindings.Add(printBtn.Bind(_flatViewer.ReportViewer.ViewModel.Toolbar.Print));
			bindings.Add(findBtn.Bind(_flatViewer.ReportViewer.ViewModel.Toolbar.DisplayFindDialog));
			bindings.Add(historyBackBtn.Bind(_flatViewer.ReportViewer.ViewModel.Toolbar.GoHistoryBack));
			bindings.Add(historyForwardBtn.Bind(_flatViewer.ReportViewer.ViewModel.Toolbar.GoHistoryNext));
			bindings.Add(copyBtn.Bind(_flatViewer.ReportViewer.ViewModel.Toolbar.CopySelection));
			bindings.Add(
				backToParentBtn.Bind(_flatViewer.ReportViewer.ViewModel.Toolbar,
					m => m.AllowBackToParent, (btn, hd) =>
					{
						if (_disposed)
							return;
						btn.Visible = hd;
					}));
			bindings.Add(backToParentBtn.Bind(_flatViewer.ReportViewer.ViewModel.Toolbar.BackToParentReport));
			// Refresh and cancel toggle as a pair: while AllowCancel is true only cancel shows,
			// otherwise only refresh.
			bindings.Add(refreshBtn.Bind(_flatViewer.ReportViewer.ViewModel.Toolbar,
				m => m.AllowCancel, (btn, hd) =>
				{
					if (_disposed)
						return;
					btn.Visible = !hd;
				}));
			bindings.Add(cancelBtn.Bind(_flatViewer.ReportViewer.ViewModel.Toolbar,
				m => m.AllowCancel, (btn, hd) =>
				{
					if (_disposed)
						return;
					btn.Visible = hd;
				}));
			bindings.Add(pagesTextBox.Bind(_flatViewer.ReportViewer.ViewModel.Toolbar,
				m => m.IsUIEnabled, (t, hd) =>
				{
					if (_disposed)
						return;
					// The page box is also disabled during a cancellable load. This is evaluated
					// only when IsUIEnabled changes, not when AllowCancel changes.
					t.Enabled= hd && !_flatViewer.ReportViewer.ViewModel.Toolbar.AllowCancel;
				}));	
			bindings.Add(pagesTextBox.Bind(_flatViewer.ReportViewer.ViewModel.Toolbar,
				m => m.CurrentPageAndCount, (box, s)=>
				{
					if (_disposed)
						return;
					// The view model supplies the full "page and count" text shown in the box.
					Viewer.SafeWin32Call(()=>box.Text=s);
				}));
			bindings.Add(pagesTextBox.Bind(_flatViewer.ReportViewer.ViewModel.Toolbar,
				m=>m.PageNumberHasFocus, (box, b)=>
				{
					// Only a true value moves focus; PagesTextBoxLostFocus sets the flag back to
					// false.
					if (b)
						box.Focus();
				}));
			bindings.Add(firstBtn.Bind(_flatViewer.ReportViewer.ViewModel.Toolbar.GoFirstPage));
			bindings.Add(prevBtn.Bind(_flatViewer.ReportViewer.ViewModel.Toolbar.GoPreviousPage));
			bindings.Add(nextBtn.Bind(_flatViewer.ReportViewer.ViewModel.Toolbar.GoNextPage));
			bindings.Add(lastBtn.Bind(_flatViewer.ReportViewer.ViewModel.Toolbar.GoLastPage));
			bindings.Add(sidePanelBtn.Bind(_flatViewer.ReportViewer.ViewModel.Toolbar,
				m => m.IsUIEnabled, (btn, hrd) => btn.Enabled = hrd));
			bindings.Add(sidePanelBtn.Bind(_flatViewer.ReportViewer.ViewModel.Toolbar,
				m=>m.SidebarVisible, (btn, b)=>btn.Active = b));			
			bindings.Add(zoomInBtn.Bind(_flatViewer.ReportViewer.ViewModel.Toolbar.ZoomIn));
			bindings.Add(zoomOutBtn.Bind(_flatViewer.ReportViewer.ViewModel.Toolbar.ZoomOut));
			bindings.Add(zoomBtn.Bind(_flatViewer.ReportViewer.ViewModel.Toolbar,
				m=>m.ZoomValue, (button, zoom)=>button.Text = zoom));
			bindings.Add(zoomBtn.Bind(_flatViewer.ReportViewer.ViewModel.Toolbar,
				m => m.IsUIEnabled, (t, b) =>
				{
					if (_disposed)
						return;
					t.Enabled = b;
				}));
			bindings.Add(viewModeDDBtn.Bind(_flatViewer.ReportViewer.ViewModel.Toolbar,
				m=>m.IsUIEnabled, (t, hd)=>
				{
					if (_disposed)
						return;
					t.Enabled = hd;
				}));
			bindings.Add(exportBtn.Bind(_flatViewer.ReportViewer.ViewModel.Toolbar,
				m => m.IsUIEnabled, (t, hd) =>
				{
					if (_disposed)
						return;
					t.Enabled = hd;
				}));
			bindings.Add(mouseModeBtn.Bind(_flatViewer.ReportViewer.ViewModel.Toolbar,
				m=>m.MouseModeButtonsVisible, (a,b)=>a.Visible = b));
			bindings.Add(mouseModeBtn.Bind(_flatViewer.ReportViewer.ViewModel.Toolbar,
				m => m.IsUIEnabled, (t, hd) =>
				{
					if (_disposed)
						return;
					t.Enabled = hd;
				}));
			bindings.Add(viewModeDDBtn.Bind(_flatViewer.ReportViewer.ViewModel.Model,
				m => m.IsDashboard, (t, hd) =>
				{
					if (_disposed)
						return;
					t.Enabled = !hd;
					t.Visible = !hd;
				}));
			bindings.Add(printBtn.Bind(_flatViewer.ReportViewer.ViewModel.Model,
							m => m.IsDashboard, (t, hd) =>
							{
								if (_disposed)
									return;
								var model = _flatViewer.ReportViewer.ViewModel.Model;
								// Print is enabled only for a non-dashboard model that exists and
								// is not in galley mode.
								t.Enabled = !hd && model != null && !model.Report.GalleyMode;
								t.Visible = !hd;
							}));
		}

		private void OnBackButtonClick(object sender, EventArgs e)
		{
			_flatViewer.CloseViewer();
		}

		private void pagesTextBox_Click(object sender, EventArgs e)
		{
			// Clicking replaces the "page and count" text with the bare page number and selects
			// it, so typing overwrites it.
			pagesTextBox.Text = _flatViewer.ReportViewer.CurrentPage.ToString();
			pagesTextBox.SelectAll();
		}

		/// <summary>
		/// Escape anywhere in the toolbar undoes an edit in the page box and returns focus to the
		/// report view; returning true stops further handling of the key.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			switch(keyData)
			{
				case Keys.Escape:
					if ( pagesTextBox.Focused )
						pagesTextBox.Undo();
					_flatViewer.ReportViewer.FocusPrimaryView();
					return true;
			}

			return base.ProcessCmdKey(ref msg, keyData);
		}

		private void PagesTextBoxKeyDown(KeyEventArgs args)
		{
			if(_flatViewer.ReportViewer==null) 
				return;

			switch(args.KeyCode)
			{
				case Keys.Enter:
					// The typed text goes to the view model, which parses it.
					_flatViewer.ReportViewer.ViewModel.Toolbar.CurrentPageAndCount = pagesTextBox.Text;
					_flatViewer.ReportViewer.FocusPrimaryView();
					// SuppressKeyPress keeps the Enter character out of the page box, which
					// accepts returns.
					args.Handled = args.SuppressKeyPress = true;
					break;
				// Up goes to the previous page and Down to the next, each only when the command
				// can run.
				case Keys.Up:
					args.Handled = true;
					if(_flatViewer.ReportViewer.ViewModel.Toolbar.GoPreviousPage.CanExecute(null))
						_flatViewer.ReportViewer.ViewModel.Toolbar.GoPreviousPage.Execute(null);
					break;
				case Keys.Down:
					args.Handled = true;
					if(_flatViewer.ReportViewer.ViewModel.Toolbar.GoNextPage.CanExecute(null))
						_flatViewer.ReportViewer.ViewModel.Toolbar.GoNextPage.Execute(null);
					break;
			}
		}

		private void PagesTextBoxMouseWheel(MouseEventArgs args)
		{
			if(_flatViewer.ReportViewer == null)	
				return;
			// A negative delta (wheel turned toward the user) goes to the next page; a positive or
			// zero delta goes to the previous one.
			if(args.Delta<0)
			{
				if(_flatViewer.ReportViewer.ViewModel.Toolbar.GoNextPage.CanExecute(null))
					_flatViewer.ReportViewer.ViewModel.Toolbar.GoNextPage.Execute(null);
			}
			else
			if(_flatViewer.ReportViewer.ViewModel.Toolbar.GoPreviousPage.CanExecute(null))
				_flatViewer.ReportViewer.ViewModel.Toolbar.GoPreviousPage.Execute(null);
		}

		private void PagesTextBoxLostFocus(EventArgs args)
		{
			if(_flatViewer.ReportViewer == null)	
				return;
			_flatViewer.ReportViewer.ViewModel.Toolbar.PageNumberHasFocus = false;
			// Leaving the page box commits its text just as Enter does.
			_flatViewer.ReportViewer.ViewModel.Toolbar.CurrentPageAndCount = pagesTextBox.Text;
			_flatViewer.ReportViewer.FocusPrimaryView();
		}

		private void sidePanelBtn_Click(object sender, EventArgs e)
		{
			// Flips the sidebar's current visibility and sets the button's Active flag from the
			// new state.
			_flatViewer.ReportViewer.Sidebar.Visible = !_flatViewer.ReportViewer.Sidebar.Visible;
			sidePanelBtn.Active = !_flatViewer.ReportViewer.Sidebar.Visible;
		}

		private void exportBtn_Click(object sender, EventArgs e)
		{
			// Export is left to the owner through ExportAction; nothing happens if it is unset.
			ExportAction?.Invoke();
		}

		/// <summary>
		/// Indicates whether export button is enabled.
		/// </summary>
		internal bool ExportButtonEnabled() => exportBtn.Enabled;

		private void pagesTextBox_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Only digits and control characters such as Backspace pass through; any other key is
			// swallowed with a beep.
			if(!char.IsDigit(e.KeyChar) && !char.IsControl(e.KeyChar))
			{
				e.Handled = true;
				SystemSounds.Beep.Play();
			}
		}

		/// <summary>
		/// The first press starts the timer; a second press while it is still running marks a
		/// double press. With a 500 ms double-click time, presses at 0 and 300 ms make the tick at
		/// 500 ms open the text editor.
		/// </summary>
		private void ZoomBtn_MouseDown(object sender, MouseEventArgs e)
		{
			if (isFirstClick)
			{
				isFirstClick = false;
				doubleClickTimer.Start();
			}
			else
			{
				if (doubleClickTimer.Enabled)
				{
					isDoubleClick = true;
				}
			}
		}

		private void doubleClickTimer_Tick(object sender, EventArgs e)
		{
			var timer = doubleClickTimer;
			// The tick is handled once per press sequence: the timer stops, the choice is made,
			// and both flags are reset for the next press.
			timer.Stop();
			if (isDoubleClick)
			{
				percentTB_DoubleClick();
			}
			else
			{
				// A single press toggles the preset popup.
				if (!zoomBtn.Active)
					zoomBtn.OpenPopUp();
				else
					zoomBtn.HidePopUp();
			}
			isFirstClick = true;
			isDoubleClick = false;
		}

		private void percentTB_DoubleClick()
		{
			// Seeds the editor with the current zoom text and closes the popup before the button
			// is swapped for the text box.
			string zoom = _flatViewer.ReportViewer.ViewModel.Toolbar.ZoomValue;
			zoomTB.Text = zoom;
			if (zoomBtn.Active)
			{
				zoomBtn.HidePopUp();
			}
			zoomBtn.Visible = false;
			zoomTB.Visible = true;
			zoomTB.SelectAll();
			zoomTB.Focus();
		}

		private void ZoomTB_Leave()
		{
			// Percent signs and spaces are trimmed from both ends, so " 150 %" becomes 150 and is
			// stored as "150%". Text that does not parse, such as "abc", leaves the zoom
			// unchanged, but the button is still restored.
			if (int.TryParse(zoomTB.Text.Trim('%', ' '), out var value))
			{
				_flatViewer.ReportViewer.ViewModel.Toolbar.ZoomValue = value.ToString() + "%";
			}
			zoomBtn.Visible = true;
			zoomTB.Visible = false;
		}

		private void tb_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter)
			{
				ZoomTB_Leave();
			}
		}

		/// <summary>
		/// A zoom change while the editor is open commits the editor's text and closes it.
		/// </summary>
		private void ReportViewer_ZoomChanged(object sender, ZoomChangedEventArgs e)
		{
			if (zoomTB.Visible)
				ZoomTB_Leave();
		}

		#region DISPOSE/INITIALIZE
		/// <summary>
		/// Releases all resources used by this <see cref="FlatToolStripContainer"/>. 
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			// Set after the components are released so the binding callbacks stop touching
			// controls.
			_disposed = true;
			base.Dispose(disposing);
		}


		#endregion

		#region VND - VISUAL NODE

		#region COMPONENTS

		private IContainer components;
		private bool _disposed;

		#endregion

		#region METHODS - DATA

		/// <summary>
		/// Builds the control tree; sizes, texts and images come from the resource file. The main
		/// table uses columns 0, 1 and 3, and only the zoom text box gets an explicit location and
		/// size.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FlatToolStripContainer));
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.pagesPanel = new System.Windows.Forms.Panel();
			this.pagesTextBox = new System.Windows.Forms.TextBox();
			this.mainPanel = new System.Windows.Forms.TableLayoutPanel();
			this.groupPanel1 = new System.Windows.Forms.Panel();
			this.separator1 = new System.Windows.Forms.PictureBox();
			this.backBtn = new HoverButton();
			this.groupPanel2 = new System.Windows.Forms.Panel();
			this.scrollbar = new HorizontalScrollbar();
			this.scrolledPanel = new TooltipPanel(this.toolTip);
			this.mouseModeBtn = new DropDownButton(true, 0, 0);
			this.viewModeDDBtn = new DropDownButton(true, 0, 0);
			this.separator3 = new System.Windows.Forms.PictureBox();
			this.cancelBtn = new HoverButton();
			this.refreshBtn = new HoverButton();
			this.backToParentBtn = new HoverButton();
			this.historyForwardBtn = new HoverButton();
			this.historyBackBtn = new HoverButton();
			this.lastBtn = new HoverButton();
			this.nextBtn = new HoverButton();
			this.prevBtn = new HoverButton();
			this.firstBtn = new HoverButton();
			this.separator4 = new System.Windows.Forms.PictureBox();
			this.printBtn = new HoverButton();
			this.exportBtn = new HoverButton();
			this.separator2 = new System.Windows.Forms.PictureBox();
			this.copyBtn = new HoverButton();
			this.findBtn = new HoverButton();
			this.sidePanelBtn = new HoverButton();
			this.groupPanel3 = new System.Windows.Forms.Panel();
			this.zoomOutBtn = new HoverButton();
			this.zoomBtn = new DropDownButton(true, 0, 45);
			this.zoomTB = new System.Windows.Forms.TextBox();
			this.zoomInBtn = new HoverButton();
			this.pagesPanel.SuspendLayout();
			this.mainPanel.SuspendLayout();
			this.groupPanel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.separator1)).BeginInit();
			this.groupPanel2.SuspendLayout();
			this.scrolledPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.separator3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.separator4)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.separator2)).BeginInit();
			this.groupPanel3.SuspendLayout();
			this.SuspendLayout();
			// 
			// pagesPanel
			// 
			this.pagesPanel.Controls.Add(this.pagesTextBox);
			resources.ApplyResources(this.pagesPanel, "pagesPanel");
			this.pagesPanel.Name = "pagesPanel";
			// 
			// pagesTextBox
			// 
			this.pagesTextBox.AcceptsReturn = true;
			this.pagesTextBox.AcceptsTab = true;
			resources.ApplyResources(this.pagesTextBox, "pagesTextBox");
			this.pagesTextBox.BackColor = Color.FromArgb(241, 241, 241);
			this.pagesTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.pagesTextBox.ForeColor = System.Drawing.Color.Black;
			this.pagesTextBox.Name = "pagesTextBox";
			this.toolTip.SetToolTip(this.pagesTextBox, resources.GetString("pagesTextBox.ToolTip"));
			this.pagesTextBox.Click += new EventHandler(this.pagesTextBox_Click);
			this.pagesTextBox.KeyPress += new KeyPressEventHandler(this.pagesTextBox_KeyPress);
			// 
			// mainPanel
			// 
			this.mainPanel.BackColor = Color.FromArgb(241, 241, 241);
			resources.ApplyResources(this.mainPanel, "mainPanel");
			this.mainPanel.Controls.Add(this.groupPanel1, 0, 0);
			this.mainPanel.Controls.Add(this.groupPanel2, 1, 0);
			this.mainPanel.Controls.Add(this.groupPanel3, 3, 0);
			this.mainPanel.Name = "mainPanel";
			// 
			// groupPanel1
			// 
			this.groupPanel1.Controls.Add(this.separator1);
			this.groupPanel1.Controls.Add(this.backBtn);
			resources.ApplyResources(this.groupPanel1, "groupPanel1");
			this.groupPanel1.Name = "groupPanel1";
			// 
			// separator1
			// 
			resources.ApplyResources(this.separator1, "separator1");
			this.separator1.Name = "separator1";
			this.separator1.TabStop = false;
			// 
			// backBtn
			// 
			this.backBtn.Active = false;
			this.backBtn.ActiveColor = System.Drawing.Color.Empty;
			this.backBtn.ActiveFontColor = System.Drawing.Color.Empty;
			resources.ApplyResources(this.backBtn, "backBtn");
			this.backBtn.FlatAppearance.BorderSize = 0;
			this.backBtn.HoverColor = Color.FromArgb(216, 216, 216);
			this.backBtn.HoverFontColor = System.Drawing.Color.Empty;		
			this.backBtn.IsTextShown = false;
			this.backBtn.Name = "backBtn";
			this.backBtn.NonActiveColor = System.Drawing.Color.Empty;
			this.backBtn.NonActiveFontColor = System.Drawing.Color.Empty;
			this.toolTip.SetToolTip(this.backBtn, resources.GetString("backBtn.ToolTip"));
			this.backBtn.UseVisualStyleBackColor = false;
			this.backBtn.Click += new EventHandler(OnBackButtonClick);
			// 
			// groupPanel2
			// 
			this.groupPanel2.Controls.Add(this.scrollbar);
			this.groupPanel2.Controls.Add(this.scrolledPanel);
			resources.ApplyResources(this.groupPanel2, "groupPanel2");
			this.groupPanel2.Name = "groupPanel2";
			// 
			// scrollbar
			// 
			this.scrollbar.BackColor = Color.FromArgb(241, 241, 241);
			resources.ApplyResources(this.scrollbar, "scrollbar");
			this.scrollbar.Name = "scrollbar";
			this.scrollbar.ThumbColor = Color.FromArgb(190, 190, 190);
			this.scrollbar.ThumbHeight = 5;
			// 
			// scrolledPanel
			// 
			this.scrolledPanel.Controls.Add(this.mouseModeBtn);
			this.scrolledPanel.Controls.Add(this.viewModeDDBtn);
			this.scrolledPanel.Controls.Add(this.separator3);
			this.scrolledPanel.Controls.Add(this.cancelBtn);
			this.scrolledPanel.Controls.Add(this.refreshBtn);
			this.scrolledPanel.Controls.Add(this.backToParentBtn);
			this.scrolledPanel.Controls.Add(this.historyForwardBtn);
			this.scrolledPanel.Controls.Add(this.historyBackBtn);
			this.scrolledPanel.Controls.Add(this.lastBtn);
			this.scrolledPanel.Controls.Add(this.nextBtn);
			this.scrolledPanel.Controls.Add(this.pagesPanel);
			this.scrolledPanel.Controls.Add(this.prevBtn);
			this.scrolledPanel.Controls.Add(this.firstBtn);
			this.scrolledPanel.Controls.Add(this.separator4);
			this.scrolledPanel.Controls.Add(this.printBtn);
			this.scrolledPanel.Controls.Add(this.exportBtn);
			this.scrolledPanel.Controls.Add(this.separator2);
			this.scrolledPanel.Controls.Add(this.copyBtn);
			this.scrolledPanel.Controls.Add(this.findBtn);
			this.scrolledPanel.Controls.Add(this.sidePanelBtn);
			resources.ApplyResources(this.scrolledPanel, "scrolledPanel");
			this.scrolledPanel.Name = "scrolledPanel";
			// 
			// mouseModeBtn
			// 
			this.mouseModeBtn.Active = false;
			this.mouseModeBtn.ActiveColor = System.Drawing.Color.Empty;
			this.mouseModeBtn.ActiveFontColor = System.Drawing.Color.Empty;
			resources.ApplyResources(this.mouseModeBtn, "mouseModeBtn");
			this.mouseModeBtn.FlatAppearance.BorderSize = 0;
			this.mouseModeBtn.ForeColor = Color.Black;
			this.mouseModeBtn.HoverColor = Color.FromArgb(216, 216, 216);
			this.mouseModeBtn.HoverFontColor = System.Drawing.Color.Empty;
			this.mouseModeBtn.IsTextShown = true;
			this.mouseModeBtn.Name = "mouseModeBtn";
			this.mouseModeBtn.NonActiveColor = System.Drawing.Color.Empty;
			this.mouseModeBtn.NonActiveFontColor = System.Drawing.Color.Empty;
			this.mouseModeBtn.PopUpPanel = null;
			this.mouseModeBtn.ShowArrow = true;
			this.toolTip.SetToolTip(this.mouseModeBtn, resources.GetString("mouseModeBtn.ToolTip"));
			this.mouseModeBtn.UseVisualStyleBackColor = false;
			// 
			// viewModeDDBtn
			// 
			this.viewModeDDBtn.Active = false;
			this.viewModeDDBtn.ActiveColor = System.Drawing.Color.Empty;
			this.viewModeDDBtn.ActiveFontColor = System.Drawing.Color.Black;
			resources.ApplyResources(this.viewModeDDBtn, "viewModeDDBtn");
			this.viewModeDDBtn.FlatAppearance.BorderSize = 0;
			this.viewModeDDBtn.ForeColor = Color.Black;
			this.viewModeDDBtn.HoverColor = Color.FromArgb(216, 216, 216);
			this.viewModeDDBtn.HoverFontColor = System.Drawing.Color.Empty;
			this.viewModeDDBtn.IsTextShown = true;
			this.viewModeDDBtn.Name = "viewModeDDBtn";
			this.viewModeDDBtn.NonActiveColor = System.Drawing.Color.Empty;
			this.viewModeDDBtn.NonActiveFontColor = System.Drawing.Color.Empty;
			this.viewModeDDBtn.PopUpPanel = null;
			this.viewModeDDBtn.ShowArrow = true;
			this.toolTip.SetToolTip(this.viewModeDDBtn, resources.GetString("viewModeDDBtn.ToolTip"));
			// 
			// separator3
			// 
			resources.ApplyResources(this.separator3, "separator3");
			this.separator3.Name = "separator3";
			this.separator3.TabStop = false;
			// 
			// cancelBtn
			// 
			this.cancelBtn.Active = false;
			this.cancelBtn.ActiveColor = System.Drawing.Color.Empty;
			this.cancelBtn.ActiveFontColor = System.Drawing.Color.Empty;
			resources.ApplyResources(this.cancelBtn, "cancelBtn");
			this.cancelBtn.FlatAppearance.BorderSize = 0;
			this.cancelBtn.HoverColor = Color.FromArgb(216, 216, 216);
			this.cancelBtn.HoverFontColor = System.Drawing.Color.Empty;
			this.cancelBtn.IsTextShown = true;
			this.cancelBtn.Name = "cancelBtn";
			this.cancelBtn.NonActiveColor = System.Drawing.Color.Empty;
			this.cancelBtn.NonActiveFontColor = System.Drawing.Color.Empty;
			this.toolTip.SetToolTip(this.cancelBtn, resources.GetString("cancelBtn.ToolTip"));
			this.cancelBtn.UseVisualStyleBackColor = false;
			// 
			// refreshBtn
			// 
			this.refreshBtn.Active = false;
			this.refreshBtn.ActiveColor = System.Drawing.Color.Empty;
			this.refreshBtn.ActiveFontColor = System.Drawing.Color.Empty;
			resources.ApplyResources(this.refreshBtn, "refreshBtn");
			this.refreshBtn.FlatAppearance.BorderSize = 0;
			this.refreshBtn.HoverColor = Color.FromArgb(216, 216, 216);
			this.refreshBtn.HoverFontColor = System.Drawing.Color.Empty;
		
			this.refreshBtn.IsTextShown = true;
			this.refreshBtn.Name = "refreshBtn";
			this.refreshBtn.NonActiveColor = System.Drawing.Color.Empty;
			this.refreshBtn.NonActiveFontColor = System.Drawing.Color.Empty;
			this.toolTip.SetToolTip(this.refreshBtn, resources.GetString("refreshBtn.ToolTip"));
			this.refreshBtn.UseVisualStyleBackColor = false;
			// 
			// backToParentBtn
			// 
			this.backToParentBtn.Active = false;
			this.backToParentBtn.ActiveColor = System.Drawing.Color.Empty;
			this.backToParentBtn.ActiveFontColor = System.Drawing.Color.Empty;
			resources.ApplyResources(this.backToParentBtn, "backToParentBtn");
			this.backToParentBtn.FlatAppearance.BorderSize = 0;
			this.backToParentBtn.HoverColor = Color.FromArgb(216, 216, 216);
			this.backToParentBtn.HoverFontColor = System.Drawing.Color.Empty;
			this.backToParentBtn.IsTextShown = false;
			this.backToParentBtn.Name = "backToParentBtn";
			this.backToParentBtn.NonActiveColor = System.Drawing.Color.Empty;
			this.backToParentBtn.NonActiveFontColor = System.Drawing.Color.Empty;
			this.toolTip.SetToolTip(this.backToParentBtn, resources.GetString("backToParentBtn.ToolTip"));
			this.backToParentBtn.UseVisualStyleBackColor = false;
			// 
			// historyForwardBtn
			// 
			this.historyForwardBtn.Active = false;
			this.historyForwardBtn.ActiveColor = System.Drawing.Color.Empty;
			this.historyForwardBtn.ActiveFontColor = System.Drawing.Color.Empty;
			resources.ApplyResources(this.historyForwardBtn, "historyForwardBtn");
			this.historyForwardBtn.FlatAppearance.BorderSize = 0;
			this.historyForwardBtn.HoverColor = Color.FromArgb(216, 216, 216);
			this.historyForwardBtn.HoverFontColor = System.Drawing.Color.Empty;
			this.historyForwardBtn.IsTextShown = false;
			this.historyForwardBtn.Name = "historyForwardBtn";
			this.historyForwardBtn.NonActiveColor = System.Drawing.Color.Empty;
			this.historyForwardBtn.NonActiveFontColor = System.Drawing.Color.Empty;
			this.toolTip.SetToolTip(this.historyForwardBtn, resources.GetString("historyForwardBtn.ToolTip"));
			this.historyForwardBtn.UseVisualStyleBackColor = false;
			// 
			// historyBackBtn
			// 
			this.historyBackBtn.Active = false;
			this.historyBackBtn.ActiveColor = System.Drawing.Color.Empty;
			this.historyBackBtn.ActiveFontColor = System.Drawing.Color.Empty;
			resources.ApplyResources(this.historyBackBtn, "historyBackBtn");
			this.historyBackBtn.FlatAppearance.BorderSize = 0;
			this.historyBackBtn.HoverColor = Color.FromArgb(216, 216, 216);
			this.historyBackBtn.HoverFontColor = System.Drawing.Color.Empty;
			this.historyBackBtn.IsTextShown = false;
			this.historyBackBtn.Name = "historyBackBtn";
			this.historyBackBtn.NonActiveColor = System.Drawing.Color.Empty;
			this.historyBackBtn.NonActiveFontColor = System.Drawing.Color.Empty;
			this.toolTip.SetToolTip(this.historyBackBtn, resources.GetString("historyBackBtn.ToolTip"));
			this.historyBackBtn.UseVisualStyleBackColor = false;
			// 
			// lastBtn
			// 
			this.lastBtn.Active = false;
			this.lastBtn.ActiveColor = System.Drawing.Color.Empty;
			this.lastBtn.ActiveFontColor = System.Drawing.Color.Empty;
			resources.ApplyResources(this.lastBtn, "lastBtn");
			this.lastBtn.FlatAppearance.BorderSize = 0;
			this.lastBtn.HoverColor = Color.FromArgb(216, 216, 216);
			this.lastBtn.HoverFontColor = System.Drawing.Color.Empty;
			this.lastBtn.IsTextShown = false;
			this.lastBtn.Name = "lastBtn";
			this.lastBtn.NonActiveColor = System.Drawing.Color.Empty;
			this.lastBtn.NonActiveFontColor = System.Drawing.Color.Empty;
			this.toolTip.SetToolTip(this.lastBtn, resources.GetString("lastBtn.ToolTip"));
			this.lastBtn.UseVisualStyleBackColor = false;
			// 
			// nextBtn
			// 
			this.nextBtn.Active = false;
			this.nextBtn.ActiveColor = System.Drawing.Color.Empty;
			this.nextBtn.ActiveFontColor = System.Drawing.Color.Empty;
			resources.ApplyResources(this.nextBtn, "nextBtn");
			this.nextBtn.FlatAppearance.BorderSize = 0;
			this.nextBtn.HoverColor = Color.FromArgb(216, 216, 216);
			this.nextBtn.HoverFontColor = System.Drawing.Color.Empty;
			this.nextBtn.IsTextShown = false;
			this.nextBtn.Name = "nextBtn";
			this.nextBtn.NonActiveColor = System.Drawing.Color.Empty;
			this.nextBtn.NonActiveFontColor = System.Drawing.Color.Empty;
			this.toolTip.SetToolTip(this.nextBtn, resources.GetString("nextBtn.ToolTip"));
			this.nextBtn.UseVisualStyleBackColor = false;
			// 
			// prevBtn
			// 
			this.prevBtn.Active = false;
			this.prevBtn.ActiveColor = System.Drawing.Color.Empty;
			this.prevBtn.ActiveFontColor = System.Drawing.Color.Empty;
			resources.ApplyResources(this.prevBtn, "prevBtn");
			this.prevBtn.FlatAppearance.BorderSize = 0;
			this.prevBtn.HoverColor = Color.FromArgb(216, 216, 216);
			this.prevBtn.HoverFontColor = System.Drawing.Color.Empty;
			this.prevBtn.IsTextShown = false;
			this.prevBtn.Name = "prevBtn";
			this.prevBtn.NonActiveColor = System.Drawing.Color.Empty;
			this.prevBtn.NonActiveFontColor = System.Drawing.Color.Empty;
			this.toolTip.SetToolTip(this.prevBtn, resources.GetString("prevBtn.ToolTip"));
			this.prevBtn.UseVisualStyleBackColor = false;
			// 
			// firstBtn
			// 
			this.firstBtn.Active = false;
			this.firstBtn.ActiveColor = System.Drawing.Color.Empty;
			this.firstBtn.ActiveFontColor = System.Drawing.Color.Empty;
			resources.ApplyResources(this.firstBtn, "firstBtn");
			this.firstBtn.FlatAppearance.BorderSize = 0;
			this.firstBtn.ForeColor = Color.WhiteSmoke;
			this.firstBtn.HoverColor = Color.FromArgb(216, 216, 216);
			this.firstBtn.HoverFontColor = System.Drawing.Color.Empty;
			this.firstBtn.IsTextShown = false;
			this.firstBtn.Name = "firstBtn";
			this.firstBtn.NonActiveColor = System.Drawing.Color.Empty;
			this.firstBtn.NonActiveFontColor = System.Drawing.Color.Empty;
			this.toolTip.SetToolTip(this.firstBtn, resources.GetString("firstBtn.ToolTip"));
			this.firstBtn.UseVisualStyleBackColor = false;
			// 
			// separator4
			// 
			resources.ApplyResources(this.separator4, "separator4");
			this.separator4.Name = "separator4";
			this.separator4.TabStop = false;
			// 
			// printBtn
			// 
			this.printBtn.Active = false;
			this.printBtn.ActiveColor = System.Drawing.Color.Empty;
			this.printBtn.ActiveFontColor = System.Drawing.Color.Empty;
			resources.ApplyResources(this.printBtn, "printBtn");
			this.printBtn.FlatAppearance.BorderSize = 0;
			this.printBtn.HoverColor = Color.FromArgb(216, 216, 216);
			this.printBtn.HoverFontColor = System.Drawing.Color.Empty;
			this.printBtn.IsTextShown = false;
			this.printBtn.Name = "printBtn";
			this.printBtn.NonActiveColor = System.Drawing.Color.Empty;
			this.printBtn.NonActiveFontColor = System.Drawing.Color.Empty;
			this.toolTip.SetToolTip(this.printBtn, resources.GetString("printBtn.ToolTip"));
			this.printBtn.UseVisualStyleBackColor = false;
			// 
			// exportBtn
			// 
			this.exportBtn.Active = false;
			this.exportBtn.ActiveColor = System.Drawing.Color.Empty;
			this.exportBtn.ActiveFontColor = System.Drawing.Color.Empty;
			resources.ApplyResources(this.exportBtn, "exportBtn");
			this.exportBtn.FlatAppearance.BorderSize = 0;
			this.exportBtn.HoverColor = Color.FromArgb(216, 216, 216);
			this.exportBtn.HoverFontColor = System.Drawing.Color.Empty;
			this.exportBtn.IsTextShown = false;
			this.exportBtn.Name = "exportBtn";
			this.exportBtn.NonActiveColor = System.Drawing.Color.Empty;
			this.exportBtn.NonActiveFontColor = System.Drawing.Color.Empty;
			this.toolTip.SetToolTip(this.exportBtn, resources.GetString("exportBtn.ToolTip"));
			this.exportBtn.UseVisualStyleBackColor = false;
			this.exportBtn.Click += new EventHandler(this.exportBtn_Click);
			// 
			// separator2
			// 
			resources.ApplyResources(this.separator2, "separator2");
			this.separator2.Name = "separator2";
			this.separator2.TabStop = false;
			// 
			// copyBtn
			// 
			this.copyBtn.Active = false;
			this.copyBtn.ActiveColor = System.Drawing.Color.Empty;
			this.copyBtn.ActiveFontColor = System.Drawing.Color.Empty;
			resources.ApplyResources(this.copyBtn, "copyBtn");
			this.copyBtn.FlatAppearance.BorderSize = 0;
			this.copyBtn.HoverColor = Color.FromArgb(216, 216, 216);
			this.copyBtn.HoverFontColor = System.Drawing.Color.Empty;
			this.copyBtn.IsTextShown = false;
			this.copyBtn.Name = "copyBtn";
			this.copyBtn.NonActiveColor = System.Drawing.Color.Empty;
			this.copyBtn.NonActiveFontColor = System.Drawing.Color.Empty;
			this.toolTip.SetToolTip(this.copyBtn, resources.GetString("copyBtn.ToolTip"));
			this.copyBtn.UseVisualStyleBackColor = false;
			// 
			// findBtn
			// 
			this.findBtn.Active = false;
			this.findBtn.ActiveColor = System.Drawing.Color.Empty;
			this.findBtn.ActiveFontColor = System.Drawing.Color.Empty;
			resources.ApplyResources(this.findBtn, "findBtn");
			this.findBtn.FlatAppearance.BorderSize = 0;
			this.findBtn.HoverColor = Color.FromArgb(216, 216, 216);
			this.findBtn.HoverFontColor = System.Drawing.Color.Empty;
			this.findBtn.IsTextShown = false;
			this.findBtn.Name = "findBtn";
			this.findBtn.NonActiveColor = System.Drawing.Color.Empty;
			this.findBtn.NonActiveFontColor = System.Drawing.Color.Empty;
			this.toolTip.SetToolTip(this.findBtn, resources.GetString("findBtn.ToolTip"));
			this.findBtn.UseVisualStyleBackColor = false;
			// 
			// sidePanelBtn
			// 
			this.sidePanelBtn.Active = false;
			this.sidePanelBtn.ActiveColor = Color.FromArgb(224, 224, 224);
			this.sidePanelBtn.ActiveFontColor = System.Drawing.Color.Empty;
			resources.ApplyResources(this.sidePanelBtn, "sidePanelBtn");
			this.sidePanelBtn.FlatAppearance.BorderSize = 0;
			this.sidePanelBtn.HoverColor = Color.FromArgb(216, 216, 216);
			this.sidePanelBtn.HoverFontColor = System.Drawing.Color.Empty;
			this.sidePanelBtn.IsTextShown = false;
			this.sidePanelBtn.Name = "sidePanelBtn";
			this.sidePanelBtn.NonActiveColor = Color.FromArgb(241, 241, 241);
			this.sidePanelBtn.NonActiveFontColor = System.Drawing.Color.Empty;
			this.toolTip.SetToolTip(this.sidePanelBtn, resources.GetString("sidePanelBtn.ToolTip"));
			this.sidePanelBtn.UseVisualStyleBackColor = false;
			this.sidePanelBtn.Click += new EventHandler(this.sidePanelBtn_Click);
			// 
			// groupPanel3
			// 
			this.groupPanel3.Controls.Add(this.zoomOutBtn);
			this.groupPanel3.Controls.Add(this.zoomBtn);
			this.groupPanel3.Controls.Add(this.zoomTB);
			this.groupPanel3.Controls.Add(this.zoomInBtn);
			resources.ApplyResources(this.groupPanel3, "groupPanel3");
			this.groupPanel3.Name = "groupPanel3";
			// 
			// zoomOutBtn
			// 
			this.zoomOutBtn.Active = false;
			this.zoomOutBtn.ActiveColor = System.Drawing.Color.Empty;
			this.zoomOutBtn.ActiveFontColor = System.Drawing.Color.Black;
			resources.ApplyResources(this.zoomOutBtn, "zoomOutBtn");
			this.zoomOutBtn.FlatAppearance.BorderSize = 0;
			this.zoomOutBtn.ForeColor = Color.Black;
			this.zoomOutBtn.HoverColor = Color.FromArgb(216, 216, 216);
			this.zoomOutBtn.HoverFontColor = System.Drawing.Color.Empty;
			this.zoomOutBtn.IsTextShown = false;
			this.zoomOutBtn.Name = "zoomOutBtn";
			this.zoomOutBtn.NonActiveColor = System.Drawing.Color.Empty;
			this.zoomOutBtn.NonActiveFontColor = System.Drawing.Color.Black;
			this.toolTip.SetToolTip(this.zoomOutBtn, resources.GetString("zoomOutBtn.ToolTip"));
			this.zoomOutBtn.UseVisualStyleBackColor = false;
			this.zoomOutBtn.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
			// 
			// zoomBtn
			// 
			this.zoomBtn.Active = false;
			this.zoomBtn.ActiveColor = System.Drawing.Color.Empty;
			this.zoomBtn.ActiveFontColor = System.Drawing.Color.FromArgb(26, 113, 200);
			resources.ApplyResources(this.zoomBtn, "zoomBtn");
			this.zoomBtn.FlatAppearance.BorderSize = 0;
			this.zoomBtn.ForeColor = System.Drawing.Color.FromArgb(26, 113, 200);
			this.zoomBtn.HoverColor = Color.FromArgb(216, 216, 216);
			this.zoomBtn.HoverFontColor = System.Drawing.Color.Empty;
			this.zoomBtn.IsTextShown = true;
			this.zoomBtn.Name = "zoomBtn";
			this.zoomBtn.NonActiveColor = System.Drawing.Color.Empty;
			this.zoomBtn.NonActiveFontColor = System.Drawing.Color.FromArgb(26, 113, 200);
			this.toolTip.SetToolTip(this.zoomBtn, resources.GetString("zoomBtn.ToolTip"));
			this.zoomBtn.UseVisualStyleBackColor = false;
			this.zoomBtn.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
			// 
			// zoomInBtn
			// 
			this.zoomInBtn.Active = false;
			this.zoomInBtn.ActiveColor = System.Drawing.Color.Empty;
			this.zoomInBtn.ActiveFontColor = Color.Black;
			resources.ApplyResources(this.zoomInBtn, "zoomInBtn");
			this.zoomInBtn.FlatAppearance.BorderSize = 0;
			this.zoomInBtn.ForeColor = Color.Black;
			this.zoomInBtn.HoverColor = Color.FromArgb(216, 216, 216);
			this.zoomInBtn.HoverFontColor = System.Drawing.Color.Empty;
			this.zoomInBtn.IsTextShown = false;
			this.zoomInBtn.Name = "zoomInBtn";
			this.zoomInBtn.NonActiveColor = System.Drawing.Color.Empty;
			this.zoomInBtn.NonActiveFontColor = Color.Black;
			this.toolTip.SetToolTip(this.zoomInBtn, resources.GetString("zoomInBtn.ToolTip"));
			this.zoomInBtn.UseVisualStyleBackColor = false;
			this.zoomInBtn.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
			this.zoomBtn.blockClick = true;
			// 
			// zoomTB
			// 
			this.zoomTB.BackColor = System.Drawing.Color.White;
			this.zoomTB.BorderStyle = System.Windows.Forms.BorderStyle.None;
			resources.ApplyResources(this.zoomTB, "zoomTB");
			this.zoomTB.ForeColor = Color.Black;
			this.zoomTB.Name = "zoomTB";
			this.zoomTB.Location = new System.Drawing.Point(45, 13);
			this.zoomTB.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
			this.zoomTB.Size = new System.Drawing.Size(45, 40);
			this.zoomTB.Text = "100%";
			this.zoomTB.Font = new Font("Segoe UI", 9);
			this.zoomTB.Visible = false;
			// 
			// this
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = Color.FromArgb(241, 241, 241);
			this.Controls.Add(this.mainPanel);
			this.Name = "FlatToolStripContainer";
			this.pagesPanel.ResumeLayout(false);
			this.pagesPanel.PerformLayout();
			this.mainPanel.ResumeLayout(false);
			this.groupPanel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.separator1)).EndInit();
			this.groupPanel2.ResumeLayout(false);
			this.scrolledPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.separator3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.separator4)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.separator2)).EndInit();
			this.groupPanel3.ResumeLayout(false);
			this.ResumeLayout(false);
        }

        #endregion

		#region C,D - CONTROLS

	
		private TextBox pagesTextBox;
		private System.Windows.Forms.ToolTip toolTip;
		
		private HoverButton backBtn;
		private HoverButton backToParentBtn;
		private HoverButton historyForwardBtn;
		private HoverButton historyBackBtn;
		private HoverButton exportBtn;
		private HoverButton refreshBtn;
		private HoverButton cancelBtn;
		private HoverButton printBtn;
		private HoverButton lastBtn;
		private HoverButton nextBtn;
		private HoverButton firstBtn;
		private HoverButton prevBtn;
		private HoverButton findBtn;
		private HoverButton copyBtn;
		private HoverButton zoomInBtn;
		private HoverButton zoomOutBtn;
		
	
		private HoverButton sidePanelBtn;
		private System.Windows.Forms.PictureBox separator1;
		private System.Windows.Forms.PictureBox separator2;
		private System.Windows.Forms.PictureBox separator3;
		private System.Windows.Forms.PictureBox separator4;
		private System.Windows.Forms.Panel pagesPanel;
		
		
		
		
		private System.Windows.Forms.Panel groupPanel1;
		private System.Windows.Forms.Panel groupPanel2;
		private System.Windows.Forms.Panel groupPanel3;
		
		/// <summary>
		/// Holds the page, history, print, export and view-mode controls, and is scrolled by
		/// scrollbar.
		/// </summary>
		private System.Windows.Forms.Panel scrolledPanel;
		
		
		private System.Windows.Forms.TableLayoutPanel mainPanel;
		
		private HorizontalScrollbar scrollbar;
		private DropDownButton zoomBtn;
		/// <summary>
		/// Shown in place of zoomBtn only while the user is typing a zoom value.
		/// </summary>
		private System.Windows.Forms.TextBox zoomTB;
		private DropDownButton mouseModeBtn;
		private DropDownButton viewModeDDBtn;
        #endregion

		#endregion
	}
}
