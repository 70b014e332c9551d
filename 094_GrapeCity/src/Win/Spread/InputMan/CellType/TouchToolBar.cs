namespace GrapeCity.Win.Spread.InputMan.CellType
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using GrapeCity.Win.Views.Drawing;

    /// <summary>
    /// A tool-strip button bound to one edit action (copy, paste, bold ...). The toolbar that owns
    /// it carries the action out on its owner control when the button is clicked.
    /// </summary>
    public class ToolStripActionButton : ToolStripButton
    {
        /// <summary>The room between an image shown above the text and the text, the same as the toolbar's padding.</summary>
        internal const int DistanceBetweenImageAndText = 2;

        private ToolStripButtonAction _buttonAction = ToolStripButtonAction.None;

        /// <summary>Raised when ButtonAction changes, so the owner can refresh the button's state.</summary>
        public event EventHandler ToolStripButtonActionChanged;

        public ToolStripActionButton()
        {
            this.DisplayStyle = ToolStripItemDisplayStyle.Text;
        }

        internal ToolStripActionButton(ToolStripButtonAction action, string text)
            : this()
        {
            this._buttonAction = action;
            this.Text = text;
        }

        internal ToolStripButtonAction ButtonAction
        {
            get { return this._buttonAction; }
            set
            {
                if (this._buttonAction != value)
                {
                    this._buttonAction = value;
                    this.OnToolStripButtonActionChanged(EventArgs.Empty);
                }
            }
        }

        protected virtual void OnToolStripButtonActionChanged(EventArgs e)
        {
            this.ToolStripButtonActionChanged?.Invoke(this, e);
        }
    }

    /// <summary>
    /// The toolbar an input control pops up for touch input (on a tap on the selection, on a
    /// selection gripper, or on press-and-hold). Its action buttons work on OwnerControl: cut,
    /// copy, paste, delete and undo go to the control's own edit methods.
    /// </summary>
    [ToolboxItem(false)]
    public class TouchToolBar : ToolStripDropDown
    {
        private Control _ownerControl;

        public TouchToolBar()
        {
            this.LayoutStyle = ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.Renderer = new Office2013TouchToolBarRenderer();
            this.Padding = new Padding(2);
            this.AutoClose = true;
            this.DropShadowEnabled = false;
        }

        public TouchToolBar(Control ownerControl)
            : this()
        {
            this._ownerControl = ownerControl;
        }

        /// <summary>The control the toolbar's actions work on.</summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Control OwnerControl
        {
            get { return this._ownerControl; }
            set { this._ownerControl = value; }
        }

        protected override void OnItemClicked(ToolStripItemClickedEventArgs e)
        {
            base.OnItemClicked(e);
            ToolStripActionButton button = e.ClickedItem as ToolStripActionButton;
            if (button != null)
            {
                // The bar closes first, so the owner gets the focus back before it edits.
                this.Close(ToolStripDropDownCloseReason.ItemClicked);
                PerformAction(this._ownerControl, button.ButtonAction);
            }
        }

        protected override void OnOpening(CancelEventArgs e)
        {
            base.OnOpening(e);
            this.RefreshItemState();
        }

        /// <summary>Cut, delete and paste are offered only where they can change the owner's text.</summary>
        private void RefreshItemState()
        {
            bool readOnly = IsReadOnly(this._ownerControl);
            foreach (ToolStripItem item in this.Items)
            {
                ToolStripActionButton button = item as ToolStripActionButton;
                if (button == null)
                {
                    continue;
                }
                switch (button.ButtonAction)
                {
                    case ToolStripButtonAction.Cut:
                    case ToolStripButtonAction.Delete:
                    case ToolStripButtonAction.Paste:
                    case ToolStripButtonAction.Undo:
                        button.Enabled = !readOnly;
                        break;
                }
            }
        }

        private static bool IsReadOnly(Control control)
        {
            EditBase editBase = control as EditBase;
            if (editBase != null)
            {
                return editBase.ReadOnly;
            }
            TextBoxBase textBox = control as TextBoxBase;
            return textBox != null && textBox.ReadOnly;
        }

        /// <summary>Carries an edit action out on an input control or a text box; other actions are left to the owner.</summary>
        internal static void PerformAction(Control control, ToolStripButtonAction action)
        {
            if (control == null)
            {
                return;
            }
            EditBase editBase = control as EditBase;
            if (editBase != null)
            {
                switch (action)
                {
                    case ToolStripButtonAction.Cut: editBase.Cut(); break;
                    case ToolStripButtonAction.Copy: editBase.Copy(); break;
                    case ToolStripButtonAction.Paste: editBase.Paste(); break;
                    case ToolStripButtonAction.Delete: editBase.Clear(); break;
                    case ToolStripButtonAction.Undo: editBase.Undo(); break;
                }
                return;
            }
            TextBoxBase textBox = control as TextBoxBase;
            if (textBox != null)
            {
                switch (action)
                {
                    case ToolStripButtonAction.Cut: textBox.Cut(); break;
                    case ToolStripButtonAction.Copy: textBox.Copy(); break;
                    case ToolStripButtonAction.Paste: textBox.Paste(); break;
                    case ToolStripButtonAction.Delete: textBox.SelectedText = string.Empty; break;
                    case ToolStripButtonAction.Undo: textBox.Undo(); break;
                }
            }
        }
    }
}

