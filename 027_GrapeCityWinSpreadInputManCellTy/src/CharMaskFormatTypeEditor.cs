/*
 * Edits a string property by showing a TextBoxFormatEditorForm built around a new GcCharMask. It
 * returns the dialog's Format on OK and the original value on any other result. While the dialog
 * is open, each NeedValidFormatChanged from the custom format control calls SetFormat, which
 * pushes the dialog's current format into the GcCharMask. An exception raised by that push
 * propagates unless the base CancelAllValidating flag is set. The dialog, model and custom control
 * are rebuilt on every EditValue call.
 */
#region using
using System;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel;

#endregion

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
	public class CharMaskFormatTypeEditor : BaseFormatTypeEditor
	{
		/// <summary>
		/// エディタで使用される置換モデル型。
		/// </summary>
		private GcCharMask personator;
		/// <summary>
		/// Created per EditValue call; SetFormat reads its Format, so SetFormat relies on EditValue
		/// having built it first.
		/// </summary>
		private TextBoxFormatEditorForm textboxFormatDialog;

		/// <summary>
		/// プロパティの値を編集するために、指定したプロバイダのサービスを使用 して、指定したコンテキストの編集スタイルの UITypeEditor を提供する。 
		/// </summary>
		/// <param name="context">書式指定文脈情報を提供するITypeDescriptorContext。</param>
		/// <param name="provider">エディタが値を取得するためのサービスプロバイダ、IServiceProvider。</param>
		/// <param name="value">エディット対象のプロパティの現在の値。</param>
		/// <returns>値が変更されたかどうかを示すオブジェクト。</returns>
		public override object EditValue( ITypeDescriptorContext context, IServiceProvider provider, object value )
		{
			// Reset on every call so a cancel from an earlier edit does not carry over; both
			// cancel paths below set it back to true.
			_editCanceled = false;
			// Only string-typed properties are edited; a missing context, a missing descriptor or
			// any other property type returns the value untouched without showing a dialog.
			if( ( context == null ) || ( context.PropertyDescriptor == null )
				|| ( context.PropertyDescriptor.PropertyType != typeof( string ) ) )
			{
				return value;
			}

			IWindowsFormsEditorService editorService = provider.GetService( typeof( IWindowsFormsEditorService ) )
				as IWindowsFormsEditorService;

			// A new model per edit means no fields or format from a previous edit survive into
			// this one.
			personator = new GcCharMask( null, null );

			textboxFormatDialog = new TextBoxFormatEditorForm( personator );

			custom = ( CustomFormatSelectUserControl )textboxFormatDialog.GetCustomFormatSelectUserControl;
			// This handler is what keeps the GcCharMask in step with the format the user is
			// editing in the dialog.
			custom.NeedValidFormatChanged += delegate( object e, EventArgs g )
			{
				SetFormat();
			};

			textboxFormatDialog.FormatName = "Format";
			textboxFormatDialog.Prefix = "EditFormatEditor.";
			textboxFormatDialog.DefaultPrefix = "FormatEditor.";
			textboxFormatDialog.FormatSettingName = "CharMaskFormatSetting";
			textboxFormatDialog.Text = SR.GetString( "SetEditFormatDialog" );
			textboxFormatDialog.MaximizeBox = false;
			textboxFormatDialog.FormBorderStyle = FormBorderStyle.FixedDialog;

			// A null value becomes "", so the dialog opens with an empty format instead of failing
			// on ToString.
			textboxFormatDialog.Format = ( value == null ) ? "" : value.ToString();

			// The sample control is given the custom control's FormatEditor, and its list width is
			// synced afterwards, so both panes work from the same editor.
			textboxFormatDialog.GetSampleUserControl.FormatEditor = custom.FormatEditor;
			textboxFormatDialog.GetSampleUserControl.SyncListBoxWidth();

			// With a designer editor service the dialog is shown through it; without one it is
			// shown as an ordinary modal form. In both cases any result other than OK counts as a
			// cancel.
			if( editorService != null )
			{
				if( editorService.ShowDialog( textboxFormatDialog ) != DialogResult.OK )
				{
					_editCanceled = true;
					return value;
				}
			}
			else
			{
				if( textboxFormatDialog.ShowDialog() != DialogResult.OK )
				{
					_editCanceled = true;
					return value;
				}
			}

			return textboxFormatDialog.Format;
		}

		internal override FormatEditorForm CreateFormatEditorForm()
		{
			// EditValue creates its own TextBoxFormatEditorForm, so no form is supplied through
			// this factory.
			return null;
		}

		protected override void SetFormat()
		{
			try
			{
				// An invalid format throws here; the catch rethrows it unless
				// base.CancelAllValidating is true, in which case the bad format is silently
				// ignored.
				personator.Format = textboxFormatDialog.Format;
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
