using System.ComponentModel;

namespace GrapeCity.QuaveRen.Dashboard
{
    /// <summary>
    /// An attribute applied to DashboardTool-derived class to define the name displayed in the reports project
    /// <para>
    /// Class names haven't localization so this attribute has been invented, 
    /// although name displayed in reports project should be localized and calculated on-fly according to the IDE locale.
    /// </para>
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    internal sealed class ResourceDisplayNameAttribute : DisplayNameAttribute
    {
        private readonly string _resourceKey;

        public ResourceDisplayNameAttribute(string resourceKey)
        {
            _resourceKey = resourceKey;
        }

        /// <summary>
        /// The resource is looked up on every read rather than once in the constructor, so the name
        /// follows the current UI culture; a missing key yields whatever GetString returns for it.
        /// </summary>
        public override string DisplayName => Design.Resources.Dashboard.Resources.ResourceManager.GetString(_resourceKey);
    }
}
