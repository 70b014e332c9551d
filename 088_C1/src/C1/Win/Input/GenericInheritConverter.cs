/*
 * Adds nothing to GenericExpandableConverter and behaves exactly as it does.
 */
namespace C1.Win.Input
{
	internal class GenericInheritConverter : GenericExpandableConverter
	{
	}
}
