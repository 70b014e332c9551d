/*
 * Rewrites report expressions and data sets that are built on a semantic query so that they use
 * plain field references over a single base entity. InitToDesignerModel fills the context's
 * ProcessExpr, ProcessGroupExpr and Commit delegates. For a data region or a report-parameter data
 * set, ProcessExpr replaces each field an expression references with that field's converted
 * semantic expression, and Commit builds a replacement data set into UpdatedDataSets. When neither
 * a region nor a parameter data set is set, expressions pass through unchanged, and Commit
 * replaces the report's data sets with the contents of UpdatedDataSets. The field names for the
 * rebuilt query are collected in a list that the conversion callbacks and Commit share.
 */
namespace QuaveRen.Server.RestApi.SemanticTransform
{
    using QuaveRen.DataModel.SemanticModeling.Definition;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Xml;
    using GrapeCity.QuaveRen.PageReportModel;
    using GrapeCity.BI.Data.Implementation.ExpressionsIntegration;
    using GrapeCity.Enterprise.Data.DataEngine;
    using GrapeCity.Enterprise.Data.DataEngine.Expressions;
    using GrapeCity.Enterprise.Data.Expressions;
    using DesignerSerialization = QuaveRen.DataModel.SemanticModeling.Serialization;
    using Field = GrapeCity.QuaveRen.PageReportModel.Field;

    internal static class SemanticExpressionTransformer
    {
        /// <summary>
        /// Checks the context and, for the report-level case only, installs pass-through delegates.
        /// A context with a Region or a ReportParameterDataSetName returns early, leaving both
        /// delegates for InitToDesignerModel to set.
        /// </summary>
        private static void InitBase(SemanticReportTransformer.TransformContext ctx)
        {
            if (ctx == null)
            {
                throw new ArgumentNullException("ctx");
            }
            if (ctx.Report == null)
            {
                throw new ArgumentException("Context must have 'Report' initialized");
            }
            if (ctx.ModelInfo.Model == null)
            {
                throw new ArgumentException("Context must have 'Model' initialized");
            }
            if (ctx.UpdatedDataSets == null)
            {
                throw new ArgumentException("Context must have 'UpdatedDataSets' initialized");
            }

            if (ctx.Region != null || ctx.ReportParameterDataSetName != null)
            {
                return;
            }

            //if we are out of DataRegion and there is no report parameters specified - it means that we are asked to convert Report query.

            //There could not be a grouping expression out of DataRegion.
            ctx.ProcessExpr = expr => expr;
            ctx.ProcessGroupExpr = expr => { throw new InvalidDefinitionException("Grouping expression can't be outside DataRegion."); };
        }

