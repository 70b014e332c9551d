/*
 * Declares an empty internal class whose only constructor is private, so no other type can create
 * instances.
 */
namespace GrapeCity.QuaveRen.Document.Section.ResourceStorage
{
	internal class ResourceItem
	{
		/// <summary>
		/// Being private, this constructor also stops the compiler from adding a public default
		/// one.
		/// </summary>
		private ResourceItem()
		{
		}
	};
}
