/*
 * Modal property editor for grouping on a fixed-page layout. When the edited object is a
 * DesignFixedLayout whose parent PageDescriptor belongs to a FixedPage, it runs the EditGroup
 * command on that page and returns the page's Grouping. Any other case falls back to the base
 * editor.
 */
using GrapeCity.QuaveRen.Design.ArDesigner;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.FixedPage;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
	internal sealed class GroupingUITypeEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			if (context.Instance == null || !(context.Instance is DesignFixedLayout))
			{
				return base.EditValue(context, provider, value);
			}

			PageReportModel.FixedPage fixedPage = null;

			var pageDescriptor = ((DesignFixedLayout)context.Instance).Parent as PageDescriptor;
			if (pageDescriptor != null)
				fixedPage = pageDescriptor.Parent as PageReportModel.FixedPage;

			if (fixedPage == null)
			{
				return base.EditValue(context, provider, value);
			}

			var packageService = provider.GetService(typeof(IPackageService)) as IPackageService;
			var itemProvider = PropertyItemProvider.Create(fixedPage);
			// When a package service is present, the command runs inside its system-aware DPI
			// scope; otherwise it runs directly.
			if (packageService != null)
			{
				packageService.RunInSystemAwareDpiScope(() =>
				{
					itemProvider.ExecuteCommand(DdrCommands.EditGroup, new[] { 0 }, out ICollection _);
				});
			}
			else
				itemProvider.ExecuteCommand(DdrCommands.EditGroup, new[] { 0 }, out ICollection _);

			// The incoming value is not used on this path; the page's grouping after the command
			// is returned.
			return fixedPage.Grouping;
		}
	}
}
