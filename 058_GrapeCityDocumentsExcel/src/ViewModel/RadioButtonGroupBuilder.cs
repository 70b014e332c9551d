/*
 * Produces the printable model for an option button group: a fresh DrawingContainer holding one
 * TextShape, which gets the page settings first, then the group kind and the definition's name,
 * default flag, key and path.
 */
namespace GrapeCity.Documents.Excel.ViewModel
{
    internal class RadioButtonGroupBuilder:PageSettingsApplier
    {
        private readonly BoundValue definition;
        public RadioButtonGroupBuilder(BoundValue definition,PrintSheetPage page,PageSettings pageSettings):base(definition,page,pageSettings)
        {
            this.definition=definition;
        }
        protected override void OnUpdateLayout()
        {
            var container=new DrawingContainer();
            var model=new TextShape();
            this.ApplyPageSettings(model,container);
            model.Type=FormControlKind.RadioButtonGroup;
            model.Name=this.definition.Name;
            model.Enabled=this.definition.IsDefault;
            model.Title=this.definition.Key;
            model.Note=this.definition.Path;
            container.Elements.Add(model);
            Content=container;
        }
    }
}
