namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
	using System;
	using System.Globalization;
	using GrapeCity.Win.Spread.InputMan.CellType;

	/// <summary>
	/// Serves as a base class for serializing the editable fields that inherit from the DateInputField class.
	/// </summary>
	[Serializable]
	public abstract class DateInputFieldInfo : DateFieldInfo
	{
		private char? _promptChar;
		/// <summary>
		/// Null means unset; when set it must fit in a short, so -32768 to 32767, and 40000 throws.
		/// </summary>
		private int? _spinIncrement;

		/// <summary>
		/// Initializes a new instance of the <see cref="DateInputFieldInfo" /> class.
		/// </summary>
		protected DateInputFieldInfo()
		{
		}

		/// <summary>
		/// Gets or sets the character which is used as the prompt character in this DateInputField.
		/// The default value is not unset.
		/// Setting "\0" (blank Char) stores a blank space.
		/// </summary>		
		[SRDescription("DateInputField.PromptChar")]
		public char? PromptChar
		{
			get { return _promptChar; }
			set
			{
				// A NUL prompt is stored as a space, so the field counts as set and is persisted.
				if(value == '\0')
				{
					value = ' ';
				}
				_promptChar = value;
			}
		}

		/// <include file='../../RES/ACDoc.xml' path='InputMan/!defaults/DateInputField/SpinIncrement/*'/>
		[SRDescription("ISpinable.SpinIncrement")]
		public virtual int? SpinIncrement
		{
			get
			{
				return _spinIncrement;
			}
			set
			{
				// The null case skips the range check and simply clears the value.
				if (value.HasValue && (value < short.MinValue || value > short.MaxValue))
				{
					throw new ArgumentOutOfRangeException(
						"SpinIncrement", SR.GetString(
						"ArgumentOutOfRangeException.InvalidBoundArgument",
						"SpinIncrement",
						value.Value.ToString(CultureInfo.CurrentCulture),
						short.MinValue,
						short.MaxValue));
				}
				_spinIncrement = value;
			}
		}

		// for DesignTime serialize & deserialize methods

		/// <summary>
		/// Indicates whether the PromptChar property should be persisted.
		/// </summary>
		/// <returns>true if the property value has changed from its default; otherwise, false.</returns>
		internal bool ShouldSerializePromptChar()
		{
			return _promptChar.HasValue;
		}
		/// <summary>
		/// Resets the PromptChar property to its default value.
		/// </summary>
		internal void ResetPromptChar()
		{
			_promptChar = null;
		}
		/// <summary>
		/// Indicates whether the SpinIncrement property should be persisted.
		/// </summary>
		/// <returns>true if the property value has changed from its default; otherwise, false.</returns>
		internal bool ShouldSerializeSpinIncrement()
		{
			return _spinIncrement.HasValue;
		}
		/// <summary>
		/// Resets the SpinIncrement property to its default value.
		/// </summary>
		internal void ResetSpinIncrement()
		{
			_spinIncrement = null;
		}

		internal override void InitializeEditingControl(object dateInputFieldValue)
		{
			base.InitializeEditingControl(dateInputFieldValue);
			var field = dateInputFieldValue as DateInputField;
			if (ShouldSerializePromptChar())
			{
				field.PromptChar = _promptChar.Value;
			}
			else
			{
				field.ResetPromptChar();
			}
			if (ShouldSerializeSpinIncrement())
			{
				field.SpinIncrement = _spinIncrement.Value;
			}
			else
			{
				field.ResetSpinIncrement();
			}
		}

		/// <summary>
		/// For the painter, a reset happens only when the target reports a value, avoiding needless
		/// resets on a field reused across cells.
		/// </summary>
		internal override void InitializePaintHelper(object dateInputFieldValue, bool forText, bool isGrayScale)
		{
			base.InitializePaintHelper(dateInputFieldValue, forText, isGrayScale);
			var field = dateInputFieldValue as DateInputField;
			if (ShouldSerializePromptChar())
			{
				field.PromptChar = _promptChar.Value;
			}
			else if (field.ShouldSerializePromptChar())
			{
				field.ResetPromptChar();
			}
			if (ShouldSerializeSpinIncrement())
			{
				field.SpinIncrement = _spinIncrement.Value;
			}
			else if (field.ShouldSerializeSpinIncrement())
			{
				field.ResetSpinIncrement();
			}
		}
	}
}
