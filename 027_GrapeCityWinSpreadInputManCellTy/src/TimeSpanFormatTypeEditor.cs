/*
 * Builds a TimeSpanFormatEditorForm around a GcTimeSpan with no side buttons, and rebuilds the
 * time-span field templates from the dialog result when the custom selection asks. A constructor
 * argument can replace the default resource prefix, and DialogText looks up the title using both
 * Prefix and DefaultPrefix.
 */
#region using
using System.Windows.Forms;
using GrapeCity.Win.Spread.InputMan.CellType.Fields;
#endregion

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
	// TimeSpan TypeEditor
	internal class TimeSpanFormatTypeEditor : BaseFormatTypeEditor
	{
		// constructors

		internal TimeSpanFormatTypeEditor()
		{
		}

		internal TimeSpanFormatTypeEditor( string prefix )
		{
			// A null or empty prefix is accepted here; Prefix then falls back to its default.
			this.prefix = prefix;
		}

		// attributes
		/// <summary>
		/// エディタで使用される置換モデルです。
		/// </summary>
		public GcTimeSpan personator;
		private TimeSpanCustomFormatSelection custom;
		private string prefix = string.Empty;

		/// <summary>
		/// エディタで表示するダイアログの原型を生成します。
		/// </summary>
		/// <returns>
		/// 書式編集で表示するダイアログを返します。
		/// </returns>
		internal override FormatEditorForm CreateFormatEditorForm()
		{
			// personator is assigned only here, before the dialog is created.
			personator = new GcTimeSpan( null, null );
			personator.SideButtons.Clear();

			formatDialog = new TimeSpanFormatEditorForm( personator );

			custom = ( TimeSpanCustomFormatSelection )formatDialog.GetCustomFormatSelectUserControl;
			custom.NeedValidFormatTextChanged += delegate( object e, System.EventArgs g )
			{
				SetFormat();
			};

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
				// Result always holds exactly one item, the dialog's current Format.
				string format = formatDialog.Result[ 0 ];

				// An empty format returns without calling the builder, so the model keeps whatever
				// the last successful build produced.
				if( string.IsNullOrEmpty( format ) )
				{
					return;
				}

				new TimeSpanFieldTypesBuilder().BuildTemplatesFromResult<TimeSpanField>( formatDialog.Result, personator );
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
				// Both prefixes are passed in order, the custom one first and the default one
				// second.
				return FormatEditorHelper.GetStringFromResource( "SetTimeSpanFormatDialog", new string[] { Prefix, DefaultPrefix } );
			}
		}

		protected virtual string FormatSettingName
		{
			get
			{
				return "TimeSpanFormatSetting";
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
				// For example, new TimeSpanFormatTypeEditor("X.") yields "X.", while the
				// parameterless constructor leaves prefix empty and yields
				// "TimeSpanFormatEditor.".
				if( !string.IsNullOrEmpty( prefix ) )
				{
					return this.prefix;
				}

				return "TimeSpanFormatEditor.";
			}
		}
	}
}
