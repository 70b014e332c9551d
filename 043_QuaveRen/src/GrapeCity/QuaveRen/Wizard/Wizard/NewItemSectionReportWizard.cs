/*
 * Hooks into the creation of template items. After an item is generated, it adds the section
 * report type and its assembly name to the containing project's license file, and shows a message
 * box on failure unless the UI is suppressed. The other wizard steps do nothing, and every item is
 * accepted.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using EnvDTE;
using Microsoft.VisualStudio.TemplateWizard;
using GrapeCity.QuaveRen.Web.Design;

namespace GrapeCity.QuaveRen.Wizard.Wizard
{
  public class NewItemSectionReportWizard : IWizard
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
        var types = new Dictionary<string, string>();
        types.Add("GrapeCity.QuaveRen.SectionReport", AssemblyNames.GetAssemblyFullName("GrapeCity.QuaveRen"));
        LicxEditor.UpdateLicx(projectItem.ContainingProject, types);
      }
      catch (Exception ex)
      {
        // When SuppressUI is set, errors are swallowed without a dialog.
        if (!projectItem.DTE.SuppressUI)
        {
          MessageBox.Show(ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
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
