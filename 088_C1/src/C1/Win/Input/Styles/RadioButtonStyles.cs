namespace C1.Win.Input.Styles
{
	/// <summary>
	/// Represents the appearance of the <see cref="C1.Win.Input.C1RadioButton"/> 
	/// control during different states.
	/// </summary>
	internal class RadioButtonStyles : CheckBoxBaseStyles
	{
        internal RadioButtonStyles(RadioButtonThemeProvider manager)
            : base(manager)
		{
			// Root selects the theme path for radio buttons; the rest of the behavior comes from
			// CheckBoxBaseStyles.
			this.Root = @"C1Input\C1RadioButton";
		}
    }
}
