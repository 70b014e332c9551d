namespace GrapeCity.Documents.OpenType
{
    /// <summary>A box of recognised layout that maps itself through a property bag into a new box.</summary>
    internal interface ILayoutBox
    {
        ILayoutBox ft(LayoutAnalyzer.PropertyBag2 map);
    }
}
