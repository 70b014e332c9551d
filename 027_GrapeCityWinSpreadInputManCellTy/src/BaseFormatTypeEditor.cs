using System;
using System.ComponentModel;
using System.Drawing.Design;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
	/// <summary>
	/// Base of the format type editors: a modal editor whose derived class builds the format dialog
	/// (CreateFormatEditorForm) and checks the format on the preview model (SetFormat).
	/// </summary>
	public abstract class BaseFormatTypeEditor : UITypeEditor, ITraceEditorCancelState
	{
		internal FormatEditorForm formatDialog;
		internal CustomFormatSelectUserControl custom;
		protected bool _editCanceled;

		internal abstract FormatEditorForm CreateFormatEditorForm();

		protected abstract void SetFormat();

		/// <summary>
		/// True while the dialog's sample list is active, so a format picked there is not checked.
		/// </summary>
		protected virtual bool CancelAllValidating
		{
			get
			{
				return ( formatDialog != null ) && ( formatDialog.ActiveControl == formatDialog.GetSampleUserControl );
			}
		}

		public override UITypeEditorEditStyle GetEditStyle( ITypeDescriptorContext context )
		{
			return UITypeEditorEditStyle.Modal;
		}

		bool ITraceEditorCancelState.GetEditorCanceledState()
		{
			return _editCanceled;
		}
	}
}
