/*
 * Turns a description's resource key into text on first read: the constructor stores the key, and
 * the first Description access replaces it with the looked-up string.
 */
using System.ComponentModel;
using GrapeCity.QuaveRen.Chart.Globalization;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	[System.AttributeUsage(System.AttributeTargets.All)]
	internal class LocalizedDescriptionAttribute : DescriptionAttribute
	{
		private bool localized;

		static LocalizedDescriptionAttribute()
		{
			dj.agl(typeof(GrapeCity.QuaveRen.Chart.Globalization.strings));
		}

		public LocalizedDescriptionAttribute(string description)
			: base(description)
		{
			localized = false;
		}

		public override string Description
		{
			get
			{
				if (!localized)
				{
					// The flag is set before the lookup, so the lookup runs at most once; a key
					// missing from the resources leaves the description null for all later reads.
					localized = true;
					DescriptionValue = GrapeCity.QuaveRen.Chart.Globalization.strings.ResourceManager.GetString(base.Description);
				}
				return base.Description;
			}
		}
	}
}
