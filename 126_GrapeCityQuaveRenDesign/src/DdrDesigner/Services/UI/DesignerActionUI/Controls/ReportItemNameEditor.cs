/*
 * Lets the user rename a report item from a designer action panel through a TypedValueEditor bound
 * to the item's Name property. Each text change checks the name and reports the result through the
 * user message provider. On validation, an error cancels the validation. Once the name validates,
 * it is written through the "ComponentName" property descriptor and a component-changed
 * notification is raised. Dispose detaches the handlers that InitializeComponent attaches.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Globalization;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls
{
  internal sealed class ReportItemNameEditor : DesignerActionContainer
  {
    private TypedValueEditor _reportItemNameEditor;
    private readonly Container components;
    private readonly IComponent _reportItem;
    private readonly IUserMessageProvider _userMessageProvider;

    public ReportItemNameEditor(IServiceProvider serviceProvider, IComponent reportItem) : base(serviceProvider)
    {
        if (reportItem == null)
        {
            throw new ArgumentNullException(nameof(reportItem));
        }

        _reportItem = reportItem;
        // The provider is looked up once, and the validation handlers use it without a null check.
        _userMessageProvider = ServiceProvider.GetService(typeof(IUserMessageProvider)) as IUserMessageProvider;
      InitializeComponent();
    }

    private void InitializeComponent()
    {
      var reportItemNameProperty = ComponentProperty.Create(ReportItem, "Name");
      _reportItemNameEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, Resources.CommonSmartPanel.ReportItemNameLabel, reportItemNameProperty);
      _reportItemNameEditor.Validating += new CancelEventHandler(txtName_Validating);
      _reportItemNameEditor.Validated += new EventHandler(txtName_Validated);
      _reportItemNameEditor.EditControl.Control.TextChanged += new EventHandler(txtName_TextChanged);
      SuspendLayout();
      Controls.Add(_reportItemNameEditor);
      ResumeLayout(false);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            // Fresh delegate instances still remove the handlers attached in InitializeComponent,
            // because delegates compare equal by target and method.
            _reportItemNameEditor.Validating -= new CancelEventHandler(txtName_Validating);
            _reportItemNameEditor.Validated -= new EventHandler(txtName_Validated);
            _reportItemNameEditor.EditControl.Control.TextChanged -= new EventHandler(txtName_TextChanged);
            components?.Dispose();
        }
      base.Dispose(disposing);
    }

    public IComponent ReportItem => _reportItem;

    internal void txtName_Validated(object sender, EventArgs e)
    {
      // Without a DesignerActionService, the name is not written back to the item.
      if (!(ServiceProvider.GetService(typeof(DesignerActionService)) is DesignerActionService))
        {
            return;
        }

      // The name goes through the "ComponentName" descriptor on the site's component rather than
      // being assigned to Site.Name directly.
      TypeDescriptor.GetProperties((object) ReportItem.Site.Component)["ComponentName"].SetValue((object) ReportItem.Site.Component, (object) _reportItemNameEditor.Value.ToString());
      RaiseComponentChanged();
    }

    private void RaiseComponentChanged()
    {
      if (_reportItem == null)
      {
        return;
      }

      IComponentChangeService componentChangeService = (_reportItem.Site != null) ? _reportItem.Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService : null;
      if (componentChangeService == null)
      {
        return;
      }

      // Null member and values report a general change to the item, not a change to one property.
      componentChangeService.OnComponentChanged(_reportItem, null, null, null);
    }

    private void txtName_Validating(object sender, CancelEventArgs e)
    {
      UserMessage userMessage = CheckName(_reportItemNameEditor.Value.ToString());
      // Cancelling keeps focus in the editor until the name passes the check.
      e.Cancel = userMessage.Kind == MessageKind.Error;
      _userMessageProvider.SetMessage(userMessage);
    }

    private void txtName_TextChanged(object sender, EventArgs e)
    {
      // This runs the same check as validation but only reports it, so errors show while typing
      // without blocking input.
      UserMessage userMessage = CheckName(_reportItemNameEditor.Value.ToString());
      _userMessageProvider.SetMessage(userMessage);
    }

    private UserMessage CheckName(string name)
    {
            if (!Win.Internal.DesignerHelpers.IsValidCLRIdentifier(name))
        {
            return new UserMessage(MessageKind.Error, string.Format(Resources.CommonResources.ErrorInvalidReportItemName, name), _reportItemNameEditor.EditControl.Control);
        }

        // The comparison ignores case, so renaming "textBox1" to "TextBox1" matches the item's own
        // name and skips the duplicate lookup.
        if (string.Compare(ReportItem.Site.Name, name, true, CultureInfo.InvariantCulture) != 0 && Win.Internal.ContainerNameChecker.NameExists(ReportItem.Site.Container, name))
        {
            return new UserMessage(MessageKind.Error, string.Format(Resources.CommonResources.ErrorDuplicateName, name), _reportItemNameEditor.EditControl.Control);
        }

      return new UserMessage(MessageKind.None, string.Empty, _reportItemNameEditor.EditControl.Control);
    }

    /// <summary>
    /// This sets only the editor's value; nothing here writes the name to the item.
    /// </summary>
    internal void SetReportItemNameValue(string name)
    {
      _reportItemNameEditor.Value = name;
    }
  }
}
