/*
 * Pairs a name with an expression value; the constructor sets both, and either can be replaced
 * later.
 */
using System;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <include file="Documentation/doc.xml" path="doc/elements[@name='Property']/*" />
	[Serializable]
	public sealed class Property
	{
		private string _name;
		private ExpressionInfo _value;

		/// <include file="Documentation/doc.xml" path="doc/Property()/*" />
		public Property(string name, ExpressionInfo value)
		{
			// No checks are made here or in the setters, so either argument can be null.
			_name = name;
			_value = value;
		}

		/// <include file="Documentation/doc.xml" path="doc/Name/*" />
		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		/// <include file="Documentation/doc.xml" path="doc/Value/*" />
		public ExpressionInfo Value
		{
			get { return _value; }
			set { _value = value; }
		}
	}
}
