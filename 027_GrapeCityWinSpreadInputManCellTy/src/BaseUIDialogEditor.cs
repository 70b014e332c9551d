/*
 * Shows a modal form as a property-grid editor. EditValue creates a form of the type named by
 * Editor, and reuses that one instance unless CreateNewForm is true. It passes the incoming value
 * to the form through Start and returns the form's Value only when the dialog ends with OK. Any
 * other close keeps the incoming value and sets a flag that GetEditorCanceledState reports.
 */
using System;
using System.Drawing.Design;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
	internal class BaseUIDialogEditor : UITypeEditor, ITraceEditorCancelState
	{
		public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, System.IServiceProvider provider, object value)
		{
			// Reset on every call so the cancel flag describes only the latest edit.
			this._editCanceled = false;
			if (provider != null)
			{
				IWindowsFormsEditorService service1 = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
				if (service1 != null)
				{
					if (this.formUI == null || this.CreateNewForm)
					{
						this.formUI = (FormUI)Activator.CreateInstance(this.Editor);
					}
					if (this.formUI != null)
					{
						this.formUI.FormBorderStyle = FormBorderStyle.FixedDialog;
						this.formUI.StartPosition = FormStartPosition.CenterScreen;
						this.formUI.Start(context, service1, value);
                        if (service1.ShowDialog(this.formUI) == DialogResult.OK)
						{
							value = this.formUI.Value;
						}
						else
						{
							this._editCanceled = true;
						}
						// End runs after both outcomes.
						this.formUI.End();
					}
				}
			}
			return value;
		}

		public override UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}


		public virtual System.Type Editor
		{
			get
			{
				return typeof(object);
			}
		}

		public virtual bool CreateNewForm
		{
			get
			{
				return false;
			}
		}

		bool ITraceEditorCancelState.GetEditorCanceledState()
		{
			return this._editCanceled;
		}

		private bool _editCanceled;
		private FormUI formUI;
	}
}
