/// <summary>
/// Design-time property editor that, when a property grid edits a value on an actual component
/// instance, opens the about dialog modally through the host's editor service and disposes it
/// afterwards. Both GetEditStyle overloads report Modal, which is what makes the grid offer the
/// button that calls EditValue.
/// </summary>
internal class AboutBoxEditor : System.Drawing.Design.UITypeEditor {
    private System.Windows.Forms.Design.IWindowsFormsEditorService edSvc;
    public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, System.IServiceProvider provider, object value) {
        if (context != null && context.Instance != null && provider != null) {
            edSvc = (System.Windows.Forms.Design.IWindowsFormsEditorService)provider.GetService(typeof(System.Windows.Forms.Design.IWindowsFormsEditorService));
            if (edSvc != null) {
                AboutDialog dialog = new AboutDialog();
                edSvc.ShowDialog(dialog);
                dialog.Dispose();
            }
        }
        // Null is returned on every path, so the edited property never receives a new value from
        // this editor.
        return null;
    }
    public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context) {
        if (context != null && context.Instance != null) {
            return System.Drawing.Design.UITypeEditorEditStyle.Modal;
        }
        return base.GetEditStyle(context);
    }
    public System.Drawing.Design.UITypeEditorEditStyle GetEditStyle() {
        return System.Drawing.Design.UITypeEditorEditStyle.Modal;
    }
    public AboutBoxEditor() {
    }
}
