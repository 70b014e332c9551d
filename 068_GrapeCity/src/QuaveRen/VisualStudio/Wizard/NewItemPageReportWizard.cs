/*
 * Overwrites a newly added template item with the text GetDefaultReport returns for
 * ReportType.Fpl, saved as UTF-8. Only ProjectItemFinishedGenerating does any work. The other
 * IWizard callbacks are empty, and ShouldAddProjectItem accepts every file, so Visual Studio
 * creates the item from the template before its contents are replaced.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using Microsoft.VisualStudio.TemplateWizard;
using MessageBox = System.Windows.Forms.MessageBox;
using EnvDTE;

namespace GrapeCity.QuaveRen.VisualStudio.Wizard
{
	public class NewItemPageReportWizard : IWizard
	{
		/// <summary>
		/// Static, so every run of this wizard shares one service instance.
		/// </summary>
		private static readonly DesignerCultureService _cultureService = new DesignerCultureService();

		public void BeforeOpeningFile(ProjectItem projectItem)
		{
		}

		public void ProjectFinishedGenerating(Project project)
		{
		}

		public void ProjectItemFinishedGenerating(ProjectItem projectItem)
		{
			try
			{
				string path = projectItem.FileNames[0];
				// If the path is not on disk, the file is skipped rather than created.
				if (!File.Exists(path))
					return;
				File.WriteAllText(path,
					_cultureService.GetDefaultReport(ReportType.Fpl, string.Empty), Encoding.UTF8);
			}
			catch (Exception)
			{
				// Any failure is swallowed, and the error box appears only when the environment
				// allows UI.
				if (!projectItem.DTE.SuppressUI)
					MessageBox.Show(Resources.NewItemReportServiceWizard_Error,
						Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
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
