/*
 * Labeled item whose fixed label is a single hyphen.
 */
namespace GrapeCity.QuaveRen.Design.Win.Internal
{
    internal sealed class SeparatorItem : LabeledItemBase
    {
        public SeparatorItem()
            : base("-")
        {
        }
    }
}
