using System;
using System.Collections;
using GrapeCity.QuaveRen.Chart.Rendering;
using System.Data;
using System.Data.Common;
using System.Xml;
using System.Globalization;

namespace GrapeCity.QuaveRen.Chart
{
	/// <summary>
	/// Flat point data.
	/// </summary>
	[Serializable]
	internal sealed class PointData
	{
		private object _xValue;
		private readonly object[] _yValues;
		private bool _isEmpty;

		/// <summary>
		/// Initializes a new instance of the <see cref="PointData"/> class with the specified
		/// point data and y values.
		/// </summary>
		public PointData(object data, object[] yValues)
		{
			// Data
			this._xValue = data;

			// Y Values
			_yValues = yValues;
		}

		//*****************************************************************
		//** 
		//** PROPERTIES
		//** 
		//*****************************************************************

		/// <summary>
		/// Gets or sets the point X-value.
		/// </summary>
		public object XValue
		{
			get
			{
				return _xValue;
			}
			set
			{
				_xValue = value;
			}
		}

		/// <summary>
		/// Gets the point Y-value.
		/// </summary>
		public object[] YValues
		{
			get
			{
				return _yValues;
			}
		}

		#region IDataPointEmptyProperty

		/// <summary>
		/// Gets or sets a value indicating whether a point should be drawn as empty.
		/// </summary>
		public bool IsEmpty
		{
			get
			{
				return _isEmpty;
			}

			set
			{
				_isEmpty = value;
			}
		}
		#endregion 
	}

	/// <summary>
	/// Provides data binding utilities for Chart controls.
	/// </summary>
	public static class BindingUtil
	{
		private static ExpressionParser Parser { get { return new ExpressionParser(); } }

		/// <summary>
		/// Checks if a data source can be used as a source of data for the Chart control.
		/// </summary>
		/// <param name="dataSource">Data source to validate.</param>
		public static void CheckDataSource(object dataSource)
		{//This stub was specialy kept for b/w compatibility.
		}

		/// <summary>
		/// Performs data binding and returns flat point data for a series assigned to a Chart control.
		/// </summary>
		/// <param name="series">A series that is assigned to a Chart control and bound to a data source.</param>
		/// <param name="dataSource">A bound data source.</param>
		/// <returns>Flat point data for the series.</returns>
		internal static PointData[] GetPoints(Series series, object dataSource)
		{
			return GetPointDataFromSeries(series, dataSource, series.ValueMemberX, dataSource, series.ValueMembersY);
		}

		internal static PointData[] GetPointDataFromSeries(Series series, object dataSource, 
			string xValueMember, object dataSource2, string yValueMember)
		{
			SeriesCollection sc = ((IGraphItem)series).Parent as SeriesCollection;
			if (sc == null)
				return null;
			return BuildPointData(series, sc, dataSource,
								  xValueMember,
								  dataSource2,
								  yValueMember);
		}
		 
		internal static IIndexedCollection ResolveSeriesItem(string member, object dataSource, SeriesCollection sc)
		{
			SeriesNode ex = Parser.Parse(member);
			// The member must parse to exactly one top-level item; otherwise the exception reports
			// how many items were found.
			if (ex.Children.Count != 1)
				throw new System.ArgumentException(String.Format(CultureInfo.CurrentCulture, StringTable.GetString(32995), ex.Children.Count), StringTable.GetString(32789));
			return PreCompileExpression((SeriesNode)ex.Children[0], dataSource, sc);
		}

		internal static PointData[] BuildPointData(Series series, SeriesCollection sc,
				object dataSource, string xValueMember, 
				object dataSource2, string yValueMember)
		{
			// The series' provider list is cleared before any early return, so an empty Y member
			// leaves the series with no providers from an earlier binding.
			series.DataProviders.Clear();

			if (string.IsNullOrEmpty(yValueMember))
				return null;

			// Compile the X value member and all Y value members
			ArrayList providers = new ArrayList();
			ArrayList yMembers;
			IIndexedCollection compiledX = ResolveMemberItem(xValueMember, dataSource, sc,
				yValueMember, dataSource2, out yMembers, providers);
			series.DataProviders.AddRange(providers);

			// The point count is the largest provider count, so a shorter provider is still
			// indexed up to that count and must cope with indexes past its own data.
			int maxY = GetMaxCount(providers);
			int regularYCount = yMembers.Count;
			DataSourceBase calculator = BuildCalculator(providers);

