using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Text;

namespace GrapeCity.QuaveRen.Diagnostics.ExceptionManagement
{
	/// <summary>
	/// Publishes exceptions that the report engine raises. With no publisher configured, the
	/// default publisher writes the exception, its inner exceptions and the additional
	/// information to the trace listeners.
	/// </summary>
	internal static class ExceptionManager
	{
		public static void Publish(Exception exception) => Publish(exception, null);

		public static void Publish(Exception exception, NameValueCollection additionalInfo)
		{
			if (exception == null)
				throw new ArgumentNullException(nameof(exception));
			DefaultPublisher.Publish(exception, additionalInfo, null);
		}

		private static readonly IExceptionPublisher DefaultPublisher = new TracePublisher();

		private sealed class TracePublisher : IExceptionPublisher
		{
			public void Publish(Exception exception, NameValueCollection additionalInfo, NameValueCollection configSettings)
			{
				var text = new StringBuilder();
				text.AppendLine("General Information");
				if (additionalInfo != null)
					foreach (string key in additionalInfo)
						text.AppendLine(key + ": " + additionalInfo[key]);
				int level = 1;
				for (var ex = exception; ex != null; ex = ex.InnerException, level++)
				{
					text.AppendLine(level + ") Exception Information");
					text.AppendLine("Exception Type: " + ex.GetType().FullName);
					text.AppendLine("Message: " + ex.Message);
					text.AppendLine("Source: " + ex.Source);
					text.AppendLine("StackTrace: " + ex.StackTrace);
				}
				Trace.TraceError(text.ToString());
			}
		}
	}
}
