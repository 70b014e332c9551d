/*
 * Abstract base for a workbook's external reference data. Subclasses resolve a uniform string or a
 * defined name by extern-sheet index, convert the data to an ExternalDataBlock, and create or
 * delete external sheet entries for an ExternalPart, returning an int. Every operation takes an
 * IWorkbookDataProvider.
 */
using GrapeCity.SharpCells.Implementation.ExternalData;
namespace GrapeCity.SharpCells.Implementation.Biff
{
	abstract internal class BiffExternalData
	{
		protected BiffExternalData()
		{
		}

		public abstract string GetUniformString(int externSheetIndex, IWorkbookDataProvider provider);
		public abstract string GetName(int externSheetIndex, int nameIndex, IWorkbookDataProvider provider);
		public abstract ExternalDataBlock ToExternalDataBlock(IWorkbookDataProvider provider);

		public abstract int CreateExternalSheet(ExternalPart p, IWorkbookDataProvider provider);
		public abstract int DeleteExternalSheet(ExternalPart p, IWorkbookDataProvider provider);
	}
}
