/*
 * Serves as the base for data set smart panel pages. The constructor refuses a null data set or a
 * data set whose designer cannot be obtained through DataSetWizard, so subclasses can rely on both
 * being present. It also sets up a vertical stack layout whose manager is disposed with the page.
 * Subclasses get the designer, the data set, the optional user message provider, and sibling field
 * and parameter pages. These siblings are found among the pages of the wizard step group this page
 * belongs to.
 */
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.PageReportModel;
using System;
using System.ComponentModel.Design;
using System.Linq;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSet.SmartPanel
{
    internal class DataSetBasePage : DesignerActionPage
    {
        private readonly DataSetDesigner _designer;
        private readonly IDataSet _dataSet;
        private readonly IUserMessageProvider _userMessageProvider;

        protected DataSetBasePage(IServiceProvider serviceProvider, IDataSet dataSet, string panelName)
            : base(serviceProvider, panelName)
        {
            if (dataSet == null)
            {
                throw new ArgumentNullException("dataSet");
            }

            _dataSet = dataSet;
            // EnsureDataSetDesigner is expected to return a designer for the data set. A null
            // result aborts construction.
            _designer = DataSetWizard.EnsureDataSetDesigner(serviceProvider, dataSet);
            if (_designer == null)
            {
                throw new InvalidOperationException("Can't get IDesigner for data set smart panel");
            }

            // This lookup is not checked, so UserMessageProvider can be null.
            _userMessageProvider = serviceProvider.GetService(typeof(IUserMessageProvider)) as IUserMessageProvider;

            // The manager is added to ComponentsToDispose so its lifetime ends with the page.
            var stackManager = new StackLayoutManager(this, serviceProvider);
            ComponentsToDispose.Add(stackManager);

            stackManager.Direction = StackLayoutDirection.Vertical;
        }

        protected DatasetFieldsListPage FieldsPage
        {
            get { return GetPage<DatasetFieldsListPage>(); }
        }

        protected DataSetParametersPage ParametersPage
        {
            get { return GetPage<DataSetParametersPage>(); }
        }

        /// <summary>
        /// Reads Step.Group, so it throws if the page is not yet attached to a step in a group. It
        /// returns the first page of type T, or null when the group has none.
        /// </summary>
        private T GetPage<T>() where T : DataSetBasePage
        {
            return Step.Group.Steps.Cast<WizardStep>()
                .Select(x => x.Page)
                .FirstOrDefault(page => page is T) as T;
        }

        protected DataSetDesigner Designer
        {
            get { return _designer; }
        }

        protected IDataSet DataSet
        {
            get { return _dataSet; }
        }

        protected IUserMessageProvider UserMessageProvider
        {
            get { return _userMessageProvider; }
        }
    }
}
