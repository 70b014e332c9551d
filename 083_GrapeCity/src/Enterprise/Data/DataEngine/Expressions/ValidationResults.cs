/*
 * Collects the errors from validating an expression, each one a message paired with the span it
 * applies to. A result with no error array, or an empty one, counts as valid, and the shared Valid
 * instance is such a result. The combining constructor merges two results, with the left errors
 * first.
 */
using System;
using GrapeCity.Enterprise.Data.DataEngine.Expressions.Parser;

namespace GrapeCity.Enterprise.Data.DataEngine.Expressions
{
	[Serializable]
	public sealed class ValidationResults
	{
		internal static readonly ValidationResults Valid = new ValidationResults();

		private ErrorInformation[] _errors;

		private ValidationResults()
		{
		}

		public ValidationResults(string errorMessage, Span errorSpan)
			: this(new[] { new ErrorInformation(errorMessage, errorSpan) })
		{
		}

		public ValidationResults(ErrorInformation[] errors)
		{
			_errors = errors;
		}

		/// <summary>
		/// Neither argument may be null. When only one side has errors, its array is reused rather
		/// than copied.
		/// </summary>
		public ValidationResults(ValidationResults resultsLeft, ValidationResults resultsRight)
		{
			if (resultsLeft.IsValid && resultsRight.IsValid)
				return;

			if (resultsLeft.IsValid)
			{
				_errors = resultsRight.ErrorDetails;
				return;
			}

			if (resultsRight.IsValid)
			{
				_errors = resultsLeft.ErrorDetails;
				return;
			}

			// Example: two left errors and one right error give a three-entry array, with the left
			// ones first.
			_errors = new ErrorInformation[resultsLeft.ErrorDetails.Length + resultsRight.ErrorDetails.Length];
			int i = 0;
			foreach (ErrorInformation leftMessage in resultsLeft.ErrorDetails)
				_errors[i++] = leftMessage;
			foreach (ErrorInformation rightMessage in resultsRight.ErrorDetails)
				_errors[i++] = rightMessage;
		}

		public bool IsValid
		{
			get { return _errors == null || _errors.Length == 0; }
		}

		/// <summary>
		/// Null for Valid and for a merge of two valid results, so check IsValid before reading.
		/// </summary>
		public ErrorInformation[] ErrorDetails
		{
			get { return _errors; }
		}

		[Serializable]
		public sealed class ErrorInformation
		{
			private string _errorMessage;
			private Span _errorSpan;

			public ErrorInformation(string message, Span span)
			{
				_errorMessage = message;
				_errorSpan = span;
			}

			public string ErrorMessage
			{
				get { return _errorMessage; }
			}

			public Span ErrorSpan
			{
				get { return _errorSpan; }
			}
		}
	}
}
