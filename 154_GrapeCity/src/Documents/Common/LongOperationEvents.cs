namespace GrapeCity.Documents.Common
{
    /// <summary>
    /// Handler for events raised during a long-running operation.
    /// </summary>
    internal delegate void LongOperationEventHandler(object? sender, LongOperationEventArgs e);

}
