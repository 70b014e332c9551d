/*
 * Wraps one label-above editor for a component's "Name" property and checks the text as it is
 * typed and when focus leaves. CheckName rejects text that is not a valid CLR identifier. It also
 * rejects text that already exists in the item's site container, unless it equals the item's
 * current site name ignoring case. Text changes only post the resulting message. Validating also
 * cancels on error. Validated writes the name to the site component's ComponentName property and
 * raises a component-changed notification.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Globalization;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;
using GrapeCity.QuaveRen.Design.Controls;
using DesignerActionService = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionService;


namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls
{
	/// <summary>
	/// Class to that validates that the report item name is valid and not a duplicate.
	/// </summary>
	internal sealed class ReportItemNameEditor : DesignerActionContainer
	{

		// Required designer variable.
		private System.ComponentModel.Container components;
		private IComponent _reportItem;
		private readonly IUserMessageProvider _userMessageProvider;

		// PESReportItemNameEditor1
		public ReportItemNameEditor(IServiceProvider serviceProvider, IComponent reportItem)
			: base(serviceProvider)
		{
			// A null item is rejected here because CheckName and the Validated handler dereference
			// its Site.
			if (reportItem == null)
			{
				throw new ArgumentNullException("reportItem");
			}
			this._reportItem = reportItem;
			this._userMessageProvider = ServiceProvider.GetService(typeof(IUserMessageProvider)) as IUserMessageProvider;
			// This call is required by the Windows Form Designer.
			InitializeComponent();
		}

		TypedValueEditor _reportItemNameEditor;

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentProperty activeProperty;
			activeProperty = ComponentProperty.Create(ReportItem, "Name");
			_reportItemNameEditor = new TypedValueEditor(
				ServiceProvider,
				LayoutStyle.LabelAbove,
				CommonSmartPanel.ReportItemNameLabel, activeProperty);
			_reportItemNameEditor.Validating += txtName_Validating;
			_reportItemNameEditor.Validated += txtName_Validated;
			_reportItemNameEditor.EditControl.Control.TextChanged += txtName_TextChanged;

			// "ReportItemNameEditor"
			this.SuspendLayout();

			this.Controls.Add(_reportItemNameEditor);

			this.ResumeLayout(false);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Handlers are detached from both the child editor and its inner edit control, so
				// those controls no longer reference this editor after disposal.
				_reportItemNameEditor.Validating -= txtName_Validating;
				_reportItemNameEditor.Validated -= txtName_Validated;
				_reportItemNameEditor.EditControl.Control.TextChanged -= txtName_TextChanged;
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		public IComponent ReportItem
		{
			get
			{
				return _reportItem;
			}
		}

		internal void txtName_Validated(object sender, EventArgs e)
		{
			// When no DesignerActionService is registered, the new name is not applied to the
			// component.
			var service = ServiceProvider.GetService(typeof(DesignerActionService)) as DesignerActionService;
			if (service == null)
				return;

			// The name is written through the ComponentName property descriptor of the site's
			// component, not through the editor's own "Name" binding.
			TypeDescriptor.GetProperties(ReportItem.Site.Component)["ComponentName"].SetValue
				(ReportItem.Site.Component, _reportItemNameEditor.Value.ToString());
			RaiseComponentChanged();
		}

		private void RaiseComponentChanged()
		{
			if ((_reportItem == null) || (_reportItem.Site == null))
				return;

			IComponentChangeService changeService = _reportItem.Site.GetService(typeof(IComponentChangeService))
				as IComponentChangeService;

			if (changeService == null)
				return;

			// Null member and values report a general change of the item rather than a change to
			// one named property.
			changeService.OnComponentChanged(_reportItem, null, null, null);
		}

		private void txtName_Validating(object sender, CancelEventArgs e)
		{
			UserMessage message = CheckName(_reportItemNameEditor.Value.ToString());
			// Cancelling on an error keeps focus in the editor, so Validated and the rename run
			// only for names that passed CheckName.
			e.Cancel = (message.Kind == MessageKind.Error);
			_userMessageProvider.SetMessage(message);
		}

		private void txtName_TextChanged(object sender, EventArgs e)
		{
			UserMessage message = CheckName(_reportItemNameEditor.Value.ToString());
			_userMessageProvider.SetMessage(message);
		}

		
		private UserMessage CheckName(string name)
		{

			if (Design.Utils.IsValidCLRIdentifier(name) == false)
			{
			    return new UserMessage(MessageKind.Error,
			                           string.Format(CommonResources.ErrorInvalidReportItemName, name),
			                           _reportItemNameEditor.EditControl.Control,
			                           true);
			}
			else
			{
				var container = this.ReportItem.Site.Container;

				// The duplicate lookup is skipped when the text equals the current site name
				// ignoring case. For example, re-entering "textbox1" for an item named "TextBox1"
				// is accepted.
				if (string.Compare(this.ReportItem.Site.Name, name, true, CultureInfo.InvariantCulture) != 0
				    && NameCreationService.NameExists(container, name))
				{
				    return new UserMessage(MessageKind.Error,
				                           string.Format(CommonResources.ErrorDuplicateName, name),
				                           _reportItemNameEditor.EditControl.Control,
				                           true);
				}
			}

			return new UserMessage(MessageKind.None,
								   string.Empty,
								   _reportItemNameEditor.EditControl.Control,
								   true);
		}

		internal void SetReportItemNameValue(string name)
		{
			_reportItemNameEditor.Value = name;
		}
	}
}
