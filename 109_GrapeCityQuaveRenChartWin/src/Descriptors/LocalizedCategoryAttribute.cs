using System;
namespace GrapeCity.QuaveRen.Chart.Win.Descriptors
{
    /// <summary>
    /// Category attribute whose name is looked up in the localized resources
    /// when shown on the Property Grid.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.All )]
    internal sealed class LocalizedCategoryAttribute : System.ComponentModel.CategoryAttribute
    {
        /// <summary>
        /// Registers the localized strings once per type, before any instance resolves a category.
        /// </summary>
        static LocalizedCategoryAttribute()
        {
            ResourceBinder.AddResources( typeof( Globalization.strings ) );
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GrapeCity.QuaveRen.Chart.Win.Descriptors.LocalizedCategoryAttribute"/> using the specified category name.
        /// </summary>
        /// <param name="name">The name of the category to associate with the item.</param>
        public LocalizedCategoryAttribute(string name) : base(name)
        {
        }

        /// <summary>
        /// Gets the localized category name.
        /// </summary>
        /// <returns>
        /// The localized category name, or null if a localized name does 
        /// not exist.
        /// </returns>
        /// <param name="value">The identifer for the category name to look up. </param>
        protected override string GetLocalizedString(string value)
        {
            // Built-in category names are tried first; resource lookup happens only when the base
            // gives null.
            return base.GetLocalizedString(value) ??
                Win.Globalization.strings.ResourceManager.GetString(value);
        }
    }
}
