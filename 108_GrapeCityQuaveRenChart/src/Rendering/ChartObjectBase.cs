/*
 * Base for the style-settings classes, giving a name that is never null, a visibility flag that
 * defaults to true, and a shallow clone.
 */
namespace GrapeCity.QuaveRen.Chart.Rendering
{
	/// <summary>
	/// Базовый класс стилистических параметров
	/// </summary>
	internal class ChartObjectBase
	{
		public string Name
		{
			get { return name; }
			// Null is stored as an empty string.
			set { if(value == null) value = string.Empty; name = value; }
		}

		private string name = string.Empty;

		public bool Visible
		{
			get { return visible; }
			set { visible = value; }
		}
		private bool visible = true;

		/// <summary>
		/// Клонирование
		/// </summary>
		/// <returns></returns>
		public virtual ChartObjectBase Clone()
		{
			// MemberwiseClone is shallow, so reference-typed fields of derived classes are shared
			// by the original and the clone.
			return this.MemberwiseClone() as ChartObjectBase;
		}
	}
}
