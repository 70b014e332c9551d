/*
 * Flags for the measuring methods: when a range starts at position 0, they decide whether toggle
 * and sorting image widths are reserved.
 */
namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	struct TextCapabilities
	{
		public readonly bool SupportsInteractivity;
		public readonly bool SupportsInteractiveSorting;

		public TextCapabilities(bool supportsInteractivity, bool supportsInteractiveSorting)
		{
			SupportsInteractivity = supportsInteractivity;
			SupportsInteractiveSorting = supportsInteractiveSorting;
		}
	}
}
