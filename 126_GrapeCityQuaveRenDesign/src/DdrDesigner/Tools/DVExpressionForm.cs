/*
 * Hosts an expression editor in a resizable tool window with OK and Cancel buttons, and checks the
 * typed text before an OK close is allowed. The constructor stores the designer host as the
 * service provider before building the controls, because the editor and both buttons receive it in
 * their constructors. It then sets the editor up for the given context. The Expression property
 * reads and writes the editor's text directly. On closing, that text goes through the property's
 * type converter, and a conversion error keeps an OK-closed dialog open and shows the message.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Security.Permissions;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Editors;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.Viewer.Win;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    public class DVExpressionForm : Form
    {
        private Panel pnlBottomButtons;
        private ButtonEx btnOk;
        private ButtonEx btnCancel;
        private ExpressionEditor expressionEditor;
        private readonly IServiceProvider serviceProvider;
        private readonly ITypeDescriptorContext context;
        private readonly System.ComponentModel.Container components;

        internal DVExpressionForm( System.ComponentModel.Design.IDesignerHost host, ITypeDescriptorContext context )
        {
            this.context = context;
            // Must be assigned before InitializeComponent, which passes serviceProvider to the
            // ExpressionEditor and ButtonEx constructors; assigned afterwards, they would receive
            // null.
            serviceProvider = host;
            InitializeComponent( );
            this.Font = DefaultFontFactory.DefaultWinFormsFont;
            // Runs after InitializeComponent because expressionEditor is only created there.
            expressionEditor.InitializeDvChartEditor(context, host);
            KeyPreview = true;
        }

        /// <summary>
        /// Overriden form closing event
        /// </summary>
        /// <param name="e"></param>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Validation only happens when the context can supply an IExpressionEvaluatorService;
            // without one, the dialog closes with no check of the text.
            if (context != null && DesignerHelpers.GetServiceFromTypeDescriptorContext(typeof(IExpressionEvaluatorService), context) is IExpressionEvaluatorService)
            {
                try
                {
                    if (context.PropertyDescriptor.Converter != null)
                        context.PropertyDescriptor.Converter.ConvertFromString(context, Expression);
                }
                catch (Exception _exception)
                {
                    // A failed conversion blocks closing only when the result is OK; any other
                    // close lets the error pass without a message.
                    if (DialogResult == DialogResult.OK)
                    {
                        e.Cancel = true;
                        MessageBox.Show(this, _exception.Message, CommonResources.ErrorString, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
            base.OnClosing(e);
        }

        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            this.expressionEditor = new ExpressionEditor(serviceProvider);
            this.pnlBottomButtons = new PanelEx();
            this.btnCancel = new ButtonEx(serviceProvider, null);
            this.btnOk = new ButtonEx(serviceProvider, null);
            this.pnlBottomButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // expressionEditor
            // 
            this.expressionEditor.Dock = DockStyle.Fill;
            this.expressionEditor.Expression = "";
            this.expressionEditor.Location = new System.Drawing.Point(0, 0);
            this.expressionEditor.Name = "expressionEditor";
            this.expressionEditor.Size = new System.Drawing.Size(608, 405);
            this.expressionEditor.TabIndex = 0;
            // 
            // pnlBottomButtons
            // 
            this.pnlBottomButtons.Controls.Add(this.btnCancel);
            this.pnlBottomButtons.Controls.Add(this.btnOk);
            this.pnlBottomButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlBottomButtons.Location = new System.Drawing.Point(0, 405);
            this.pnlBottomButtons.Name = "pnlBottomButtons";
            this.pnlBottomButtons.Size = new System.Drawing.Size(608, 40);
            this.pnlBottomButtons.TabIndex = 1;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(520, 10);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = CommonResources.ExpressionEditorFormCancelButtonText;
            // 
            // btnOk
            // 
            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOk.DialogResult = DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(440, 10);
            this.btnOk.Name = "btnOk";
            this.btnOk.TabIndex = 0;
            this.btnOk.Text = CommonResources.ExpressionEditorFormOKButtonText;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(609, 405);
            this.Controls.Add(this.expressionEditor);
            this.Controls.Add(this.pnlBottomButtons);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = "ExpressionForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = CommonResources.ExpressionEditorFormTitle;
            this.ShowInTaskbar = false;
            this.pnlBottomButtons.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #region Public properties

        public string Expression
        {
            get { return expressionEditor.Expression; }
            set { expressionEditor.Expression = value; }
        }
        #endregion

        [System.Security.Permissions.UIPermission(System.Security.Permissions.SecurityAction.LinkDemand, Window = System.Security.Permissions.UIPermissionWindow.AllWindows)]
        protected override bool ProcessDialogKey( Keys keyData )
        {
            // Escape closes the form here, and the key is still handed on to the base handling
            // afterwards.
            if( keyData == Keys.Escape )
            {
                Close();
            }
            return base.ProcessDialogKey( keyData );
        }
    }
}
