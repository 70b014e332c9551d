/*
 * Shows a toolbar above a collection editor, with Add, Remove, Up and Down buttons chosen by which
 * editor interfaces the editor implements. A button click goes to OnToolbarItemCommand. That
 * method checks the editor's matching Can flag, calls the editor, and then re-reads button state.
 * The editor's ItemChanged event and the toolbar's own EnabledChanged also lead into
 * UpdateButtonState, which keeps Remove, Up and Down in step with the editor's current row. An
 * optional title is painted just left of the buttons.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DataWindowControls;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls
{
    internal sealed class CollectionToolbar : ToolbarEx
    {
        /// <summary>
        /// Editor whose capability flags decide which buttons are enabled; it is fixed for the
        /// toolbar's lifetime.
        /// </summary>
        private readonly INonSortableCollectionEditor _grid;
        private ToolbarButton _btnAdd;
        private ToolbarButton _btnUp;
        private ToolbarButton _btnDown;
        private ToolbarButton _btnRemove;

        private const int DefaultHeight = 26;

        private readonly string _titleText;
        
        public CollectionToolbar(INonSortableCollectionEditor grid, IServiceProvider serviceProvider) : this(grid, string.Empty, serviceProvider)
        {
        }

        /// <summary>
        /// The two-argument constructor passes an empty title, and OnPaint then draws no text.
        /// </summary>
        public CollectionToolbar(INonSortableCollectionEditor grid, string titleText, IServiceProvider serviceProvider) : base(serviceProvider, null)
        {
            _titleText = titleText;    
            
            _grid = grid;
            InitializeComponent();
        }

        /// <summary>
        /// Remove is always created; Add only for the two with-add editor kinds; Up and Down only
        /// for a sortable editor, and always as a pair. All buttons are right-aligned and added in
        /// this order: separator, Add, Remove, then a second separator followed by Up and Down.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        [SuppressMessage("Microsoft.Maintainability", "CA1500")]
        private void InitializeComponent()
        {
            _grid.ItemChanged += OnItemChanged;

            if (_grid is ISortableCollectionWithAddEditor || _grid is INonSortableCollectionWithAddEditor)
            {
                _btnAdd = new ToolbarButton(ServiceProvider) { Image = CommonSmartPanel.Add, Text = CommonSmartPanel.AddButtonText, Alignment = LeftRightAlignment.Right };
                _btnAdd.Control.AccessibleName = _grid is ISortableCollectionWithAddEditor ? CommonSmartPanel.ReportParameterAddBtnAccessibleName : CommonSmartPanel.AddButtonText;
            }

            _btnRemove = new ToolbarButton(ServiceProvider)
            {
                Alignment = LeftRightAlignment.Right,
                Image = CommonSmartPanel.Remove,
                Text = CommonSmartPanel.RemoveButtonText,
                CausesValidation = false,
                ForceFocus = false,
                Enabled = false,
            };
            _btnRemove.Control.AccessibleName = _grid is ISortableCollectionWithAddEditor ? CommonSmartPanel.ReportParameterRemoveBtnAccessibleName : CommonSmartPanel.RemoveButtonText;

            if (_grid is ISortableCollectionEditor)
            {
                _btnUp = new ToolbarButton(ServiceProvider)
                {
                    Alignment = LeftRightAlignment.Right,
                    Text = CommonSmartPanel.UpButtonText,
                    Image = CommonSmartPanel.Up,
                };
                _btnUp.Control.AccessibleName = CommonSmartPanel.UpButtonText;

                _btnDown = new ToolbarButton(ServiceProvider)
                {
                    Alignment = LeftRightAlignment.Right,
                    Text = CommonSmartPanel.DownButtonText,
                    Image = CommonSmartPanel.Down,
                };
                _btnDown.Control.AccessibleName = CommonSmartPanel.DownButtonText;
            }
            var sep = new ToolbarSeparator { Alignment = LeftRightAlignment.Right };
            Items.Add(sep);
            if (_btnAdd != null)
            {
                Items.Add(_btnAdd);
            }

            Items.Add(_btnRemove);

            if (_btnUp != null && _btnDown != null)
            {
                var sepUpDown = new ToolbarSeparator { Alignment = LeftRightAlignment.Right };
                Items.Add(sepUpDown);
                Items.Add(_btnUp);
                Items.Add(_btnDown);
            }

            ItemCommand += OnToolbarItemCommand;

            UpdateButtonState();

            Height = DefaultHeight;

            EnabledChanged += OnEnabledChanged;
        }

        /// <summary>
        /// Disabling the toolbar turns every button off. Re-enabling turns Add back on
        /// unconditionally and lets UpdateButtonState recompute Remove, Up and Down from the
        /// editor.
        /// </summary>
        private void OnEnabledChanged(object sender, EventArgs e)
        {
            if (Enabled)
            {
                if (_btnAdd != null)
                {
                    _btnAdd.Enabled = true;
                }
                UpdateButtonState();
                return;
            }

            if (_btnAdd != null)
            {
                _btnAdd.Enabled = false;
            }

            _btnRemove.Enabled = false;

            // Up and Down are non-null exactly when the editor is sortable, because the same check
            // created them and _grid never changes.
            var sortable = _grid as ISortableCollectionEditor;
            if (sortable != null)
            {
                _btnDown.Enabled = false;
                _btnUp.Enabled = false;
            }
        }

        /// <summary>
        /// Each branch asks the editor's Can flag before acting, so a button whose state is out of
        /// date does nothing. Clicks that perform no action, including Add on an editor without
        /// ICollectionWithAddEditor, return without refreshing.
        /// </summary>
        private void OnToolbarItemCommand(ToolbarEx sender, ToolbarEx.ItemCommandArgs e)
        {
            if (e.Item == _btnRemove)
            {
                if (!_grid.CanDelete)
                {
                    return;
                }
                _grid.Delete();
            }
            else if (e.Item == _btnDown && _grid is ISortableCollectionEditor)
            {
                var sortGrid = (ISortableCollectionEditor)_grid;
                if (!sortGrid.CanMoveDown)
                {
                    return;
                }
                sortGrid.MoveDown();
            }
            else if (e.Item == _btnUp && _grid is ISortableCollectionEditor)
            {
                var sortGrid = (ISortableCollectionEditor) _grid;
                if (!sortGrid.CanMoveUp)
                {
                    return;
                }
                sortGrid.MoveUp();
            }
            else if (_btnAdd != null && e.Item == _btnAdd)
            {
                var addGrid = _grid as ICollectionWithAddEditor;
                if (addGrid != null)
                {
                    addGrid.AddItem();
                }
                else
                {
                    return;
                }
            }
            else
            {
                return;
            }

            // An action can move the current row, so button state is re-read after every action
            // that ran.
            UpdateButtonState();
        }

        private void OnItemChanged(object sender, EventArgs e)
        {
            UpdateButtonState();
        }

        internal void UpdateButtonState()
        {
            _btnRemove.Enabled = _grid.CanDelete;
            var sortableGrid = _grid as ISortableCollectionEditor;
            if (sortableGrid != null)
            {
                _btnDown.Enabled = sortableGrid.CanMoveDown;
                _btnUp.Enabled = sortableGrid.CanMoveUp;
            }
        }

        /// <summary>
        /// Draws the title right-aligned against the leftmost button: Add if it exists, otherwise
        /// Remove. The text is centred vertically.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (string.IsNullOrEmpty(_titleText)) return;
            Point pt = ClientRectangle.Location;
            var lastButtonLeft = _btnAdd==null ? _btnRemove.Bounds.Left : _btnAdd.Bounds.Left;
            // Example: Add's left edge at 150 and a title 60 pixels wide put the text at X 90; a
            // 26-pixel toolbar and a 13-pixel font give Y (26-13)/2 = 6.
            pt.X += lastButtonLeft - (int)
                e.Graphics.MeasureString(_titleText, Font).Width;
            pt.Y += (ClientSize.Height - Font.Height) / 2;
            e.Graphics.DrawString(_titleText, Font, SystemBrushes.ControlText, pt);
        }

        /// <summary>
        /// Detaching from the editor's ItemChanged stops the editor from calling back into this
        /// toolbar after disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && _grid != null)
            {
                _grid.ItemChanged -= OnItemChanged;
            }
            base.Dispose(disposing);
        }

    }
}
