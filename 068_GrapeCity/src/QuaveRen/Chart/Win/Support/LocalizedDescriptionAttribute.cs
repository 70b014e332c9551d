/*
 * Description attribute whose constructor text is treated as a resource key, swapped for the
 * localized string the first time Description is read.
 */
using GrapeCity.QuaveRen.Chart.Win.Globalization;
using System;

namespace GrapeCity.QuaveRen.Chart.Win.Support
{
	[AttributeUsage(AttributeTargets.All)]
	internal class LocalizedDescriptionAttribute : System.ComponentModel.DescriptionAttribute
	{
		public LocalizedDescriptionAttribute(string description)
			: base(description)
		{
			m_Checked = false;
		}

		public override string Description
		{
			get
			{
				// The flag makes the lookup happen at most once; later reads return the cached
				// value, even a null result.
				if (!m_Checked)
				{
					m_Checked = true;
					DescriptionValue = strings.Resources.GetString(base.Description);
				}
				return base.Description;
			}
		}

		private bool m_Checked;
	}
}
