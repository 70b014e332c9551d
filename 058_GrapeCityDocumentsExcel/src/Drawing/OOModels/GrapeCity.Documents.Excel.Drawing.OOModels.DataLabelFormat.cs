/*
 * Holds a brush part and an outline whose setter also turns OutlineSet on. Clone replaces a
 * present brush with its own Clone result and carries the outline and its flag over from the
 * MemberwiseClone.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
	internal class DataLabelFormat
	{
		private EdgeValues brush;

		private ImageClipShape outline;

		private bool outlineSet;

		public EdgeValues Brush
		{
			get
			{
				return brush;
			}
			set
			{
				brush = value;
			}
		}

		public ImageClipShape Outline
		{
			get
			{
				return this.outline;
			}
			set
			{
				this.outline = value;
				this.outlineSet = true;
			}
		}

		public bool OutlineSet
		{
			get
			{
				return this.outlineSet;
			}
			set
			{
				this.outlineSet = value;
			}
		}

		public DataLabelFormat Clone()
		{
			DataLabelFormat clone = (DataLabelFormat)base.MemberwiseClone();
			if (brush != null)
			{
				clone.brush = brush.Clone();
			}
			return clone;
		}
	}
}
