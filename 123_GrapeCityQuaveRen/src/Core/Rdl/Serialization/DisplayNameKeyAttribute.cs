/*
 * Supplies a display name looked up by resource key: the constructor stores the key, and each read
 * of DisplayName fetches the matching string from the assembly's resource manager.
 */
namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
        sealed class DisplayNameKeyAttribute : System.ComponentModel.DisplayNameAttribute
        {
            private readonly string _key;

            public DisplayNameKeyAttribute(string resourceKey)
            {
                this._key = resourceKey;
            }

            public override string DisplayName
            {
                get
                {
                    return GrapeCity.QuaveRen.Rdl.AssemblyResources.Resources.ResourceManager.GetString(this._key);
                }
            }
        }
}
