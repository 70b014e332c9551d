/*
 * Shows one grouping member as a 20-pixel row: its label on the left and add, edit and delete
 * image buttons on the right. The buttons are shown only while the pointer is over the row. A
 * palette is chosen from the member's IsDynamic flag and from the selection state, and kept in
 * four colour fields. UpdateElements then copies that palette onto the row and the buttons. The
 * constructor must run InitializeComponent before assigning Member, because the Member setter
 * writes to the label and the buttons.
 */
namespace GrapeCity.QuaveRen.Design.GroupEditor
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix;

    internal class GroupEditorItem : UserControl
    {
        #region Private fields
        /// <summary>
        /// Defaults stay in use only until the constructor assigns Member, which replaces all four
        /// colours.
        /// </summary>
        Color _fillColor = Color.WhiteSmoke;
        Color _fillSubColor = Color.WhiteSmoke;
        Color _fillSupColor = Color.WhiteSmoke;
        Color _textColor = Color.WhiteSmoke;
        #endregion

        #region Public properties
        /// <summary>
        /// Changes only visibility, not colours, so hovering never needs UpdateElements.
        /// </summary>
        public bool ShowButtons
        {
            get { return _showButtons; }
            set 
            { 
                _showButtons = value; 
                // The three buttons always share one visibility state.
                DeleteButton.Visible = EditButton.Visible = AddButton.Visible = _showButtons;
            }
        }

        /// <summary>
        /// Needs Member to be set, because both branches read Member.IsDynamic. Selecting shifts
        /// every shade one step darker. For a dynamic member, the fill becomes SupAccentColor, the
        /// hover shade AccentColor and the click shade a fixed dark blue. The unselected branch
        /// rebuilds the same palette the Member setter uses.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                _isSelected = value;
                if (_isSelected)
                {
                    _fillColor = Member.IsDynamic ?
                        TxColors.SupAccentColor : Color.Gainsboro;

                    _fillSubColor = Member.IsDynamic ?
                        TxColors.AccentColor : Color.WhiteSmoke;

                    _fillSupColor = Member.IsDynamic ?
                        Color.FromArgb(33, 70, 131) : Color.DarkGray;
                }
                else 
                {                    
                    _fillColor = Member.IsDynamic ? 
                        TxColors.AccentColor : Color.WhiteSmoke;

                    _fillSubColor = Member.IsDynamic ? 
                        TxColors.SubAccentColor : Color.White;

                    _fillSupColor = Member.IsDynamic ? 
                        TxColors.SupAccentColor : Color.Gainsboro;
                }
                    // Text colour depends only on IsDynamic, not on selection. A static member
                    // gets the 60,60,60 grey here.
                    _textColor = Member.IsDynamic ? 
                        Color.White : Color.FromArgb(60, 60, 60);
                 
                // The new colours reach the controls only through this call.
                UpdateElements();
            }
        }

        /// <summary>
        /// The private setter is called only from the constructor, and the member it gets must not
        /// be null. It picks the palette, the label text and light or dark icons, so light icons
        /// sit on dynamic (accent) rows. It does not call UpdateElements, so the constructor has
        /// to.
        /// </summary>
        public TxMemberDesigner Member
        {
            get
            {
                return _member;
            }

            private set
            {
                _member = value;

                // Palette colors
                _fillColor = _member.IsDynamic ? 
                    TxColors.AccentColor : Color.WhiteSmoke;

                _fillSubColor = _member.IsDynamic ?
                        TxColors.SubAccentColor : Color.White;

                _fillSupColor = _member.IsDynamic ?
                        TxColors.SupAccentColor : Color.Gainsboro;

                _textColor = _member.IsDynamic ?
                       Color.White : Color.FromArgb(30,30,30);

                // Display name
                GroupNameLabel.Text = Member.Label;
                
                // images
                AddButton.Image = _member.IsDynamic ? 
                    Resources.GroupEditorResources.AddGroupLight : Resources.GroupEditorResources.AddGroup;

                // Each button's icon follows the same light-or-dark choice as AddButton.
                EditButton.Image = _member.IsDynamic ? 
                    Resources.GroupEditorResources.EditGroupLight : Resources.GroupEditorResources.EditGroup;

                DeleteButton.Image = _member.IsDynamic ? 
                    Resources.GroupEditorResources.DeleteGroupLight : Resources.GroupEditorResources.DeleteGroup;
            }
        }

        /// <summary>
        /// Write-only, and it overwrites the text the Member setter took from the member's Label.
        /// Whichever is assigned last is shown.
        /// </summary>
        public string Label 
        {
            set
            {
                GroupNameLabel.Text = value;
            }
        }

        /// <summary>
        /// Both Index and Level are fixed at construction, and callers can only read them.
        /// </summary>
        public int Index { get; private set; }

        public int Level { get; private set; }

        #endregion

        #region Private fields

        private bool _showButtons;
        private bool _isSelected;
        private TxMemberDesigner _member;
        private System.ComponentModel.IContainer components;
        private ImageButton DeleteButton;
        private ImageButton AddButton;
        private ImageButton EditButton;
        private System.Windows.Forms.Label GroupNameLabel;
        private System.Windows.Forms.ContextMenuStrip AddContextMenu;
        private System.Windows.Forms.ToolStripMenuItem groupToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem parentToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem childToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem beforeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem afterToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem totalToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem beforToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem afterToolStripMenuItem2;
        #endregion

        /// <summary>
        /// The member must not be null, because the Member setter reads its IsDynamic flag.
        /// </summary>
        public GroupEditorItem(TxMemberDesigner member, int index, int level)
        {
            InitializeComponent();
            Member = member;
            Index = index;
            Level = level;
            // MouseMove on the row itself plus MouseEnter on each child show the buttons. This
            // covers both bare surface and children.
            this.MouseMove += new MouseEventHandler(OnMouseMove);
            AddButton.MouseEnter += new EventHandler(OnMouseEnter);
            EditButton.MouseEnter += new EventHandler(OnMouseEnter);
            DeleteButton.MouseEnter += new EventHandler(OnMouseEnter);
            GroupNameLabel.MouseEnter += new EventHandler(OnMouseEnter);

            // Leaving any child hides the buttons. Moving back onto bare surface shows them again
            // through MouseMove.
            AddButton.MouseLeave += new EventHandler(OnMouseLeave);
            EditButton.MouseLeave += new EventHandler(OnMouseLeave);
            DeleteButton.MouseLeave += new EventHandler(OnMouseLeave);
            GroupNameLabel.MouseLeave += new EventHandler(OnMouseLeave);

            // Paints the palette chosen by the Member setter, then starts with the buttons hidden.
            UpdateElements();
            ShowButtons = false;
            this.DoubleBuffered = true; 
        }

        #region Main methods
        #region Private methods
        /// <summary>
        /// Buttons get the same normal colour as the row background, so they blend in until
        /// hovered. Pressing uses the darker shade and hovering uses the lighter one.
        /// </summary>
        private void UpdateElements()
        {
            this.BackColor = AddButton.BackColor = EditButton.BackColor = 
                DeleteButton.BackColor = DeleteButton.MainColor = EditButton.MainColor =
                AddButton.MainColor = _fillColor;

            AddButton.MainClickColor = EditButton.MainClickColor =
                DeleteButton.MainClickColor = _fillSupColor;
            AddButton.MainHoverColor = EditButton.MainHoverColor =
                DeleteButton.MainHoverColor = _fillSubColor;
            GroupNameLabel.ForeColor = _textColor;
        }

        #region Event handlers
        private void OnMouseMove(object sender, MouseEventArgs mouseEventArgs)
        {
            ShowButtons = true;
        }

        private void OnMouseEnter(object sender, EventArgs e)
        {
            ShowButtons = true;
        }

        private void OnMouseLeave(object sender, EventArgs e)
        {
            ShowButtons = false;
        }
        /// <summary>
        /// A 20-pixel vertical offset opens the menu just under the 20x20 button.
        /// </summary>
        private void AddButton_Click(object sender, EventArgs e)
        {
            AddContextMenu.Show(AddButton, new Point(0, 20));
        }

        /// <summary>
        /// Re-raises the click as this control's own Click, so clicking the name counts as clicking
        /// the row.
        /// </summary>
        private void GroupNameLabel_Click(object sender, EventArgs e)
        {
            InvokeOnClick(this, e);
        }
        #endregion // Event handlers
        #endregion Private methods
        #endregion Main methods
        #region Component Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components owns the add context menu, so disposing it also releases the menu.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.DeleteButton = new ImageButton();
            this.AddButton = new ImageButton();
            this.EditButton = new ImageButton();
            this.GroupNameLabel = new System.Windows.Forms.Label();
            this.AddContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.groupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.parentToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.childToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.beforeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.afterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.totalToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.beforToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.afterToolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.DeleteButton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.AddButton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.EditButton)).BeginInit();
            this.AddContextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // DeleteButton
            // 
            this.DeleteButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.DeleteButton.ImageLocation = "";
            this.DeleteButton.Location = new System.Drawing.Point(1445, 0);
            this.DeleteButton.MainClickColor = System.Drawing.Color.LightGray;
            this.DeleteButton.MainColor = System.Drawing.Color.WhiteSmoke;
            this.DeleteButton.MainHoverColor = System.Drawing.Color.White;
            this.DeleteButton.Margin = new System.Windows.Forms.Padding(0);
            this.DeleteButton.Name = "DeleteButton";
            this.DeleteButton.Size = new System.Drawing.Size(20, 20);
            this.DeleteButton.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.DeleteButton.TabIndex = 2;
            this.DeleteButton.TabStop = false;
            // 
            // AddButton
            // 
            this.AddButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.AddButton.ImageLocation = "";
            this.AddButton.Location = new System.Drawing.Point(1405, 0);
            this.AddButton.MainClickColor = System.Drawing.Color.LightGray;
            this.AddButton.MainColor = System.Drawing.Color.WhiteSmoke;
            this.AddButton.MainHoverColor = System.Drawing.Color.White;
            this.AddButton.Margin = new System.Windows.Forms.Padding(0);
            this.AddButton.Name = "AddButton";
            this.AddButton.Size = new System.Drawing.Size(20, 20);
            this.AddButton.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.AddButton.TabIndex = 3;
            this.AddButton.TabStop = false;
            this.AddButton.Click += new System.EventHandler(this.AddButton_Click);
            // 
            // EditButton
            // 
            this.EditButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.EditButton.ImageLocation = "";
            this.EditButton.Location = new System.Drawing.Point(1425, 0);
            this.EditButton.MainClickColor = System.Drawing.Color.LightGray;
            this.EditButton.MainColor = System.Drawing.Color.WhiteSmoke;
            this.EditButton.MainHoverColor = System.Drawing.Color.White;
            this.EditButton.Margin = new System.Windows.Forms.Padding(0);
            this.EditButton.Name = "EditButton";
            this.EditButton.Size = new System.Drawing.Size(20, 20);
            this.EditButton.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.EditButton.TabIndex = 4;
            this.EditButton.TabStop = false;
            // 
            // GroupNameLabel
            // 
            this.GroupNameLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.GroupNameLabel.AutoEllipsis = true;
            this.GroupNameLabel.Location = new System.Drawing.Point(5, 0);
            this.GroupNameLabel.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.GroupNameLabel.Name = "GroupNameLabel";
            this.GroupNameLabel.Size = new System.Drawing.Size(1393, 20);
            this.GroupNameLabel.TabIndex = 5;
            this.GroupNameLabel.Text = "This Is A Group Name";
            this.GroupNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.GroupNameLabel.Click += new System.EventHandler(this.GroupNameLabel_Click);
            // 
            // AddContextMenu
            // 
            this.AddContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.groupToolStripMenuItem,
            this.toolStripMenuItem2,
            this.totalToolStripMenuItem});
            this.AddContextMenu.Name = "contextMenuStrip1";
            this.AddContextMenu.Size = new System.Drawing.Size(108, 54);
            // 
            // groupToolStripMenuItem
            // 
            this.groupToolStripMenuItem.BackColor = System.Drawing.SystemColors.Control;
            this.groupToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.parentToolStripMenuItem,
            this.childToolStripMenuItem,
            this.toolStripMenuItem1,
            this.beforeToolStripMenuItem,
            this.afterToolStripMenuItem});
            this.groupToolStripMenuItem.Image = global::GrapeCity.QuaveRen.Design.Resources.GroupEditorResources.Group;
            this.groupToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Lime;
            this.groupToolStripMenuItem.Name = "groupToolStripMenuItem";
            this.groupToolStripMenuItem.Size = new System.Drawing.Size(107, 22);
            this.groupToolStripMenuItem.Text = "Group";
            // 
            // parentToolStripMenuItem
            // 
            this.parentToolStripMenuItem.Image = global::GrapeCity.QuaveRen.Design.Resources.GroupEditorResources.GroupParent;
            this.parentToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Lime;
            this.parentToolStripMenuItem.Name = "parentToolStripMenuItem";
            this.parentToolStripMenuItem.Size = new System.Drawing.Size(108, 22);
            this.parentToolStripMenuItem.Text = "Parent";
            // 
            // childToolStripMenuItem
            // 
            this.childToolStripMenuItem.Image = global::GrapeCity.QuaveRen.Design.Resources.GroupEditorResources.GroupChild;
            this.childToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Lime;
            this.childToolStripMenuItem.Name = "childToolStripMenuItem";
            this.childToolStripMenuItem.Size = new System.Drawing.Size(108, 22);
            this.childToolStripMenuItem.Text = "Child";
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(105, 6);
            // 
            // beforeToolStripMenuItem
            // 
            this.beforeToolStripMenuItem.Image = global::GrapeCity.QuaveRen.Design.Resources.GroupEditorResources.GroupBefore;
            this.beforeToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Lime;
            this.beforeToolStripMenuItem.Name = "beforeToolStripMenuItem";
            this.beforeToolStripMenuItem.Size = new System.Drawing.Size(108, 22);
            this.beforeToolStripMenuItem.Text = "Before";
            // 
            // afterToolStripMenuItem
            // 
            this.afterToolStripMenuItem.Image = global::GrapeCity.QuaveRen.Design.Resources.GroupEditorResources.GroupAfter;
            this.afterToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Lime;
            this.afterToolStripMenuItem.Name = "afterToolStripMenuItem";
            this.afterToolStripMenuItem.Size = new System.Drawing.Size(108, 22);
            this.afterToolStripMenuItem.Text = "After";
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(104, 6);
            // 
            // totalToolStripMenuItem
            // 
            this.totalToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.beforToolStripMenuItem,
            this.afterToolStripMenuItem2});
            this.totalToolStripMenuItem.Image = global::GrapeCity.QuaveRen.Design.Resources.GroupEditorResources.Total;
            this.totalToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Lime;
            this.totalToolStripMenuItem.Name = "totalToolStripMenuItem";
            this.totalToolStripMenuItem.Size = new System.Drawing.Size(107, 22);
            this.totalToolStripMenuItem.Text = "Total";
            // 
            // beforToolStripMenuItem
            // 
            this.beforToolStripMenuItem.Image = global::GrapeCity.QuaveRen.Design.Resources.GroupEditorResources.TotalBefore;
            this.beforToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Lime;
            this.beforToolStripMenuItem.Name = "beforToolStripMenuItem";
            this.beforToolStripMenuItem.Size = new System.Drawing.Size(108, 22);
            this.beforToolStripMenuItem.Text = "Before";
            // 
            // afterToolStripMenuItem2
            // 
            this.afterToolStripMenuItem2.Image = global::GrapeCity.QuaveRen.Design.Resources.GroupEditorResources.TotalAfter;
            this.afterToolStripMenuItem2.ImageTransparentColor = System.Drawing.Color.Lime;
            this.afterToolStripMenuItem2.Name = "afterToolStripMenuItem2";
            this.afterToolStripMenuItem2.Size = new System.Drawing.Size(108, 22);
            this.afterToolStripMenuItem2.Text = "After";
            // 
            // TxGroupEditorItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.GroupNameLabel);
            this.Controls.Add(this.EditButton);
            this.Controls.Add(this.AddButton);
            this.Controls.Add(this.DeleteButton);
            this.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "TxGroupEditorItem";
            this.Size = new System.Drawing.Size(1465, 20);
            ((System.ComponentModel.ISupportInitialize)(this.DeleteButton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.AddButton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.EditButton)).EndInit();
            this.AddContextMenu.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
