/*
 * Two attributes resolve design-time text through the assembly's Resources manager. The category
 * attribute falls back to a resource lookup by category name, and the default-value attribute
 * reads its value from a named resource.
 */
namespace GrapeCity.QuaveRen.General
{
	using System;
	using System.ComponentModel;
	using System.Globalization;

	[AttributeUsage(AttributeTargets.All)]
	internal sealed class LocalizedCategoryAttribute : CategoryAttribute
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="LocalizedCategoryAttribute"/> class using the category name.
		/// </summary>
		/// <param name="category">The name of the category.</param>
		public LocalizedCategoryAttribute(string category)
			: base(category)
		{
		}

		protected override string GetLocalizedString(string value)
		{
			string result = base.GetLocalizedString(value);
			if (result == null)
			{
				result = Resources.ResourceManager.GetString(value);
			}
			return result;
		}
	}

	internal class ResDefaultValueAttribute : DefaultValueAttribute
	{
		string _resourceName;
		Type _type;

		public ResDefaultValueAttribute(string resourceName, Type type)
			: base(resourceName)
		{
			_resourceName = resourceName;
			_type = type;
		}

		public override object Value
		{
			get
			{
				// Reads the resource on every access and converts it with the invariant culture,
				// so "1.5" with a double type becomes 1.5 whatever the current locale.
				return Convert.ChangeType(Resources.ResourceManager.GetString(_resourceName), _type, CultureInfo.InvariantCulture);
			}
		}
	}
}
