using System;
using System.Collections.Generic;
using Microsoft.VisualStudio.TemplateWizard;
using System.Windows.Forms;
using EnvDTE;
using GrapeCity.QuaveRen.Web.Design;

namespace GrapeCity.QuaveRen.VisualStudio.Wizard
{
    /// <summary>
    /// Used for creating new item report services wizard
    /// </summary>
    /// <remarks>
    /// This class is used for creating new report services wizard and ensuring that created service exists and
    /// general configuration is done.
    /// </remarks>
	public class NewItemReportServiceWizard : IWizard
	{
        /// <summary>
        /// Notifies wizard task that a project item is about to be opened.
        /// </summary>
        /// <param name="projectItem">The project item that will be opened.</param>
        public void BeforeOpeningFile(ProjectItem projectItem)
        {
        }

        /// <summary>
        /// Notifies wizard task that a project has finished generating.
        /// </summary>
        /// <param name="project">The newly created project.</param>
        public void ProjectFinishedGenerating(Project project)
        {
        }

        /// <summary>
        /// Notifies wizard task that a project, project item or set of project items has finished being created.
        /// </summary>
        /// <param name="projectItem">The newly created project item.</param>
        /// <remarks>
        /// This method is used for editing or adding data to the web config file and ensure that services file exists.
        /// </remarks>
        public void ProjectItemFinishedGenerating(ProjectItem projectItem)
		{
		    // Any exception from the steps below skips the remaining ones and is reported here
		    // rather than rethrown, so the new item stays in the project even if configuration is
		    // incomplete.
		    try
		    {
		        // Settings belong to the project that holds the new item, not to the item itself.
		        var proj = projectItem.ContainingProject;
		        // The web config is ensured before editing so the editor below has a file to write
		        // the service settings into.
		        proj.GetOrAddNewWebConfig();
		        WebConfigEditor.EditConfig(proj, null);
                ServiceInjector.EnsureServiceExists(proj);
            }
		    catch (Exception)
		    {
		        // SuppressUI is set when the environment runs without a user, such as automation;
		        // then the failure is swallowed with no message shown.
		        if (!projectItem.DTE.SuppressUI)
		        {
                    MessageBox.Show(Resources.NewItemReportServiceWizard_Error, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
		        }
            }
		}

        /// <summary>
        /// Notifies wizard task that the all projects and project items in wizard have finished being created.
        /// </summary>
		public void RunFinished()
		{
		}

        /// <summary>
        /// Notifies wizard task that a project wizard has started.
        /// </summary>
        /// <param name="automationObject">A reference to the automation object that the wizard is associated with.</param>
        /// <param name="replacementsDictionary">The dictionary of replacement string values to apply to the files in the destination project</param>
        /// <param name="runKind">The type of wizard that is starting</param>
        /// <param name="customParams">The list of custom parameters supplied to the wizard</param>
        public void RunStarted(object automationObject, Dictionary<string, string> replacementsDictionary, WizardRunKind runKind, object[] customParams)
		{
		}

        /// <summary>
        /// Called after RunStarted(object, String, WizardRunKind, Object[]) to enable the task to confirm a template project requested by value.
        /// </summary>
        /// <param name="filePath">The full path of the project or project item template.</param>
        public bool ShouldAddProjectItem(string filePath)
		{
            // Always true, so every file in the template is added.
            return true;
		}
	}
}
