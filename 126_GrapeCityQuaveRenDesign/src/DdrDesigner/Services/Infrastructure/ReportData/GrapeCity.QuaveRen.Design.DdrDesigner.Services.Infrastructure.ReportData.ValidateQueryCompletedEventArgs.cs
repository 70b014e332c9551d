/*
 * Event arguments that report a completed query validation together with the data set and data
 * source the query belongs to. None of the values is checked for null.
 */
using System;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData
{
    internal sealed class ValidateQueryCompletedEventArgs : EventArgs
    {
        private readonly QueryValidation _validationResult;
        private readonly IDataSet _dataSet;
        private readonly DataSource _dataSource;

        public QueryValidation ValidationResult => _validationResult;
        public IDataSet DataSet => _dataSet;
        public DataSource DataSource => _dataSource;

        /// <summary>
        /// The parameter order differs from the property order, with the data source first and the
        /// validation last.
        /// </summary>
        public ValidateQueryCompletedEventArgs(DataSource dataSource, IDataSet dataSet, QueryValidation validationResult)
        {
            _dataSource = dataSource;
            _validationResult = validationResult;
            _dataSet = dataSet;
        }
    }
}
