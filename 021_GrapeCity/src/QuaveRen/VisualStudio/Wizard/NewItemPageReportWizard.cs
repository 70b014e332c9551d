/*
 * Template wizard that waits until Visual Studio has generated the new project item, then
 * overwrites that file with the default page report definition from the designer culture service,
 * saved as UTF-8.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using EnvDTE;
using GrapeCity.QuaveRen.Design.DdrDesigner;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using Microsoft.VisualStudio.TemplateWizard;
using IWizard = Microsoft.VisualStudio.TemplateWizard.IWizard;

namespace GrapeCity.QuaveRen.VisualStudio.Wizard
{
	public class NewItemPageReportWizard : IWizard
	{
		/// <summary>
		/// Static, so one culture service is shared by every instance of this wizard.
		/// </summary>
		private static readonly DesignerCultureService _cultureService = new DesignerCultureService();

		public void BeforeOpeningFile(ProjectItem projectItem)
		{
		}

		public void ProjectFinishedGenerating(Project project)
		{
		}

		/// <summary>
		/// Only the item's first file name is used, and nothing is written if that file is not on
		/// disk. Any exception is caught and shown as an error box unless the DTE suppresses UI, so
		/// the item keeps its template content.
		/// </summary>
		public void ProjectItemFinishedGenerating(ProjectItem projectItem)
		{
			try
			{
				var fileName = projectItem.get_FileNames(0);
				if (!File.Exists(fileName))
				{
					return;
				}

				File.WriteAllText(fileName, _cultureService.GetDefaultReport(ReportType.DefinitionPage, string.Empty), Encoding.UTF8);
			}
			catch (Exception)
			{
				if (!projectItem.DTE.SuppressUI)
					MessageBox.Show(Resources.NewItemReportServiceWizard_Error, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		public void RunFinished()
		{
		}

		public void RunStarted(object automationObject, Dictionary<string, string> replacementsDictionary, WizardRunKind runKind,
			object[] customParams)
		{
		}

		/// <summary>
		/// Returning true lets every templated file be added.
		/// </summary>
		public bool ShouldAddProjectItem(string filePath)
		{
			return true;
		}
	}
}