			// Build an array or X and all Y values
			PointData[] result = new PointData[maxY];
			// X and Y providers that read from the point itself cannot be read until the point
			// exists, so they are read in a second pass after the point is created.
			PointValueProvider xPointProvider = compiledX as PointValueProvider;

			for (int i = 0; i < maxY; i++)
			{
				object xValue = null;

				if (compiledX != null && xPointProvider == null)
				{
					xValue = compiledX[i];
				}

				object[] yValues = new object[regularYCount];

				for (int j = 0; j < regularYCount; j++)
				{
					IIndexedCollection cx = (IIndexedCollection)yMembers[j];
					if (!(cx is PointValueProvider))
						yValues[j] = cx[i];
				}

				// Create a new point data
				PointData point = new PointData(xValue, yValues);

				// Point-aware providers read their values from the created point
				if (xPointProvider != null)
				{
					xPointProvider.SetPointData(point);
					// A point-aware X value is filled in only after the point is set on its
					// provider, and the first pass leaves the X value null until then.
					point.XValue = compiledX[i];
				}

				for (int j = 0; j < regularYCount; j++)
				{
					IIndexedCollection cx = (IIndexedCollection)yMembers[j];
					PointValueProvider pointProvider = cx as PointValueProvider;
					if (pointProvider != null)
					{
						pointProvider.SetPointData(point);
						// This write goes into the array already held by the point, so the point
						// sees the value without being rebuilt.
						yValues[j] = cx[i];
					}
				}

				result[i] = point;
			}

			// The calculator is reset only after every point is built, because composite providers
			// use it while their values are read.
			if (calculator != null)
			{
				calculator.Reset();
			}

			return result;
		}

		internal static DataSourceBase BuildCalculator(ArrayList providers)
		{
			ArrayList composites = new ArrayList();
			foreach (IIndexedCollection provider in providers)
			{
				if (provider is CompositeValueProvider)
					composites.Add(provider);
			}

			DataSourceBase calculator = null;
			// An engine is created only when at least one composite provider exists, so plain
			// field bindings never create or commit one.
			if (composites.Count > 0)
				calculator = new FormulaCompiler(CalcEngines.VB);

			foreach (CompositeValueProvider composite in composites)
				composite.BindEngine(calculator);

			// Commit runs after every composite has bound to the engine, so all composites are
			// registered before it is committed.
			if (calculator != null)
				calculator.Commit();

			return calculator;
		}

		internal static IIndexedCollection ResolveMemberItem(string xValueMember, object dataSource, SeriesCollection sc,
			string yValueMember, object dataSource2, out ArrayList yMembers, ArrayList providers)
		{
			IIndexedCollection compiledX = null;
			if (xValueMember != null && xValueMember.Trim().Length > 0)
				compiledX = ResolveSeriesItem(xValueMember, dataSource, sc);

			// Get plain Y value members from the Y value members expression
			yMembers = new ArrayList();
			SeriesNode ex = null;
			if (yValueMember != null && yValueMember.Trim().Length > 0)
				ex = Parser.Parse(yValueMember);

			// Each node holds one member plus an optional next node after it, so this loop walks
			// the chain and adds one compiled member per link in order.
			while (ex != null)
			{
				SeriesNode member = null;
				int j = 0;
				do
				{
					member = (SeriesNode)ex.Children[j];
					j++;
				}
				while (member.Name != StringTable.GetString(32797));
				if (j < ex.Children.Count)
					ex = (SeriesNode)ex.Children[j];
				else ex = null;
				yMembers.Add(PreCompileExpression(member, dataSource2, sc));
			}

			// The Y members come first and X is added last, so the X provider is also counted when
			// the point count is worked out.
			providers.AddRange(yMembers);
			if (compiledX != null)
				providers.Add(compiledX);
			return compiledX;
		}

		internal static int GetMaxCount(ArrayList providers)
		{
			int max = 0;
			foreach (object provider in providers)
			{
				int count = ((IIndexedCollection)provider).Count;
				if (count > max)
					max = count;
			}
			return max;
		}

