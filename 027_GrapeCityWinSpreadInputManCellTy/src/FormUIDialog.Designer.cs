using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    internal abstract class FormUI : Form
    {
        private IWindowsFormsEditorService _editorService;
        private object _value;

        public virtual object Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
            }
        }

        public virtual void Start(ITypeDescriptorContext context, IWindowsFormsEditorService editorService, object value)
        {
            _editorService = editorService;
            _value = value;
        }

        public virtual void End()
        {
            _editorService = null;
            _value = null;
        }
    }

    internal class FormUIDialog : FormUI
    {
        Button _okButton;
        Button _noButton;

        public FormUIDialog()
        {
            InitializeComponent();

            this._okButton.Text = SR.GetString("DialogEditor.OkButton");
            this._noButton.Text = SR.GetString("DialogEditor.CancelButton");
        }

        void InitializeComponent()
        {
            this._okButton = new Button();
            this._noButton = new Button();
            this.SuspendLayout();
            // 
            // _okButton
            // 
            this._okButton.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right); 
            this._okButton.DialogResult = DialogResult.OK;
            this._okButton.Location = new System.Drawing.Point(152, 230);
            this._okButton.Name = "_okButton";
            this._okButton.Size = new System.Drawing.Size(80, 23);
            this._okButton.TabIndex = 0;
            this._okButton.UseVisualStyleBackColor = true;
            this._okButton.Click += new EventHandler(okButton_Click);
            // 
            // _noButton
            // 
            this._noButton.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right); 
            this._noButton.DialogResult = DialogResult.Cancel;
            this._noButton.Location = new System.Drawing.Point(238, 230);
            this._noButton.Name = "_noButton";
            this._noButton.Size = new System.Drawing.Size(80, 23);
            this._noButton.TabIndex = 1;
            this._noButton.UseVisualStyleBackColor = true;
            this._noButton.Click += new EventHandler(noButton_Click);
            // 
            // FormUIDialog
            // 
            this.AcceptButton = this._okButton;
            this.CancelButton = this._noButton;
            this.ClientSize = new System.Drawing.Size(330, 265);
            this.Controls.Add(this._noButton);
            this.Controls.Add(this._okButton);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormUIDialog";
            this.ShowIcon = false;
            this.ResumeLayout(false);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.ActiveControl = _okButton;
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            _noButton.Location = new System.Drawing.Point(ClientSize.Width - (_noButton.Size.Width + 12), ClientSize.Height - (_noButton.Size.Height + 12));
            _okButton.Location = new System.Drawing.Point(_noButton.Location.X - (_okButton.Size.Width + 12), ClientSize.Height - (_okButton.Size.Height + 12));
        }

        void noButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            OnCancelButtonClick();
        }

        void okButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            OnOkButtonClick();
        }

        internal virtual void OnCancelButtonClick()
        {
        }

        internal virtual void OnOkButtonClick()
        {
        }

        protected Button OkButton
        {
            get
            {
                return this._okButton;
            }
        }

        protected Button NoButton
        {
            get
            {
                return this._noButton;
            }
        }
    }
}
