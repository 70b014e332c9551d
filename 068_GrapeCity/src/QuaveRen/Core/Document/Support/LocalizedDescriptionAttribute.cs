namespace GrapeCity.QuaveRen.Core.Document.Support
{
    using System;
    using System.ComponentModel;
    using System.Reflection;

    [AttributeUsage(AttributeTargets.All)]
    internal class LocalizedDescriptionAttribute : DescriptionAttribute
    {
        private readonly string resourceKey;

        public LocalizedDescriptionAttribute(string key)
        {
            this.resourceKey = key;
        }

        /// <summary>
        /// The description is looked up each time it is read, so it follows the current resource
        /// culture.
        /// </summary>
        public override string Description =>
            Resources.bbvn.GetString(this.resourceKey);
    }
}
