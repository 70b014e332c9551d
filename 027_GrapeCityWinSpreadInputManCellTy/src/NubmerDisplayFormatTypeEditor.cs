/*
 * Variant of the number format editor for display formats. It changes the resource prefix, dialog
 * title and setting name, and reads sign patterns from the model's DisplayFields instead of its
 * Fields. SetFormat rebuilds display-field templates, not input fields, from the dialog's Result.
 */
#region using
using System;
using System.Text;
using System.Windows.Forms;
using GrapeCity.Win.Spread.InputMan.CellType.Fields;
#endregion

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
	// Type Editor
	internal class NubmerDisplayFormatTypeEditor : NumberFormatTypeEditor
	{
		protected override string Prefix
		{
			get
			{
				return "NumberDisplayFormatEditor.";
			}
		}
		protected override string DefaultPrefix
		{
			get
			{
				return "FormatEditor.";
			}
		}
		protected override string DialogText
		{
			get
			{
				return SR.GetString( "SetNumberDisplayFormatDialog" );
			}
		}
		protected override string FormatSettingName
		{
			get
			{
				return "NumberDisplayFormatSetting";
			}
		}
		protected override string Digit
		{
			get
			{
				return "";
			}
		}
		/// <summary>
		/// Prefix getters read the NumberSignDisplayField returned by Find and suffix getters read
		/// the one returned by FindLast. When no sign field is found, each getter returns "".
		/// </summary>
		protected override string NegativePrefix
		{
			get
			{
				NumberSignDisplayField nsf = 
					personator.DisplayFields.Find<NumberSignDisplayField>();

				return ( nsf != null ) ? nsf.NegativePattern : "";
			}
		}
		protected override string NegativeSuffix
		{
			get
			{
				NumberSignDisplayField nsf = personator.DisplayFields.FindLast<NumberSignDisplayField>();

				return ( nsf != null ) ? nsf.NegativePattern : "";
			}
		}
		protected override string PositivePrefix
		{
			get
			{
				NumberSignDisplayField nsf = personator.DisplayFields.Find<NumberSignDisplayField>();
				return ( nsf != null ) ? nsf.PositivePattern : "";
			}
		}
		protected override string PositiveSuffix
		{
			get
			{
				NumberSignDisplayField nsf = personator.DisplayFields.FindLast<NumberSignDisplayField>();

				return ( nsf != null ) ? nsf.PositivePattern : "";
			}
		}
		protected override void SetFormat()
		{
			try
			{
				// The builder receives the whole Result list and the model; a failure propagates
				// unless CancelAllValidating is set.
				new NumberDisplayFieldTypesBuilder().BuildTemplatesFromResult<NumberDisplayField>( formatDialog.Result, personator );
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
