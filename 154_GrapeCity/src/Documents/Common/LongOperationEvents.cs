/*
 * Declares the handler signature for long-operation events, with a nullable sender and
 * LongOperationEventArgs.
 */
namespace GrapeCity.Documents.Common
{
    public delegate void LongOperationEventHandler(object? sender, LongOperationEventArgs e);

}
