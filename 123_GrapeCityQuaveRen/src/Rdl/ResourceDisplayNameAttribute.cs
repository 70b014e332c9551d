/*
 * Display name attribute whose text is looked up in the assembly resources by key each time
 * DisplayName is read.
 */
using GrapeCity.QuaveRen.Rdl.AssemblyResources;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Rdl
{
    internal sealed class ResourceDisplayNameAttribute : DisplayNameAttribute
    {
        private readonly string _resourceKey;

        public ResourceDisplayNameAttribute(string resourceKey)
        {
            _resourceKey = resourceKey;
        }

        public override string DisplayName => Resources.ResourceManager.GetString(_resourceKey);
    }
}
