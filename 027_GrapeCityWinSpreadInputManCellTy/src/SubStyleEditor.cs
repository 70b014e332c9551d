/*
 * Edits a SubStyle's bold flag, underline flag, back color and fore color through two check boxes
 * and two ColorEditor drop-downs. Value copies an incoming style into a private working instance
 * and pushes its fields into the controls. Each control's change handler writes its one field back
 * into that instance and raises ValueChanged. RestoredValue keeps a separate copy, taken whenever
 * focus enters the control. Color errors are shown through an ErrorProvider, and an error still
 * present on leaving an editor reverts that editor.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Win.Spread.InputMan.CellType.Design;
using GrapeCity.Win.Spread;
namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    internal class SubStyleEditor : UserControl,IPropertyBindable
    {
        /// <summary>
        /// The right-column controls are moved to one pixel past the middle, so with the designed
        /// width of 281 they start at x = 141; both color editors get half the width less this
        /// control's horizontal margins.
        /// </summary>
        public SubStyleEditor()
        {
            InitializeComponent();
            lblBackColor.Text = SR.GetString("SubStyleEditor.lblBackColor");
            lblForeColor.Text = SR.GetString("SubStyleEditor.lblForeColor");
            ckbBold.Text = SR.GetString("SubStyleEditor.ckbBold");
            ckbUnderline.Text = SR.GetString("SubStyleEditor.ckbUnderline");
            lblBackColor.Location = new Point(Width / 2 + 1, lblBackColor.Location.Y);
            colorComboBoxBackColor.Location = new Point(Width / 2 + 1, colorComboBoxBackColor.Location.Y);
            ckbUnderline.Location = new Point(Width / 2 + 1, ckbUnderline.Location.Y);
            colorComboBoxForeColor.Width = Width / 2 - Margin.Left - Margin.Right;
            colorComboBoxBackColor.Width = Width / 2 - Margin.Left - Margin.Right;


        }
        /// <summary>
        /// Working copy edited by the controls; Value clones on the way in and out, so it is never
        /// handed out directly.
        /// </summary>
        private SubStyle _value = new SubStyle();
        private SubStyle _restoredSubStyle = new SubStyle();
        /// <summary>
        /// 値が変更されたとき発生します。
        /// </summary>
        public event EventHandler ValueChanged;

        /// <summary>
        /// Disabling the whole control also blocks every child editor.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ReadOnly
        {
            get
            {
                return _readOnly;
            }
            set
            {
                _readOnly = value;
                if (value == true)
                {
                    Enabled = false;
                }
                else
                {
                    Enabled = true;
                }
            }
        }

        /// <summary>
        /// A non-null value must be a SubStyle; null resets the working copy to a default SubStyle.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object Value
        {
            get { return _value.Clone(); }
            set
            {
                if (value != null)
                {
                    _value = (value as SubStyle).Clone() as SubStyle;
                }
                else
                {
                    _value = new SubStyle();
                }
                // When a check box's state differs, assigning it raises CheckedChanged, so the
                // handlers below write the same value back and raise ValueChanged while this
                // setter runs.
                ckbBold.Checked = _value.Bold;
                ckbUnderline.Checked = _value.UnderLine;
                colorComboBoxBackColor.Value = _value.BackColor;
                colorComboBoxForeColor.Value = _value.ForeColor;
            }
        }
        [Browsable(false)]
        public Type[] CanBindTypes
        {
            get { return new Type[] { typeof(SubStyle) }; }
        }

        /// <summary>
        /// Both accessors clone, so the snapshot stays independent of any reference passed in or
        /// handed out.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object RestoredValue
        {
            get
            {
                return _restoredSubStyle.Clone();
            }
            set
            {
                if (value != null)
                {
                    _restoredSubStyle = (value as SubStyle).Clone() as SubStyle;
                }
                else
                {
                    _restoredSubStyle = new SubStyle();
                }
            }
        }
        /// <summary>
        /// ValueChanagedイベントを発生させます。
        /// </summary>
        protected virtual void OnValueChanged(EventArgs e)
        {
            if (ValueChanged != null)
                ValueChanged(this, e);
        }

        /// <summary>
        /// If the editor's Value is not a Color, for example null, the cast throws, the message is
        /// shown beside the editor, the old fore color is kept and no ValueChanged is raised.
        /// </summary>
        private void colorComboBoxForeColor_ModifiedChanged(object sender, EventArgs e)
        {
            try
            {
                errorProvider.SetError(colorComboBoxForeColor, string.Empty);
                _value.ForeColor = (Color)colorComboBoxForeColor.Value;
                OnValueChanged(e);
            }
            catch (Exception ex)
            {
                errorProvider.SetError(colorComboBoxForeColor, ex.Message);
            }
        }

        /// <summary>
        /// Same pattern as the fore color handler, for the back color.
        /// </summary>
        private void colorComboBoxBackColor_ModifiedChanged(object sender, EventArgs e)
        {
            try
            {
                errorProvider.SetError(colorComboBoxBackColor, string.Empty);
                _value.BackColor = (Color)colorComboBoxBackColor.Value;
                OnValueChanged(e);
            }
            catch (Exception ex)
            {
                errorProvider.SetError(colorComboBoxBackColor, ex.Message);
            }
        }

        /// <summary>
        /// Unlike the color handlers there is no cast here, so there is no error handling.
        /// </summary>
        private void ckbBold_CheckedChanged(object sender, EventArgs e)
        {
            _value.Bold = ckbBold.Checked;
            OnValueChanged(e);
        }

        private void ckbUnderline_CheckedChanged(object sender, EventArgs e)
        {
            _value.UnderLine = ckbUnderline.Checked;
            OnValueChanged(e);
        }

        /// <summary>
        /// The snapshot is taken after base.OnEnter, so Enter handlers run before it exists.
        /// </summary>
        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            RestoredValue = Value;
        }

        #region フィールドのデザイナ
        private ColorEditor colorComboBoxForeColor;
        private ColorEditor colorComboBoxBackColor;
        private System.Windows.Forms.Label lblForeColor;
        private System.Windows.Forms.CheckBox ckbBold;
        private System.Windows.Forms.Label lblBackColor;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.ErrorProvider errorProvider;
        private System.Windows.Forms.CheckBox ckbUnderline;
        private System.ComponentModel.IContainer components;
        private bool _readOnly;

        /// <summary>
        /// Three columns, two of 50% split by a fixed 6-pixel gap; row 0 holds the labels, row 1
        /// holds fore color on the left and back color on the right, and row 2 holds Bold and
        /// Underline.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.colorComboBoxBackColor = new ColorEditor();
            this.colorComboBoxForeColor = new ColorEditor();
            this.lblForeColor = new System.Windows.Forms.Label();
            this.ckbBold = new System.Windows.Forms.CheckBox();
            this.lblBackColor = new System.Windows.Forms.Label();
            this.ckbUnderline = new System.Windows.Forms.CheckBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // colorComboBoxBackColor
            // 
            this.colorComboBoxBackColor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.colorComboBoxBackColor.Location = new System.Drawing.Point(146, 18);
            this.colorComboBoxBackColor.Margin = new System.Windows.Forms.Padding(3, 3, 16, 3);
            this.colorComboBoxBackColor.Name = "colorComboBoxBackColor";
            this.colorComboBoxBackColor.Size = new System.Drawing.Size(119, 20);
            this.colorComboBoxBackColor.TabIndex = 3;
            this.colorComboBoxBackColor.Value = System.Drawing.Color.Empty;
            this.colorComboBoxBackColor.ErrorRaised += new System.EventHandler<ErrorEventArgs>(this.colorComboBoxBackColor_ErrorRaised);
            this.colorComboBoxBackColor.ValueChanged += new System.EventHandler(this.colorComboBoxBackColor_ModifiedChanged);
            this.colorComboBoxBackColor.ErrorDisappered += new System.EventHandler(this.colorComboBoxBackColor_ErrorDisappered);
            this.colorComboBoxBackColor.Leave += new System.EventHandler(this.colorComboBoxBackColor_Leave);
            // 
            // colorComboBoxForeColor
            // 
            this.colorComboBoxForeColor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.colorComboBoxForeColor.Location = new System.Drawing.Point(3, 18);
            this.colorComboBoxForeColor.Margin = new System.Windows.Forms.Padding(3, 3, 16, 3);
            this.colorComboBoxForeColor.Name = "colorComboBoxForeColor";
            this.colorComboBoxForeColor.Size = new System.Drawing.Size(118, 20);
            this.colorComboBoxForeColor.TabIndex = 1;
            this.colorComboBoxForeColor.Value = System.Drawing.Color.Empty;
            this.colorComboBoxForeColor.ErrorRaised += new System.EventHandler<ErrorEventArgs>(this.colorComboBoxForeColor_ErrorRaised);
            this.colorComboBoxForeColor.ValueChanged += new System.EventHandler(this.colorComboBoxForeColor_ModifiedChanged);
            this.colorComboBoxForeColor.ErrorDisappered += new System.EventHandler(this.colorComboBoxForeColor_ErrorDisappered);
            this.colorComboBoxForeColor.Leave += new System.EventHandler(this.colorComboBoxForeColor_Leave);
            // 
            // lblForeColor
            // 
            this.lblForeColor.AutoSize = true;
            this.lblForeColor.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lblForeColor.Location = new System.Drawing.Point(0, 2);
            this.lblForeColor.Margin = new System.Windows.Forms.Padding(0);
            this.lblForeColor.Name = "lblForeColor";
            this.lblForeColor.Size = new System.Drawing.Size(137, 13);
            this.lblForeColor.TabIndex = 0;
            this.lblForeColor.Text = "ForeColor:";
            // 
            // ckbBold
            // 
            this.ckbBold.AutoSize = true;
            this.ckbBold.Location = new System.Drawing.Point(3, 46);
            this.ckbBold.Name = "ckbBold";
            this.ckbBold.Size = new System.Drawing.Size(47, 17);
            this.ckbBold.TabIndex = 4;
            this.ckbBold.Text = "Bold";
            this.ckbBold.CheckedChanged += new System.EventHandler(this.ckbBold_CheckedChanged);
            // 
            // lblBackColor
            // 
            this.lblBackColor.AutoSize = true;
            this.lblBackColor.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lblBackColor.Location = new System.Drawing.Point(143, 2);
            this.lblBackColor.Margin = new System.Windows.Forms.Padding(0);
            this.lblBackColor.Name = "lblBackColor";
            this.lblBackColor.Size = new System.Drawing.Size(138, 13);
            this.lblBackColor.TabIndex = 2;
            this.lblBackColor.Text = "BackColor:";
            // 
            // ckbUnderline
            // 
            this.ckbUnderline.AutoSize = true;
            this.ckbUnderline.Location = new System.Drawing.Point(146, 46);
            this.ckbUnderline.Name = "ckbUnderline";
            this.ckbUnderline.Size = new System.Drawing.Size(71, 17);
            this.ckbUnderline.TabIndex = 5;
            this.ckbUnderline.Text = "Underline";
            this.ckbUnderline.CheckedChanged += new System.EventHandler(this.ckbUnderline_CheckedChanged);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 6F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.lblForeColor, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.ckbBold, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.colorComboBoxBackColor, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this.colorComboBoxForeColor, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.lblBackColor, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.ckbUnderline, 2, 2);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 4;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 15F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 1F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(281, 70);
            this.tableLayoutPanel1.TabIndex = 6;
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // SubStyleEditor
            // 
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "SubStyleEditor";
            this.Size = new System.Drawing.Size(281, 70);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);

        }
        /// <summary>
        /// The components container owns the ErrorProvider, so disposing it releases that provider.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
                components.Dispose();
            base.Dispose(disposing);
        }
        #endregion

        private void colorComboBoxBackColor_ErrorDisappered(object sender, EventArgs e)
        {
            errorProvider.SetError(colorComboBoxBackColor, string.Empty);
        }

        /// <summary>
        /// The shown message is what Leave later checks to decide whether to revert.
        /// </summary>
        private void colorComboBoxBackColor_ErrorRaised(object sender, ErrorEventArgs e)
        {
            errorProvider.SetError(colorComboBoxBackColor, e.GetException().Message);
        }

        /// <summary>
        /// An error still shown on leaving reverts the editor to its own RestoredValue and clears
        /// the message; this also covers a value that failed the cast in the change handler.
        /// </summary>
        private void colorComboBoxBackColor_Leave(object sender, EventArgs e)
        {
            if (errorProvider.GetError(colorComboBoxBackColor) != string.Empty)
            {
                colorComboBoxBackColor.Value = colorComboBoxBackColor.RestoredValue;
                errorProvider.SetError(colorComboBoxBackColor, string.Empty);
            }
        }

        /// <summary>
        /// Same revert-on-leave rule for the fore color editor.
        /// </summary>
        private void colorComboBoxForeColor_Leave(object sender, EventArgs e)
        {
            if (errorProvider.GetError(colorComboBoxForeColor) != string.Empty)
            {
                colorComboBoxForeColor.Value = colorComboBoxForeColor.RestoredValue;
                errorProvider.SetError(colorComboBoxForeColor, string.Empty);
            }
        }

        private void colorComboBoxForeColor_ErrorDisappered(object sender, EventArgs e)
        {
            errorProvider.SetError(colorComboBoxForeColor, string.Empty);
        }



        /// <summary>
        /// Fore color counterpart of the back color ErrorRaised handler.
        /// </summary>
        private void colorComboBoxForeColor_ErrorRaised(object sender, ErrorEventArgs e)
        {
            errorProvider.SetError(colorComboBoxForeColor, e.GetException().Message);
        }
    }
}
