/*
 * Turns a series' X and Y member strings into data providers and then into an array of per-row
 * point values. Each member string is parsed into a formula tree. Each expression becomes one of:
 * a constant, a sequence, a column or XML field, a reference to this or another series, or else a
 * formula provider whose simple terms are swapped for indexed calls into its internal providers.
 * All formula providers share one compiled engine, prepared before rows are read and unprepared
 * after. The class also lists bindable member names of ADO.NET sources and guards against cyclic
 * series references.
 */
using GrapeCity.QuaveRen.Chart.Parser;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Globalization;

namespace GrapeCity.QuaveRen.Chart
{
	/// <summary>
	/// Values of one chart point: an X value and the Y array it was given, kept by reference, so
	/// writes into that array after construction show through YValues.
	/// </summary>
	[Serializable]
	internal sealed class PointData
	{
		private object _xValue;
		private readonly object[] _yValues;
		private bool _isEmpty = false;

		public PointData(object xValue, object[] yValues)
		{
			_xValue = xValue;
			_yValues = yValues;
		}

		public object XValue
		{
			get { return _xValue; }
			set { _xValue = value; }
		}

		public object[] YValues
		{
			get { return _yValues; }
		}

		public bool IsEmpty
		{
			get { return _isEmpty; }
			set { _isEmpty = value; }
		}
	}

	public static class BindingUtil
	{
		/// <summary>
		/// Each read builds a new parser, so no parser state carries over between parses.
		/// </summary>
		private static FormulaParser NewFormulaParser
		{
			get { return new FormulaParser(); }
		}

		public static void CheckDataSource(object dataSource)
		{
		}

		/// <summary>
		/// Calculates point data using <see cref="Chart.Series.ValueMembersY"/>
		/// and <see cref="Chart.Series.ValueMemberX"/>.
		/// </summary>
		internal static PointData[] CalculateSeriesData(
			Series series,
			object dataSource)
		{
			// One data source serves both the X and the Y members.
			return CalculateSeriesData(
				series,
				dataSource, series.ValueMemberX,
				dataSource, series.ValueMembersY);
		}

		internal static PointData[] CalculateSeriesData(
			Series series,
			object xDataSource, string valueMemberX,
			object yDataSource, string valueMembersY)
		{
			SeriesCollection seriesColl = ((IGraphItem)series).Parent as SeriesCollection;
			// A series not held by a SeriesCollection gets no data, since named series references
			// are looked up in that collection.
			if (seriesColl == null)
				return null;
			return CalculateSeriesData(series, seriesColl, xDataSource, valueMemberX, yDataSource, valueMembersY);
		}

		internal static DataProvider SingleFormula2DataProvider(string formula, object dataSource, SeriesCollection series)
		{
			FormulaElement exprType = NewFormulaParser.Parse(formula);

			// The parse root must hold exactly one child, which is then cast to the expression
			// node; any other count raises ArgumentException naming the count.
			if (exprType.Childs.Count != 1)
				throw new ArgumentException(
					string.Format(CultureInfo.CurrentCulture, "Value should have exactly one expression, but was {0}",
					exprType.Childs.Count), "formula");

			return ExpressionElement2DataProvider((FormulaElement)exprType.Childs[0], dataSource, series);
		}

		internal static PointData[] CalculateSeriesData(Series theSeries, SeriesCollection seriesCollection,
			object xDataSource, string valueMemberX,
			object yDataSource, string valueMembersY)
		{
			// clear previously attached dataproviders, and setup new
			theSeries.DataProviders.Clear();
			// Clearing runs first, so a series with no Y members keeps no providers from an
			// earlier binding and yields null rather than an empty array.
			if (string.IsNullOrEmpty(valueMembersY))
				return null;

			DataProvider xprovider = null;
			ArrayList allDataProviders = new ArrayList();

			// allDataProviders receives the Y providers first and the X provider, if any, last;
			// yDataProviders keeps only the Y ones in member order.
			xprovider = ParseDataProviders(valueMemberX, xDataSource, seriesCollection,
				valueMembersY, yDataSource, out ArrayList yDataProviders, allDataProviders);

