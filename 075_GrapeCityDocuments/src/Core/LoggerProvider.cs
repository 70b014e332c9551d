/*
 * Creates loggers from a settable shared factory, falling back to NullLogger.Instance when no
 * factory is set or it returns null.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
namespace GrapeCity.Documents.Core
{
	internal static class LoggerProvider
	{
		public static ILoggerFactory LoggerFactory { get; set; }

		public static ILogger CreateLogger<T>()
		{
			ILoggerFactory loggerFactory = LoggerProvider.LoggerFactory;
			return ((loggerFactory != null) ? (ILogger)loggerFactory.CreateLogger<T>() : null) ?? NullLogger.Instance;
		}
	}
}
