/*
 * The outcome of validating an expression: either no errors, or an array of messages, each paired
 * with the span it applies to. A result is valid when its error array is null or empty, which is
 * how the shared Valid instance and the private constructor represent success. Two results can be
 * merged into one that holds the errors of both.
 */
using System;

namespace GrapeCity.Enterprise.Data.DataEngine.Expressions
{
    using Parser = GrapeCity.Enterprise.Data.DataEngine.Expressions.Parser;

    [Serializable]
    public sealed class ValidationResults
    {
        [Serializable]
        public sealed class ErrorInformation
        {
            string _errorMessage;
            Parser.Span _errorSpan;
            public ErrorInformation(string message, Parser.Span span)
            {
                _errorMessage = message;
                _errorSpan = span;
            }

            public string ErrorMessage { get { return _errorMessage; } }
            public Parser.Span ErrorSpan { get { return _errorSpan; } }
        }

        private ErrorInformation[] _errors;


        /// <summary>
        /// Shared success value with a null error array.
        /// </summary>
        internal static readonly ValidationResults Valid = new ValidationResults();

        ValidationResults()
        {

        }

        public ValidationResults(string errorMessage, Parser.Span errorSpan)
            : this(new[] { new ErrorInformation(errorMessage, errorSpan) })
        {
        }

        public ValidationResults(ErrorInformation[] errors)
        {
            _errors = errors;
        }

        /// <summary>
        /// Null arguments throw. When one side is valid, the other side's array is reused rather
        /// than copied; otherwise a new array holds the left errors followed by the right ones, so
        /// 2 left and 1 right give 3.
        /// </summary>
        public ValidationResults(ValidationResults resultsLeft, ValidationResults resultsRight)
        {
            if (resultsLeft.IsValid && resultsRight.IsValid)
                return;
            if (resultsLeft.IsValid)
            {
                _errors = resultsRight.ErrorDetails;
            }
            else if (resultsRight.IsValid)
            {
                _errors = resultsLeft.ErrorDetails;
            }
            else
            {
                _errors = new ErrorInformation[resultsLeft.ErrorDetails.Length + resultsRight.ErrorDetails.Length];
                int index = 0;
                foreach (ErrorInformation error in resultsLeft.ErrorDetails)
                {
                    _errors[index++] = error;
                }
                foreach (ErrorInformation error in resultsRight.ErrorDetails)
                {
                    _errors[index++] = error;
                }
            }
        }

        /// <summary>
        /// A result built from an empty error array also counts as valid.
        /// </summary>
        public bool IsValid { get { return _errors == null || _errors.Length == 0; } }

        public ErrorInformation[] ErrorDetails { get { return _errors; } }

    }
}
