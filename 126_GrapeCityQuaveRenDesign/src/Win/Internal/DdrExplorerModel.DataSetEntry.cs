/*
 * An immutable record that pairs a data set with one field's name and type, exposed as a
 * DataFieldInfo; the constructor stores its arguments without any checks.
 */
using GrapeCity.QuaveRen.PageReportModel;
using System;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
	partial class DdrExplorerModel
	{
		private sealed class DataSetEntry : DataFieldInfo
		{
			private readonly string _name;
			private readonly Type _dataType;
			private readonly IDataSet _dataSet;

			public DataSetEntry(IDataSet dataSet, string name, Type dataType)
			{

				_name = name;
				_dataType = dataType;
				_dataSet = dataSet;
			}

			public string Name => _name;
			
			public Type DataType => _dataType;
			
			public IDataSet DataSet => _dataSet;
		}
	}
}
