namespace GrapeCity.IO.Packaging{
    /// <summary>
    /// The handler gets the current element depth and can end reading through more.
    /// </summary>
    delegate void HandleElementCallback(
        int elementDepth,
        ref bool more // stop reading if false
        );
}
