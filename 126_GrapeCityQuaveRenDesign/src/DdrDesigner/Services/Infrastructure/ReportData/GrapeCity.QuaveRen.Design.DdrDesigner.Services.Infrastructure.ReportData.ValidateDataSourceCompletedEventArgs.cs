/*
 * Event arguments that report a completed data source validation together with the data source
 * that was checked. The validation is a struct, so it is copied in on construction.
 */
using System;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData
{
    internal sealed class ValidateDataSourceCompletedEventArgs : EventArgs
    {
        private readonly DataSourceValidation _validationResult;
        private readonly DataSource _dataSource;

        public DataSourceValidation ValidationResult => _validationResult;
        public DataSource DataSource => _dataSource;

        public ValidateDataSourceCompletedEventArgs(DataSource dataSource, DataSourceValidation validationResult)
        {
            _dataSource = dataSource;
            _validationResult = validationResult;
        }
    }
}
