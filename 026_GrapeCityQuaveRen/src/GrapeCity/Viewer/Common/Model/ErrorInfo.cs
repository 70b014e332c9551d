/*
 * Describes a reported problem. When built from an exception it is always Error severity, with the
 * exception's ToString text as Info. Otherwise it carries the given level and message and no
 * exception.
 */
using System;

namespace GrapeCity.Viewer.Common.Model
{
    public struct ErrorInfo
    {
        public enum Level
        {
            Info,
            Warning,
            Error
        }

        public ErrorInfo(Exception exception)
            : this()
        {
            Severity = Level.Error;
            Exception = exception;
            // A null exception throws NullReferenceException here.
            Info = exception.ToString();
        }

        public ErrorInfo(Level level, string info)
            :this()
        {
            Severity = level;
            Exception = null;
            Info = info;
        }

        public Level Severity { get; private set; }
        public Exception Exception { get; private set; }
        public string Info { get; private set; }
    }
}