namespace GrapeCity.Win.Core
{
    using System.Drawing;
    using System.Windows.Forms;
    using GrapeCity.Win.Spread.InputMan.CellType;

    /// <summary>Builds the default touch toolbars and shows them next to the touched point.</summary>
    internal static class TouchToolBarHelper
    {
        /// <summary>The space between the touched point and the bar.</summary>
        private const int Margin = 8;

        /// <summary>The bar of an input control: cut, copy and paste.</summary>
        public static TouchToolBar CreateDefaultTouchToolBarForEditBase(object owner)
        {
            TouchToolBar toolBar = new TouchToolBar(owner as Control);
            toolBar.Items.Add(new ToolStripActionButton(ToolStripButtonAction.Cut, SR.GetString("TouchToolBar.Cut")));
            toolBar.Items.Add(new ToolStripActionButton(ToolStripButtonAction.Copy, SR.GetString("TouchToolBar.Copy")));
            toolBar.Items.Add(new ToolStripActionButton(ToolStripButtonAction.Paste, SR.GetString("TouchToolBar.Paste")));
            return toolBar;
        }

        /// <summary>The bar of a text box's drop-down editor: the same actions as the input control's.</summary>
        public static TouchToolBar CreateDefaultTouchToolBarForDropDownEditor(object owner)
        {
            return CreateDefaultTouchToolBarForEditBase(owner);
        }

        /// <summary>
        /// Shows the bar above the point (given in the owner's client coordinates), centred on it;
        /// below the point when there is no room above. The bar is kept inside the screen's working
        /// area.
        /// </summary>
        public static void ShowTouchToolBarInSuitablePosition(Point location, TouchToolBar toolBar, Control ownerControl)
        {
            if (toolBar == null || ownerControl == null || !ownerControl.IsHandleCreated)
            {
                return;
            }
            if (toolBar.OwnerControl == null)
            {
                toolBar.OwnerControl = ownerControl;
            }
            Point screenPoint = ownerControl.PointToScreen(location);
            Size size = toolBar.GetPreferredSize(Size.Empty);
            Rectangle workingArea = Screen.FromPoint(screenPoint).WorkingArea;

            int x = screenPoint.X - size.Width / 2;
            int y = screenPoint.Y - Margin - size.Height;
            if (y < workingArea.Top)
            {
                y = screenPoint.Y + Margin;
            }
            x = System.Math.Max(workingArea.Left, System.Math.Min(x, workingArea.Right - size.Width));
            y = System.Math.Max(workingArea.Top, System.Math.Min(y, workingArea.Bottom - size.Height));
            toolBar.Show(new Point(x, y));
        }
    }
}
