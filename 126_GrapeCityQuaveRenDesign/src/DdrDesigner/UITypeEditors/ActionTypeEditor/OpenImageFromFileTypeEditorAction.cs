/*
 * Extends the file action for images. The base dialog runs in absolute-path mode and the chosen
 * path is stored as a relative path. Before the new value is accepted, the file at the absolute
 * path is checked to be a valid image.
 */
using System;
using System.ComponentModel;
using System.IO;
using GrapeCity.QuaveRen.Design.Tools;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.UITypeEditors.ActionTypeEditor
{
	internal sealed class OpenImageFromFileTypeEditorAction : OpenFromFileTypeEditorAction
	{
		public OpenImageFromFileTypeEditorAction(string name, string dialogTitle, string dialogFilter) : base(name, dialogTitle, dialogFilter, true)
		{
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			var converter = context.PropertyDescriptor.Converter;
			var pathObject = base.EditValue(context, provider, value);
			// Cancel returns the caller's original value, not the base result.
			if (DialogResult == System.Windows.Forms.DialogResult.Cancel)
			{
				return value;
			}

			var path = ConvertToString(converter, context, pathObject);
			var fontsFactory = provider.GetService(typeof(IFontsFactory)) as IFontsFactory ?? DesignTimeFontFactory.Instance;
			// The stored value is rebuilt from the relative path, while the check below still uses
			// the absolute path so the file can be opened.
			pathObject = converter != null ? converter.ConvertFromString(UiTypeEditorHelper.GetRelativePath(path, context)) : UiTypeEditorHelper.GetRelativePath(path, context);
			// An empty path expression is returned without the image check.
			if (pathObject.Equals(ExpressionInfo.EmptyString))
			{
				return pathObject;
			}

			if (!IsValidImageFile(path, fontsFactory))
			{
				ImageValidator.ShowInvalidImageMsgBox();

				return value;
			}

			return pathObject;
		}

		private static bool IsValidImageFile(string fileName, IFontsFactory fontsFactory)
		{
			var fileInfo = new FileInfo(fileName);
			if (!fileInfo.Exists)
			{
				return false;
			}

			// The MIME type is taken from the file extension alone, then the file content is read
			// and checked against it.
			var mimeType = MimeHelper.FromExtension(fileInfo.Extension);
			using (var stream = File.OpenRead(fileName))
			{
				return ImageValidator.IsValidImage(stream, mimeType, fontsFactory);
			}
		}

		private static string ConvertToString(TypeConverter converter, ITypeDescriptorContext context, object value)
		{
			if (converter == null)
			{

				if (Utils.IsEmptyExpression(value as ExpressionInfo))
				{
					return string.Empty;
				}

				return value.ToString();
			}
			else
			{
				return (string)converter.ConvertTo(context, System.Threading.Thread.CurrentThread.CurrentCulture, value, typeof(string));
			}
		}
	}
}
