/*
 * Holds two designer option flags; controls start unlocked and the data source icon starts shown.
 */
namespace GrapeCity.QuaveRen.Design
{
    internal class DesignerSettings : IDesignerSettings
    {
        public bool LockControls
        {
            get;
            set;
        }

        public bool ShowDataSourceIcon
        {
            get;
            set;
        }

        public DesignerSettings()
        {
            ShowDataSourceIcon = true;
        }
    }
}
