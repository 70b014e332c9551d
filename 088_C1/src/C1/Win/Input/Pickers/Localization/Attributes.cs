using System;

namespace C1.Win.Input.Pickers.Localization
{
	/// <summary>
	/// Localizable description attribute that takes its strings from <see cref="DesignStrings"/>.
	/// </summary>
	[AttributeUsage(AttributeTargets.All)]
	internal class C1DescriptionAttribute : C1.Win.Localization.C1DescriptionAttribute
	{
		/// <summary>
		/// Ties the resource key and its default text to DesignStrings as the string source.
		/// </summary>
		public C1DescriptionAttribute(string key, string description)
			: base(typeof(DesignStrings), key, description)
		{
		}
	}

	/// <summary>
	/// Localizable category attribute that takes its strings from <see cref="DesignStrings"/>.
	/// </summary>
	[AttributeUsage(AttributeTargets.All)]
	internal class C1CategoryAttribute : C1.Win.Localization.C1CategoryAttribute
	{
		/// <summary>
		/// Category text is looked up through DesignStrings.
		/// </summary>
		public C1CategoryAttribute(string categoryName)
			: base(typeof(DesignStrings), categoryName)
		{
		}

		public C1CategoryAttribute(string key, string categoryName)
			: base(typeof(DesignStrings), key, categoryName)
		{
		}
	}
}
