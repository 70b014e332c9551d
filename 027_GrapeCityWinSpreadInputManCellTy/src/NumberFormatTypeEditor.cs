/*
 * Builds a NumberFormatEditorForm around a GcNumber with its side buttons removed, and rebuilds
 * the model's number fields whenever the custom selection asks for validation. The dialog title,
 * prefixes and setting name come from virtual properties read once in CreateFormatEditorForm, so a
 * subclass such as NubmerDisplayFormatTypeEditor changes them by overriding. The sign prefix and
 * suffix properties read the model's sign fields and return "" when a field is absent.
 */
#region using
using System;
using System.Text;
using System.Windows.Forms;
using GrapeCity.Win.Spread.InputMan.CellType.Fields;
#endregion

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
	// Number TypeEditor
	internal class NumberFormatTypeEditor : BaseFormatTypeEditor
	{
		/// <summary>
		/// エディタで使用される置換モデル型。
		/// </summary>
		public GcNumber personator;
		/// <summary>
		/// Typed as NumberCustomFormatSelection so NeedValidFromatTextChanged can be subscribed.
		/// </summary>
		private NumberCustomFormatSelection custom;

		/// <summary>
		/// エディタで表示するダイアログの原型を生成します。
		/// </summary>
		/// <returns>
		/// 書式編集で表示するダイアログを返します。
		/// </returns>
		internal override FormatEditorForm CreateFormatEditorForm()
		{
			personator = new GcNumber( null, null );
			// Side buttons are cleared before the model is handed to the dialog.
			personator.SideButtons.Clear();

			formatDialog = new NumberFormatEditorForm( personator );

			custom = ( NumberCustomFormatSelection )formatDialog.GetCustomFormatSelectUserControl;
			custom.NeedValidFromatTextChanged += delegate( object e, EventArgs g )
			{
				SetFormat();
			};

			// The virtual values are read here once, so an override takes effect only for dialogs
			// created afterwards.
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
				// The builder receives the whole Result list and the model; a failure propagates
				// unless CancelAllValidating is set.
				new NumberFieldTypesBuilder().BuildTemplatesFromResult<NumberField>( formatDialog.Result, personator );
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
				return SR.GetString( "SetNumberFormatDialog" );
			}
		}

		protected virtual string FormatSettingName
		{
			get
			{
				return "NumberFormatSetting";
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
				return "NumberFormatEditor.";
			}
		}

		/// <summary>
		/// personator is assigned only in CreateFormatEditorForm, so these sign getters need that
		/// method to have run first.
		/// </summary>
		protected virtual string PositiveSuffix
		{
			get
			{
				return ( personator.Fields.SignSuffix != null ) ? personator.Fields.SignSuffix.PositivePattern : "";
			}
		}

		protected virtual string PositivePrefix
		{
			get
			{
				return ( personator.Fields.SignPrefix != null ) ? personator.Fields.SignPrefix.PositivePattern : "";
			}
		}

		protected virtual string NegativeSuffix
		{
			get
			{
				return ( personator.Fields.SignSuffix != null ) ? personator.Fields.SignSuffix.NegativePattern : "";
			}
		}

		protected virtual string NegativePrefix
		{
			get
			{
				return ( personator.Fields.SignPrefix != null ) ? personator.Fields.SignPrefix.NegativePattern : "";
			}
		}

		protected virtual string Digit
		{
			get
			{
				return "";
			}
		}
	}
}
