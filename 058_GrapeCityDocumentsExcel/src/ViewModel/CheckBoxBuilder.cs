/*
 * Produces the printable model for a check box: a fresh DrawingContainer holding one
 * CheckableFieldModel, which gets the page settings first, then the check box kind, the
 * definition's alternate content and content, and its format as the check style.
 */
namespace GrapeCity.Documents.Excel.ViewModel
{
    internal class CheckBoxBuilder:PageSettingsApplier
    {
        private readonly ElementBinding definition;
        public CheckBoxBuilder(ElementBinding definition,PrintSheetPage page,PageSettings pageSettings):base(definition,page,pageSettings)
        {
            this.definition=definition;
        }
        protected override void OnUpdateLayout()
        {
            var container=new DrawingContainer();
            var model=new CheckableFieldModel();
            this.ApplyPageSettings(model,container);
            model.Type=FormControlKind.CheckBox;
            model.AlternateContent=this.definition.AltContent;
            model.Content=this.definition.Content;
            model.CheckStyle=this.definition.Format;
            container.Elements.Add(model);
            Content=container;
        }
    }
}
