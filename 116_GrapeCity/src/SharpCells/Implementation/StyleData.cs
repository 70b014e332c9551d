/*
 * Abstract base for named styles. The constructor registers the style as its StyleXf's style, so
 * each refers to the other.
 */
namespace GrapeCity.SharpCells.Implementation
{
	internal abstract class StyleData
	{
		public StyleData(StyleXf styleXf)
		{
			this.styleXf = styleXf;
			styleXf.Style = this;
		}

		public abstract string Name { get;set; }

		public StyleXf StyleXf
		{
			get{return styleXf;}
			set{styleXf = value;}
		}

		public WorkbookData Workbook
		{
			get{return styleXf.Workbook;}
		}

		StyleXf styleXf;
	}
}
