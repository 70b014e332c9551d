using System;
using System.Runtime.Serialization;

namespace GrapeCity.QuaveRen.Rendering.Components
{
	/// <summary>
	/// Exception class that represents errors in jpn era configuration xml file.
	/// </summary>
	[Serializable]
	[Obsolete("The class have to be moved to the AR")]
	public sealed class EraConfigurationException : Exception
	{
		/// <summary>
		/// Codes of possible errors.
		/// </summary>
		public enum ErrorCodes
		{
			ValueNotMatchPattern,
			InvalidStartDateFormat,
			EmptyShortcutKey,
			DuplicateStartDates,
		}

		/// <summary>
		/// Error code in case of this exception.
		/// </summary>
		public ErrorCodes ErrorCode
		{
			// The code is read back from the Data entry as a string, so it survives serialization
			// through the protected constructor. An exception built with the parameterless
			// constructor has no such entry, and reading this property then fails.
			get { return (ErrorCodes)Enum.Parse(typeof(ErrorCodes), Data["ErrorCode"].ToString()); }
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public EraConfigurationException() : base() { }

		private EraConfigurationException(ErrorCodes codes, string message)
			: base(message)
		{
			// The code is stored as its name, not its number, so Enum.Parse in ErrorCode can turn
			// it back into the enum.
			Data["ErrorCode"] = codes.ToString();
		}
		/// <summary>
		/// Required for binary serialization. Data, including the error code and value entries,
		/// comes back through the base class.
		/// </summary>
		protected EraConfigurationException(SerializationInfo info, StreamingContext context) : base(info, context) { }

		/// <summary>
		/// Exception for inapropriate value of the start date for ja era in the ja era configuration xml file.
		/// </summary>
		public static EraConfigurationException ValueNotMatchPattern(string value)
		{
			// The raw value is also kept in Data under "Value", so callers can read it without
			// parsing the message.
			return new EraConfigurationException(ErrorCodes.ValueNotMatchPattern, "The value '" + value + "' attribute must match the pattern.") { Data = { { "Value", value } } };
		}

		/// <summary>
		/// Exception for inapropriate value of the start date for ja era in the ja era configuration xml file.
		/// </summary>
		public static EraConfigurationException InvalidStartDateFormat()
		{
			return new EraConfigurationException(ErrorCodes.InvalidStartDateFormat, "The start date value within the value attribute has an incorrect format. It must be 'yyyy MM dd'.");
		}

		/// <summary>
		/// Exception for empty shortcut key of ja era in the ja era configuration xml file.
		/// </summary>
		public static EraConfigurationException EmptyShortcutKey(string era)
		{
			return new EraConfigurationException(ErrorCodes.EmptyShortcutKey, "The shortcut key should not be empty in '" + era + "'.") { Data = { { "Era", era } } };
		}

		/// <summary>
		/// Exception for two ja eras with the same start date in the ja era configuration xml file.
		/// </summary>
		public static EraConfigurationException DuplicateStartDates(string era1, string era2)
		{
			// Both era names are stored separately in Data so either one can be reported.
			return new EraConfigurationException(ErrorCodes.DuplicateStartDates, "Two eras, '" + era1 + "' and '" + era2 + "' have the same start date.") { Data = { { "Era1", era1 }, { "Era2", era2 }, } };
		}
	}
}
