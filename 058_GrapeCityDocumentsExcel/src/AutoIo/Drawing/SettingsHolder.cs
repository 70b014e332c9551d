/*
 * Wraps one ChartElementData behind a get/set property; it adds no logic, and Settings is null
 * until assigned.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
    internal class SettingsHolder
    {
        private ChartElementData settings;
        public ChartElementData Settings
          {
            get
            {
                return this.settings;
            }	
            set
            {
                this.settings = value;
            }
        }
    }
}
