using System;

namespace GrapeCity.QuaveRen.Extensibility.Definition
{
    /// <summary>
    /// Indicates that property is available only in Core Reports Layout
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
	public sealed class CplOnlyAttribute : Attribute
    {
        /// <summary>
        /// Initializes instance of <see cref="CplOnlyAttribute" />.
        /// </summary>
        public CplOnlyAttribute()
        { }
    }
}
