/*
 * Builds the format dialog for a GcMask and keeps the mask's fields in step with the dialog's
 * format text. CreateFormatEditorForm creates the model, the dialog and the custom control, wires
 * NeedValidFormatChanged to SetFormat, and sets the resource prefixes and setting name. SetFormat
 * rebuilds the model's Fields from the current text.
 */
#region using
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
#endregion

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
	// Mask TypeEditor
	internal class MaskFormatTypeEditor : BaseFormatTypeEditor
	{
		/// <summary>
		/// エディタで使用される置換モデルです。
		/// </summary>
		private GcMask personator;

		/// <summary>
		/// エディタで表示するダイアログの原型を生成します。
		/// </summary>
		/// <returns>
		/// 書式編集で表示するダイアログを返します。
		/// </returns>
		internal override FormatEditorForm CreateFormatEditorForm()
		{
			personator = new GcMask( null, null );

			formatDialog = new FormatEditorForm( personator );

			custom = ( CustomFormatSelectUserControl )formatDialog.GetCustomFormatSelectUserControl;
			custom.NeedValidFormatChanged += delegate( object e, EventArgs g )
			{
				SetFormat();
			};

			formatDialog.FormatName = "Format";

			// Set Label Text
			formatDialog.Prefix = "MaskFormatEditor.";
			// Labels are looked up under "MaskFormatEditor." and fall back to "FormatEditor." for
			// those not defined there.
			formatDialog.DefaultPrefix = "FormatEditor.";

			formatDialog.FormatSettingName = "MaskFormatSetting";
			formatDialog.Text = SR.GetString( "SetMaskFormatDialog" );

			return formatDialog;
		}

		protected override void SetFormat()
		{
			try
			{
				// Clearing first means an empty format leaves the model with no fields rather than
				// the previous ones. AddRange parses the whole text, and any failure propagates
				// unless CancelAllValidating is set.
				personator.Fields.Clear();
				if( string.IsNullOrEmpty( formatDialog.Format ) )
					return;
				personator.Fields.AddRange( formatDialog.Format );
				validFormat = formatDialog.Format;
			}
			catch
			{
				if( !base.CancelAllValidating )
				{
					throw;
				}
			}
		}

		string validFormat = String.Empty;
	}
}
