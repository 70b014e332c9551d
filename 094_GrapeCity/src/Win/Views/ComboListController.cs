/*
 * Extends ListController for a combo box's drop-down list by tracking a left-button drag and
 * passing pointer moves to the ComboListSelectionIterator. A single left press starts the drag,
 * and a mouse up or a loss of mouse capture ends it. While the drag lasts, moves highlight items,
 * and they clear the selection once the pointer leaves the work area. The iterator's
 * IsMouseDraggingMoveWhenSimpleStyle flag follows the drag state and is reset whenever the drag
 * ends.
 */
using System;
using System.Windows.Forms;
using GrapeCity.Win.Views.MVC;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Windows;

namespace GrapeCity.Win.Views
{
    internal class ComboListController : ListController
    {
        /// <summary>
        /// Set by a single left press and cleared on any mouse up or when capture is lost.
        /// </summary>
        private bool _isDragging = false;
        /// <summary>
        /// Cleared only by a single-click left release or by lost capture, so it can stay set after
        /// _isDragging has been cleared.
        /// </summary>
        private bool _isMouseLeftButtonDownHappened = false;

        public ComboListController(ListRender listView)
            : base(listView)
        {
        }

        public bool IsDragging
        {
            get
            {
                return _isDragging;
            }
        }

        public bool IsMouseLeftButttonDownHappened
        {
            get
            {
                return _isMouseLeftButtonDownHappened;
            }
        }

        /// <summary>
        /// Get that if user mouse dragging start point in header area.
        /// </summary>
        public bool IsMouseDragStartFromHeader 
        {
            get
            {
                return _isMouseDragStartFromHeader;
            }
        }

        /// <summary>
        /// Moves during a drag that began in the header are ignored.
        /// </summary>
        protected override void OnMouseMoveSelection(MouseEventArgs e, int itemIndex)
        {
            if (IsMouseDragStartFromHeader)
            {
                return;
            }

            ListRender listView = View;
            var selector = listView.ListData.ListSelector as ComboListSelectionIterator;
            if (listView.WorkArea.Contains(e.Location))
            {
                // A specific item is highlighted
                if (selector.IsHoverSupported)
                {
                    // While dragging, the index is forwarded even when it is not in
                    // DisplayItemList.
                    if (listView.DisplayItemList.Contains(itemIndex) || _isDragging)
                    {
                        selector.MouseMoveTo(itemIndex);
                    }
                }
                else
                {
                    if (((e.Button & MouseButtons.Left) == MouseButtons.Left))
                    {
                        if (!selector.IsHoverSupported && !IsMouseDragStartFromHeader)
                        {
                            // Tells the selector whether this move is part of a drag, before the
                            // selection moves.
                            selector.IsMouseDraggingMoveWhenSimpleStyle = _isDragging;
                            listView.ListData.ListSelector.MouseMoveTo(itemIndex);
                        }
                        else
                        {
                            selector.IsMouseDraggingMoveWhenSimpleStyle = false;
                        }
                    }
                }
            }
            else
            {
                if (((e.Button & MouseButtons.Left) == MouseButtons.Left) && _isDragging)
                {
                    // Leaving the work area during a drag clears the selection. The flag is set
                    // only around that call, so the resulting change is reported as caused by the
                    // hover effect.
                    selector.IsSelecteIndexChangedFiredByHoverEffect = true;
                    selector.ClearAllSelectionData();
                    selector.IsSelecteIndexChangedFiredByHoverEffect = false;
                }
            }
        }

        protected override void OnMouseDown(INotifyObject module, MouseEventArgs e)
        {
            // Double clicks do not start a drag. The flags are set before the base handler runs so
            // that it sees them.
            if ((e.Button == MouseButtons.Left) && e.Clicks == 1)
            {
                _isDragging = true;
                _isMouseLeftButtonDownHappened = true;
            }

            base.OnMouseDown(module, e);
        }

        protected override void OnMouseUp(INotifyObject module, MouseEventArgs e)
        {
            // The drag state is cleared before base.OnMouseUp runs.
            _isDragging = false;
            (View.ListData.ListSelector as ComboListSelectionIterator).IsMouseDraggingMoveWhenSimpleStyle = false;
            base.OnMouseUp(module, e);

            if (((e.Button & MouseButtons.Left) == MouseButtons.Left) && e.Clicks == 1)
            {
                _isMouseLeftButtonDownHappened = false;
            }

            //Bug 42706
            if (Owner.Container is FrameElementContainer)
            {
                var container = (Owner.Container as FrameElementContainer);
                var viewBounds = container.ClientRectangle;
                var location = e.Location;
                // When the button is released outside the container's client area, the container's
                // own cursor is restored as the mouse cursor.
                var outside = !viewBounds.Contains(location);

                if (outside)
                {
                    Owner.Container.Mouse.Cursor = container.Cursor;
                }
            }
        }

        protected override void OnMouseCaptureChanged(INotifyObject module, EventArgs e)
        {
            //if mouse has been captured exterior
            if (!View.Context.Capture)
            {
                //mean the mouse has been captured exterior, should fix the IsDragging state.
                _isDragging = false;
                // Without this reset the flags would stay set after another window takes capture,
                // and later moves would still be handled as part of a drag.
                _isMouseLeftButtonDownHappened = false;
                _isMouseDragStartFromHeader = false;
                
                (View.ListData.ListSelector as ComboListSelectionIterator).IsMouseDraggingMoveWhenSimpleStyle = false;
            }
            
            base.OnMouseCaptureChanged(module, e);
        }
    }
}
