/*
 * Records adding or removing a report's page header or footer as an undo step named after the
 * section property. A TransactedSectionChange holds the change: undoing swaps it, and closing
 * disposes it before the base unit closes.
 */
using System.ComponentModel;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure
{
    internal sealed class ReportSectionUndoUnit:UndoService.UndoUnit
    {
        #region Fields
        private readonly TransactedSectionChange sectionChange;
        #endregion

        #region Constructors
        public ReportSectionUndoUnit(Report report, PropertyDescriptor propertyDescriptor,PageHeaderFooter oldSectionValue ,PageHeaderFooter newSectionValue)
             : base(report.Site.GetService(typeof(UndoService)) as UndoService, propertyDescriptor.Name)
        {
            // The old section is passed if there is one, else the new one, and the flag is true
            // when there was no section before. For PageFooter going from null to a footer, this
            // gives the footer, true, false.
            sectionChange = new TransactedSectionChange(this.UndoService, (oldSectionValue ??newSectionValue),oldSectionValue==null, propertyDescriptor.Name=="PageHeader");

        }

        #endregion

		#region Overrides

		protected override void UndoCore()
		{
			sectionChange.Swap();
		}

		public override void Close()
		{
			sectionChange.Dispose();
			base.Close();
		}


		public override string DisplayName
		{
			get
			{
				return sectionChange.ActionName;
			}
		}
		#endregion
	}
}
