/*
 * Implements the designer's IUIService by handing the standard dialog, message, error and style
 * calls to the host environment's UI service, and adds report-designer helpers on top. The
 * in-place text editor is shown by adding the text item designer's own editor as a child control
 * and is removed again on exit. The designer service, when present, is told when edit mode is
 * entered or left and when a context menu opens, and it can cancel or take over those actions.
 * Code editor and preview services are created and registered the first time they are requested.
 * CredentialsDialog is a small form that asks for a user name and password for a named data
 * source.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Commands;
using GrapeCity.QuaveRen.Design.DdrDesigner.Data;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Design.Properties;
using GrapeCity.QuaveRen.Design.DdrDesigner.Editors;
using GrapeCity.QuaveRen.Design.DdrDesigner.Ribbon;
using GrapeCity.QuaveRen.Design.IntelliSense;
using GrapeCity.QuaveRen.Design.Win.Ribbon;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.Design.Win.Internal.UI;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI
{
    internal sealed class CoreUIService : IUIService
    {
        /// <summary>
        /// Kept so services can be looked up on demand; the constructor rejects null, so it is
        /// never null afterwards.
        /// </summary>
        private readonly IServiceProvider _serviceProvider;
        private readonly IServiceContainer _serviceContainer;
        /// <summary>
        /// Fetched once at construction and may be null; every forwarding member below uses
        /// null-conditional calls, so a missing host service gives default results instead of
        /// exceptions.
        /// </summary>
        private readonly IUIService _environmentUIService;
        private IMenuCommandService _menuService;
        private ArDesigner.IARDesignerService _eudService;
        private bool? _isCommandBarMenuService;

        public CoreUIService(IServiceProvider serviceProvider)
        {
            if (serviceProvider == null)
                throw new ArgumentNullException("serviceProvider");
            _serviceProvider = serviceProvider;
            _environmentUIService = _serviceProvider.GetService(typeof(IUIService)) as IUIService;
            _serviceContainer = serviceProvider.GetService(typeof(IServiceContainer)) as IServiceContainer;
        }

        /// <summary>
        /// Lazily cached, but only once a non-null service is found: a null result is not stored,
        /// so the lookup runs again on the next access.
        /// </summary>
        private IMenuCommandService MenuService => _menuService ?? (_menuService = _serviceContainer?.GetService(typeof(IMenuCommandService)) as IMenuCommandService);
        private ArDesigner.IARDesignerService EUDService => _eudService ?? (_eudService = _serviceProvider.GetService(typeof(ArDesigner.IARDesignerService)) as ArDesigner.IARDesignerService);

        /// <summary>
        /// The in-place editor is by convention the designer's first child control, so this returns
        /// null when there is no child or the first child is not a RichTextBox.
        /// </summary>
        internal RichTextBox GetInPlaceEditor(ReportComponentDesigner forComponentDesigner)
        {
            if (forComponentDesigner == null || forComponentDesigner.Controls.Count == 0)
                return null;
            return forComponentDesigner.Controls[0] as RichTextBox;
        }

        /// <summary>
        /// Same as the three-argument overload with force set to false.
        /// </summary>
        internal bool TryToDestroyInPlaceEditor(TextItemDesigner textBoxDesigner, ExitType exitType)
        {
            return TryToDestroyInPlaceEditor(textBoxDesigner, exitType, false);
        }

        /// <summary>
        /// Returns true when no editor remains, including when the designer is null or does not
        /// hold exactly one child control. It returns false only when the exit is Ok and
        /// ValidateValue(force) returns true; in that case the editor stays attached and only the
        /// surface is repainted.
        /// </summary>
        internal bool TryToDestroyInPlaceEditor(TextItemDesigner textBoxDesigner, ExitType exitType, bool force)
        {
            if (textBoxDesigner == null)
                return true;
            if (textBoxDesigner.Controls.Count == 1)
            {
                if (!(textBoxDesigner.Controls[0] is InPlaceTextEditor editor))
                    return true;
                if (exitType == ExitType.Ok && editor.ValidateValue(force))
                {
                    textBoxDesigner.BehaviorService.Invalidate();
                    return false;
                }
                // Removing the editor, repainting and then notifying the designer service happen
                // in this order, so handlers of OnEditModeExit see the editor already detached.
                textBoxDesigner.Controls.Remove(editor);
                textBoxDesigner.BehaviorService.Invalidate();
                if (EUDService != null)
                    EUDService.OnEditModeExit(textBoxDesigner.ReportItem, exitType);
            }
            return true;
        }

        /// <summary>
        /// Returns null when the designer is null, an editor is already the first child, or the
        /// designer service sets cancel; otherwise it reuses the designer's Editor instance.
        /// </summary>
        internal InPlaceTextEditor ShowInPlaceEditor(TextItemDesigner textBoxDesigner)
        {
            if (textBoxDesigner == null || (textBoxDesigner.Controls.Count != 0 && textBoxDesigner.Controls[0] is InPlaceTextEditor))
                return null;
            bool cancel = false;
            if (EUDService != null)
                EUDService.OnEditModeEntering(textBoxDesigner.ReportItem, ref cancel);
            if (cancel)
                return null;
            InPlaceTextEditor textEdit = textBoxDesigner.Editor;
            // Synchronised before it is attached, so the editor shows the component's current
            // value as soon as it appears.
            textEdit.SynchEditorWithComponent();
            textBoxDesigner.Controls.Add(textEdit);
            return textEdit;
        }

        /// <summary>
        /// Checks only whether the first child control has focus, whatever its type.
        /// </summary>
        public bool IsInPlaceEditorActive(ReportComponentDesigner componentDesigner)
        {
            if (componentDesigner == null || componentDesigner.Controls.Count == 0)
                return false;
            return componentDesigner.Controls[0].Focused;
        }

        /// <summary>
        /// If no ICodeEditor is registered, one is created and added to the service container
        /// without promotion. When the container is null, nothing is registered and a new editor is
        /// created on every call.
        /// </summary>
        internal ICodeEditor GetCodeEditor()
        {
            var editor = _serviceProvider.GetService(typeof(ICodeEditor)) as ICodeEditor;
            if (editor == null)
            {
                editor = new CodeEditor(_serviceProvider);
                _serviceContainer?.AddService(typeof(ICodeEditor), editor, false);
            }

            return editor;
        }

        /// <summary>
        /// True only when the registered editor is the concrete CodeEditor type and is both visible
        /// and able to take focus; any other registered ICodeEditor gives false.
        /// </summary>
        internal bool IsCodeEditorCanFocus
        {
            get
            {
                if (_serviceProvider.GetService(typeof(ICodeEditor)) is CodeEditor editor)
                    return editor.Visible && editor.CanFocus;
                return false;
            }
        }

        /// <summary>
        /// Follows the same create-and-register pattern as GetCodeEditor, using CorePreview.
        /// </summary>
        public ICorePreview GetPreview()
        {
            var viewer = _serviceProvider.GetService(typeof(ICorePreview)) as ICorePreview;
            if (viewer == null)
            {
                viewer = new CorePreview();
                _serviceContainer?.AddService(typeof(ICorePreview), viewer, false);
            }

            return viewer;
        }


        /// <summary>
        /// Computed once and cached. It compares the full type name, so only the exact stock
        /// MenuCommandService counts, not a subclass. If no menu service exists on first access,
        /// the comparison gives false and that false stays cached.
        /// </summary>
        public bool CommandBarMenuService
        {
            get
            {
                if (_isCommandBarMenuService.HasValue)
                    return _isCommandBarMenuService.Value;
                _isCommandBarMenuService = MenuService?.GetType().FullName == "System.ComponentModel.Design.MenuCommandService";
                return _isCommandBarMenuService.Value;
            }
        }

        /// <summary>
        /// Does nothing when there is no menu service or no command is mapped for the component and
        /// context. The designer service may then set handled to stop the menu from showing.
        /// </summary>
        public void ShowContextMenu(IComponent component, Guid uiContext, Point point)
        {
            if (MenuService == null)
                return;

            CommandID commandId = CommandItemLocator.GetMenuForContext(component, uiContext);
            if (commandId == null)
                return;

            bool handled = false;
            if (EUDService != null)
                EUDService.OnContextMenuOpen(component, GetMenuType(component, uiContext), ref handled);
            if (handled)
                return;

            // A COMException from the menu service is swallowed, so a failed menu display leaves
            // the designer running without a menu.
            try
            {
                MenuService.ShowContextMenu(commandId, point.X, point.Y);
            }
            catch (COMException)
            {
            }
        }

        /// <summary>
        /// The order of checks matters: a FixedPage with the fixed-page UI context is a PageTab,
        /// and any other FixedPage falls through to Page. Components not matched by any earlier
        /// check are reported as Control.
        /// </summary>
        private static ContextMenuTypes GetMenuType(IComponent component, Guid uiContext)
        {
            if (component is Report)
                return ContextMenuTypes.Report;
            if (component is Body || component is PageHeaderFooter)
                return ContextMenuTypes.Section;
            if (component is FixedPage && uiContext == UIContextIds.FixedPageUIContext)
                return ContextMenuTypes.PageTab;
            if (component is FixedPage)
                return ContextMenuTypes.Page;
            return ContextMenuTypes.Control;
        }

        #region stuff from UIService

        /// <summary>
        /// Each member of this region forwards to the host UI service. Without one, they return
        /// null, false or DialogResult.None, and do nothing for void calls.
        /// </summary>
        public IDictionary Styles => _environmentUIService?.Styles;

        public bool CanShowComponentEditor(object component)
        {
            return _environmentUIService?.CanShowComponentEditor(component) ?? false;
        }

        public IWin32Window GetDialogOwnerWindow() => _environmentUIService?.GetDialogOwnerWindow();

        public void SetUIDirty()
        {
            _environmentUIService?.SetUIDirty();
        }

        public bool ShowComponentEditor(object component, IWin32Window parent)
        {
            return _environmentUIService?.ShowComponentEditor(component, parent) ?? false;
        }

        public DialogResult ShowDialog(Form form)
        {
            return _environmentUIService?.ShowDialog(form) ?? DialogResult.None;
        }

        public void ShowError(Exception ex)
        {
            _environmentUIService?.ShowError(ex);
        }

        public void ShowError(string message)
        {
            _environmentUIService?.ShowError(message);
        }

        public void ShowError(Exception ex, string message)
        {
            _environmentUIService?.ShowError(ex, message);
        }

        public void ShowMessage(string message)
        {
            _environmentUIService?.ShowMessage(message);
        }

        public void ShowMessage(string message, string caption)
        {
            _environmentUIService?.ShowMessage(message, caption);
        }

        public DialogResult ShowMessage(string message, string caption, MessageBoxButtons buttons)
        {
            // Unlike ShowDialog, this overload returns DialogResult.Abort when there is no host
            // service.
            return _environmentUIService?.ShowMessage(message, caption, buttons) ?? DialogResult.Abort;
        }

        public bool ShowToolWindow(Guid toolWindow)
        {
            return _environmentUIService?.ShowToolWindow(toolWindow) ?? false;
        }
        #endregion
    }

    /// <summary>
    /// Modal prompt whose UserName and Password are read straight from the two text boxes.
    /// </summary>
    internal sealed class CredentialsDialog : Form
    {
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Label lblUser;
        private System.Windows.Forms.Label lblPassword;
        private System.Windows.Forms.TextBox txtUser;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.ErrorProvider errorProvider1;
        private System.Windows.Forms.TextBox txtPassword;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label lblPrompt;

        public string UserName => txtUser.Text;

        public string Password => txtPassword.Text;

        /// <summary>
        /// InitializeComponent must run first because it creates the controls. Minimum and maximum
        /// sizes are then taken from the designed size, so the form can only widen, up to twice its
        /// width, and cannot grow taller.
        /// </summary>
        public CredentialsDialog(string dataSourceName, string prompt)
        {
            InitializeComponent();
            Font = Viewer.Win.DefaultFontFactory.DefaultWinFormsFont;
            LocalizeComponent();
            MaximumSize = new Size(Size.Width * 2, Size.Height);
            MinimumSize = Size;

            // The localized title set in LocalizeComponent is used as a format string, with the
            // data source name as argument 0.
            Text = string.Format(Text, dataSourceName);
            lblPrompt.Text = prompt;
            // The same handler is attached to both text boxes and to the form, so Enter and Escape
            // work whichever control raised the key event.
            txtUser.KeyDown += new KeyEventHandler(CredentialsDialog_KeyDown);
            txtPassword.KeyDown += new KeyEventHandler(CredentialsDialog_KeyDown);
            this.KeyDown += new KeyEventHandler(CredentialsDialog_KeyDown);
        }

        private void LocalizeComponent()
        {

            lblUser.Text = Resources.CommonResources.CredentialsDialog_lblUserText;
            lblPassword.Text = Resources.CommonResources.CredentialsDialog_lblPasswordText;
            Text = Resources.CommonResources.CredentialsDialog_Text;
            btnOK.Text = Resources.CommonResources.CredentialsDialog_btnOKText;
            btnCancel.Text = Resources.CommonResources.CredentialsDialog_btnCancelText;
        }

        /// <summary>
        /// Disposes the component container, which holds the ErrorProvider, before the base form
        /// cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Most control text, sizes and positions come from the resource file through
        /// ApplyResources. The Cancel button has CausesValidation off so it can close the form
        /// without triggering validation.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CredentialsDialog));
            this.lblUser = new System.Windows.Forms.Label();
            this.lblPassword = new System.Windows.Forms.Label();
            this.txtUser = new System.Windows.Forms.TextBox();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.btnCancel = new System.Windows.Forms.Button();
            this.lblPrompt = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // lblUser
            // 
            resources.ApplyResources(this.lblUser, "lblUser");
            this.lblUser.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblUser.Name = "lblUser";
            // 
            // lblPassword
            // 
            resources.ApplyResources(this.lblPassword, "lblPassword");
            this.lblPassword.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblPassword.Name = "lblPassword";
            // 
            // txtUser
            // 
            resources.ApplyResources(this.txtUser, "txtUser");
            this.txtUser.Name = "txtUser";
            // 
            // txtPassword
            // 
            resources.ApplyResources(this.txtPassword, "txtPassword");
            this.txtPassword.Name = "txtPassword";
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Name = "btnOK";
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            resources.ApplyResources(this.errorProvider1, "errorProvider1");
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.CausesValidation = false;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            // 
            // lblPrompt
            // 
            resources.ApplyResources(this.lblPrompt, "lblPrompt");
            this.lblPrompt.AutoEllipsis = true;
            this.lblPrompt.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.lblPrompt.Name = "lblPrompt";
            // 
            // CredentialsDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.lblPrompt);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.txtUser);
            this.Controls.Add(this.lblPassword);
            this.Controls.Add(this.lblUser);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CredentialsDialog";
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Setting DialogResult on a modal form closes it with that result; keys other than Enter
        /// and Escape are left alone.
        /// </summary>
        private void CredentialsDialog_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Enter:
                    DialogResult = DialogResult.OK;
                    break;

                case Keys.Escape:
                    DialogResult = DialogResult.Cancel;
                    break;
            }
        }
    }
}
