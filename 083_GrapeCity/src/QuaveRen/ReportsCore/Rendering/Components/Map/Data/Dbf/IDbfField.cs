namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Map.Data.Dbf
{
    /// <summary>
    /// Represents field in the DBF data source
    /// </summary>
    public interface IDbfField
    {
        /// <summary>
        /// Gets the ordinal of field.
        /// For the existing field, it represents a zero-based ordinal.
        /// </summary>
        int Ordinal { get; }

        /// <summary>
        /// Gets name of the field in any letter case sensitivity.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets field type.
        /// </summary>
        DbfType Type { get; }
        
        /// <summary>
        /// Gets the length (in bytes) of the field.
        /// </summary>
        int Length { get; }
    }
}