			theSeries.DataProviders.AddRange(allDataProviders);

			// Row count is the largest provider count. A constant counts 1 and a self reference
			// with no point set yet counts 0, so a five-row column plus the constant 10 gives 5
			// rows, with the constant returned on every row.
			int itemsCount = CalcRowsCountForProviders(allDataProviders);
			int ysCount = yDataProviders.Count;

			// Must run before any row is read, because formula providers evaluate through this
			// shared engine; it is null when there is no formula.
			CalcEngine engine = InitFormulaDataProviders(allDataProviders);

			PointData[] result = new PointData[itemsCount];

			for (int itemNum = 0; itemNum < itemsCount; itemNum++)
			{
				object resultX = null;

				// The first pass reads every non-reference provider; reference providers wait
				// until the point exists, because they read from it.
				if (xprovider != null && !(xprovider is ReferenceDataProvider))
				{
					resultX = xprovider[itemNum];
				}

				object[] resultYs = new object[ysCount];

				for (int k = 0; k < ysCount; k++)
				{
					DataProvider yprovider = (DataProvider)yDataProviders[k];
					if (!(yprovider is ReferenceDataProvider))
					{
						resultYs[k] = yprovider[itemNum];
					}
				}

				// resultYs is handed over by reference, so Y values filled by the second pass
				// below land in this point.
				var pointData = new PointData(resultX, resultYs);

				// hack to assign point data partially calculated
				if ((xprovider != null) && (xprovider is ReferenceDataProvider))
				{
					((ReferenceDataProvider)xprovider).SetPartiallyCalculatedPointData(pointData);
					// A self-reference X reads back this point's own X, which the first pass left
					// null.
					pointData.XValue = xprovider[itemNum];
				}

				for (int k = 0; k < ysCount; k++)
				{
					DataProvider yprovider = (DataProvider)yDataProviders[k];
					// Reference Ys resolve in member order, so one reading an earlier Y sees its
					// value: for members "Price, Y[0]" the second Y copies the first on every row.
					if (yprovider is ReferenceDataProvider)
					{
						((ReferenceDataProvider)yprovider).SetPartiallyCalculatedPointData(pointData);
						object resultY = yprovider[itemNum];
						resultYs[k] = resultY;
					}
				}

				result[itemNum] = pointData;
			}

			// Unprepare disposes the engine's code provider once every row is computed.
			if (engine != null)
			{
				engine.Unprepare();
				engine = null;
			}

			return result;
		}

		/// <summary>
		/// Collects the formula providers and creates one CodeDomCalcEngine of type VB only when at
		/// least one exists. It attaches the engine to each of them and then prepares it. The
		/// engine compiles only when an expression has been set since its last compile.
		/// </summary>
		internal static CalcEngine InitFormulaDataProviders(ArrayList allDataProviders)
		{
			// find all formula data providers, and preinit engine for them
			ArrayList fdps = new ArrayList();
			foreach (DataProvider dataProvider in allDataProviders)
			{
				if (dataProvider is FormulaDataProvider)
				{
					fdps.Add(dataProvider);
				}
			}

			CalcEngine engine = null;
			if (fdps.Count > 0)
			{
				engine = new CodeDomCalcEngine(CalcEngines.VB);
			}
			foreach (FormulaDataProvider fdp in fdps)
			{
				fdp.AttachCalcEngine(engine);
			}
			if (engine != null)
			{
				engine.Prepare();
			}
			return engine;
		}

