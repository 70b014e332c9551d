using GrapeCity.Framework.Views;

// Small types of 151's layout engines (ElementLayout and its flow, strip and ruler layouts) that no part declares,
// written from their callers.

/// <summary>Picks the children a layout leaves out: Filter returns true for a child to skip.</summary>
internal interface ElementFilter
{
	bool Filter(IElement element);
}

/// <summary>Where a flow layout puts an item within the height of its row.</summary>
internal enum BaselineAlignment
{
	Top,
	Middle,
	Bottom,
}
