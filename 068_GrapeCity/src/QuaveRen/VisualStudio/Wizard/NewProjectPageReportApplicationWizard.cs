/*
 * After a new project is generated, scans its items and overwrites each existing file with the
 * .rdlx extension with the GetDefaultReport text for ReportType.Fpl, saved as UTF-8. Only
 * ProjectFinishedGenerating has a body. The other IWizard callbacks are empty, and
 * ShouldAddProjectItem keeps every template file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using Microsoft.VisualStudio.TemplateWizard;
using EnvDTE;
using MessageBox = System.Windows.Forms.MessageBox;

namespace GrapeCity.QuaveRen.VisualStudio.Wizard
{
	public class NewProjectPageReportApplicationWizard : IWizard
	{
		private static readonly DesignerCultureService _cultureService = new DesignerCultureService();

		public void BeforeOpeningFile(ProjectItem projectItem)
		{
		}

		public void ProjectFinishedGenerating(Project project)
		{
			try
			{
				// Only the project's direct items are visited, so items nested inside folders are
				// not reached by this loop.
				foreach (ProjectItem item in project.ProjectItems)
				{
					string path = item.FileNames[0];
					if (!File.Exists(path) ||
						Path.GetExtension(path) != ".rdlx") continue;
					File.WriteAllText(path,
						_cultureService.GetDefaultReport(ReportType.Fpl, string.Empty), Encoding.UTF8);
				}
			}
			catch (Exception)
			{
				// One failing item ends the whole loop, so any later .rdlx files keep their
				// template content. The error box is shown only when UI is allowed.
				if (!project.DTE.SuppressUI)
					MessageBox.Show(Resources.NewItemReportServiceWizard_Error,
						Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		public void ProjectItemFinishedGenerating(ProjectItem projectItem)
		{
		}

		public void RunFinished()
		{
		}

		public void RunStarted(object automationObject, Dictionary<string, string> replacementsDictionary, WizardRunKind runKind, object[] customParams)
		{
		}

		public bool ShouldAddProjectItem(string filePath)
		{
			return true;
		}
	}
}
