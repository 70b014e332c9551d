/*
 * Event arguments that pass a data source, a data set and a parameter collection to handlers. The
 * collection reference is shared rather than copied, so handlers see and change the same
 * collection the sender holds. No argument is checked for null.
 */
using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Extensibility.Data;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData
{
    internal sealed class GetParametersEventArgs : EventArgs
    {
        private readonly ICollection<IDataParameter> _parameters;
        private readonly IDataSet _dataSet;
        private readonly DataSource _dataSource;

        public ICollection<IDataParameter> Parameters => _parameters;
        public IDataSet DataSet => _dataSet;
        public DataSource DataSource => _dataSource;

        public GetParametersEventArgs(DataSource dataSource, IDataSet dataSet, ICollection<IDataParameter> parameters)
        {
            _dataSource = dataSource;
            _dataSet = dataSet;
            _parameters = parameters;
        }
    }
}
