/*
 * Modal property-grid editor that edits a report Font through the standard FontDialog. EditValue
 * copies the value's name, size, style, unit, character set and vertical flag into a
 * System.Drawing.Font for the dialog. On OK it builds a new report Font from the same six fields
 * of the dialog's choice.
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
	public sealed class FontTypeEditor : UITypeEditor
	{
		private FontDialog _fontDialog;

		public override object EditValue(ITypeDescriptorContext context, System.IServiceProvider provider, object val)
		{
			// The dialog is created once per editor instance and reused, so when val is not a
			// report Font the dialog opens on the last chosen font.
			if( _fontDialog == null)
				_fontDialog = new FontDialog();
			QuaveRen.Document.Drawing.Font af = val as QuaveRen.Document.Drawing.Font;
			if( af != null)
			{
				_fontDialog.Font = new System.Drawing.Font(af.Name, af.Size, af.Style, af.Unit, af.GdiCharSet, af.GdiVerticalFont);
			}
			if( _fontDialog.ShowDialog() == DialogResult.OK)
			{
				System.Drawing.Font f = _fontDialog.Font;
				val = new GrapeCity.QuaveRen.Document.Drawing.Font(f.Name, f.Size, f.Style, f.Unit, f.GdiCharSet, f.GdiVerticalFont);
			}
			// On Cancel, the original val is returned unchanged.
			return val;
		}

		public override UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}
	}
}
