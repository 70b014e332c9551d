namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
	using System;
	using System.ComponentModel;
	using System.ComponentModel.Design.Serialization;
	using GrapeCity.Win.Spread.InputMan.CellType.Design;
    using GrapeCity.Win.Spread.InputMan.CellType;

	/// <summary>
	/// Represents and handles the second part of the DateTime object that displayed in an editing control.
	/// The DateSecondDisplayField type supports the InputMan infrastracture and
	/// is not intended to be used directly from your code.
	/// </summary>
	[Serializable]
	public class DateSecondDisplayFieldInfo : DateInputDisplayFieldInfo
	{
		private bool _showLeadingZero;

		/// <summary>
		/// Initializes a new instance of the <see cref="DateSecondDisplayFieldInfo" /> class.
		/// </summary>
		public DateSecondDisplayFieldInfo()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DateSecondDisplayFieldInfo" /> class
		/// with a value that indicates whether to show leading zero.
		/// </summary>
		/// <param name="showLeadingZero">true to show leading zero; otherwise, false.</param>
		public DateSecondDisplayFieldInfo(bool showLeadingZero)
		{
			_showLeadingZero = showLeadingZero;
		}

		/// <include file='../../RES/ACDoc.xml' path='InputMan/!defaults/DateSecondDisplayField/ShowLeadingZero/*'/>
		[DefaultValue(false)]
		[SRDescription("DateSecondDisplayField.ShowLeadingZero")]
		public bool ShowLeadingZero
		{
			get { return _showLeadingZero; }
			set { _showLeadingZero = value; }
		}

		/// <summary>
		/// The base call runs first so the prompt character is applied before the leading-zero
		/// flag.
		/// </summary>
		internal override void InitializeEditingControl(object dateSecondDisplayFieldValue)
		{
			base.InitializeEditingControl(dateSecondDisplayFieldValue);
			((DateSecondDisplayField)dateSecondDisplayFieldValue).ShowLeadingZero = _showLeadingZero;
		}

		internal override void InitializePaintHelper(object dateSecondDisplayFieldValue, bool forText, bool isGrayScale)
		{
			base.InitializePaintHelper(dateSecondDisplayFieldValue, forText, isGrayScale);
			((DateSecondDisplayField)dateSecondDisplayFieldValue).ShowLeadingZero = _showLeadingZero;
		}

		internal override DisplayField CreateEditingControlObject()
		{
			return new DateSecondDisplayField();
		}
	}
}