        public static void InitToDesignerModel(SemanticReportTransformer.TransformContext ctx)
        {
            InitBase(ctx);

            // Report-level case: Commit clears every data set in the report and adds the contents
            // of UpdatedDataSets. Data sets added by region or parameter commits therefore reach
            // the report only if those commits run before this one.
            if (ctx.Region == null && ctx.ReportParameterDataSetName == null)
            {
                ctx.Commit = () =>
                {
                    ctx.Report.DataSets.Clear();
                    ctx.UpdatedDataSets.ForEach(ds => ctx.Report.DataSets.Add(ds));
                };
                return;
            }

            string dataSetName;
            IDictionary<string, SemanticExpression> semanticExpressions;
            IDataSet dataSet;
            SemanticQuery semanticQuery;
            Entity baseEntity;
            List<string> dataRegionFieldNames;
            Action<string> semanticFieldAction;

            // A region takes precedence over a parameter data set name when both are set. The data
            // set is matched by exact, case-sensitive name, and the first match wins.
            if (ctx.Region != null)
            {
                dataSetName = ctx.Region.DataSetName;
                dataSet = ctx.Report.DataSets.FirstOrDefault(d => d.Name == dataSetName);
                //convert Custom tags StyleTemplateId and StyleTemplateName to the ReportStyle tag with StyleId and StyleName
                ctx.Region.Custom.InnerXML = StyleTemplateInfoConverter.Convert(ctx.Region.Custom.InnerXML);
            }
            else
            {
                dataSetName = ctx.ReportParameterDataSetName;
                dataSet = ctx.Report.DataSets.FirstOrDefault(d => d.Name == dataSetName);
            }

            if (dataSet == null)
            {
                throw new InvalidDefinitionException(string.Format("Missing DataSet '{0}'", dataSetName));
            }

            // The data set's CommandText holds the semantic query as XML. It is validated before
            // GetBaseEntity and GetSemanticExpressions run, because both call First() and need
            // exactly one hierarchy and one measure group.
            semanticQuery = DeserializeQuery((string)dataSet.Query.CommandText);
            semanticQuery.SetSemanticModel(ctx.ModelInfo.Model);
            ValidateQuery(semanticQuery);
            baseEntity = GetBaseEntity(semanticQuery);
            // dataRegionFieldNames is filled through semanticFieldAction, which the converter
            // calls receive and Commit invokes again. It may hold duplicates and differing casing,
            // which Commit removes.
            dataRegionFieldNames = new List<string>();
            semanticFieldAction = dataRegionFieldNames.Add;
            semanticExpressions = GetSemanticExpressions(semanticQuery, baseEntity, semanticFieldAction);

            // Expressions with no field references come back as the same instance. Otherwise the
            // rewritten string is turned back into an ExpressionInfo.
            ctx.ProcessExpr = (expression) =>
            {
                string[] referencedFields = ExpressionHelper.GetReferencedFields(expression);

                return referencedFields != null && referencedFields.Any()
                    ? (ExpressionInfo)ConvertExpressionWithFields(semanticExpressions, referencedFields, expression)
                    : expression;
            };

            ctx.ProcessGroupExpr = ctx.ProcessExpr;

            ctx.Commit = () =>
            {
                // Only the single hierarchy's filter becomes the where clause. A null filter
                // yields a command text without one.
                Expression filter = semanticQuery.Hierarchies.Count > 0 ? semanticQuery.Hierarchies[0].Filter : null;
                string dataSetfilter = filter != null ? ExpressionConverter.ConvertQueryFilter(filter, baseEntity) : null;
                // Names are de-duplicated case-insensitively before sorting, so "Qty" and "qty"
                // produce a single select entry and a single field. Each field's Name equals its
                // DataField.
                string[] fieldNames = dataRegionFieldNames.Distinct(StringComparer.OrdinalIgnoreCase).ToArray();
                Array.Sort(fieldNames);
                var updatedDataSet = new DataSet
                {
                    AccentSensitivity = dataSet.AccentSensitivity,
                    CaseSensitivity = dataSet.CaseSensitivity,
                    Collation = dataSet.Collation,
                    KanatypeSensitivity = dataSet.KanatypeSensitivity,
                    Name = dataSet.Name,
                    Query = new Query
                    {
                        CommandText = BuildCommandText(baseEntity.Name, fieldNames, dataSetfilter),
                        CommandType = QueryCommandType.Text,
                        DataSourceName = ctx.Report.DataSources[0].Name
                    },
                    WidthSensitivity = dataSet.WidthSensitivity,
                };
                fieldNames.ForEach(x => updatedDataSet.Fields.Add(new Field { Name = x, DataField = x }));

                // recreate fields after applying semantic query
                IEnumerable<string> unprocessedFieldsNames = dataSet.Fields.Select(f => f.Name).Except(semanticExpressions.Select(e => e.Key), StringComparer.OrdinalIgnoreCase);
                foreach (var field in dataSet.Fields.Where(f => unprocessedFieldsNames.Contains(f.Name)).ToArray())
                {
                    // to improve performance
                    string fieldName = field.Name;
                    // A field is skipped when the rebuilt data set already has one with exactly
                    // the same name, which stops duplicates alongside the select-list fields.
                    if (updatedDataSet.Fields.FirstOrDefault(f => f.Name == fieldName) == null)
                    {
                        ExpressionInfo updatedFieldValue = ctx.ProcessExpr(field.Value);
                        updatedDataSet.Fields.Add(new Field { Name = fieldName, Value = updatedFieldValue });
                    }
                }

                // The original query parameter objects are added to the new query as they are.
                foreach (QueryParameter queryParameter in dataSet.Query.QueryParameters)
                {
                    updatedDataSet.Query.QueryParameters.Add(queryParameter);
                }

                // Report parameters whose valid values or default value read from this data set
                // get their label and value field names replaced by the name derived from the
                // semantic expression. That name is also registered through semanticFieldAction.
                // Names with no semantic expression stay as they were.
                foreach (var rp in ctx.Report.ReportParameters)
                {
                    var validValues = rp.ValidValues;
                    if (validValues != null && validValues.DataSetReference != null && validValues.DataSetReference.DataSetName == dataSetName)
                    {
                        string labelField = validValues.DataSetReference.LabelField;
                        if (semanticExpressions.ContainsKey(labelField))
                        {
                            validValues.DataSetReference.LabelField = ExpressionConverter.GetNameFromExpression(semanticExpressions[labelField].Value);
                            semanticFieldAction.Invoke(validValues.DataSetReference.LabelField);
                        }

                        string valueField = validValues.DataSetReference.ValueField;
                        if (semanticExpressions.ContainsKey(valueField))
                        {
                            validValues.DataSetReference.ValueField = ExpressionConverter.GetNameFromExpression(semanticExpressions[valueField].Value);
                            semanticFieldAction.Invoke(validValues.DataSetReference.ValueField);
                        }
                    }

                    var defaultValue = rp.DefaultValue;
                    if (defaultValue != null && defaultValue.DataSetReference != null && defaultValue.DataSetReference.DataSetName == dataSetName)
                    {
                        string labelField = defaultValue.DataSetReference.LabelField;
                        if (semanticExpressions.ContainsKey(labelField))
                        {
                            defaultValue.DataSetReference.LabelField = ExpressionConverter.GetNameFromExpression(semanticExpressions[labelField].Value);
                            semanticFieldAction.Invoke(defaultValue.DataSetReference.LabelField);
                        }

                        string valueField = defaultValue.DataSetReference.ValueField;
                        if (semanticExpressions.ContainsKey(valueField))
                        {
                            defaultValue.DataSetReference.ValueField = ExpressionConverter.GetNameFromExpression(semanticExpressions[valueField].Value);
                            semanticFieldAction.Invoke(defaultValue.DataSetReference.ValueField);
                        }
                    }
                }

                ctx.UpdatedDataSets.Add(updatedDataSet);
            };
        }

