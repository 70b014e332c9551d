/*
 * Holds one mutable boolean, Enabled, which is false until it is set.
 */
namespace GrapeCity.Documents.Excel
{
    internal class FlagState
    {
		private bool enabled;

		internal bool Enabled
        {
			get => enabled;
			set => enabled = value;
        }
    }
}