		private static IIndexedCollection PreCompileExpression(SeriesNode im, object dataSource, SeriesCollection sc)
		{
			if (im.Name != StringTable.GetString(32810))
				throw new ArgumentException(StringTable.GetString(32823), StringTable.GetString(32864));

			if (im.Children.Count == 1)
			{
				SeriesNode data = (SeriesNode)im.Children[0];

				// Handle simple case: X/Y value member is a constant
				if (data.Name == StringTable.GetString(32886) && data.Children.Count == 1)
				{
					SeriesNode value = (SeriesNode)data.Children[0];
					if (value.Name == StringTable.GetString(32889))
						return new SingleValueProvider(value.Text);
					if (value.Name == StringTable.GetString(33159))
						return new SingleValueProvider(double.Parse(value.Text, CultureInfo.InvariantCulture));
				}

				IIndexedCollection provider = CompileFunction(data, dataSource, sc);
				if (provider != null)
					return provider;
			}

			// Other compound expressions
			CompositeValueProvider composite = new CompositeValueProvider();
			PreCompileChildren(composite, im, dataSource, sc);
			composite.Name = im.ToString();
			return composite;
		}

		private static void PreCompileChildren(CompositeValueProvider composite, SeriesNode node, object dataSource, SeriesCollection sc)
		{
			bool processChildren = true;
			if (node.Name == StringTable.GetString(33165))
			{
				IIndexedCollection provider = CompileFunction(node, dataSource, sc);
				if (provider != null)
				{
					processChildren = false;
					int index = composite.AddChild(provider);
					// A compiled function node is rewritten in place into a reference to the
					// composite child's index, so the engine reads that child's values instead of
					// the original call.
					node.Name = StringTable.GetString(33168);
					node.Children.Clear();
					node.Text = string.Format(CultureInfo.InvariantCulture, StringTable.GetString(33180), index);
				}
			}

			if (processChildren)
			{
				foreach (SeriesNode child in node.Children)
					PreCompileChildren(composite, child, dataSource, sc);
			}
		}

		private static IIndexedCollection CompileFunction(SeriesNode im, object dataSource, SeriesCollection sc)
		{
			// Range of values
			if (im.Name == StringTable.GetString(33210) && im.Children.Count == 2)
			{
				SeriesNode m = (SeriesNode)im.Children[0];
				if (m.Name == StringTable.GetString(33213) && m.Text == StringTable.GetString(33218))
				{
					SeriesNode args = (SeriesNode)im.Children[1];
					if (args.Name == StringTable.GetString(33225) && args.Children.Count == 1)
					{
						SeriesNode list = (SeriesNode)args.Children[0];
						if (list.Name == StringTable.GetString(33241) && list.Children.Count == 3)
						{
							SeriesNode values = (SeriesNode)list.Children[1];
							if (values.Name == StringTable.GetString(33259))
							{
								double[] range = ParseDoubleArray(values);
								// A range needs exactly three numbers; any other count falls
								// through to the other patterns below.
								if (range != null && range.Length == 3)
									return new RangeValueProvider(range[0], range[1], range[2]);
							}
						}
					}
				}
			}

			// X value of the current point
			if (im.Name == StringTable.GetString(33210) && im.Children.Count == 1)
			{
				SeriesNode m = (SeriesNode)im.Children[0];
				if (m.Name == StringTable.GetString(33213) && m.Text == StringTable.GetString(33271))
					return new XValueProvider();
			}

			// X value of another series
			if (im.Name == StringTable.GetString(33210) && im.Children.Count == 2)
			{
				SeriesNode m = (SeriesNode)im.Children[0];
				if (m.Name == StringTable.GetString(33213))
				{
					string seriesName = m.Text;
					SeriesNode args = (SeriesNode)im.Children[1];
					if (args.Name == StringTable.GetString(33225) && args.Children.Count == 1)
					{
						SeriesNode list = (SeriesNode)args.Children[0];
						if (list.Name == StringTable.GetString(33269) && list.Children.Count == 2)
						{
							SeriesNode field = (SeriesNode)list.Children[1];
							if (field.Name == StringTable.GetString(33213) && field.Text == StringTable.GetString(33271))
								return new SeriesXValueProvider(GetSeries(seriesName, sc));
						}
					}
				}
			}

			// Y value of the current point
			if (im.Name == StringTable.GetString(33210) && im.Children.Count == 2)
			{
				SeriesNode m = (SeriesNode)im.Children[0];
				if (m.Name == StringTable.GetString(33213) && m.Text == StringTable.GetString(33031))
				{
					SeriesNode args = (SeriesNode)im.Children[1];
					if (args.Name == StringTable.GetString(33225) && args.Children.Count == 1)
					{
						SeriesNode list = (SeriesNode)args.Children[0];
						if (list.Name == StringTable.GetString(33029) && list.Children.Count == 3)
						{
							SeriesNode index = (SeriesNode)list.Children[1];
							if (index.Name == StringTable.GetString(33046))
								return new YValueProvider(int.Parse(index.Text, CultureInfo.InvariantCulture));
						}
					}
				}
			}

			// Y value of another series
			if (im.Name == StringTable.GetString(33210) && im.Children.Count == 2)
			{
				SeriesNode m = (SeriesNode)im.Children[0];
				if (m.Name == StringTable.GetString(33213))
				{
					string seriesName = m.Text;
					SeriesNode args = (SeriesNode)im.Children[1];
					if (args.Name == StringTable.GetString(33225) && args.Children.Count == 1)
					{
						SeriesNode list = (SeriesNode)args.Children[0];
						if (list.Name == StringTable.GetString(33269) && list.Children.Count == 3)
						{
							SeriesNode field = (SeriesNode)list.Children[1];
							if (field.Name == StringTable.GetString(33213) && field.Text == StringTable.GetString(33031))
							{
								SeriesNode fieldArgs = (SeriesNode)list.Children[2];
								if (fieldArgs.Name == StringTable.GetString(33225) && fieldArgs.Children.Count == 1)
								{
									SeriesNode fieldList = (SeriesNode)fieldArgs.Children[0];
									if (fieldList.Name == StringTable.GetString(33029) && fieldList.Children.Count == 3)
									{
										SeriesNode index = (SeriesNode)fieldList.Children[1];
										if (index.Name == StringTable.GetString(33046))
										{
											int yIndex = int.Parse(index.Text, CultureInfo.InvariantCulture);
											return new SeriesYValueProvider(GetSeries(seriesName, sc), yIndex);
										}
									}
								}
							}
						}
					}
				}
			}

			// From here on only a single-child node can match, either a data source field or an
			// XML member.
			if (im.Name != StringTable.GetString(33210) || im.Children.Count != 1)
				return null;

			SeriesNode data = (SeriesNode)im.Children[0];
			string member = data.Text;

			// Data source field
			if (data.Name == StringTable.GetString(33213))
			{
				// With no data source, a field reference yields null, so the caller falls back to
				// a composite.
				if (dataSource == null)
					return null;
				return new DataSourceProvider(dataSource, member);
			}

			// Xml-aware data binding
			if (data.Name == StringTable.GetString(33052))
			{
				if (dataSource == null)
					return null;
				return new XmlDataProvider(dataSource, member);
			}

			return null;
		}

