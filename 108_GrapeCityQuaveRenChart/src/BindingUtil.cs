/*
 * Turns a series' member expressions into per-point chart data. Parser.duq parses each expression,
 * and ParseValueSource and TryCreateProvider turn the resulting nodes into IIndexedList providers:
 * constants, numeric ranges, columns of a data source, values of another series, or values of the
 * point being built. BuildPointData registers these providers on the series and takes the largest
 * provider Count as the number of points. It fills each PointData first from the ordinary
 * providers, then from the point-value providers, which read the partly built point.
 * GetDataMembers separately lists the column names a data source exposes.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using GrapeCity.QuaveRen.Chart.Rendering;

namespace GrapeCity.QuaveRen.Chart
{
    public static class BindingUtil
    {
        // Properties
        private static ExpressionParser Parser
        {
            // Returns a new ExpressionParser on every access; nothing is cached between parses.
            get
            {
                return new ExpressionParser();
            }
        }

        // Methods
        public static void CheckDataSource(object dataSource)
        {
        }

        /// <summary>
        /// Uses one data source for both X and Y, with the member names stored on the series. The
        /// result is null when the series is not in a SeriesCollection or has no Y members.
        /// </summary>
        internal static PointData[] GetPointData(Series series, object dataSource)
        {
            return GetPointDataFromCollection(series, dataSource, series.ValueMemberX, dataSource, series.ValueMembersY);
        }

        internal static PointData[] GetPointDataFromCollection(Series series, object xDataSource, string xMember, object yDataSource, string yMembers)
        {
            // The collection is passed down so that expressions can look up other series by name
            // through GetSeries.
            SeriesCollection seriesCollection = ((IGraphItem)series).Parent as SeriesCollection;
            if (seriesCollection == null)
            {
                // A series without a SeriesCollection parent yields null rather than an exception.
                return null;
            }
            return BuildPointData(series, seriesCollection, xDataSource, xMember, yDataSource, yMembers);
        }

        /// <summary>
        /// Parses a single member expression and requires the top node to have exactly one child,
        /// which is handed to ParseValueSource. With zero or several children, an ArgumentException
        /// reports the count.
        /// </summary>
        internal static IIndexedList BuildValueSource(string member, object dataSource, SeriesCollection seriesCollection)
        {
            ExpressionNode expression = Parser.duq(member);
            if (expression.fnb.Count != 1)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, ResourceStrings.dwz(28789), expression.fnb.Count), ResourceStrings.dwz(28889));
            }
            return ParseValueSource((ExpressionNode)expression.fnb[0], dataSource, seriesCollection);
        }

        /// <summary>
        /// Clears and refills series.DataProviders, so calling this again replaces the providers
        /// rather than adding to them. Every provider is indexed with each i below the largest
        /// Count. A ConstantDataProvider therefore returns its one value for every point.
        /// </summary>
        internal static PointData[] BuildPointData(Series series, SeriesCollection seriesCollection, object xDataSource, string xMember, object yDataSource, string yMembers)
        {
            // Cleared before the early return, so a series that loses its Y members keeps no
            // providers from an earlier build.
            series.DataProviders.Clear();
            if (string.IsNullOrEmpty(yMembers))
            {
                // No Y members means no points, and null is returned instead of an empty array.
                return null;
            }
            IIndexedList xProvider = null;
            ArrayList allProviders = new ArrayList();
            ArrayList yProviders;
            xProvider = ResolveValueSources(xMember, xDataSource, seriesCollection, yMembers, yDataSource, out yProviders, allProviders);
            series.DataProviders.AddRange(allProviders);
            // The point count is the largest Count among all providers. For example, a column with
            // 5 rows plus a constant (Count 1) gives 5 points.
            int pointCount = GetMaxCount(allProviders);
            int valueCount = yProviders.Count;
            // ElementGroup providers get AttachContext before any value is read. The buffer, when
            // there is one, is released after all points are built.
            SeriesBuffer buffer = CreateSeriesBuffer(allProviders);
            PointData[] points = new PointData[pointCount];
            for (int i = 0; i < pointCount; i++)
            {
                object xValue = null;
                // First pass: point-value providers are skipped because they read from the
                // PointData, which does not exist yet for this index.
                if (xProvider != null && !(xProvider is PointValueProvider))
                {
                    xValue = xProvider[i];
                }
                // PointData stores this same array, so values written into yValues in the second
                // pass show up in point.YValues.
                object[] yValues = new object[valueCount];
                for (int j = 0; j < valueCount; j++)
                {
                    IIndexedList yProvider = (IIndexedList)yProviders[j];
                    if (!(yProvider is PointValueProvider))
                    {
                        object yValue = yProvider[i];
                        yValues[j] = yValue;
                    }
                }
                PointData point = new PointData(xValue, yValues);
                // Second pass: the provider is bound to the new point, then indexed. For example,
                // an X member parsed into a YValueProvider with index 0 makes X equal the point's
                // first Y value.
                if (xProvider != null && xProvider is PointValueProvider)
                {
                    PointValueProvider xPointProvider = (PointValueProvider)xProvider;
                    xPointProvider.SetPointData(point);
                    point.XValue = xProvider[i];
                }
                // Y point-value providers run in member order. A later slot that reads an earlier
                // one sees the value filled in either pass, e.g. slot 2 with index 0 receives
                // yValues[0].
                for (int j = 0; j < valueCount; j++)
                {
                    IIndexedList yProvider = (IIndexedList)yProviders[j];
                    if (yProvider is PointValueProvider)
                    {
                        PointValueProvider yPointProvider = (PointValueProvider)yProvider;
                        yPointProvider.SetPointData(point);
                        object yValue = yProvider[i];
                        yValues[j] = yValue;
                    }
                }
                points[i] = point;
            }
            // Released only after every point has been read, because ElementGroup providers were
            // attached to it for the whole loop.
            if (buffer != null)
            {
                buffer.Release();
                buffer = null;
            }
            return points;
        }

        /// <summary>
        /// Only ElementGroup providers take part. Each one gets AttachContext with the buffer
        /// variable, and Finish runs only when that variable is non-null.
        /// </summary>
        internal static SeriesBuffer CreateSeriesBuffer(ArrayList providers)
        {
            ArrayList groups = new ArrayList();
            foreach (IIndexedList provider in providers)
            {
                if (provider is ElementGroup)
                {
                    groups.Add(provider);
                }
            }
            SeriesBuffer buffer = null;
            IEnumerator enumerator = groups.GetEnumerator();
            while (enumerator.MoveNext())
            {
                object item = enumerator.Current;
                ElementGroup group = (ElementGroup)item;
                group.AttachContext(buffer);
            }
            if (buffer != null)
            {
                buffer.Finish();
            }
            return buffer;
        }

        /// <summary>
        /// Builds the X provider and then walks the parsed Y member list as a chain. In each list
        /// node, the first child whose fmz matches a fixed resource string is the item, and the
        /// child right after it, if any, is the next list node. Items become providers in list
        /// order. The X provider is appended to allProviders after all Y providers and is also
        /// returned.
        /// </summary>
        internal static IIndexedList ResolveValueSources(string xMember, object xDataSource, SeriesCollection seriesCollection,
            string yMembers, object yDataSource,
            out ArrayList yProviders, ArrayList allProviders)
        {
            IIndexedList xProvider = null;
            // A null, empty or whitespace-only X member gives no X provider, so every point gets a
            // null X value.
            if (xMember != null && xMember.Trim().Length > 0)
            {
                xProvider = BuildValueSource(xMember, xDataSource, seriesCollection);
            }
            yProviders = new ArrayList();
            ExpressionNode listNode = null;
            if (yMembers != null && yMembers.Trim().Length > 0)
            {
                listNode = Parser.duq(yMembers);
            }
            while (listNode != null)
            {
                int childIndex = 0;
                ExpressionNode itemNode;

                do
                {
                    itemNode = (ExpressionNode)listNode.fnb[childIndex];
                    childIndex++;
                } while (itemNode.fmz != ResourceStrings.dwz(28884));
                if (childIndex < listNode.fnb.Count)
                {
                    listNode = (ExpressionNode)listNode.fnb[childIndex];
                }
                else
                {
                    listNode = null;
                }

                yProviders.Add(ParseValueSource(itemNode, yDataSource, seriesCollection));
            }
            // Y providers come first so their order matches yProviders; X, when present, is last.
            allProviders.AddRange(yProviders);
            if (xProvider != null)
            {
                allProviders.Add(xProvider);
            }
            return xProvider;
        }

        /// <summary>
        /// Returns 0 for an empty list, which makes BuildPointData produce an empty array.
        /// </summary>
        internal static int GetMaxCount(ArrayList providers)
        {
            int maxCount = 0;
            IEnumerator enumerator = providers.GetEnumerator();
            while (enumerator.MoveNext())
            {
                object item = enumerator.Current;
                IIndexedList provider = (IIndexedList)item;
                int count = provider.Count;
                if (count > maxCount)
                {
                    maxCount = count;
                }
            }
            return maxCount;
        }

        /// <summary>
        /// The node must have one particular fmz, otherwise an ArgumentException is thrown. A
        /// single child wrapping one literal becomes a constant: one literal kind keeps the raw fna
        /// string, the other is parsed as a double. Otherwise, a single child that
        /// TryCreateProvider recognises is used directly. Anything else becomes an ElementGroup of
        /// sub-providers.
        /// </summary>
        private static IIndexedList ParseValueSource(ExpressionNode expression, object dataSource, SeriesCollection seriesCollection)
        {
            if (expression.fmz != ResourceStrings.dwz(28809))
            {
                throw new ArgumentException(ResourceStrings.dwz(28802), ResourceStrings.dwz(28999));
            }
            if (expression.fnb.Count == 1)
            {
                ExpressionNode childNode = (ExpressionNode)expression.fnb[0];
                if (childNode.fmz == ResourceStrings.dwz(28955) && childNode.fnb.Count == 1)
                {
                    ExpressionNode literalNode = (ExpressionNode)childNode.fnb[0];
                    if (literalNode.fmz == ResourceStrings.dwz(28928))
                    {
                        return new ConstantDataProvider(literalNode.fna);
                    }
                    if (literalNode.fmz == ResourceStrings.dwz(28986))
                    {
                        // InvariantCulture makes "1.5" parse the same under any current culture.
                        return new ConstantDataProvider(double.Parse(literalNode.fna, CultureInfo.InvariantCulture));
                    }
                }
                // A null result, such as a column name with no data source, falls through to the
                // ElementGroup path instead of failing.
                IIndexedList provider = TryCreateProvider(childNode, dataSource, seriesCollection);
                if (provider != null)
                {
                    return provider;
                }
            }
            ElementGroup group = new ElementGroup();
            CollectSubProviders(group, expression, dataSource, seriesCollection);
            // GroupName is read after CollectSubProviders has rewritten matching nodes in place.
            group.GroupName = expression.ToString();
            return group;
        }

        /// <summary>
        /// Depth-first walk of the expression tree. A node of one particular fmz that
        /// TryCreateProvider recognises is added to the group and rewritten in place. Its fmz
        /// changes, its children are cleared, and its fna becomes a formatted string carrying the
        /// index returned by AddItem. All other nodes have their children searched recursively.
        /// </summary>
        private static void CollectSubProviders(ElementGroup group, ExpressionNode node, object dataSource, SeriesCollection seriesCollection)
        {
            bool visitChildren = true;
            if (node.fmz == ResourceStrings.dwz(28980))
            {
                IIndexedList provider = TryCreateProvider(node, dataSource, seriesCollection);
                IIndexedList found = provider;
                if (found != null)
                {
                    // The node's children are about to be cleared and already belong to the
                    // provider, so they are not walked.
                    visitChildren = false;
                    int itemIndex = group.AddItem(found);
                    node.fmz = ResourceStrings.dwz(28971);
                    node.fnb.Clear();
                    node.fna = string.Format(CultureInfo.InvariantCulture, ResourceStrings.dwz(28967), itemIndex);
                }
            }
            if (visitChildren)
            {
                IEnumerator enumerator = node.fnb.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    object item = enumerator.Current;
                    ExpressionNode childNode = (ExpressionNode)item;
                    CollectSubProviders(group, childNode, dataSource, seriesCollection);
                }
            }
        }

        /// <summary>
        /// Tries a fixed sequence of node shapes and returns the first match: a RangeDataProvider,
        /// an XValueProvider, a SeriesXValueProvider, a YValueProvider, a SeriesYValueProvider, and
        /// last a column provider over dataSource. Several patterns share the same two-child shape,
        /// so their order decides which one wins. Returns null when nothing matches.
        /// </summary>
        private static IIndexedList TryCreateProvider(ExpressionNode node, object dataSource, SeriesCollection seriesCollection)
        {
            if (node.fmz == ResourceStrings.dwz(29127) && node.fnb.Count == 2)
            {
                ExpressionNode nameNode = (ExpressionNode)node.fnb[0];
                if (nameNode.fmz == ResourceStrings.dwz(29171) && nameNode.fna == ResourceStrings.dwz(29153))
                {
                    ExpressionNode argumentsNode = (ExpressionNode)node.fnb[1];
                    if (argumentsNode.fmz == ResourceStrings.dwz(29087) && argumentsNode.fnb.Count == 1)
                    {
                        ExpressionNode argumentNode = (ExpressionNode)argumentsNode.fnb[0];
                        if (argumentNode.fmz == ResourceStrings.dwz(29071) && argumentNode.fnb.Count == 3)
                        {
                            ExpressionNode listNode = (ExpressionNode)argumentNode.fnb[1];
                            if (listNode.fmz == ResourceStrings.dwz(29117))
                            {
                                double[] numbers = ParseNumberList(listNode);
                                // A list of any other length, or a non-numeric item
                                // (ParseNumberList returns null), falls through to the later
                                // patterns.
                                if (numbers != null && numbers.Length == 3)
                                {
                                    // Arguments are taken as start, end and step in that order.
                                    // For example, 0, 10, 2 gives 6 values.
                                    return new RangeDataProvider(numbers[0], numbers[1], numbers[2]);
                                }
                            }
                        }
                    }
                }
            }
            if (node.fmz == ResourceStrings.dwz(29127) && node.fnb.Count == 1)
            {
                ExpressionNode nameNode = (ExpressionNode)node.fnb[0];
                if (nameNode.fmz == ResourceStrings.dwz(29171) && nameNode.fna == ResourceStrings.dwz(29271))
                {
                    return new XValueProvider();
                }
            }
            if (node.fmz == ResourceStrings.dwz(29127) && node.fnb.Count == 2)
            {
                ExpressionNode seriesNode = (ExpressionNode)node.fnb[0];
                if (seriesNode.fmz == ResourceStrings.dwz(29171))
                {
                    string seriesName = seriesNode.fna;
                    ExpressionNode argumentsNode = (ExpressionNode)node.fnb[1];
                    if (argumentsNode.fmz == ResourceStrings.dwz(29087) && argumentsNode.fnb.Count == 1)
                    {
                        ExpressionNode memberNode = (ExpressionNode)argumentsNode.fnb[0];
                        if (memberNode.fmz == ResourceStrings.dwz(29263) && memberNode.fnb.Count == 2)
                        {
                            ExpressionNode nameNode = (ExpressionNode)memberNode.fnb[1];
                            if (nameNode.fmz == ResourceStrings.dwz(29171) && nameNode.fna == ResourceStrings.dwz(29271))
                            {
                                // GetSeries throws if the named series is not in the collection.
                                return new SeriesXValueProvider(GetSeries(seriesName, seriesCollection));
                            }
                        }
                    }
                }
            }
            if (node.fmz == ResourceStrings.dwz(29127) && node.fnb.Count == 2)
            {
                ExpressionNode nameNode = (ExpressionNode)node.fnb[0];
                if (nameNode.fmz == ResourceStrings.dwz(29171) && nameNode.fna == ResourceStrings.dwz(29309))
                {
                    ExpressionNode argumentsNode = (ExpressionNode)node.fnb[1];
                    if (argumentsNode.fmz == ResourceStrings.dwz(29087) && argumentsNode.fnb.Count == 1)
                    {
                        ExpressionNode indexerNode = (ExpressionNode)argumentsNode.fnb[0];
                        if (indexerNode.fmz == ResourceStrings.dwz(29311) && indexerNode.fnb.Count == 3)
                        {
                            ExpressionNode indexNode = (ExpressionNode)indexerNode.fnb[1];
                            if (indexNode.fmz == ResourceStrings.dwz(29292))
                            {
                                // The index text is parsed as an integer with invariant culture.
                                return new YValueProvider(int.Parse(indexNode.fna, CultureInfo.InvariantCulture));
                            }
                        }
                    }
                }
            }
            if (node.fmz == ResourceStrings.dwz(29127) && node.fnb.Count == 2)
            {
                ExpressionNode seriesNode = (ExpressionNode)node.fnb[0];
                if (seriesNode.fmz == ResourceStrings.dwz(29171))
                {
                    string seriesName = seriesNode.fna;
                    ExpressionNode argumentsNode = (ExpressionNode)node.fnb[1];
                    if (argumentsNode.fmz == ResourceStrings.dwz(29087) && argumentsNode.fnb.Count == 1)
                    {
                        ExpressionNode memberNode = (ExpressionNode)argumentsNode.fnb[0];
                        if (memberNode.fmz == ResourceStrings.dwz(29263) && memberNode.fnb.Count == 3)
                        {
                            ExpressionNode nameNode = (ExpressionNode)memberNode.fnb[1];
                            if (nameNode.fmz == ResourceStrings.dwz(29171) && nameNode.fna == ResourceStrings.dwz(29309))
                            {
                                ExpressionNode indexArgumentsNode = (ExpressionNode)memberNode.fnb[2];
                                if (indexArgumentsNode.fmz == ResourceStrings.dwz(29087) && indexArgumentsNode.fnb.Count == 1)
                                {
                                    ExpressionNode indexerNode = (ExpressionNode)indexArgumentsNode.fnb[0];
                                    if (indexerNode.fmz == ResourceStrings.dwz(29311) && indexerNode.fnb.Count == 3)
                                    {
                                        ExpressionNode indexNode = (ExpressionNode)indexerNode.fnb[1];
                                        if (indexNode.fmz == ResourceStrings.dwz(29292))
                                        {
                                            int valueIndex = int.Parse(indexNode.fna, CultureInfo.InvariantCulture);
                                            return new SeriesYValueProvider(GetSeries(seriesName, seriesCollection), valueIndex);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Last resort: a one-child node whose child is a name of one of two fmz kinds becomes
            // a column provider over dataSource. The kind decides between DataCommandProvider and
            // XmlDataProvider.
            if (node.fmz == ResourceStrings.dwz(29127) && node.fnb.Count == 1)
            {
                ExpressionNode memberNode = (ExpressionNode)node.fnb[0];
                string memberName = memberNode.fna;
                if (memberNode.fmz == ResourceStrings.dwz(29171))
                {
                    if (dataSource == null)
                    {
                        // Null, not an exception, so ParseValueSource can fall back to an
                        // ElementGroup.
                        return null;
                    }
                    return new DataCommandProvider(dataSource, memberName);
                }
                if (memberNode.fmz == ResourceStrings.dwz(29242))
                {
                    if (dataSource == null)
                    {
                        return null;
                    }
                    return new XmlDataProvider(dataSource, memberName);
                }
            }
            return null;
        }

        /// <summary>
        /// Looks up a series by name. It throws InvalidOperationException naming the series when
        /// the collection has none by that name, so a bad reference fails while providers are being
        /// built.
        /// </summary>
        private static Series GetSeries(string name, SeriesCollection seriesCollection)
        {
            Series series = seriesCollection[name];
            if (series == null)
            {
                throw new InvalidOperationException(ResourceStrings.dwz(29477) + name + ResourceStrings.dwz(29647));
            }
            return series;
        }

        /// <summary>
        /// Walks a chain the same way ResolveValueSources does. Each item must wrap exactly one
        /// node of a given kind, which in turn wraps one number literal parsed with invariant
        /// culture. Any other shape makes the whole result null. For example, three numeric items
        /// give a 3-element array.
        /// </summary>
        private static double[] ParseNumberList(ExpressionNode listNode)
        {
            ExpressionNode current = listNode;
            ArrayList numbers = new ArrayList();
            while (current != null)
            {
                int childIndex = 0;
                ExpressionNode itemNode;

                do
                {
                    itemNode = (ExpressionNode)current.fnb[childIndex];
                    childIndex++;
                } while (itemNode.fmz != ResourceStrings.dwz(29633));
                if (itemNode.fnb.Count == 1)
                {
                    ExpressionNode valueNode = (ExpressionNode)itemNode.fnb[0];
                    if (valueNode.fmz == ResourceStrings.dwz(29690) && valueNode.fnb.Count == 1)
                    {
                        ExpressionNode numberNode = (ExpressionNode)valueNode.fnb[0];
                        if (numberNode.fmz == ResourceStrings.dwz(29681))
                        {
                            numbers.Add(double.Parse(numberNode.fna, CultureInfo.InvariantCulture));
                        }
                        else
                        {
                            return null;
                        }
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }

                if (childIndex < current.fnb.Count)
                {
                    current = (ExpressionNode)current.fnb[childIndex];
                }
                else
                {
                    current = null;
                }
            }

            // The typed ToArray overload yields a real double[] that can be cast directly.
            return (double[])numbers.ToArray(typeof(double));
        }

        /// <summary>
        /// Returns a list of strings that is a collection of data member names that are obtained from a data object.
        /// </summary>
        /// <param name="dataSource">The data object.</param>
        /// <param name="forYValue">Specifies whether this method should return only data member names for useful Y-values.</param>
        /// <returns>A list of strings that is a collection of data member names that are obtained from a data object.</returns>
        public static ArrayList GetDataMembers(object dataSource, bool forYValue)
        {
            ArrayList members = new ArrayList();
            // A null source gives an empty list, not an exception.
            if (dataSource == null)
            {
                return members;
            }
            DataTable table = null;
            if (dataSource is DataTable)
            {
                table = (DataTable)dataSource;
            }
            else if (dataSource is DataView)
            {
                table = ((DataView)dataSource).Table;
            }
            else if (dataSource is DataSet && ((DataSet)dataSource).Tables.Count > 0)
            {
                // Only the first table of a DataSet is inspected. A DataSet with no tables matches
                // no branch and gives an empty list.
                table = ((DataSet)dataSource).Tables[0];
            }
            else if (dataSource is DbDataAdapter)
            {
                table = new DataTable();
                table.Locale = CultureInfo.InvariantCulture;
                // FillSchema with SchemaType.Mapped loads the column schema without rows, and its
                // return value replaces the table.
                table = ((DbDataAdapter)dataSource).FillSchema(table, SchemaType.Mapped);
            }
            else if (dataSource is IDataReader)
            {
                // Only the reader's schema is used: FieldCount, GetFieldType and GetName.
                AddFieldNames(members, dataSource as IDataReader, forYValue);
            }
            else if (dataSource is IDbCommand)
            {
                IDbCommand command = (IDbCommand)dataSource;
                // A command without a connection lists nothing. CloseConnection makes disposing
                // the reader close the connection, and any exception leaves the list as gathered
                // so far.
                if (command.Connection != null)
                {
                    try
                    {
                        if (command.Connection.State != ConnectionState.Open)
                        {
                            command.Connection.Open();
                        }
                        using (IDataReader reader = command.ExecuteReader(CommandBehavior.CloseConnection))
                        {
                            AddFieldNames(members, reader, forYValue);
                        }
                    }
                    catch
                    {
                    }
                }
            }
            if (table != null)
            {
                IEnumerator enumerator = table.Columns.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    object item = enumerator.Current;
                    DataColumn column = (DataColumn)item;
                    // For example, with forYValue true, a table with a string Name column and a
                    // decimal Sales column yields only Sales.
                    if (!forYValue || column.DataType != typeof(string))
                    {
                        members.Add(column.ColumnName);
                    }
                }
            }
            return members;
        }

        /// <summary>
        /// Applies the same string filter as for tables. A record that implements
        /// IChartMemberNameProvider supplies the name in place of GetName. A null record throws
        /// ArgumentNullException.
        /// </summary>
        private static void AddFieldNames(IList names, IDataRecord record, bool forYValue)
        {
            if (record == null)
            {
                throw new ArgumentNullException(ResourceStrings.dwz(29675));
            }
            for (int fieldIndex = 0; fieldIndex < record.FieldCount; fieldIndex++)
            {
                if (!forYValue || record.GetFieldType(fieldIndex) != typeof(string))
                {
                    string name = record.GetName(fieldIndex);
                    if (record is IChartMemberNameProvider)
                    {
                        name = ((IChartMemberNameProvider)record).GetName(fieldIndex);
                    }
                    names.Add(name);
                }
            }
        }

        /// <summary>
        /// Rejects a level equal to currentLevel. For an ElementGroup every item is checked; for a
        /// lone SeriesProvider only that one; any other provider returns at once. Each referenced
        /// series is bound with BindDataMembers at level + 1, one level deeper than the caller.
        /// </summary>
        internal static void ApplyGraphLevel(ISharpGraph graph, IIndexedList provider, int currentLevel, int level)
        {
            if (level == currentLevel)
            {
                throw new ArgumentException(ResourceStrings.dwz(29664));
            }
            ArrayList providers = new ArrayList();
            ElementGroup group = provider as ElementGroup;
            if (group != null)
            {
                providers.AddRange(group.Items);
            }
            else
            {
                if (!(provider is SeriesProvider))
                {
                    return;
                }
                providers.Add(provider);
            }
            IEnumerator enumerator = providers.GetEnumerator();
            while (enumerator.MoveNext())
            {
                object item = enumerator.Current;
                IIndexedList itemProvider = (IIndexedList)item;
                SeriesProvider seriesProvider = itemProvider as SeriesProvider;
                if (seriesProvider != null)
                {
                    seriesProvider.ChartSeries.BindDataMembers(graph, level + 1);
                }
            }
        }
    }
}
