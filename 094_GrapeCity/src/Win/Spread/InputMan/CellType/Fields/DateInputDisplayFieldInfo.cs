namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
	using System;
	using GrapeCity.Win.Spread.InputMan.CellType;

	/// <summary>
	/// Serves as a base class for serializing the class that inherit from the DateDisplayField class.
	/// </summary>
	[Serializable]
	public abstract class DateInputDisplayFieldInfo : DateDisplayFieldInfo
	{
		/// <summary>
		/// Null means unset, so the editor field keeps its own default prompt.
		/// </summary>
		private char? _promptChar;

		/// <summary>
		/// Gets or sets character which is used as the prompt character in this DateDisplayField.
		/// The default value is not unset.
		/// </summary>
		[SRDescription("DateInputDisplayField.PromptChar")]
		public char? PromptChar
		{
			get { return _promptChar; }
			set
			{
				// A NUL character is stored as '_' here, whereas DateInputFieldInfo stores a
				// space; the two prompt defaults differ.
				if (value == '\0')
				{
					value = '_';
				}
				_promptChar = value;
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
		/// Initializes a new instance of the <see cref="DateInputDisplayFieldInfo" /> class.
		/// </summary>
		protected DateInputDisplayFieldInfo()
		{
		}

		internal override void InitializeEditingControl(object dateInputDisplayFieldValue)
		{
			base.InitializeEditingControl(dateInputDisplayFieldValue);
			var field = dateInputDisplayFieldValue as DateInputDisplayField;
			if (ShouldSerializePromptChar())
			{
				field.PromptChar = _promptChar.Value;
			}
			else
			{
				field.ResetPromptChar();
			}
		}

		/// <summary>
		/// Unlike DateInputFieldInfo, the painter path resets the prompt unconditionally, even when
		/// the field has none set.
		/// </summary>
		internal override void InitializePaintHelper(object dateInputDisplayFieldValue, bool forText, bool isGrayScale)
		{
			base.InitializePaintHelper(dateInputDisplayFieldValue, forText, isGrayScale);
			var field = dateInputDisplayFieldValue as DateInputDisplayField;
			if (ShouldSerializePromptChar())
			{
				field.PromptChar = _promptChar.Value;
			}
			else
			{
				field.ResetPromptChar();
			}
		}
	}
}
