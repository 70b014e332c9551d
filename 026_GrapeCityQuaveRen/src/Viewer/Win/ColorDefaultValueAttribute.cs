/*
 * Supplies property-grid metadata. A default-value attribute turns a known color name into a
 * System.Drawing.Color on each read, with optional alpha, and a description attribute fetches its
 * text from resources.
 */
using System;
using System.ComponentModel;
using GrapeCity.Viewer.Common;

namespace GrapeCity.QuaveRen.Viewer.Win
{
#pragma warning disable SA1649
	internal class ColorDefaultValueAttribute : DefaultValueAttribute
	{
		readonly int _alpha;
		readonly string _colorName;

		/// <summary>
		/// An alpha of -1 falls outside 0..255, so the resolved color is opaque.
		/// </summary>
		public ColorDefaultValueAttribute(string colorName)
			:this(-1, colorName)
		{
		}
		public ColorDefaultValueAttribute(int alpha, string colorName)
			:base(colorName)
		{
			_alpha = alpha;
			_colorName = colorName;
		}

		public override object Value
		{
			get
			{
				if (String.IsNullOrEmpty(_colorName))
					return GrapeCity.Viewer.Common.Color.Transparent.ToSystem();

				var color = System.Drawing.Color.FromName(_colorName);

				if (color == System.Drawing.Color.Transparent)
					return GrapeCity.Viewer.Common.Color.Transparent.ToSystem();

				// In-range alpha is applied; otherwise the color is rebuilt from RGB, which forces
				// alpha 255.
				return _alpha >= 0 && _alpha <= 0xff
					? System.Drawing.Color.FromArgb(_alpha, color)
					: System.Drawing.Color.FromArgb(color.R, color.G, color.B);
			}
		}
	}

	[AttributeUsage(AttributeTargets.All)]
	internal class DescriptionRes : DescriptionAttribute
	{
		private readonly string _resourceName;

		internal DescriptionRes(string resourceName)
		{
			_resourceName = resourceName;
		}

		/// <summary>
		/// Looked up on every read; a missing resource name yields null.
		/// </summary>
		public override string Description => Properties.Resources.ResourceManager.GetString(_resourceName);
	}
}
#pragma warning restore SA1649
