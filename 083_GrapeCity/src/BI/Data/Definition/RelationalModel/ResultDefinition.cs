/*
 * Keeps the ordered list of field definitions for a command's result. The Add methods reject a
 * name that already exists, comparing case-insensitively with the invariant culture, so Amount is
 * rejected after AMOUNT. Fields returns the list itself, though, so adding to it directly skips
 * that check.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.BI.Data.Definition.RelationalModel
{
    using GrapeCity.Enterprise.Data.DataEngine.Expressions;
    using GrapeCity.Enterprise.Data.Expressions;

    internal class ResultDefinition
	{
		private readonly List<FieldDefinition> _fields = new List<FieldDefinition>();

		public List<FieldDefinition> Fields
		{
			get { return _fields; }
		}

		public void AddCalculatedField(string fieldName, ExpressionInfo expression)
		{
			if (FieldNameExists(fieldName))
				throw ErrorUtility.ThrowArgumentUsedTooManyTimesException("fieldName");

			Fields.Add(FieldDefinition.CreateCalculated(fieldName, expression));
		}

		public void AddDataField(string fieldName, string sourceField)
		{
			if (FieldNameExists(fieldName))
				throw ErrorUtility.ThrowArgumentUsedTooManyTimesException("fieldName");

			Fields.Add(FieldDefinition.CreateData(fieldName, sourceField));
		}
		
		/// <summary>
		/// The source field also serves as the field name, so it is the value checked for
		/// duplicates.
		/// </summary>
		public void AddDataField(string sourceField)
		{
			if (FieldNameExists(sourceField))
				throw ErrorUtility.ThrowArgumentUsedTooManyTimesException("sourceField");

			Fields.Add(FieldDefinition.CreateData(sourceField, sourceField));
		}
		
		private bool FieldNameExists(string fieldName)
		{
			return Fields.Any(existingField => String.Equals(fieldName, existingField.Name, StringComparison.InvariantCultureIgnoreCase));
		}
	}
}
