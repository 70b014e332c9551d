/*
 * Links a named cell style to its StyleXfEntry both ways: the constructor sets the entry's Style
 * to this object, and Workbook is read through that entry.
 */
namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
	internal abstract class CellStyle2
	{
        private StyleXfEntry _styleXf;
		public abstract string Name
		{
			get;
			set;
		}

        public CellStyle2(StyleXfEntry styleXf)
		{
			_styleXf = styleXf;
			styleXf.Style = this;
		}

		public GrapeCity.SharpCells.Implementation.WorkbookData Workbook
		{
			get
			{
				return _styleXf.Workbook;
			}
		}

        public StyleXfEntry StyleXf { get => _styleXf; set => _styleXf = value; }
	}
}
