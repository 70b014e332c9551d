/*
 * Mask view whose inner editor is an AddressBoxEditor; CreateInnerEditor builds and keeps it, and
 * Editor returns that kept instance, null before creation.
 */
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls;

namespace GrapeCity.Win.Views
{
    internal class AddressBoxView : MaskView
    {
        private AddressBoxEditor _addressBoxEditor;
        protected override Control CreateInnerEditor()
        {
            _addressBoxEditor = new AddressBoxEditor();
            return _addressBoxEditor;
        }

        public override MaskEditor Editor
        {
            get
            {
                return _addressBoxEditor;
            }
        }
    }
}
