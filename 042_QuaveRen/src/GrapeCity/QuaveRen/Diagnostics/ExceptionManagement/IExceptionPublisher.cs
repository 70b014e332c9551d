using System;
using System.Collections.Specialized;

namespace GrapeCity.QuaveRen.Diagnostics.ExceptionManagement
{
	/// <summary>
	/// Interface representing the additional exception publisher to be published by publication
	/// mechanism.
	/// </summary>
	internal interface IExceptionPublisher
	{
		/// <summary>
		/// Publish a given exception.
		/// </summary>
		/// <param name="exception">Exception to be published.</param>
		/// <param name="additionalInfo">The collection of additional information that may be needed by the publisher.</param>
		/// <param name="configSettings">The settings used to override the default publisher settings.</param>
		void Publish(Exception exception, NameValueCollection additionalInfo, NameValueCollection configSettings);
	}
}
