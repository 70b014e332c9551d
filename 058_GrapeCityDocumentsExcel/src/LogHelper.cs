/*
 * Hands out loggers from one shared, settable factory. While no factory is set, both lookups
 * return the no-op NullLogger, so callers can log without null checks.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using System;

namespace GrapeCity.Documents.Excel
{
	internal static class LogHelper
	{
		/// <summary>
		/// Shared by every caller. Replacing it affects only loggers requested afterwards, not ones
		/// already handed out.
		/// </summary>
		private static ILoggerFactory loggerFactory;

		public static ILoggerFactory LoggerFactory
		{
			get
			{
				return LogHelper.loggerFactory;
			}
			set
			{
				LogHelper.loggerFactory = value;
			}
		}

		public static ILogger GetLogger<T>()
		{
			ILoggerFactory ilogger = LogHelper.LoggerFactory;
			ILogger result;
			if (ilogger == null)
			{
				result = NullLogger.Instance;
			}
			else
			{
				result = ilogger.CreateLogger<T>();
			}
			return result;
		}

		public static ILogger GetTypeLogger(Type type)
		{
			ILoggerFactory ilogger = LogHelper.LoggerFactory;
			ILogger result;
			if (ilogger == null)
			{
				result = NullLogger.Instance;
			}
			else
			{
				result = ilogger.CreateLogger(type);
			}
			return result;
		}
	}
}
