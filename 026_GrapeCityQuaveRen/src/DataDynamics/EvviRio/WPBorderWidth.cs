/*
 * Stores four per-side border widths as floats. They are set one side at a time, all to one value
 * through SetAll, or copied from a BorderMargins object.
 */
using System.Globalization;

namespace DataDynamics.EvviRio
{
	class WPBorderWidth
	{
		#region publics
		internal float Top
		{
			get
			{
				return m_top;
			}
			set
			{
				m_top = value;
			}
		}

		internal float Left
		{
			get
			{
				return m_left;
			}
			set
			{
				m_left = value;
			}
		}

		internal float Bottom
		{
			get
			{
				return m_bottom;
			}
			set
			{
				m_bottom = value;
			}
		}

		internal float Right
		{
			get
			{
				return m_right;
			}
			set
			{
				m_right = value;
			}
		}
		#endregion
		#region override
		public override string ToString()
		{
			// Invariant culture keeps the decimal separator a period whatever the current culture
			// is.
			return string.Format(CultureInfo.InvariantCulture, "Top: {0} Left: {1} Bottom: {2} Right: {3}", Top, Left, Bottom, Right);
		}
		#endregion
		#region helpers
		internal void ConvertFromBorderMargins(GrapeCity.QuaveRen.Border.BorderMargins margins)
		{
			this.Top = margins.Top;
			this.Left = margins.Left;
			this.Bottom = margins.Bottom;
			this.Right = margins.Right;
		}

		internal void SetAll(float borderWidth)
		{
			this.Top = borderWidth;
			this.Left = borderWidth;
			this.Bottom = borderWidth;
			this.Right = borderWidth;
		}

		/// <summary>
		/// Each side starts at -0.001 until it is assigned.
		/// </summary>
		private float m_top = -0.001f;
		private float m_bottom = -0.001f;
		private float m_left = -0.001f;
		private float m_right = -0.001f;
		#endregion
	}
}
