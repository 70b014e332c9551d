namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
	using System;
	using System.ComponentModel;
	using System.ComponentModel.Design.Serialization;
	using GrapeCity.Win.Spread.InputMan.CellType.Design;
    using GrapeCity.Win.Spread.InputMan.CellType;

	/// <summary>
	/// Represents and handles the year part of the Era that displayed in an editing control.
	/// The DateEraDisplayField type supports the InputMan infrastracture and
	/// is not intended to be used directly from your code.
	/// </summary>
	[Serializable]
	public class DateEraYearDisplayFieldInfo : DateInputDisplayFieldInfo
	{
		private bool _showLeadingZero;
		/// <summary>
		/// Only consulted by the editor and painter fields; this class just stores and forwards it.
		/// </summary>
		private bool _showTraditionalFirstYear;

		/// <summary>
		/// Initializes a new instance of the <see cref="DateEraYearDisplayFieldInfo" /> class.
		/// </summary>
		public DateEraYearDisplayFieldInfo()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DateEraYearDisplayFieldInfo" /> class
		/// with a value that indicates whether to show leading zero.
		/// </summary>
		/// <param name="showLeadingZero">true to show leading zero; otherwise, false.</param>
		public DateEraYearDisplayFieldInfo(bool showLeadingZero)
		{
			_showLeadingZero = showLeadingZero;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DateEraYearDisplayFieldInfo" /> class
		/// with a value that indicates whether to show leading zero and a value that indicates
		/// whether to show traditional first year.
		/// </summary>
		/// <param name="showLeadingZero">true to show leading zero; otherwise, false.</param>
		/// <param name="showTraditionalFirstYear">
		/// true to show first year specially; otherwise, false.
		/// </param>
		/// <remarks>
		/// This overload for this field is specific for Japanese Era system year calculation rule.
		/// </remarks>
		public DateEraYearDisplayFieldInfo(bool showLeadingZero, bool showTraditionalFirstYear)
		{
			_showLeadingZero = showLeadingZero;
			_showTraditionalFirstYear = showTraditionalFirstYear;
		}

		/// <include file='../../RES/ACDoc.xml' path='InputMan/!defaults/DateEraYearDisplayField/ShowLeadingZero/*'/>
		[DefaultValue(false)]
		[SRDescription("DateEraYearDisplayField.ShowLeadingZero")]
		public bool ShowLeadingZero
		{
			get { return _showLeadingZero; }
			set { _showLeadingZero = value; }
		}

		/// <include file='../../RES/ACDoc.xml' path='InputMan/!defaults/DateEraYearDisplayField/ShowTraditionalFirstYear/*'/>
		[DefaultValue(false)]
		[SRDescription("DateEraYearDisplayField.ShowTraditionalFirstYear")]
		public bool ShowTraditionalFirstYear
		{
			get { return _showTraditionalFirstYear; }
			set { _showTraditionalFirstYear = value; }
		}

		/// <summary>
		/// Both flags are overwritten on every call, so a reused field never keeps an earlier
		/// cell's setting.
		/// </summary>
		internal override void InitializeEditingControl(object dateEraYearDisplayFieldValue)
		{
			base.InitializeEditingControl(dateEraYearDisplayFieldValue);
			((DateEraYearDisplayField)dateEraYearDisplayFieldValue).ShowLeadingZero = _showLeadingZero;
			((DateEraYearDisplayField)dateEraYearDisplayFieldValue).ShowTraditionalFirstYear = _showTraditionalFirstYear;
		}

		internal override void InitializePaintHelper(object dateEraYearDisplayFieldValue, bool forText, bool isGrayScale)
		{
			base.InitializePaintHelper(dateEraYearDisplayFieldValue, forText, isGrayScale);
			((DateEraYearDisplayField)dateEraYearDisplayFieldValue).ShowLeadingZero = _showLeadingZero;
			((DateEraYearDisplayField)dateEraYearDisplayFieldValue).ShowTraditionalFirstYear = _showTraditionalFirstYear;
		}

		internal override DisplayField CreateEditingControlObject()
		{
			return new DateEraYearDisplayField();
		}
	}
}
