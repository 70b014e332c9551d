/*
 * Toolbar that drives an INonSortableCollectionEditor grid. It builds its buttons from the
 * interfaces the grid implements: Add for ICollectionWithAddEditor, Up and Down for
 * ISortableCollectionEditor, and Remove always. Button clicks call the matching grid operation.
 * Button enabled states are refreshed through UpdateButtonState after a command, on the grid's
 * ItemChanged event and when the toolbar is enabled again. When a title is given, it is painted
 * just left of the buttons.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DataWindowControls;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls
{
    internal sealed class CollectionToolbar : ToolbarEx
    {
        /// <summary>
        /// Editor being controlled. The toolbar subscribes to its ItemChanged event and
        /// unsubscribes in Dispose.
        /// </summary>
        private readonly INonSortableCollectionEditor _grid;

        private ToolbarButton _btnAdd;
        private ToolbarButton _btnUp;
        private ToolbarButton _btnDown;
        private ToolbarButton _btnRemove;
        /// <summary>
        /// Height in logical pixels. InitializeComponent scales it to the current vertical DPI.
        /// </summary>
        private const int DefaultHeight = 26;
        private readonly string _titleText;

        public CollectionToolbar(INonSortableCollectionEditor grid, IServiceProvider serviceProvider)
            : this(grid, string.Empty, serviceProvider)
        {
        }

        public CollectionToolbar(INonSortableCollectionEditor grid, string titleText, IServiceProvider serviceProvider)
            : base(serviceProvider)
        {
            _titleText = titleText;
            _grid = grid;
            InitializeComponent();
        }

        /// <summary>
        /// Add, Up and Down stay null unless the grid implements the matching interface, so every
        /// later use checks for them. Remove starts disabled. The closing UpdateButtonState call
        /// then sets each button from what the grid currently allows.
        /// </summary>
        private void InitializeComponent()
        {
            _grid.ItemChanged += OnItemChanged;

            if (_grid is ICollectionWithAddEditor)
            {
                _btnAdd = new ToolbarButton(ServiceProvider)
                {
                    Image = Design.Resources.CommonSmartPanel.Add,
                    Text = Design.Resources.CommonSmartPanel.AddButtonText,
                    Alignment = LeftRightAlignment.Right
                };
                _btnAdd.Control.AccessibleName = _grid is ISortableCollectionWithAddEditor
                    ? Design.Resources.CommonSmartPanel.ReportParameterAddBtnAccessibleName
                    : Design.Resources.CommonSmartPanel.AddButtonText;
            }

            _btnRemove = new ToolbarButton(ServiceProvider)
            {
                Alignment = LeftRightAlignment.Right,
                Image = Design.Resources.CommonSmartPanel.Remove,
                Text = Design.Resources.CommonSmartPanel.RemoveButtonText,
                CausesValidation = false,
                ForceFocus = false,
                Enabled = false
            };
            _btnRemove.Control.AccessibleName = _grid is ISortableCollectionWithAddEditor
                ? Design.Resources.CommonSmartPanel.ReportParameterRemoveBtnAccessibleName
                : Design.Resources.CommonSmartPanel.RemoveButtonText;

            if (_grid is ISortableCollectionEditor)
            {
                _btnUp = new ToolbarButton(ServiceProvider)
                {
                    Alignment = LeftRightAlignment.Right,
                    Text = Design.Resources.CommonSmartPanel.UpButtonText,
                    Image = Design.Resources.CommonSmartPanel.Up
                };
                _btnUp.Control.AccessibleName = Design.Resources.CommonSmartPanel.UpButtonText;

                _btnDown = new ToolbarButton(ServiceProvider)
                {
                    Alignment = LeftRightAlignment.Right,
                    Text = Design.Resources.CommonSmartPanel.DownButtonText,
                    Image = Design.Resources.CommonSmartPanel.Down
                };
                _btnDown.Control.AccessibleName = Design.Resources.CommonSmartPanel.DownButtonText;
            }

            ToolbarSeparator tbs = new ToolbarSeparator { Alignment = LeftRightAlignment.Right };
            Items.Add(tbs);
            if (_btnAdd != null)
            {
                Items.Add(_btnAdd);
            }

            Items.Add(_btnRemove);

            if (_btnUp != null && _btnDown != null)
            {
                ToolbarSeparator tbsUpDown = new ToolbarSeparator { Alignment = LeftRightAlignment.Right };
                Items.Add(tbsUpDown);
                Items.Add(_btnUp);
                Items.Add(_btnDown);
            }

            ItemCommand += OnToolbarItemCommand;
            UpdateButtonState();
            Height = new ControlRendering(ServiceProvider).ScaleToCurrentDpiY(DefaultHeight);

            EnabledChanged += OnEnabledChanged;
        }

        /// <summary>
        /// On re-enable, Add is turned on first. UpdateButtonState then applies the grid's real
        /// limits, and can turn Add back off through CanAdd. On disable, every existing button is
        /// switched off.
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
            }
            else
            {
                if (_btnAdd != null)
                {
                    _btnAdd.Enabled = false;
                }

                _btnRemove.Enabled = false;

                // Up and Down exist only for sortable grids, so this test keeps them from being
                // touched while null.
                if (_grid is ISortableCollectionEditor)
                {
                    _btnDown.Enabled = false;
                    _btnUp.Enabled = false;
                }
            }
        }

        /// <summary>
        /// A blocked action (CanDelete, CanMoveUp or CanMoveDown false, or Add on a grid without
        /// add support) returns without refreshing. So does an item that is not one of these
        /// buttons.
        /// </summary>
        private void OnToolbarItemCommand(ToolbarEx sender, ItemCommandArgs e)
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
                ISortableCollectionEditor sortableGrid = (ISortableCollectionEditor)_grid;
                if (!sortableGrid.CanMoveDown)
                {
                    return;
                }

                sortableGrid.MoveDown();
            }
            else if (e.Item == _btnUp && _grid is ISortableCollectionEditor)
            {
                ISortableCollectionEditor sortableGrid = (ISortableCollectionEditor)_grid;
                if (!sortableGrid.CanMoveUp)
                {
                    return;
                }

                sortableGrid.MoveUp();
            }
            else if (_btnAdd != null && e.Item == _btnAdd)
            {
                ICollectionWithAddEditor collectionWithAdd = _grid as ICollectionWithAddEditor;
                if (collectionWithAdd == null)
                {
                    return;
                }

                collectionWithAdd.AddItem();
            }
            else
            {
                return;
            }

            // Reached only after a grid operation ran, because deleting, adding or moving can
            // change which actions are possible next.
            UpdateButtonState();
        }

        private void OnItemChanged(object sender, EventArgs e)
        {
            UpdateButtonState();
        }

        /// <summary>
        /// Mirrors the grid's CanDelete, CanMoveUp and CanMoveDown flags onto the buttons. Add is
        /// touched only when the grid implements IControllableAddEditor.
        /// </summary>
        internal void UpdateButtonState()
        {
            _btnRemove.Enabled = _grid.CanDelete;
            if (_grid is ISortableCollectionEditor)
            {
                ISortableCollectionEditor sortableGrid = (ISortableCollectionEditor)_grid;
                _btnDown.Enabled = sortableGrid.CanMoveDown;
                _btnUp.Enabled = sortableGrid.CanMoveUp;
            }

            if (_grid is IControllableAddEditor controlledAdd)
            {
                _btnAdd.Enabled = controlledAdd.CanAdd();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (string.IsNullOrEmpty(_titleText))
            {
                return;
            }

            Rectangle r = ClientRectangle;
            Point pt = r.Location;
            // The title ends at the left edge of the leftmost right-aligned button, Add if
            // present and otherwise Remove, and is centred vertically.
            r = _btnAdd == null ? _btnRemove.Bounds : _btnAdd.Bounds;
            // For example, if the button's left edge is at 200 and the title measures 60.4 wide,
            // the cast truncates the width to 60 and the text starts at x = 140.
            pt.X = r.Left - (int)e.Graphics.MeasureString(_titleText, Font).Width;
            pt.Y += (ClientSize.Height - Font.Height) / 2;
            e.Graphics.DrawString(_titleText, Font, SystemBrushes.ControlText, pt);
        }


        /// <summary>
        /// The grid's event keeps a reference to this toolbar, so the handler is removed here to
        /// stop events reaching a disposed control.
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
