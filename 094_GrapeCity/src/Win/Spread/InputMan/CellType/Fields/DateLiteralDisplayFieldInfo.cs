namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
	using System;
	using System.ComponentModel;
	using System.ComponentModel.Design.Serialization;
	using GrapeCity.Win.Spread.InputMan.CellType.Design;
    using GrapeCity.Win.Spread.InputMan.CellType;

	/// <summary>
	/// Represents and handles string identifiers in the DateTime object that is displayed in an editing control.
	/// The DateLiteralDisplayField type supports the InputMan infrastracture and
	/// is not intended to be used directly from your code.
	/// </summary>
	[Serializable]
	public class DateLiteralDisplayFieldInfo : DateDisplayFieldInfo
	{
		/// <summary>
		/// Starts as a single space; the setter rejects null and empty, so the text is never empty.
		/// </summary>
		private string _text = " ";

		/// <summary>
		/// Initializes a new instance of the <see cref="DateLiteralDisplayFieldInfo" /> class.
		/// </summary>
		public DateLiteralDisplayFieldInfo()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DateLiteralDisplayFieldInfo" /> class with Specifying the text to display.
		/// </summary>
		/// <param name="literalText">string which contains the text that you want to display.</param>
		public DateLiteralDisplayFieldInfo(string literalText)
		{
			// Goes through the setter, so a null or empty argument throws ArgumentNullException.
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

		internal override void InitializeEditingControl(object dateLiteralDisplayFieldValue)
		{
			base.InitializeEditingControl(dateLiteralDisplayFieldValue);
			((DateLiteralDisplayField)dateLiteralDisplayFieldValue).Text = _text;
		}
		
		/// <summary>
		/// The text is copied on every paint, since a shared painter field may hold another cell's
		/// literal.
		/// </summary>
		internal override void InitializePaintHelper(object dateLiteralDisplayFieldValue, bool forText, bool isGrayScale)
		{
			base.InitializePaintHelper(dateLiteralDisplayFieldValue, forText, isGrayScale);
			((DateLiteralDisplayField)dateLiteralDisplayFieldValue).Text = _text;
		}

		internal override DisplayField CreateEditingControlObject()
		{
			return new DateLiteralDisplayField();
		}
	}
}
