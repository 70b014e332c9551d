using System.Collections.ObjectModel;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Represents collection of <see cref="PartsLibraryReference"/>.
    /// </summary>
    public sealed class LibrariesCollection : Collection<PartsLibraryReference>
    {
    }

    /// <summary>
    /// Represents the library in which the report part resides.
    /// </summary>
    public sealed class PartsLibraryReference
    {
        /// <summary>
        /// Gets or sets the name specifies the name of a library.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets a resource identifier of the report part library, it  refers to the location at which the library is to be found.
        /// </summary>
        public string Path { get; set; }
    }

    /// <summary>
    /// Represents the collection of <see cref="MappedProperty"/> instances.
    /// </summary>
    public sealed class MappedPropertiesCollection : Collection<MappedProperty>
    {
    }

    /// <summary>
    /// Represents the property value of a definition contained in an instance of a report part.
    /// </summary>
    public sealed class MappedProperty
    {
        /// <summary>
        /// Gets or sets property name which can be set when inserting in the report.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        ///Gets or sets the value that is substituted for the property when inserting the report part into a report.
        /// </summary>
        public ExpressionInfo Value { get; set; }
    }
}
