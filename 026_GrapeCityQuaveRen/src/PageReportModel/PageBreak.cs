using System.ComponentModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.QuaveRen.Core.Rdl;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.Rdl;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represents the PageBreak element in Rdl Document
	/// </summary>
	public class PageBreak
	{
		private BreakLocation _breakLocation;
		/// <summary>
		/// Both expressions start as the parsed literal false, which matches their DefaultValue
		/// attributes.
		/// </summary>
		private ExpressionInfo _disabled = ExpressionInfo.Parse("false");
		private ExpressionInfo _resetPageNumber = ExpressionInfo.Parse("false");

		/// <summary>
		/// Represents the constructor.
		/// </summary>
		public PageBreak()
		{
		}

		/// <summary>
		/// Gets or sets a value specifying the location of pagebreak for List. 
		/// Applies to:List. Valid values: StartAndEnd, Start, End, None
		/// </summary>
		[DefaultValue(BreakLocation.None)]
		public BreakLocation BreakLocation
		{
			// The break location is stored without validation.
			get { return _breakLocation; }
			set { _breakLocation = value; }
		}

		/// <summary>
		/// Gets or sets whether page breaks for this object should be disabled. 
		/// Applies to:Table,  List.  Valid values:True, False
		/// </summary>
		[DefaultValue(false)]
		[ExpressionBaseType(typeof(bool))]
		public ExpressionInfo Disabled
		{
			get { return _disabled; }
			set
			{
				// Each value passes through Validator2.ValidateBoolean before it replaces the
				// stored expression.
				Validator2.ValidateBoolean(value);
				_disabled = value;
			}
		}

		/// <summary>
		/// Gets or sets whether the page number should reset to one when the table is rendered. 
		/// Applies to: Table, List, and Line. Valid values: True, False. Default: False.
		/// </summary>
		[DefaultValue(false)]
		[ExpressionBaseType(typeof(bool))]
		public ExpressionInfo ResetPageNumber
		{
			get { return _resetPageNumber; }
			set
			{
				Validator2.ValidateBoolean(value);
				_resetPageNumber = value;
			}
		}
	}
}
