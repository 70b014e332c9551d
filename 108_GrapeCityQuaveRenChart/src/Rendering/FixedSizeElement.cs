using System.Drawing;
namespace GrapeCity.QuaveRen.Chart.Rendering
{
	/// <summary>
	/// Вспомогательный класс - пустой объект
	/// </summary>
	internal class FixedSizeElement : ChartElement2
	{
		/// <summary>
		/// Подготовка
		/// </summary>
		public FixedSizeElement() : this(1) {}

		/// <summary>
		/// Подготовка с указанием значений границ
		/// </summary>
		/// <param name="x">Размер границ</param>
		public FixedSizeElement(float x)
		{
			// The same value is used for both axes; the default constructor uses 1.
			offsetX = offsetY = x;
		}

		/// <summary>
		/// Возвращает слева и справа от области рисования
		/// </summary>
		public override float OffsetX
		{
			get { return offsetX; }
		}

		/// <summary>
		/// Возвращает сверху и снизу от области рисования
		/// </summary>
		public override float OffsetY
		{
			get { return offsetY; }
		}

		private float offsetX;
		private float offsetY;

		/// <summary>
		/// This element never reports a size of its own; only its fixed offsets take up space.
		/// </summary>
		public override SizeF ContentSize
		{
			get
			{
				return SizeF.Empty;
			}
		}
	}
}
