using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using QuaveRen.Server.Errors;
using QuaveRen.Server.RestApi.DataContracts;
using MessageType = QuaveRen.Server.RestApi.DataContracts.MessageType;
using ValidationResult = QuaveRen.Server.Errors.ValidationResult;

namespace QuaveRen.Server.RestApi.Extensions
{
	/// <summary>
	/// Extension for validation functionality
	/// </summary>
	internal static class ValidationExtension
	{
		public static int DefaultMaxMessageGroupSize = 99;
		/// <summary>
		/// Extension method for converting <see cref="ValidationResult"/> to dto <see cref="Message"/>
		/// </summary>
		/// <param name="source">Instance <see cref="ValidationResult"/></param>
		/// <returns>Instance of <see cref="Message"/></returns>
		[SuppressMessage( "Style", "IDE1006:Naming Styles", Justification = "It will be refactored in AR12.1" )]
		internal static IEnumerable<Message> ToMessages( this ValidationResult source )
		{
			// Builds one factory per message type, which turns each text into a Message of that
			// type.
			System.Func<MessageType, System.Func<string, Message>> createMessage = messageType => ( text => new Message { Text = text, MessageType = messageType } );

			// Errors come before warnings. The query is lazy, so source is read again on each
			// enumeration.
			return source.Errors.Select( createMessage( MessageType.Error ) )
					.Concat(
							source.Warnings.Select( createMessage( MessageType.Warning ) )
					);
		}
	}
}
