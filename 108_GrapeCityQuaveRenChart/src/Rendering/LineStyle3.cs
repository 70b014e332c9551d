using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Core.Objects;
namespace GrapeCity.QuaveRen.Chart.Rendering
{
	/// <summary>
	/// Набор свойств для рисования линии
	/// </summary>
	internal class LineStyle3 : ChartObjectBase
	{
		/// <summary>
		/// "Чернила" линии
		/// </summary>
		public Line Line
		{
			get { return line; }
			set { line = value; }
		}

		/// <summary>
		/// "Чернила" линии
		/// </summary>
		public Line StrokeLine
		{
			// StrokeLine is an alias of Line; both read and write the same field.
			get { return line; }
			set { line = value; }
		}
		private Line line;

		public BackdropElement Fill
		{
			get { return fill; }
			set { fill = value; }
		}
		private BackdropElement fill;

		/// <summary>
		/// Стиль соединения сегментов линии
		/// </summary>
		public LineJoin Join
		{
			get { return join; }
			set { join = value; }
		}
		private LineJoin join;

		public LineStyle3() {}
		public LineStyle3(LineStyle3 source)
		{
			// Only Line and Fill are copied. Join, Name and Visible keep their defaults, and a
			// null source leaves everything at default.
			if(source != null)
			{
				Line = source.Line;
				Fill = source.Fill;
			}
		}
	}
}
