using System;

namespace PlantControlSystem.Service.DataContracts
{
    /// <summary>
    /// Abstraction that provides the XML describing the PCS and SMS database schemas.
    /// </summary>
    [CLSCompliant(true)]
    public interface IDatabaseSchemaSource
    {
        /// <summary>
        /// Returns the XML for the PCS database layout; callers need not know where it is stored.
        /// </summary>
        string GetPcsDatabaseSchemaXml();
        string GetSmsDatabaseSchemaXml();
    }
}