		/// <summary>
		/// Blank or whitespace-only member strings produce no providers. The X string must parse to
		/// a single expression, while the Y string may hold several, giving one provider each.
		/// </summary>
		internal static DataProvider ParseDataProviders(string valueMemberX, object xDataSource,
			SeriesCollection series, string valueMembersY, object yDataSource,
			out ArrayList yDataProviders, ArrayList allDataProviders)
		{
			DataProvider xprovider = null;
			if (valueMemberX != null && valueMemberX.Trim().Length > 0)
			{
				xprovider = SingleFormula2DataProvider(valueMemberX, xDataSource, series);
			}

			yDataProviders = new ArrayList();

			FormulaElement exprType = null;
			if (valueMembersY != null && valueMembersY.Trim().Length > 0)
			{
				exprType = NewFormulaParser.Parse(valueMembersY);
			}

			// Each list node is scanned for its first expression child; the child right after it,
			// when present, is the next list node, and the loop ends when none follows.
			while (exprType != null)
			{
				int ti = 0;
				FormulaElement te;
				do
				{
					te = (FormulaElement)exprType.Childs[ti];
					ti++;
				} while (te.Type != "expression");

				if (ti < exprType.Childs.Count)
				{
					exprType = (FormulaElement)exprType.Childs[ti];
				}
				else
				{
					exprType = null;
				}

				yDataProviders.Add(ExpressionElement2DataProvider(te, yDataSource, series));
			}

			allDataProviders.AddRange(yDataProviders);

			if (xprovider != null)
			{
				allDataProviders.Add(xprovider);
			}

			return xprovider;
		}

		internal static int CalcRowsCountForProviders(ArrayList dataProviders)
		{
			int rowsCount = 0;
			foreach (DataProvider provider in dataProviders)
			{
				int count = provider.Count;
				if (count > rowsCount)
				{
					rowsCount = count;
				}
			}
			return rowsCount;
		}

		/// <summary>
		/// A lone string or number term becomes a constant; numbers are parsed with the invariant
		/// culture, so "1.5" means 1.5 in any locale. A lone term that matches a simple pattern
		/// gets that provider, and anything else becomes a formula provider.
		/// </summary>
		private static DataProvider ExpressionElement2DataProvider(FormulaElement expressionElement, object dataSource,
			SeriesCollection series)
		{
			if (expressionElement.Type != "expression")
				throw new ArgumentException("expressionElement should be of Type expression", "expressionElement");

			if (expressionElement.Childs.Count == 1)
			{
				FormulaElement termElement = (FormulaElement)expressionElement.Childs[0];

				if (termElement.Type == "term" && termElement.Childs.Count == 1)
				{
					FormulaElement elementInTerm = (FormulaElement)termElement.Childs[0];

					if (elementInTerm.Type == "str_const")
					{
						return new ConstantDataProvider(elementInTerm.Value);
					}
					else if (elementInTerm.Type == "numerical")
					{
						return new ConstantDataProvider(double.Parse(elementInTerm.Value, CultureInfo.InvariantCulture));
					}
				}

				DataProvider provider = TryToGetSimpleDataProvider(termElement, dataSource, series);
				if (provider != null)
				{
					return provider;
				}
			}

			// The walk rewrites the tree in place, so the expression text must be taken after it.
			FormulaDataProvider fdp = new FormulaDataProvider();

			RecursiveWalkFormula(fdp, expressionElement, dataSource, series);

			fdp.Expression = expressionElement.ToString();

			return fdp;
		}

		/// <summary>
		/// Replaces every term that maps to a simple provider with a regenerated node calling
		/// internalProviders(n)(i), where n is the index AddInternalDataProvider returned. This
		/// matches the internalProviders and i parameters of the compiled function: if that index
		/// is 0, Price in Price * 2 becomes internalProviders(0)(i). Replaced terms are not
		/// descended into.
		/// </summary>
		private static void RecursiveWalkFormula(FormulaDataProvider formulaDataProvider, FormulaElement formulaElement, object dataSource, SeriesCollection series)
		{
			bool bWalkChilds = true;

			if (formulaElement.Type == "term")
			{
				DataProvider provider = TryToGetSimpleDataProvider(formulaElement, dataSource, series);
				if (provider != null)
				{
					bWalkChilds = false;
					int index = formulaDataProvider.AddInternalDataProvider(provider);
					formulaElement.Type = "regenerated";
					formulaElement.Childs.Clear();
					formulaElement.Value = string.Format(CultureInfo.InvariantCulture, "internalProviders({0})(i)", index);
				}
			}

			if (bWalkChilds)
			{
				foreach (FormulaElement e in formulaElement.Childs)
				{
					RecursiveWalkFormula(formulaDataProvider, e, dataSource, series);
				}
			}
		}

