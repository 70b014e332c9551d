namespace SemanticModelDataProvider.Resources
{
    /// <summary>
    /// The provider's messages. Their resource file is not in the tree, so each message is its own
    /// key, followed by the values its callers format into it.
    /// </summary>
    internal static class SemanticModelDataProvider
    {
        internal static string AggregateFunctionIsNotSupportMessage => "AggregateFunctionIsNotSupportMessage {0}";
        internal static string ConnectionIsNotIServiceProviderMessage => "ConnectionIsNotIServiceProviderMessage";
        internal static string ConnectionIsNotOpenedMessage => "ConnectionIsNotOpenedMessage";
        internal static string FileNotFoundMessage => "FileNotFoundMessage {0}";
        internal static string FilterIsInvalidMessage => "FilterIsInvalidMessage";
        internal static string FullNameIsEmptyMessage => "FullNameIsEmptyMessage";
        internal static string FunctionIsNotAggregateMessage => "FunctionIsNotAggregateMessage";
        internal static string InvalidParameterTypeMessage => "InvalidParameterTypeMessage";
    }
}
