namespace SemanticModelDataProvider.Query
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Globalization;
	using System.IO;
	using System.Linq;
	using System.Text;
	using System.Xml;
	using QuaveRen.DataModel.SemanticModeling.Definition;
	using QuaveRen.DataModel.SemanticModeling.Serialization;
	using GrapeCity.QuaveRen.Extensibility.Data;
	using GrapeCity.Enterprise.Data.DataEngine.Aggregates;
	using global::SemanticModelDataProvider.Extensions;
	using global::SemanticModelDataProvider.Parsers;
	using global::SemanticModelDataProvider.Parsers.Models;
	using global::SemanticModelDataProvider.Query.Interfaces;
	using global::SemanticModelDataProvider.Query.Models;
	using Attribute = QuaveRen.DataModel.SemanticModeling.Definition.Attribute;
	using Resources = global::SemanticModelDataProvider.Resources.SemanticModelDataProvider;

	/// <summary>
	/// Provides functionality to build semantic query.
	/// </summary>
	internal sealed class SemanticQueryManager : IFieldInfoProvider, IAggregateDataProvider, ISemanticQueryTextBuilder
	{
		/// <summary>
		/// Space symbol.
		/// </summary>
		private const char Space = ' ';

		/// <summary>
		/// Underscore symbol.
		/// </summary>
		private const char Underscore = '_';

		/// <summary>
		/// The related expression name format.
		/// </summary>
		private const string RelatedExpressionNameFormat = "[{0} (Related field {1})]";

		/// <summary>
		/// Tab symbol.
		/// </summary>
		private const string Tab = "\t";

		/// <summary>
		/// Path separator.
		/// </summary>
		private const string PathSeparator = ".";

		/// <summary>
		/// Semantic query serialization manager.
		/// </summary>
		private readonly SemanticQuerySerializationManager manager;

		/// <summary>
		/// Semantic model.
		/// </summary>
		private readonly SemanticModel semanticModel;

		/// <summary>
		/// Query parser.
		/// </summary>
		private readonly QueryParser queryParser;

		/// <summary>
		/// Semantic query parameters.
		/// </summary>
		private readonly Dictionary<string, Parameter> parameters;

		/// <summary>
		/// Map of attributes with corresponding expressions in format "[expression name] = expression"
		/// </summary>
		private readonly Dictionary<string, Expression> attributeExpressionMap;

		/// <summary>
		/// Map of fields with related expressions for aggregate functions.
		/// </summary>
		private readonly Dictionary<string, List<Expression>> relatedExpressionsMap;

		/// <summary>
		/// The map of expression names and the type of aggregate function.
		/// </summary>
		private readonly Dictionary<string, AggregateFunction> aggregateFunctionMap;

		/// <summary>
		/// Indexes of field names.
		/// </summary>
		private readonly Dictionary<string, int> ordinalFields;

		/// <summary>
		/// Field names.
		/// </summary>
		private readonly List<string> fieldNames;

		/// <summary>
		/// Initializes a new instance of the <see cref="SemanticQueryManager"/> class.
		/// </summary>
		/// <param name="semanticModel">Semantic model.</param>
		internal SemanticQueryManager(SemanticModel semanticModel)
		{
			if (semanticModel == null)
			{
				throw new ArgumentNullException("semanticModel");
			}

			this.semanticModel = semanticModel;
			this.manager = new SemanticQuerySerializationManager();
			this.queryParser = new QueryParser();
			this.parameters = new Dictionary<string, Parameter>();
			this.attributeExpressionMap = new Dictionary<string, Expression>();
			this.relatedExpressionsMap = new Dictionary<string, List<Expression>>();
			this.aggregateFunctionMap = new Dictionary<string, AggregateFunction>();
			this.ordinalFields = new Dictionary<string, int>();
			this.fieldNames = new List<string>();
		}

		/// <summary>
		/// Gets the number of columns in the current row.
		/// </summary>
		public int FieldCount
		{
			get { return this.fieldNames.Count; }
		}

		/// <summary>
		/// Gets the map of expression names and the type of aggregate function.
		/// </summary>
		public Dictionary<string, AggregateFunction> AggregateFunctionMap
		{
			get { return this.aggregateFunctionMap; }
		}

		/// <summary>
		/// Gets an <see cref="AggregateFunction"/> by its name.
		/// </summary>
		/// <param name="fieldName">The field name.</param>
		/// <returns>Returns the aggregate function if exists; otherwise, <see cref="AggregateFunction.Empty"/>.</returns>
		public AggregateFunction GetAggregateFunction(string fieldName)
		{
			if (string.IsNullOrEmpty(fieldName))
			{
				throw new ArgumentNullException("fieldName");
			}

			// Returns Empty for names that are not aggregate or not in the query.
			return this.aggregateFunctionMap.ContainsKey(fieldName) ? this.aggregateFunctionMap[fieldName] : AggregateFunction.Empty;
		}

		/// <summary>
		/// Builds semantic query text.
		/// </summary>
		/// <param name="queryText">The query text.</param>
		/// <param name="includeFilters">Whether include filters in the query text. If condition in the query does not contain any parameter.</param>
		/// <param name="queryParameters">The query parameters.</param>
		/// <returns>Xml semantic query.</returns>
		public string BuildSemanticQueryText(string queryText, bool includeFilters = false, IDataParameterCollection queryParameters = null)
		{
			if (string.IsNullOrEmpty(queryText))
			{
				throw new ArgumentNullException("queryText");
			}

			// All maps are rebuilt per call, so lookups reflect only the last query text built.
			this.Clear();
			if (queryParameters != null)
			{
				foreach (IDataParameter parameter in queryParameters)
				{
					var semanticParameter = new Parameter();
					semanticParameter.Name = parameter.ParameterName;
					semanticParameter.Value = parameter.Value;
					// Enumerables other than string and byte[] are multi-valued. Only
					// single-valued parameters are nullable.
					semanticParameter.Cardinality = IsArrayType(parameter.Value) ? Cardinality.Multiple : Cardinality.Single;
					semanticParameter.Nullable = semanticParameter.Cardinality == Cardinality.Single;
					// A duplicate parameter name throws ArgumentException.
					this.parameters.Add(semanticParameter.Name, semanticParameter);
				}
			}

			var semanticQuery = this.BuildSemanticQuery(queryText, includeFilters);

			var queryBuilder = new StringBuilder();
			var writerSettings = new XmlWriterSettings
				{
					Indent = true,
					Encoding = new UTF8Encoding(false),
					IndentChars = Tab
				};

			// Disposing the writer flushes it into the builder before ToString.
			using (var xmlWriter = XmlWriter.Create(queryBuilder, writerSettings))
			{
				this.manager.Write(semanticQuery, xmlWriter);
			}

			return queryBuilder.ToString();
		}

		/// <summary>
		/// Gets fields related to field in caller.
		/// </summary>
		/// <param name="fieldName">The field name.</param>
		/// <returns>The related fields.</returns>
		public string[] GetRelatedFields(string fieldName)
		{
			if (string.IsNullOrEmpty(fieldName))
			{
				throw new ArgumentNullException("fieldName");
			}

			// Returns an empty array when the field has no related expressions.
			return this.relatedExpressionsMap.ContainsKey(fieldName)
				? this.relatedExpressionsMap[fieldName].Select(e => e.Name).ToArray()
				: new string[0];
		}

		/// <summary>
		/// Returns the name of column.
		/// </summary>
		/// <param name="fieldIndex">Field index</param>
		/// <returns>Field name corresponding with index.</returns>
		public string GetName(int fieldIndex)
		{
			if (fieldIndex < 0)
			{
				throw new ArgumentException(Resources.FieldIndexShouldBeGreaterThanZeroMessage);
			}

			// An index at or beyond FieldCount throws ArgumentOutOfRangeException from the list.
			return this.fieldNames[fieldIndex];
		}

		/// <summary>
		/// Returns index of column.
		/// </summary>
		/// <param name="fieldName">Field name</param>
		/// <returns>Index of field name.</returns>
		public int GetOrdinal(string fieldName)
		{
			if (string.IsNullOrEmpty(fieldName))
			{
				throw new ArgumentNullException("fieldName");
			}

			// Returns -1 for a name that was not selected.
			return this.ordinalFields.ContainsKey(fieldName) ? this.ordinalFields[fieldName] : -1;
		}

		/// <summary>
		/// Clears private fields.
		/// </summary>
		private void Clear()
		{
			this.queryParser.Clear();
			this.parameters.Clear();
			this.attributeExpressionMap.Clear();
			this.relatedExpressionsMap.Clear();
			this.aggregateFunctionMap.Clear();
			this.ordinalFields.Clear();
			this.fieldNames.Clear();
		}

		/// <summary>
		/// Check if value is array or collection.
		/// </summary>
		/// <param name="value">Value for check.</param>
		/// <returns>Return true if value is array or collection; otherwise false.</returns>
		private static bool IsArrayType(object value)
		{
			// A string and a byte[] are enumerable but count as single values.
			return (value is IEnumerable) && !(value is string) && !(value is byte[]);
		}

		/// <summary>
		/// Gets an <see cref="AggregateFunction"/> by its attribute.
		/// </summary>
		/// <param name="attribute">The attribute.</param>
		/// <returns>It <paramref name="attribute"/> is aggregated, corresponding aggregate function; otherwise, <see cref="AggregateFunction.Empty"/>.</returns>
		private AggregateFunction GetAggregateFunction(Attribute attribute)
		{
			if (attribute == null)
			{
				throw new ArgumentNullException("attribute");
			}

			if (attribute.IsAggregate)
			{
				var expression = attribute.Expression;
				if (expression == null)
				{
					throw new ArgumentException(string.Format(Resources.ExpressionIsNullMessage, attribute.Name));
				}

				var functionNode = expression.Node as FunctionNode;
				if (functionNode == null)
				{
					throw new ArgumentException(string.Format(Resources.FunctionNodeIsNullMessage, attribute.Name));
				}

				// The aggregate kind comes from the name of the expression's top function node.
				return AggregateFunctions.Parse(functionNode.FunctionName);
			}

			return AggregateFunction.Empty;
		}

		/// <summary>
		/// Build semantic query from user expression.
		/// </summary>
		/// <param name="query">Query.</param>
		/// <param name="includeFilters">Whether include filters in the query text. If condition in the query does not contain any parameter.</param>
		/// <returns>Semantic query.</returns>
		private SemanticQuery BuildSemanticQuery(string query, bool includeFilters)
		{
			if (string.IsNullOrEmpty(query))
			{
				throw new ArgumentNullException("query");
			}

			this.queryParser.ParseQuery(query);
			// fieldNames keeps duplicates, while each ordinal is the position of the name's first
			// occurrence. Selecting A, B, A gives FieldCount 3 with A=0 and B=1.
			this.fieldNames.AddRange(this.queryParser.SelectItems.Select(s => s.FullName));

			int fieldPosition = 0;
			foreach (var fieldName in this.fieldNames)
			{
				if (!this.ordinalFields.ContainsKey(fieldName))
				{
					this.ordinalFields.Add(fieldName, fieldPosition);
				}

				fieldPosition++;
			}

			var result = new SemanticQuery();
			// The entity name must match exactly, or ArgumentException is thrown.
			var baseEntity = this.GetBaseEntity(this.queryParser.BaseEntity);

			var hierarchies = result.Hierarchies;
			var hierarchy = new Hierarchy();
			hierarchy.BaseEntity = baseEntity;
			hierarchy.BaseEntityId = baseEntity.Id;

			result.EnableDrillthrough = false;

			var measureGroups = result.MeasureGroups;
			var measureGroup = measureGroups.CreateGroup();
			measureGroup.BaseEntity = baseEntity;
			measureGroup.BaseEntityId = baseEntity.Id;

			var measures = measureGroup.Measures;

			// Entity parameters without a value become query parameters named by the parameter's
			// Id.
			foreach (var entityParameter in baseEntity.Parameters.Where(p => p.Value == null))
			{
				result.Parameters.Add(new Parameter()
					{
						Nullable = entityParameter.AllowNull ?? false,
						DataType = entityParameter.Type,
						Name = entityParameter.Id.ToString()
					});
			}

			foreach (var userField in this.queryParser.SelectItems)
			{
				var entityWithPath = this.GetPathAndLastEntity(baseEntity, userField);
				if (entityWithPath.IsRole)
				{
					// Dictionary.Add throws ArgumentException if the same role field is selected
					// twice.
					this.relatedExpressionsMap.Add(userField.FullName, this.ParseRole(entityWithPath, userField));
				}
				else
				{
					var expression = this.ParseAttributeWithPath(entityWithPath, userField);
					// Filters reuse the first expression registered under a name, but every
					// selected attribute still becomes a measure.
					if (!this.attributeExpressionMap.ContainsKey(expression.Name))
					{
						this.attributeExpressionMap.Add(expression.Name, expression);
					}

					measures.Add(expression);
				}
			}

			// Related expressions are added after all selected attributes, so selected measures
			// come first.
			foreach (var element in this.relatedExpressionsMap)
			{
				measures.AddRange(element.Value);
			}

			if (includeFilters)
			{
				foreach (var whereItem in this.queryParser.WhereItems)
				{
					// Each assignment replaces the previous filter, so the hierarchy keeps the
					// filter built from the last where item.
					hierarchy.Filter = this.ParseFilter(baseEntity, whereItem);
				}
			}

			hierarchies.Add(hierarchy);
			measureGroups.Add(measureGroup);

			// Only parameters whose value is null are emitted, and only when the query has where
			// items.
			if (this.queryParser.WhereItems.Count != 0)
			{
				result.Parameters.AddRange(this.parameters.Values.Where(v => v.Value == null));
			}

			return result;
		}

		/// <summary>
		/// Parses where item into filter expression.
		/// </summary>
		/// <param name="entity">The base entity.</param>
		/// <param name="whereItem">The where item</param>
		/// <returns>Filter expression.</returns>
		private Expression ParseFilter(Entity entity, WhereItem whereItem)
		{
			if (entity == null)
			{
				throw new ArgumentNullException("entity");
			}

			if (whereItem == null)
			{
				throw new ArgumentNullException("whereItem");
			}

			// At the top level no attribute type is known, so operands are typed from their own
			// values.
			var filterExpression = this.CreateFilterExpression(entity, whereItem, new Queue<DataType>());

			return filterExpression;
		}

		/// <summary>
		/// Creates filter expression; If expression contains attribute parameters or constant .
		/// their expression node will be created with data type of create with data type of attribute; otherwise data types will be parsed from argument.
		/// </summary>
		/// <param name="entity">The base entity.</param>
		/// <param name="whereItem">The where item.</param>
		/// <param name="dataTypes">The data types</param>
		/// <returns>Filter expression.</returns>
		private Expression CreateFilterExpression(Entity entity, WhereItem whereItem, Queue<DataType> dataTypes)
		{
			if (entity == null)
			{
				throw new ArgumentNullException("entity");
			}

			if (whereItem == null)
			{
				throw new ArgumentNullException("whereItem");
			}

			var expression = new Expression();

			switch (whereItem.Type)
			{
				case ExpressionType.UnaryOperator:
				case ExpressionType.BinaryOperator:
				case ExpressionType.Function:
					var functionNode = new FunctionNode();

					var functionName = whereItem.Value.ToString();
					// Operators are translated to semantic function names. Function names pass
					// through unchanged.
					functionNode.FunctionName =
						whereItem.Type == ExpressionType.Function
							? functionName
							: FunctionMapper.GetSemanticFunction(
								  functionName,
								  ExpressionType.UnaryOperator == whereItem.Type);

					var argDataTypes = new Queue<DataType>();

					// Argument types are queued in argument order so that parameters and constants
					// in the same call take the attribute's type. An attribute that was not
					// selected is parsed and registered here, because the Attribute case below
					// reads it straight from the map.
					var attributes = whereItem.Arguments.Where(w => w.Type == ExpressionType.Attribute);
					foreach (var attribute in attributes)
					{
						var attributeName = attribute.Value.ToString();
						DataType dataType;
						if (!this.attributeExpressionMap.ContainsKey(attributeName))
						{
							var selectItem = this.queryParser.ParseSelectItem(attributeName);
							var attributeExpression =
								this.ParseAttributeWithPath(this.GetPathAndLastEntity(entity, selectItem), selectItem);
							this.attributeExpressionMap.Add(attributeExpression.Name, attributeExpression);
							dataType = this.GetDataType(attributeExpression.Node);
						}
						else
						{
							dataType = this.GetDataType(this.attributeExpressionMap[attributeName].Node);
						}

						argDataTypes.Enqueue(dataType);
					}

					// The recursion gets this call's queue, not the caller's, so typing never
					// leaks between nested functions.
					foreach (var argument in whereItem.Arguments)
					{
						functionNode.Arguments.Add(this.CreateFilterExpression(entity, argument, argDataTypes));
					}

					expression.Node = functionNode;
					return expression;

				case ExpressionType.Attribute:
					// The name must already be in the map, either from the select list or from the
					// loop above. A bare attribute with no enclosing function throws
					// KeyNotFoundException.
					return this.attributeExpressionMap[whereItem.Value.ToString()];

				case ExpressionType.Parameter:
					var parameterName = whereItem.Value.ToString();
					// Every parameter referenced in a filter must be supplied in queryParameters.
					if (!this.parameters.ContainsKey(whereItem.Value.ToString()))
					{
						throw new ArgumentException(string.Format(Resources.ParameterIsNotSuppliedMessage, parameterName));
					}

					var parameter = this.parameters[parameterName];
					// A queue with more than one type gives up its head, and the last type is only
					// peeked so it stays for the remaining arguments. With [Integer, String], the
					// first operand becomes Integer, the second String, and a third String again.
					// With an empty queue, the type is inferred from the value itself.
					var dt = dataTypes.Count > 0
						? dataTypes.Count > 1 ? dataTypes.Dequeue() : dataTypes.Peek()
						: this.GetType(parameter.Value);
					// The supplied value is removed and only its data type is kept, so the value
					// is not written into the filter.
					parameter.Value = null;
					parameter.DataType = dt;
					var parameterReferenceNode = new ParameterReferenceNode(parameter);
					expression.Node = parameterReferenceNode;
					return expression;

				case ExpressionType.Constant:
				case ExpressionType.Null:
					var literalNode = new LiteralNode();
					literalNode.Value = this.Evaluate(
						whereItem.Value,
						dataTypes.Count > 0
							? dataTypes.Count > 1 ? dataTypes.Dequeue() : dataTypes.Peek()
							: this.GetType(whereItem.Value));
					expression.Node = literalNode;
					return expression;

				default:
					throw new ArgumentException(Resources.ExpressionHasInvalidTypeMessage);
			}
		}

		/// <summary>
		/// Gets data type of expression node.
		/// </summary>
		/// <param name="expressionNode">Expression node.</param>
		/// <returns>Data type of expression node.</returns>
		private DataType GetDataType(ExpressionNode expressionNode)
		{
			if (expressionNode == null)
			{
				throw new ArgumentNullException("expressionNode");
			}

			var attributeReferenceNode = expressionNode as AttributeReferenceNode;
			if (attributeReferenceNode == null)
			{
				throw new ArgumentException(Resources.ExpressionNodeIsNotAttributeReferenceNodeMessage);
			}

			return attributeReferenceNode.Attribute.DataType;
		}

		/// <summary>
		/// Gets evaluated value according to data type.
		/// </summary>
		/// <param name="value">Value.</param>
		/// <param name="dataType">Data type.</param>
		/// <returns>The evaluated value.</returns>
		private object Evaluate(object value, DataType dataType)
		{
			object result;
			if (value == null)
			{
				// Null and DBNull both become a DBNull literal before any conversion.
				result = DBNull.Value;
			}
			else if (value == DBNull.Value)
			{
				result = DBNull.Value;
			}
			else
			{
				// Conversion uses the invariant culture. Convert throws FormatException for
				// unparsable text and OverflowException for values beyond Int32. Undefined and
				// other types throw ArgumentException.
				switch (dataType)
				{
					case DataType.DateTime:
						result = Convert.ToDateTime(value, CultureInfo.InvariantCulture);
						break;
					case DataType.Float:
						result = Convert.ToDouble(value, CultureInfo.InvariantCulture);
						break;
					case DataType.Decimal:
						result = Convert.ToDecimal(value, CultureInfo.InvariantCulture);
						break;
					case DataType.Integer:
						result = Convert.ToInt32(value, CultureInfo.InvariantCulture);
						break;
					case DataType.Boolean:
						result = Convert.ToBoolean(value, CultureInfo.InvariantCulture);
						break;
					case DataType.String:
						result = Convert.ToString(value, CultureInfo.InvariantCulture);
						break;
					default:
						throw new ArgumentException(string.Format(Resources.DataTypeIsNotSupports, dataType.ToString()));
				}
			}

			return result;
		}

		/// <summary>
		/// Gets data type of parameter from value.
		/// </summary>
		/// <param name="value">Parameter value.</param>
		/// <returns>Data type.</returns>
		private DataType GetType(object value)
		{
			if (value == null)
			{
				return DataType.Undefined;
			}

			if (value == DBNull.Value)
			{
				return DataType.Undefined;
			}

			// The order of checks sets the inferred type: "12" becomes Integer, "1.5" becomes
			// Float, "true" becomes Boolean. Only digits and a decimal point pass the Float and
			// Decimal checks, so a signed or grouped non-integer falls through to the later
			// checks.
			var stringValue = Convert.ToString(value, CultureInfo.InvariantCulture);

			int intValue;
			if (int.TryParse(stringValue, out intValue))
			{
				return DataType.Integer;
			}

			float floatValue;
			if (float.TryParse(stringValue, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out floatValue))
			{
				return DataType.Float;
			}

			decimal decimalValue;
			if (decimal.TryParse(stringValue, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out decimalValue))
			{
				return DataType.Decimal;
			}

			bool boolValue;
			if (bool.TryParse(stringValue, out boolValue))
			{
				return DataType.Boolean;
			}

			DateTime dateTimeValue;
			if (DateTime.TryParse(stringValue, CultureInfo.InvariantCulture, DateTimeStyles.None, out dateTimeValue))
			{
				return DataType.DateTime;
			}

			return DataType.String;
		}

		/// <summary>
		/// Parses relared entities attributes.
		/// </summary>
		/// <param name="entityWithPath">Entity with path.</param>
		/// <param name="selectItem">Select with path.</param>
		/// <returns>Related entities expressions.</returns>
		private List<Expression> ParseRole(EntityWithPath entityWithPath, SelectItem selectItem)
		{
			if (entityWithPath == null)
			{
				throw new ArgumentNullException("entityWithPath");
			}

			if (selectItem == null)
			{
				throw new ArgumentNullException("selectItem");
			}

			var result = new List<Expression>();
			var attributes = entityWithPath.Entity.IdentifyingAttributes;
			var fieldName = selectItem.FullName;
			foreach (var expressionAttribute in attributes)
			{
				// For field "Customer" with identifying attribute "Id", the name is "[Customer.Id
				// (Related field Customer)]". The path is the roles to the entity followed by the
				// attribute's own path.
				var attrName = string.Join(
					PathSeparator, new[] { fieldName, expressionAttribute.Attribute.Name });

				var expression = new Expression(
					string.Format(RelatedExpressionNameFormat, attrName, selectItem.FullName),
					new AttributeReferenceNode(expressionAttribute.Attribute));

				foreach (var role in entityWithPath.Roles)
				{
					expression.Path.Add(new RolePathItem(role));
				}

				foreach (var rolePathItem in expressionAttribute.Path)
				{
					expression.Path.Add(rolePathItem);
				}

				result.Add(expression);
			}

			return result;
		}

		/// <summary>
		/// Gets base entity.
		/// </summary>
		/// <param name="entityName">Entity name.</param>
		/// <returns>Instance of entity.</returns>
		private Entity GetBaseEntity(string entityName)
		{
			if (string.IsNullOrEmpty(entityName))
			{
				throw new ArgumentNullException("entityName");
			}

			var baseEntity = this.semanticModel.Entities.FirstOrDefault(e => e.Name == entityName);
			if (baseEntity == null)
			{
				throw new ArgumentException(string.Format(Resources.EntityNotFoundMessage, entityName));
			}

			return baseEntity;
		}

		/// <summary>
		/// Parses select item.
		/// </summary>
		/// <param name="entity">Entity.</param>
		/// <param name="selectItem">Select item.</param>
		/// <returns>Attribute expression.</returns>
		private Expression ParseAttribute(Entity entity, SelectItem selectItem)
		{
			if (entity == null)
			{
				throw new ArgumentNullException("entity");
			}

			if (selectItem == null)
			{
				throw new ArgumentNullException("selectItem");
			}

			var attributeReference = entity.GetAttributeReferenceByName(selectItem.Name);
			if (attributeReference == null)
			{
				throw new ArgumentException(string.Format(Resources.AttributeNotFoundMessage, selectItem.Name));
			}

			var attribute = attributeReference.Attribute;
			var expressionName = selectItem.FullName;

			// Every selected attribute gets an entry in the aggregate map, Empty if it is not
			// aggregate. The first entry for a name wins.
			this.AddAdditionalExpressionForAggregate(expressionName, attribute);

			var expression = new Expression(
				expressionName,
				new AttributeReferenceNode(attributeReference.Attribute));
			return expression;
		}

		/// <summary>
		/// Adds additional expression for aggreagte functions.
		/// </summary>
		/// <param name="expressionName">The expression name.</param>
		/// <param name="attribute">The attribute.</param>
		private void AddAdditionalExpressionForAggregate(string expressionName, Attribute attribute)
		{
			if (string.IsNullOrEmpty(expressionName))
			{
				throw new ArgumentNullException("expressionName");
			}

			if (attribute == null)
			{
				throw new ArgumentNullException("attribute");
			}

			var function = this.GetAggregateFunction(attribute);
			if (!this.aggregateFunctionMap.ContainsKey(expressionName))
			{
				this.aggregateFunctionMap.Add(expressionName, function);
			}

			switch (function)
			{
				case AggregateFunction.Avg:
					this.AddToRelatedExpression(expressionName, attribute, AggregateFunction.Sum);
					// An Avg adds Sum and Count over the same source. For expression "Price",
					// they are named "[Price (Related field Sum)]" and "[Price (Related field
					// Count)]".
					this.AddToRelatedExpression(expressionName, attribute, AggregateFunction.Count);
					break;
			}
		}

		/// <summary>
		/// Returns the name of a related expression.
		/// </summary>
		/// <param name="expressionName">The expression name.</param>
		/// <param name="relatedFunctionName">The related expression name.</param>
		/// <returns>The name of a related expression.</returns>
		private string GetRelatedExpressionName(string expressionName, string relatedFunctionName)
		{
			if (string.IsNullOrEmpty(expressionName))
			{
				throw new ArgumentNullException("expressionName");
			}

			if (string.IsNullOrEmpty(expressionName))
			{
				throw new ArgumentNullException("relatedFunctionName");
			}

			return string.Format(RelatedExpressionNameFormat, expressionName, relatedFunctionName);
		}

		/// <summary>
		/// Adds the additional expression from the attribute according to the function.
		/// </summary>
		/// <param name="expressionName">The expression name.</param>
		/// <param name="attribute">The attribute.</param>
		/// <param name="function">The function</param>
		private void AddToRelatedExpression(string expressionName, Attribute attribute, AggregateFunction function)
		{
			if (string.IsNullOrEmpty(expressionName))
			{
				throw new ArgumentNullException("expressionName");
			}

			if (attribute == null)
			{
				throw new ArgumentNullException("attribute");
			}

			if (function == AggregateFunction.Empty)
			{
				throw new ArgumentException(Resources.FunctionIsNotAggregateMessage);
			}

			var functionNode = new FunctionNode(function.ToString());
			// The argument references attribute.VariationOf rather than the aggregate attribute
			// itself.
			functionNode.Arguments.Add(
				new Expression()
					{
						Node = new AttributeReferenceNode(attribute.VariationOf)
					});

			var relatedExpression = new Expression(
				this.GetRelatedExpressionName(expressionName, functionNode.FunctionName),
				functionNode);

			// Related expressions are kept unique by name per field, so parsing the same field
			// twice adds nothing.
			if (this.relatedExpressionsMap.ContainsKey(expressionName))
			{
				var relatedExpressions = this.relatedExpressionsMap[expressionName];
				var containsExpression =
					relatedExpressions.FirstOrDefault(e => e.Name == relatedExpression.Name) != null;
				if (!containsExpression)
				{
					relatedExpressions.Add(relatedExpression);
				}
			}
			else
			{
				var relatedExpressions = new List<Expression>() { relatedExpression };
				this.relatedExpressionsMap.Add(expressionName, relatedExpressions);
			}

			// The related expression's own aggregate is recorded, so GetAggregateFunction reports
			// Sum or Count for those names.
			if (!this.aggregateFunctionMap.ContainsKey(relatedExpression.Name))
			{
				this.aggregateFunctionMap.Add(relatedExpression.Name, function);
			}
		}

		/// <summary>
		/// Parses select item with path.
		/// </summary>
		/// <param name="entityWithPath">The entity with path.</param>
		/// <param name="selectItem">Select item.</param>
		/// <returns>Expression with path.</returns>
		private Expression ParseAttributeWithPath(EntityWithPath entityWithPath, SelectItem selectItem)
		{
			if (entityWithPath == null)
			{
				throw new ArgumentNullException("entityWithPath");
			}

			if (selectItem == null)
			{
				throw new ArgumentNullException("selectItem");
			}

			var expression = this.ParseAttribute(entityWithPath.Entity, selectItem);
			foreach (var role in entityWithPath.Roles)
			{
				expression.Path.Add(new RolePathItem(role));
			}

			return expression;
		}

		/// <summary>
		/// Gets entity with its path by splitting select item.
		/// </summary>
		/// <param name="entity">Entity.</param>
		/// <param name="selectItem">Select item.</param>
		/// <returns>Entity.</returns>
		private EntityWithPath GetPathAndLastEntity(Entity entity, SelectItem selectItem)
		{
			if (entity == null)
			{
				throw new ArgumentNullException("entity");
			}

			if (selectItem == null)
			{
				throw new ArgumentNullException("selectItem");
			}

			var currentEntity = entity;
			var roles = new List<Role>();

			// The entity name is bracketed like a select item's full name when it has special
			// symbols. A select item equal to the base entity is treated as a role with an empty
			// path.
			if (this.GetName(currentEntity.Name) == selectItem.FullName)
			{
				return new EntityWithPath(currentEntity, roles, true);
			}

			// Each path segment must be a role of the entity reached so far. Otherwise
			// ArgumentException is thrown.
			foreach (var pathItem in selectItem.Path)
			{
				var role = currentEntity.Roles.Find(pathItem);
				if (role == null)
				{
					throw new ArgumentException(string.Format(Resources.RoleNotFoundMessage, pathItem));
				}

				currentEntity = role.RelatedEntity;
				roles.Add(role);
			}

			// An attribute name takes precedence over a role of the same name.
			var attribute = currentEntity.Attributes.Find(selectItem.Name);
			if (attribute != null)
			{
				return new EntityWithPath(currentEntity, roles, false);
			}

			var relatedRole = currentEntity.Roles.Find(selectItem.Name);
			if (relatedRole != null)
			{
				roles.Add(relatedRole);
				currentEntity = relatedRole.RelatedEntity;
				return new EntityWithPath(currentEntity, roles, true);
			}

			// When the name matches neither, the result is a non-role, and ParseAttribute then
			// throws AttributeNotFound.
			return new EntityWithPath(currentEntity, roles, false);
		}

		/// <summary>
		/// Determines whether symbols in <paramref name="name"/> is equal a symbol allowed for simple naming.
		/// </summary>
		/// <param name="name">Name</param>
		/// <returns>true if symbols in <paramref name="name"/> is equal a symbol allowed for simple naming; otherwise false.</returns>
		private bool IsSimpleName(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				// Empty counts as simple, though GetName rejects it first.
				return true;
			}

			// Letters, digits, underscore and space are simple. "Order Date" stays as is, while
			// "Unit-Price" becomes "[Unit-Price]".
			return name.All(symbol => char.IsLetter(symbol) || char.IsDigit(symbol) || symbol == Underscore || symbol == Space);
		}

		/// <summary>
		/// Formats name.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <returns>Formatted name.</returns>
		public string GetName(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				throw new ArgumentNullException("name");
			}

			return this.IsSimpleName(name) ? name : string.Format("[{0}]", name);
		}
	}
}
