/*
 * Template wizard that waits until a new project has been generated, then rewrites each top-level
 * ".rdlx" file in it with the default page report definition, saved as UTF-8. All other files are
 * left as the template created them.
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
    public class NewProjectPageReportApplicationWizard : IWizard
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
            try
            {
                // Only the project's top-level items are visited, so ".rdlx" files inside folders
                // are not rewritten.
                foreach (ProjectItem it in project.ProjectItems)
                {
                    var fileName = it.get_FileNames(0);
                    // The extension test is case-sensitive, so "Report.RDLX" is skipped, as is any
                    // item whose first file is missing on disk.
                    if (!File.Exists(fileName) || Path.GetExtension(fileName) != ".rdlx")
                    {
                        continue;
                    }

                    File.WriteAllText(fileName, _cultureService.GetDefaultReport(ReportType.DefinitionPage, string.Empty), Encoding.UTF8);
                }
            }
            catch (Exception)
            {
                // Reached on the first failure, which ends the loop. Files already rewritten keep
                // the default report and later ones keep the template content. The error box is
                // skipped when the DTE suppresses UI.
                if (!project.DTE.SuppressUI)
                    MessageBox.Show(Resources.NewItemReportServiceWizard_Error, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        public void ProjectItemFinishedGenerating(ProjectItem projectItem)
        {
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
