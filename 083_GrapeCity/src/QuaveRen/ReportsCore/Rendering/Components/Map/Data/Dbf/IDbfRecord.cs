using System.Collections.Generic;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Map.Data.Dbf
{
    /// <summary>
    /// Represents current record with data.
    /// </summary>
    public interface IDbfRecord
    {
        /// <summary>
        /// Gets the value of the field with the specified ordinal.
        /// </summary>
        object this[int index] { get; }

        /// <summary>
        /// Gets the value of the field with the specified name.
        /// </summary>
        object this[string name] { get; }

        /// <summary>
        /// Gets the list of current record fields 
        /// </summary>
        IEnumerable<IDbfField> Fields { get; }

        /// <summary>
        /// Gets the value of the field with the specified ordinal as <see cref="string"/>.
        /// <para>You cannot cast value like value as string directly! That's why this method exists.</para>
        /// </summary>
        string GetInvariantString(int ordinal);
    }
}
