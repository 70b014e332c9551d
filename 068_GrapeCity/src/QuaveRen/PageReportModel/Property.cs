/*
 * Pairs a name with an expression value. Neither is checked or normalized, so both may be null.
 */
using System;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	[Serializable]
	public sealed class Property
	{
		private string _name;
		private ExpressionInfo _value;

		public Property(string name, ExpressionInfo value)
		{
			_name = name;
			_value = value;
		}

		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		public ExpressionInfo Value
		{
			get { return _value; }
			set { _value = value; }
		}
	}
}
