/*
 * Describes a failure in the Japanese era settings as an exception whose kind is kept as an
 * ErrorCodes name string in the Data dictionary. The private constructor writes that string and
 * the ErrorCode property parses it back. Each static factory builds one kind with a fixed message
 * and adds the offending values to Data under their own keys, such as "Era1" and "Era2" for two
 * eras that share a start date.
 */
using System;
using System.Runtime.Serialization;

namespace GrapeCity.QuaveRen.Rendering
{
	[Serializable]
	public sealed class EraConfigurationException : Exception
	{
		public enum ErrorCodes
		{
			ValueNotMatchPattern,
			InvalidStartDateFormat,
			EmptyShortcutKey,
			DuplicateStartDates
		}

		public ErrorCodes ErrorCode
		{
			// Parses the name stored under "ErrorCode" back into the enum value.
			get { return (ErrorCodes)Enum.Parse(typeof(ErrorCodes), Data["ErrorCode"].ToString()); }
		}

		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
		public EraConfigurationException() { }

		private EraConfigurationException(ErrorCodes codes, string message) : base(message)
		{
			Data["ErrorCode"] = codes.ToString();
		}

		protected EraConfigurationException(SerializationInfo info, StreamingContext context) : base(info, context) { }

		public static EraConfigurationException ValueNotMatchPattern(string value)
		{
			// The object initializer adds the rejected value to Data beside the error code set by
			// the constructor.
			return new EraConfigurationException(ErrorCodes.ValueNotMatchPattern, "The value '" + value + "' attribute must match the pattern.")
			{ Data = { { "Value", value } } };
		}
		public static EraConfigurationException InvalidStartDateFormat()
		{
			return new EraConfigurationException(ErrorCodes.InvalidStartDateFormat, "The start date value within the value attribute has an incorrect format. It must be 'yyyy MM dd'.");
		}
		public static EraConfigurationException EmptyShortcutKey(string era)
		{
			return new EraConfigurationException(ErrorCodes.EmptyShortcutKey, "The shortcut key should not be empty in '" + era + "'.")
			{ Data = { { "Era", era } } };
		}
		public static EraConfigurationException DuplicateStartDates(string era1, string era2)
		{
			return new EraConfigurationException(ErrorCodes.DuplicateStartDates, "Two eras, '" + era1 + "' and '" + era2 + "' have the same start date.")
			{ Data = { { "Era1", era1 }, { "Era2", era2 } } };
		}
	}
}
