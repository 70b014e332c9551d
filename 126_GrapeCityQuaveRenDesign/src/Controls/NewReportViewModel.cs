/*
 * View model for starting a new report. It loads the report types once at construction and holds
 * whether the data source wizard should be launched, raising change notifications when that flag
 * is set.
 */
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design;
using GrapeCity.QuaveRen.Design.Tools;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.QuaveRen.Design.Controls
{
    internal class NewReportViewModel : ActiveModel
    {
        private IReportTypesConfigurator _reportTypesConfigurator;
        private bool _launchDataSourceWizard;
        private List<DesignerReportType> _reportTypes;

        public NewReportViewModel(bool launchDataSourceWizard)
        {
            _reportTypesConfigurator = new ReportTypesConfigurator(null);
            _launchDataSourceWizard = launchDataSourceWizard;
            // ToList copies the sequence once, so ReportTypes returns this same list on every get.
            _reportTypes = _reportTypesConfigurator.GetReportTypes().ToList();
        }

        public List<DesignerReportType> ReportTypes => _reportTypes;

        public bool LaunchDataSourceWizard
        {
            get => _launchDataSourceWizard;
            set
            {
                _launchDataSourceWizard = value;
                RaisePropertyChanged(() => LaunchDataSourceWizard);
            }
        }

        /// <summary>
        /// Raises notifications for both properties without changing either, so bound views reread
        /// their current values.
        /// </summary>
        public void TransmitActualValues()
        {
            RaisePropertyChanged(() => LaunchDataSourceWizard);
            RaisePropertyChanged(() => ReportTypes);
        }
    }
}
