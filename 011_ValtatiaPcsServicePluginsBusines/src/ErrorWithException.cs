/*
 * Extends the FluentResults Error so that a failed result carries its message together with the
 * causing Exception, which is exposed read-only through ResultException.
 */
using System;
using FluentResults;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{

    internal class ErrorWithException : Error
    {
        Exception _ResultException;

        public ErrorWithException(string message, Exception resultException): base(message)
        {
            _ResultException = resultException;
        }

        public Exception ResultException { get => _ResultException; }
    }
}