		/// <summary>
		/// Patterns are tried in order: sequence(a, b, c) with three numeric constants, X, Name.X,
		/// Y[n], Name.Y[n], then a plain id as a column or an xml element as an XML field. Because
		/// X is matched first, that text never binds to a column. Returns null when nothing matches
		/// or a field has no data source, making the caller build a formula instead.
		/// </summary>
		private static DataProvider TryToGetSimpleDataProvider(FormulaElement termElement, object dataSource, SeriesCollection series)
		{
			if (termElement.Type == "term" && termElement.Childs.Count == 2)
			{
				FormulaElement idElement = (FormulaElement)termElement.Childs[0];
				if (idElement.Type == "id" && idElement.Value == "sequence")
				{
					FormulaElement additionIdModElement = (FormulaElement)termElement.Childs[1];

					if (additionIdModElement.Type == "addition_id_mod" && additionIdModElement.Childs.Count == 1)
					{
						FormulaElement funcCallModElement = (FormulaElement)additionIdModElement.Childs[0];

						if (funcCallModElement.Type == "func_call_mod" && funcCallModElement.Childs.Count == 3)
						{
							FormulaElement paramsListElement = (FormulaElement)funcCallModElement.Childs[1];

							if (paramsListElement.Type == "params_list")
							{
								double[] seqParams = ParseSequenceParams(paramsListElement);
								// Non-numeric parameters, or a count other than three, fall
								// through to the later patterns.
								if (seqParams != null && (seqParams.Length == 3))
								{
									return new SequenceDataProvider(seqParams[0], seqParams[1], seqParams[2]);
								}
							}
						}
					}
				}
			}

			// we need to find here series self reference: "X"
			if (termElement.Type == "term" && termElement.Childs.Count == 1)
			{
				FormulaElement idElement = (FormulaElement)termElement.Childs[0];
				if (idElement.Type == "id" && idElement.Value == "X")
				{
					return new SeriesSelfReferenceXDataProvider();
				}
			}

			// we need to find here series reference: "MySeries.X"
			if (termElement.Type == "term" && termElement.Childs.Count == 2)
			{
				FormulaElement idElement = (FormulaElement)termElement.Childs[0];
				if (idElement.Type == "id")
				{
					string seriesName = idElement.Value;
					FormulaElement additionIdModElement = (FormulaElement)termElement.Childs[1];
					if (additionIdModElement.Type == "addition_id_mod" && additionIdModElement.Childs.Count == 1)
					{
						FormulaElement doubleIdModElement = (FormulaElement)additionIdModElement.Childs[0];
						if (doubleIdModElement.Type == "double_id_mod" && doubleIdModElement.Childs.Count == 2)
						{
							FormulaElement xElement = (FormulaElement)doubleIdModElement.Childs[1];
							if (xElement.Type == "id" && xElement.Value == "X")
							{
								// A name missing from the collection throws
								// InvalidOperationException from lookupSeriesByName.
								return new SeriesReferenceXDataProvider(lookupSeriesByName(seriesName, series));
							}
						}
					}
				}
			}

			// we need to find here series self reference: "Y[1]"
			if (termElement.Type == "term" && termElement.Childs.Count == 2)
			{
				FormulaElement idElement = (FormulaElement)termElement.Childs[0];
				if (idElement.Type == "id" && idElement.Value == "Y")
				{
					FormulaElement additionIdModElement = (FormulaElement)termElement.Childs[1];
					if (additionIdModElement.Type == "addition_id_mod" && additionIdModElement.Childs.Count == 1)
					{
						FormulaElement indexedIdModElement = (FormulaElement)additionIdModElement.Childs[0];
						if (indexedIdModElement.Type == "indexed_id_mod" && indexedIdModElement.Childs.Count == 3)
						{
							FormulaElement idxElement = (FormulaElement)indexedIdModElement.Childs[1];
							if (idxElement.Type == "numerical")
							{
								// The bracketed index picks which Y value of the current point is
								// read; Y[1] reads the second.
								return new SeriesSelfReferenceYDataProvider(int.Parse(idxElement.Value, CultureInfo.InvariantCulture));
							}
						}
					}
				}
			}

			// we need to find here series reference: "MySeries.Y[1]"
			if (termElement.Type == "term" && termElement.Childs.Count == 2)
			{
				FormulaElement idElement = (FormulaElement)termElement.Childs[0];
				if (idElement.Type == "id")
				{
					string seriesName = idElement.Value;
					FormulaElement additionIdModElement = (FormulaElement)termElement.Childs[1];
					if (additionIdModElement.Type == "addition_id_mod" && additionIdModElement.Childs.Count == 1)
					{
						FormulaElement doubleIdModElement = (FormulaElement)additionIdModElement.Childs[0];
						if (doubleIdModElement.Type == "double_id_mod" && doubleIdModElement.Childs.Count == 3)
						{
							FormulaElement idYElement = (FormulaElement)doubleIdModElement.Childs[1];
							if (idYElement.Type == "id" && idYElement.Value == "Y")
							{
								FormulaElement additionIdModElement2 = (FormulaElement)doubleIdModElement.Childs[2];
								if (additionIdModElement2.Type == "addition_id_mod" && additionIdModElement2.Childs.Count == 1)
								{
									FormulaElement indexedIdModElement = (FormulaElement)additionIdModElement2.Childs[0];
									if (indexedIdModElement.Type == "indexed_id_mod" && indexedIdModElement.Childs.Count == 3)
									{
										FormulaElement idxElement = (FormulaElement)indexedIdModElement.Childs[1];
										if (idxElement.Type == "numerical")
										{
											int index = int.Parse(idxElement.Value, CultureInfo.InvariantCulture);
											return new SeriesReferenceYDataProvider(lookupSeriesByName(seriesName, series), index);
										}
									}
								}
							}
						}
					}
				}
			}

			if (termElement.Type == "term" && termElement.Childs.Count == 1)
			{
				FormulaElement idElement = (FormulaElement)termElement.Childs[0];
				string fieldName = idElement.Value;
				if (idElement.Type == "id")
				{
					if (dataSource == null)
					{
						return null;
					}
					return new AdoDataProvider(dataSource, fieldName);
				}
				else if (idElement.Type == "xml")
				{
					if (dataSource == null)
					{
						return null;
					}
					return new XmlDataProvider(dataSource, fieldName);
				}
			}

			return null;
		}

