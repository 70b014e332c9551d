/*
 * Template wizard that, after an item is added, prepares the containing project to host the report
 * service: it gets or adds a web.config, edits it, then makes sure the service exists in the
 * project.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using EnvDTE;
using GrapeCity.QuaveRen.Web.Design;
using Microsoft.VisualStudio.TemplateWizard;
using IWizard = Microsoft.VisualStudio.TemplateWizard.IWizard;

namespace GrapeCity.QuaveRen.VisualStudio.Wizard
{
	public class NewItemReportServiceWizard : IWizard
	{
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
				Project project = projectItem.ContainingProject;

				// The config is obtained or created first, so that the editor on the next line has
				// a file to change.
				ProjectHelper.GetOrAddNewWebConfig(project);
                // Passes whether this wizard's assembly was loaded from the global assembly cache.
                WebConfigEditor.EditConfig(project, typeof(NewItemReportServiceWizard).Assembly.GlobalAssemblyCache);
			    ServiceInjector.EnsureServiceExists(project);
			}
			catch (Exception)
			{
				// Any failure in the three steps stops the remaining ones. It shows an error box
				// unless the DTE suppresses UI, and it is not rethrown.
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

		public bool ShouldAddProjectItem(string filePath)
		{
			return true;
		}
	}
}
