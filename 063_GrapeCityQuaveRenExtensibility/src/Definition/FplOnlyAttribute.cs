using System;

namespace GrapeCity.QuaveRen.Extensibility.Definition
{
    /// <summary>
    /// Indicates that property is available only in Flash Reports Layout
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
	public sealed class FplOnlyAttribute : Attribute
    {
        /// <summary>
        /// Initializes instance of <see cref="FplOnlyAttribute" />
        /// </summary>
        public FplOnlyAttribute()
        { }
    }
}
