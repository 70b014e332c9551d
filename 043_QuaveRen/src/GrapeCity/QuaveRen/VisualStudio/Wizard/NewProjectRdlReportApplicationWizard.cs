/*
 * Project-template wizard that runs once the whole project has been generated. It walks the
 * project's top-level items and replaces each existing .rdlx file with the default report text for
 * ReportType.Normal, in UTF-8. An exception ends the walk and is shown as an error dialog unless
 * the IDE suppresses UI. The per-item and run callbacks are empty, and every template file is
 * added.
 */
namespace GrapeCity.QuaveRen.VisualStudio.Wizard
{
    using System;
    using System.Collections.Generic;
    using EnvDTE;
    using Microsoft.VisualStudio.TemplateWizard;
    using System.IO;
    using Design;
    using Design.DdrDesigner.Services.Infrastructure;
    using System.Windows.Forms;
    using System.Text;

    public class NewProjectRdlReportApplicationWizard : IWizard
    {
        /// <summary>
        /// Shared by all instances; the source of the text written into each matching file.
        /// </summary>
        private static readonly DesignerCultureService _cultureService = new DesignerCultureService();

        /// <summary>
        /// BeforeOpeningFile.
        /// </summary>
        /// <param name="projectItem">ProjectItem.</param>
        public void BeforeOpeningFile(ProjectItem projectItem)
        {
        }

        /// <summary>
        /// ProjectFinishedGenerating.
        /// </summary>
        /// <param name="project">Project.</param>
        public void ProjectFinishedGenerating(Project project)
        {
            // The try covers the entire loop, so one failing item stops the rewrite of every item
            // after it.
            try
            {
                // Only top-level items are enumerated; .rdlx files nested in project folders are
                // not visited.
                foreach (ProjectItem projItem in project.ProjectItems)
                {
                    // The first file path of each item is the only one checked.
                    string filePath = projItem.FileNames[0];
                    // An exact, case-sensitive match on ".rdlx" is required, so "a.RDLX" or
                    // "a.rdl" stays unchanged. Items whose path does not exist on disk are
                    // skipped.
                    if (File.Exists(filePath) && Path.GetExtension(filePath) == ".rdlx")
                    {
                        // Differs from the page-report project wizard only in passing
                        // ReportType.Normal; the UTF-8 write adds a byte order mark.
                        File.WriteAllText(filePath, _cultureService.GetDefaultReport(ReportType.Normal, string.Empty), Encoding.UTF8);
                    }
                }
            }
            catch (Exception)
            {
                // With SuppressUI set, the exception is swallowed without any message.
                if (!project.DTE.SuppressUI)
                {
                    MessageBox.Show(Resources.NewItemReportServiceWizard_Error, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// ProjectItemFinishedGenerating.
        /// </summary>
        /// <param name="projectItem">ProjectItem.</param>
        public void ProjectItemFinishedGenerating(ProjectItem projectItem)
        {
        }

        /// <summary>
        /// RunFinished.
        /// </summary>
        public void RunFinished()
        {
        }

        /// <summary>
        /// RunStarted.
        /// </summary>
        /// <param name="automationObject">Automation.</param>
        /// <param name="replacementsDictionary">Replace dictionary.</param>
        /// <param name="runKind">Wizard run kind.</param>
        /// <param name="customParams">Custom parameters.</param>
        public void RunStarted(object automationObject, Dictionary<string, string> replacementsDictionary, WizardRunKind runKind, object[] customParams)
        {
        }

        /// <summary>
        /// ShouldAddProjectItem.
        /// </summary>
        /// <param name="filePath">File path.</param>
        /// <returns>True.</returns>
        public bool ShouldAddProjectItem(string filePath)
        {
            // Every template file is added to the project.
            return true;
        }
    }
}
