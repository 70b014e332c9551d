using System.Drawing;
namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gc.Gdi
{
	/// <summary>
	/// Вспомогательная структура для хранения описаний точек фигуры
	/// </summary>
	internal struct PolygonPoints
	{
		private readonly PointF[] _points;

		public PolygonPoints(PointF[] points)
		{
			_points = points;
		}

		public PointF[] Points
		{
			get
			{
				return _points;
			}
		}
	}
}
