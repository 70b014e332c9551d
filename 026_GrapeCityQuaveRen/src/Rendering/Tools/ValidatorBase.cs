using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

// ReSharper disable once CheckNamespace
namespace GrapeCity.QuaveRen.Rendering.Tools
{
	/// <summary>
	/// Base class for validators
	/// </summary>
	/// <typeparam name="T">Type of object to validate</typeparam>
	public partial class ValidatorBase<T> where T : class
	{
		/// <summary>
		/// Holds one entry per RuleFor call, in call order. Entries can have different property
		/// types because each is stored as IValidator.
		/// </summary>
		private readonly List<IValidator> _validators = new List<IValidator>();

		/// <summary>
		/// Validate instance and trows exception if validation fails
		/// </summary>
		/// <param name="obj">Object to validate</param>
		public void ValidateAndTrow(T obj)
		{
			// Stops at the first failing rule, checking properties in registration order. Later
			// validators are not run.
			foreach (var validator in _validators)
				validator.ValidateAndTrow(obj);
		}

		/// <summary>
		/// Returns validation messages
		/// </summary>
		/// <param name="obj">Object to validate</param>
		/// <returns>Enumeration of validation messages</returns>
		public IEnumerable<Tuple<bool, string>> Validate(T obj)
		{
			// Lazy: nothing is checked until the caller enumerates. Passing rules yield (true,
			// null) too, so callers must filter on Item1.
			foreach (var validator in _validators)
				foreach (var result in validator.Validate(obj))
					yield return result;
		}

		/// <summary>
		/// Creates a validator for instance
		/// </summary>
		/// <param name="getProperty">Function that returns the value to validate</param>
		/// <typeparam name="TProperty">Type the property we want to validate</typeparam>
		/// <returns>Validator instance</returns>
		protected Validator<TProperty> RuleFor<TProperty>(Func<T, TProperty> getProperty)
		{
			// The validator is registered before it is returned. Rules chained onto it later still
			// take part.
			var validator = new Validator<TProperty>(getProperty);
			_validators.Add(validator);
			return validator;
		}

		/// <summary>
		/// Validator class for defining validation rules
		/// </summary>
		/// <typeparam name="TProperty">Type the property we want to validate</typeparam>
		protected partial class Validator<TProperty> : IValidator
		{
			private readonly Func<T, TProperty> _getProperty;
			private readonly List<Func<TProperty, Tuple<bool, string>>> _rules = new List<Func<TProperty, Tuple<bool, string>>>();

			/// <summary>
			/// Creates a validator for instance
			/// </summary>
			/// <param name="getProperty">Function that returns the value to validate</param>
			public Validator(Func<T, TProperty> getProperty)
			{
				_getProperty = getProperty;
			}

			public IEnumerable<Tuple<bool, string>> Validate(T obj)
			{
				// The getter runs once per rule, not once per validator. A property with no rules
				// yields nothing.
				foreach (var rule in _rules)
					yield return rule(_getProperty(obj));
			}

			public void ValidateAndTrow(T obj)
			{
				foreach (var result in Validate(obj))
				{
					// Validate is lazy, so rules after the first failure are never evaluated.
					if (result.Item1)
						continue;

					throw new ValidationException(result.Item2);
				}
			}

			/// <summary>
			/// Validates property value is not null or empty
			/// </summary>
			public Validator<TProperty> NotEmpty(string errorMessage = null)
			{
				// The message is captured now. If it is null, the default text is used when the
				// rule fails.
				_rules.Add(obj => NotEmpty(obj, errorMessage));
				return this;
			}

			/// <summary>
			/// Validates property value is greater than given value
			/// </summary>
			public Validator<TProperty> GreaterThan(double minValue, string errorMessage = null)
			{
				_rules.Add(obj => GreaterThan(obj, minValue, errorMessage));
				return this;
			}

			/// <summary>
			/// Validates property value is greater than or equal to given value
			/// </summary>
			public Validator<TProperty> GreaterThanOrEqualTo(double minValue, string errorMessage = null)
			{
				_rules.Add(obj => GreaterThan(obj, minValue, errorMessage, true));
				return this;
			}

			/// <summary>
			/// Validates property value is less than or equal to given value
			/// </summary>
			public Validator<TProperty> LessThanOrEqualTo(double maxValue, string errorMessage = null)
			{
				_rules.Add(obj => LessThan(obj, maxValue, errorMessage, true));
				return this;
			}

			/// <summary>
			/// Validates property value using given action
			/// </summary>
			public Validator<TProperty> Must(Func<TProperty, bool> validate, string errorMessage)
			{
				// Must has no default text. A failure carries errorMessage as given, even when it
				// is null.
				_rules.Add(obj => BuildMustResult(validate(obj)));
				return this;

				Tuple<bool, string> BuildMustResult(bool isOk)
				{
					if (!isOk)
						return new Tuple<bool, string>(false, errorMessage);

					return new Tuple<bool, string>(true, null);
				}
			}

