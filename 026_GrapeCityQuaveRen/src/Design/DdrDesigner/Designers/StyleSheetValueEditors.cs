using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Dialogs;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	/// <summary>
	/// Editor of the report's style sheet value: the style sheet editor, as the report designer's
	/// style sheet command opens it; the dialog writes the report, and the designer is updated
	/// from it.
	/// </summary>
	internal sealed class StyleSheetValueTypeEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			var designer = context?.Instance as StyleSheetDesigner;
			if (designer?.Item == null)
				return value;
			var report = designer.Item;
			using (var form = new StyleSheetEditorForm(report, report.StyleSheetSource, report.StyleSheetValue))
			{
				var uiService = provider?.GetService(typeof(IUIService)) as IUIService;
				var result = uiService != null ? uiService.ShowDialog(form) : form.ShowDialog();
				if (result != DialogResult.OK)
					return value;
			}
			StyleSheetDesigner.UpdateReport(report);
			return report.StyleSheetValue;
		}
	}

	/// <summary>
	/// Converter of the style sheet value: a file name or expression, with the report's embedded
	/// style sheets as standard values while the source is embedded.
	/// </summary>
	internal sealed class StyleSheetValueExpressionInfoConverter : StringExpressionInfoConverter
	{
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return (context?.Instance as StyleSheetDesigner)?.Source == StyleSheetSource.Embedded;
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			var report = (context?.Instance as StyleSheetDesigner)?.Item;
			return new StandardValuesCollection(report == null
				? new ExpressionInfo[0]
				: report.EmbeddedStyleSheets.Select(sheet => ExpressionInfo.Parse(sheet.Name, ExpressionResultType.String)).ToArray());
		}
	}
}