        /// <summary>
        /// Pairs the converted expression text with the semantic node it came from. The node is
        /// kept so that IsCountAggregateAttribute can recognise count measures.
        /// </summary>
        private class SemanticExpression
        {
            public SemanticExpression(string value, ExpressionNode node)
            {
                Value = value;
                Node = node;
            }

            public string Value
            {
                get;
                private set;
            }

            public ExpressionNode Node
            {
                get;
                private set;
            }
        }

        /// <summary>
        /// Rewrites the expression text one field at a time. Each field must resolve,
        /// case-insensitively, to a semantic expression and must appear in the text in either its
        /// simple or complex form, or InvalidDefinitionException is thrown. The presence checks use
        /// the original text, while the replacements accumulate in expr. For example, when field
        /// text F maps to value V and the expression is "=Sum(F)+1", a Count attribute first turns
        /// the text into "=F+1" and then into "=V+1".
        /// </summary>
        private static string ConvertExpressionWithFields(IDictionary<string, SemanticExpression> semanticExpressions, IEnumerable<string> fields, ExpressionInfo expressionInfo)
        {
            if (semanticExpressions == null)
            {
                throw new ArgumentNullException("semanticExpressions");
            }

            if (fields == null)
            {
                throw new ArgumentNullException("fields");
            }

            if (expressionInfo == null)
            {
                throw new ArgumentNullException("expressionInfo");
            }

            string expression = expressionInfo.ToString();
            string expr = expression;
            foreach (string fieldName in fields)
            {
                SemanticExpression colExpression;
                if (!semanticExpressions.TryGetValue(fieldName, out colExpression))
                {
                    throw new InvalidDefinitionException(string.Format("Can't resolve '{0}' field from semantic query.", expression));
                }

                ExpressionInfo fieldExpr = ExpressionConverter.MakeFieldExpressionInfo(fieldName);
                if (expression.IndexOf((string)fieldExpr) < 0)
                {
                    if (ExpressionConverter.IsSimpleFieldExpression(fieldExpr))
                    {
                        // Try to use complex version of fields expression ("Fields!Name.Value" instead of "Fields!Name")
                        fieldExpr = ExpressionConverter.MakeComplexFieldExpressionInfo(fieldName);
                    }

                    if (expression.IndexOf((string)fieldExpr) < 0)
                    {
                        throw new InvalidDefinitionException(string.Format("Invalid field reference ExpressionInfo format: '{0}', {1}", expression, fieldExpr));
                    }
                }

                // Only count aggregates have the Sum wrapper removed. Any other aggregate keeps
                // its Sum around the substituted value.
                if (IsCountAggregateAttribute(colExpression.Node))
                {
                    //In the new version of the ExpressionBuilder it select all count expressions as Sum(1)
                    //In this case we must replace Sum({0}) to {0} for the count expression
                    string check = string.Format("Sum({0})", fieldExpr);
                    if (expr.Contains(check))
                    {
                        expr = expr.Replace(check, (string)fieldExpr);
                    }
                }

                // string.Replace substitutes every occurrence of the field text.
                expr = expr.Replace((string)fieldExpr, colExpression.Value);
            }

            return expr;
        }

        /// <summary>
        /// Returns true only when the node is an attribute reference to an aggregate attribute
        /// whose expression root is a function named exactly "Count". Any null link along that
        /// chain yields false.
        /// </summary>
        private static bool IsCountAggregateAttribute(ExpressionNode expressionNode)
        {
            AttributeReferenceNode attributeReference = expressionNode as AttributeReferenceNode;
            if (attributeReference == null)
            {
                return false;
            }

            QuaveRen.DataModel.SemanticModeling.Definition.Attribute attribute = attributeReference.Attribute;
            if (attribute == null || !attribute.IsAggregate || attribute.Expression == null)
            {
                return false;
            }

            FunctionNode function = attribute.Expression.Node as FunctionNode;
            if (function == null)
            {
                return false;
            }

            return function.FunctionName == "Count";
        }

