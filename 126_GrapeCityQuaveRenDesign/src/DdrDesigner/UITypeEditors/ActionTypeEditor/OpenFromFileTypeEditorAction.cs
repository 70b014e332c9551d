/*
 * Shows an open-file dialog filled with the property's current value and returns the chosen file
 * as the new value. The file is returned either as the absolute file name string or as a path made
 * relative by UiTypeEditorHelper and passed through the property's converter. The dialog result is
 * kept so subclasses can check it after EditValue returns.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.Design.Tools;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.UITypeEditors.ActionTypeEditor
{
	internal class OpenFromFileTypeEditorAction : TypeEditorAction
	{
		private readonly string _dialogTitle;
		private readonly string _dialogFilter;
		private readonly bool _saveAbsolutePath;

		public OpenFromFileTypeEditorAction(string name, string dialogTitle, string dialogFilter, bool saveAbsolutePath = false) : base(name)
		{
			_dialogTitle = dialogTitle;
			_dialogFilter = dialogFilter;
			_saveAbsolutePath = saveAbsolutePath;
		}

		protected DialogResult DialogResult { get; private set; }

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			using (var fileDialog = new OpenFileDialog())
			{
				var converter = context.PropertyDescriptor.Converter;
				// The starting text comes from the property's converter when there is one.
				// Otherwise a non-empty expression is shown through ToString and an empty one as
				// blank.
				var path = converter != null ? (string)converter.ConvertTo(context, System.Threading.Thread.CurrentThread.CurrentCulture, value, typeof(string)) : (!Utils.IsEmptyExpression(value as ExpressionInfo)) ? value.ToString() : string.Empty;
				fileDialog.FileName = path;
				fileDialog.Title = _dialogTitle;
				fileDialog.Filter = _dialogFilter;
				DialogResult = fileDialog.ShowDialog();

				// On any result other than OK, the incoming value is returned unchanged.
				if (DialogResult == DialogResult.OK)
				{
					if (_saveAbsolutePath)
					{
						// Absolute paths are stored as the raw string without going through the
						// converter.
						value = fileDialog.FileName;
					}
					else
					{
						value = converter != null ? converter.ConvertFromString(context, System.Threading.Thread.CurrentThread.CurrentCulture, UiTypeEditorHelper.GetRelativePath(fileDialog.FileName, context)) : UiTypeEditorHelper.GetRelativePath(fileDialog.FileName, context);
					}
				}
			}

			return value;
		}
	}
}