		private static Series lookupSeriesByName(string seriesName, SeriesCollection seriesCollection)
		{
			Series s = seriesCollection[seriesName];
			if (s == null)
			{
				throw new InvalidOperationException("Can't find series named '" + seriesName + "'");
			}
			return s;
		}

		/// <summary>
		/// Walks the parameter list the same way as the Y member list and returns the values in
		/// order, or null as soon as a parameter is not a single numeric constant.
		/// </summary>
		private static double[] ParseSequenceParams(FormulaElement paramsListElement)
		{
			FormulaElement element = paramsListElement;

			ArrayList l = new ArrayList();
			while (element != null)
			{
				int i = 0;
				FormulaElement param;
				do
				{
					param = (FormulaElement)element.Childs[i];
					i++;
				} while (param.Type != "expression");

				if (param.Childs.Count == 1)
				{
					FormulaElement termElement = (FormulaElement)param.Childs[0];
					if (termElement.Type == "term" && termElement.Childs.Count == 1)
					{
						FormulaElement constantElement = (FormulaElement)termElement.Childs[0];
						if (constantElement.Type == "numerical")
						{
							l.Add(double.Parse(constantElement.Value, CultureInfo.InvariantCulture));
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

				if (i < element.Childs.Count)
				{
					element = (FormulaElement)element.Childs[i];
				}
				else
				{
					element = null;
				}
			}
			return (double[])l.ToArray(typeof(double));
		}

		/// <summary>
		/// Lists column names of a DataTable, a DataView's table, a DataSet's first table, an
		/// adapter's mapped schema, a reader, or a command's result; for Y values, string columns
		/// are left out. A null source, any other type, a DataSet without tables or a command
		/// without a connection gives an empty list.
		/// </summary>
		public static ArrayList GetDataMembers(object dataSource, bool forYValue)
		{
			ArrayList members = new ArrayList();
			if (dataSource == null)
			{
				return members;
			}

			DataTable schemaTable = null;

			if (dataSource is DataTable)
			{
				schemaTable = (DataTable)dataSource;
			}
			else if (dataSource is DataView)
			{
				schemaTable = ((DataView)dataSource).Table;
			}
			else if (dataSource is DataSet && ((DataSet)dataSource).Tables.Count > 0)
			{
				schemaTable = ((DataSet)dataSource).Tables[0];
			}
			else if (dataSource is DbDataAdapter)
			{
				schemaTable = new DataTable();
				schemaTable.Locale = CultureInfo.InvariantCulture;
				// FillSchema reads the column schema through the adapter's table mappings without
				// loading rows.
				schemaTable = ((DbDataAdapter)dataSource).FillSchema(schemaTable, SchemaType.Mapped);
			}
			else if (dataSource is IDataReader)
			{
				FillMembersFromReader(members, dataSource as IDataReader, forYValue);
			}
			else if (dataSource is IDbCommand)
			{
				IDbCommand cmd = (IDbCommand)dataSource;
				if (cmd.Connection != null)
				{
					try
					{
						if (cmd.Connection.State != ConnectionState.Open)
						{
							cmd.Connection.Open();
						}
						// CloseConnection makes disposing the reader close the connection; a
						// failure while opening or reading leaves the names added before it.
						using (var reader = cmd.ExecuteReader(CommandBehavior.CloseConnection))
						{
							FillMembersFromReader(members, reader, forYValue);
						}
					}
					catch // otherwise command.ExecuteReader can throw exceptions, for ex. really common "There is no column named..."
					{
					}
				}
			}

			if (schemaTable != null)
			{
				foreach (DataColumn column in schemaTable.Columns)
				{
					if (!forYValue || (column.DataType != typeof(string)))
						members.Add(column.ColumnName);
				}
			}
			return members;
		}

		private static void FillMembersFromReader(IList members, IDataRecord reader, bool forYValue)
		{
			if (reader == null)
				throw new ArgumentNullException("reader");

			for (int i = 0; i < reader.FieldCount; i++)
			{
				if (!forYValue || reader.GetFieldType(i) != typeof(string))
				{
					string name = reader.GetName(i);
					// A reader implementing IChartMemberNameProvider supplies its own name for the
					// field.
					if (reader is IChartMemberNameProvider)
					{
						name = ((IChartMemberNameProvider)reader).GetName(i);
					}
					members.Add(name);
				}
			}
		}

		/// <summary>
		/// Follows series references held directly or inside a formula, passing currentDepth + 1 to
		/// each referenced series' checkDataBinding. A call arriving with currentDepth equal to
		/// maxDepth throws, which stops a reference cycle. Providers of any other kind end the
		/// check at once.
		/// </summary>
		internal static void CheckFormulaProviderRecursion(SharpGraph control, DataProvider dataProvider, int maxDepth, int currentDepth)
		{
			if (currentDepth == maxDepth)
			{
				throw new ArgumentException("Series can't have recursive references");
			}

			ArrayList allDataProviders = new ArrayList();

			FormulaDataProvider fdp = dataProvider as FormulaDataProvider;
			if (fdp != null)
			{
				allDataProviders.AddRange(fdp.InternalDataProviders);
			}
			else if (dataProvider is SeriesReferenceDataProvider)
			{
				allDataProviders.Add(dataProvider);
			}
			else return;

			foreach (object dp in allDataProviders)
			{
				SeriesReferenceDataProvider seriesReferenceDataProvider = dp as SeriesReferenceDataProvider;
				if (seriesReferenceDataProvider != null)
				{
					seriesReferenceDataProvider.ReferencedSeries.checkDataBinding(control, currentDepth + 1);
				}
			}
		}
	}
}
