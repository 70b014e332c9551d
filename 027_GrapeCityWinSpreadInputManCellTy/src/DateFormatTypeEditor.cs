#region using
using System;
using System.Windows.Forms;
#endregion

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
	// Date TypeEditor
	internal class DateFormatTypeEditor : BaseFormatTypeEditor
	{
		/// <summary>
		/// The preview model the format is tried on.
		/// </summary>
		protected GcDateTime personator;

		internal override FormatEditorForm CreateFormatEditorForm()
		{
			personator = new GcDateTime( null, null );
			personator.SideButtons.Clear();

			formatDialog = new FormatEditorForm( personator );

			custom = ( CustomFormatSelectUserControl )formatDialog.GetCustomFormatSelectUserControl;
			custom.NeedValidFormatChanged += delegate( object e, EventArgs g )
			{
				SetFormat();
			};

			formatDialog.FormatName = "Format";
			formatDialog.Prefix = Prefix;
			formatDialog.DefaultPrefix = DefaultPrefix;
			formatDialog.FormatSettingName = FormatSettingName;
			formatDialog.Text = DialogText;

			return formatDialog;
		}

		protected override void SetFormat()
		{
			try
			{
				// As the mask editor: the fields are cleared first, an empty format leaves none.
				personator.Fields.Clear();
				if( string.IsNullOrEmpty( formatDialog.Format ) )
					return;
				personator.Fields.AddRange( formatDialog.Format );
			}
			catch
			{
				if( !base.CancelAllValidating )
				{
					throw;
				}
			}
		}

		protected virtual string DialogText
		{
			get
			{
				return SR.GetString( "SetDateFormatDialog" );
			}
		}

		protected virtual string FormatSettingName
		{
			get
			{
				return "DateFormatSetting";
			}
		}

		protected virtual string DefaultPrefix
		{
			get
			{
				return "FormatEditor.";
			}
		}

		protected virtual string Prefix
		{
			get
			{
				return "DateFormatEditor.";
			}
		}
	}
}
