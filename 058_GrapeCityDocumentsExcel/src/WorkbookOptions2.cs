/*
 * Exposes one switch, IsEnabled, which reads and writes the model's
 * TemplateSettingsValue.ShowTableHeaders flag directly and holds only the workbook it was built
 * with.
 */
namespace GrapeCity.Documents.Excel
{
    internal class WorkbookOptions2 : IPivotVisibility
    {
        readonly Workbook _workbook;
        public bool IsEnabled
        {
            get
            {
                return _workbook.WorkbookModel.TemplateSettingsValue.ShowTableHeaders;
            }

            set
            {
                _workbook.WorkbookModel.TemplateSettingsValue.ShowTableHeaders = value;
            }
        }
        public WorkbookOptions2(Workbook workbook)
        {
            _workbook = workbook;
        }

    }
}
