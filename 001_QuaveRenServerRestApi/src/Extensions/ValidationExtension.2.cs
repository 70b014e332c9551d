/*
 * Converts validation results into REST message objects.
 */
using System.Collections.Generic;
using System.Linq;
using QuaveRen.Server.Errors;
using QuaveRen.Server.RestApi.DataContracts;
using Message = QuaveRen.Server.RestApi.DataContracts.Message;

namespace QuaveRen.Server.RestApi.Extensions
{
    internal static class ValidationExtension
    {
        public static int DefaultMaxMessageGroupSize = 99;

        internal static IEnumerable<Message> ToMessages(this ValidationResult source)
        {
            // The lambda is curried: given a message type, it returns the selector that wraps each
            // text, so one definition serves both errors and warnings.
            var createMessage = new System.Func<MessageType, System.Func<string, Message>>(messageType => text => new Message { Text = text, MessageType = messageType });
            // Errors come first, then warnings, and each group keeps its source order.
            return source.Errors.Select(createMessage(MessageType.Error))
                .Concat(source.Warnings.Select(createMessage(MessageType.Warning)));
        }
    }
}
