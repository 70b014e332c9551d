/*
 * Combobox-like control: a button shows the selected item's text with an arrow image, and clicking
 * it opens a drop-down hosting a panel that holds an owner-drawn list box. Items and selection
 * pass straight through to that list box. Changing the selection rewrites the button text, and
 * clicking an item closes the drop-down and raises SelectedItemChanged. The _opened flag changes
 * only through SetState, and it drives both the arrow image and whether a button click opens or
 * closes the list. prevIndex records the row under the mouse so the drawing code can paint a
 * single hovered row.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Win.Controls;

namespace GrapeCity.QuaveRen.Design.Controls
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    [ToolboxItem(false)]
    public partial class AdvancedCombobox : UserControl
    {
        private PopUpDropDown dropDown;
        private ListBox listBox;
        private const int _lineHeight = 30;
        private object _selectedObject;
        private Image _openedImage;
        private Image _closedImage;
        private bool _opened = false;
        /// <summary>
        /// Index of the row under the mouse, or -1 when there is none; ListBox_DrawItem paints that
        /// row with HoverItemBackColor.
        /// </summary>
        int prevIndex = -1;

        public ListBox.ObjectCollection Items
        {
            get { return listBox.Items; }
        }

        public object SelectedItem
        {
            get { return listBox.SelectedItem; }
            set { listBox.SelectedItem = value; }
        }

        public int SelectedIndex
        {
            get { return listBox.SelectedIndex; }
            set { listBox.SelectedIndex = value; }
        }

        #region Styles        
        
        
        public Font Font
        {
            get { return button.Font; }
            set
            {
                button.Font = value;
            }
        }

        public Color ForeColor
        {
            get { return button.ForeColor; }
            set
            {
                button.ForeColor = value;
            }
        }
        
        /// <summary>
        /// Backing value for BackColor. The setter pushes it to both the button and the list box,
        /// and the constructor gives the list box this default as its starting color.
        /// </summary>
        Color _backColor = Color.FromKnownColor(KnownColor.Control);
        public Color BackColor
        {
            get { return _backColor;  }
            set
            {
                _backColor = value;
                button.BackColor = _backColor;
                listBox.BackColor = _backColor;
            }
        }

        public Color SelectedItemBackColor { get; set; } = Color.FromArgb(175, 175, 175);

        public Color HoverItemBackColor { get; set; } = Color.FromArgb(216, 216, 216);

        int _listWidth = 200;
        /// <summary>
        /// Setting the width resizes the drop-down panel and its size limits together. The panel
        /// height set here is replaced by UpdateHeight the next time the list opens.
        /// </summary>
        public int ListWidth
        {
            get { return _listWidth; }
            set
            {
                _listWidth = value;
                panel.MaximumSize = new Size(_listWidth, _listMaxHeight);
                panel.MinimumSize = new Size(_listWidth, panel.MinimumSize.Height);
                panel.Size = new Size(_listWidth, this.Size.Height);
            }
        }

        int _listMaxHeight = 330;
        public int ListMaxHeight
        {
            get { return _listMaxHeight; }
            set
            {
                // Rounds up to a whole number of 30-pixel rows. For example, 100 gives
                // ceil(100/30)=4 rows, so 120, while 330 stays 330.
                _listMaxHeight = (int)Math.Ceiling((decimal)value / _lineHeight) * _lineHeight;
                panel.MaximumSize = new Size(_listWidth, _listMaxHeight);
            }
        }
        #endregion

        /// <summary>
        /// The designer part creates the button and panel first; this constructor then builds the
        /// list box and drop-down in code and loads the arrow images from the same resource set.
        /// </summary>
        public AdvancedCombobox()
        {
            InitializeComponent();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(AdvancedCombobox));
            _openedImage = (Image)resources.GetObject("ArrowUp");
            _closedImage = (Image)resources.GetObject("ArrowDown");

            panel.Name = "panel";
            panel.Size = new Size(160, _lineHeight);
            panel.MinimumSize = new Size(_listWidth, _lineHeight);
            panel.MaximumSize = new Size(_listWidth, _listMaxHeight);
            panel.AutoSizeMode = AutoSizeMode.GrowOnly;
            panel.BackColor = Color.FromArgb(241, 241, 241);
            
            listBox = new ListBox();
            listBox.Name = "listBox";
            listBox.Location = new Point(0, 0);
            listBox.Size = new Size(160, _lineHeight);
            listBox.Anchor = (AnchorStyles.Top | AnchorStyles.Left);
            listBox.BorderStyle = BorderStyle.None;
            listBox.BackColor = BackColor;
            listBox.SelectedIndexChanged += ListBox_SelectedIndexChanged;
            // Owner drawing with a fixed 30-pixel item height lets ListBox_DrawItem paint the
            // selection and hover colors itself.
            listBox.DrawMode = DrawMode.OwnerDrawFixed;
            listBox.DrawItem += ListBox_DrawItem;
            listBox.MouseMove += ListBox_MouseMove;
            listBox.MouseLeave += ListBox_MouseLeave;
            listBox.MouseClick += ListBox_MouseClick;
            listBox.ItemHeight = _lineHeight;
            panel.Controls.Add(listBox);
            
            dropDown = new PopUpDropDown(panel, 0, 0);
            dropDown.IsDropDown = true;
            dropDown.Closed += DropDownClosed;

            this.EnabledChanged += AdvancedCombobox_EnabledChanged;
            button.Image = _closedImage;
        }

        #region Events

        public event EventHandler SelectedItemChanged;

        #endregion

        /// <summary>
        /// Does nothing when the state is unchanged; otherwise it swaps the arrow image to match
        /// and repaints.
        /// </summary>
        private void SetState(bool opened)
        {
            if (_opened != opened)
            {
                _opened = opened;
                button.Image = _opened ? _openedImage : _closedImage;
                this.Invalidate();
            }
        }

        private void ListBox_MouseLeave(object sender, EventArgs e)
        {
            // Clearing the hovered index makes the next repaint draw every row without the hover
            // color.
            prevIndex = -1;
            listBox.Invalidate();
        }

        private void ListBox_MouseMove(object sender, MouseEventArgs e)
        {
            // IndexFromPoint returns -1 when the cursor is outside every row, so moving below the
            // last row clears the hover just as MouseLeave does.
            int index = listBox.IndexFromPoint(listBox.PointToClient(Cursor.Position));
            if (index != prevIndex)
            {
                // Only the previous and the new hovered rows are invalidated, so moving within one
                // row causes no repaint.
                if (prevIndex >= 0)
                    listBox.Invalidate(listBox.GetItemRectangle(prevIndex));
                if (index >= 0)
                    listBox.Invalidate(listBox.GetItemRectangle(index));
                prevIndex = index;
            }
        }

        private void ListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Scrolls the chosen item to the top of the visible rows before the button text is
            // updated.
            listBox.TopIndex = listBox.SelectedIndex;
            UpdateText();
        }

        private void ListBox_MouseClick(object sender, MouseEventArgs e)
        {
            // Clicking a row closes the list first and then raises SelectedItemChanged, passing
            // the mouse event args as the event data.
            dropDown.Close();
            SetState(false);
            if (SelectedItemChanged != null)
                SelectedItemChanged(this, e);
        }

        private void ListBox_DrawItem(object sender, DrawItemEventArgs e)
        {
            if (e.Index < 0)
                return;

            Font font = new Font(Font.FontFamily, 12, Font.Style);
            // For a selected item, the Selected flag is removed and SelectedItemBackColor becomes
            // its back color. This keeps the system highlight from being drawn and lets the fill
            // below use the custom color.
            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
                e = new DrawItemEventArgs(e.Graphics, font, e.Bounds, e.Index, e.State ^ DrawItemState.Selected, this.ForeColor, SelectedItemBackColor);

            e.DrawBackground();
            Color itemColor;

            // The hovered row gets HoverItemBackColor even when it is also selected; every other
            // row fills with the back color, which may have been replaced above.
            if (e.Index == prevIndex)
                itemColor = HoverItemBackColor;
            else
                itemColor = e.BackColor;

            using (SolidBrush brush = new SolidBrush(itemColor))
                e.Graphics.FillRectangle(brush, e.Bounds);

            DrawItem(listBox.Items[e.Index].ToString(), e);
        }

        /// <summary>
        /// Draws the text vertically centred without wrapping, using the control's Font and
        /// ForeColor; derived classes can override it to draw items differently.
        /// </summary>
        protected virtual void DrawItem(string item, DrawItemEventArgs e)
        {
            using (Brush brush = new SolidBrush(this.ForeColor))
            {
                var strFormat = new StringFormat
                {
                    LineAlignment = StringAlignment.Center,
                    FormatFlags = StringFormatFlags.NoWrap,
                };
                e.Graphics.DrawString(item, this.Font, brush, e.Bounds, strFormat);
            }
        }

        private void AdvancedCombobox_EnabledChanged(object sender, EventArgs e)
        {
            button.Enabled = this.Enabled;
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // While open, a click closes the list. Otherwise the panel is first resized to the
            // current item count, then shown under the button, and the list box gets focus.
            if (_opened)
            {
                dropDown.Close();
                SetState(false);
            }
            else
            {
                UpdateHeight();
                dropDown.Show(button);
                SetState(true);
                listBox.Focus();
            }
        }

        void DropDownClosed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            // When the drop-down closes while the cursor is over this control, the state is left
            // open. The button click handler then sees _opened as true and closes the list instead
            // of showing it again. A close anywhere else resets the state at once.
            if (!this.ClientRectangle.Contains(this.PointToClient(Cursor.Position)))
                SetState(false);
        }

        public void UpdateHeight()
        {
            // Height is one 30-pixel row per item, capped at the panel's maximum: 5 items give
            // 150, and 20 items give 600, capped to the default 330. With no items the list box
            // height is 0, while the panel's one-row minimum size keeps the panel at 30.
            panel.Size = listBox.Size = new Size(_listWidth, Math.Min((listBox.Items.Count * _lineHeight), panel.MaximumSize.Height));
        }

        void UpdateText()
        {
            // With no selection the button shows a single space.
            button.Text = listBox.SelectedItem != null ? listBox.SelectedItem.ToString() : " ";
        }

        /// <summary>
        /// Button that records whether the mouse is over it and paints its own background, a
        /// right-aligned image and left-aligned text.
        /// </summary>
        private class AdvancedComboBoxButton : HoverButton
        {
            bool _isHover;
            public AdvancedComboBoxButton()
            {
                this.MouseEnter += new EventHandler(OnMouseEnter);
                this.MouseLeave += new EventHandler(OnMouseLeave);
            }

            private void OnMouseLeave(object sender, EventArgs e)
            {
                _isHover = false;
            }

            private void OnMouseEnter(object sender, EventArgs e)
            {
                _isHover = true;
            }
            protected override void OnPaint(PaintEventArgs e)            {

                // The hover color is used only while the button is enabled and the mouse is over
                // it.
                var bgColor = this.Enabled && _isHover ? this.HoverColor : this.BackColor;
                    

                e.Graphics.Clear(bgColor);
                e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SystemDefault;
                TextFormatFlags flags = TextFormatFlags.VerticalCenter;
                Rectangle r = this.Bounds;
                if (this.Image != null)
                {
                    // The image sits at the right edge, vertically centred, and the text area
                    // shrinks by the image width. With a 120-pixel button and a 16-pixel image,
                    // the image starts at x=104 and the text spans x=3 to 101.
                    r.Width -= this.Image.Width;
                    // A disabled button draws a grayed copy of the image made by
                    // ToolStripRenderer.
                    if (this.Enabled)
                        e.Graphics.DrawImage(this.Image, new Rectangle(r.Width, (this.Height - this.Image.Height) / 2, this.Image.Width, this.Image.Height));
                    else
                        e.Graphics.DrawImage(ToolStripRenderer.CreateDisabledImage(this.Image), new Rectangle(r.Width, (this.Height - this.Image.Height) / 2, this.Image.Width, this.Image.Height));
                }
                // Text gets 3 pixels of padding on each side and is drawn in a fixed gray when the
                // button is disabled.
                if (!String.IsNullOrEmpty(this.Text))
                {
                    int padding = 3;
                    Point p = new Point(padding, 0);
                    TextRenderer.DrawText(e.Graphics, this.Text, this.Font, new Rectangle(p, new Size(r.Width - p.X - padding, this.Height)), 
                        this.Enabled ? this.ForeColor : Color.FromArgb(100,100,100), flags);
                }
            }
        }
    }
}
