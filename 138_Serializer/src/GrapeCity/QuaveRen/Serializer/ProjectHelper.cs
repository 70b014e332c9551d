using System;
using EnvDTE;

namespace GrapeCity.QuaveRen.Serializer
{
    internal static class ProjectHelper
    {
        /// <summary>
        /// Project kind GUID that identifies web site projects. It is compared without regard to
        /// case.
        /// </summary>
        private const string ProjectKindWeb = "{E24C65DC-7377-472B-9ABA-BC803B73C61A}";

        /// <summary>
        /// Determines if the ProjectHierarchy is targeted for web.
        /// </summary>
        /// <param name="provider">service provider.</param>
        /// <returns>true, if the ProjectHierarchy is for a web target.</returns>
        public static bool IsWebProject(IServiceProvider provider)
        {
            if (provider == null)
            {
                return false;
            }
            var item = provider.GetService(typeof(ProjectItem)) as ProjectItem;
            if (item == null)
                return false;

            // Assumes the item has a containing project. An item without one throws here instead
            // of returning false.
            if (item.ContainingProject.Kind.Equals(ProjectKindWeb, StringComparison.InvariantCultureIgnoreCase))
                return true;
            return false;
        }
    }
}
