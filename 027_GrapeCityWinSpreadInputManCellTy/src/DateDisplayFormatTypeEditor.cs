#region using
using System;
#endregion

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
	// Display Type Editor
	internal class DateDisplayFormatTypeEditor : DateFormatTypeEditor
	{
		protected override string Prefix
		{
			get
			{
				return "DateDisplayFormatEditor.";
			}
		}
		protected override string DialogText
		{
			get
			{
				return SR.GetString( "SetDateDisplayFormatDialog" );
			}
		}
		protected override string FormatSettingName
		{
			get
			{
				return "DateDisplayFormatSetting";
			}
		}
		protected override void SetFormat()
		{
			try
			{
				// The format is tried on the preview model's display fields.
				personator.DisplayFields.Clear();
				if( string.IsNullOrEmpty( formatDialog.Format ) )
					return;
				personator.DisplayFields.AddRange( formatDialog.Format );
			}
			catch
			{
				if( !base.CancelAllValidating )
				{
					throw;
				}
			}
		}
	}
}
