/*
 * Visual Studio item-template wizard that replaces a newly generated report file with the default
 * report text for ReportType.Fpl. ProjectItemFinishedGenerating runs after the template engine has
 * written the item and overwrites the file in UTF-8, skipping it if the file is missing.
 * Exceptions thrown inside that step are caught and reported in a dialog unless the IDE has UI
 * suppressed. The other IWizard callbacks are empty, and ShouldAddProjectItem admits every
 * template file.
 */
namespace GrapeCity.QuaveRen.VisualStudio.Wizard
{
    using System;
    using System.Collections.Generic;
    using EnvDTE;
    using System.IO;
    using Microsoft.VisualStudio.TemplateWizard;
    using Design;
    using Design.DdrDesigner.Services.Infrastructure;
    using System.Windows.Forms;
    using System.Text;

    /// <summary>
    /// Not sealed, and ProjectItemFinishedGenerating is virtual, so subclasses can do extra work
    /// and then call the base method to rewrite the file.
    /// </summary>
    public class NewCoreItemPageReportWizard : IWizard
    {
        /// <summary>
        /// One culture service shared by all instances of this wizard; every generated item gets
        /// its default text from it.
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
        }

        public virtual void ProjectItemFinishedGenerating(ProjectItem projectItem)
        {
            try
            {
                // Only the item's first file path is used; any further files of the item are left
                // untouched.
                string filePath = projectItem.FileNames[0];

                // If the template left no file on disk, nothing is written and no error is shown;
                // WriteAllText would otherwise create a new file.
                if (!File.Exists(filePath))
                {
                    return;
                }
                
                // Overwrites everything the template wrote. WriteAllText with Encoding.UTF8 also
                // emits a UTF-8 byte order mark at the start of the file.
                File.WriteAllText(filePath, _cultureService.GetDefaultReport(ReportType.Fpl, string.Empty), Encoding.UTF8);
            }
            catch (Exception)
            {
                // Failures from the path lookup, the culture service or the write all land here.
                // Under SuppressUI the dialog is skipped, so unattended runs drop the error
                // silently.
                if (!projectItem.DTE.SuppressUI)
                {
                    MessageBox.Show(Resources.NewItemReportServiceWizard_Error, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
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
            // Every file of the template is added to the project.
            return true;
        }
    }
}
