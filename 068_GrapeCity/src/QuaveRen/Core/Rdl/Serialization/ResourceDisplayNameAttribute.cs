/*
 * An attribute that looks up its display name in the assembly resources on every read, not once at
 * construction, so the text follows the resource manager's current culture lookup.
 */
using GrapeCity.QuaveRen.Rdl.AssemblyResources;
using System.ComponentModel;
using System.Text;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    // similar to DisplayName, plus explicitly handles localization
    internal sealed class ResourceDisplayNameAttribute : DisplayNameAttribute
    {
        private readonly string _resourceKey;

        public ResourceDisplayNameAttribute(string resourceKey)
        {
            this._resourceKey = resourceKey;
        }

        public override string DisplayName
        {
            // The stored key is passed unchanged to the resource manager each time.
            get { return Resources.ResourceManager.GetString(this._resourceKey); }
        }
    }
}
