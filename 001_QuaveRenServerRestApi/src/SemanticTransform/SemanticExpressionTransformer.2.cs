/*
 * Rewrites the data sets and expressions of a report built on a semantic query into plain
 * designer-model form. InitToDesignerModel installs three delegates on the transform context:
 * ProcessExpr and ProcessGroupExpr, which callers apply to expressions, and Commit, which writes
 * the results afterwards. For a data region or a report-parameter data set, the semantic query XML
 * stored in the data set's command text is deserialized, checked, and turned into a
 * case-insensitive map from field name to converted expression text. Field names reported while
 * building that map feed the select list of the new text query, which Commit assembles. Without a
 * region or parameter data set, expressions pass through unchanged, and Commit swaps the report's
 * data sets for those gathered in ctx.UpdatedDataSets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO;
using QuaveRen.DataModel.RelationalProvider.QueryModel;
using QuaveRen.DataModel.SemanticModeling.Definition;
using QuaveRen.DataModel.SemanticModeling.Serialization;
using QuaveRen.Server.CommonExtensions;
using GrapeCity.QuaveRen.Aggregates;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.BI.Data.Implementation.ExpressionsIntegration;
using GrapeCity.Enterprise.Data.DataEngine;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace QuaveRen.Server.RestApi.SemanticTransform
{
    internal static class SemanticExpressionTransformer
    {
        /// <summary>
        /// Pairs the converted expression text of one semantic field with the node it came from;
        /// ConvertExpressionWithFields checks the node to tell whether the field is a Count
        /// aggregate.
        /// </summary>
        private class SemanticExpression
        {
            public SemanticExpression(string value, ExpressionNode node)
            {
                Value = value;
                Node = node;
            }

            public string Value { get; private set; }

            public ExpressionNode Node { get; private set; }
        }

        /// <summary>
        /// Checks that the context is filled in. It installs pass-through expression processing and
        /// a grouping processor that throws only when there is neither a data region nor a
        /// report-parameter data set, because grouping needs a region.
        /// </summary>
        private static void InitBase(SemanticReportTransformer.TransformContext ctx)
        {
            if (ctx == null) throw new ArgumentNullException("ctx");
            if (ctx.Report == null) throw new ArgumentException("Context must have 'Report' initialized");
            if (ctx.ModelInfo.Model == null) throw new ArgumentException("Context must have 'Model' initialized");
            if (ctx.UpdatedDataSets == null) throw new ArgumentException("Context must have 'UpdatedDataSets' initialized");
            // With a region or parameter data set, the delegates are left for InitToDesignerModel
            // to set from the semantic query.
            if (ctx.Region != null || ctx.ReportParameterDataSetName != null) return;
            ctx.ProcessExpr = expr => expr;
            ctx.ProcessGroupExpr = expr => { throw new InvalidDefinitionException("Grouping expression can't be outside DataRegion."); };
        }

        public static void InitToDesignerModel(SemanticReportTransformer.TransformContext ctx)
        {
            // In the report-level case, Commit clears the report's DataSets and adds every data
            // set in ctx.UpdatedDataSets, in list order.
            InitBase(ctx);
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
            IDataSet dataSet;
            if (ctx.Region != null)
            {
                dataSetName = ctx.Region.DataSetName;
                dataSet = ctx.Report.DataSets.FirstOrDefault(d => d.Name == dataSetName);
                // The region's custom XML is rewritten by StyleTemplateInfoConverter before any of
                // its expressions are processed.
                ctx.Region.Custom.InnerXML = StyleTemplateInfoConverter.Convert(ctx.Region.Custom.InnerXML);
            }
            else // Transforming report parameter
            {
                dataSetName = ctx.ReportParameterDataSetName;
                dataSet = ctx.Report.DataSets.FirstOrDefault(d => d.Name == dataSetName);
            }
            // The data set is matched by exact name; if none matches, the transform stops here.
            if (dataSet == null)
            {
                throw new InvalidDefinitionException(string.Format("Missing DataSet '{0}'", dataSetName));
            }
            // The query is bound to the model and validated before GetBaseEntity runs, since that
            // method reads the first hierarchy and the first measure group and needs exactly one
            // of each.
            var semanticQuery = DeserializeQuery((string)dataSet.Query.CommandText);
            semanticQuery.SetSemanticModel(ctx.ModelInfo.Model);
            ValidateQuery(semanticQuery);
            var baseEntity = GetBaseEntity(semanticQuery);
            // Collects every field name that ExpressionConverter reports while the semantic
            // expressions are built. Duplicates are allowed here and are removed
            // case-insensitively in Commit.
            var dataRegionFieldNames = new List<String>();
            Action<String> semanticFieldAction = dataRegionFieldNames.Add;
            var semanticExpressions = GetSemanticExpressions(semanticQuery, baseEntity, semanticFieldAction);
            
            // An expression with no field references is returned as is; otherwise each referenced
            // field is replaced by its semantic expression text.
            ctx.ProcessExpr = expression =>
                {
                    var fields = ExpressionHelper.GetReferencedFields(expression);
                    if (fields == null || !fields.Any()) return expression;
                    var semanticExpr = ConvertExpressionWithFields(semanticExpressions, fields, expression);
                    return (ExpressionInfo)semanticExpr;
                };
            // Inside a region, group expressions go through the same conversion as ordinary ones.
            ctx.ProcessGroupExpr = ctx.ProcessExpr;

            ctx.Commit = () =>
                {
                    // Only the first hierarchy's filter is used; ValidateQuery guarantees that
                    // there is exactly one hierarchy.
                    var filter = semanticQuery.Hierarchies.Count > 0 ? semanticQuery.Hierarchies[0].Filter : null;
                    string queryFilter = filter != null ? ExpressionConverter.ConvertQueryFilter(filter, baseEntity) : null;
                    // Example: collected names ["Sales", "sales", "Amount"] keep the first of the
                    // two case variants, giving ["Sales", "Amount"], and sorting then yields
                    // ["Amount", "Sales"].
                    var dataRegionFieldNamesArray = dataRegionFieldNames.Distinct(StringComparer.OrdinalIgnoreCase).ToArray();
                    Array.Sort(dataRegionFieldNamesArray);
                    // The new data set copies the old one's name and its collation and sensitivity
                    // settings. Its query becomes a text query against the report's first data
                    // source.
                    var updatedDataSet = new DataSet
                        {
                            AccentSensitivity = dataSet.AccentSensitivity,
                            CaseSensitivity = dataSet.CaseSensitivity,
                            Collation = dataSet.Collation,
                            KanatypeSensitivity = dataSet.KanatypeSensitivity,
                            Name = dataSet.Name,
                            Query = new Query
                                {
                                    CommandText = (ExpressionInfo)BuildCommandText(baseEntity.Name, dataRegionFieldNamesArray, queryFilter),
                                    CommandType = QueryCommandType.Text,
                                    DataSourceName = ctx.Report.DataSources[0].Name
                                },
                            WidthSensitivity = dataSet.WidthSensitivity
                        };
                    // Each collected name becomes a field whose Name and DataField are equal.
                    dataRegionFieldNamesArray.ForEach(x => updatedDataSet.Fields.Add(new Field
                        {
                            Name = x,
                            DataField = x
                        }));

                    // Fields of the old data set whose names are not keys in the semantic map,
                    // such as calculated fields, are carried over as computed fields whose Value
                    // has passed through ProcessExpr. A field is skipped if one with the same
                    // exact-case name was already added.
                    IEnumerable<string> remainingFieldsNames = dataSet.Fields.Select(f => f.Name);
                    IEnumerable<string> processedFieldsNames = semanticExpressions.Select(e => e.Key);
                    IEnumerable<string> unprocessedFieldsNames = remainingFieldsNames.Except(processedFieldsNames, StringComparer.OrdinalIgnoreCase);
                    var unprocessedFields = dataSet.Fields.Where(f => unprocessedFieldsNames.Contains(f.Name)).ToArray();
                    foreach (var unprocessedField in unprocessedFields)
                    {
                        var fieldName = unprocessedField.Name;
                        if (updatedDataSet.Fields.FirstOrDefault(f => f.Name == fieldName) == null)
                        {
                            var processedExpr = ctx.ProcessExpr(unprocessedField.Value);
                            updatedDataSet.Fields.Add(new Field
                                {
                                    Name = fieldName,
                                    Value = processedExpr
                                });
                        }
                    }
                    // Copying Query.Params
                    foreach (QueryParameter queryParameter in dataSet.Query.QueryParameters)
                    {
                        // Parameters are added by reference from the old query into the new one.
                        updatedDataSet.Query.QueryParameters.Add(queryParameter);
                    }

                    // Updating valid values & default value
                    foreach (var reportParameter in ctx.Report.ReportParameters)
                    {
                        // Valid values that come from this data set have their label and value
                        // field names replaced by the name derived from the matching semantic
                        // expression. Each new name is also reported to the field collector.
                        var validValues = reportParameter.ValidValues;
                        if (validValues != null && validValues.DataSetReference != null && validValues.DataSetReference.DataSetName == dataSetName)
                        {
                            var validValuesLabel = validValues.DataSetReference.LabelField;
                            // The dictionary compares keys case-insensitively; a field name that
                            // is not in the semantic query is left unchanged.
                            if (semanticExpressions.ContainsKey(validValuesLabel))
                            {
                                validValues.DataSetReference.LabelField = ExpressionConverter.GetNameFromExpression(semanticExpressions[validValuesLabel].Value);
                                semanticFieldAction(validValues.DataSetReference.LabelField);
                            }
                            var validValuesValue = validValues.DataSetReference.ValueField;
                            if (semanticExpressions.ContainsKey(validValuesValue))
                            {
                                validValues.DataSetReference.ValueField = ExpressionConverter.GetNameFromExpression(semanticExpressions[validValuesValue].Value);
                                semanticFieldAction(validValues.DataSetReference.ValueField);
                            }
                        }

                        var defaultValue = reportParameter.DefaultValue;
                        // Default values drawn from this data set are remapped by the same rule as
                        // valid values.
                        if (defaultValue != null && defaultValue.DataSetReference != null && defaultValue.DataSetReference.DataSetName == dataSetName)
                        {
                            var defValueLabel = defaultValue.DataSetReference.LabelField;
                            if (semanticExpressions.ContainsKey(defValueLabel))
                            {
                                defaultValue.DataSetReference.LabelField = ExpressionConverter.GetNameFromExpression(semanticExpressions[defValueLabel].Value);
                                semanticFieldAction(defaultValue.DataSetReference.LabelField);
                            }
                            var defValueValue = defaultValue.DataSetReference.ValueField;
                            if (semanticExpressions.ContainsKey(defValueValue))
                            {
                                defaultValue.DataSetReference.ValueField = ExpressionConverter.GetNameFromExpression(semanticExpressions[defValueValue].Value);
                                semanticFieldAction(defaultValue.DataSetReference.ValueField);
                            }
                        }
                    }
                    // The new data set goes into ctx.UpdatedDataSets, not into the report; the
                    // report-level Commit copies that list into Report.DataSets.
                    ctx.UpdatedDataSets.Add(updatedDataSet);
                };
        }

        /// <summary>
        /// Works on the expression text. For each referenced field it finds the reference in its
        /// simple form, or in its complex form when the simple form is absent, and replaces it with
        /// the field's semantic text. Unknown fields and references that cannot be found both
        /// throw.
        /// </summary>
        private static string ConvertExpressionWithFields(IDictionary<string, SemanticExpression> semanticExpressions, IEnumerable<string> fields, ExpressionInfo expressionInfo)
        {
            if (semanticExpressions == null) throw new ArgumentNullException("semanticExpressions");
            if (fields == null) throw new ArgumentNullException("fields");
            if (expressionInfo == null) throw new ArgumentNullException("expressionInfo");

            string expression = expressionInfo.ToString();
            string resultExpr = expression;

            foreach (var field in fields)
            {
                SemanticExpression fieldInfo;
                if (!semanticExpressions.TryGetValue(field, out fieldInfo))
                {
                    // The message quotes the whole expression, not the field that failed to
                    // resolve.
                    throw new InvalidDefinitionException(string.Format("Can't resolve '{0}' field from semantic query.", expression));
                }
                var fieldExpr = ExpressionConverter.MakeFieldExpressionInfo(field);
                // The search runs on the original text, while replacements build up in resultExpr
                // across iterations.
                if (expression.IndexOf((string)fieldExpr) < 0)
                {
                    if (ExpressionConverter.IsSimpleFieldExpression(fieldExpr)) fieldExpr = ExpressionConverter.MakeComplexFieldExpressionInfo(field);
                    if (expression.IndexOf((string)fieldExpr) < 0)
                        throw new InvalidDefinitionException(string.Format("Invalid field reference ExpressionInfo format: '{0}', {1}", expression, fieldExpr));
                }
                // For a Count aggregate, a Sum(...) around the reference is first reduced to the
                // bare reference, so the count measure is not wrapped in Sum. Example:
                // "=Sum(<ref>)" becomes "=<ref>", and the next step replaces <ref> with the
                // semantic text.
                if (IsCountAggregateAttribute(fieldInfo.Node))
                {
                    var countFuncExpr = string.Format("Sum({0})", fieldExpr);
                    if (resultExpr.Contains(countFuncExpr))
                    {
                        resultExpr = resultExpr.Replace(countFuncExpr, (string)fieldExpr);
                    }
                }
                resultExpr = resultExpr.Replace((string)fieldExpr, fieldInfo.Value);
            }
            return resultExpr;
        }

        /// <summary>
        /// Returns true only when the node references an aggregate attribute whose own expression
        /// is a function call named exactly "Count".
        /// </summary>
        private static bool IsCountAggregateAttribute(ExpressionNode expressionNode)
        {
            var attrRefNode = expressionNode as AttributeReferenceNode;
            if (attrRefNode == null) return false;
            var attr = attrRefNode.Attribute;
            if (attr == null || !attr.IsAggregate || attr.Expression == null) return false;
            var funcNode = attr.Expression.Node as FunctionNode;
            if (funcNode == null) return false;
            return funcNode.FunctionName == "Count";
        }

        /// <summary>
        /// Example: entity "Orders", fields ["A", "B"] and no filter give
        /// "from\n\tOrders\nselect\n\tA\n\tB". A where clause is added only when the filter has
        /// non-whitespace text, and an empty field array leaves the select list empty.
        /// </summary>
        private static string BuildCommandText(string baseEntityName, string[] fieldNames, string queryFilter)
        {
            if (baseEntityName == null) throw new ArgumentNullException("baseEntityName");
            if (fieldNames == null) throw new ArgumentNullException("fieldNames");
            var commandText = string.Empty;
            if (!string.IsNullOrWhiteSpace(queryFilter))
                commandText = string.Format(
                    "from\n\t{0}\nselect\n\t{1}\nwhere\n\t{2}",
                    baseEntityName,
                    string.Join("\n\t", fieldNames), queryFilter);
            else
                commandText = string.Format(
                    "from\n\t{0}\nselect\n\t{1}",
                    baseEntityName,
                    string.Join("\n\t", fieldNames));
            return commandText;
        }

        /// <summary>
        /// First() throws on an empty hierarchy or measure-group list, which is why ValidateQuery
        /// runs before this method.
        /// </summary>
        private static Entity GetBaseEntity(SemanticQuery query)
        {
            var hierBase = query.Hierarchies.First().BaseEntity;
            if (hierBase != query.MeasureGroups.First().BaseEntity)
            {
                throw new InvalidDefinitionException("BaseEntities should be the same for Hierarchies and Measuregroups??");
            }
            return hierBase;
        }

        private static SemanticQuery DeserializeQuery(string queryStr)
        {
            // The string reader and the XML reader are both disposed after the serializer has read
            // the query.
            using (var sr = new StringReader(queryStr))
            using (var reader = XmlReader.Create(sr))
            {
                var serializer = new SemanticQuerySerializationManager();
                return serializer.Read(reader);
            }
        }

        /// <summary>
        /// Map keys are the names of grouping expressions, their details and the measures. Because
        /// the comparer ignores case, Dictionary.Add throws on two names that differ only in case,
        /// as it does on exact duplicates. Every conversion reports its field names through
        /// semanticFieldAction.
        /// </summary>
        private static IDictionary<string, SemanticExpression> GetSemanticExpressions(SemanticQuery query, Entity baseEntity, Action<String> semanticFieldAction)
        {
            var expressions = new Dictionary<string, SemanticExpression>(StringComparer.OrdinalIgnoreCase);
            var groupings = query.Hierarchies.First().Groupings;
            groupings.ForEach((g) =>
                {
                    expressions.Add(g.Expression.Name, new SemanticExpression((string)ExpressionConverter.Convert(g.Expression, baseEntity, semanticFieldAction), g.Expression.Node));
                    // The grouping's role path is handed to detail conversions so that details
                    // resolve relative to their parent grouping.
                    var parentPath = g.Expression.Path.Select(p => p.Role.Name);
                    if (g.Details == null) return;
                    g.Details.ForEach((d) => expressions.Add(d.Name, new SemanticExpression((string)ExpressionConverter.Convert(d, baseEntity, semanticFieldAction, parentPath), d.Node)));
                });
            var measures = query.MeasureGroups.First().Measures;
            measures.ForEach((e) => expressions.Add(e.Name, new SemanticExpression((string)ExpressionConverter.Convert(e, baseEntity, semanticFieldAction), e.Node)));
            return expressions;
        }

        /// <summary>
        /// Only queries with exactly one hierarchy and exactly one measure group are accepted.
        /// </summary>
        private static void ValidateQuery(SemanticQuery query)
        {
            if (query == null) throw new ArgumentNullException("query");
            if (query.Hierarchies.Count == 0) throw new InvalidDefinitionException("At least one Hierarchy must be defined in the SemanticQuery.");
            if (query.Hierarchies.Count > 1) throw new InvalidDefinitionException("Multiple hieararchies are not supported in the SemanticQuery.");
            if (query.MeasureGroups.Count == 0) throw new InvalidDefinitionException("At least one MeasureGroup must be defined in the SemanticQuery.");
            if (query.MeasureGroups.Count > 1) throw new InvalidDefinitionException("Multiple MeasureGroups are not supported in the SemanticQuery.");
        }
    }
}