		private static Series GetSeries(string seriesName, SeriesCollection series)
		{
			Series ser = series[seriesName];
			
				if (ser == null)
					throw new System.InvalidOperationException(StringTable.GetString(33056) + seriesName + StringTable.GetString(33086));
		
			return ser;
		}

		private static double[] ParseDoubleArray(SeriesNode arrayEnumList)
		{
			// Check if double values
			SeriesNode enumList = arrayEnumList;
			ArrayList numbers = new ArrayList();

			while (enumList != null)
			{
				SeriesNode child;
				int i = 0;
				do
				{
					child = (SeriesNode)enumList.Children[i];
					i++;
				}
				while (child.Name != StringTable.GetString(33084));

				// Any element that is not a single plain number makes the whole array invalid,
				// returning null rather than a partial list.
				if (child.Children.Count != 1)
					return null;

				SeriesNode en = (SeriesNode)child.Children[0];
				if (en.Name != StringTable.GetString(33097) || en.Children.Count != 1)
					return null;

				SeriesNode num = (SeriesNode)en.Children[0];
				if (num.Name != StringTable.GetString(33100))
					return null;

				numbers.Add(double.Parse(num.Text, CultureInfo.InvariantCulture));

				// Next enum
				if (i < enumList.Children.Count)
				{
					enumList = (SeriesNode)enumList.Children[i];
				}
				else
				{
					enumList = null;
				}
			}

			// Build enumerator
			return(double[])numbers.ToArray(typeof(double));
		}

