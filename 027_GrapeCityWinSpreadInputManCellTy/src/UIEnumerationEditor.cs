/*
 * Base for property editors that pick an enum value from a drop-down list showing an icon for each
 * item. A subclass supplies EnumType and may draw icons in PaintEnumIcon or provide its own list
 * in CreateListBox. The editor builds one EnumerationListBox, filled with every value of EnumType,
 * the first time it is needed. It preselects the current value, shows the list through the editor
 * service and closes the drop-down on a click or Enter. Each item is drawn as a framed icon area,
 * painted by the owning editor, followed by the value's name.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    public abstract class UIEnumerationEditor : UITypeEditor
    {
        /// <summary>
        /// Built once by the ListBox property and kept; the click and key handlers are attached
        /// only at that point.
        /// </summary>
        private EnumerationListBox _dropDownListBox;
        /// <summary>
        /// Kept from the last EditValue call so the list's handlers can close the drop-down.
        /// </summary>
        private IWindowsFormsEditorService _service;
        protected abstract Type EnumType { get; }
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }
        /// <summary>
        /// Value painting in the property grid is offered only when a context is given.
        /// </summary>
        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return (context != null);
        }
        internal EnumerationListBox ListBox
        {
            get
            {
                if (this._dropDownListBox == null)
                {
                    this._dropDownListBox = this.CreateListBox();
                    // A subclass that returns null from CreateListBox gets the default list.
                    if (this._dropDownListBox == null)
                    {
                        this._dropDownListBox = new EnumerationListBox(this);
                    }
                    this._dropDownListBox.Click += this.DropDownListBox_Click;
                    this._dropDownListBox.KeyDown += this.DropDownListBox_KeyDown;
                }
                return this._dropDownListBox;
            }
        }
        internal virtual EnumerationListBox CreateListBox()
        {
            return null;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (provider != null)
            {
                IWindowsFormsEditorService service = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
                this._service = service;
                if (service == null)
                {
                    return value;
                }
                // Start selects the current value, and DropDownControl blocks until the drop-down
                // closes. A null Value means nothing is selected, and the original value is kept.
                this.ListBox.Start(service, value);
                service.DropDownControl(this.ListBox);
                if (this.ListBox.Value != null)
                {
                    value = this.ListBox.Value;
                }
                this.ListBox.End();
            }
            return value;
        }
        /// <summary>
        /// A null value paints nothing; any other value is cast to Enum.
        /// </summary>
        public override void PaintValue(PaintValueEventArgs e)
        {
            if (e.Value == null)
            {
                return;
            }
            this.PaintEnumIcon(e.Graphics, e.Bounds, (Enum)e.Value);
        }
        /// <summary>
        /// Empty by default, so the icon area keeps only its frame unless a subclass draws in it.
        /// </summary>
        protected virtual void PaintEnumIcon(Graphics graphics, Rectangle rectangle, Enum value)
        {
        }
        private void DropDownListBox_Click(object sender, EventArgs e)
        {
            if (this._service != null)
            {
                this._service.CloseDropDown();
            }
        }
        private void DropDownListBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Return && this._service != null)
            {
                this._service.CloseDropDown();
            }
        }

        internal class EnumerationListBox : ListBox
        {
            private UIEnumerationEditor _owner;
            /// <summary>
            /// Items hold the boxed enum values in the order Enum.GetValues returns them, so
            /// selection and Value work with enum objects rather than numbers. Items are
            /// owner-drawn at a fixed 15 pixels high, with no border.
            /// </summary>
            public EnumerationListBox(UIEnumerationEditor owner)
            {
                if (owner == null)
                {
                    throw new ArgumentNullException("owner");
                }
                this._owner = owner;
                this.BorderStyle = BorderStyle.None;
                this.DrawMode = DrawMode.OwnerDrawFixed;
                this.ItemHeight = 15;
                this.IntegralHeight = false;
                foreach (int value in Enum.GetValues(owner.EnumType))
                {
                    base.Items.Add(Enum.ToObject(owner.EnumType, value));
                }
            }
            protected UIEnumerationEditor Owner
            {
                get
                {
                    return this._owner;
                }
            }

            protected virtual int IconWidth
            {
                get
                {
                    return 21;
                }
            }
            protected virtual Padding IconMargin
            {
                get
                {
                    return new Padding(1, 1, 0, 0);
                }
            }
            protected virtual int SpaceBetweenIconAndCaption
            {
                get
                {
                    return 5;
                }
            }
            protected virtual bool RenderFocus
            {
                get
                {
                    return true;
                }
            }

            /// <summary>
            /// Enter is claimed as an input key so it reaches KeyDown, where the editor closes the
            /// drop-down.
            /// </summary>
            protected override bool IsInputKey(Keys keyData)
            {
                if (keyData == Keys.Return)
                {
                    return true;
                }
                return base.IsInputKey(keyData);
            }
            /// <summary>
            /// A value that is not in the list, including null, clears the selection.
            /// </summary>
            public virtual void Start(IWindowsFormsEditorService service, object value)
            {
                if (base.Items.Contains(value))
                {
                    base.SelectedItem = value;
                    return;
                }
                base.SelectedItem = null;
            }
            public virtual void End()
            {
            }
            /// <summary>
            /// The getter range-checks SelectedIndex and returns null when nothing is selected. The
            /// setter returns early when given the current value, otherwise it selects a matching
            /// item or clears the selection.
            /// </summary>
            public virtual object Value
            {
                get
                {
                    if (this.SelectedIndex >= 0 && this.SelectedIndex < base.Items.Count)
                    {
                        return base.Items[this.SelectedIndex];
                    }
                    return null;
                }
                set
                {
                    if (value == this.Value) { return; }
                    foreach (object item in base.Items)
                    {
                        if (item == value)
                        {
                            base.SelectedItem = item;
                            return;
                        }
                    }
                    base.SelectedItem = null;
                }
            }
            protected override void OnDrawItem(DrawItemEventArgs e)
            {
                e.DrawBackground();
                Padding iconMargin = this.IconMargin;
                // Take Bounds at (0,0), 15 high, with the default margin (1,1,0,0). The frame
                // rectangle becomes (1,1), 20 by 13, and the inner icon area becomes (2,2), 19 by
                // 12. The text then starts at x = 21 + 0 + 5 = 26 and is e.Bounds.Width minus 26
                // wide.
                Rectangle iconBounds = new Rectangle(e.Bounds.Location, new Size(this.IconWidth, e.Bounds.Height - iconMargin.Vertical));
                iconBounds.Offset(iconMargin.Left, iconMargin.Top);
                iconBounds.Width--;
                iconBounds.Height--;
                e.Graphics.DrawRectangle(Pens.Black, iconBounds);
                iconBounds.Offset(1, 1);
                iconBounds.Width--;
                iconBounds.Height--;
                Enum theEnum = (Enum)base.Items[e.Index];
                this.PaintEnumIcon(e.Graphics, iconBounds, theEnum);
                StringFormat format = new StringFormat(StringFormatFlags.NoWrap);
                format.LineAlignment = StringAlignment.Center;
                format.Alignment = StringAlignment.Near;
                Brush textBrush = new SolidBrush(e.ForeColor);
                Rectangle textBounds = new Rectangle(iconBounds.Right + iconMargin.Right + this.SpaceBetweenIconAndCaption, e.Bounds.Top, e.Bounds.Width - (iconBounds.Right + this.SpaceBetweenIconAndCaption), e.Bounds.Height);
                e.Graphics.DrawString(Enum.GetName(theEnum.GetType(), theEnum), e.Font, textBrush, textBounds, format);
                textBrush.Dispose();
                format.Dispose();
                if (this.RenderFocus && (e.State & DrawItemState.Focus) != DrawItemState.None)
                {
                    e.DrawFocusRectangle();
                }
            }
            /// <summary>
            /// Delegates to the owning editor, so a subclass of UIEnumerationEditor can draw the
            /// icons without subclassing the list.
            /// </summary>
            protected virtual void PaintEnumIcon(Graphics graphics, Rectangle rectangle, Enum value)
            {
                this.Owner.PaintEnumIcon(graphics, rectangle, value);
            }
        }
    }

}
