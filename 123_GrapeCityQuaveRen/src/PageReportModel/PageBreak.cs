/*
 * Describes where a page break falls and how it behaves: a break location, a new-page setting, and
 * two boolean expressions that disable the break and reset page numbering.
 */
using System.Drawing.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <include file="Documentation/doc.xml" path="doc/elements[@name='PageBreak']/*" />
	public class PageBreak
	{
		private BreakLocation _breakLocation;
		/// <summary>
		/// Both expression fields start as the parsed constant false, which matches the
		/// DefaultValue(false) attributes on their properties.
		/// </summary>
		private ExpressionInfo _disabled = ExpressionInfo.Parse("false");
		private ExpressionInfo _resetPageNumber = ExpressionInfo.Parse("false");
		private StartNewPage _newPage;

		/// <include file="Documentation/doc.xml" path="doc/PageBreak()/*" />
		public PageBreak()
		{
		}

		/// <include file="Documentation/doc.xml" path="doc/BreakLocation/*" />
		[DefaultValue(BreakLocation.None)]
		public BreakLocation BreakLocation
		{
			get { return _breakLocation; }
			set { _breakLocation = value; }
		}

		/// <include file="Documentation/doc.xml" path="doc/Disabled/*" />
		[ExpressionBaseType(typeof(bool))]
		[DefaultValue(false)]
		public ExpressionInfo Disabled
		{
			get { return _disabled; }
			set 
			{ 
				// Only boolean expressions are accepted, and if validation throws, the assignment
				// below is skipped and the old value is kept.
				ArgumentValidator.ValidateBoolean(value); 
				_disabled = value; 
			}
		}

		/// <include file="Documentation/doc.xml" path="doc/ResetPageNumber/*" />
		[ExpressionBaseType(typeof(bool))]
		[DefaultValue(false)]
		public ExpressionInfo ResetPageNumber
		{
			get { return _resetPageNumber; }
			set 
			{ 
				ArgumentValidator.ValidateBoolean(value); 
				_resetPageNumber = value; 
			}
		}

		/// <include file="Documentation/doc.xml" path="doc/NewPage/*" />
		public StartNewPage NewPage
		{
			get { return _newPage; }
			// Unlike the expression properties, NewPage and BreakLocation accept any value without
			// validation.
			set { _newPage = value; }
		}
	}
}
