/*
 * Editor action that shows an open-file dialog seeded with the current value's text and returns
 * the chosen file. The path is returned either as absolute or relative to the context through
 * GetRelativePath, and it passes through the property's converter when one exists. Cancelling the
 * dialog returns the value unchanged.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.UITypeEditors.ActionTypeEditor
{
    internal sealed class OpenFromFileTypeEditorAction : TypeEditorAction
    {
        private readonly string _dialogTitle;
        private readonly string _dialogFilter;
        /// <summary>
        /// False by default, which stores paths relative to the context.
        /// </summary>
        private readonly bool _saveAbsolutePath;

        public OpenFromFileTypeEditorAction(string name, string dialogTitle, string dialogFilter, bool saveAbsolutePath = false)
            : base(name)
        {
            _dialogTitle = dialogTitle;
            _dialogFilter = dialogFilter;
            _saveAbsolutePath = saveAbsolutePath;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // The using block disposes the dialog on every path out of this method.
            using (var fileDialog = new OpenFileDialog())
            {
                var converter = context.PropertyDescriptor.Converter;
                // The current file name comes from the converter's text when there is one.
                // Otherwise it is the value's own text, or empty for an empty expression.
                var fileName = converter != null ? (string) converter.ConvertTo(context, Thread.CurrentThread.CurrentCulture, value, typeof(string))
                    : !Utils.IsEmptyExpression(value as ExpressionInfo) ? value.ToString() : string.Empty;
                fileDialog.FileName = fileName;
                fileDialog.Title = _dialogTitle;
                fileDialog.Filter = _dialogFilter;

                // Only an OK result changes the value.
                if (fileDialog.ShowDialog() == DialogResult.OK)
                {
                    if (_saveAbsolutePath)
                    {
                        value = converter != null ? converter.ConvertFromString(context, Thread.CurrentThread.CurrentCulture, fileDialog.FileName)
                            : fileDialog.FileName;
                    }
                    else
                    {
                        // The relative form is produced by the GetRelativePath extension for this
                        // context before conversion.
                        value = converter != null ? converter.ConvertFromString(context, Thread.CurrentThread.CurrentCulture, fileDialog.FileName.GetRelativePath(context))
                            : fileDialog.FileName.GetRelativePath(context);
                    }
                }
            }
            return value;
        }
    }
}
