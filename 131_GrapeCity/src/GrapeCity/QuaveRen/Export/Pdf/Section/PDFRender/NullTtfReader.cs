/*
 * Provides a shared singleton ITtfReader with no font behind it: every ReadTable call returns
 * null, Tables is empty and Dispose does nothing.
 */
namespace GrapeCity.QuaveRen.Export.Pdf.Section.PDFRender
{
	using System.Collections.Generic;
	using DataDynamics.JaldaFen.Ttf;

	sealed class NullTtfReader : ITtfReader
	{
		public static ITtfReader Instance = new NullTtfReader();

		private NullTtfReader()
		{
		}

		public void Dispose()
		{
		}

		public byte[] ReadTable( TtfTableId tableId )
		{
			return null;
		}

		public byte[] ReadTable( TtfTableId tableId, int offset, int len )
		{
			return null;
		}

		public IList<TableEntry> Tables
		{
			get { return new TableEntry[0]; }
		}
	}
}
