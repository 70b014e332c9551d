// Stand-in for Visual Studio's template wizard interface (Microsoft.VisualStudio.TemplateWizardInterface).
// Visual Studio's template engine creates the wizard named in a .vstemplate and calls these
// members while it generates a project or item.
using System.Collections.Generic;
using EnvDTE;

namespace Microsoft.VisualStudio.TemplateWizard
{
    public enum WizardRunKind
    {
        AsNewItem,
        AsNewProject,
        AsMultiProject
    }

    public interface IWizard
    {
        void RunStarted(object automationObject, Dictionary<string, string> replacementsDictionary, WizardRunKind runKind, object[] customParams);

        void ProjectFinishedGenerating(Project project);

        void ProjectItemFinishedGenerating(ProjectItem projectItem);

        bool ShouldAddProjectItem(string filePath);

        void BeforeOpeningFile(ProjectItem projectItem);

        void RunFinished();
    }
}
