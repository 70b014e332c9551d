/*
 * Marks a class or assembly with a flag that is true unless false is passed, allows one per
 * target, is inherited, and is hidden from editor listings.
 */
namespace GrapeCity.Core
{
    using System;
    using System.ComponentModel;

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly, Inherited=true, AllowMultiple=false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class AutoLoadAttribute : Attribute
    {
        private bool enabled;

        public AutoLoadAttribute(bool enabled = true)
        {
            this.Enabled = enabled;
        }

        public bool Enabled
        {
            get => 
                this.enabled;
            private set => 
                this.enabled = value;
        }
    }
}
