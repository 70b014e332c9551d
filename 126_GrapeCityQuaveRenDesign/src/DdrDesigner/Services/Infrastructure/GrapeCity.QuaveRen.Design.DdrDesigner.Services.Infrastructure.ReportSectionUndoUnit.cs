/*
 * Records the replacement of a page header or footer on a section page as an undo unit. It finds
 * the UndoService through the page's site and hands undo to a transacted section change, which is
 * disposed when the unit closes.
 */
using GrapeCity.QuaveRen.PageReportModel;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure
{
    internal sealed class ReportSectionUndoUnit : UndoService.UndoUnit
    {
        private readonly TransactedSectionChange sectionChange;
        public ReportSectionUndoUnit(ReportSectionPage sectionPage, PropertyDescriptor propertyDescriptor,
            PageHeaderFooter oldSectionValue, PageHeaderFooter newSectionValue) 
            : base(sectionPage.Site.GetService(typeof(UndoService)) as UndoService, propertyDescriptor.Name)
        {
            // When oldSectionValue is null, the new value is stored instead and the second
            // argument is true. The third argument is true only for a property named exactly
            // PageHeader, so every other name counts as the footer.
            sectionChange = new TransactedSectionChange(UndoService, oldSectionValue ?? newSectionValue,
                oldSectionValue == null, propertyDescriptor.Name == "PageHeader");
        }
        protected override void UndoCore()
        {
            sectionChange.Swap();
        }
        public override void Close()
        {
            // The section change is disposed before the base Close runs.
            sectionChange.Dispose();
            base.Close();
        }
        public override string DisplayName => sectionChange.ActionName;
    }
}