			/// <summary>
			/// Sets maximum length for validated string
			/// </summary>
			public Validator<TProperty> MaxLength(int maxLength, string errorMessage = null)
			{
				_rules.Add(obj => Length(obj, 0, maxLength, errorMessage));
				return this;
			}

			/// <summary>
			/// Strings must be non-null and non-empty. Any other type only has to be non-null, so a
			/// non-nullable value type always passes.
			/// </summary>
			private static Tuple<bool, string> NotEmpty(TProperty value, string errorMessage = null)
			{
				var state = new EmptyState { errorMessage = errorMessage };
				if (value is string str)
				{
					return EmptyResult(!string.IsNullOrEmpty(str), ref state);
				}
				return EmptyResult(value != null, ref state);
			}

			private static Tuple<bool, string> GreaterThan(TProperty value, double minValue, string errorMessage = null, bool allowEqual = false)
			{
				var state = new GreaterThanState { errorMessage = errorMessage, allowEqual = allowEqual, minValue = minValue };
				var number = Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture);
				return GreaterThanResult(allowEqual ? number >= minValue : number > minValue, ref state);
			}

			private static Tuple<bool, string> LessThan(TProperty value, double maxValue, string errorMessage = null, bool allowEqual = false)
			{
				var state = new LessThanState { errorMessage = errorMessage, allowEqual = allowEqual, maxValue = maxValue };
				var number = Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture);
				return LessThanResult(allowEqual ? number <= maxValue : number < maxValue, ref state);
			}

			private static Tuple<bool, string> Length(TProperty value, int minLength, int maxLength, string errorMessage = null)
			{
				var state = new LengthState { errorMessage = errorMessage, minLength = minLength, maxLength = maxLength };
				// MaxLength passes 0 as the minimum, so only the upper bound can fail. For
				// example, with maxLength 10, 10 characters pass and 11 fail.
				if (value is string str)
					return LengthResult(str.Length >= state.minLength, str.Length <= state.maxLength, ref state);

				// A null value is measured as an empty string.
				if (value == null)
					return LengthResult(0 >= state.minLength, 0 <= state.maxLength, ref state);

				// Anything else that is not a string throws instead of returning a failed result.
				throw new ArgumentException("Value is not a string");
			}

			internal static Tuple<bool, string> GreaterThanResult(bool isOk, ref GreaterThanState state)
			{
				if (!isOk)
					return new Tuple<bool, string>(false, state.errorMessage ?? (state.allowEqual ? $"Value must be greater than or equal to {state.minValue}" : $"Value must be greater than {state.minValue}"));

				return new Tuple<bool, string>(true, null);
			}

			internal static Tuple<bool, string> LessThanResult(bool isOk, ref LessThanState state)
			{
				if (!isOk)
					return new Tuple<bool, string>(false, state.errorMessage ?? (state.allowEqual ? $"Value must be less than or equal to {state.maxValue}" : $"Value must be less than {state.maxValue}"));

				return new Tuple<bool, string>(true, null);
			}

			internal static Tuple<bool, string> EmptyResult(bool isOk, ref EmptyState state)
			{
				if (!isOk)
					return new Tuple<bool, string>(false, state.errorMessage ?? "Value cannot be empty");

				return new Tuple<bool, string>(true, null);
			}

			internal static Tuple<bool, string> LengthResult(bool minOk, bool maxOk, ref LengthState state)
			{
				if (!(minOk && maxOk))
					return new Tuple<bool, string>(false, state.errorMessage ?? (!minOk ? $"The length of value must be at least {state.minLength} characters" : $"The length of value must be less than {state.maxLength} characters"));
				return new Tuple<bool, string>(true, null);
			}

			internal struct GreaterThanState
			{
				public string errorMessage;
				public bool allowEqual;
				public double minValue;
			}

			internal struct LessThanState
			{
				public string errorMessage;
				public bool allowEqual;
				public double maxValue;
			}

			internal struct EmptyState
			{
				public string errorMessage;
			}

			internal struct LengthState
			{
				public string errorMessage;
				public int minLength;
				public int maxLength;
			}
		}

		/// <summary>
		/// Private, so the shared list can hold Validator instances of any TProperty without
		/// exposing them.
		/// </summary>
		private interface IValidator
		{
			IEnumerable<Tuple<bool, string>> Validate(T obj);
			void ValidateAndTrow(T obj);
		}
	}

	/// <summary>
	///	The exception that is thrown when validation fails.
	/// </summary>
	[Serializable]
	public class ValidationException : Exception
	{
		/// <summary>
		/// Creates new exception instance.
		/// </summary>
		/// <param name="message">Validation message</param>
		public ValidationException(string message) : base(message)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ValidationException" /> class.
		/// </summary>
		/// <param name="info">The data for serializing or deserializing the object.</param>
		/// <param name="context">The source and destination of a serialized stream.</param>
		/// <exception cref="T:System.ArgumentNullException">
		/// The <paramref name="info" /> parameter is null.
		/// </exception>
		/// <exception cref="T:System.Runtime.Serialization.SerializationException">The class name is null or
		/// <see cref="P:System.Exception.HResult" /> is zero (0). </exception>
		protected ValidationException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
