namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
	using System;
	using System.ComponentModel;
	using System.ComponentModel.Design.Serialization;
	using GrapeCity.Win.Spread.InputMan.CellType.Design;
    using GrapeCity.Win.Spread.InputMan.CellType;

	/// <summary>
	/// Represents and handles string identifiers in the DateTime object in an editing control.
	/// The DateLiteralField type has no public constructor and can be accessed from the field collection
	/// object of the editing control.
	/// </summary>
	[Serializable]
	public class DateLiteralFieldInfo : DateFieldInfo
	{
		/// <summary>
		/// Never null or empty because the setter rejects both; the " " fallback in the Initialize
		/// methods therefore never applies.
		/// </summary>
		private string _text = " ";

		/// <summary>
		/// Initializes a new instance of the <see cref="DateLiteralFieldInfo" /> class.
		/// </summary>
		public DateLiteralFieldInfo()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DateLiteralFieldInfo" /> class with Specifying the text to display.
		/// </summary>
		/// <param name="literalText">string which contains the text that you want to display.</param>
		public DateLiteralFieldInfo(string literalText)
		{
			// Goes through the setter, so a null or empty argument throws ArgumentNullException
			// here.
			Text = literalText;
		}

		/// <summary>
		/// Gets or sets the text which in this object.
		/// Default is Single Whitespace.
		/// Cannot be set to null or the empty string.
		/// </summary>
		[DefaultValue(" ")]
		public string Text
		{
			get { return _text; }
			set
			{
				if (string.IsNullOrEmpty(value))
				{
					throw new ArgumentNullException("value");
				}
				_text = value;
			}
		}

		/// <summary>
		/// Copies the literal onto the editor field after the base settings are applied.
		/// </summary>
		internal override void InitializeEditingControl(object dateLiteralFieldValue)
		{
			base.InitializeEditingControl(dateLiteralFieldValue);
			((DateLiteralField)dateLiteralFieldValue).Text = string.IsNullOrEmpty(_text) ? " " : _text;
		}
		
		internal override void InitializePaintHelper(object dateLiteralFieldValue, bool forText, bool isGrayScale)
		{
			base.InitializePaintHelper(dateLiteralFieldValue, forText, isGrayScale);
			((DateLiteralField)dateLiteralFieldValue).Text = string.IsNullOrEmpty(_text) ? " " : _text;
		}

		internal override Field CreateEditingControlObject()
		{
			return new DateLiteralField();
		}
	}
}
