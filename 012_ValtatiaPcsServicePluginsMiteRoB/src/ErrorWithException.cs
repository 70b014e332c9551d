/*
 * Carries an exception alongside a FluentResults error message, so a failed result can keep the
 * exception that caused it.
 */
using System;
using FluentResults;

namespace Valtatia.PcsServicePlugins.MiteRo.BusinessCentral
{
    internal class ErrorWithException : FluentResults.Error
    {
        private Exception _ResultException;

        public ErrorWithException(string message, Exception resultException) : base(message)
        {
            this._ResultException = resultException;
        }

        public Exception ResultException
        {
            get { return _ResultException; }
        }
    }
}
