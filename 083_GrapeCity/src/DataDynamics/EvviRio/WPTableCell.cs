/*
 * WPBorderWidth keeps a width for each of the four sides of a border. The widths are filled from
 * border margins or from one shared value. TableConstant holds FLOATERROR, 0.00001, which the
 * default widths are scaled from.
 */
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Controls.Table;
using GrapeCity.QuaveRen.Controls;
using GrapeCity.QuaveRen;

namespace DataDynamics.EvviRio
{
	internal class WPBorderWidth
	{
		/// <summary>
		/// Each side starts at FLOATERROR * -100, which is -0.001, until ConvertFromBorderMargins,
		/// SetAll or a setter assigns it.
		/// </summary>
		private float top = TableConstant.FLOATERROR * -100;
		private float bottom = TableConstant.FLOATERROR * -100;
		private float left = TableConstant.FLOATERROR * -100;
		private float right = TableConstant.FLOATERROR * -100;

		public override string ToString()
		{
            // Using the invariant culture keeps the decimal separator a period whatever the
            // thread's culture is.
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "Top: {0} Left: {1} Bottom: {2} Right: {3}", Top, Left, Bottom, Right);
		}

		internal void ConvertFromBorderMargins(GrapeCity.QuaveRen.Border.BorderMargins margins)
		{
			Top = margins.Top;
			Left = margins.Left;
			Bottom = margins.Bottom;
			Right = margins.Right;
		}

		internal void SetAll(float borderWidth)
		{
			Top = borderWidth;
			Left = borderWidth;
			Bottom = borderWidth;
			Right = borderWidth;
		}

		internal float Top
		{
			set{ top = value; }
			get{ return top; }
		}

		internal float Left
		{
			set{ left = value; }
			get{ return left;}
		}

		internal float Bottom
		{
			set{ bottom = value; }
			get{ return bottom;}
		}

		internal float Right
		{
			set{ right = value; }
			get { return right; }
		}
	}

	internal class TableConstant
	{
		public const float FLOATERROR =.00001f;
	}

}
