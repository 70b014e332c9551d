/*
 * Maintains a tab strip of numbered report pages with an optional trailing tab for adding a page,
 * and lets the user reorder pages by dragging and open a context menu by right-clicking.
 * Mouse-down records a small drag box, mouse-move starts DoDragDrop once the pointer leaves it,
 * drag-over reorders the tab pages live, and drop or Escape ends the drag. IsDragEnabled is shared
 * across these handlers and holds back selection notifications and relabelling while pages are
 * shuffled. Derived classes receive the results through the virtual hooks, and Dispose detaches
 * every handler that SubscribeToEvents attached.
 */
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Viewer.Win.Theming;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    /// <summary>
    /// Derived controllers decide, through the abstract properties, whether pages may be reordered
    /// and whether the trailing add-page tab is shown.
    /// </summary>
    internal abstract class BaseTabController : IDisposable, ITabPagesService, IColorableControl
    {
        protected CustomTabControl _customTabControl;
        protected readonly Designer _designerControl;

        protected BehaviorService _behaviorService;
        private UndoService _undoService;
        protected ReportDefinitionDesigner _reportDefinitionDesigner;
        /// <summary>
        /// Area around the last mouse-down point that the pointer must leave before a drag starts;
        /// Rectangle.Empty means no drag is pending.
        /// </summary>
        private Rectangle _dragBoxFromMouseDown;
        /// <summary>
        /// Set when a drag is cancelled with Escape, so selection changes made during the cancel
        /// raise no notifications until the next mouse-up.
        /// </summary>
        private bool _escapePressed;


        protected abstract bool RearrangePagesAllowed { get; }
        protected abstract bool NewPageTabAccessible { get; }
        protected bool IsDragEnabled { get; set; }


        /// <summary>
        /// Index the dragged page had when the drag began, used to restore the selection or report
        /// the move.
        /// </summary>
        private int ItemDragIndex { get; set; }
        private DragDropEffects CurrentEffect { get; set; }

        protected bool _newPageTabIsVisible;

        public BaseTabController(CustomTabControl customTabControl,
                                 BehaviorService behaviorService,
                                 UndoService undoService,
                                 ReportDefinitionDesigner reportDefinitionDesigner,
                                 Designer designerControl)
        {
            _customTabControl = customTabControl;
            _designerControl = designerControl;
            _behaviorService = behaviorService;
            _undoService = undoService;
            _reportDefinitionDesigner = reportDefinitionDesigner;
            // The override is read while the base constructor runs, so it must not rely on state
            // that a derived constructor sets.
            if (NewPageTabAccessible)
                AddNewPageTab();
            SubscribeToEvents();
        }

        public IEnumerable<ColorableElement> GetElements()
        {
            yield break;
        }

        public IEnumerable<IColorableControl> GetChildControls()
        {
            // Exposes the tab control so theming can colour it; the controller has no colourable
            // elements of its own.
            return new List<CustomTabControl> { _customTabControl };
        }

        public Action<IColorableControl> ReApplyColors { get; set; }

        private void SubscribeToEvents()
        {
            if (_undoService != null)
                _undoService.Undone += UndoService_Undone;

            if (_designerControl != null)
                _designerControl.PageReportDesignerAllowedActionsChanged += OnPageReportDesignerAllowedActionsChanged;

            // The remaining handlers all belong to the tab control, so without one there is
            // nothing more to attach.
            if (_customTabControl == null)
                return;
            _customTabControl.ControlAdded += ControlAddedHandler;

            _customTabControl.SelectedIndexChanged += OnSelectedIndexChanged;
            _customTabControl.QueryContinueDrag += OnQueryContinueDrag;
            _customTabControl.DragEnter += OnDragEnter;
            _customTabControl.DragDrop += OnDragDrop;
            _customTabControl.DragOver += OnDragOver;
            _customTabControl.MouseClick += OnMouseClick;
            _customTabControl.MouseUp += OnMouseUp;
            _customTabControl.MouseDown += OnMouseDown;
            _customTabControl.MouseMove += OnMouseMove;
            _customTabControl.GiveFeedback += OnGiveFeedback;
            _customTabControl.KeyDown += OnKeyDown;
        }

        private void UnSubscribeFromEvents()
        {
            if (_undoService != null)
                _undoService.Undone -= UndoService_Undone;

            if (_designerControl != null)
                _designerControl.PageReportDesignerAllowedActionsChanged -= OnPageReportDesignerAllowedActionsChanged;

            if (_customTabControl == null)
                return;

            _customTabControl.ControlAdded -= ControlAddedHandler;
            _customTabControl.SelectedIndexChanged -= OnSelectedIndexChanged;
            _customTabControl.QueryContinueDrag -= OnQueryContinueDrag;
            _customTabControl.DragEnter -= OnDragEnter;
            _customTabControl.DragDrop -= OnDragDrop;
            _customTabControl.DragOver -= OnDragOver;
            _customTabControl.MouseClick -= OnMouseClick;
            _customTabControl.MouseUp -= OnMouseUp;
            _customTabControl.MouseDown -= OnMouseDown;
            _customTabControl.MouseMove -= OnMouseMove;
            _customTabControl.GiveFeedback -= OnGiveFeedback;
            _customTabControl.KeyDown -= OnKeyDown;
        }

        private void AddNewPageTab()
        {
            // The flag keeps a second add-page tab from being appended.
            if (!_newPageTabIsVisible)
            {
                _customTabControl.TabPages.Add(new TabPage());
                _newPageTabIsVisible = true;
                // Adding the page already raised ControlAdded and renumbered the tabs, but the
                // flag was still false then, so the new tab got a number; this call relabels it as
                // the add-page tab.
                UpdateTabNames();
            }
        }

        private void RemoveNewPageTab()
        {
            // NewPageTabIndex must be read before the flag is cleared, because it returns -1 once
            // the flag is false and RemoveAt(-1) would throw.
            if (_newPageTabIsVisible)
                _customTabControl.TabPages.RemoveAt(NewPageTabIndex);
            _newPageTabIsVisible = false;
        }

        /// <summary>
        /// The add-page tab is always the last tab while the flag is set.
        /// </summary>
        private bool IsNewPage(TabPage tabPage)
        {
            if (!_newPageTabIsVisible)
                return false;
            if (_customTabControl.TabPages.Count <= 0)
                return false;
            return (tabPage == _customTabControl.TabPages[_customTabControl.TabPages.Count - 1]);
        }

        internal int NewPageTabIndex
        {
            get
            {
                if (!_newPageTabIsVisible)
                    return -1;
                return _customTabControl.TabCount - 1;
            }
        }

        private int FindIndex(TabPage page)
        {
            for (int i = 0; i < _customTabControl.TabPages.Count; i++)
            {
                if (_customTabControl.TabPages[i] == page)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Expects client coordinates; drag events give screen coordinates and convert them first.
        /// </summary>
        private TabPage GetTabPageByLocation(Point pt)
        {
            int tabIndex = GetTabIndexByLocation(pt);
            if (tabIndex >= 0 && tabIndex < _customTabControl.TabPages.Count)
                return _customTabControl.TabPages[tabIndex];
            return null;
        }

        /// <summary>
        /// Hit-tests each tab's header rectangle and returns the first one that contains the point,
        /// or -1.
        /// </summary>
        private int GetTabIndexByLocation(Point pt)
        {
            for (int i = 0; i < _customTabControl.TabPages.Count; i++)
            {
                Rectangle recTab = _customTabControl.GetTabRect(i);
                if (recTab.Contains(pt))
                    return i;
            }
            return -1;
        }

        private void OnDragEnter(object sender, DragEventArgs e)
        {
            Point pt = _customTabControl.PointToClient(new Point(e.X, e.Y));
            TabPage pg = GetTabPageByLocation(pt);
            // Refuses the drag when the pointer is not over a movable tab; otherwise the effect
            // offered by the system stays as it is.
            if (pg == null || !RearrangePagesAllowed || IsNewPage(pg))
                e.Effect = DragDropEffects.None;
        }

        private void OnPageReportDesignerAllowedActionsChanged(object sender, EventArgs eventArgs)
        {
            // Keeps the add-page tab in step with what the designer currently allows.
            if (NewPageTabAccessible)
                AddNewPageTab();
            else
                RemoveNewPageTab();
        }

        protected void OnGiveFeedback(object sender, GiveFeedbackEventArgs gfbevent)
        {
            // Records None while the add-page tab is selected so OnQueryContinueDrag snaps the
            // selection back; clearing the drag box means a new drag needs a fresh mouse-down.
            CurrentEffect = SelectedTabIndex == NewPageTabIndex ? DragDropEffects.None : gfbevent.Effect;
            _dragBoxFromMouseDown = Rectangle.Empty;
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Left:
                case Keys.Right:
                    // Arrow keys cannot move between tabs, so selection changes only by mouse or
                    // code.
                    e.SuppressKeyPress = true;
                    break;
            }
        }

        protected void OnSelectedIndexChanged(object sender, EventArgs e)
        {
            // Selection changes caused by live reordering during a drag or by an Escape cancel are
            // not reported.
            if (IsDragEnabled || _escapePressed)
                return;
            var handler = SelectedTabIndexChanging;
            handler?.Invoke(this, EventArgs.Empty);
            // SelectedTabIndexChanged is raised even when the hook throws, so listeners of the
            // Changing event always get its pair.
            try
            {
                SelectedIndexChanged(_customTabControl.SelectedIndex);
            }
            finally
            {
                var handler2 = SelectedTabIndexChanged;
                handler2?.Invoke(this, EventArgs.Empty);
            }
        }

        protected void OnMouseUp(object sender, MouseEventArgs e)
        {
            _dragBoxFromMouseDown = Rectangle.Empty;
            _escapePressed = false;
        }

        protected void OnMouseDown(object sender, MouseEventArgs e)
        {
            TabPage selectedTab = GetTabPageByLocation(new Point(e.X, e.Y));
            if (selectedTab != null)
            {
                bool rearrange = RearrangePagesAllowed;
                if (rearrange && !IsNewPage(selectedTab))
                {
                    Size dragSize = SystemInformation.DragSize;

                    // Centres a box of the system drag size on the press point; with a 4x4 drag
                    // size and a press at (100, 20) the box is (98, 18, 4, 4).
                    _dragBoxFromMouseDown = new Rectangle(new Point((e.X - (dragSize.Width / 2)), (e.Y - (dragSize.Height / 2))), dragSize);
                }
                else
                {
                    _dragBoxFromMouseDown = Rectangle.Empty;
                }
            }
            else
            {
                _dragBoxFromMouseDown = Rectangle.Empty;
            }

            // Right-clicking re-announces the tab; setting SelectedIndex to its current value
            // raises no event, so an already selected tab calls the hook directly.
            if (e.Button == MouseButtons.Right)
            {
                int old = _customTabControl.ActiveIndex;
                // When the add-page tab is hidden NewPageTabIndex is -1, so an ActiveIndex of -1
                // also returns here.
                if (old == NewPageTabIndex)
                    return;
                if (_customTabControl.SelectedIndex == old)
                    SelectedIndexChanged(_customTabControl.SelectedIndex);
                else
                    _customTabControl.SelectedIndex = old;
            }
        }

        protected void OnMouseClick(object sender, MouseEventArgs e)
        {
            // Raised for every click, before any checks on which tab was hit.
            TabClicked?.Invoke(this, EventArgs.Empty);
            int active = _customTabControl.ActiveIndex;
            if (active < 0)
                return;
            int newPageIndex = NewPageTabIndex;
            if (newPageIndex == active)
            {
                // A left click on the add-page tab asks the derived class to add a page; right
                // clicks on it show no menu.
                if (e.Button == MouseButtons.Left)
                    AddNewTabPage();
                return;
            }

            if (e.Button != MouseButtons.Right)
                return;
            _customTabControl.SelectedIndex = active;
            // Repaints the new selection before the context menu opens.
            _customTabControl.Update();
            ShowContextMenu(_customTabControl.PointToScreen(e.Location));
        }

        protected void OnMouseMove(object sender, MouseEventArgs e)
        {
            if ((e.Button & MouseButtons.Left) != MouseButtons.Left)
                return;

            // A drag starts only after the pointer has left the box recorded on mouse-down.
            if (_dragBoxFromMouseDown == Rectangle.Empty || _dragBoxFromMouseDown.Contains(e.X, e.Y))
                return;

            TabPage selectedTab = GetTabPageByLocation(new Point(e.X, e.Y));
            if (selectedTab == null || !RearrangePagesAllowed || (IsNewPage(selectedTab)))
                return;
            ItemDragIndex = FindIndex(selectedTab);

            // The flag is set before DoDragDrop because that call does not return until the drag
            // ends, and the drag handlers rely on it meanwhile.
            IsDragEnabled = true;
            _customTabControl.DoDragDrop(selectedTab, DragDropEffects.Scroll | DragDropEffects.Copy | DragDropEffects.Move);
        }

        protected void OnDragOver(object sender, DragEventArgs drgevent)
        {
            Point pt = _customTabControl.PointToClient(new Point(drgevent.X, drgevent.Y));
            TabPage pg = GetTabPageByLocation(pt);
            if (pg != null)
            {
                if (RearrangePagesAllowed && !IsNewPage(pg))
                {
                    if (drgevent.Data.GetDataPresent(typeof(TabPage)))
                    {
                        drgevent.Effect = DragDropEffects.Move;
                        TabPage pageDragged = (TabPage)drgevent.Data.GetData(typeof(TabPage));
                        // Data from another tab control or application is ignored.
                        if (!_customTabControl.TabPages.Contains(pageDragged))
                            return;
                        int oldIndex = FindIndex(pageDragged);
                        int newIndex = FindIndex(pg);
                        if (oldIndex == newIndex)
                            return;
                        // Rebuilds the page order with the dragged page moved to the hovered
                        // page's index: dragging A over C in [A, B, C, D] gives [B, C, A, D]. The
                        // add-page tab is never a target, so it stays last.
                        List<TabPage> pages = new List<TabPage>(_customTabControl.TabPages.Count);
                        for (int i = 0; i < _customTabControl.TabPages.Count; i++)
                            if (i != oldIndex)
                                pages.Add(_customTabControl.TabPages[i]);
                        pages.Insert(newIndex, pageDragged);
                        _customTabControl.TabPages.Clear();
                        _customTabControl.TabPages.AddRange(pages.ToArray());
                        // Selection follows the dragged page; OnSelectedIndexChanged and the
                        // relabelling started by AddRange skip while IsDragEnabled is true, so the
                        // tabs keep their old labels until the drop.
                        _customTabControl.SelectedTab = pageDragged;
                    }
                    return;
                }
            }
            drgevent.Effect = DragDropEffects.None;
        }

        protected void OnDragDrop(object sender, DragEventArgs drgevent)
        {
            IsDragEnabled = false;
            TabPage selectedTab = (TabPage)drgevent.Data.GetData(typeof(TabPage));
            // Live reordering has already moved the page, so its current index is the drop
            // position and ItemDragIndex is where it started.
            int tabDropIndex = FindIndex(selectedTab);

            if (ItemDragIndex != tabDropIndex && tabDropIndex >= 0 && tabDropIndex < _customTabControl.TabPages.Count)
            {
                // Reports the move from the original to the final index, then announces the new
                // selection directly, because the selection changes made during the drag were
                // suppressed.
                DragDrop(ItemDragIndex, tabDropIndex);
                SelectedIndexChanged(tabDropIndex);
            }
            else
            {
                drgevent.Effect = DragDropEffects.None;
            }
        }

        private void OnQueryContinueDrag(object sender, QueryContinueDragEventArgs qcdevent)
        {
            // On Escape the flag is cleared, the tabs are renumbered and the selection goes back
            // to the starting index; _escapePressed keeps that change from being announced.
            if (qcdevent.EscapePressed)
            {
                IsDragEnabled = false;
                UpdateTabNames();
                _customTabControl.SelectedIndex = ItemDragIndex;
                _escapePressed = true;
                return;
            }
            // The drag is cancelled whenever the add-page tab has become the selected tab.
            if (SelectedTabIndex == NewPageTabIndex)
            {
                qcdevent.Action = DragAction.Cancel;
                return;
            }
            if (qcdevent.Action == DragAction.Drop)
            {
                IsDragEnabled = false;
                UpdateTabNames();
            }
            // An effect of None recorded by OnGiveFeedback puts the selection back on the page
            // that was dragged.
            if (CurrentEffect == DragDropEffects.None)
            {
                _customTabControl.SelectedIndex = ItemDragIndex;
            }
        }

        /// <summary>
        /// Called when the add-page tab is left-clicked; does nothing unless overridden.
        /// </summary>
        protected virtual void AddNewTabPage()
        {
        }

        /// <summary>
        /// Called with the newly selected index after user selection, right-click reselection or a
        /// drop; does nothing unless overridden.
        /// </summary>
        protected virtual void SelectedIndexChanged(int index, bool reselectIfCurrent = true)
        {
        }

        /// <summary>
        /// Receives the screen point where a right-click on a page tab happened.
        /// </summary>
        protected virtual void ShowContextMenu(Point point)
        {
        }

        /// <summary>
        /// Receives the starting and final index of a page moved by drag and drop.
        /// </summary>
        protected virtual void DragDrop(int dragIndex, int dropIndex)
        {
        }

        protected virtual void Undone(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Forwards the undo service's event to the overridable hook.
        /// </summary>
        private void UndoService_Undone(object sender, EventArgs e)
        {
            Undone(sender, e);
        }

        /// <summary>
        /// Every added page triggers a renumbering, except while a drag is in progress.
        /// </summary>
        private void ControlAddedHandler(object sender, ControlEventArgs e)
        {
            UpdateTabNames();
        }

        protected virtual void UpdateTabNames()
        {
            if (_customTabControl.TabPages.Count == 0)
                return;
            // During a drag the labels stay fixed; the drop or Escape handler renumbers
            // afterwards.
            if (IsDragEnabled)
                return;
            var i = 0;
            for (; i < _customTabControl.TabPages.Count; i++)
            {
                var page = _customTabControl.TabPages[i];
                if (page is TabPage custPage)
                {
                    // Labels are 1-based by position: with three pages and the add-page tab, the
                    // pages get numbers 1 to 3 and the fourth label is replaced below.
                    custPage.Text = string.Format(CommonResources.PageNameFormat, i + 1);
                }
            }
            if (!_newPageTabIsVisible)
                return;
            _customTabControl.TabPages[_customTabControl.TabPages.Count - 1].Text = CommonResources.NewPage;
        }

        public void Dispose()
        {
            // Handlers are detached first, while the fields they are detached from are still set.
            UnSubscribeFromEvents();
            _customTabControl = null;
            _undoService = null;
            _behaviorService = null;
            _reportDefinitionDesigner = null;
        }

        public void AddNewTab()
        {
            // Appends an empty page; the ControlAdded handler then renumbers the tabs.
            _customTabControl.TabPages.Add(new TabPage() { Height = 0 });
        }

        public int SelectedTabIndex => _customTabControl.SelectedIndex;

        public void SelectTab(int index)
        {
            // Math.Min yields -1 when the add-page tab is hidden and 0 when it is shown, so the
            // add-page tab can never be selected: with three pages plus that tab the bound is 3,
            // and with three pages alone it is also 3, allowing indexes 0 to 2 in both cases.
            if (index < 0 || index >= _customTabControl.TabPages.Count - 1 - Math.Min(this.NewPageTabIndex, 0))
                return;
            _customTabControl.SelectedIndex = index;
        }

        public event EventHandler SelectedTabIndexChanging;
        public event EventHandler SelectedTabIndexChanged;
        public event EventHandler TabClicked;

        public void Update()
        {
            UpdateTabNames();
        }

        public void RemoveTab(int index)
        {
            // Removing through Controls takes the page out of TabPages too; the labels are
            // renumbered afterwards.
            _customTabControl.Controls.RemoveAt(index);
            UpdateTabNames();
        }
    }
}
