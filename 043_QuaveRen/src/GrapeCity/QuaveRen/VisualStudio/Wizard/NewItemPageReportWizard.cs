/*
 * Item wizard that registers the PageReport type before the base page-report wizard rewrites the
 * new file. It passes the type name and the core assembly's full display name to
 * LicxEditor.UpdateLicx for the containing project.
 */
namespace GrapeCity.QuaveRen.VisualStudio.Wizard
{
    using EnvDTE;
    using Microsoft.VisualStudio.TemplateWizard;
    using System.Collections.Generic;

    public class NewItemPageReportWizard : NewCoreItemPageReportWizard
    {
        public override void ProjectItemFinishedGenerating(ProjectItem projectItem)
        {
            var typesList = new Dictionary<string, string>();
            typesList.Add("GrapeCity.QuaveRen.PageReport", AssemblyNames.GetAssemblyFullName(AssemblyNames.CoreAssemblyName));
            // This call sits outside the base method's try block, so an exception here propagates
            // to the caller and the file is not rewritten.
            GrapeCity.QuaveRen.Wizard.LicxEditor.UpdateLicx(projectItem.ContainingProject, typesList);
            base.ProjectItemFinishedGenerating(projectItem);
        }
    }
}
