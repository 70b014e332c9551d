/*
 * A named custom property whose value is an expression. The constructor rejects a null or empty
 * name and a null value, both with ArgumentNullException, but the setters do not check, so either
 * can be replaced later.
 */
using System;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	[Serializable]
	public class CustomPropertyDefinition
	{
		private string _name;

		private ExpressionInfo _value;

		public CustomPropertyDefinition(string name, ExpressionInfo value)
		{
			if (string.IsNullOrEmpty(name))
			{
				throw new ArgumentNullException("name");
			}
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}
			_name = name;
			_value = value;
		}

		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				_name = value;
			}
		}

		public ExpressionInfo Value
		{
			get
			{
				return _value;
			}
			set
			{
				_value = value;
			}
		}
	}
}
