namespace SemanticModelDataProvider.Resources
{
    /// <summary>
    /// The provider's messages. Their resource file is not in the tree, so each message is its own
    /// key, followed by the values its callers format into it.
    /// </summary>
    internal static class SemanticModelDataProvider
    {
        internal static string AggregateFunctionIsNotSupportMessage => "AggregateFunctionIsNotSupportMessage {0}";
        internal static string AttributeNotFoundMessage => "AttributeNotFoundMessage {0}";
        internal static string ConnectionIsNotIServiceProviderMessage => "ConnectionIsNotIServiceProviderMessage";
        internal static string ConnectionIsNotOpenedMessage => "ConnectionIsNotOpenedMessage";
        internal static string DataTypeIsNotSupports => "DataTypeIsNotSupports {0}";
        internal static string EntityNotFoundMessage => "EntityNotFoundMessage {0}";
        internal static string ErrorLabel => "ErrorLabel";
        internal static string ExpressionHasInvalidTypeMessage => "ExpressionHasInvalidTypeMessage";
        internal static string ExpressionIsNullMessage => "ExpressionIsNullMessage {0}";
        internal static string ExpressionNodeIsNotAttributeReferenceNodeMessage => "ExpressionNodeIsNotAttributeReferenceNodeMessage";
        internal static string FieldIndexShouldBeGreaterThanZeroMessage => "FieldIndexShouldBeGreaterThanZeroMessage";
        internal static string FileNotFoundMessage => "FileNotFoundMessage {0}";
        internal static string FilterIsInvalidMessage => "FilterIsInvalidMessage";
        internal static string FullNameIsEmptyMessage => "FullNameIsEmptyMessage";
        internal static string FunctionIsNotAggregateMessage => "FunctionIsNotAggregateMessage";
        internal static string FunctionNodeIsNullMessage => "FunctionNodeIsNullMessage {0}";
        internal static string InvalidParameterTypeMessage => "InvalidParameterTypeMessage";
        internal static string LocalizedName => "LocalizedName";
        internal static string ParameterIsNotSuppliedMessage => "ParameterIsNotSuppliedMessage {0}";
        internal static string RoleNotFoundMessage => "RoleNotFoundMessage {0}";
    }
}
