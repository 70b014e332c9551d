/*
 * Receives its WizardForm through a setter, plus a notice when the data source changes.
 */
using GrapeCity.QuaveRen.Chart.Win.Wizard;

namespace GrapeCity.QuaveRen.Chart.Win.Support {
    internal interface IWizardAware {
        WizardForm WizardForm { set; }
        void OnDatasourceChanged();
    }
}