        /// <summary>
        /// Builds the tab-indented text query. For entity "Orders", fields ["A","B"] and filter
        /// "X&gt;1", the result is "from\n\tOrders\nselect\n\tA\n\tB\nwhere\n\tX&gt;1". A null,
        /// empty or whitespace-only filter drops the where section, and an empty field array leaves
        /// the select line empty.
        /// </summary>
        private static string BuildCommandText(string baseEntityName, string[] fieldNames, string queryFilter)
        {
            if (baseEntityName == null)
            {
                throw new ArgumentNullException("baseEntityName");
            }

            if (fieldNames == null)
            {
                throw new ArgumentNullException("fieldNames");
            }

            if (!string.IsNullOrWhiteSpace(queryFilter))
            {
                return string.Format("from\n\t{0}\nselect\n\t{1}\nwhere\n\t{2}", baseEntityName, string.Join("\n\t", fieldNames), queryFilter);
            }

            return string.Format("from\n\t{0}\nselect\n\t{1}", baseEntityName, string.Join("\n\t", fieldNames));
        }

        /// <summary>
        /// The hierarchy and the measure group must share one base entity, because the rebuilt
        /// query names only one entity in its from clause.
        /// </summary>
        private static Entity GetBaseEntity(SemanticQuery query)
        {
            Entity hierarchyBaseEntity = query.Hierarchies.First().BaseEntity;

            if (hierarchyBaseEntity != query.MeasureGroups.First().BaseEntity)
            {
                throw new InvalidDefinitionException("BaseEntities should be the same for Hierarchies and Measuregroups??");
            }

            return hierarchyBaseEntity;
        }

        private static SemanticQuery DeserializeQuery(string queryStr)
        {
            using (StringReader sr = new StringReader(queryStr))
            using (XmlReader reader = XmlReader.Create(sr))
            {
                DesignerSerialization.SemanticQuerySerializationManager mgr = new DesignerSerialization.SemanticQuerySerializationManager();
                return mgr.Read(reader);
            }
        }

        /// <summary>
        /// Keys are the grouping expression names, the detail names and the measure names.
        /// Dictionary.Add throws on a duplicate, including two names that differ only in case.
        /// </summary>
        private static IDictionary<string, SemanticExpression> GetSemanticExpressions(SemanticQuery query, Entity baseEntity, Action<string> semanticFieldAction)
        {
            // case- insensetive Semantic expressions (regardless of different upper case and lower case characters in the column names accross schemas)
            // should used otherwise the report's selected fields cannot be found in the query's field.
            var expressions = new Dictionary<string, SemanticExpression>(StringComparer.OrdinalIgnoreCase);
            query.Hierarchies.First().Groupings.ForEach(g =>
            {
                expressions.Add(g.Expression.Name, new SemanticExpression(ExpressionConverter.Convert(g.Expression, baseEntity, semanticFieldAction), g.Expression.Node));

                // Detail expressions are converted with the role names along their grouping
                // expression's path. A grouping with null Details adds only its own expression.
                IEnumerable<string> parentPath = g.Expression.Path.Select(p => p.Role.Name);
                if (g.Details == null)
                {
                    return;
                }

                g.Details.ForEach(d =>
                {
                    expressions.Add(d.Name, new SemanticExpression(ExpressionConverter.Convert(d, baseEntity, semanticFieldAction, parentPath), d.Node));
                });
            });

            query.MeasureGroups.First().Measures.ForEach(e =>
            {
                expressions.Add(e.Name, new SemanticExpression(ExpressionConverter.Convert(e, baseEntity, semanticFieldAction), e.Node));
            });

            return expressions;
        }

        /// <summary>
        /// Requires exactly one hierarchy and exactly one measure group. Zero and more than one are
        /// both rejected with InvalidDefinitionException.
        /// </summary>
        private static void ValidateQuery(SemanticQuery query)
        {
            if (query == null)
            {
                throw new ArgumentNullException("query");
            }

            if (query.Hierarchies.Count == 0)
            {
                throw new InvalidDefinitionException("At least one Hierarchy must be defined in the SemanticQuery.");
            }

            if (query.Hierarchies.Count > 1)
            {
                throw new InvalidDefinitionException("Multiple hieararchies are not supported in the SemanticQuery.");
            }

            if (query.MeasureGroups.Count == 0)
            {
                throw new InvalidDefinitionException("At least one MeasureGroup must be defined in the SemanticQuery.");
            }

            if (query.MeasureGroups.Count > 1)
            {
                throw new InvalidDefinitionException("Multiple MeasureGroups are not supported in the SemanticQuery.");
            }
        }
    }
}
