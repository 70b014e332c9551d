/*
 * Keeps the designer's data sets in a collection whose factory builds each DataSetModel from the
 * constructor's validator, parameter selector, provider name and query-settings lookup, and
 * exposes that collection's Items through the interface.
 */
using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
    sealed class DesignerModel : ActiveModel, IDesignerModel
    {
        IEnumerable<IDataSetModel<IDataSource>> IDesignerModel.DataSets => DataSets?.Items;
        public MasterDetailCollection<DataSetModel> DataSets { get; }

        public DesignerModel(IValidator validator, Action<Action<IParameter>, string> selectParameterFn, string providerName, Func<Query, IQueryValidationSettings> getQueryValidationSettings)
        {
            // The lambda captures the four arguments, so each DataSetModel it builds gets the same
            // ones.
            DataSets = new MasterDetailCollection<DataSetModel>(() => new DataSetModel(validator, selectParameterFn, providerName, getQueryValidationSettings));
            DataSets.AddDataSet();
        }
    }
}
