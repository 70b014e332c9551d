/*
 * Holds the name and expression of one command parameter and never changes after creation; a null
 * or empty name throws, while a null value is accepted.
 */
using System;

using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.BI.Data.Definition.RelationalModel
{
	internal sealed class CommandParameter
	{
		public CommandParameter(String name, ExpressionInfo value)
		{
			if (String.IsNullOrEmpty(name))
				throw new ArgumentNullException("name");

			Name = name;
			Value = value;
		}

		public String Name { get; private set; }

		public ExpressionInfo Value { get; private set; }
	}
}