		/// <summary>
		/// Gets a list of data members for the specified data source which is either a Y value or X value member.
		/// </summary>
        /// <param name="dataSource">A data source to retreive data members for.</param>
		/// <param name="forYValue">If true, data members are retrieved for a Y value member, otherwise for an X value member.</param>
		/// <returns>A list of data members for the data source.</returns>
		public static ArrayList GetDataMembers(object dataSource, bool forYValue)
		{
			ArrayList availableList = new ArrayList();

			// Data table
			DataTable dataTable = null;
			if(dataSource is DataTable)
			{
				dataTable = (DataTable)dataSource;
			}
			else if(dataSource is DataView)
			{
				dataTable = ((DataView)dataSource).Table;
			}
			else if(dataSource is DataSet)
			{
				if(((DataSet)dataSource).Tables.Count > 0)
				{
					dataTable = ((DataSet)dataSource).Tables[0];
				}
			}
			else if(dataSource is DbDataAdapter)
			{
				dataTable = new DataTable();
				dataTable.Locale = CultureInfo.InvariantCulture;
				// FillSchema reads only the column layout and fills no rows.
				dataTable = ((DbDataAdapter)dataSource).FillSchema(dataTable, System.Data.SchemaType.Mapped);
			}
			else if(dataSource is IDataReader)
			{
				GetDataMembersFromDataNameRecord(availableList, dataSource as IDataReader, forYValue);
			}
			else if(dataSource is IDbCommand)
			{
				// Open and close connection if data source is SqlCommand
				IDbCommand dbCommand = (IDbCommand)dataSource;
				// A command without a connection adds nothing to the list.
				if(dbCommand.Connection != null)
				{
					// Execute command
					try
					{
						// Call connection open if closed
						if (dbCommand.Connection.State != ConnectionState.Open)
							dbCommand.Connection.Open();

						// CloseConnection closes the connection when the reader is disposed, even
						// if it was already open before this call.
						using (IDataReader dataReader = dbCommand.ExecuteReader(CommandBehavior.CloseConnection))
						{
							GetDataMembersFromDataNameRecord(availableList, dataReader, forYValue);
						}
					}
					catch
					{
						// No exceptions expected for a sample selection
					}
				}
			}

			// Enumerate all table columns
			if (dataTable != null)
			{
				foreach (DataColumn column in dataTable.Columns)
				{
					// String columns are left out for Y values, since they are not numeric; for X
					// all columns are listed.
					if (!(forYValue && column.DataType == typeof(string)))
					{
						availableList.Add(column.ColumnName);
					}
				}
			}
			return availableList;
		}

		private static void GetDataMembersFromDataNameRecord(IList dest, IDataRecord rec, bool forYValue)
		{
		    if (rec == null)
		        throw new System.ArgumentNullException(StringTable.GetString(33114));

		    for (int i = 0; i < rec.FieldCount; i++)
			{
				if(!forYValue || rec.GetFieldType(i) != typeof(string))
				{
					string name = rec.GetName(i);
					// A reader that supplies chart member names overrides the field names from the
					// record.
					if (rec is IChartMemberNameProvider)
					{
						IChartMemberNameProvider cr = (IChartMemberNameProvider)rec;
						name = cr.GetName(i);
					}
					dest.Add(name);
				}
			}
		}

		#region Bind referenced series

		//Binds the series referenced by the compiled data
		internal static void LayoutNodes(ISharpGraph graph, IIndexedCollection data, int maxY, int maxXY) {
			// A maxXY equal to maxY is rejected before any series is bound.
			if (maxXY == maxY)
			   throw new ArgumentException(StringTable.GetString(33123));

			ArrayList al = new ArrayList();

			CompositeValueProvider composite = data as CompositeValueProvider;
			if (composite != null)
				al.AddRange(composite.Children);
			else if (data is SeriesValueProvider)
				al.Add(data);
			else
				return;

			foreach (IIndexedCollection o in al) {
				SeriesValueProvider provider = o as SeriesValueProvider;
				// Each referenced series is bound with one more than maxXY as its depth value.
				if (provider != null)
					provider.OwnerSeries.BindData(graph, maxXY + 1);
			}
		}
		#endregion
	}
}

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	/// <summary>
	/// Base class for calculation engines used during data binding.
	/// </summary>
	internal abstract class DataSourceBase
	{
		public abstract void Commit();
		public abstract void Reset();
		public abstract int GetCount();
		public abstract void SetSize(int size);
		public abstract void CalculateOverXYDimensions(int index, object[] input, out object out1);

		public abstract void SetProperty(int inx, string data);

		protected DataSourceBase()
		{
		}
	}
}
