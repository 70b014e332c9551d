/*
 * Groups ViewModelItem children: its layout update calls Refresh on each child in order, and
 * building the drawing element is left to the base class.
 */
namespace GrapeCity.Documents.Excel.ViewModel
{
    internal class PageLayoutGroup : ViewModelItem
    {
        private readonly PageSettings pageSettings;

        public PageLayoutGroup(PageSettings pageSettings)
        {
            this.pageSettings = pageSettings;
        }

        protected override void OnUpdateLayout()
        {
            foreach (ViewModelItem child in Children)
            {
                child.Refresh();
            }
        }

        protected override DrawingElement BuildElement()
        {
            return base.BuildElement();
        }
    }
}
