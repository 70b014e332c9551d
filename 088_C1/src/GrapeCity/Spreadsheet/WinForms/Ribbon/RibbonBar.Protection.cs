namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
    public partial class RibbonBar
    {
        /// <summary>
        /// 0 while the active sheet is not protected (or there is none), 1 while it is: the
        /// Find and Select menu's special-cell entries need 0.
        /// </summary>
        private int ProtectionStatus
        {
            get
            {
                var sheet = ActiveWorksheet;
                return sheet == null || sheet.ProtectionMode == ProtectionMode.None ? 0 : 1;
            }
        }
    }
}
