/*
 * Declares an empty internal class with no fields, methods or explicit constructors.
 */
namespace GrapeCity.Win.Calendar {
	using System.Resources;
	
	internal class ResourcePathHolder
	{
	}
}
