/*
 * Describes one result field that is either read from a source field or calculated from an
 * expression, and cannot be changed after creation; the two factories are the only way to create
 * one.
 */
using System;

using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.BI.Data.Definition.RelationalModel
{
	internal class FieldDefinition
	{
		private FieldDefinition(string name, FieldKind kind, string fieldSource, ExpressionInfo expression)
		{
			if (String.IsNullOrEmpty(name))
				throw new ArgumentNullException("name");

			Name = name;
			Kind = kind;
			SourceField = fieldSource;
			Expression = expression;

			// Each kind checks only its own part: a calculated field needs a non-null expression
			// and a data field needs a non-null source field. An empty source field string
			// therefore still passes.
			switch (kind)
			{
				case FieldKind.Calculated:
					if (Expression == null)
					{
						const string message = "A calculated field definition must specify a valid expression.";
						throw new ArgumentException(message, "expression");
					}
					break;

				case FieldKind.Data:
					if (SourceField == null)
					{
						const string message = "A non-calculated field definition must specify a valid source field.";
						throw new ArgumentException(message, "sourceField");
					}
					break;
			}
		}

		public static FieldDefinition CreateData(string fieldName, string sourceField)
		{
			return new FieldDefinition(fieldName, FieldKind.Data, sourceField, ExpressionInfo.EmptyString);
		}

		public static FieldDefinition CreateCalculated(string fieldName, ExpressionInfo expression)
		{
			return new FieldDefinition(fieldName, FieldKind.Calculated, String.Empty, expression);
		}

		public string Name { get; private set; }

		public FieldKind Kind { get; private set; }

		public string SourceField { get; private set; }

		public ExpressionInfo Expression { get; private set; }
	}
}
