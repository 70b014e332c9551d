/*
 * Modal property-grid editor for a report Font that shows a FontDialog without the Apply button,
 * colour, effects or vertical fonts. EditValue maps the value into a System.Drawing.Font for the
 * dialog and maps the dialog's result back into a new report Font, returning val unchanged on
 * Cancel.
 */
using System.ComponentModel;
using System.Drawing.Design;
using System.Security;
using System.Security.Permissions;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors
{
	[System.Security.SecurityCritical]
	[PermissionSet(SecurityAction.InheritanceDemand, Name="FullTrust")]
	[SecurityPermission(SecurityAction.Demand, Flags=SecurityPermissionFlag.UnmanagedCode)]
	[EditorBrowsable( EditorBrowsableState.Never )]
	public class InputFieldTextFontTypeEditor : UITypeEditor
	{
		private FontDialog _fontDialog;

		public override object EditValue(ITypeDescriptorContext context, System.IServiceProvider provider, object val)
		{
			if( _fontDialog == null)
			{
				// These options are set only when the dialog is first created. The instance is
				// kept for later calls, so a val that is not a report Font opens the dialog on the
				// previous choice.
				_fontDialog = new FontDialog();
				_fontDialog.ShowApply = false;
				_fontDialog.ShowColor = false;
				_fontDialog.ShowEffects = false;
				_fontDialog.AllowVerticalFonts = false;
			}
			QuaveRen.Document.Drawing.Font af = val as QuaveRen.Document.Drawing.Font;
			if( af != null)
			{
				_fontDialog.Font = new System.Drawing.Font(af.Name, af.Size, af.Style, af.Unit, af.GdiCharSet, af.GdiVerticalFont);
			}
			if( _fontDialog.ShowDialog() == DialogResult.OK)
			{
				System.Drawing.Font f = _fontDialog.Font;
				// All six fields are copied back, including GdiCharSet and GdiVerticalFont, so the
				// new report Font matches what the dialog returned.
				val = new GrapeCity.QuaveRen.Document.Drawing.Font(f.Name, f.Size, f.Style, f.Unit, f.GdiCharSet, f.GdiVerticalFont);
			}
			return val;
		}

		public override UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}
	}
}
