using C1.Win.Input.Localization;

namespace C1.Win.Input
{
	/// <summary>
	/// Provides a type converter to convert flag objects to and from other representations.
	/// </summary>
	internal class CharCategoriesConverter : FlagsConverter
	{
		/// <summary>
		/// Initializes a new instance of the CharCategoriesConverter class.
		/// </summary>
		public CharCategoriesConverter() : base(typeof(CharCategories))
		{
		}
	}
}
