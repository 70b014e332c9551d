/*
 * Keeps a tab strip in step with the pages of a fixed-page report and turns tab clicks,
 * right-clicks and drag-reordering into designer commands, which ExecuteCommand runs against the
 * report's fixed page. There is one tab per page and, while the AddPage action is allowed, one
 * extra placeholder tab at the end for adding a page. The mouse and drag handlers share the drag
 * fields: a drag starts in OnMouseMove, DragOver moves the tabs around on screen, and only
 * OnDragDrop sends the move command to the model. When an undo finishes, the tab count is matched
 * back to the page count. Dispose removes every event subscription made in the constructor.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
	using GrapeCity.QuaveRen.Design.Controls;
	using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;
	using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
	using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
	using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
	using GrapeCity.QuaveRen.PageReportModel;
	using GrapeCity.QuaveRen.Viewer.Win.Theming;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel.Design;
	using System.Diagnostics;
	using System.Drawing;
	using System.Linq;
	using System.Windows.Forms;
	using DesignerActionService = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionService;

	internal class FplTabController : IDisposable, IFplTabPagesService, IColorableControl
	{
		/// <summary>
		/// Command group shared by every CommandID that ExecuteCommand builds; the three ids below
		/// are looked up inside this group.
		/// </summary>
		private static readonly Guid CommandGuid = new Guid("5A7F6AA2-6474-4897-AB24-DEAA14C3926F");
		private const int AddFixedPageCommandId = 367;
		private const int SelectFixedPageCommandId = 370;
		private const int MoveFixedPageCommandId = 372;

		private CustomTabControl _customTabControl;
		private readonly Designer _designerControl;
		private BehaviorService _behaviorService;
		private UndoService _undoService;
		private ReportDefinitionDesigner _reportDefinitionDesigner;

		#region Drag and Drop fields
		/// <summary>
		/// True from the start of a drag in OnMouseMove until a drop or Esc. While it is set,
		/// OnSelectedIndexChanged sends no select command and UpdateTabNames does not rename, so
		/// tabs keep their old names while they are reordered.
		/// </summary>
		private bool IsDragEnabled { get; set; }

		/// <summary>
		/// Index the dragged tab had when the drag began. OnDragDrop compares it with the final
		/// index, and a cancelled drag selects this index again.
		/// </summary>
		private int ItemDragIndex { get; set; }

		/// <summary>
		/// Threshold area centred on the mouse-down point; a drag starts only after the pointer
		/// leaves it. Rectangle.Empty means no drag may start.
		/// </summary>
		private Rectangle _dragBoxFromMouseDown;

		/// <summary>
		/// Last effect recorded by OnGiveFeedback. It is forced to None while the placeholder tab
		/// is selected, and on drop a None effect puts the selection back to ItemDragIndex.
		/// </summary>
		private DragDropEffects CurrentEffect { get; set; }

		/// <summary>
		/// Set when Esc cancels a drag so the selection change that follows sends no command.
		/// OnMouseUp clears it.
		/// </summary>
		private bool _escapePressed;

		/// <summary>
		/// Whether the last tab is the add-page placeholder. NewPageTabIndex, IsNewPage and
		/// UpdateTabNames all read it.
		/// </summary>
		private bool _newPageTabIsVisible;

		private bool RearrangePagesAllowed =>
			(_designerControl.PageReportDesignerActions & PageReportDesignerActions.RearrangePage) != 0;

		private bool NewPageTabAccessible =>
			(_designerControl.PageReportDesignerActions & PageReportDesignerActions.AddPage) != 0;
		#endregion

		/// <summary>
		/// The placeholder is added before the events are hooked, so ControlAddedHandler does not
		/// fire for it; AddNewPageTab renames the tabs itself.
		/// </summary>
		public FplTabController(CustomTabControl customTabControl, BehaviorService behaviorService, UndoService undoService, ReportDefinitionDesigner reportDefinitionDesigner, Designer designerControl)
		{
			_customTabControl = customTabControl;
			_designerControl = designerControl;
			_behaviorService = behaviorService;
			_undoService = undoService;
			_reportDefinitionDesigner = reportDefinitionDesigner;
			if (NewPageTabAccessible)
			{
				AddNewPageTab();
			}

			SubscribeToEvents();
		}

		/// <summary>
		/// Supplies no colorable elements of its own; theming reaches only the tab control, through
		/// GetChildControls.
		/// </summary>
		public IEnumerable<ColorableElement> GetElements()
		{
			return Enumerable.Empty<ColorableElement>();
		}

		public IEnumerable<IColorableControl> GetChildControls()
		{
			return new[] {_customTabControl};
		}

		public Action<IColorableControl> ReApplyColors { get; set; }

		#region Subscribe/Unsubscribe on events

		private void SubscribeToEvents()
		{
			if (_undoService != null)
			{
				_undoService.Undone += UndoService_Undone;
			}
			if (_designerControl != null)
			{
				_designerControl.PageReportDesignerAllowedActionsChanged += OnPageReportDesignerAllowedActionsChanged;
			}

			// Without a tab control only the undo and allowed-actions events are hooked.
			if (_customTabControl == null)
				return;
			// Drag and Drop events
			_customTabControl.ControlAdded += ControlAddedHandler;
			_customTabControl.ControlRemoved += ControlRemovedHandler;
			_customTabControl.SelectedIndexChanged += OnSelectedIndexChanged;
			_customTabControl.QueryContinueDrag += OnQueryContinueDrag;
			_customTabControl.DragEnter += OnDragEnter;
			_customTabControl.DragDrop += OnDragDrop;
			_customTabControl.DragOver += OnDragOver;

			// Mouse events
			_customTabControl.MouseClick += OnMouseClick;
			_customTabControl.MouseUp += OnMouseUp;
			_customTabControl.MouseDown += OnMouseDown;
			_customTabControl.MouseMove += OnMouseMove;

			_customTabControl.GiveFeedback += OnGiveFeedback;
		}

		private void UnSubscribeFromEvents()
		{
			if (_undoService != null)
			{
				_undoService.Undone -= UndoService_Undone;
			}
			if (_designerControl != null)
			{
				_designerControl.PageReportDesignerAllowedActionsChanged -= OnPageReportDesignerAllowedActionsChanged;
			}

			if (_customTabControl == null)
				return;
			// Drag and Drop events
			_customTabControl.ControlAdded -= ControlAddedHandler;
			_customTabControl.ControlRemoved -= ControlRemovedHandler;
			_customTabControl.SelectedIndexChanged -= OnSelectedIndexChanged;
			_customTabControl.QueryContinueDrag -= OnQueryContinueDrag;
			_customTabControl.DragEnter -= OnDragEnter;
			_customTabControl.DragDrop -= OnDragDrop;
			_customTabControl.DragOver -= OnDragOver;

			// Mouse events
			_customTabControl.MouseClick -= OnMouseClick;
			_customTabControl.MouseUp -= OnMouseUp;
			_customTabControl.MouseDown -= OnMouseDown;
			_customTabControl.MouseMove -= OnMouseMove;

			_customTabControl.GiveFeedback -= OnGiveFeedback;
		}
		#endregion

		#region Handling Page Report Designer Actions
		/// <summary>
		/// Does nothing if the placeholder is already shown, so repeated allowed-actions changes
		/// never add a second one.
		/// </summary>
		private void AddNewPageTab()
		{
			if (!_newPageTabIsVisible)
			{
				_customTabControl.TabPages.Add(new TabPage());
				_newPageTabIsVisible = true;
				UpdateTabNames();
			}
		}

		private void RemoveNewPageTab()
		{
			if (_newPageTabIsVisible)
			{
				// The removal must happen before the flag is cleared, because NewPageTabIndex
				// returns -1 once the flag is false.
				_customTabControl.TabPages.RemoveAt(NewPageTabIndex);
				_newPageTabIsVisible = false;
				UpdateTabNames();
			}
		}

		private bool IsNewPage(TabPage tabPage)
		{
			if (!_newPageTabIsVisible)
			{
				return false;
			}

			return _customTabControl.TabPages.Count > 0 && tabPage == _customTabControl.TabPages[_customTabControl.TabPages.Count - 1];
		}

		/// <summary>
		/// Returns -1 when the placeholder is hidden; otherwise the last index. Example: 3 pages
		/// plus the placeholder gives TabCount 4, so this returns 3.
		/// </summary>
		internal int NewPageTabIndex
		{
			get
			{
				if (!_newPageTabIsVisible)
				{
					return -1;
				}

				return _customTabControl.TabCount - 1;
			}
		}
		#endregion

		/// <summary>
		/// Compares tab references and returns -1 for a tab that is not in the control.
		/// </summary>
		private int FindIndex(TabPage page)
		{
			for (var i = 0; i < _customTabControl.TabPages.Count; i++)
			{
				if (_customTabControl.TabPages[i] == page)
				{
					return i;
				}
			}

			return -1;
		}

		private TabPage GetTabPageByLocation(Point pt)
		{
			var index = GetTabIndexByLocation(pt);

			if (index >= 0 && index < _customTabControl.TabPages.Count)
			{
				return _customTabControl.TabPages[index];
			}

			return null;
		}

		/// <summary>
		/// Expects client coordinates of the tab control and returns the first tab whose header
		/// rectangle contains the point, or -1.
		/// </summary>
		private int GetTabIndexByLocation(Point pt)
		{
			for (var i = 0; i < _customTabControl.TabPages.Count; i++)
			{
				if (_customTabControl.GetTabRect(i).Contains(pt))
				{
					return i;
				}
			}

			return -1;
		}

		#region "Drag and Drop" event handlers
		private void OnDragEnter(object sender, DragEventArgs e)
		{
			// Drag event coordinates are screen coordinates, so they are converted before the hit
			// test.
			var pt = _customTabControl.PointToClient(new Point { X = e.X, Y = e.Y });
			var tabPage = GetTabPageByLocation(pt);
			// The effect is set to None over empty space, over the placeholder, or when
			// rearranging is not allowed; otherwise it is left unchanged.
			if (tabPage == null || !RearrangePagesAllowed || IsNewPage(tabPage))
			{
				e.Effect = DragDropEffects.None;
			}
		}

		private void OnPageReportDesignerAllowedActionsChanged(object sender, EventArgs eventArgs)
		{
			if (NewPageTabAccessible)
			{
				AddNewPageTab();
			}
			else
			{
				RemoveNewPageTab();
			}

		}

		protected void OnGiveFeedback(object sender, GiveFeedbackEventArgs gfbevent)
		{
			// Clearing the threshold box means no second drag can begin until the next MouseDown.
			CurrentEffect = SelectedTabIndex == NewPageTabIndex ? DragDropEffects.None : gfbevent.Effect;
			_dragBoxFromMouseDown = Rectangle.Empty;
		}

		protected void OnSelectedIndexChanged(object sender, System.EventArgs e)
		{
			// During a drag, DragOver clears and refills the tabs, which changes the selection;
			// that change, and the one caused by an Esc cancel, must not become select commands.
			if (IsDragEnabled || _escapePressed)
				return;
			SelectedTabIndexChanging?.Invoke(this, EventArgs.Empty);
			try
			{
				ExecuteCommand(SelectFixedPageCommandId, new object[] { _customTabControl.SelectedIndex, true });
			}
			finally
			{
				// Raised in finally, so listeners always get a Changed after every Changing, even
				// if the command throws.
				SelectedTabIndexChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		protected void OnMouseUp(object sender, MouseEventArgs e)
		{
			// A released button ends both any pending drag threshold and the Esc suppression
			// window.
			_dragBoxFromMouseDown = Rectangle.Empty;
			_escapePressed = false;
		}

		protected void OnMouseDown(object sender, MouseEventArgs e)
		{
			var page = GetTabPageByLocation(new Point { X = e.X, Y = e.Y });
			if (page != null && RearrangePagesAllowed && !IsNewPage(page))
			{
				var dragSize = SystemInformation.DragSize;
				// Mouse event coordinates are already client coordinates. Example: with a 4x4 drag
				// size and a press at (100,10), the box is (98,8,4,4).
				_dragBoxFromMouseDown = new Rectangle(new Point(e.X - (dragSize.Width / 2), e.Y - (dragSize.Height / 2)), dragSize);
			}
			else
			{
				_dragBoxFromMouseDown = Rectangle.Empty;
			}

			switch (e.Button)
			{
				case MouseButtons.Right:
					// Right-clicking a page tab that is already selected raises no
					// SelectedIndexChanged, so the select command is sent directly. Any other page
					// tab is selected, and OnSelectedIndexChanged then sends the command. The
					// placeholder is skipped.
					var ind = _customTabControl.ActiveIndex;
					if (ind != NewPageTabIndex)
					{
						if (_customTabControl.SelectedIndex == ind)
						{
							ExecuteCommand(SelectFixedPageCommandId, new object[] { _customTabControl.SelectedIndex, true });
						}
						else
						{
							_customTabControl.SelectedIndex = ind;
						}
					}

					break;
			}
		}

		protected void OnMouseClick(object sender, MouseEventArgs e)
		{
			var index = _customTabControl.ActiveIndex;
			if (index < 0)
				return;
			// A left click on the placeholder asks the model to add a page. Other clicks on it do
			// nothing.
			if (NewPageTabIndex == index)
			{
				if (e.Button == MouseButtons.Left)
					AddNewTabPage();
				return;
			}
			if (e.Button != MouseButtons.Right)
				return;
			// Right-clicking a page tab selects it and repaints it before the fixed page's context
			// menu opens at the click's screen position.
			_customTabControl.SelectedIndex = index;
			_customTabControl.Update();
			var fixedPage = Utils.GetFixedPageDefinition(_reportDefinitionDesigner.PageReport.Report);
			_behaviorService.CoreUIService.ShowContextMenu(fixedPage, CommandConstants.FixedPageUIContext, _customTabControl.PointToScreen(e.Location));
		}

		protected void OnMouseMove(object sender, MouseEventArgs e)
		{
			// A drag starts only while the left button is held, after a press on a draggable tab
			// and once the pointer leaves the threshold box. DoDragDrop does not return until the
			// drag ends, so the drag handlers run inside this call.
			if (((e.Button & MouseButtons.Left) == MouseButtons.Left) && (_dragBoxFromMouseDown != Rectangle.Empty) &&
				(!_dragBoxFromMouseDown.Contains(e.X, e.Y)))
			{
				var page = GetTabPageByLocation(new Point { X = e.X, Y = e.Y });
				if (page != null && RearrangePagesAllowed && !IsNewPage(page))
				{
					ItemDragIndex = FindIndex(page);
					IsDragEnabled = true;
					_customTabControl.DoDragDrop(page, DragDropEffects.All);
				}
			}
		}

		protected void OnDragOver(object sender, DragEventArgs drgevent)
		{
			var pt = _customTabControl.PointToClient(new Point { X = drgevent.X, Y = drgevent.Y });
			var page = GetTabPageByLocation(pt);
			// Reordering stops over the placeholder as well, so the placeholder always stays last.
			if (page == null || !RearrangePagesAllowed || IsNewPage(page))
			{
				drgevent.Effect = DragDropEffects.None;
				return;
			}

			if (!drgevent.Data.GetDataPresent(typeof(TabPage)))
				return;

			drgevent.Effect = DragDropEffects.Move;
			var dragItem = (TabPage)drgevent.Data.GetData(typeof(TabPage));
			// Only tabs that belong to this control are reordered; foreign TabPage data keeps the
			// Move effect but changes nothing.
			if (!_customTabControl.TabPages.Contains(dragItem))
				return;
			var draggedItemIndex = FindIndex(dragItem);
			var dragOverIndex = FindIndex(page);
			if (draggedItemIndex == dragOverIndex)
				return;
			// Removes the dragged tab and inserts it at the hovered index. Example: [A,B,C,D] with
			// A dragged over C gives [B,C,D], then [B,C,A,D], so A sits where C was.
			var newTabPages = new List<TabPage>(_customTabControl.TabPages.Count);
			for (var i = 0; i < _customTabControl.TabPages.Count; i++)
			{
				if (i != draggedItemIndex)
					newTabPages.Add(_customTabControl.TabPages[i]);
			}

			newTabPages.Insert(dragOverIndex, dragItem);
			_customTabControl.TabPages.Clear();
			_customTabControl.TabPages.AddRange(newTabPages.ToArray());
			_customTabControl.SelectedTab = dragItem;
		}

		protected void OnDragDrop(object sender, DragEventArgs drgevent)
		{
			if (IsDragEnabled)
			{
				IsDragEnabled = false;
			}

			// DragOver has already moved the tab, so its current index is the drop position.
			var dragItem = (TabPage)drgevent.Data.GetData(typeof(TabPage));
			var dragOverIndex = FindIndex(dragItem);
			if (ItemDragIndex != dragOverIndex && dragOverIndex >= 0 &&
				dragOverIndex < _customTabControl.TabPages.Count)
			{
				UpdateTabNames();
				// The model is moved from the start index to the new one, and that page is then
				// selected.
				ExecuteCommand(MoveFixedPageCommandId, new[] { ItemDragIndex, dragOverIndex });
				ExecuteCommand(SelectFixedPageCommandId, new object[] { dragOverIndex, true });
			}
			else
			{
				drgevent.Effect = DragDropEffects.None;
			}
		}

		private void OnQueryContinueDrag(object sender, QueryContinueDragEventArgs qcdevent)
		{
			// Esc stops the drag, restores the names and selects the original index.
			// _escapePressed stops that selection from becoming a command.
			if (qcdevent.EscapePressed)
			{
				IsDragEnabled = false;
				UpdateTabNames();
				_customTabControl.SelectedIndex = ItemDragIndex;
				_escapePressed = true;
				return;
			}

			// While the placeholder is selected, the drag is cancelled.
			if (SelectedTabIndex == NewPageTabIndex)
			{
				qcdevent.Action = DragAction.Cancel;
				return;
			}

			if (qcdevent.Action == DragAction.Drop)
			{
				IsDragEnabled = false;
				UpdateTabNames();
				if (CurrentEffect == DragDropEffects.None)
				{
					_customTabControl.SelectedIndex = ItemDragIndex;
				}

			}
		}
		#endregion

		#region "Undo/Redo" event handler

		private void UndoService_Undone(object sender, EventArgs e)
		{
			var fixedPage = Utils.GetFixedPageDefinition(_reportDefinitionDesigner.PageReport.Report);
			if (fixedPage == null)
				return;

			var index = _customTabControl.SelectedIndex;
			// Page tabs are counted without the placeholder. Visible: NewPageTabIndex >= 0, so Min
			// gives 0 and 4 controls count as 3. Hidden: Min gives -1, so 3 - 1 + 1 = 3. At most
			// one tab is removed or added per undo.
			if (fixedPage.Pages.Count < _customTabControl.Controls.Count - 1 - Math.Min(NewPageTabIndex, 0))
			{
				_customTabControl.Controls.RemoveAt(0);
				// Keeps the selection within the remaining pages. Example: index 2 with 2 pages
				// left becomes 1.
				index = index >= fixedPage.Pages.Count ? fixedPage.Pages.Count - 1 : index;
			}
			else if (fixedPage.Pages.Count > _customTabControl.Controls.Count - 1 - Math.Min(NewPageTabIndex, 0))
			{
				AddNewTab();
			}
			UpdateTabNames();
			ExecuteCommand(SelectFixedPageCommandId, new[] { index });
		}

		#endregion

		private void AddNewTabPage()
		{
			ExecuteCommand(AddFixedPageCommandId, new[] { true });
		}

		private void ControlRemovedHandler(object sender, ControlEventArgs e)
		{
			UpdateTabNames();
		}

		private void ControlAddedHandler(object sender, ControlEventArgs e)
		{
			UpdateTabNames();
		}

		private void UpdateTabNames()
		{
			// Skipped during a drag, so names stay fixed until the drop or cancel calls this
			// again.
			if (_customTabControl.TabPages.Count == 0 ||
				IsDragEnabled)
				return;

			int i;
			for (i = 0; i < _customTabControl.TabPages.Count; i++)
			{
				var tabPage = _customTabControl.TabPages[i];
				if (tabPage != null)
					tabPage.Text = string.Format(Resources.CommonResources.PageNameFormat, i + 1);
			}

			if (!_newPageTabIsVisible)
				return;
			_customTabControl.TabPages[_customTabControl.TabPages.Count - 1].Text = Resources.CommonResources.NewPage;
		}

		public void Dispose()
		{
			// Unsubscribing comes first because it reads the fields that are nulled afterwards.
			UnSubscribeFromEvents();
			_undoService = null;
			_customTabControl = null;
			_behaviorService = null;
			_reportDefinitionDesigner = null;
		}

		#region Handling toolbar commands from designer

		/// <summary>
		/// Finds the command item for the fixed page through the designer action service and runs
		/// it only when it is enabled. A disabled item is skipped silently, and the output
		/// collection is discarded.
		/// </summary>
		private void ExecuteCommand(int cmdId, ICollection paramsIn)
		{
			var commandId = new CommandID(CommandGuid, cmdId);

			var serviceContainer = _reportDefinitionDesigner.DesignerHost.GetService(typeof(IServiceContainer)) as IServiceContainer;
			if (serviceContainer == null)
			{
				Trace.TraceError("serviceContainer is null");
				return;
			}

			var designerActionService = serviceContainer.GetService(typeof(DesignerActionService)) as DesignerActionService;
			var fixedPage = Utils.GetFixedPageDefinition(_reportDefinitionDesigner.PageReport.Report);

			var item = CommandProcessorService.GetCommandItemForComponent(designerActionService, fixedPage, commandId);

			if (item != null)
			{
				if (item.Enabled)
				{
					ICollection paramCollection;
					item.Execute(commandId, paramsIn, out paramCollection);
				}
			}
			else
			{
				Trace.TraceError("command is null");
			}
		}

		#endregion

		#region IFplTabPagesService

		public void AddNewTab()
		{
			// Appends a page tab; the ControlAdded subscription renames the tabs.
			_customTabControl.TabPages.Add(new TabPage { Height = 0 });
		}

		public event EventHandler SelectedTabIndexChanging;
		public event EventHandler SelectedTabIndexChanged;

		public int SelectedTabIndex
		{
			get
			{
				// The raw index, which can be the placeholder's index.
				return _customTabControl.SelectedIndex;
			}
		}
		public void SelectTab(int index)
		{
			// The upper bound uses the same count as the undo handler, so the placeholder cannot
			// be selected; out-of-range indexes are ignored.
			if (index >= 0 && index < _customTabControl.TabPages.Count - 1 - Math.Min(NewPageTabIndex, 0))
			{
				_customTabControl.SelectedIndex = index;
			}
		}
		public void RemoveTab(int index)
		{
			if (_customTabControl.Controls.Count <= 1)
				Trace.TraceError("unable to remove tab");
			// Removes by position in Controls and then renames the tabs that remain.
			_customTabControl.Controls.RemoveAt(index);
			UpdateTabNames();
		}
		#endregion IFplTabPagesService
	}
}
