namespace GrapeCity.IO.Packaging{
    /// <summary>
    /// Explicit values 0 and 1. A default zero selects by relationship Id.
    /// </summary>
    enum PackageRelationshipSelectorType{
        // Select by relationship Id.
        Id = 0,

        // Select by relationship type.
        Type = 1
    }
}
